/*
 * Looks up parts of the KKEnterGameUI window by path under the UI parent and stores them in public
 * fields for other code to use. These include the close button, the attack and defend sections,
 * the tip, six pet-slot get buttons, the challenge button, the pet icon container and the title
 * label. The window must already exist under the parent when the object is constructed.
 */
using UnityEngine;

public class KKEnterGameUI 
{
    public GameObject m_CloseButton;
    /// <summary>
    /// Indices 4 to 9 are the GetBtn objects under Pos1 to Pos6 in order; index 10 is the challenge
    /// button inside Attack.
    /// </summary>
    public GameObject[] m_Obj = new GameObject[11];
    public Transform[] m_Tran = new Transform[1];
    public UILabel[] m_Label = new UILabel[1];
    public UITexture[] m_Texture = new UITexture[1];
    public UISprite[] m_Sprite = new UISprite[1];

    public KKEnterGameUI()
	{
		Transform tran = KKSingleton<KKUISystem>.Instance.parentTran;
		Transform newtran = tran.Find("KKEnterGameUI").transform;

		m_CloseButton = newtran.Find ("Body/CloseButton").gameObject;
        m_Obj[0] = newtran.Find("Body/Attack").gameObject;
        m_Obj[1] = newtran.Find("Body/Defend").gameObject;
        m_Obj[2] = newtran.Find("Body").gameObject;
        m_Obj[3] = newtran.Find("Body/Tip").gameObject;
        m_Obj[4] = newtran.Find("Body/PetIcon/Pos1/GetBtn").gameObject;
        m_Obj[5] = newtran.Find("Body/PetIcon/Pos2/GetBtn").gameObject;
        m_Obj[6] = newtran.Find("Body/PetIcon/Pos3/GetBtn").gameObject;
        m_Obj[7] = newtran.Find("Body/PetIcon/Pos4/GetBtn").gameObject;
        m_Obj[8] = newtran.Find("Body/PetIcon/Pos5/GetBtn").gameObject;
        m_Obj[9] = newtran.Find("Body/PetIcon/Pos6/GetBtn").gameObject;
        m_Obj[10] = newtran.Find("Body/Attack/Challenge").gameObject;
        m_Tran[0] = newtran.Find("Body/PetIcon").transform;
        m_Label[0] = newtran.Find("Body/Title/Label").GetComponent<UILabel>();
    }

    /// <summary>
    /// Yields "KKEnterGameUI", the same child name the constructor looks up.
    /// </summary>
    public static string UIName
    {
        get
        {
            return typeof(KKEnterGameUI).Name;
        }
    }

}
