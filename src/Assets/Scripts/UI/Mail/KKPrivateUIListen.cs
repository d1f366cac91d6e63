/*
 * Drives the small popup shown for another player in chat. The popup offers close, start private
 * chat, blacklist and add friend. All four buttons share one click handler that routes on the
 * clicked GameObject's name, so the scene objects must keep exactly those names. The hero id and
 * name fields must be filled before a click, because the private chat and friend request both use
 * them.
 */
using UnityEngine;

public class KKPrivateUIListen : MonoBehaviour
{
    public GameObject m_closeBtn;
    public GameObject m_privateBtn;
    public GameObject m_blackListBtn;

    //聊天窗口
    public GameObject m_privateUI;
    //私聊
    public GameObject m_privateLab;
    public UILabel m_privateChatName;
    //黑名单询问界面
    public GameObject m_askBlackListPanel;

    public string m_heroName;
    public string m_portraitName;
    public UISprite m_portrait;
    public UILabel m_heroLevelLabel;
    public int m_heroId;
    //添加好友
    public GameObject m_addFriendBtn;

    private void Start()
    {
        UIEventListener.Get(m_closeBtn).onClick = PrivateUIMessage;
        UIEventListener.Get(m_privateBtn).onClick = PrivateUIMessage;
        UIEventListener.Get(m_blackListBtn).onClick = PrivateUIMessage;
        UIEventListener.Get(m_addFriendBtn).onClick = PrivateUIMessage;
    }

    /// <summary>
    /// Routing depends on go.name, so renaming a button object in the scene silently sends it to
    /// the default branch.
    /// </summary>
    private void PrivateUIMessage(GameObject go)
    {
        switch (go.name)
        {
            case "CloseBtn":
                m_privateUI.SetActive(false);
                break;
            // Switches the chat panel's tab visuals to private, then starts the chat with this
            // hero. The chat panel is located by its instantiated clone name.
            case "Startprivate"://私聊
                KKChatPanel.GetInstance().m_worldClick.SetActive(false);
                KKChatPanel.GetInstance().m_worldUnClick.SetActive(true);
                KKChatPanel.GetInstance().m_privateClick.SetActive(true);
                KKChatPanel.GetInstance().m_privateUnClick.SetActive(false);
                KKChatPanel tmpPrivatePanel = GameObject.Find("ChatPanel(Clone)").GetComponent<KKChatPanel>();
                tmpPrivatePanel.PrivateChatting(m_heroId, m_heroName);
                // The private input gets the hero name before Change is called, so Change runs
                // with the new target.
                GameObject.Find("PrivateInput").GetComponent<KKPrivateInputLb>().m_privateHeroName = m_heroName;
                GameObject.Find("PrivateInput").GetComponent<KKPrivateInputLb>().Change();
                m_privateUI.SetActive(false);
                break;
            case "Blacklist"://黑名单
                KKChatPanel tmpBlackListPanel = GameObject.Find("ChatPanel(Clone)").GetComponent<KKChatPanel>();
                // Opens a yes/no query whose confirm callback lives on the chat panel, so the
                // blacklist action itself is carried out there.
                KKQueryWindow.ShowQueryWindow(Localization.Get("BLACKLIST"), string.Format(Localization.Get("YESORNO_BLACK_LIST")), Localization.Get("YES"), Localization.Get("NO"), tmpBlackListPanel.ConfirmBlackListListen, null, false);
                break;
            case "AddFriendlist":
                // Sends a friend application carrying the shown hero's id; this handler does not
                // process the response.
                protocol.ApplyFriendCS tmpApplyFriendCs = new protocol.ApplyFriendCS();
                tmpApplyFriendCs.friendId = m_heroId;
                HttpMgr.HttpCmdRequest<protocol.ApplyFriendCS>(KKNetworkProtocol.ProtocolId.E_APPLY_FRIENDS_MSG_5203, tmpApplyFriendCs, true);
                break;
            default:
                break;
        }

    }


}
