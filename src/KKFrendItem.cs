/*
 * Drives one row of a friend list: it stores a friend's data, fills the labels and portrait, shows
 * the right button group for the list's mode, and turns button clicks into server requests or chat
 * and fight actions. DataInit must run before Show, because the stamina-button logic and every
 * click handler read the stored FriendData rather than the argument passed to Show. Requests that
 * change a friend set the shared static m_friendSeleteItem to this row's GameObject just before
 * sending. Any row's OnDestroy clears that static.
 */
using UnityEngine;
using protocol;
using KKNetworkProtocol;

public class KKFriendItem : MonoBehaviour
{
    [HideInInspector]
    public string m_friendIcon;
    public int m_friendLevel;
    public string m_friendName;
    public int m_friendVIPNum;
    public int m_friendFightNum;
    public int m_friendId;
    public int m_iconFrame;

    /// <summary>
    /// Shared by every row. It holds the last row that sent a delete, stamina or details action. It
    /// is set to null whenever any row is destroyed, not only the row it points at.
    /// </summary>
    public static GameObject m_friendSeleteItem;

    public GameObject m_friendIconBtn;

    public UILabel m_vipNumLabel;
    public UILabel m_friendLevelLabel;
    public UILabel m_friendFightLabel;

    public GameObject m_redBackground;
    public GameObject m_blueBackground;

    public int m_indexNum;
    public UISprite m_portrait;

    public int m_isGiveFriend;

    public GameObject m_sendPhyBtn;//送出体力值
    public GameObject m_getPhyBtn;//获取好友体力值
    public UILabel m_getPhyLabel;
    public UILabel m_sendPhyLabel;

    public UILabel m_offTimeLabel;

    public UISprite m_getPhyBtnSpriteBg;
    public UISprite m_getPhyBtnSpriteSmall;
    public UISprite m_sendPhyBtnSpriteBg;
    public UISprite m_sendPhyBtnSpriteSmall;

    public GameObject m_privateFightBtn;
    public GameObject m_privateTalkBtn;

    public GameObject m_deleteBtn;

    public GameObject m_defaultBtnGroup;
    public GameObject m_phyPowerBtnGroup;
    public GameObject m_deleteBtnGroup;

    public UILabel m_friendNameLabel;

    public GameObject m_headIcon;

    /// <summary>
    /// Set only by DataInit. Show, the stamina buttons and every click handler dereference it.
    /// </summary>
    private FriendData m_friendData;

    /// <summary>
    /// Kept so that the single-argument Show can redraw the row in the same mode.
    /// </summary>
    public KKFriendListWindow.FriendsShowStates m_itemFriendStats;

    /// <summary>
    /// Field initializers leave both colours at all zeros. Awake fills in the real channel values
    /// before ShowOffTime uses them.
    /// </summary>
    private Color m_normalColor = new Color();
    private Color m_onLineColor = new Color();

    public FriendData FriendInfo
    {
        get { return m_friendData; }
    }

    /// <summary>
    /// Channels are given as 0–255 byte values divided by 255, because Unity's Color takes floats
    /// from 0 to 1.
    /// </summary>
    void Awake()
    {
        m_normalColor.r = 134f / 255f;
        m_normalColor.g = 88f / 255f;
        m_normalColor.b = 28f / 255f;
        m_normalColor.a = 1f;

        m_onLineColor.r = 81f / 255f;
        m_onLineColor.g = 134f / 255f;
        m_onLineColor.b = 28f / 255f;
        m_onLineColor.a = 1f;
    }

    /// <summary>
    /// Clicks are bound here rather than in Awake. OnDestroy unbinds the same seven listeners.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(m_deleteBtn).onClick = DeleteFriends;

        UIEventListener.Get(m_friendIconBtn).onClick = FriendIconListen;

        UIEventListener.Get(m_sendPhyBtn).onClick = SendFriendPhyPower;
        UIEventListener.Get(m_getPhyBtn).onClick = GetFriendPhyPower;

        UIEventListener.Get(m_privateTalkBtn).onClick = HandlePrivateTalk;
        UIEventListener.Get(m_privateFightBtn).onClick = HandlePrivateFight;

        UIEventListener.Get(m_headIcon).onClick = HandleHeadClick;
        if (m_indexNum % 2 != 0)
        {        
        }
        else if (m_indexNum % 2 == 0)
        {
        }

        // m_isGiveFriend only holds the friend's give state if DataInit ran before this first
        // frame.
        if (m_isGiveFriend == 1)
        {
            SetGerySprite();
        }
    }

    /// <summary>
    /// Detaching the handlers stops the listener components from calling back into this destroyed
    /// row.
    /// </summary>
    void OnDestroy()
    {
        m_friendSeleteItem = null;
        UIEventListener.Get(m_deleteBtn).onClick = null;
        UIEventListener.Get(m_friendIconBtn).onClick = null;
        UIEventListener.Get(m_sendPhyBtn).onClick = null;
        UIEventListener.Get(m_getPhyBtn).onClick = null;

        UIEventListener.Get(m_privateTalkBtn).onClick = null;
        UIEventListener.Get(m_privateFightBtn).onClick = null;
        UIEventListener.Get(m_headIcon).onClick = null;
    }

    /// <summary>
    /// Asks for confirmation first. The delete request is sent only from the dialog's yes callback,
    /// and the no callback is null.
    /// </summary>
    private void DeleteFriends(GameObject go)
    {
        KKQueryWindow.ShowQueryWindow(
            Localization.Get("DELETE_FRIEND"),
            string.Format(Localization.Get("ASK_DELETE_FRIEND"), m_friendData.friendInfo.name),
            Localization.Get("YES"),
            Localization.Get("NO"),
            ConfimDeleteListen,
            null);
    }

    private void ConfimDeleteListen()
    {
        RemoveFriendCS p = new RemoveFriendCS();
        p.friendId = m_friendData.friendInfo.id;
        // The row is recorded before the request goes out, so it is already set when the reply
        // arrives.
        m_friendSeleteItem = gameObject;
        HttpMgr.HttpCmdRequest<RemoveFriendCS>(ProtocolId.E_DELETE_FRIEND_MSG_5208, p);
    }

    private void FriendIconListen(GameObject go)
    {
        
    }
    /// <summary>
    /// Finds the list window by its instantiated name, fills its check-friend panel from the stored
    /// data, and stores the name and id for a later private chat.
    /// </summary>
    private void DetailsBtnListen(GameObject go)
    {
        KKFriendListWindow listWindows = GameObject.Find("FriendPanel(Clone)").GetComponent<KKFriendListWindow>();
        listWindows.m_checkFriendPanel.SetActive(true);
        listWindows.m_checkFriendPanel.transform.FindChild("FriendName").GetComponentInChildren<UILabel>().text = m_friendData.friendInfo.name;
        listWindows.m_checkFriendPanel.transform.FindChild("FriendLel").GetComponentInChildren<UILabel>().text = m_friendData.friendInfo.lv.ToString();
        listWindows.m_checkFriendPanel.transform.FindChild("FriendIcon").GetComponent<UISprite>().spriteName = m_friendData.friendInfo.iconUrl;
        listWindows.m_checkFriendPanel.transform.FindChild("FriendIcon").GetComponent<UISprite>().MakePixelPerfect();

        listWindows.m_friendPrivateChatName = m_friendData.friendInfo.name;
        listWindows.m_friendPrivateChatId = m_friendData.friendInfo.id;

        m_friendSeleteItem = gameObject;
    }

    /// <summary>
    /// Sends request 5209 with the friend's id taken from friendInfo and records this row as the
    /// selected item.
    /// </summary>
    private void SendFriendNumListen(GameObject go)
    {
        FriendGiveCS p = new FriendGiveCS();
        p.friendId = m_friendData.friendInfo.id;
        HttpMgr.HttpCmdRequest<FriendGiveCS>(ProtocolId.E_SEND_FRIENDNUM_MSG_5209, p);

        m_friendSeleteItem = gameObject;
    }

    public void SetGerySprite()
    {
    }

    /// <summary>
    /// time is the offline duration in seconds, with 0 meaning online. Larger units are tested
    /// first, and each result is truncated by integer division.
    /// </summary>
    public void ShowOffTime(int time)
    {
        int hour = 3600;
        int minute = 60;
        int day = 24 * 3600;
        // Only online rows get the online effect colour. Every other value uses the normal colour.
        if (time == 0)
        {
            m_offTimeLabel.effectColor = m_onLineColor;
            m_offTimeLabel.text = Localization.Get("ONLINE");
        }
        else
        {
            m_offTimeLabel.effectColor = m_normalColor;
            // For example, 90000 seconds gives 90000 / 86400 = 1, so the label shows one day.
            if (time >= day)
            {
                int n = time / day;
                m_offTimeLabel.text = Localization.Get("OUTLINE") + n + Localization.Get("DAY");
            }
            else
            {
                // For example, 7300 seconds gives 7300 / 3600 = 2 hours.
                if (time > hour && time < day)
                {
                    int n = time / hour;
                    m_offTimeLabel.text = Localization.Get("OUTLINE") + n + Localization.Get("HOUR");
                }
                else
                {
                    // Under a minute rounds down to 0, and the clamp raises it to 1. For example,
                    // 30 seconds shows 1 minute. The upper clamp keeps the value at 59 or below.
                    int n = time / minute;
                    n = Mathf.Clamp(n, 1, 59);
                    m_offTimeLabel.text = Localization.Get("OUTLINE") + n + Localization.Get("MINUTE");
                }
            }
        }
    }

    /// <summary>
    /// Fills the labels from frdata. The stamina branch reads m_friendData, so DataInit must have
    /// been called first.
    /// </summary>
    public void Show(FriendData frdata, KKFriendListWindow.FriendsShowStates stats)
    {
        ShowOffTime(frdata.offtime);

        m_vipNumLabel.text = frdata.friendInfo.vipLv.ToString();
        m_friendLevelLabel.text = "LV." + frdata.friendInfo.lv.ToString();
        m_friendFightLabel.text = frdata.friendInfo.fightingCapacity.ToString();
        m_friendNameLabel.text = frdata.friendInfo.name;
        m_portrait.spriteName = frdata.friendInfo.iconUrl;
        m_portrait.MakePixelPerfect();
        // Exactly one of the three button groups ends up active for each known state. An unknown
        // state leaves the groups as they were.
        m_itemFriendStats = stats;

        switch (stats)
        {
            case KKFriendListWindow.FriendsShowStates.E_Default:
                m_defaultBtnGroup.SetActive(true);
                m_deleteBtnGroup.SetActive(false);
                m_phyPowerBtnGroup.SetActive(false);
                break;
            case KKFriendListWindow.FriendsShowStates.E_DeleteStates:
                m_defaultBtnGroup.SetActive(false);
                m_deleteBtnGroup.SetActive(true);
                m_phyPowerBtnGroup.SetActive(false);
                break;
            case KKFriendListWindow.FriendsShowStates.E_PhyPowerStates:
                m_defaultBtnGroup.SetActive(false);
                m_deleteBtnGroup.SetActive(false);
                m_phyPowerBtnGroup.SetActive(true);
                // The send and get buttons are refreshed only when the stamina group is visible.
                ShowSendBtn();
                ShowGetBtn();
                break;
        }
    }

    /// <summary>
    /// Redraws the row with new data while keeping the current mode.
    /// </summary>
    public void Show(FriendData frdata)
    {
        Show(frdata, m_itemFriendStats);
    }

    /// <summary>
    /// Copies the fields out of frdata and keeps the object itself for later reads.
    /// </summary>
    public void DataInit(FriendData frdata)
    {
        m_friendData = frdata;
        m_friendId = frdata.friendId;
        m_friendName = frdata.friendInfo.name;
        m_friendIcon = frdata.friendInfo.iconUrl;
        m_iconFrame = frdata.friendInfo.iconFrame;
        m_friendVIPNum = frdata.friendInfo.vipLv;
        m_friendLevel = frdata.friendInfo.lv;
        m_friendFightNum = frdata.friendInfo.fightingCapacity;
        // A value of 1 is the case checked in Start.
        m_isGiveFriend = frdata.giveState;
    }

    /// <summary>
    /// vitGiveSurplus of 0 greys out and disables the send button. Any other value enables it with
    /// the normal label.
    /// </summary>
    private void ShowSendBtn()
    {
        if (m_friendData.vitGiveSurplus == 0)
        {
            m_sendPhyLabel.text = Localization.Get("HAD_SEND");
            m_sendPhyBtnSpriteBg.SetGray();
            m_sendPhyBtnSpriteSmall.SetGray();

            m_sendPhyBtn.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            m_sendPhyLabel.text = Localization.Get("SEND");
            m_sendPhyBtn.GetComponent<UIButton>().isEnabled = true;
        }

       
    }

    private void ShowGetBtn()
    {
        // vitGainSurplus has three cases: 0 shows a greyed, disabled button with the received
        // label, -1 hides the button, and any other value shows it enabled.
        if (m_friendData.vitGainSurplus == 0)
        {
            m_getPhyBtn.SetActive(true);
            m_getPhyLabel.text = Localization.Get("HAD_RECVEIVE");

            m_getPhyBtnSpriteBg.SetGray();
            m_getPhyBtnSpriteSmall.SetGray();

            m_getPhyBtn.GetComponent<UIButton>().isEnabled = false;
        }
        else if (m_friendData.vitGainSurplus == -1)
        {
            m_getPhyBtn.SetActive(false);
        }
        else 
        {
            m_getPhyBtn.SetActive(true);
            m_getPhyLabel.text = Localization.Get("PHY_RECEIVE");
            m_getPhyBtn.GetComponent<UIButton>().isEnabled = true;
        }
    }

    private void SendFriendPhyPower(GameObject go)
    {
        // Checks the list window's shared remaining-send count locally, so no request is sent once
        // it reaches zero.
        if (KKFriendListWindow.m_leftSendPhyPowerCount <= 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PHY_POWER_SEND_COMPLETE"));
            return;
        }

        FriendVitGiveCS p = new FriendVitGiveCS();
        p.friendId = m_friendData.friendId;

        m_friendSeleteItem = gameObject;
        HttpMgr.HttpCmdRequest<FriendVitGiveCS>(ProtocolId.E_SEND_PHYPOWER_MSG_5211, p);//发送请求给好友赠送体力
    }

    private void GetFriendPhyPower(GameObject go)
    {
        // Same local check as sending, but against the shared remaining-receive count.
        if (KKFriendListWindow.m_leftGetPhyPowerCount <= 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PHY_POWER_GET_COMPLETE"));
            return;
        }

        FriendVitGainCS p = new FriendVitGainCS();
        p.friendId = m_friendData.friendId;

        m_friendSeleteItem = gameObject;
        HttpMgr.HttpCmdRequest<FriendVitGainCS>(ProtocolId.E_GET_PHYPOWER_MSG_5212, p);//发送请求给好友获取赠送体力
    }

    #region 玩家进行交互操作

    //玩家与玩家私聊
    private void HandlePrivateTalk(GameObject go)
    {
        // Opens a private chat using the stored friend id and name.
        KKChatPanel.CreatePrivateChat(m_friendData.friendId, m_friendData.friendInfo.name);
    }

    //玩家之间发起PK操作
    private void HandlePrivateFight(GameObject go)
    {
        // ShowOffTime treats 0 as online, so any non-zero offtime blocks the fight request and
        // shows a popup.
        if (m_friendData.offtime != 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("CANT_PRIVATE_FIGHT"));
            return;
        }
        // Locks the screen for 0.5 before sending the fight message.
        KKLockScreenWindow.Create(0.5f);
        KKInteractionDataMgr.SendFriendFightMessage(m_friendData.friendId);
    }

    //玩家点击别的玩家的头像，进行查看
    private void HandleHeadClick(GameObject go)
    {
        // Uses m_friendId, which DataInit copies from the same friendId that the other handlers
        // read.
        SeeOtherPlayerInfoCS p = new SeeOtherPlayerInfoCS();
        p.playerId = m_friendId;
        HttpMgr.HttpCmdRequest<SeeOtherPlayerInfoCS>(ProtocolId.E_PLAYER_INFO_8100,p);
    }

    #endregion
}
