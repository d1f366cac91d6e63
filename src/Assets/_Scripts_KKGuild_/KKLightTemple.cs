/*
 * Looks up, by path under the UI root's "KKLightTemple" child, the parts of a three-column window
 * with Left, Between and Right columns. Each column has one and ten buttons, Left and Right child
 * objects, a view, a grid, Num labels and textures, for another class to wire and fill. Arrays are
 * grouped by kind, mostly in Left, Between, Right order.
 */
using UnityEngine;

public class KKLightTemple
{
    public  static  string  UIName
    {
        get
        {
            return typeof(KKLightTemple).Name;
        }
    }
    public GameObject    m_CloseButton;
    public GameObject[]  m_Obj = new GameObject[18];
    public Transform[]   m_Tran = new Transform[3];
    public UILabel[]     m_Label = new UILabel[5];
    public UITexture[]   m_Texture = new UITexture[6];
    public UISprite[]    m_Sprite = new UISprite[1];
    public UICenterOnChild[]  m_UICenterOnChild = new UICenterOnChild[3];
    /// <summary>
    /// Throws if "KKLightTemple" is missing under parentTran. In m_Obj, 0 to 2 are the columns and
    /// 3 to 7 the buttons, except Right/TenBtn, which sits at 17. Slots 8 to 13 are the Left/Right
    /// child pairs and 14 to 16 the views.
    /// </summary>
    public KKLightTemple()
    {
        Transform parentTran = KKSingleton<KKUISystem>.Instance.parentTran;
        Transform ThisTran = parentTran.Find("KKLightTemple").transform;

        m_CloseButton = ThisTran.Find("Body/CloseButton").gameObject;

        m_Obj[0] = ThisTran.Find("Body/Left").gameObject;
        m_Obj[1] = ThisTran.Find("Body/Between").gameObject;
        m_Obj[2] = ThisTran.Find("Body/Right").gameObject;
        m_Obj[3] = ThisTran.Find("Body/Left/OneBtn").gameObject;
        m_Obj[4] = ThisTran.Find("Body/Left/TenBtn").gameObject;
        m_Obj[5] = ThisTran.Find("Body/Between/OneBtn").gameObject;
        m_Obj[6] = ThisTran.Find("Body/Between/TenBtn").gameObject;
        m_Obj[7] = ThisTran.Find("Body/Right/OneBtn").gameObject;
        m_Obj[8] = ThisTran.Find("Body/Left/Left").gameObject;
        m_Obj[9] = ThisTran.Find("Body/Left/Right").gameObject;
        m_Obj[10] = ThisTran.Find("Body/Between/Left").gameObject;
        m_Obj[11] = ThisTran.Find("Body/Between/Right").gameObject;
        m_Obj[12] = ThisTran.Find("Body/Right/Left").gameObject;
        m_Obj[13] = ThisTran.Find("Body/Right/Right").gameObject;
        m_Obj[14] = ThisTran.Find("Body/Left/View").gameObject;
        m_Obj[15] = ThisTran.Find("Body/Between/View").gameObject;
        m_Obj[16] = ThisTran.Find("Body/Right/View").gameObject;
        m_Obj[17] = ThisTran.Find("Body/Right/TenBtn").gameObject;

        m_Tran[0] = ThisTran.Find("Body/Left/View/Grid").transform;
        m_Tran[1] = ThisTran.Find("Body/Between/View/Grid").transform;
        m_Tran[2] = ThisTran.Find("Body/Right/View/Grid").transform;

        // Left and Between expose only their TenBtn Num label, while Right exposes both OneBtn and
        // TenBtn. m_Label[4] and m_Sprite[0] are not assigned here.
        m_Label[0] = ThisTran.Find("Body/Left/TenBtn/Num").GetComponent<UILabel>();
        m_Label[1] = ThisTran.Find("Body/Between/TenBtn/Num").GetComponent<UILabel>();
        m_Label[2] = ThisTran.Find("Body/Right/OneBtn/Num").GetComponent<UILabel>();
        m_Label[3] = ThisTran.Find("Body/Right/TenBtn/Num").GetComponent<UILabel>();

        // Taken from each grid; GetComponent returns null if a grid has no UICenterOnChild.
        m_UICenterOnChild[0] = m_Tran[0].GetComponent<UICenterOnChild>();
        m_UICenterOnChild[1] = m_Tran[1].GetComponent<UICenterOnChild>();
        m_UICenterOnChild[2] = m_Tran[2].GetComponent<UICenterOnChild>();

        // Indices 0 to 2 hold each column's inner Bg/Texture, and 3 to 5 hold the Bg itself.
        m_Texture[0] = ThisTran.Find("Body/Left/Bg/Texture").GetComponent<UITexture>();
        m_Texture[1] = ThisTran.Find("Body/Between/Bg/Texture").GetComponent<UITexture>();
        m_Texture[2] = ThisTran.Find("Body/Right/Bg/Texture").GetComponent<UITexture>();
        m_Texture[3] = ThisTran.Find("Body/Left/Bg").GetComponent<UITexture>();
        m_Texture[4] = ThisTran.Find("Body/Between/Bg").GetComponent<UITexture>();
        m_Texture[5] = ThisTran.Find("Body/Right/Bg").GetComponent<UITexture>();
    }
}
