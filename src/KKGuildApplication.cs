/*
 * Caches, by hierarchy path, the controls of the join-application window found under the shared UI
 * root by the class name. KKGuildApplicationMgr wires indices 0, 1, 2, 4 and 5 to accept-all,
 * reject-all, back, lower-level and raise-level handlers, toggles index 3 as the empty-list tip,
 * and writes the join level into m_Label[0].
 */
using UnityEngine;
public class KKGuildApplication
{
    public static string UIName { get{return typeof(KKGuildApplication).Name;}}

    public GameObject m_CloseButton;
    
    public GameObject[] m_Obj = new GameObject[6];
    
    public Transform[] m_Tran = new Transform[1];
    
    public UILabel[] m_Label = new UILabel[1];

    public UITexture[] m_Texture = new UITexture[1];

    public UISprite[] m_Sprite = new UISprite[1];

    public UIToggle[] m_Toggle = new UIToggle[1];
    
    public Camera[] m_Camera = new Camera[1];
    
    public KKGuildApplication()
    {
        Transform parentTran = KKSingleton<KKUISystem>.Instance.parentTran;
        // Throws NullReferenceException if the window is not yet under parentTran, since Find then
        // returns null.
        Transform tran = parentTran.Find(UIName).transform;
        m_CloseButton = tran.Find("Body/CloseButton").gameObject;
        
        m_Obj[0] = tran.Find("Body/NoGuild/Button/GuildYesBtn").gameObject;
        m_Obj[1] = tran.Find("Body/NoGuild/Button/GuildNoBtn").gameObject;
        m_Obj[2] = tran.Find("Body/NoGuild/Button/GuildBackBtn").gameObject;
        m_Obj[3] = tran.Find("Body/NoGuild/Tip/Tip7").gameObject;

        m_Obj[4] = tran.Find("Body/NoGuild/Button/LeftBtn1").gameObject;
        m_Obj[5] = tran.Find("Body/NoGuild/Button/RightBtn1").gameObject;

        m_Tran[0] = tran.Find("Body/NoGuild").transform;

        m_Label[0] = tran.Find("Body/NoGuild/Tip/Lable1").GetComponent<UILabel>();
    }
}
