/*
 * Builds a holder of mailbox UI references by finding the KKMailbox child under KKUISystem's
 * parentTran and taking its buttons, title sprite and labels by child path. It must be constructed
 * after that hierarchy exists.
 */
using UnityEngine;
using KKNetworkProtocol;

public class KKMailbox 
{
    public GameObject m_CloseButton;                //关闭按钮
    public GameObject m_GetAllButton;               //一键领取按钮
    public GameObject m_MailboxObj_1;               //邮箱
    public UILabel[] m_MaiLboxLabel = new UILabel[4];//label
    public KKMailbox()
    {
        Transform _mTransf = KKSingleton<KKUISystem>.Instance.parentTran;
        Transform _mailThis = _mTransf.Find("KKMailbox").transform;
        m_CloseButton = _mailThis.Find("CloseButton").gameObject;
        m_GetAllButton = _mailThis.Find("AllGetButton").gameObject;
        // Only slots 1 to 3 are filled here, so slot 0 stays null.
        m_MaiLboxLabel[1] = _mailThis.Find("Num").GetComponent<UILabel>();
        m_MailboxObj_1 = _mailThis.Find("Title/Sprite").gameObject;
        m_MaiLboxLabel[2] = _mailThis.Find("AllGetButton/Name").GetComponent<UILabel>();
        m_MaiLboxLabel[3] = _mailThis.Find("Title/Label").GetComponent<UILabel>();
    }
    /// <summary>
    /// Gives the class name, the same string used to find the mailbox child above.
    /// </summary>
    public static string UIName { get { return typeof(KKMailbox).Name; } }
}
