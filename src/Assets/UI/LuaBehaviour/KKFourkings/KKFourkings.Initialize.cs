/*
 * Binds one UI panel's scene objects to typed fields when an instance is built. The constructor
 * finds the panel under the UI system's parent transform by this class's name, then looks up fixed
 * child paths and stores each GameObject, Transform or NGUI component in an array slot. Callers
 * read these arrays by index, so the order of assignments here sets what each slot means.
 */
using UnityEngine;
public class KKFourkings
{
    public GameObject m_CloseButton;
    /// <summary>
    /// Slots 0 to 3 are the four FourKings entries, 4 and 11 are buttons under Up, and 5 to 10
    /// belong to the Lv panel.
    /// </summary>
    public GameObject[] m_Obj = new GameObject[12];
    public Transform[] m_Tran = new Transform[5];
    public UILabel[] m_Label = new UILabel[10];
    public UITexture[] m_Texture = new UITexture[4];
    public UISprite[] m_Sprite = new UISprite[1];
    public UIToggle[] m_Toggle = new UIToggle[1];
    public Camera[] m_Camera = new Camera[1];

    public KKFourkings()
    {
        Transform rootPanel = KKSingleton<KKUISystem>.Instance.parentTran;
        // If no child carries this name, Find returns null and the next lookup throws, so the
        // panel must already sit under the parent transform.
        Transform baseTran = rootPanel.Find(UIName);

        m_CloseButton = baseTran.Find("Body/CloseButton").gameObject;
        m_Obj[0] = baseTran.Find("Body/FourKings/One").gameObject;
        m_Obj[1] = baseTran.Find("Body/FourKings/Two").gameObject;
        m_Obj[2] = baseTran.Find("Body/FourKings/Three").gameObject;
        m_Obj[3] = baseTran.Find("Body/FourKings/Four").gameObject;
        m_Obj[4] = baseTran.Find("Body/Up/Lv/LvBtn").gameObject;
        m_Obj[5] = baseTran.Find("Body/Lv/CloseButton").gameObject;
        m_Obj[6] = baseTran.Find("Body/Lv").gameObject;
        m_Obj[7] = baseTran.Find("Body/Lv/1").gameObject;
        m_Obj[8] = baseTran.Find("Body/Lv/2").gameObject;
        m_Obj[9] = baseTran.Find("Body/Lv/3").gameObject;
        m_Obj[10] = baseTran.Find("Body/Lv/4").gameObject;
        m_Obj[11] = baseTran.Find("Body/Up/UpTimes/UpBtn").gameObject;

        // Slots 1 to 4 point at the same entries as m_Obj slots 0 to 3, shifted by one because
        // slot 0 holds Body.
        m_Tran[0] = baseTran.Find("Body").transform;
        m_Tran[1] = baseTran.Find("Body/FourKings/One").transform;
        m_Tran[2] = baseTran.Find("Body/FourKings/Two").transform;
        m_Tran[3] = baseTran.Find("Body/FourKings/Three").transform;
        m_Tran[4] = baseTran.Find("Body/FourKings/Four").transform;

        // Entry k uses slot 2k for its title and 2k+1 for its tip, so Three maps to slots 4 and 5.
        m_Label[0] = baseTran.Find("Body/FourKings/One/Title/Label").GetComponent<UILabel>();
        m_Label[1] = baseTran.Find("Body/FourKings/One/Tip/Label").GetComponent<UILabel>();
        m_Label[2] = baseTran.Find("Body/FourKings/Two/Title/Label").GetComponent<UILabel>();
        m_Label[3] = baseTran.Find("Body/FourKings/Two/Tip/Label").GetComponent<UILabel>();
        m_Label[4] = baseTran.Find("Body/FourKings/Three/Title/Label").GetComponent<UILabel>();
        m_Label[5] = baseTran.Find("Body/FourKings/Three/Tip/Label").GetComponent<UILabel>();
        m_Label[6] = baseTran.Find("Body/FourKings/Four/Title/Label").GetComponent<UILabel>();
        m_Label[7] = baseTran.Find("Body/FourKings/Four/Tip/Label").GetComponent<UILabel>();
        m_Label[8] = baseTran.Find("Body/Up/Lv/LvBtn/Label").GetComponent<UILabel>();
		m_Label [9] = baseTran.Find ("Body/Up/UpTimes/Tip").GetComponent<UILabel> ();

        m_Texture[0] = baseTran.Find("Body/FourKings/One/Icon").GetComponent<UITexture>();
        m_Texture[1] = baseTran.Find("Body/FourKings/Two/Icon").GetComponent<UITexture>();
        m_Texture[2] = baseTran.Find("Body/FourKings/Three/Icon").GetComponent<UITexture>();
        m_Texture[3] = baseTran.Find("Body/FourKings/Four/Icon").GetComponent<UITexture>();

        m_Sprite[0] = baseTran.Find("Body/Up/Lv/LvBtn/Icon").GetComponent<UISprite>();
    }

    /// <summary>
    /// Returns "KKFourkings", the child name the constructor looks for.
    /// </summary>
    public static string UIName
    {
        get { return typeof(KKFourkings).Name; }
    }
}
