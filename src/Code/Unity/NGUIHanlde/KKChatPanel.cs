/*
 * Runs a three-channel chat window (world, private, guild), where each channel has its own input,
 * send button, grid of message cells and scroll view. Start wires the click handlers, stores the
 * panel in a static instance and builds cells from the lists held by KKChattingDataMgr. Sends go
 * out through HttpMgr as protocol 5002. Replies come back through the Messenger listener
 * registered in OnEnable, and NetworkProc passes them either to GetChatMessage or to the history
 * loop for 5001. GetChatMessage picks the channel by which chat panel is active when the reply
 * arrives, so the visible tab at that moment decides where a sent message is shown and recorded.
 */
using UnityEngine;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

/// <summary>
/// 聊天鏡間ui界面
/// </summary>
public class KKChatPanel : KKUIWindow
{
    #region 控件id
    /// <summary>
    /// Prefab cloned for every message cell in all three channels; each clone copies its localScale
    /// so cells keep the prefab's size after being reparented.
    /// </summary>
    public GameObject m_chatCell;
    public UIInput m_worldInput;
    public UIInput m_privateInput;
    public UIInput m_guildInputCS;
    public GameObject m_startPrivateUI;
    public GameObject m_worldButtonSend;
    public GameObject m_privateButtonSend;
    public GameObject m_guildButtonSend;
    public GameObject m_worldButton;
    public GameObject m_unionButton;
    public GameObject m_privateButton;
    public GameObject m_worldClick;
    public GameObject m_worldUnClick;
    public GameObject m_privateClick;
    public GameObject m_privateUnClick;
    public GameObject m_guildClick;
    public GameObject m_guildUnClick;
    public GameObject m_worldInputUI;
    public GameObject m_privateInputUI;
    public GameObject m_guildInputUI;
    public GameObject m_worldChat;
    public GameObject m_privateChat;
    public GameObject m_guildChatPanel;
    public UILabel m_privateLabel;
    public UILabel m_guildTitleLabel;
    public GameObject m_closeChat;
    public GameObject m_chatPanelWindow;
    public GameObject m_priGrid;
    public GameObject m_grid;
    public GameObject m_guildGrid;
    public UIScrollView m_worldScrollView;
    public UIScrollView m_privateScrollView;
    public UIScrollView m_guildScrollView;
    public int MaxCount = 20;
    #endregion

    #region 数据变量
    /// <summary>
    /// References handed out by KKChattingDataMgr in ShowChattingContents. Their Count, not the
    /// number of spawned cells, decides whether a scroll view is reset. GetChatMessage appends sent
    /// private and guild records straight into the private and guild lists.
    /// </summary>
    public List<ChatMsg> m_worldChatList;
    public List<ChatMsg> m_privateChatList;
    public List<ChatMsg> m_guildChatList;
    /// <summary>
    /// Spawned world cells in creation order; DestroyChatList trims this list from the front, so
    /// index 0 must stay the oldest cell.
    /// </summary>
    private List<GameObject> m_pubChatItemList = new List<GameObject>();
    private List<GameObject> m_priChatItemList = new List<GameObject>();
    private List<GameObject> m_guildChatItemList = new List<GameObject>();
    public string m_heroName;
    /// <summary>
    /// Server time of the most recent sent message that produced a cell; the stored ChatMsg record
    /// reuses it.
    /// </summary>
    public ulong m_timeChat;
    /// <summary>
    /// Target player for private chat, set by PrivateChatting; 0 means no target, and
    /// OnSendPrivateBtnClick refuses to send in that case.
    /// </summary>
    public int m_heroId;
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so GetInstance returns null before the first Start
    /// and after the window is destroyed.
    /// </summary>
    public static KKChatPanel m_self;
    #endregion

    #region 逻辑变量
    KKChatGrid grid;
    KKChatprivateGrid prigrid;
    TweenPosition m_tween;
    /// <summary>
    /// Kept in step with the slide tween by OnTweenComplete.
    /// </summary>
    bool m_isShow = true;
    List<string> m_textHistorys;
    int m_indexHistory;
    int m_count;
    private string m_worldChatText;//聊天信息
    private string m_privateChatText;//私聊信息
    private string m_guildChatText;//公会信息
    private int worldCount = 0;
    #endregion
    public static KKChatPanel GetInstance()
    {
        return m_self;
    }
    #region 注册消息
    /// <summary>
    /// The listener lives only while the component is enabled; OnDisable removes the same delegate,
    /// so a hidden or destroyed panel stops receiving network replies. NetworkProc receives every
    /// CST_NETWORK_CMD reply and filters by msgType.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }
    void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }
    #endregion

    /// <summary>
    /// Asks the server for up to 10 recent messages with protocol 5001; the reply is turned into
    /// cells by the 5001 branch of NetworkProc, not here.
    /// </summary>
    void SendWorldChatText()
    {
        m_count++;
        GetChatCS getChatCS = new GetChatCS();
        getChatCS.maxCount = 10;
        HttpMgr.HttpCmdRequest(ProtocolId.E_GET_CHATTING_MSG_5001, getChatCS);
    }
    void Start()
    {

        // Replaces the list created by the field initializer, so any cell tracked before Start
        // would no longer be tracked.
        m_pubChatItemList = new List<GameObject>();
        m_textHistorys = new List<string>();
        // These child grids are cached, but the Add methods read the grid components from m_grid
        // and m_priGrid instead.
        grid = GetComponentInChildren<KKChatGrid>();
        prigrid = GetComponentInChildren<KKChatprivateGrid>();
        m_tween = gameObject.GetComponentInChildren<TweenPosition>();
        UIEventListener.Get(m_worldButtonSend).onClick = OnSendBtnClick;
        UIEventListener.Get(m_worldButton).onClick = WorldBTnListen;
        UIEventListener.Get(m_privateButton).onClick = PrivateBTnListen;
        UIEventListener.Get(m_unionButton).onClick = GuildBtnListen;
        UIEventListener.Get(m_privateButtonSend).onClick = OnSendPrivateBtnClick;
        UIEventListener.Get(m_guildButtonSend).onClick = OnSendGuildBtnClick;
        UIEventListener.Get(m_closeChat).onClick = CloseChatLis;
        // Assigned only after all handlers are wired, so code reaching the panel through
        // GetInstance sees a fully hooked-up window.
        m_self = this;

        //表情按钮监听
        UIEventListener.Get(m_spriteBtn).onClick = OpenSpriteListen;
        UIEventListener.Get(m_closeSpriteBtn).onClick = CloseSpriteListen;

        // Builds cells for history the data manager already holds, so reopening the window shows
        // earlier messages without a network round trip.
        ShowChattingContents();
        // The guild title falls back to the localized NOT_JOIN_GUILD text when the player has no
        // guild name; OnSendGuildBtnClick uses the same check to block guild sends.
        if (!string.IsNullOrEmpty(KKPlayer.sharedInstance().GetGuildName()))
        {
            m_guildTitleLabel.text = KKPlayer.sharedInstance().GetGuildName();
        }
        else
        {
            m_guildTitleLabel.text = Localization.Get("NOT_JOIN_GUILD");//未加入公会
        }

    }

    void OnDestroy()
    {
        m_self = null;
    }

    /// <summary>
    /// Re-reads all three list references, then for each non-empty channel destroys that channel's
    /// existing cells before rebuilding, so a second call does not duplicate them. A channel whose
    /// list is empty keeps whatever cells it already had.
    /// </summary>
    public void ShowChattingContents()
    {
        m_worldChatList = KKChattingDataMgr.SharedInstance().GetWorldChattingList();
        m_privateChatList = KKChattingDataMgr.SharedInstance().GetPrivateChattingList();
        m_guildChatList = KKChattingDataMgr.SharedInstance().GetGuildChattingList();
        if (m_worldChatList.Count > 0)
        {
            KKUtils.DestroyGoList(m_pubChatItemList);
            AddChattingGoItem(KKChattingDataMgr.ChattingType.E_WORLD);
        }
        if (m_privateChatList.Count > 0)
        {
            KKUtils.DestroyGoList(m_priChatItemList);
            AddChattingGoItem(KKChattingDataMgr.ChattingType.E_PRIVATE);
        }
        if (m_guildChatList.Count > 0)
        {
            KKUtils.DestroyGoList(m_guildChatItemList);
            AddChattingGoItem(KKChattingDataMgr.ChattingType.E_GUILD);
        }
    }

    /// <summary>
    /// Maps the channel type to its data list and creates one cell per message in list order; an
    /// unrecognised type falls back to the world list.
    /// </summary>
    private void AddChattingGoItem(KKChattingDataMgr.ChattingType chatType)
    {
        List<ChatMsg> chatList = m_worldChatList;
        switch (chatType)
        {
            case KKChattingDataMgr.ChattingType.E_WORLD:
                break;
            case KKChattingDataMgr.ChattingType.E_PRIVATE:
                chatList = m_privateChatList;
                break;
            case KKChattingDataMgr.ChattingType.E_GUILD:
                chatList = m_guildChatList;
                break;
            default:
                break;
        }
        for (int i = 0; i < chatList.Count; i++)
        {
            CreateChattingGoItem(chatList[i], chatType);
        }
    }

    void DestroyWorldChat()
    {

    }
    /// <summary>
    /// 显示聊天内容
    /// </summary>
    /// <param name="chatMsg"></param>
    /// <param name="type"></param>
    private void CreateChattingGoItem(ChatMsg chatMsg, KKChattingDataMgr.ChattingType type)
    {
        // Converts chatTime with KKServerTime.ToDateTime and passes the sender's iconUrl in the
        // parameter named name. For private messages, the local player's own messages use the
        // local portrait and name. Other senders' names are formatted into the localized
        // PRIVATE_CHAT string.
        switch (type)
        {
            case KKChattingDataMgr.ChattingType.E_WORLD:
                AddSpeechWorld(chatMsg.playerInfo.iconUrl, chatMsg.chatStr, chatMsg.playerInfo.name, chatMsg.sendID, 
                    chatMsg.playerInfo.lv, KKServerTime.ToDateTime((long)chatMsg.chatTime), null);
                break;
            case KKChattingDataMgr.ChattingType.E_PRIVATE:
                if (KKPlayer.sharedInstance().GetId() == chatMsg.sendID)
                {
                    AddSpeechPrivate(KKPlayer.sharedInstance().GetPortrait(), chatMsg.chatStr, KKPlayer.sharedInstance().GetName(),
                        chatMsg.sendID, KKServerTime.ToDateTime((long)chatMsg.chatTime), null);
                }
                else
                {
                    AddSpeechPrivate(chatMsg.playerInfo.iconUrl, chatMsg.chatStr, string.Format(Localization.Get("PRIVATE_CHAT"), chatMsg.playerInfo.name),
                        chatMsg.sendID, KKServerTime.ToDateTime((long)chatMsg.chatTime), null);
                }
                break;
            case KKChattingDataMgr.ChattingType.E_GUILD:
                AddSpeechGuild(chatMsg.playerInfo.iconUrl, chatMsg.chatStr, chatMsg.playerInfo.name,
                    chatMsg.sendID, KKServerTime.ToDateTime((long)chatMsg.chatTime), null);
                break;
        }

    }
    /// <summary>
    /// The three AddSpeech wrappers fix the NGUI colour tags passed on for name and text, so
    /// callers only supply message data.
    /// </summary>
    public void AddSpeechWorld(string name, string text, string heroname, int id,int lv,System.DateTime time,byte[] bytes = null)
    {
        Add(name, "[0000ff]" , text, "[ffff00]" , heroname,id, lv, time, bytes);
    }
    public void AddSpeechPrivate(string name, string text, string heroname, int id, System.DateTime time, byte[] bytes = null)
    {
        AddPrivate(name, "[0000ff]", text, "[ffff00]", heroname, id, time, bytes);
    }

    public void AddSpeechGuild(string name, string text, string heroname, int id, System.DateTime time, byte[] bytes = null)
    {
        AddGuild(name, "[0000ff]", text, "[ffff00]", heroname, id, time, bytes);
    }
    //动画完成触发器
    void OnTweenComplete()
    {
        // The flag changes only when the tween has stopped at one of its ends: true at to, false
        // at from. Any other value leaves it as it was.
        if (m_tween.value == m_tween.to)
        {
            m_isShow = true;
        }
        else if (m_tween.value == m_tween.from)
        {
            m_isShow = false;
        }
    }

    /// <summary>
    /// Sends whatever is in the world input, even when it is empty. No cell is added here; the cell
    /// appears only when the 5002 reply reaches GetChatMessage.
    /// </summary>
    void OnSendBtnClick(GameObject go = null)
    { 
        SendChatCS chatCS = new SendChatCS();
        m_worldChatText = m_worldInput.value;
        chatCS.chatStr = m_worldChatText;
        chatCS.chatType = (int)KKChattingDataMgr.ChattingType.E_WORLD;
        HttpMgr.HttpCmdRequest(ProtocolId.E_SEND_CHATTING_MSG_5002, chatCS, true);
    }

    void OnSendPrivateBtnClick(GameObject go)
    {
        // Requires both text and a chosen target. When both are missing, the missing target is
        // reported first. Either failure clears the input and sends nothing.
        if (!string.IsNullOrEmpty(m_privateInput.value) && (m_heroId != 0))
        {
            SendChatCS chatCS = new SendChatCS();
            m_privateChatText = m_privateInput.value;
            chatCS.chatStr = m_privateChatText;
            chatCS.chatType = (int)KKChattingDataMgr.ChattingType.E_PRIVATE;
            chatCS.toplayerId = m_heroId;
            HttpMgr.HttpCmdRequest(ProtocolId.E_SEND_CHATTING_MSG_5002, chatCS, true);
        }
        else if(m_heroId == 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("CHOOSE_CHAT_TARGET"));
            m_privateInput.value = string.Empty;
        }
        else if(string.IsNullOrEmpty(m_privateInput.value))
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("INPUT_CHAT_TEXT")); 
            m_privateInput.value = string.Empty;
        }
    }

    void OnSendGuildBtnClick(GameObject go = null)
    {
        // Players without a guild name get the NOT_JOIN_GUILD popup, and no request is sent.
        if (string.IsNullOrEmpty(KKPlayer.sharedInstance().GetGuildName()))
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("NOT_JOIN_GUILD"));
            return;
        }
        SendChatCS chatCS = new SendChatCS();
        m_guildChatText = m_guildInputCS.value;
        chatCS.chatStr = m_guildChatText;
        chatCS.chatType = (int)KKChattingDataMgr.ChattingType.E_GUILD;
        HttpMgr.HttpCmdRequest(ProtocolId.E_SEND_CHATTING_MSG_5002, chatCS, true);
    }


    /// <summary>
    /// Clones a cell under the world grid and fills its fields. It then sizes the background to the
    /// summed widths of the item's labels or sprites plus 30 padding. For example, labels of 120
    /// and 80 plus a 40-wide sprite give a background width of 270. Each entry in m_chatLabelList
    /// must carry a UILabel or a UISprite, or the width lookup throws.
    /// </summary>
    void Add(string name, string nameColor, string text, string textColor, string heroName, int id, int lv, System.DateTime time, byte[] bytes)
    {
        GameObject go = Instantiate(m_chatCell) as GameObject;
        KKChatTextItem item = go.GetComponent<KKChatTextItem>();
        UILabel contextLabel = go.transform.FindChild("ContextLabel").GetComponent<UILabel>();
        m_pubChatItemList.Add(go);
        go.transform.parent = m_grid.GetComponent<KKChatGrid>().transform;
        go.transform.localScale = m_chatCell.transform.localScale;
        item.m_id = id;
        item.m_time = time;
        item.m_heroname = heroName;
        item.m_chatText = text;
        item.m_heroLv = lv;
        item.m_heroPortrait = name;
        item.text = text;
        int a = 0;
        for (int i = 0; i < item.m_chatLabelList.Count; i++)
        {
            if (item.m_chatLabelList[i].GetComponent<UILabel>() != null)
            {
                a += item.m_chatLabelList[i].GetComponent<UILabel>().width;
            }
            else
            {
                a += item.m_chatLabelList[i].GetComponent<UISprite>().width;
            }        
        }
        item.back.width = a + 30;
        // Trimming runs before Reposition so the grid lays out only the cells that remain.
        DestroyChatList();
        m_grid.GetComponent<KKChatGrid>().Reposition();
        // The scroll view is reset only when the world data list holds more than 7 messages;
        // shorter histories keep their current scroll position.
        if (m_worldChatList.Count > 7)
        {
            m_worldScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Runs after every world add, so the cell count passes 30 one at a time. At 31 cells the loop
    /// bound is 1, so it destroys and removes only the oldest cell, bringing the count back to 30.
    /// </summary>
    void DestroyChatList()
    {
        if (m_pubChatItemList.Count > 30)
        {
            for (int i = 0; i < m_pubChatItemList.Count - 30; i++)
            {
                Destroy(m_pubChatItemList[i]);
                m_pubChatItemList.Remove(m_pubChatItemList[i]);
            }
        }
    }

    /// <summary>
    /// Same sizing as Add, but the cell goes under the private grid, the level is not stored, and
    /// no trimming limits the number of private cells.
    /// </summary>
    void AddPrivate(string name, string nameColor, string text, string textColor, string heroName, int id, System.DateTime time, byte[] bytes)
    {
        GameObject go = Instantiate(m_chatCell) as GameObject;
        KKChatTextItem item = go.GetComponent<KKChatTextItem>();
        UILabel contextLabel = go.transform.FindChild("ContextLabel").GetComponent<UILabel>();
        go.transform.parent = m_priGrid.GetComponent<KKChatprivateGrid>().transform;
        go.transform.localScale = m_chatCell.transform.localScale;

        item.m_heroPortrait = name;
        item.m_id = id;
        item.m_time = time;
        item.m_heroname = heroName;
        m_priChatItemList.Add(go);
        item.text = text;
        int a = 0;
        for (int i = 0; i < item.m_chatLabelList.Count; i++)
        {
            if (item.m_chatLabelList[i].GetComponent<UILabel>() != null)
            {
                a += item.m_chatLabelList[i].GetComponent<UILabel>().width;
            }
            else
            {
                a += item.m_chatLabelList[i].GetComponent<UISprite>().width;
            }
        }
        item.back.width = a + 30;
        m_priGrid.GetComponent<KKChatprivateGrid>().Reposition();
        if (m_privateChatList.Count > 7)
        {
            m_privateScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Guild cells go under m_guildGrid, but their layout uses the KKChatprivateGrid component on
    /// it, the same grid type used for private chat.
    /// </summary>
    void AddGuild(string name, string nameColor, string text, string textColor, string heroName, int id, System.DateTime time, byte[] bytes)
    {
        GameObject go = Instantiate(m_chatCell) as GameObject;
        KKChatTextItem item = go.GetComponent<KKChatTextItem>();
        UILabel contextLabel = go.transform.FindChild("ContextLabel").GetComponent<UILabel>();
        go.transform.parent = m_guildGrid.GetComponent<KKChatprivateGrid>().transform;
        go.transform.localScale = m_chatCell.transform.localScale;

        item.m_heroPortrait = name;
        item.m_id = id;
        item.m_time = time;
        item.m_heroname = heroName;
        m_guildChatItemList.Add(go);
        item.text = text;
        int a = 0;
        for (int i = 0; i < item.m_chatLabelList.Count; i++)
        {
            if (item.m_chatLabelList[i].GetComponent<UILabel>() != null)
            {
                a += item.m_chatLabelList[i].GetComponent<UILabel>().width;
            }
            else
            {
                a += item.m_chatLabelList[i].GetComponent<UISprite>().width;
            }
        }
        item.back.width = a + 30;
        m_guildGrid.GetComponent<KKChatprivateGrid>().Reposition();
        if (m_guildChatList.Count > 7)
        {
            m_guildScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Builds a cell like AddGuild but places it in the private grid and checks the private list
    /// count for the scroll reset, while tracking it among the guild cells.
    /// </summary>
    void AddGuildItem(string name, string nameColor, string text, string textColor, string heroName, int id, System.DateTime time, byte[] bytes)
    {
        GameObject go = Instantiate(m_chatCell) as GameObject;
        KKChatTextItem item = go.GetComponent<KKChatTextItem>();
        UILabel contextLabel = go.transform.FindChild("ContextLabel").GetComponent<UILabel>();
        go.transform.parent = m_priGrid.GetComponent<KKChatprivateGrid>().transform;
        go.transform.localScale = m_chatCell.transform.localScale;

        item.m_heroPortrait = name;
        item.m_id = id;
        item.m_time = time;
        item.m_heroname = heroName;
        m_guildChatItemList.Add(go);
        item.text = text;
        int a = 0;
        for (int i = 0; i < item.m_chatLabelList.Count; i++)
        {
            if (item.m_chatLabelList[i].GetComponent<UILabel>() != null)
            {
                a += item.m_chatLabelList[i].GetComponent<UILabel>().width;
            }
            else
            {
                a += item.m_chatLabelList[i].GetComponent<UISprite>().width;
            }
        }
        item.back.width = a + 30;
        m_priGrid.GetComponent<KKChatprivateGrid>().Reposition();
        if (m_privateChatList.Count > 7)
        {
            m_privateScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Switching tabs swaps each click and unclick highlight pair and shows one channel's input and
    /// panel. The panel swap runs only when the world input and world panel exist. Here the scroll
    /// reset threshold is more than 4 messages, while the Add methods use 7.
    /// </summary>
    void WorldBTnListen(GameObject go)
    {
        m_worldClick.SetActive(true);
        m_worldUnClick.SetActive(false);
        m_privateClick.SetActive(false);
        m_privateUnClick.SetActive(true);
        m_guildClick.SetActive(false);
        m_guildUnClick.SetActive(true);
        if (m_worldInputUI && m_worldChat)
        {
            m_worldInputUI.SetActive(true);
            if (m_privateInputUI)
            {
                m_privateInputUI.SetActive(false);
            }
            m_worldChat.SetActive(true);
            m_privateChat.SetActive(false);
            m_guildInputUI.SetActive(false);
            m_guildChatPanel.SetActive(false);
        }
        m_grid.GetComponent<KKChatGrid>().Reposition();
        if (m_worldChatList.Count > 4)
        {
            m_worldScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Mirrors WorldBTnListen for the private tab; the panel swap is skipped when the private panel
    /// is missing, but the highlights still change.
    /// </summary>
    public void PrivateBTnListen(GameObject go)
    {
        m_worldClick.SetActive(false);
        m_worldUnClick.SetActive(true);
        m_privateClick.SetActive(true);
        m_privateUnClick.SetActive(false);
        m_guildClick.SetActive(false);
        m_guildUnClick.SetActive(true);
        if (m_privateChat)
        {
            m_worldInputUI.SetActive(false);
            m_privateInputUI.SetActive(true);
            m_privateChat.SetActive(true);
            m_worldChat.SetActive(false);
            m_guildInputUI.SetActive(false);
            m_guildChatPanel.SetActive(false);
        }
        m_priGrid.GetComponent<KKChatprivateGrid>().Reposition();
        if (m_privateChatList.Count > 4)
        {
            m_privateScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Shows the guild input and panel and hides the other two channels without any null checks, so
    /// all six objects must be assigned.
    /// </summary>
    public void GuildBtnListen(GameObject go)
    {
        m_worldClick.SetActive(false);
        m_worldUnClick.SetActive(true);
        m_privateClick.SetActive(false);
        m_privateUnClick.SetActive(true);
        m_guildClick.SetActive(true);
        m_guildUnClick.SetActive(false);
        m_worldInputUI.SetActive(false);
        m_privateInputUI.SetActive(false);
        m_privateChat.SetActive(false);
        m_worldChat.SetActive(false);
        m_guildInputUI.SetActive(true);
        m_guildChatPanel.SetActive(true);
        m_priGrid.GetComponent<KKChatprivateGrid>().Reposition();
        if (m_guildChatList.Count > 4)
        {
            m_guildScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Switches to the private panel without touching the guild objects or repositioning a grid.
    /// PrivateChatting uses it, so the guild panel keeps whatever state it had.
    /// </summary>
    public void PrivateBtn()
    {
        if (m_privateChat)
        {
            m_worldInputUI.SetActive(false);
            m_privateInputUI.SetActive(true);
            m_privateChat.SetActive(true);
            m_worldChat.SetActive(false);
            m_worldClick.SetActive(false);
            m_worldUnClick.SetActive(true);
            m_privateClick.SetActive(true);
            m_privateUnClick.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the private target. The label text written here is what GetChatMessage compares with
    /// m_heroName before it shows the player's own sent private message.
    /// </summary>
    public void PrivateChatting(int playerId, string playerName)
    {
        PrivateBtn();
        m_heroName = playerName;
        m_heroId = playerId;
        m_privateLabel.text = playerName;
    }

    /// <summary>
    /// Closing goes through KKUIWindowMgr by window id rather than destroying this object directly,
    /// and only when the window reference is set.
    /// </summary>
    private void CloseChatLis(GameObject go)
    {
        if (m_chatPanelWindow)
        {
            KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_CHATTING);
        }
    }

    /// <summary>
    /// Takes the target id from a KKPrivateUIListen on the scene object named PrivateUI; if that
    /// object is not found, the lookup throws. The 5003 reply has no case in NetworkProc and falls
    /// to default.
    /// </summary>
    public void ConfirmBlackListListen()
    {
        SetBlacklistCS setCS = new SetBlacklistCS(); 
        setCS.playerId = GameObject.Find("PrivateUI").GetComponent<KKPrivateUIListen>().m_heroId;
        setCS.enable = 1;
        HttpMgr.HttpCmdRequest(ProtocolId.E_SEND_BLACKLIST_MSG_5003, setCS, true);
    }

    /// <summary>
    /// 创建实体
    /// </summary>
    public static GameObject Create()
    {
        // Loads the prefab from Resources at Windows/ChatPanel. If the window manager refuses to
        // register it, the clone is destroyed and null is returned, so callers must check for
        // null.
        var obj = Instantiate(Resources.Load("Windows/ChatPanel")) as GameObject;

        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_CHATTING, obj))
        {
            Destroy(obj);
            return null;
        }

        return obj;
    }

    /// <summary>
    /// Handles a successful 5002 reply. The server's chatStr wins over the input text, and the
    /// input text is used only when chatStr is empty. Text starting with '/' adds no cell but is
    /// still recorded, and the input is still cleared. World records go through the data manager
    /// and then KKCityLastChat.Create. Private and guild records are appended to this panel's list
    /// references.
    /// </summary>
    public void GetChatMessage(SendChatSC instance)
    {
        // The panels are tested in world, private, guild order and the first active one wins; if
        // none is active, the reply is dropped.
        if (m_worldChat.gameObject.activeSelf)
        {
            m_worldChatText = m_worldInput.value;
            if (!string.IsNullOrEmpty(instance.chatStr))
            {
                m_worldChatText = instance.chatStr;
            }
            if (!string.IsNullOrEmpty(m_worldChatText))
            {
                if ((m_worldChatText.StartsWith("/")))
                {
                   
                }
                else
                {
                    this.m_timeChat = instance.chatTime;
                    System.DateTime time = KKServerTime.ToDateTime((long)m_timeChat);
                    
                    AddSpeechWorld(KKPlayer.sharedInstance().GetPortrait(),
                    m_worldChatText, KKPlayer.sharedInstance().GetName(), KKPlayer.sharedInstance().GetId(), KKPlayer.sharedInstance().GetLv(), time, null);
                }

                //记录最新的聊天数据
                ChatMsg chatMsg = new ChatMsg();
                chatMsg.chatStr = m_worldChatText;
                chatMsg.playerInfo = new PlayerInfo();
                chatMsg.playerInfo.name = KKPlayer.sharedInstance().GetName();
                chatMsg.sendID = KKPlayer.sharedInstance().GetId();
                chatMsg.chatTime = this.m_timeChat;
                chatMsg.recvID = 0;
                chatMsg.playerInfo.iconUrl = KKPlayer.sharedInstance().GetPortrait();
                // Sent records always get icon frame 1.
                chatMsg.playerInfo.iconFrame = 1;
                m_worldInput.value = string.Empty;
                // World messages are stored through UpdateChattingMsgList rather than added to
                // m_worldChatList directly.
                KKChattingDataMgr.SharedInstance().UpdateChattingMsgList(chatMsg, KKChattingDataMgr.ChattingType.E_WORLD);

                KKCityLastChat.Create();
            }

        }
        else if (m_privateChat.gameObject.activeSelf)
        {
            m_privateChatText = m_privateInput.value;
            if (!string.IsNullOrEmpty(instance.chatStr))
            {
                m_privateChatText = instance.chatStr;
            }
            if (!string.IsNullOrEmpty(m_privateChatText))
            {
                if ((m_privateChatText.StartsWith("/")))
                {
                    
                }
                else if (m_privateLabel.text == m_heroName)
                {
                    this.m_timeChat = instance.chatTime;
                    System.DateTime time = KKServerTime.ToDateTime((long)m_timeChat);

                    AddSpeechPrivate(KKPlayer.sharedInstance().GetPortrait(),
                    m_privateChatText, KKPlayer.sharedInstance().GetName(), KKPlayer.sharedInstance().GetId(), time, null);
                }

                //记录最新的聊天数据
                ChatMsg chatMsg = new ChatMsg();
                chatMsg.playerInfo = new PlayerInfo();
                chatMsg.playerInfo.name = m_heroName;
                chatMsg.chatStr = m_privateChatText;
                chatMsg.sendID = KKPlayer.sharedInstance().GetId();
                chatMsg.chatTime = this.m_timeChat;
                chatMsg.recvID = m_heroId;
                chatMsg.playerInfo.iconFrame = 1;
                chatMsg.playerInfo.iconUrl = KKPlayer.sharedInstance().GetPortrait();
                m_privateChatList.Add(chatMsg);

                m_privateInput.value = string.Empty;
                // Deselecting the input after clearing it drops keyboard focus from the private
                // field once a send succeeds.
                m_privateInput.isSelected = false;
            }
        }
        else if (m_guildChatPanel.gameObject.activeSelf)
        {
            m_guildChatText = m_guildInputCS.value;
            if (!string.IsNullOrEmpty(instance.chatStr))
            {
                m_guildChatText = instance.chatStr;
            }
            if (!string.IsNullOrEmpty(m_guildChatText))
            {
                if ((m_guildChatText.StartsWith("/")))
                {
                    
                }
                else
                {
                    this.m_timeChat = instance.chatTime;
                    System.DateTime time = KKServerTime.ToDateTime((long)m_timeChat);

                    AddSpeechGuild(KKPlayer.sharedInstance().GetPortrait(),
                    m_guildChatText, KKPlayer.sharedInstance().GetName(), KKPlayer.sharedInstance().GetId(), time, null);
                }

                //记录最新的聊天数据
                ChatMsg chatMsg = new ChatMsg();
                chatMsg.playerInfo = new PlayerInfo();
                chatMsg.playerInfo.name = KKPlayer.sharedInstance().GetName();
                chatMsg.chatStr = m_guildChatText;
                chatMsg.sendID = KKPlayer.sharedInstance().GetId();
                chatMsg.chatTime = this.m_timeChat;
                chatMsg.recvID = m_heroId;
                chatMsg.playerInfo.iconFrame = 1;
                chatMsg.playerInfo.iconUrl = KKPlayer.sharedInstance().GetPortrait();
                m_guildChatList.Add(chatMsg);

                m_guildInputCS.value = string.Empty;
                m_guildInputCS.isSelected = false;
            }
        }


    }

    public void GetChatRecird(GetChatSC instance)
    {
    }

    #region NetworkSocket
    /// <summary>
    /// 监听事件
    /// </summary>
    void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        // Each handled reply checks code first: a nonzero code shows the server's error message,
        // and only code 0 is deserialized.
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_SEND_CHATTING_MSG_5002:
                if (0 != msgCntx.code)
                {
                    ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                    SendChatSC sendCs = new SendChatSC();
                    KKProtocol.PBDeserialize<SendChatSC>(sendCs, msgCntx.cmd);
                    GetChatMessage(sendCs);
                }
                break; 
            case ProtocolId.E_GET_CHATTING_MSG_5001:
                if (0 != msgCntx.code)
                {
                    ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                    // History cells are appended after any cells already shown, without clearing,
                    // and these messages are not written back to the data manager.
                    protocol.GetChatSC getCs = new protocol.GetChatSC();
                    KKProtocol.PBDeserialize<protocol.GetChatSC>(getCs, msgCntx.cmd);

                    //显示聊天内容
                    List<ChatMsg> worldChatList = getCs.worldChatList;
                    for (int i = 0; i < worldChatList.Count; i++)
                    {
                        CreateChattingGoItem(worldChatList[i], KKChattingDataMgr.ChattingType.E_WORLD);
                    }
                    List<ChatMsg> privateChatList = getCs.playerChatList;
                    for (int i = 0; i < privateChatList.Count; i++)
                    {
                        CreateChattingGoItem(privateChatList[i], KKChattingDataMgr.ChattingType.E_PRIVATE);
                    }
                    List<ChatMsg> guildChatList = getCs.guidChatList;
                    for (int i = 0; i < guildChatList.Count; i++)
                    {
                        CreateChattingGoItem(guildChatList[i], KKChattingDataMgr.ChattingType.E_GUILD);
                    }
                }
                break; 
            default:
                {
                    break;
                }
        }
    }
    #endregion

    #region 聊天界面的表情精灵

    public GameObject m_spriteBtn;//打开表情面板的按钮
    public UIGrid m_spriteNode;//表情精灵节点
    public GameObject m_spritePanel;//表情节灵面板
    public GameObject m_closeSpriteBtn;//关闭表情面板的按钮
    public GameObject m_spriteItem;

    /// <summary>
    /// Creates 32 emoji items under the sprite grid. Item i takes its sprite name from the
    /// localized key FACE_i and gets the object name "{i}", for example "{5}". Opening again
    /// without closing adds another 32, so opens must pair with CloseSpriteListen.
    /// </summary>
    void OpenSpriteListen(GameObject go)
    {
        m_spritePanel.SetActive(true);
        for (int i = 0; i < 32; i++)
        {
            GameObject spriteItem = Instantiate(m_spriteItem) as GameObject;
            spriteItem.transform.parent = m_spriteNode.transform;
            spriteItem.transform.localPosition = Vector3.zero;
            spriteItem.transform.localScale = Vector3.one;
            spriteItem.SetActive(true);
            KKChatSpriteItem spriteScript = spriteItem.GetComponent<KKChatSpriteItem>();
            spriteScript.m_spriteItem.spriteName = Localization.Get("FACE_" + i);
            spriteItem.gameObject.name = "{" + i + "}";
        }
        // Requests a grid re-layout so the new items are arranged rather than left stacked at the
        // zero position they were given.
        m_spriteNode.repositionNow = true;
        
    }

    /// <summary>
    /// 关闭表格打开界面
    /// </summary>
    /// <param name="go"></param>
    public void CloseSpriteListen(GameObject go)
    {
        // Destroys every child of the sprite grid, including the items OpenSpriteListen created,
        // then hides the panel.
        if (m_spriteNode.transform.GetChildCount() != 0)
        {
            NGUITools.DestroyChildren(m_spriteNode.transform);
        }
        m_spritePanel.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Opens the chat window straight on a private conversation with the given player and passes
    /// the name to the private input's KKPrivateInputLb. Because Start has not run yet on the new
    /// object, these calls happen before its handlers and static instance are set up. Nothing
    /// happens if Create returns null.
    /// </summary>
    public static void CreatePrivateChat(int playerid, string playername)
    {
        GameObject ui = KKChatPanel.Create();
        KKChatPanel scr_chatpanel = null;
        KKPrivateInputLb scr_PrivateInputLb = null;
        if (ui != null)
        {
            scr_chatpanel = ui.GetComponent<KKChatPanel>();
            scr_chatpanel.PrivateChatting(playerid, playername);
            scr_PrivateInputLb = scr_chatpanel.m_privateInputUI.GetComponent<KKPrivateInputLb>();
            scr_PrivateInputLb.m_privateHeroName = playername;
            scr_PrivateInputLb.Change();
        }
    }

}
