/*
 * Looks up, by path under the UI root's "KKGuildRank" child, the guild ranking window's parts for
 * the manager to wire and fill: the close button, two tips, four filter buttons and the row
 * container.
 */
using UnityEngine;
public class KKGuildRank
{
    public  static  string  UIName
    {
        get
        {
            return typeof(KKGuildRank).Name;
        }
    }
    public GameObject    m_CloseButton;
    public GameObject[]  m_Obj = new GameObject[6];
    public Transform[]   m_Tran = new Transform[1];
    public UILabel[]     m_Label = new UILabel[1];
    public UITexture[]   m_Texture = new UITexture[1];
    public UISprite[]    m_Sprite = new UISprite[1];
    public UIToggle[]    m_Toggle = new UIToggle[1];
    public Camera[]      m_Camera = new Camera[1];
    /// <summary>
    /// Throws if "KKGuildRank" is not yet under parentTran, because Find then returns null. m_Obj 0
    /// and 1 are the tips and 2 to 5 are the filter buttons. m_Tran[0] is the parent of the scroll
    /// view and of the pinned row.
    /// </summary>
    public KKGuildRank()
    {
        Transform parentTran = KKSingleton<KKUISystem>.Instance.parentTran;
        Transform ThisTran = parentTran.Find("KKGuildRank").transform;

        m_CloseButton = ThisTran.Find("Body/CloseButton").gameObject;

        m_Obj[0] = ThisTran.Find("Body/NoGuild/Tip/Tip7").gameObject;
        m_Obj[1] = ThisTran.Find("Body/NoGuild/Tip/Tip9").gameObject;
        m_Obj[2] = ThisTran.Find("Body/NoGuild/Button/ReanlPvpBtn").gameObject;
        m_Obj[3] = ThisTran.Find("Body/NoGuild/Button/PvpBtn").gameObject;
        m_Obj[4] = ThisTran.Find("Body/NoGuild/Button/LocalRankBtn").gameObject;
        m_Obj[5] = ThisTran.Find("Body/NoGuild/Button/AllRankBtn").gameObject;

        m_Tran[0] = ThisTran.Find("Body/NoGuild").transform;
    }
}
