/*
 * Runs a two-tab social window: a friends list, and an add-friend panel with a search/recommend
 * grid, an outgoing-request ("wait request") grid and an incoming-request ("wait receive") grid.
 * Button handlers send requests through HttpMgr.HttpCmdRequest. NetworkProc receives the replies
 * while the window is enabled, shows a popup on a non-zero code, and otherwise deserializes the
 * reply and passes it to a handler. Each grid has a list of its row GameObjects. Handlers add to
 * or remove from that list, destroy rows, and set the UIGrid's repositionNow flag so NGUI lays the
 * rows out again. The friends list is sorted and redrawn according to a display mode that two
 * buttons toggle, and rows chosen elsewhere are read through static fields on the item classes.
 */
using UnityEngine;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

/// <summary>
/// Create The KKFriend Window
/// </summary>
public class KKFriendListWindow : KKUIWindow
{

    //--------------------------------------------

    public enum FriendsShowStates
    {
        /// <summary>
        /// As the zero value of the enum, E_Default is the mode m_currentFriendsStats starts in, so
        /// the first friends list is sorted by offline time.
        /// </summary>
        E_Default,          // 默认状态
        E_PhyPowerStates,       // 发放领取体力状态
        E_DeleteStates,       // 删除好友显示删除按钮
    };

    //--------------------------------------------

    public GameObject m_friendListBtn;
    public GameObject m_addFriendBtn;
    public GameObject m_friendListClick;
    public GameObject m_friendListUnClick;
    public GameObject m_addFriendClick;
    public GameObject m_addFriendUnClick;
    /// <summary>
    /// Holds a UILabel whose text is set to "count/limit" by ShowFriendNumber and by the removal
    /// handlers.
    /// </summary>
    public GameObject m_friendNum;
    /// <summary>
    /// Parent of the friend rows and holder of the UIGrid that positions them; ShowFriendList and
    /// the removal handlers parent rows here.
    /// </summary>
    public GameObject m_wrapContent;
    public GameObject m_friendPanel;
    public GameObject m_addFriendPanel;
    public GameObject m_FriendWindow;
    public GameObject m_closeFriendPanelBtn;
    /// <summary>
    /// Shows the outgoing-request count as "n/30"; rewritten whenever m_waitRequestItemList changes
    /// or a 5205 reply arrives.
    /// </summary>
    public UILabel m_waitRequestUILable;
    /// <summary>
    /// Shows the incoming-request count as "n/30", taken from the data manager list or from
    /// m_waitReceiveItemList after a removal.
    /// </summary>
    public UILabel m_waitReceiveUILable;
    public GameObject m_checkFriendPanel;

    [HideInInspector]
    public GameObject m_friendItem;
    [HideInInspector]
    public List<GameObject> m_friendList = new List<GameObject>();
    [HideInInspector]
    public int m_friendNumCount;

    public UIInput m_searchInput;
    public GameObject m_searchBtn;
    public GameObject m_searchFriendGrid;
    public GameObject m_recommendFriendGrid;
    public GameObject m_waitRequestFriendGrid;
    public GameObject m_waiReceiveFriendGrid;
    public GameObject m_refreshBtn;
    /// <summary>
    /// Scratch reference to the last search row built; the rows that stay alive are the ones kept
    /// in m_searchItemList.
    /// </summary>
    private GameObject m_searchItem;
    [HideInInspector]
    public List<GameObject> m_searchItemList = new List<GameObject>();
    private GameObject m_recommendItem;
    [HideInInspector]
    public List<GameObject> m_RecommendItemList = new List<GameObject>();
    private GameObject m_waitRequestItem;
    [HideInInspector]
    public List<GameObject> m_waitRequestItemList = new List<GameObject>();
    private GameObject m_waitReceiveItem;
    /// <summary>
    /// Friend ids that SendFriendsNumListen sends a 5209 give request for; the 5209 reply greys out
    /// the matching rows and then removes or clears these ids.
    /// </summary>
    private List<int> m_friendIdList = new List<int>();
    [HideInInspector]
    public List<GameObject> m_waitReceiveItemList = new List<GameObject>();
    /// <summary>
    /// Component of the incoming-request row that WaitReceiveFriend built most recently; it is
    /// overwritten on every loop pass.
    /// </summary>
    private KKWaitReceiveItem cell;

    //--------------------------------------------

    public GameObject m_friendPrivateChatBtn;
    public GameObject m_checkCoverBackground;
    public GameObject m_checkCityBuildingBtn;
    public string m_friendPrivateChatName;
    /// <summary>
    /// Target player for private chat, city view and blacklisting; SetBlackListListen also matches
    /// rows against this id.
    /// </summary>
    public int m_friendPrivateChatId;
    public static List<FriendData> m_friendDataList = new List<FriendData>();
    public GameObject m_friendListWindow;
    public GameObject m_sendFriendNumBtn;
    /// <summary>
    /// Created in Start only when incoming requests are pending; DestroyRedPoint destroys it once
    /// no incoming rows remain.
    /// </summary>
    private GameObject m_addFriendRedPoint;
    public GameObject m_nullFriendState;
    public GameObject m_nullWaitReceiveState;
    public GameObject m_nullWaitRequestState;

    // 规则按钮
    public GameObject m_friendRuleBtn;
    // 规则面板
    public GameObject m_friendRulePanel;
    // 关闭规则按钮
    public GameObject m_closeRuleBtn;

    // 发放体力领取好友体力的按钮文字
    public UILabel m_friendPhyBtnLabel;

    // 删除好友的按钮文字
    public UILabel m_friendDelBtnLabel;

    // 发放体力领取好友体力的按钮
    public GameObject m_friendPhyBtn;

    // 删除好友的按钮
    public GameObject m_friendDelBtn;

    // 剩余的领取体力数，表示还可领取几次好友体力
    public UILabel m_leftPhyPowerLabel;

    // 社交的领取体力的红点
    public GameObject m_redPoint;

    // 玩家所有的好友信息数据
    [HideInInspector]
    public List<FriendData> m_myFriendsData;

    // 剩余可领取的好友的体力数
    [HideInInspector]
    public static int m_leftGetPhyPowerCount;

    // 剩余可以发放体力的好友数
    [HideInInspector]
    public static int m_leftSendPhyPowerCount;

    // 记录社交界面领取体力和删除好友状态表示
    private FriendsShowStates m_currentFriendsStats;

    /// <summary>
    /// Counts how many times the add-friend tab has been opened; only the first opening requests
    /// recommendations automatically.
    /// </summary>
    private int Refreshcount;

    //--------------------------------------------

    void Start()
    {
        // Each UIEventListener.Get call gets or adds the listener on that object, and the
        // assignment replaces any earlier click handler.
        UIEventListener.Get(m_friendListBtn).onClick = FriendBtnListen;
        UIEventListener.Get(m_addFriendBtn).onClick = AddFriendBtnListen;
        UIEventListener.Get(m_closeFriendPanelBtn).onClick = CloseFriendListen;
        UIEventListener.Get(m_searchBtn).onClick = SearchFriendListen;
        UIEventListener.Get(m_refreshBtn).onClick = RefreshFriendListen;
        UIEventListener.Get(m_friendPrivateChatBtn).onClick = FriendPrivateListen;
        UIEventListener.Get(m_checkCoverBackground).onClick = CloseCheckFriendPanelListen;
        UIEventListener.Get(m_checkCityBuildingBtn).onClick = CheckCityBuildingListen;
        UIEventListener.Get(m_sendFriendNumBtn).onClick = SendFriendsNumListen;

        UIEventListener.Get(m_friendRuleBtn).onClick = OpenRulePanelListen;
        UIEventListener.Get(m_closeRuleBtn).onClick = CloseRulePanelListen;

        // 发送获取体力按钮的点击的事件
        UIEventListener.Get(m_friendPhyBtn).onClick = HandleFriendPhyBtn;
        UIEventListener.Get(m_friendDelBtn).onClick = HandleFriendDelBtn;
        // Sets the two mode-button captions to their default texts, which match the starting
        // E_Default mode.
        m_friendPhyBtnLabel.text = Localization.Get("PHY_SENDRECEIVE");

        m_friendDelBtnLabel.text = Localization.Get("DELETE_FRIEND");

        // Unity runs OnEnable before Start, so NetworkProc is already subscribed when this 5201
        // reply comes back to GetFriendSList.
        GetFriendsMsg();
        // The red point is based on the incoming-request list the data manager already holds, not
        // on a fresh request.
        if (KKFriendDataManager.GetInstance().m_waitReceiveFriendList.Count > 0)
        {
            m_addFriendRedPoint = KKSetRedPoint.GetInstance().InitOperationRedPoint(m_addFriendBtn, new Vector3(-55.0f, 49.0f, 0.0f));
        }

        // Resets the stored social red-point value to 0 and broadcasts 0 on SOCIAL_RED_POINT so
        // that listeners can update their indicators.
        PlayerPrefs.SetInt(KKPerferKeys.SocalKeyRedPoint, 0);
        Messenger.Broadcast<int>(KKMacro.SOCIAL_RED_POINT, 0);
    }

    void OnEnable()
    {
        // Replies are handled only while the window is enabled; a disabled window ignores network
        // events.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDisable()
    {
        // Removes the same delegate that OnEnable added, so repeated enable/disable cycles never
        // stack handlers.
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }


    /*******************************************获取好友消息 操作*******************************************/
    //5201
    private void GetFriendsMsg()
    {
        // The request carries a new, empty message; the 5201 reply goes to GetFriendSList through
        // NetworkProc.
        GetFriendListSC repInstance = new GetFriendListSC();
        HttpMgr.HttpCmdRequest<GetFriendListSC>(ProtocolId.E_GET_FRIENDS_MSG_5201, repInstance, true);
    }

    //5202
    private void SearchFriendListen(GameObject go)
    {
        // Empty input shows a prompt and sends nothing.
        if (!string.IsNullOrEmpty(m_searchInput.value))
        {
            // The reply handler chooses its target by which grid is active, so the search grid
            // must be shown before the request goes out.
            m_searchFriendGrid.SetActive(true);
            m_recommendFriendGrid.SetActive(false);

            FindFriendCS repInstance = new FindFriendCS();
            repInstance.findStr = m_searchInput.value;
            // findStr holds the typed name or id; the reply fills m_searchFriendGrid.
            HttpMgr.HttpCmdRequest<FindFriendCS>(ProtocolId.E_SEARCH_FRIENDS_MSG_5202, repInstance, true); ;
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("INPUT_NAME_ID"));
        }
    }

    //5202
    private void RefreshFriendListen(GameObject go)
    {
        // Opposite of the search case: the recommend grid is active, so the 5202 reply is drawn as
        // recommendations.
        m_recommendFriendGrid.SetActive(true);
        m_searchFriendGrid.SetActive(false);
        // The request is sent with findStr left unset, which is how this request differs from the
        // search request on the same 5202 id.
        FindFriendCS repInstance = new FindFriendCS();
        HttpMgr.HttpCmdRequest<FindFriendCS>(ProtocolId.E_SEARCH_FRIENDS_MSG_5202, repInstance, true); ;
    }

    /*******************************************Window*****************************************************/
    private void FriendBtnListen(GameObject go)
    {
        // Acts only when switching away from the other tab, so a click on the tab already shown
        // sends no request.
        if (!m_friendPanel.active)
        {
            // The friend list is requested again every time this tab is opened, so its counts come
            // from the server and not from the last view.
            GetFriendsMsg();
            m_friendPanel.SetActive(true);
            m_addFriendPanel.SetActive(false);

            m_friendListClick.SetActive(true);
            m_friendListUnClick.SetActive(false);
            m_addFriendClick.SetActive(false);
            m_addFriendUnClick.SetActive(true);
        }
    }

    /// <summary>
    /// Switches to the add-friend tab, rebuilds the incoming rows from cached data, and requests
    /// outgoing requests and, the first time only, recommendations.
    /// </summary>
    private void AddFriendBtnListen(GameObject go)
    {
        if (!m_addFriendPanel.active)
        {
            m_addFriendPanel.SetActive(true);
            m_friendPanel.SetActive(false);

            m_friendListClick.SetActive(false);
            m_friendListUnClick.SetActive(true);
            m_addFriendClick.SetActive(true);
            m_addFriendUnClick.SetActive(false);

            // GameObject.Find skips inactive objects, so this lookup runs after the panel
            // activation above.
            KKAddFriends addFriendPanel = GameObject.Find("AddFriendPanel").GetComponent<KKAddFriends>();
            // Every time the tab opens, the sub-view is reset to the incoming-request page with
            // its toggle selected.
            addFriendPanel.m_waitReceivePanel.SetActive(true);
            addFriendPanel.m_waitRequestPanel.SetActive(false);
            addFriendPanel.m_waitReceiveBtn.GetComponent<UIToggle>().Set(true);

            // Incoming rows are rebuilt from KKFriendDataManager without any request.
            WaitReceiveFriend();

            // On later openings the recommend grid keeps whatever it showed before; only a click
            // on the refresh button replaces it.
            if (Refreshcount == 0)
            {
                RefreshFriendListen(null);
            }
            Refreshcount++;
            GetRequestFriend();
        }
    }

    //5205
    private void GetRequestFriend()
    {
        // Destroys the old outgoing rows before the request, because GetWaitRequestListen appends
        // rows and would otherwise duplicate them.
        if (m_waitRequestItemList.Count > 0)
        {
            for (int i = 0; i < m_waitRequestItemList.Count; i++)
            {
                Destroy(m_waitRequestItemList[i]);
            }
            m_waitRequestItemList.Clear();
        }
        GetSendFriendMsgCS repInstance = new GetSendFriendMsgCS();
        // The 5205 reply is handled by GetWaitRequestListen.
        HttpMgr.HttpCmdRequest<GetSendFriendMsgCS>(ProtocolId.E_SEND_FRIEND_MSG_5205, repInstance, true);
    }

    private void WaitReceiveFriend()
    {
        // Clears the old rows so that the grid matches the data manager list exactly.
        if (m_waitReceiveItemList.Count > 0)
        {
            for (int i = 0; i < m_waitReceiveItemList.Count; i++)
            {
                Destroy(m_waitReceiveItemList[i]);
            }
            m_waitReceiveItemList.Clear();
        }
        // Builds one WaitReceiveItem row for each cached incoming request, in list order.
        if (KKFriendDataManager.GetInstance().m_waitReceiveFriendList.Count > 0)
        {
            for (int i = 0; i < KKFriendDataManager.GetInstance().m_waitReceiveFriendList.Count; i++)
            {
                m_waitReceiveItem = Instantiate(Resources.Load("CityPrefab/Friends/WaitReceiveItem")) as GameObject;
                m_waitReceiveItem.transform.parent = m_waiReceiveFriendGrid.transform;
                m_waitReceiveItem.transform.localPosition = Vector3.zero;
                m_waitReceiveItem.transform.localScale = Vector3.one;
                // Sets the reposition flag on each pass; the grid acts on it later, so setting it
                // more than once is harmless.
                m_waiReceiveFriendGrid.GetComponent<UIGrid>().repositionNow = true;

                FriendMsg data = KKFriendDataManager.GetInstance().m_waitReceiveFriendList[i];
                cell = m_waitReceiveItem.transform.GetComponent<KKWaitReceiveItem>();
                // The message id, friend id and time are copied onto the row so that its own
                // buttons can act on that request.
                cell.m_friendMsgId = data.msgId;
                cell.m_friendId = data.friendId;
                cell.m_friendMsgTime = data.msgTime;
                cell.m_friendName = data.friendInfo.name;
                cell.m_friendIcon = data.friendInfo.iconUrl;
                cell.m_iconFrame = data.friendInfo.iconFrame;
                cell.m_friendLevel = data.friendInfo.lv;
                cell.m_nameLabel.text = cell.m_friendName;

                m_waitReceiveItemList.Add(m_waitReceiveItem);
            }
            m_nullWaitReceiveState.SetActive(false);
        }
        else
        {
            m_nullWaitReceiveState.SetActive(true);
        }
        // The cap is fixed at 30 in this text. For example, 4 pending requests show "4/30", and an
        // empty list shows "0/30" with the empty-state object visible.
        m_waitReceiveUILable.text = KKFriendDataManager.GetInstance().m_waitReceiveFriendList.Count + "/30";
    }

    private void CloseFriendListen(GameObject go)
    {
        // An unassigned m_FriendWindow is false in Unity's object test, and in that case the close
        // button does nothing.
        if (m_FriendWindow)
        {
            KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_FRIENDS);
        }
    }

    public void FriendPrivateListen(GameObject go)
    {
        // Opens a private chat with the player last stored in m_friendPrivateChatId and
        // m_friendPrivateChatName.
        KKChatPanel.CreatePrivateChat(m_friendPrivateChatId, m_friendPrivateChatName);
    }

    private void CheckCityBuildingListen(GameObject go)
    {
        // Requests the city data of the player shown in the check panel; NetworkProc here has no
        // case for id 1111.
        GetMainCityCS repInstance = new GetMainCityCS();
        repInstance.playerId = m_friendPrivateChatId;
        HttpMgr.HttpCmdRequest<GetMainCityCS>(ProtocolId.E_GET_FRIENDCITY_MSG_1111, repInstance, true);
    }

    private void CloseCheckFriendPanelListen(GameObject go)
    {
        m_checkFriendPanel.SetActive(false);
    }

    private void ConfirmBlackListListen(GameObject go)
    {
        // enable = 1 asks for the player to be blacklisted; a successful 5003 reply runs
        // SetBlackListListen.
        SetBlacklistCS repInstance = new SetBlacklistCS();
        repInstance.playerId = m_friendPrivateChatId;
        repInstance.enable = 1;
        HttpMgr.HttpCmdRequest<SetBlacklistCS>(ProtocolId.E_SEND_BLACKLIST_MSG_5003, repInstance, true);
    }

    private void CloseRulePanelListen(GameObject go)
    {
        m_friendRulePanel.SetActive(false);
    }

    private void OpenRulePanelListen(GameObject go)
    {
        m_friendRulePanel.SetActive(true);
    }

    //5209
    private void SendFriendsNumListen(GameObject go)
    {
        // Sends a separate 5209 request for each stored id, so each reply arrives and is handled
        // on its own; an empty list sends nothing.
        for (int i = 0; i < m_friendIdList.Count; i++)
        {
            FriendGiveCS repInstance = new FriendGiveCS();
            repInstance.friendId = m_friendIdList[i];
            HttpMgr.HttpCmdRequest<FriendGiveCS>(ProtocolId.E_SEND_FRIENDNUM_MSG_5209, repInstance, true);
        }
    }

    private void DestroyRedPoint()
    {
        // Acts only when no incoming rows remain. It destroys the red points on this window, on
        // the add-friend sub-panel and on the city main UI, then broadcasts false for the friend
        // red-point type.
        if (m_waitReceiveItemList.Count == 0)
        {
            Destroy(m_addFriendRedPoint);
            Destroy(KKAddFriends.GetInstance().m_waitReceiveBtnRedPoint);
            Destroy(KKCityMainUICtrl.GetInstance().m_friendBtnRedPoint);
            Messenger.Broadcast<KKCityMainUICtrl.RedPointType, bool>(KKMacro.CST_UPDATE_FOLDBTN_RED_POINT, KKCityMainUICtrl.RedPointType.E_TYPE_FRIEND, false);
        }
    }

    /*********************************************Response**********************************************/
    private void SetBlackListListen()
    {
        //好友
        for (int i = 0; i < m_friendList.Count; i++)
        {
            if (m_friendPrivateChatId == m_friendList[i].GetComponent<KKFriendItem>().m_friendId)
            {
                GameObject blackFriendItem = m_friendList[i];
                m_friendList.Remove(blackFriendItem);
                Destroy(blackFriendItem);
                // Example: with 12 friend rows, blacklisting one leaves 11 and the label reads
                // "11/30".
                m_friendNum.GetComponent<UILabel>().text = m_friendList.Count + "/30";
                // After Remove, index i holds the row that came after the removed one; only that
                // row is re-parented and reset before the grid repositions.
                if (i < m_friendList.Count)
                {
                    m_friendList[i].transform.parent = m_wrapContent.transform;
                    m_friendList[i].transform.localScale = Vector3.one;
                    m_friendList[i].transform.localPosition = Vector3.zero;
                    m_friendList[i].transform.parent.GetComponent<UIGrid>().repositionNow = true;
                }
                break;
            }
        }

        //请求添加
        for (int i = 0; i < m_waitRequestItemList.Count; i++)
        {
            if (m_friendPrivateChatId == m_waitRequestItemList[i].GetComponent<KKWaitRequestItem>().m_friendId)
            {
                GameObject blackRequestItem = m_waitRequestItemList[i];
                m_waitRequestItemList.Remove(blackRequestItem);
                Destroy(blackRequestItem);
                m_waitRequestUILable.text = m_waitRequestItemList.Count + "/30";
                if (i < m_waitRequestItemList.Count)
                {
                    m_waitRequestItemList[i].transform.parent = m_waitRequestFriendGrid.transform;
                    m_waitRequestItemList[i].transform.localPosition = Vector3.zero;
                    m_waitRequestItemList[i].transform.localScale = Vector3.one;
                }
                // Unlike the friend and incoming loops, this reposition runs even when the removed
                // row was the last one.
                m_waitRequestFriendGrid.GetComponent<UIGrid>().repositionNow = true;
                break;
            }
        }

        //待添加
        for (int i = 0; i < m_waitReceiveItemList.Count; i++)
        {
            if (m_friendPrivateChatId == m_waitReceiveItemList[i].GetComponent<KKWaitReceiveItem>().m_friendId)
            {
                GameObject blackReceiveItem = m_waitReceiveItemList[i];
                m_waitReceiveItemList.Remove(blackReceiveItem);
                Destroy(blackReceiveItem);
                m_waitReceiveUILable.text = m_waitReceiveItemList.Count + "/30";
                if (i < m_waitReceiveItemList.Count)
                {
                    m_waitReceiveItemList[i].transform.parent = m_waiReceiveFriendGrid.transform;
                    m_waitReceiveItemList[i].transform.localScale = Vector3.one;
                    m_waitReceiveItemList[i].transform.localPosition = Vector3.zero;
                    m_waitReceiveItemList[i].transform.parent.GetComponent<UIGrid>().repositionNow = true;
                }
                break;
            }
        }
        // Closes the check panel for the blacklisted player and confirms with a popup.
        m_checkFriendPanel.SetActive(false);
        KKPopupWindow.ShowPopupWindow(Localization.Get("LIST_SUCCEED"));
    }

    //5202
    private void SearchFriendListen(FindFriendSC instance)
    {
        // Reply handler for both the search and the refresh requests. It uses search mode when the
        // input is non-empty and the search grid is active, recommend mode when only the recommend
        // grid is active, and otherwise drops the reply.
        if (!string.IsNullOrEmpty(m_searchInput.value) && m_searchFriendGrid.gameObject.activeSelf)
        {
            // Previous search rows are destroyed before the new results are added.
            if (m_searchItemList.Count > 0)
            {
                for (int i = 0; i < m_searchItemList.Count; i++)
                {
                    Destroy(m_searchItemList[i]);
                }
                m_searchItemList.Clear();
            }
            for (int i = 0; i < instance.friendList.Count; i++)
            {
                // Search results reuse the RecommendItem prefab, so they get the same add controls
                // as recommendations.
                m_searchItem = Instantiate(Resources.Load("CityPrefab/Friends/RecommendItem")) as GameObject;
                m_searchItem.transform.parent = m_searchFriendGrid.transform;
                m_searchItem.transform.localScale = Vector3.one;
                m_searchItem.transform.localPosition = Vector3.zero;
                m_searchFriendGrid.transform.GetComponent<UIGrid>().repositionNow = true;

                FriendData data = instance.friendList[i];
                KKRecommendItem recommendItemInstance = m_searchItem.transform.GetComponent<KKRecommendItem>();
                recommendItemInstance.m_friendId = data.friendId;
                recommendItemInstance.m_friendName = data.friendInfo.name;
                recommendItemInstance.m_friendIcon = data.friendInfo.iconUrl;
                recommendItemInstance.m_iconFrame = data.friendInfo.iconFrame;
                recommendItemInstance.m_friendLevel = data.friendInfo.lv;
                // The row's child object "Name" holds the UILabel that shows the name.
                m_searchItem.transform.FindChild("Name").GetComponent<UILabel>().text = recommendItemInstance.m_friendName;

                m_searchItemList.Add(m_searchItem);

                // Runs inside the loop, so recommendations are cleared on the first result; with
                // zero results the recommend rows stay.
                if (m_RecommendItemList.Count > 0)
                {
                    for (int j = 0; j < m_RecommendItemList.Count; j++)
                    {
                        Destroy(m_RecommendItemList[j]);
                    }
                    m_RecommendItemList.Clear();
                }
                // The input is cleared inside the loop, so it is emptied only when at least one
                // result arrives; a search with no match keeps the typed text.
                m_searchInput.value = string.Empty;
            }
        }
        else if (m_recommendFriendGrid.gameObject.activeSelf)
        {
            // In recommend mode the old recommendations are always replaced, including by an empty
            // list.
            if (m_RecommendItemList.Count > 0)
            {
                for (int i = 0; i < m_RecommendItemList.Count; i++)
                {
                    Destroy(m_RecommendItemList[i]);
                }
                m_RecommendItemList.Clear();
            }
            for (int i = 0; i < instance.friendList.Count; i++)
            {
                m_recommendItem = Instantiate(Resources.Load("CityPrefab/Friends/RecommendItem")) as GameObject;
                m_recommendItem.transform.parent = m_recommendFriendGrid.transform;
                m_recommendItem.transform.localScale = Vector3.one;
                m_recommendItem.transform.localPosition = Vector3.zero;
                m_recommendFriendGrid.GetComponent<UIGrid>().repositionNow = true;

                FriendData data = instance.friendList[i];
                KKRecommendItem recommendItemInstance = m_recommendItem.transform.GetComponent<KKRecommendItem>();
                recommendItemInstance.m_friendId = data.friendId;
                recommendItemInstance.m_friendName = data.friendInfo.name;
                recommendItemInstance.m_friendIcon = data.friendInfo.iconUrl;
                recommendItemInstance.m_iconFrame = data.friendInfo.iconFrame;
                recommendItemInstance.m_friendLevel = data.friendInfo.lv;
                m_recommendItem.transform.FindChild("Name").GetComponent<UILabel>().text = recommendItemInstance.m_friendName;

                m_RecommendItemList.Add(m_recommendItem);
            }
        }
    }

    // 按离线时间排序
    private static System.Comparison<FriendData> OfflineCompareData = delegate(FriendData a, FriendData b)
    {
        // Ascending by offtime: for example, friends with offtime 0, 500 and 1000 are listed in
        // that order.
        return a.offtime.CompareTo(b.offtime);
    };

    // 按可领取体力数从多到少排序
    private static System.Comparison<FriendData> PhyPowerCompareData = delegate(FriendData a, FriendData b)
    {
        // Negating the comparison turns the order descending: surpluses 3, 0, 5 sort as 5, 3, 0.
        // List.Sort is not stable, so friends with equal values may swap places between redraws.
        return -a.vitGainSurplus.CompareTo(b.vitGainSurplus);
    };

    //5201
    private void GetFriendSList(GetFriendListSC instance)
    {
        // Stores the reply's list by reference; the later sorts, removals and surplus updates all
        // change this same list.
        m_myFriendsData = instance.friendList;
        // The remaining gain and give counts are static, so every instance of this class shares
        // them.
        m_leftGetPhyPowerCount = instance.vitGainCount;
        m_leftSendPhyPowerCount = instance.vitGiveCount;

        ShowFriendPhyLeftNum(m_leftGetPhyPowerCount);
        SetRedPoint(m_myFriendsData, m_leftGetPhyPowerCount);
        ShowFriendNumber(instance.friendList.Count);
        // Redraws using the current mode, so a refresh keeps the stamina or delete view and its
        // sort order.
        ShowFriendList(m_myFriendsData, m_currentFriendsStats);
    }

    // 设置红点的显示与否
    private void SetRedPoint(List<FriendData> frilist, int leftcount)
    {
        // The red point needs both a remaining gain count above zero and at least one friend with
        // vitGainSurplus above zero.
        bool flag = false;

        for (int i = 0, max = frilist.Count; i < max; i++)
        {
            FriendData data = frilist[i];
            if (data.vitGainSurplus > 0)
            {
                flag = true;
                break;
            }
        }

        // Example: leftcount 2 with every surplus at 0 gives off; leftcount 0 gives off whatever
        // the surpluses are; leftcount 1 with one friend at surplus 2 gives on.
        if (leftcount > 0)
        {
            m_redPoint.SetActive(flag);
        }
        else
        {
            m_redPoint.SetActive(false);
        }
    }

    // 显示好友的数量
    private void ShowFriendNumber(int count)
    {
        // Unlike the "/30" labels elsewhere, this limit comes from the local friend info's
        // m_maxFriend.
        m_friendNum.GetComponent<UILabel>().text = count + "/" + KKUserDataMgr.SharedInstance().GetLocalFriendInfo().m_maxFriend;
    }

    // 设置剩余的可领取的好友体力的次数 
    private void ShowFriendPhyLeftNum(int count)
    {
        // The localized text is used as a format string and receives the count as argument {0}.
        m_leftPhyPowerLabel.text = string.Format(Localization.Get("LEFTPHYPOWERCOUNT"), count);
    }

    // 好友排序
    private void SortFriendData(List<FriendData> friends, FriendsShowStates stats)
    {
        // Sorts in place, so the new order also applies to m_myFriendsData and to later
        // index-based row binding.
        if (null == friends)
        {
            return;
        }

        // The default and delete modes share the offline-time order; only the stamina mode sorts
        // by gainable stamina.
        if (stats == FriendsShowStates.E_Default || stats == FriendsShowStates.E_DeleteStates)
        {
            friends.Sort(OfflineCompareData);
        }
        else if (stats == FriendsShowStates.E_PhyPowerStates)
        {
            friends.Sort(PhyPowerCompareData);
        }
    }

    // 展示好友界面好友数据
    private void ShowFriendList(List<FriendData> friends, FriendsShowStates stats)
    {
        // A null list leaves both the rows and the empty-state marker unchanged.
        if (null == friends)
        {
            // 没有数据，不进行隐藏和显示没有好友标志的操作
            return;
        }

        // 好友排序
        SortFriendData(friends, stats);

        // An empty list destroys every row and shows the empty-state object.
        if (friends.Count == 0)
        {
            m_nullFriendState.SetActive(true);
            // 清空好友预设
            for (int i = 0; i < m_friendList.Count; i++)
            {
                Destroy(m_friendList[i]);
            }
            m_friendList.Clear();
        }
        else if (friends.Count == m_friendList.Count)
        {
            m_nullFriendState.SetActive(false);
            // 数据刷新
            for (int i = 0, max = friends.Count; i < max; i++)
            {
                KKFriendItem itemScripts = m_friendList[i].GetComponent<KKFriendItem>();
                // DataInit and Show are called with the same entry, so a reused row takes on both
                // the friend's data and the current mode.
                itemScripts.DataInit(friends[i]);
                itemScripts.Show(friends[i], stats);
            }
        }
        else
        {
            // A different count destroys all rows and creates new ones from the FriendItem prefab,
            // in sorted order.
            m_nullFriendState.SetActive(false);
            // 重新生成好友
            for (int i = 0; i < m_friendList.Count; i++)
            {
                Destroy(m_friendList[i]);
            }
            m_friendList.Clear();

            for (int i = 0, max = friends.Count; i < max; i++)
            {
                var item = Instantiate(Resources.Load("CityPrefab/Friends/FriendItem")) as GameObject;
                item.transform.parent = m_wrapContent.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;

                var itemScripts = item.GetComponent<KKFriendItem>();
                m_friendList.Add(item);
                itemScripts.DataInit(friends[i]);
                itemScripts.Show(friends[i], stats);
            }

            // Repositions only here, because the reuse branch never changes the number of rows.
            m_wrapContent.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    // 点击领取体力的按钮
    private void HandleFriendPhyBtn(GameObject go)
    {
        // The mode buttons do nothing until a friend list with at least one entry has arrived.
        if (null == m_myFriendsData || m_myFriendsData.Count == 0)
        {
            return;
        }

        // Toggles stamina mode. Entering it also resets the delete caption, because only one of
        // the two modes can be active at a time.
        if (m_currentFriendsStats == FriendsShowStates.E_PhyPowerStates)
        {
            m_currentFriendsStats = FriendsShowStates.E_Default;
            m_friendPhyBtnLabel.text = Localization.Get("PHY_SENDRECEIVE");
        }
        else
        {
            m_friendPhyBtnLabel.text = Localization.Get("QUIT_RECEIVE");
            m_currentFriendsStats = FriendsShowStates.E_PhyPowerStates;
            m_friendDelBtnLabel.text = Localization.Get("DELETE_FRIEND");
        }
        ShowFriendList(m_myFriendsData, m_currentFriendsStats);
    }

    // 点击删除好友的按钮
    private void HandleFriendDelBtn(GameObject go)
    {
        if (null == m_myFriendsData || m_myFriendsData.Count == 0)
        {
            return;
        }

        // Toggles delete mode and resets the stamina caption when entering it, mirroring
        // HandleFriendPhyBtn.
        if (m_currentFriendsStats == FriendsShowStates.E_DeleteStates)
        {
            m_friendDelBtnLabel.text = Localization.Get("DELETE_FRIEND");
            m_currentFriendsStats = FriendsShowStates.E_Default;
        }
        else
        {
            m_friendDelBtnLabel.text = Localization.Get("QUIT_DELETE");
            m_friendPhyBtnLabel.text = Localization.Get("PHY_SENDRECEIVE");
            m_currentFriendsStats = FriendsShowStates.E_DeleteStates;
        }
        ShowFriendList(m_myFriendsData, m_currentFriendsStats);
    }

    //5203
    private void ApplyFriendListen(ApplyFriendSC instance)
    {
        // Adds a single outgoing row for the request just sent, whether or not the outgoing grid
        // is visible.
        FriendMsg msgData = instance.sendMsg;
        m_waitRequestItem = Instantiate(Resources.Load("CityPrefab/Friends/WaitRequestItem")) as GameObject;
        m_waitRequestItem.transform.parent = m_waitRequestFriendGrid.transform;
        m_waitRequestItem.transform.localPosition = Vector3.zero;
        m_waitRequestItem.transform.localScale = Vector3.one;
        m_waitRequestFriendGrid.GetComponent<UIGrid>().repositionNow = true;

        KKWaitRequestItem waitRequestItemInstance = m_waitRequestItem.transform.GetComponent<KKWaitRequestItem>();
        waitRequestItemInstance.m_friendMsgId = msgData.msgId;
        waitRequestItemInstance.m_friendId = msgData.friendId;
        waitRequestItemInstance.m_friendMsgTime = msgData.msgTime;
        waitRequestItemInstance.m_friendName = msgData.friendInfo.name;
        waitRequestItemInstance.m_friendIcon = msgData.friendInfo.iconUrl;
        waitRequestItemInstance.m_iconFrame = msgData.friendInfo.iconFrame;
        waitRequestItemInstance.m_friendLevel = msgData.friendInfo.lv;
        m_waitRequestItem.transform.FindChild("Name").GetComponent<UILabel>().text = waitRequestItemInstance.m_friendName;
        m_waitRequestItemList.Add(m_waitRequestItem);
        // The count comes from the row list, so it grows by one with each application.
        m_waitRequestUILable.text = m_waitRequestItemList.Count + "/30";

        // Destroys the recommended row of the player just applied to, so that player cannot be
        // applied to twice from that grid.
        for (int i = 0; i < m_RecommendItemList.Count; i++)
        {
            if (waitRequestItemInstance.m_friendId == m_RecommendItemList[i].GetComponent<KKRecommendItem>().m_friendId)
            {
                Destroy(m_RecommendItemList[i]);
                m_RecommendItemList.Remove(m_RecommendItemList[i]);
            }
        }
        // Re-parents the remaining recommendations and flags their grid to reposition.
        for (int i = 0; i < m_RecommendItemList.Count; i++)
        {
            m_RecommendItemList[i].transform.parent = m_recommendFriendGrid.transform;
            m_RecommendItemList[i].transform.localScale = Vector3.one;
            m_RecommendItemList[i].transform.localPosition = Vector3.zero;
            m_RecommendItemList[i].transform.parent.GetComponent<UIGrid>().repositionNow = true;
        }
        m_nullWaitRequestState.SetActive(false);
    }

    //5205
    private void GetWaitRequestListen(GetSendFriendMsgSC instance)
    {
        // Rows are built only when the reply has entries and the outgoing grid is active;
        // otherwise the empty-state object is shown.
        if (instance.msgList.Count > 0 && m_waitRequestFriendGrid.activeSelf)
        {
            for (int i = 0; i < instance.msgList.Count; i++)
            {
                m_waitRequestItem = Instantiate(Resources.Load("CityPrefab/Friends/WaitRequestItem")) as GameObject;
                m_waitRequestItem.transform.parent = m_waitRequestFriendGrid.transform;
                m_waitRequestItem.transform.localPosition = Vector3.zero;
                m_waitRequestItem.transform.localScale = Vector3.one;

                FriendMsg msgData = instance.msgList[i];
                KKWaitRequestItem waitRequestItemInstance = m_waitRequestItem.transform.GetComponent<KKWaitRequestItem>();
                waitRequestItemInstance.m_friendMsgId = msgData.msgId;
                waitRequestItemInstance.m_friendId = msgData.friendId;
                waitRequestItemInstance.m_friendMsgTime = msgData.msgTime;
                waitRequestItemInstance.m_friendName = msgData.friendInfo.name;
                waitRequestItemInstance.m_friendIcon = msgData.friendInfo.iconUrl;
                waitRequestItemInstance.m_iconFrame = msgData.friendInfo.iconFrame;
                waitRequestItemInstance.m_friendLevel = msgData.friendInfo.lv;
                m_waitRequestItem.transform.FindChild("Name").GetComponent<UILabel>().text = waitRequestItemInstance.m_friendName;

                m_waitRequestItemList.Add(m_waitRequestItem);
            }
            // Sets repositionNow after 0.03 seconds through DelayNode, not at once as the other
            // builders do.
            Invoke("DelayNode", 0.03f);
            m_nullWaitRequestState.SetActive(false);
        }
        else
        {
            m_nullWaitRequestState.SetActive(true);
        }
        // With the grid active, the label counts the built rows; with it hidden, it counts the
        // reply. For example, 3 messages while hidden show "3/30" and no rows are built.
        if (m_waitRequestFriendGrid.activeSelf)
        {
            m_waitRequestUILable.text = m_waitRequestItemList.Count + "/30";
        }
        else
        {
            m_waitRequestUILable.text = instance.msgList.Count + "/30";
        }
    }

    /// <summary>
    /// Called only by name through Invoke, so renaming this method silently stops the delayed
    /// reposition.
    /// </summary>
    private void DelayNode()
    {
        m_waitRequestFriendGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    //5206
    private void RejectFriendListen()
    {
        // Chooses the list by which grid is active: outgoing uses
        // KKWaitRequestItem.m_CannelSeleteItem and incoming uses
        // KKWaitReceiveItem.m_staCurrSelectedItem. With neither grid active, nothing changes.
        if (m_waitRequestFriendGrid.active)
        {
            m_waitRequestItemList.Remove(KKWaitRequestItem.m_CannelSeleteItem);
            Destroy(KKWaitRequestItem.m_CannelSeleteItem.gameObject);
            m_waitRequestUILable.text = m_waitRequestItemList.Count + "/30";
            if (m_waitRequestItemList.Count > 0)
            {
                for (int i = 0; i < m_waitRequestItemList.Count; i++)
                {
                    m_waitRequestItemList[i].transform.parent = m_waitRequestFriendGrid.transform;
                    m_waitRequestItemList[i].transform.localScale = Vector3.one;
                    m_waitRequestItemList[i].transform.localPosition = Vector3.zero;
                }
                m_waitRequestFriendGrid.GetComponent<UIGrid>().repositionNow = true;
            }
            else
            {
                m_nullWaitRequestState.SetActive(true);
            }
        }
        else if (m_waiReceiveFriendGrid.active)
        {
            // Removes the request from the data manager as well, so that the next
            // WaitReceiveFriend rebuild leaves it out.
            KKFriendDataManager.GetInstance().RemoveWaitReceiveFriendList(KKWaitReceiveItem.m_staCurrSelectedItem.GetComponent<KKWaitReceiveItem>().m_friendId);

            m_waitReceiveItemList.Remove(KKWaitReceiveItem.m_staCurrSelectedItem);
            Destroy(KKWaitReceiveItem.m_staCurrSelectedItem.gameObject);
            m_waitReceiveUILable.text = m_waitReceiveItemList.Count + "/30";
            if (m_waitReceiveItemList.Count > 0)
            {
                for (int i = 0; i < m_waitReceiveItemList.Count; i++)
                {
                    m_waitReceiveItemList[i].transform.parent = m_waiReceiveFriendGrid.transform;
                    m_waitReceiveItemList[i].transform.localScale = Vector3.one;
                    m_waitReceiveItemList[i].transform.localPosition = Vector3.zero;
                    m_waitReceiveItemList[i].transform.parent.GetComponent<UIGrid>().repositionNow = true;
                }
            }
            else
            {
                m_nullWaitReceiveState.SetActive(true);
            }
            // Runs after the list shrinks, because DestroyRedPoint checks whether the incoming row
            // count has reached zero.
            DestroyRedPoint();
        }
    }

    //5207
    private void ConfirmFriendListen(ConfirmFriendMsgSC instance)
    {
        // Accepting removes the selected incoming row and its data manager entry, keyed by the
        // friend id in the reply.
        FriendData friendData = instance.friendData;
        m_waitReceiveItemList.Remove(KKWaitReceiveItem.m_staCurrSelectedItem);
        Destroy(KKWaitReceiveItem.m_staCurrSelectedItem.gameObject);
        m_waitReceiveUILable.text = m_waitReceiveItemList.Count + "/30";
        for (int i = 0; i < m_waitReceiveItemList.Count; i++)
        {
            m_waitReceiveItemList[i].transform.parent = m_waiReceiveFriendGrid.transform;
            m_waitReceiveItemList[i].transform.localScale = Vector3.one;
            m_waitReceiveItemList[i].transform.localPosition = Vector3.zero;
            m_waitReceiveItemList[i].transform.parent.GetComponent<UIGrid>().repositionNow = true;
        }
        KKFriendDataManager.GetInstance().RemoveWaitReceiveFriendList(friendData.friendId);
        // When the last incoming request is accepted, the red points are removed.
        DestroyRedPoint();
    }

    //5208
    private void RemoveFriendListen()
    {
        // Removes the selected row from both the row list and the friend data, so the next
        // ShowFriendList sees matching counts.
        m_friendList.Remove(KKFriendItem.m_friendSeleteItem);
        m_myFriendsData.RemoveAll(p => p.friendId == KKFriendItem.m_friendSeleteItem.GetComponent<KKFriendItem>().m_friendId);
        // Unity's Destroy takes effect after the current frame, so the GetComponent call on this
        // object below still works.
        Destroy(KKFriendItem.m_friendSeleteItem.gameObject);
        m_friendNum.GetComponent<UILabel>().text = m_friendList.Count + "/30";
        if (m_friendList.Count > 0)
        {
            for (int i = 0; i < m_friendList.Count; i++)
            {
                m_friendList[i].transform.parent = m_wrapContent.transform;
                m_friendList[i].transform.localScale = Vector3.one;
                m_friendList[i].transform.localPosition = Vector3.zero;
                m_friendList[i].transform.parent.GetComponent<UIGrid>().repositionNow = true;
            }
            // The friend id leaves m_friendIdList only when rows remain; removing the last friend
            // skips this step.
            m_friendIdList.Remove(KKFriendItem.m_friendSeleteItem.GetComponent<KKFriendItem>().m_friendId);
        }
        else
        {
            m_nullFriendState.SetActive(true);
        }
    }

    //--------------------------------------------

    void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        // Each case follows the same pattern: a non-zero code shows the server's error message;
        // code 0 deserializes the typed reply and dispatches it. Handlers for 5003, 5206 and 5208
        // take no arguments and act on the stored selection state instead.
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_SEND_BLACKLIST_MSG_5003:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    SetBlacklistSC repInstance = new SetBlacklistSC();
                    KKProtocol.PBDeserialize<SetBlacklistSC>(repInstance, msgCntx.cmd);
                    SetBlackListListen();
                }
                break;
            case ProtocolId.E_GET_FRIENDS_MSG_5201:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    GetFriendListSC repInstance = new GetFriendListSC();
                    KKProtocol.PBDeserialize<GetFriendListSC>(repInstance, msgCntx.cmd);
                    GetFriendSList(repInstance);
                }
                break;
            case ProtocolId.E_SEARCH_FRIENDS_MSG_5202:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    FindFriendSC repInstance = new FindFriendSC();
                    KKProtocol.PBDeserialize<FindFriendSC>(repInstance, msgCntx.cmd);
                    SearchFriendListen(repInstance);
                }
                break;
            case ProtocolId.E_APPLY_FRIENDS_MSG_5203:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    ApplyFriendSC repInstance = new ApplyFriendSC();
                    KKProtocol.PBDeserialize<ApplyFriendSC>(repInstance, msgCntx.cmd);
                    ApplyFriendListen(repInstance);
                }
                break;
            case ProtocolId.E_SEND_FRIEND_MSG_5205:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    GetSendFriendMsgSC repInstance = new GetSendFriendMsgSC();
                    KKProtocol.PBDeserialize<GetSendFriendMsgSC>(repInstance, msgCntx.cmd);
                    GetWaitRequestListen(repInstance);
                }
                break;
            case ProtocolId.E_REFUSE_FRIEND_MSG_5206:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    RejectFriendMsgSC repInstance = new RejectFriendMsgSC();
                    KKProtocol.PBDeserialize<RejectFriendMsgSC>(repInstance, msgCntx.cmd);
                    RejectFriendListen();
                }
                break;
            case ProtocolId.E_CONFIRM_FRIEND_MSG_5207:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    ConfirmFriendMsgSC repInstance = new ConfirmFriendMsgSC();
                    KKProtocol.PBDeserialize<ConfirmFriendMsgSC>(repInstance, msgCntx.cmd);
                    ConfirmFriendListen(repInstance);
                }
                break;
            case ProtocolId.E_PLAYER_INFO_8100:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    HPSeeOtherPlayerInfoSC repInstance = new HPSeeOtherPlayerInfoSC();
                    KKProtocol.PBDeserialize<HPSeeOtherPlayerInfoSC>(repInstance, msgCntx.cmd);
                    PlayerInfoPanel.CreatePlayerInfoWin(repInstance.playerInfo);
                }
                break;
            case ProtocolId.E_DELETE_FRIEND_MSG_5208:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    RemoveFriendSC repInstance = new RemoveFriendSC();
                    KKProtocol.PBDeserialize<RemoveFriendSC>(repInstance, msgCntx.cmd);
                    RemoveFriendListen();
                }
                break;
            case ProtocolId.E_SEND_FRIENDNUM_MSG_5209:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    FriendGiveSC repInstance = new FriendGiveSC();
                    KKProtocol.PBDeserialize<FriendGiveSC>(repInstance, msgCntx.cmd);

                    // With one row selected, only that row is greyed and the selection is cleared;
                    // otherwise every row whose id is in m_friendIdList is greyed and the list is
                    // cleared. For example, ids [7, 9] grey the rows of friends 7 and 9.
                    if (KKFriendItem.m_friendSeleteItem != null)
                    {
                        m_friendIdList.Remove(KKFriendItem.m_friendSeleteItem.GetComponent<KKFriendItem>().m_friendId);
                        KKFriendItem.m_friendSeleteItem.GetComponent<KKFriendItem>().SetGerySprite();
                        KKFriendItem.m_friendSeleteItem = null;
                    }
                    else
                    {
                        for (int i = 0; i < m_friendList.Count; i++)
                        {
                            for (int j = 0; j < m_friendIdList.Count; j++)
                            {
                                if (m_friendIdList[j] == m_friendList[i].GetComponent<KKFriendItem>().m_friendId)
                                {
                                    m_friendList[i].GetComponent<KKFriendItem>().SetGerySprite();
                                }
                            }
                        }
                        m_friendIdList.Clear();
                    }
                }
                break;
            case ProtocolId.E_SEND_PHYPOWER_MSG_5211:
                if (msgCntx.code != 0)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    FriendVitGiveSC repInstance = new FriendVitGiveSC();
                    KKProtocol.PBDeserialize<FriendVitGiveSC>(repInstance, msgCntx.cmd);

                    // Updates the matching friend's remaining give count and the shared send
                    // count, then redraws that row alone; if no row matches, only the popup
                    // appears.
                    for (int i = 0, max = m_friendList.Count; i < max; i++)
                    {
                        var info = m_friendList[i].GetComponent<KKFriendItem>();
                        if (info.FriendInfo.friendId == repInstance.friendId)
                        {
                            info.FriendInfo.vitGiveSurplus = repInstance.friendSurplusCount;
                            m_leftSendPhyPowerCount = repInstance.surplusCount;
                            info.Show(info.FriendInfo);
                            break;
                        }
                    }

                    KKPopupWindow.ShowPopupWindow(Localization.Get("PHY_POWER_SEND_OK"));
                }
                break;
            // Reads the reply directly, with no branch on msgCntx.code.
            case ProtocolId.E_GET_PHYPOWER_MSG_5212:
                {
                    FriendVitGainSC repInstance = new FriendVitGainSC();
                    KKProtocol.PBDeserialize<FriendVitGainSC>(repInstance, msgCntx.cmd);

                    for (int i = 0, max = m_friendList.Count; i < max; i++)
                    {
                        var friendItemScripts = m_friendList[i].GetComponent<KKFriendItem>();
                        if (friendItemScripts.FriendInfo.friendId == repInstance.friendId)
                        {
                            friendItemScripts.FriendInfo.vitGainSurplus = repInstance.friendSurplusCount;
                            friendItemScripts.Show(friendItemScripts.FriendInfo);
                            m_leftGetPhyPowerCount = repInstance.surplusCount;
                            ShowFriendPhyLeftNum(repInstance.surplusCount);

                            // Also updates m_myFriendsData, because ShowFriendList below rebinds
                            // every row from that list.
                            FriendData friend = m_myFriendsData.Find(p => p.friendId == repInstance.friendId);
                            if (null != friend)
                            {
                                friend.vitGainSurplus = repInstance.friendSurplusCount;
                            }

                            break;
                        }
                    }

                    // Re-sorting means that in stamina mode a friend whose surplus drops moves
                    // down. For example, with A at 2 and B at 1, A falling to 0 puts B first.
                    SortFriendData(m_myFriendsData, m_currentFriendsStats);
                    ShowFriendList(m_myFriendsData, m_currentFriendsStats);
                    // The red point is recomputed from the new surplus and the shared gain count.
                    SetRedPoint(m_myFriendsData, m_leftGetPhyPowerCount);
                    break;
                }

        }
    }


    // 创建 KKFriendListWindow 界面
    public static void Create()
    {
        // Builds the window from its prefab and registers it under E_WINDOW_ID_FRIENDS; if the
        // manager refuses it, the instance is destroyed so no unregistered copy remains.
        GameObject attachWindow = Instantiate(Resources.Load("CityPrefab/Friends/FriendPanel")) as GameObject;
        if (KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_FRIENDS, attachWindow) == false)
        {
            Destroy(attachWindow);
        }
    }
}
