/*
 * Looks up the guild window by its class name under the shared UI root and caches references to
 * its buttons, panels, labels, icon sprite and level bar in fixed-size arrays. The window has two
 * sibling panels, NoGuild and YesGuild, and the cached references are spread across both. All
 * lookups happen once, in the constructor, so the window must already exist under parentTran when
 * it runs.
 */
using UnityEngine;
public class KKGuild
{
    /// <summary>
    /// The class name doubles as the name of the child searched for under parentTran, so renaming
    /// the class changes which UI object is found.
    /// </summary>
    public static string UIName { get{return typeof(KKGuild).Name;}}

    public GameObject m_CloseButton;
    
    /// <summary>
    /// Indices do not follow the panels: 0–3, 6, 14–18, 22 and 23 are under NoGuild, 7–13 and 19–21
    /// under YesGuild, while 4 and 5 are the two panel roots themselves. The array length must stay
    /// one past the highest index set below.
    /// </summary>
    public GameObject[] m_Obj = new GameObject[24];
    
    /// <summary>
    /// Same two panel roots as m_Obj[4] and m_Obj[5], kept as Transforms.
    /// </summary>
    public Transform[] m_Tran = new Transform[2];
    
    /// <summary>
    /// 0–2 are NoGuild tips, 3–7 and 10 are YesGuild tips, 8 is the text on the join button and 9
    /// is another NoGuild tip line.
    /// </summary>
    public UILabel[] m_Label = new UILabel[11];

    public UITexture[] m_Texture = new UITexture[1];

    public UISprite[] m_Sprite = new UISprite[1];

    public UIProgressBar[] m_UIProgressBar = new UIProgressBar[1];
    
    public Camera[] m_Camera = new Camera[1];
    
    public KKGuild()
    {
        Transform parentTran = KKSingleton<KKUISystem>.Instance.parentTran;
        // Transform.Find returns null when no child has this name, so the following .transform
        // throws NullReferenceException if the window is not yet instantiated.
        Transform tran = parentTran.Find(UIName).transform;
        m_CloseButton = tran.Find("Body/CloseButton").gameObject;
        
        m_Obj[0] = tran.Find("Body/NoGuild/Button/LeftBtn").gameObject;
        m_Obj[1] = tran.Find("Body/NoGuild/Button/RightBtn").gameObject;
        m_Obj[2] = tran.Find("Body/NoGuild/Button/GuildRingBtn").gameObject;
        m_Obj[3] = tran.Find("Body/NoGuild/Button/GuildMakeBtn").gameObject;
        m_Obj[4] = tran.Find("Body/NoGuild").gameObject;
        m_Obj[5] = tran.Find("Body/YesGuild").gameObject;
        m_Obj[6] = tran.Find("Body/NoGuild/Button/GuildAddBtn").gameObject;
        m_Obj[7] = tran.Find("Body/YesGuild/LDBtn").gameObject;
        m_Obj[8] = tran.Find("Body/YesGuild/LDBtn/IconChangeBtn").gameObject;
        m_Obj[9] = tran.Find("Body/YesGuild/LDBtn/GGChangeBtn").gameObject;
        m_Obj[10] = tran.Find("Body/YesGuild/Button/GuildRingBtn").gameObject;
        m_Obj[11] = tran.Find("Body/YesGuild/Button/GuildApplicationBtn").gameObject;
        m_Obj[12] = tran.Find("Body/YesGuild/Button/GuildDailyBtn").gameObject;
        m_Obj[13] = tran.Find("Body/YesGuild/Button/GuildQuitBtn").gameObject;
        m_Obj[14] = tran.Find("Body/NoGuild/Tip/Tip7").gameObject;
        m_Obj[15] = tran.Find("Body/NoGuild/Button/GuildNoAddBtn").gameObject;
        m_Obj[16] = tran.Find("Body/NoGuild/Button/GuildRuleBtn").gameObject;
        m_Obj[17] = tran.Find("Body/NoGuild/Rule").gameObject;
        m_Obj[18] = tran.Find("Body/NoGuild/Rule/CommonUI_Frame_03/Anchor-Bottom/OneButtonPanel/ConfirmButton").gameObject;
        m_Obj[19] = tran.Find("Body/YesGuild/Button/GuildRuleBtn").gameObject;
        m_Obj[20] = tran.Find("Body/YesGuild/Rule").gameObject;
        m_Obj[21] = tran.Find("Body/YesGuild/Rule/CommonUI_Frame_03/Anchor-Bottom/OneButtonPanel/ConfirmButton").gameObject;
        m_Obj[22] = tran.Find("Body/NoGuild/Button/GuildFindBtn").gameObject;
        m_Obj[23] = tran.Find("Body/NoGuild/Button/GuildCloseFindBtn").gameObject;
        
        m_Tran[0] = tran.Find("Body/NoGuild").transform;
        m_Tran[1] = tran.Find("Body/YesGuild").transform;
        
        m_Label[0] = tran.Find("Body/NoGuild/Tip/Lable1").GetComponent<UILabel>();
        m_Label[1] = tran.Find("Body/NoGuild/Tip/Lable2").GetComponent<UILabel>();
        m_Label[2] = tran.Find("Body/NoGuild/Tip/Lable3").GetComponent<UILabel>();

        m_Label[3] = tran.Find("Body/YesGuild/Tip/Lable1").GetComponent<UILabel>();
        m_Label[4] = tran.Find("Body/YesGuild/Tip/Lable2").GetComponent<UILabel>();
        m_Label[5] = tran.Find("Body/YesGuild/Tip/Lable3").GetComponent<UILabel>();
        m_Label[6] = tran.Find("Body/YesGuild/Tip/Lable4").GetComponent<UILabel>();
        m_Label[7] = tran.Find("Body/YesGuild/Tip/Lable5").GetComponent<UILabel>();
        
        m_Label[8] = tran.Find("Body/NoGuild/Button/GuildAddBtn/data").GetComponent<UILabel>();
        m_Label[9] = tran.Find("Body/NoGuild/Tip/Tip1").GetComponent<UILabel>();
        m_Label[10] = tran.Find("Body/YesGuild/Tip/Lable6").GetComponent<UILabel>();
        
        m_Sprite[0] = tran.Find("Body/YesGuild/Icon").GetComponent<UISprite>();
        
        m_UIProgressBar[0] = tran.Find("Body/YesGuild/Lv").GetComponent<UIProgressBar>();
    }
}
