/*
 * Runs the main city HUD. It builds the fold-out and right-side buttons and wires their clicks to
 * windows and UIs. It keeps the level, name, VIP, power, experience and fatigue displays in step
 * with player data and applies server responses by protocol id. Awake creates the buttons, caches
 * the camera and top grid, and subscribes to network and battle messages until OnDestroy. OnEnable
 * subscribes to HUD update messages until OnDisable and refreshes the display, and Start then
 * binds click handlers and places red points. Unity runs OnEnable between Awake and Start, so
 * anything OnEnable touches must already be set by Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using protocol;
using TorvoNia;

public class KKCityMainUICtrl : MonoBehaviour
{
    /// <summary>
    /// Categories sent with CST_UPDATE_FOLDBTN_RED_POINT to UpdateFoldBtnRedPoint; E_MAX follows
    /// the four real categories, so its value equals their count.
    /// </summary>
    public enum RedPointType
    {
        E_TYPE_FRIEND,
        E_TYPE_TASK,
        E_TYPE_HEROS,
        E_TYPE_FETTER,

        E_MAX,
    }

    public GameObject m_friendFight = null;
    public GameObject m_rightFunsPanel = null;
    public GameObject m_leftFunsPanel = null;
    public GameObject m_topFunsPanel = null;
    public GameObject m_portraitBtn = null;
    public GameObject m_adventureBtn = null;
    public GameObject m_pvpBtn = null;
    public GameObject m_foldBtn = null;
    public GameObject m_chattingBtn = null;
    /// <summary>
    /// ShowFoldBtnList sets it to "hide_btn_bg" when the row expands, and HideFoldBtnList sets
    /// "show_btn_bg" when it collapses.
    /// </summary>
    public UISprite m_foldBtnBgSprite = null;
    public GameObject m_foldBtnNode = null;
    public GameObject m_rightBtnNode = null;
    public GameObject m_foldBtnChildRoot = null;
    public GameObject m_foldBtnNodeBG = null;
    GameObject m_characterBtn = null;
    GameObject m_characterCenterBtn = null;
    GameObject m_egeBtn = null;
    GameObject m_bagbutton = null;
    GameObject m_shopButton = null;
    GameObject m_guildBtn = null;
	public GameObject m_rankbutton = null;
    public GameObject m_taskbutton = null;
    GameObject m_friendBtn = null;

    public UILabel m_lvLabel = null;
    public UILabel m_nameLabel = null;

    public GameObject m_attendanceBtn = null;
    public GameObject m_activityBtn = null;
    public GameObject m_rechargeBtn = null;
    public GameObject m_wealBtn = null;
    public UISprite m_portrait = null;
    public UILabel m_vipLabel = null;
    public UILabel m_powerLabel = null;

    public GameObject m_MailboxBtn = null;
    GameObject m_Chart = null;
    public GameObject m_godBtn = null;
    public GameObject m_luckyBtn = null;
    public GameObject m_vipGiftBtn = null;
    public GameObject m_flashMythBtn = null;
    public GameObject m_dynamicBtnRoot = null;
    public UISprite m_buildBtnFlagSprite = null;
    /// <summary>
    /// True while the fold row is expanded; FoldBtnOnClick toggles it, and FocusBuilding forces it
    /// to false before collapsing the row.
    /// </summary>
    private bool m_foldBtnIsOn = false;
    /// <summary>
    /// Buttons that slide left out of the fold node; InitButton fills it, and each entry's list
    /// index sets its offset, from -110 for the first to -660 for the sixth.
    /// </summary>
    [HideInInspector]
    public List<GameObject> m_foldBtnsList = new List<GameObject>();
    /// <summary>
    /// Buttons that slide up out of the right node together with the fold row; InitButton fills it,
    /// and the list index sets each offset, from 120 for the first to 480 for the fourth.
    /// </summary>
    List<GameObject> m_rightBtnsList = new List<GameObject>();
    /// <summary>
    /// Buttons moved by the left fold toggle; the mineral response updates the label of the entry
    /// at index 2.
    /// </summary>
    [HideInInspector]
    public List<GameObject> m_dynamicBtnList = new List<GameObject>();
    /// <summary>
    /// True while the left dynamic list is folded away; FoldLeftBtn flips it, and HideFoldBtn acts
    /// only when it is false.
    /// </summary>
    [HideInInspector]
    public bool m_isShowDefaultBottomRightBtn = true;
    /// <summary>
    /// Four red-point anchors; Start copies them into UI system slots 0–3 and parents the red
    /// points stored under keys 1–4 to them.
    /// </summary>
    public Transform[] PointTran = new Transform[4];
    public GameObject m_friendBtnRedPoint = null;
    public GameObject m_foldBtnRedPoint = null;
    public GameObject m_mysticalShopBtn = null;
    /// <summary>
    /// Seconds left before the mystical shop closes; CountDownShopTime rewrites it every frame
    /// while it runs, and ShopLeftTime exposes it.
    /// </summary>
    private float m_shopLeftTime = 0;
    private float m_getHeroLeftTime = 0;
    
    public UISprite m_palyerExpSprite = null;
    public UILabel m_playerExpLabel = null;
    public GameObject m_shopMallBtn = null;	
    public GameObject m_sevenActivitybtn = null;
    public GameObject m_giftBagBtn = null;
	/// <summary>
	/// Rotated to 180 degrees on z while the left list is expanded and back to 0 when it folds.
	/// </summary>
	public GameObject m_leftFoldbtn = null;

    public GameObject m_MapBtn = null;
	public UILabel m_tiredLabel = null;
	public UISprite m_tiredSprite = null;

    /// <summary>
    /// Shown at Start only when KKSceneDataMgr.isJoystick is set.
    /// </summary>
    public GameObject MoveJoystick = null;
    public GameObject m_showChatBtn = null;
    public GameObject m_hideChatBtn = null;
	public GameObject m_showChatState = null;
    /// <summary>
    /// Set by SetChat to the last-chat window; the show and hide chat handlers change its panel
    /// alpha instead of deactivating it.
    /// </summary>
    [HideInInspector]public GameObject m_chatWindow = null;
    /// <summary>
    /// Shows the fatigue countdown as mm:ss, and is emptied when the countdown ends or fatigue is
    /// full.
    /// </summary>
    public UILabel m_remainTiredLabel = null;
    public GameObject m_cityRightBtns = null;
    public GameObject m_fieldRightBtns = null;

	/// <summary>
	/// Cards granted by a recharge; DelayShowCard and NextShowCard show cards[0] and cards[1], and
	/// the first-pay response opens the recharge panel directly only when this list is empty.
	/// </summary>
	public protocol.GetCardsSC m_rechargeInstance = null;
	/// <summary>
	/// Toggled by the CST_UPDATE_TASK_RED_POINT message through UpdateTaskRedPoint.
	/// </summary>
	public GameObject m_TaskRedPoint = null;
    static bool Is_onclick = false;
    GameObject m_mainHeroBtn = null;
    public GameObject m_everyGiftBtn = null;

	/// <summary>
	/// Grid that holds the top buttons, such as recharge and mystical shop. Awake takes it from the
	/// recharge button's parent, and it is told to reposition whenever one of those buttons is
	/// shown or hidden.
	/// </summary>
	private UIGrid m_topBtnsGrid = null;

    /// <summary>
    /// City camera found under the root in Awake; it is switched off while a battle scene is open
    /// or when CST_CITY_HIDE_CAMERA asks for it.
    /// </summary>
    private Camera m_cityCamera = null;
    /// <summary>
    /// Static handle returned by GetInstance; Awake sets it and OnDestroy clears it, so callers get
    /// null once the HUD is gone.
    /// </summary>
    static KKCityMainUICtrl m_self;
    public bool FoldBtnIsOn
    {
        get
        {
            return m_foldBtnIsOn;
        }

        set
        {
            m_foldBtnIsOn = value;
        }
    }

    /// <summary>
    /// The setter lets outside code overwrite the remaining shop time, but while CountDownShopTime
    /// runs it rewrites the value on its next frame.
    /// </summary>
    public float ShopLeftTime
    {
        get
        {
            return m_shopLeftTime;
        }

        set
        {
            m_shopLeftTime = value;
        }
    }

    int m_buildId = 0;

    private void Awake()
    {
        // Set first, so anything reached during the rest of Awake can already find this HUD
        // through GetInstance.
        m_self = this;
        
        Resources.UnloadUnusedAssets();
        // The first Camera found anywhere under the root object becomes the camera that the battle
        // and hide-camera events toggle.
        m_cityCamera = transform.root.GetComponentInChildren<Camera>();
        KKAppManager.SetCameraViewportRect(m_cityCamera);
        // InitButton must run here, before Start, because Start binds click handlers to the
        // buttons it instantiates, such as m_bagbutton, m_friendBtn and m_guildBtn.
        InitButton();

        // Fills the experience bar once at creation; OnEnable and the backpack response refresh it
        // again later.
        ChangePlayerExpSprite();

        // The network listener stays subscribed for the object's whole lifetime, not just while it
        // is enabled; OnDestroy removes it along with both battle listeners.
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);

        m_adventureBtn.transform.localPosition = new Vector3(-92, 0, 0);

        Messenger.AddListener(KKMacro.CST_BATTLE_OPEN_SCENE, DoOpenBattleSceneEvent);
        Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, DoCloseBattleSceneEvent);


        // Cached in Awake because OnEnable, which Unity runs before Start, calls IsShowReCharge
        // and CountDownMysticalShopTime, and both reposition this grid.
        m_topBtnsGrid = m_rechargeBtn.transform.parent.GetComponent<UIGrid>();

        // Each of the three effect prefabs is loaded, instantiated and parented to one activity
        // button at zero local position and unit scale. The effect sits centred on its button and
        // is hidden along with it when CheckAcitityBtns deactivates the button.
        GameObject goEffect;
        goEffect = (GameObject)Instantiate(Resources.Load("Effects/UI/PM_Eff_UI_luckTurnTable")) as GameObject;
        goEffect.transform.parent = m_luckyBtn.transform;
        goEffect.transform.localPosition = Vector3.zero;
        goEffect.transform.localScale = Vector3.one;


        goEffect = (GameObject)Instantiate(Resources.Load("Effects/UI/PM_Eff_UI_blinkComing")) as GameObject;
        goEffect.transform.parent = m_flashMythBtn.transform;
        goEffect.transform.localPosition = Vector3.zero;
        goEffect.transform.localScale = Vector3.one;

        goEffect = (GameObject)Instantiate(Resources.Load("Effects/UI/PM_Eff_UI_limitPokemon")) as GameObject;
        goEffect.transform.parent = m_godBtn.transform;
        goEffect.transform.localPosition = Vector3.zero;
        goEffect.transform.localScale = Vector3.one;
    }

    private void Start()
    {
        // Click handlers are bound here rather than earlier because several target buttons only
        // exist once InitButton has run in Awake.
        UIEventListener.Get(m_adventureBtn).onClick = GoAdventure;
        UIEventListener.Get(m_portraitBtn).onClick = GoSystemSetting;
        UIEventListener.Get(m_pvpBtn).onClick = GoPvp;
        UIEventListener.Get(m_chattingBtn).onClick = GoChatting;
        UIEventListener.Get(m_taskbutton).onClick = GoTaskWindow;
        UIEventListener.Get(m_bagbutton).onClick = GoBackpackWindow;
        UIEventListener.Get(m_friendBtn).onClick = GoFriendWindow;
        UIEventListener.Get(m_foldBtn).onClick = FoldBtnOnClick;
        // Sets onClickPlaySound to null for the fold button; FoldBtnOnClick plays an open or close
        // sound itself.
        UIEventListener.Get(m_foldBtn).onClickPlaySound = null;
        UIEventListener.Get(m_attendanceBtn).onClick = GoAttendanceWindow;
        UIEventListener.Get(m_activityBtn).onClick = GoActivityWindow;

        UIEventListener.Get(m_rechargeBtn).onClick = GoFirstRechargeWindow;
        UIEventListener.Get(m_wealBtn).onClick = GoPayingWindow;
        UIEventListener.Get(m_mysticalShopBtn).onClick = GoMysticalShopWindow;
		UIEventListener.Get(m_shopMallBtn).onClick = GoShopingWindow;
        UIEventListener.Get(m_characterBtn).onClick = GoHeroWindow;
        UIEventListener.Get(m_guildBtn).onClick = GoGuildWindow;
        UIEventListener.Get(m_MailboxBtn).onClick = OnClickMailboxNoBtn;
        UIEventListener.Get(m_sevenActivitybtn).onClick = SevenActivityListen;
        UIEventListener.Get(m_leftFoldbtn).onClick = FoldLeftBtn;
        // Replaces the OnClickElfCenterBtn handler that InitButton set on this button; both open
        // the "ElfCenter" UI.
        UIEventListener.Get(m_characterCenterBtn).onClick = GoSpriteCenterWindow;
        UIEventListener.Get(m_godBtn).onClick = GoGodWindow;
        UIEventListener.Get(m_luckyBtn).onClick = GoLuckyWindow;
        UIEventListener.Get(m_vipGiftBtn).onClick = GoVipGiftWindow;
        UIEventListener.Get(m_everyGiftBtn).onClick = HandleEveryGiftBtn;
        UIEventListener.Get(m_MapBtn).onClick = GoMapWindow;

        UIEventListener.Get(m_showChatBtn).onClick = ShowChatListen;
		UIEventListener.Get(m_hideChatBtn).onClick = HideChatListen;
        UIEventListener.Get(m_rankbutton).onClick = OnClickChartBtn;

        UpdatePlayerData();
        m_portrait.spriteName = KKPlayer.sharedInstance().GetPortrait();
        m_portrait.MakePixelPerfect();

        // Sends the request without waiting for a reply; NetworkProc has no case for this response
        // id or for the arena one below.
        protocol.GetTrainingsCS getActivityCS = new protocol.GetTrainingsCS();
        HttpMgr.HttpCmdRequest<protocol.GetTrainingsCS>(KKNetworkProtocol.ProtocolId.E_ELF_CENTER_1681, getActivityCS, false);

        // The arena info request is sent only once the arena function is open for the player.
        if (KKFunctionOpen.GetInstance().IsFunctionOpen(KKFunctionOpen.SystemType.E_ARENA))
        {
            protocol.GetArenaInfoCS getArenaInfoCS = new protocol.GetArenaInfoCS();
            HttpMgr.HttpCmdRequest<protocol.GetArenaInfoCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1601, getArenaInfoCS, false);
        }
        RedPointRemind();

        // Slots 0–3 of the UI system's anchor array take this HUD's PointTran entries. Red points
        // stored under keys 1–4 are re-parented onto them, key i+1 onto PointTran[i], so key 1
        // lands on PointTran[0], reset to zero position and unit scale.
        for (int i = 0; i < 4; i++)
        {
            KKSingleton<KKUISystem>.Instance.m_PointTran[i] = PointTran[i];
            if (KKSetRedPoint.GetInstance().RedPoint.ContainsKey(i + 1))
            {
                // A key whose stored red point compares equal to null is replaced with a freshly
                // made red point, so the transform calls below get a live object.
                if (KKSetRedPoint.GetInstance().RedPoint[i + 1] == null)
                {
                    KKSetRedPoint.GetInstance().RedPoint.Remove(i + 1);
                    KKSetRedPoint.GetInstance().RedPoint.Add(i + 1, KKSetRedPoint.GetInstance().GetRedPoint(null, new Vector3(0, 0, 0)));
                }
                KKSetRedPoint.GetInstance().RedPoint[i + 1].transform.parent = PointTran[i];
                KKSetRedPoint.GetInstance().RedPoint[i + 1].transform.localPosition = Vector3.zero;
                KKSetRedPoint.GetInstance().RedPoint[i + 1].transform.localScale = new Vector3(1, 1, 1);
            }
        }

        // Because this follows the loop, slot 0 ends up as the mailbox's RedPos child, replacing
        // both PointTran[0] and the mailbox transform that InitButton stored; slot 4 gets the
        // guild button.
        KKSingleton<KKUISystem>.Instance.m_PointTran[0] = m_MailboxBtn.transform.Find("RedPos").transform;
        KKSingleton<KKUISystem>.Instance.m_PointTran[4] = m_guildBtn.transform;

        // The mailbox and activity red points are restored only when the UI system flags say they
        // are pending, each at its own offset under a RedPos child.
        if (KKSingleton<KKUISystem>.Instance.m_MailBoxRed)
            KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_MAILBOX, m_MailboxBtn.transform.Find("RedPos").transform, new Vector3(23, 12, 0));

        if (KKSingleton<KKUISystem>.Instance.m_isRedActivity)
            KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING, m_activityBtn.transform.Find("Background/RedPos").transform, new Vector3(3, -17, 0));
        
        KKSingleton<KKUISystem>.Instance.SetResp(1, 0, 0);
        if (KKSceneDataMgr.isJoystick)
        {
            MoveJoystick.SetActive(true);
        }
        else
        {
            MoveJoystick.SetActive(false);
        }

        // In the PmCenter building category the task button starts hidden; EnterRoomProc later
        // shows or hides it on room exit and entry.
        if (KKSceneDataMgr.m_BuildingCategory == KKSceneDataMgr.BuildingCategory.PmCenter)
        {
            m_taskbutton.SetActive(false);
        }

        // Applies the cached activity switch state once; an E_ACTIVITY_SWITCH_7140 response
        // applies newer data later.
        ActSwitchSC actSwitchSC = KKLocalActivityDataMgr.Instance().GetActivitySwitchInfo();
        CheckAcitityBtns(actSwitchSC);
    }

    /// <summary>
    /// Shows or hides the four activity buttons from the server's switch entries. Entries of other
    /// types are skipped, a button with no entry keeps its current state, and when one type appears
    /// several times the last entry wins. A null argument changes nothing, not even the grid.
    /// </summary>
    private void CheckAcitityBtns(ActSwitchSC actSwitchSC)
    {
        if (actSwitchSC != null)
        {
            for (int i = 0; i < actSwitchSC.actSwitchInfo.Count; i++)
            {
                switch ((KKLocalActivityDataMgr.ActivityType)actSwitchSC.actSwitchInfo[i].type)
                {
                    case KKLocalActivityDataMgr.ActivityType.E_TURN_TABLE:
                        m_luckyBtn.SetActive(actSwitchSC.actSwitchInfo[i].isOpen);
                        break;
                    case KKLocalActivityDataMgr.ActivityType.E_LIMIT_MYTHICAL:
                        m_godBtn.SetActive(actSwitchSC.actSwitchInfo[i].isOpen);
                        break;
                    case KKLocalActivityDataMgr.ActivityType.E_FLASH_COMING:
                        m_flashMythBtn.SetActive(actSwitchSC.actSwitchInfo[i].isOpen);
                        break;
                    case KKLocalActivityDataMgr.ActivityType.E_VIP_GIFT:
                        m_vipGiftBtn.SetActive(actSwitchSC.actSwitchInfo[i].isOpen);
                        break;
                    default:
                        break;
                }
            }
            // Repositions the grid that is the lucky button's parent, so the visible buttons close
            // up after some are hidden.
            m_luckyBtn.transform.parent.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    /// <summary>
    /// Hides the city camera while a battle scene is open; DoCloseBattleSceneEvent turns it back
    /// on.
    /// </summary>
    private void DoOpenBattleSceneEvent()
    {
        m_cityCamera.enabled = false;
    }

    /// <summary>
    /// On leaving battle, refreshes the PVE power label, re-enables the camera, restarts the
    /// current scene's music and shows any badge window that is waiting.
    /// </summary>
    private void DoCloseBattleSceneEvent()
    {
        UpdateFormation();
        m_cityCamera.enabled = true;

        KKSceneMgr.Instance.PlayCurrentSceneBgmRes(true);

        ShowGetBadgeWindow();
    }

    /// <summary>
    /// Fills the experience bar and percentage from current experience over the experience the
    /// current level needs. With 50 of 200 the fill is 0.25 and the label reads "25%". The
    /// percentage is truncated, so 199 of 200 shows "99%".
    /// </summary>
    void ChangePlayerExpSprite()
    {
        int needExp = KKUserDataMgr.SharedInstance().GetLvNeedExp(KKPlayer.sharedInstance().GetLv());
        int currExp = KKPlayer.sharedInstance().GetCurrExp();

        m_palyerExpSprite.fillAmount = (float)KKPlayer.sharedInstance().GetCurrExp() / needExp;
        m_playerExpLabel.text = (int)((float)KKPlayer.sharedInstance().GetCurrExp() / needExp * 100) + "%";
    }

    /// <summary>
    /// 首充活动是否可以继续打开
    /// </summary>
    public void IsShowReCharge()
    {
        if (KKFirstRechargeData.GetInstance().IsShowFirstBtn())
        {
            this.m_rechargeBtn.SetActive(true);
        }
        else
        {
            this.m_rechargeBtn.SetActive(false);
         
        }
        // Repositions the top grid so the other top buttons close the gap when the recharge button
        // is hidden.
        this.m_topBtnsGrid.repositionNow = true;
    }

    /// <summary>
    /// Adds a red point on the friend button while friend requests are waiting to be accepted, and
    /// keeps the created object in m_friendBtnRedPoint.
    /// </summary>
    public void RedPointRemind()
    {
        if (KKFriendDataManager.GetInstance().m_waitReceiveFriendList.Count > 0)
        {
            m_friendBtnRedPoint = KKSetRedPoint.GetInstance().InitOperationRedPoint(m_friendBtn, new Vector3(40, -22, 0));
            UpdateFoldBtnRedPoint(RedPointType.E_TYPE_FRIEND, true);
        }
        else
        {
            UpdateFoldBtnRedPoint(RedPointType.E_TYPE_FRIEND, false);
        }
    }

    /// <summary>
    /// Creates the fold button's red point only when none is held; later calls while
    /// m_foldBtnRedPoint is set do nothing.
    /// </summary>
    private void AddFoldBtnRedPoint()
    {
        if (m_foldBtnRedPoint == null)
        {
            m_foldBtnRedPoint = KKSetRedPoint.GetInstance().InitOperationRedPoint(m_foldBtn, new Vector3(28, 34, 0));
        }
    }

    private void RemoveFoldBtnRedPoint()
    {
        if (m_foldBtnRedPoint != null)
        {
            DestroyObject(m_foldBtnRedPoint);
        }
    }

    private void FirstShowFoldBtnRedPoint()
    {
    }

    private void UpdateFoldBtnRedPoint(RedPointType type, bool isShow)
    {
    }

    /// <summary>
    /// Returns the HUD registered in Awake, or null before any HUD has woken or after OnDestroy has
    /// run.
    /// </summary>
    public static KKCityMainUICtrl GetInstance()
    {
        return m_self;
    }

    /// <summary>
    /// Undoes the Awake subscriptions and clears the static instance, so network and battle
    /// messages and GetInstance no longer reach a destroyed HUD; it also resets
    /// KKUISystemRun.m_BackAttack.
    /// </summary>
    private void OnDestroy()
    {
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        m_self = null;
        KKUISystemRun.m_BackAttack = false;
        Messenger.RemoveListener(KKMacro.CST_BATTLE_OPEN_SCENE, DoOpenBattleSceneEvent);

        Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, DoCloseBattleSceneEvent);
    }

    /// <summary>
    /// OnDisable removes the subscriptions made here, so a hidden HUD ignores these update messages
    /// but still gets network responses through the Awake listener. The rest of the method
    /// refreshes the labels and indicators on each enable.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener<bool>(KKMacro.CST_UPDATE_TASK_RED_POINT, UpdateTaskRedPoint);

        Messenger.AddListener<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, HideCurrencyPanel);
        Messenger.AddListener<bool>(KKMacro.CST_CITY_HIDE_CAMERA, HideCityCamera);
        Messenger.AddListener(KKMacro.CST_UPDATE_VIP_LV, UpdateVipLv);
        Messenger.AddListener(KKMacro.CST_UPDATE_PLAYER_DATA, UpdatePlayerData);
        Messenger.AddListener<int>(KKMacro.CST_PLAYER_LEVEL_UP, UpdateBuildingSign);
        Messenger.AddListener<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, FocusBuilding);
        Messenger.AddListener<RedPointType, bool>(KKMacro.CST_UPDATE_FOLDBTN_RED_POINT, UpdateFoldBtnRedPoint);
        
        Messenger.AddListener(KKMacro.CST_CHARACTER_UPDATE_RED_POINT, UpdateCharacterRedPoint);
        Messenger.AddListener(KKMacro.CST_UPDATE_TEAM_FORMATION, UpdateFormation);
        Messenger.AddListener(KKMacro.CST_UIWINDOW_EMPTY_BY_CLOSE, UIWindowEmpty);
        Messenger.AddListener(KKMacro.CST_UPDATE_TIRED, UpdateTired);
        Messenger.AddListener<KKSceneDataMgr.BuildingCategory,bool>(KKMacro.SCENE_ENTER_ROOM, EnterRoomProc);

        // Pending function-open notices are shown here only when no UI window is open; otherwise
        // UIWindowEmpty shows them once the window stack empties.
        if (KKFunctionOpen.GetInstance().m_recordFunctionIdList.Count > 0 && KKUIWindowMgr.SharedInstance().IsEmpty())
        {
            KKFunctionOpen.GetInstance().OpenFunctionListen(KKFunctionOpen.GetInstance().m_recordFunctionIdList);
        }

        UpdatePowerNumPve();

        ShowPlunderBuildDestroy();
        ShowExtractSignRed();
        ShowCityTaskPanel();

        UpdateTired();

        // Creates the last-chat window first, because SetChat below picks it up through
        // KKCityLastChat.GetInstance.
        KKCityLastChat.Create();


        // From player level 6, the notices window opens on each enable unless KKActiveRechargeData
        // reports that its active view is already showing.
        if (KKPlayer.sharedInstance().GetLv() >= 6 && !KKActiveRechargeData.GetInstance().m_isShowActive)
            KKNoticesWindow.Create();

        CountDownMysticalShopTime();
        ShowTaskBtn();

        ChangePlayerExpSprite();

        SetChat();

        CountTiredTime();

        SetUiBySceneType();
        ShowGetBadgeWindow();

		IsShowReCharge();
    }

    /// <summary>
    /// Opens the badge window for any badge info waiting in KKBadgeDataMgr; it runs on enable and
    /// after a battle scene closes.
    /// </summary>
    private void ShowGetBadgeWindow()
    {
        if (KKBadgeDataMgr.GetInstance().m_openBadgeInfo != null)
            KKGetBadgeWindow.Create(KKBadgeDataMgr.GetInstance().m_openBadgeInfo);
    }

    /// <summary>
    /// Chooses the right-hand panel from the current area type. Type 1 and unknown types use the
    /// city buttons, while 2, 4 and 6 use the field state panel. Type 5 hides the side, top, friend
    /// fight, activity grid and task controls altogether. With no area info nothing changes.
    /// </summary>
    private void SetUiBySceneType()
    {
        LocalDataProto.KKLocalPMAreaInfo areaInfo = KKSceneDataMgr.SharedInstance().GetCurrentAreaInfo();

        if(areaInfo == null)
        {
            return;
        }

        switch (areaInfo.m_areaType)
        {
            case 1:
                m_cityRightBtns.SetActive(true);
                m_fieldRightBtns.SetActive(false);
                break;
            case 2:
            case 4:
            case 6:
                m_cityRightBtns.SetActive(false);
                m_fieldRightBtns.SetActive(true);
                // The field panel's Show is called only in the field case, after its object has
                // been activated.
                m_fieldRightBtns.GetComponent<KKFieldStatePanel>().Show();
                break;
            case 5:
                m_rightFunsPanel.SetActive(false);
                m_leftFunsPanel.SetActive(false);
                m_topFunsPanel.SetActive(false);
                m_friendFight.SetActive(false);
                m_luckyBtn.transform.parent.gameObject.SetActive(false);
                m_taskbutton.SetActive(false);
                m_cityRightBtns.SetActive(false);
                // Hides the parent of the field buttons, which hides the field panel together with
                // everything else under that parent.
                m_fieldRightBtns.transform.parent.gameObject.SetActive(false);
                break;
            default:
                m_cityRightBtns.SetActive(true);
                m_fieldRightBtns.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Caches the last-chat window and sets the chat toggle from the saved show-chat state. When
    /// chat is shown, the state marker is visible and the show button hidden; when chat is hidden,
    /// it is the reverse.
    /// </summary>
    private void SetChat()
    {
        if (KKCityLastChat.GetInstance() != null)
        {
            m_chatWindow = KKCityLastChat.GetInstance().gameObject;
        }
        if (!KKChattingDataMgr.SharedInstance().IsShowChatState)
        {
            m_showChatBtn.SetActive(true);
            m_showChatState.SetActive(false);

        }
        else
        {
            m_showChatBtn.SetActive(false);
            m_showChatState.SetActive(true);
        }
    }

    private void ShowTaskBtn()
    {

    }

    /// <summary>
    /// Starts the countdown by name, and only while the server-given fatigue recovery time is above
    /// zero. Starting by string is what lets the coroutine stop itself with
    /// StopCoroutine("CountDownTiredTime").
    /// </summary>
    public void CountTiredTime()
    {
        if (KKGetTiredData.GetInstance().m_tiredRemainTime > 0)
        {
            StartCoroutine("CountDownTiredTime");
        }
    }

    /// <summary>
    /// Each frame compares the real time passed since m_lastTime with the remaining recovery time
    /// and shows the difference as mm:ss: with 300 s remaining and 120 s passed, the label shows
    /// "03:00". Once the passed time reaches the remaining time, it resets m_lastTime to now, sends
    /// the recovery request, clears the time and label, and stops.
    /// </summary>
    IEnumerator CountDownTiredTime()
    {
        float elapsedTime = 0;
        float m_shopLeftTime = 0;
        while (true)
        {
            // Yields before the first check, so the label first updates one frame after the
            // coroutine starts.
            yield return null;
            // Fatigue at its maximum means nothing is recovering, so the remaining time and label
            // are cleared and the coroutine is told to stop.
            if (KKPlayer.sharedInstance().GetTired() >= KKUserDataMgr.SharedInstance().GetMaxTired())
            {
                KKGetTiredData.GetInstance().m_tiredRemainTime = 0;
                m_remainTiredLabel.text = string.Empty;
                StopCoroutine("CountDownTiredTime");
            }
            // realtimeSinceStartup keeps counting while timeScale is zero, so the countdown
            // follows wall time rather than game time.
            elapsedTime = Time.realtimeSinceStartup - KKGetTiredData.GetInstance().m_lastTime;
            if (elapsedTime < KKGetTiredData.GetInstance().m_tiredRemainTime)
            {
                m_shopLeftTime = KKGetTiredData.GetInstance().m_tiredRemainTime - elapsedTime;
                m_remainTiredLabel.text = TimeLabel(m_shopLeftTime);
            }
            else
            {
                KKGetTiredData.GetInstance().m_lastTime = Time.realtimeSinceStartup;
                SendTiredTime();
                KKGetTiredData.GetInstance().m_tiredRemainTime = 0;
                m_shopLeftTime = 0;
                m_remainTiredLabel.text = string.Empty;
                StopCoroutine("CountDownTiredTime");
            }
        }
    }

    private void SendTiredTime()
    {
        RecoverFatigueCS recoverFatigueCS = new RecoverFatigueCS();
        HttpMgr.HttpCmdRequest<RecoverFatigueCS>(KKNetworkProtocol.ProtocolId.E_GET_TIRED_DATA_9102, recoverFatigueCS,true);
    }

    /// <summary>
    /// Shows the mystical shop button and starts its countdown only while KKMysticalShopData
    /// reports time remaining; the top grid is repositioned to make room for the button.
    /// </summary>
    public void CountDownMysticalShopTime()
    {
        if (KKMysticalShopData.GetInstance().m_mysticalRemainTime > 0)
        {
            if (m_rechargeBtn.active)
            {
                m_mysticalShopBtn.SetActive(true);
            }
            else
            {
                m_mysticalShopBtn.SetActive(true);
            }
            m_topBtnsGrid.repositionNow = true;

            StartCoroutine("CountDownShopTime");
        }
    }

    /// <summary>
    /// Works like the fatigue countdown but without a label: each frame it stores the remaining
    /// seconds in m_shopLeftTime, so 600 remaining with 45 passed gives 555. At expiry it resets
    /// the last time to now, hides the shop button, zeroes the remaining times, repositions the top
    /// grid and ends with break instead of StopCoroutine.
    /// </summary>
    IEnumerator CountDownShopTime()
    {
        float elapsedTime = 0;
        m_shopLeftTime = 0;
        while (true)
        {
            yield return null;
            elapsedTime = Time.realtimeSinceStartup - KKMysticalShopData.GetInstance().m_lastMysticalTime;
            if (elapsedTime < KKMysticalShopData.GetInstance().m_mysticalRemainTime)
            {
                m_shopLeftTime = KKMysticalShopData.GetInstance().m_mysticalRemainTime - elapsedTime;
            }
            else
            {
                KKMysticalShopData.GetInstance().m_lastMysticalTime = Time.realtimeSinceStartup;
                m_mysticalShopBtn.SetActive(false);
                KKMysticalShopData.GetInstance().m_mysticalRemainTime = 0;
                m_shopLeftTime = 0;
                m_topBtnsGrid.repositionNow = true;
                break;
            }
        }
    }

    /// <summary>
    /// Formats seconds as two-digit minutes and seconds, with minutes taken modulo 60. So 125 gives
    /// "02:05", and 3725, which is over an hour, also gives "02:05". Fractions are truncated, so
    /// 59.9 gives "00:59".
    /// </summary>
    private string TimeLabel(float Time)
    {
        return string.Format("{0:D2}:{1:D2}", (int)(Time / 60f % 60), (int)(Time % 60));
    }

    private void ShowBuildingMoveSign()
    {
        KKRedPointMoveBuild.GetInstance().ShowAgainSign();
    }

    /// <summary>
    /// Creates the city task window for the current main task; when there is none, no window is
    /// made.
    /// </summary>
    private void ShowCityTaskPanel()
    {
        if (Singleton<KKTaskController>.GetInstance().getCurrentMainTesk() != null)
        {
            KKCityTaskWindow.Create(Singleton<KKTaskController>.GetInstance().getCurrentMainTesk());
        }
    }

    /// <summary>
    /// Refreshes the destroy state of every building in the stored list each time the HUD is
    /// enabled.
    /// </summary>
    private void ShowPlunderBuildDestroy()
    {
        List<Building> buildingList = KKCityBuildingDataMgr.SharedInstance().GetPbBuildingList();
        for (int i = 0; i < buildingList.Count; i++)
        {
            KKDestroyBuilding.GetInstance().UpdateBuildingDestroyState(buildingList[i].id);
        }
    }

    public void ShowExtractSignRed()
    {

    }

    /// <summary>
    /// Removes each of the thirteen listeners that OnEnable added.
    /// </summary>
    private void OnDisable()
    {
        Messenger.RemoveListener<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, HideCurrencyPanel);
        Messenger.RemoveListener<bool>(KKMacro.CST_CITY_HIDE_CAMERA, HideCityCamera);
        Messenger.RemoveListener(KKMacro.CST_UPDATE_VIP_LV, UpdateVipLv);
        Messenger.RemoveListener<RedPointType, bool>(KKMacro.CST_UPDATE_FOLDBTN_RED_POINT, UpdateFoldBtnRedPoint);
        Messenger.RemoveListener(KKMacro.CST_UPDATE_PLAYER_DATA, UpdatePlayerData);
        Messenger.RemoveListener<int>(KKMacro.CST_PLAYER_LEVEL_UP, UpdateBuildingSign);
        Messenger.RemoveListener<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, FocusBuilding);
        Messenger.RemoveListener(KKMacro.CST_UPDATE_TEAM_FORMATION, UpdateFormation);
        Messenger.RemoveListener(KKMacro.CST_CHARACTER_UPDATE_RED_POINT, UpdateCharacterRedPoint);
        Messenger.RemoveListener(KKMacro.CST_UIWINDOW_EMPTY_BY_CLOSE, UIWindowEmpty);
        Messenger.RemoveListener(KKMacro.CST_UPDATE_TIRED, UpdateTired);
        Messenger.RemoveListener<bool>(KKMacro.CST_UPDATE_TASK_RED_POINT, UpdateTaskRedPoint);
        Messenger.RemoveListener<KKSceneDataMgr.BuildingCategory, bool>(KKMacro.SCENE_ENTER_ROOM, EnterRoomProc);
    }

    /// <summary>
    /// Hides the task button while the player is inside a room and shows it again on leaving; the
    /// building category argument is not consulted.
    /// </summary>
    private void EnterRoomProc(KKSceneDataMgr.BuildingCategory buildingType,bool isEnter)
    {
        if (isEnter)
        {
            m_taskbutton.SetActive(false);
        }
        else
        {
            m_taskbutton.SetActive(true);
        }

    }

    /// <summary>
    /// Focusing a building collapses the fold row and clears the flag directly, without the close
    /// sound, so the next fold click expands the row again.
    /// </summary>
    private void FocusBuilding(KKCityBuildingDataMgr.BuildingId buildingId, Callback finish)
    {
        m_foldBtnIsOn = false;
        HideFoldBtnList();
    }


    void UpdateVipLv()
    {
        m_vipLabel.text = KKPlayer.sharedInstance().GetVipLv().ToString();
    }

    /// <summary>
    /// Shows the PVE team's combat power; the formation, character red-point and battle-close paths
    /// all route here to refresh it.
    /// </summary>
    void UpdatePowerNumPve()
    {
        m_powerLabel.text = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.TeamType.E_TYPE_PVE).ToString();
    }

    void UpdateFormation()
    {
        UpdatePowerNumPve();
    }

    void UpdateCharacterRedPoint()
    {
        UpdatePowerNumPve();
    }

    void UpdateTaskRedPoint(bool isShow)
    {
        m_TaskRedPoint.SetActive(isShow);
    }


    /// <summary>
    /// True hides the city camera and false shows it.
    /// </summary>
    void HideCityCamera(bool hide)
    {
        m_cityCamera.enabled = !hide;
    }

    /// <summary>
    /// Shows fatigue as "current/max" and fills the bar by the same ratio, so 30 of 120 gives
    /// "30/120" and a fill of 0.25. The float casts avoid integer division, which would give 0.
    /// </summary>
    void UpdateTired()
    {
        m_tiredLabel.text = KKPlayer.sharedInstance().GetTired() + "/" + KKUserDataMgr.SharedInstance().GetMaxTired();
        m_tiredSprite.fillAmount = (float)KKPlayer.sharedInstance().GetTired() / (float)KKUserDataMgr.SharedInstance().GetMaxTired();
    }


    void UpdatePlayerData()
    {
        m_lvLabel.text = KKPlayer.sharedInstance().GetLv().ToString();
        m_nameLabel.text = KKPlayer.sharedInstance().GetName();
        UpdateVipLv();
    }

    void UpdateBuildingSign(int currLv)
    {
        KKBuildUpgradePrompt.GetInstance().SetBuildingUpgradeSign();
    }

    void HideCurrencyPanel(bool hide)
    {

    }

    void GoAdventure(GameObject go)
    {
        KKInstanceItem.TESTCASE_EnterBattle();
    }

    void GoSystemSetting(GameObject go)
    {
        KKSystemSettingWindow.Create();
    }

    void GoPvp(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKActivity");
    }

    /// <summary>
    /// Opens the character window for the cards placed in the PVE team. Entries with an id of 0 or
    /// below are skipped, and an id already collected is not added twice. When no usable card
    /// remains, the PLESSE_FORMATION popup text is shown instead.
    /// </summary>
    void GoHeroWindow(GameObject go)
    {
        KKTeamsData.TeamInfo fromationInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();

        List<Card> mCardList = new List<Card>();

        for (int i = 0; i < fromationInfo.m_heroList.Count; i++)
        {
            // Entries are read at i + 1, so with three entries the indexes used are 1, 2 and 3.
            long serialId = fromationInfo.m_heroList[i + 1];
            if (serialId > 0 && !IsRepeatSerdId(serialId, mCardList))
            {
                mCardList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(serialId));
            }
        }

        if (mCardList.Count > 0)
        {
            KKCharacterWindow.Create(mCardList, KKCharacterWindow.EnterType.E_SPRITE);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLESSE_FORMATION"));
        }
    }

    /// <summary>
    /// Opens the guild UI only at or above the unlock level configured for function 17; below it,
    /// the GUILD_NOT_OPEN text is shown with that level filled in. With an unlock level of 20, a
    /// level 15 player sees the popup and a level 20 player gets the guild.
    /// </summary>
    void GoGuildWindow(GameObject go)
    {
        int openlv = KKFunctionOpenDataMgr.GetInstance().GetOpenFunctionLv(17); // Lv limit
        if (openlv > KKPlayer.sharedInstance().GetLv())
        {
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("GUILD_NOT_OPEN"), openlv));
        }
        else
        {
            KKSingleton<KKUISystem>.Instance.ShowUI("KKGuild");
        }
    }

	/// <summary>
	/// Linear search for a card with the given id, returning false for an empty list; GoHeroWindow
	/// uses it to keep each card once.
	/// </summary>
	bool IsRepeatSerdId(long serdId, List<protocol.Card> list)
    {
		for (int i = 0; i < list.Count; i++)
        {
            if (serdId == list[i].id)
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Marks chat as shown in the shared chat data and makes the last-chat panel visible by setting
    /// its alpha to 1. The window stays active either way, and with no cached window only the
    /// buttons change.
    /// </summary>
    void ShowChatListen(GameObject go)
    {
        KKChattingDataMgr.SharedInstance().IsShowChatState = true;
        m_showChatState.SetActive(true);
        m_showChatBtn.SetActive(false);
        if (m_chatWindow != null)
        {
            m_chatWindow.GetComponent<UIPanel>().alpha = 1;
        }
    }

	/// <summary>
	/// Reverses ShowChatListen: alpha 0 hides the chat panel while keeping the window alive.
	/// </summary>
	void HideChatListen(GameObject go)
    {
        KKChattingDataMgr.SharedInstance().IsShowChatState = false;
		m_showChatState.SetActive(false);
		m_showChatBtn.SetActive(true);
        if (m_chatWindow != null)
        {
            m_chatWindow.GetComponent<UIPanel>().alpha = 0;
        }
    }

    void GoMapWindow(GameObject go)
    {
        KKMapWindow.Create();
    }

    /// <summary>
    /// Opens the backpack only when it holds items; otherwise it shows the BACKPACK_NO_ITEM text.
    /// </summary>
    void GoBackpackWindow(GameObject go)
    {
        if (KKItemDataMgr.SharedInstance().IsBackPackHaveItem())
        {
            KKBackpackWindow.Create();
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BACKPACK_NO_ITEM"));
        }
    }

    void GoPlunderWindow(GameObject go)
    {
        KKPlunderWindow.Create();
    }


    /// <summary>
    /// Creates the friend list only when the open check for E_PMFRIEND, called with true, passes.
    /// </summary>
    void GoFriendWindow(GameObject go)
    {
        if (KKFunctionOpen.GetInstance().IsCheckFunctionOpen(KKFunctionOpen.SystemType.E_PMFRIEND, true))
        {
            KKFriendListWindow.Create();
        }
    }
    void ShowSpQuest(GameObject go)
    {

    }

    void GoChatting(GameObject go)
    {
        KKChatPanel.Create();
    }

    void GoTaskWindow(GameObject go)
    {
        Singleton<KKTaskController>.GetInstance().Open();
    }

    /// <summary>
    /// Truncates m_getHeroLeftTime to int. Above 0 opens notice window 1, exactly 0 opens the
    /// KKActivityIng UI with style 0, and below 0 does nothing. A value of 0.7 truncates to 0 and
    /// so opens the activity UI.
    /// </summary>
    void GoGetHeroWindow(GameObject go)
    {
        if ((int)m_getHeroLeftTime > 0)
        {
            KKNoticesWindow.Create(1);
        }
        else if ((int)m_getHeroLeftTime == 0)
        {
            KKSingleton<KKUISystem>.Instance.ShowUI("KKActivityIng");
            KKSingleton<KKUISystem>.Instance.m_ActivityingStyle = 0;
        }
    }

    void GoAttendanceWindow(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKRegn");
    }

    /// <summary>
    /// Shares the KKActivityIng UI with GoPayingWindow; m_ActivityingStyle 0 here versus 1 there
    /// tells the two apart.
    /// </summary>
    void GoActivityWindow(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKActivityIng");
        KKSingleton<KKUISystem>.Instance.m_ActivityingStyle = 0;
    }

    void GoFirstRechargeWindow(GameObject go)
    {

        KKFirstRechargeWindow.Create();
    }

    void GoPayingWindow(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKActivityIng");
        KKSingleton<KKUISystem>.Instance.m_ActivityingStyle = 1;
    }

    void GoContinuousLogin(GameObject go)
    {
    }

    void GoMysticalShopWindow(GameObject go)
    {
        KKMysticalShopPanel.Create();
    }

    void TrainingListen(GameObject go)
    {
        KKPvePrePareWindow.Create();
    }

	void GoShopingWindow(GameObject go)
	{
		KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
    }

    /// <summary>
    /// Opens the risker shop only once the E_PMSHOP open check, called with true, passes.
    /// </summary>
    void GoRiskerShopWindow(GameObject go)
    {
        if (KKFunctionOpen.GetInstance().IsCheckFunctionOpen(KKFunctionOpen.SystemType.E_PMSHOP, true))
        {
            KKRiskerShopWindow.Create();
        }
    }

    void GoRechargeWindow(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
    }

    void GoSunmitBugWindow(GameObject go)
    {
        KKBugSubmitPanel.Create();
    }
    /// <summary>
    /// Instantiates the fold-row and right-column button prefabs, places them at their node's
    /// origin with unit scale, and hides them until a row expands. The list order set at the end
    /// decides each button's slide offset.
    /// </summary>
    void InitButton()
    {
        // Slot 0 points at the mailbox button here; Start later replaces it with the mailbox's
        // RedPos child.
        KKSingleton<KKUISystem>.Instance.m_PointTran[0] = m_MailboxBtn.transform;

        m_friendBtn = (GameObject)Instantiate(Resources.Load("CityPrefab/SocialButton"));
        m_friendBtn.transform.parent = m_foldBtnNode.transform;
        m_friendBtn.transform.localPosition = Vector3.zero;
        m_friendBtn.transform.localScale = Vector3.one;
        m_friendBtn.SetActive(false);

        m_characterBtn = (GameObject)Instantiate(Resources.Load("CityPrefab/SpriteButton"));
        m_characterBtn.transform.parent = m_foldBtnNode.transform;
        m_characterBtn.transform.localPosition = Vector3.zero;
        m_characterBtn.transform.localScale = Vector3.one;
        m_characterBtn.SetActive(false);

        m_guildBtn = (GameObject)Instantiate(Resources.Load("CityPrefab/GuildButton"));
        m_guildBtn.transform.parent = m_foldBtnNode.transform;
        m_guildBtn.transform.localPosition = Vector3.zero;
        m_guildBtn.transform.localScale = Vector3.one;
        m_guildBtn.SetActive(false);

        m_sevenActivitybtn = (GameObject)Instantiate(Resources.Load("CityPrefab/ExchangeButton"));
        m_sevenActivitybtn.transform.parent = m_foldBtnNode.transform;
        m_sevenActivitybtn.transform.localPosition = Vector3.zero;
        m_sevenActivitybtn.transform.localScale = Vector3.one;
        m_sevenActivitybtn.SetActive(false);

        m_pvpBtn = (GameObject)Instantiate(Resources.Load("CityPrefab/PvpButton"));
        m_pvpBtn.transform.parent = m_foldBtnNode.transform;
        m_pvpBtn.transform.localPosition = Vector3.zero;
        m_pvpBtn.transform.localScale = Vector3.one;
        m_pvpBtn.SetActive(false);
        //---------------------------------------右侧--------------------
        m_characterCenterBtn = (GameObject)Instantiate(Resources.Load("CityPrefab/SpriteCenterButton"));
        m_characterCenterBtn.transform.parent = m_rightBtnNode.transform;
        m_characterCenterBtn.transform.localPosition = Vector3.zero;
        m_characterCenterBtn.transform.localScale = Vector3.one;
        m_characterCenterBtn.SetActive(false);

        UIEventListener.Get(m_characterCenterBtn).onClick = OnClickElfCenterBtn;


        m_bagbutton = (GameObject)Instantiate(Resources.Load("CityPrefab/BagButton"));
        m_bagbutton.transform.parent = m_rightBtnNode.transform;
        m_bagbutton.transform.localScale = new Vector3(1, 1, 1);
        m_bagbutton.transform.localPosition = new Vector3(0, 0, 0);

        m_bagbutton.SetActive(false);
        // A value of 1 greys the bag button's default color; its click handler is still bound in
        // Start.
        if (KKFunctionOpen.GetInstance().m_isOpenPacksack == 1)
        {
            m_bagbutton.GetComponent<UIButton>().defaultColor = Color.grey;
        }

        // The rank button is shown first and hidden again below when the rank function is closed.
        m_rankbutton.SetActive(true);  

        m_egeBtn = (GameObject)Instantiate(Resources.Load("CityPrefab/EgeButton"));
        m_egeBtn.transform.parent = m_rightBtnNode.transform;
        m_egeBtn.transform.localPosition = Vector3.zero;
        m_egeBtn.transform.localScale = Vector3.one;
        m_egeBtn.SetActive(false);


        UIEventListener.Get(m_egeBtn).onClick = OnClickEgeBtn;

        m_shopButton = (GameObject)Instantiate(Resources.Load("CityPrefab/ShopButton"));
        m_shopButton.transform.parent = m_rightBtnNode.transform;
        m_shopButton.transform.localPosition = Vector3.zero;
        m_shopButton.transform.localScale = Vector3.one;
        m_shopButton.SetActive(false);
        UIEventListener.Get(m_shopButton).onClick = GoRiskerShopWindow;

        m_mainHeroBtn = (GameObject)Instantiate(Resources.Load("CityPrefab/MainHeroButton"));
        m_mainHeroBtn.transform.parent = m_foldBtnNode.transform;
        m_mainHeroBtn.transform.localPosition = Vector3.zero;
        m_mainHeroBtn.transform.localScale = Vector3.one;
        m_mainHeroBtn.SetActive(false);
        UIEventListener.Get(m_mainHeroBtn).onClick = GoMainHeroWindow;

        // Order matters because ShowFoldBtnList offsets each entry by its index: the character
        // center button rises 120, the ege button 240, the bag 360 and the shop 480.
        m_rightBtnsList.Add(m_characterCenterBtn);
        m_rightBtnsList.Add(m_egeBtn);
        m_rightBtnsList.Add(m_bagbutton);
        m_rightBtnsList.Add(m_shopButton);

        // The same rule applies to the fold row: character at -110, pvp at -220, seven activity at
        // -330, friend at -440, guild at -550 and main hero at -660.
        m_foldBtnsList.Add(m_characterBtn);
        m_foldBtnsList.Add(m_pvpBtn);
        m_foldBtnsList.Add(m_sevenActivitybtn);
        m_foldBtnsList.Add(m_friendBtn);
        m_foldBtnsList.Add(m_guildBtn);
        m_foldBtnsList.Add(m_mainHeroBtn);
        m_shopButton.SetActive(false);

        m_giftBagBtn.SetActive(false);

        if (!KKFunctionOpenDataMgr.IsFuncOpen(KKFunctionOpenDataMgr.FuncType.E_RANK))
        {
            m_rankbutton.SetActive(false);
        }

    }

    private void GoMainHeroWindow(GameObject go)
    {
        KKFunCollectWin.CreateWinByCharacter();
    }


    /// <summary>
    /// Starts the reveal chain for recharge reward cards by showing cards[0] with NextShowCard as
    /// both callbacks. It needs m_rechargeInstance to hold at least one card.
    /// </summary>
    public void DelayShowCard()
    {
        LocalDataProto.KKLocalCharacterInfo ch = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_rechargeInstance.cards[0].cardId);
        KKGetCharacterWindow.Create(m_rechargeInstance.cards[0], ch.m_name, NextShowCard, NextShowCard);

    }

    /// <summary>
    /// Shows cards[1] only when the list holds exactly two cards, then continues with
    /// ShowUpdateRechargePanel. With any other count, it clears the list and goes straight there.
    /// </summary>
    void NextShowCard()
    {
        LocalDataProto.KKLocalCharacterInfo ch = null;
        if (m_rechargeInstance.cards.Count == 2)
        {
            ch = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_rechargeInstance.cards[1].cardId);
            KKGetCharacterWindow.Create(m_rechargeInstance.cards[1], ch.m_name, ShowUpdateRechargePanel, ShowUpdateRechargePanel);
        }
        else
        {
            if (m_rechargeInstance != null)
            {
                m_rechargeInstance.cards.Clear();
            }
            ShowUpdateRechargePanel();
        }

    }

    /// <summary>
    /// Clears the reward cards, then opens the first recharge window if none is open. If one is
    /// open, it destroys it and either reopens it while first recharge is still available, or hides
    /// the recharge button and repositions the top grid.
    /// </summary>
    void ShowUpdateRechargePanel()
    {
        if (m_rechargeInstance != null)
        {
            m_rechargeInstance.cards.Clear();
        }
        if (KKFirstRechargeWindow.GetInstance() == null)
        {
            KKFirstRechargeWindow.Create();
        }else
        {
            DestroyObject(KKFirstRechargeWindow.GetInstance().gameObject);

            if (!KKFirstRechargeData.GetInstance().IsShowFirstBtn())
            {
                GetInstance().m_rechargeBtn.SetActive(false);
                m_topBtnsGrid.repositionNow = true;

            }
            else
            {
                KKFirstRechargeWindow.Create();
            }

        }

        

    }
    /// <summary>
    /// Toggles the fold row, expanding it with the menu-open sound and collapsing it with the
    /// menu-close sound.
    /// </summary>
    public void FoldBtnOnClick(GameObject go)
    {
        if (FoldBtnIsOn == false)
        {
            FoldBtnIsOn = true;
            ShowFoldBtnList();
            KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_MENU_OPEN);
        }
        else
        {
            FoldBtnIsOn = false;
            HideFoldBtnList();
            KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_MENU_CLOSE);
        }
    }

    private void GoSpriteCenterWindow(GameObject go)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("ElfCenter");
    }

	/// <summary>
	/// Only sends a waiting request; the E_LIMITMONSTER_GETALLINFO_7130 case in NetworkProc opens
	/// the window when the answer arrives.
	/// </summary>
	private void GoGodWindow(GameObject go)
	{
        HttpMgr.HttpCmdWaitingRequest<int>(KKNetworkProtocol.ProtocolId.E_LIMITMONSTER_GETALLINFO_7130, 0);
	}

	private void GoLuckyWindow(GameObject go)
    { 
		KKSingleton<KKUISystem>.Instance.ShowUI("KKluckWheel");
	}
	private void GoVipGiftWindow(GameObject go)
	{
		KKSingleton<KKUIDataMgr>.Instance.OpenUI(OpenUIStyle.OPENUI_SHOP_VIPGift);
	}
	
	void SevenActivityListen(GameObject go)
	{
		if (KKFunctionOpen.GetInstance().IsCheckFunctionOpen(KKFunctionOpen.SystemType.E_FIXED_EXCHANGE, true))
		{
			KKCharacterExchangeWindow.Create();
		}
	}
    void DoGiftBagBtnEvent(GameObject go)
    {
        KKFunCollectWin.CreateWinByCharacter();
    }

    /// <summary>
    /// While m_isShowDefaultBottomRightBtn is true the list is folded: a click slides the dynamic
    /// buttons out and clears the flag, and the next click folds them back.
    /// </summary>
    void FoldLeftBtn(GameObject go)
    {
        if (m_isShowDefaultBottomRightBtn)
        {
            m_isShowDefaultBottomRightBtn = false;
            ShowLeftFoldBtnList();
            KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_MENU_OPEN);
        }
        else
        {
            m_isShowDefaultBottomRightBtn = true;
            HideLeftFoldBtnList();
            KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_MENU_CLOSE);
        }
    }

    /// <summary>
    /// Folds the left list from outside without toggling, and does nothing when the list is already
    /// folded.
    /// </summary>
    public void HideFoldBtn()
    {
        if (!m_isShowDefaultBottomRightBtn)
        {
            m_isShowDefaultBottomRightBtn = true;
            HideLeftFoldBtnList();
            KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_MENU_CLOSE);
        }
    }

    /// <summary>
    /// Slides each dynamic button 200 units right of its current x, passing 600 and 1000 × index
    /// (0, 1000, 2000, ...) to KKMoveTowards, then turns the fold arrow 180 degrees. The
    /// seven-activity and gift bag click handlers are bound again on each expansion.
    /// </summary>
    void ShowLeftFoldBtnList()
    {
        for (int i = 0; i < m_dynamicBtnList.Count; i++)
        {
            m_dynamicBtnList[i].SetActive(true);
            float scale = 200;
            KKMoveTowards.Create(m_dynamicBtnList[i], scale * 3, 1000 * i, new Vector3(m_dynamicBtnList[i].transform.localPosition.x + scale, m_dynamicBtnList[i].transform.localPosition.y, 0), ShowFoldBtnFinished, true);
        }
        m_leftFoldbtn.transform.localEulerAngles = new Vector3(0, 0, 180);

        // - add btn event
        UIEventListener.Get(m_sevenActivitybtn).onClick = SevenActivityListen;
        UIEventListener.Get(m_giftBagBtn).onClick = DoGiftBagBtnEvent;
    }

    /// <summary>
    /// Sends every dynamic button to x = -190 and resets the arrow. Buttons are set active so the
    /// move can run, and HideFoldBtnFinished deactivates each one on arrival.
    /// </summary>
    void HideLeftFoldBtnList()
    {
        for (int i = 0; i < m_dynamicBtnList.Count; i++)
        {
            m_dynamicBtnList[i].SetActive(true);
            KKMoveTowards.Create(m_dynamicBtnList[i], 2000, 0, new Vector3(-190, m_dynamicBtnList[i].transform.localPosition.y, 0), HideFoldBtnFinished, true);
        }
        m_leftFoldbtn.transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    void ShowFoldBtnFinished(GameObject go)
    {

    }

    /// <summary>
    /// Activates each fold-row button and slides it left to x = -110 × (index + 1), and slides each
    /// right button up to y = 120 × (index + 1). It passes seven and six times the distance to
    /// KKMoveTowards, so the first fold button gets 770 and the first right button 720. It then
    /// adds egg and guild red points when the UI flags call for them, switches the background
    /// sprite and broadcasts CST_UPDATE_SPRITE_BTN_RED.
    /// </summary>
    void ShowFoldBtnList()
    {
        for (int i = 0; i < m_foldBtnsList.Count; i++)
        {
            m_foldBtnsList[i].SetActive(true);
            float scale = -110 * (i + 1);
            KKMoveTowards.Create(m_foldBtnsList[i], Mathf.Abs(scale * 7), 0, new Vector3(scale, 0, 0), ShowFoldBtnFinished, true);
        }

        for (int i = 0; i < m_rightBtnsList.Count; i++)
        {
            m_rightBtnsList[i].SetActive(true);
            float scale = 120 * (i + 1);
            KKMoveTowards.Create(m_rightBtnsList[i], scale * 6, 0, new Vector3(0, scale, 0), null, true);
        }

        if (KKSingleton<KKUIDataMgr>.Instance.GetIsCanEggs(0) || KKSingleton<KKUIDataMgr>.Instance.GetIsCanEggs(1))
            KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_LIGHTTEAMPOPENBTN, m_egeBtn.transform, new Vector3(37, -26, 0));

        if (KKSingleton<KKUISystem>.Instance.m_guildRed)
            KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_GUILD, m_guildBtn.transform, new Vector3(37, -26, 0));

        m_foldBtnBgSprite.spriteName = "hide_btn_bg";

        Messenger.Broadcast(KKMacro.CST_UPDATE_SPRITE_BTN_RED);

    }

    /// <summary>
    /// Runs at the end of a collapse move and deactivates the button, so it no longer shows or
    /// takes clicks at the node origin.
    /// </summary>
    void HideFoldBtnFinished(GameObject go)
    {
        go.SetActive(false);
    }

    /// <summary>
    /// Moves each button back to its node origin, passing seven times its current offset for the
    /// fold row and six times for the right column. A button at -330 gets 2310 and one at 240 gets
    /// 1440, and every button is deactivated on arrival.
    /// </summary>
    void HideFoldBtnList()
    {
        for (int i = 0; i < m_foldBtnsList.Count; i++)
        {
            m_foldBtnsList[i].SetActive(true);
            KKMoveTowards.Create(m_foldBtnsList[i], Mathf.Abs(m_foldBtnsList[i].transform.localPosition.x * 7), 0, Vector3.zero, HideFoldBtnFinished, true);
        }

        for (int i = 0; i < m_rightBtnsList.Count; i++)
        {
            m_rightBtnsList[i].SetActive(true);
            KKMoveTowards.Create(m_rightBtnsList[i], m_rightBtnsList[i].transform.localPosition.y * 6, 0, Vector3.zero, HideFoldBtnFinished, true);
        }

        m_foldBtnBgSprite.spriteName = "show_btn_bg";
    }

    /// <summary>
    /// Opens the shop only when m_isOpenShop is 0, first setting m_isTopGlod (m_isTopDiamond in the
    /// diamond handler); any other value shows FUNCTION_NOTOPEN.
    /// </summary>
    void OnClickBuyGlodBtn(GameObject obj)
    {
        if (KKFunctionOpen.GetInstance().m_isOpenShop == 0)
        {
            KKSingleton<KKUISystem>.Instance.m_isTopGlod = true;
            KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FUNCTION_NOTOPEN"));
        }
    }

    void OnClickBuyDiamondBtn(GameObject obj)
    {
        if (KKFunctionOpen.GetInstance().m_isOpenShop == 0)
        {
            KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
            KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FUNCTION_NOTOPEN"));
        }
    }

    void OnClickMailboxNoBtn(GameObject obj)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKMailbox");
    }

    void OnClickElfCenterBtn(GameObject obj)
    {
       KKSingleton<KKUISystem>.Instance.ShowUI("ElfCenter");
    }

    void OnClickEgeBtn(GameObject obj)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKLightTemple");
    }

    void OnClickChartBtn(GameObject obj)
    {
        KKSingleton<KKUISystem>.Instance.ShowUI("KKArenaChart");
    }

    /// <summary>
    /// Sends one of five server requests chosen by id 1 to 5; any other id sends nothing. The VIP
    /// response calls it with 2, which sends GetBugPowerInfoCS.
    /// </summary>
    public void SetResp(int id)
    {
        switch (id)
        {
            case 1:
                GetActionPowerCS getActionPower = new GetActionPowerCS();
                HttpMgr.HttpCmdRequest<GetActionPowerCS>(KKNetworkProtocol.ProtocolId.E_GET_AP_DATA_9101, getActionPower, false);
            break;
            case 2:
                GetBugPowerInfoCS tiliInf = new GetBugPowerInfoCS();
                HttpMgr.HttpCmdRequest<GetBugPowerInfoCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_GETTILI_MSG_7104, tiliInf, false);
            break;
            case 3:
                BugPowerCS tiliCs = new BugPowerCS();
                HttpMgr.HttpCmdRequest<BugPowerCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_PHYSICAL_MSG_7103, tiliCs, false);
            break;
            case 4:
                GetMailCS mailInfo = new GetMailCS();
                HttpMgr.HttpCmdRequest<GetMailCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_MAILBOX_MSG_5101, mailInfo, false);
            break;
            case 5:
                GetFightBackInfoCS getFightBackInfo = new GetFightBackInfoCS();
                HttpMgr.HttpCmdRequest<GetFightBackInfoCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_MAILBOX_MSG_1631, getFightBackInfo, false);
            break;
        }

    }

    /// <summary>
    /// PVE team cards gathered by PetRecover; the E_PET_RECOVER_1422 response reuses the list to
    /// mark each card recovered.
    /// </summary>
    private List<Card> m_pveCardList = new List<Card>();
    /// <summary>
    /// Collects the cards in the PVE team, reading entries at 1 to Count and skipping ids of 0 or
    /// below, and sends their ids in one recover request. An empty team still sends a request with
    /// no ids, and duplicates are not filtered here, unlike in GoHeroWindow.
    /// </summary>
    public void PetRecover()
    {
        m_pveCardList.Clear();
        KKTeamsData.TeamInfo fromationInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
        for (int i = 0; i < fromationInfo.m_heroList.Count; i++)
        {
            long serialId = fromationInfo.m_heroList[i + 1];
            if (serialId > 0)
            {
                m_pveCardList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(serialId));
            }
        }

        CardResumeCS proto = new CardResumeCS();
        if (m_pveCardList.Count > 0)
        {
            for (int i = 0; i < m_pveCardList.Count; i++)
            {
                proto.cardId.Add(m_pveCardList[i].id);
            }
        }

        HttpMgr.HttpCmdRequest<CardResumeCS>(KKNetworkProtocol.ProtocolId.E_PET_RECOVER_1422, proto,true);
    }

    void DelayShowAgainSign()
    {
        KKRedPointMoveBuild.GetInstance().ShowAgainSign();
    }

    /// <summary>
    /// Waits 0.1 s through Invoke before showing the move signs again; Invoke looks the method up
    /// by its string name, so the name must match DelayShowAgainSign exactly.
    /// </summary>
    public void _DelayShowAgainSign()
    {
        Invoke("DelayShowAgainSign", 0.1f);
    }

    /// <summary>
    /// Takes the first queued function-open panel: clears the recorded function list, activates the
    /// panel, reports its type through SendCreateSucces, flags that a panel is showing and removes
    /// it from the queue. An empty queue does nothing.
    /// </summary>
    public void StartCreateOpenWindow()
    {
        if (m_openPanelList.Count > 0)
        {
            KKFunctionOpen.GetInstance().CleanRecordList();
            m_openPanelList[0].SetActive(true);
            m_openPanelList[0].GetComponent<KKFunctionOpenWindow>().SendCreateSucces(m_openPanelList[0].GetComponent<KKFunctionOpenWindow>().m_functionOpenType);
            KKFunctionOpen.m_isShowFunctionOpenPanel = true;
            m_openPanelList.Remove(m_openPanelList[0]);
        }
    }

    /// <summary>
    /// Performs the same steps as StartCreateOpenWindow, except clearing the recorded list, but
    /// waits frame by frame until a panel is queued and then handles only that one.
    /// </summary>
    IEnumerator DelayCreateOpenWindow()
    {
        while (true)
        {
            if (m_openPanelList.Count > 0)
            {
                m_openPanelList[0].SetActive(true);
                m_openPanelList[0].GetComponent<KKFunctionOpenWindow>().SendCreateSucces(m_openPanelList[0].GetComponent<KKFunctionOpenWindow>().m_functionOpenType);
                KKFunctionOpen.m_isShowFunctionOpenPanel = true;
                m_openPanelList.Remove(m_openPanelList[0]);
                break;
            }
            else
            {
                yield return true;
            }
        }
    }

    public List<GameObject> m_openPanelList = new List<GameObject>();//延迟创建功能开启界面
    // 界面关闭时创建功能开启界面，
    void UIWindowEmpty()
    {
        if (KKFunctionOpen.GetInstance().m_recordFunctionIdList.Count > 0 && KKUIWindowMgr.SharedInstance().IsEmpty()) {

                KKFunctionOpen.GetInstance().OpenFunctionListen(KKFunctionOpen.GetInstance().m_recordFunctionIdList);
        } 

        // Fetter notices take priority; the summon prompt appears only when there are none, and
        // its static flag is cleared first so the prompt shows once.
        if (KKCharacterDataMgr.SharedInstance().m_newFetterComingList.Count > 0)
        {
            KKNewFetterComingWindow.Create(KKCharacterDataMgr.SharedInstance().m_newFetterComingList);
        }
        else if (KKCharacterDataMgr.m_staHaveNewSummonCharacter)
        {
            KKCharacterDataMgr.m_staHaveNewSummonCharacter = false;
            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("NEW_SUMMON_CHARACTER_TIP"), Localization.Get("KKLIGHTTEMPLE_TITLE_9"), null, GotoCharacterSummonWindow, null);
        }

    }

    void GotoCharacterSummonWindow()
    {
        KKHeroesWindow.CreateAndShowSummonWindow();
    }

    void DelayBuildingUpgradeSign()
    {
        KKBuildUpgradePrompt.GetInstance().SetBuildingUpgradeSign();
    }

    /// <summary>
    /// Refreshes the building upgrade signs 0.1 s later through Invoke by name; it is used after a
    /// successful upgrade.
    /// </summary>
    void _DelayBuildingUpgradeSign()
    {
        Invoke("DelayBuildingUpgradeSign", 0.1f);
    }

    /// <summary>
    /// Dispatches network responses by msgType. Most cases share one pattern: a code other than
    /// E_NONE shows the server's error message in a popup, and otherwise the body is deserialized
    /// into its response type and applied. Responses without a case are ignored.
    /// </summary>
    void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_BUILDING_MSG_1101:    
                if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                {
                    ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                }
                else
                {
                    // Repair times are set from the new building list before it is stored, then
                    // each listed building's destroy state is refreshed.
                    GetBuildingsSC rspMsg = new GetBuildingsSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<GetBuildingsSC>(rspMsg, msgCntx.cmd);                    
                    KKDestroyBuilding.GetInstance().SetRepairBuildRemainTime(rspMsg.buildings);
                    KKCityBuildingDataMgr.SharedInstance().SetPbBuildingList(rspMsg.buildings);
					for (int i = 0; i < rspMsg.buildings.Count; i++) {
						KKDestroyBuilding.GetInstance().UpdateBuildingDestroyState(rspMsg.buildings[i].id);
					}
                }

                break;
            case KKNetworkProtocol.ProtocolId.E_UPDATE_BUILDING_1102:
                    if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                    {
                        ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                    }
                    else
                    {
                        // On success, raises the building's level locally, closes the upgrade
                        // window, broadcasts CST_CITY_UPGRADE_BUILDING_SUCC with the building id
                        // and removes that building's upgrade sign. The signs are recomputed 0.1 s
                        // later.
                        BuildingUpgradeSC rspMsg = new BuildingUpgradeSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<BuildingUpgradeSC>(rspMsg, msgCntx.cmd);
                        KKCityBuildingDataMgr.SharedInstance().UpBuildingLevel(rspMsg.building.id);
                        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_UPDRADE_PANNEL);
                        Messenger.Broadcast<int>(KKMacro.CST_CITY_UPGRADE_BUILDING_SUCC, rspMsg.building.id);
                        KKBuildUpgradePrompt.GetInstance().DestroyBuildingUpgradeSign(rspMsg.building.id);
                        _DelayBuildingUpgradeSign();
                    }
                break;
            case KKNetworkProtocol.ProtocolId.E_UPDATE_BACKPACK_7002:
                    if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                    {
                        ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                    }
                    else
                    {
                        if (msgCntx.code == (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                        {
                            if (KKUpdateBuilding.GetInstance() != null)
                            {
                                KKUpdateBuilding.GetInstance().ResetSprite();
                            }
                        }
                        ChangePlayerExpSprite();
                    }
                break;
            case KKNetworkProtocol.ProtocolId.E_RECEIVE_MINERAL_1162:
                    if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                    {
                        ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                    }
                    else
                    {
                        ReceiveMineralSC rspMsg = new ReceiveMineralSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<ReceiveMineralSC>(rspMsg, msgCntx.cmd);
                        // Finds the mine item by its object name "MineItem" to play the ore flight
                        // effect, then zeroes the local mineral count.
                        KKBuildingMineItem mineItem = GameObject.Find("MineItem").GetComponent<KKBuildingMineItem>();
                        mineItem.CollectOreFlyEffectMove();
                        KKMineralData.ShareInstance().SetMineralNum(0);
                        // The ore count label is on the dynamic button at index 2, and it is
                        // touched only when the list has more than three entries.
                        if (m_dynamicBtnList.Count > 3)
                        {
                            UILabel oreNumLabel = m_dynamicBtnList[2].GetComponentInChildren<UILabel>();
                            if (oreNumLabel != null)
                            {
                                oreNumLabel.text = 0 + "";
                            }
                        }
                        // Creates a 1.5 s lock screen window, removes the mine red point and sets
                        // the mine's move state to 0.
                        KKLockScreenWindow.Create(1.5f);
                        KKMineBuildingRedData.GetInstance().RemoveMineRedPoint();
                        KKRedPointMoveBuild.GetInstance().SetBuildMoveState(KKCityBuildingDataMgr.BuildingId.E_MINE, 0);
                    }
                break;
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_Vip_MSG_7401:
                    if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                    {
                        ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                    }
                    else
                    {
                        GetVipInfoSC upGradeInfo = new GetVipInfoSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<GetVipInfoSC>(upGradeInfo, msgCntx.cmd);
                        SetResp(2);
                    }
                break;
            case KKNetworkProtocol.ProtocolId.E_MODIFY_PORTRAIT_MSG_6003:
                    if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                    {
                        ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                    }
                    else
                    {
                        ResetIconSC upGradeInfo = new ResetIconSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<ResetIconSC>(upGradeInfo, msgCntx.cmd);
                        // Takes the new portrait name from the system setting window, which must
                        // still exist when this response arrives. The name is stored on the player
                        // and applied to both the HUD portrait and the settings portrait.
                        KKPlayer.sharedInstance().SetPortrait(KKSystemSettingWindow.GetInstance().m_portraitName);
                        m_portrait.spriteName = KKSystemSettingWindow.GetInstance().m_portraitName;
                        KKSystemSettingWindow.GetInstance().m_playerPortrait.spriteName = KKSystemSettingWindow.GetInstance().m_portraitName;
                        KKPopupWindow.ShowPopupWindow(Localization.Get("MODIFY_PORTRAIT_SUCC"));
                    }
                break;
            case KKNetworkProtocol.ProtocolId.E_MODIFY_FRAME_MSG_6004:
                    if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                    {
                        ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                    }
                    else
                    {
                        ResetIconFrameSC upGradeInfo = new ResetIconFrameSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<ResetIconFrameSC>(upGradeInfo, msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(Localization.Get("MODIFY_FRAME_SUCC"));
                    }
                    break;
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_DIAMOND_MSG_7101:
                if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                {
                    ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                }
                else
                {
                    PrepaidSC upGradeInfo = new PrepaidSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<PrepaidSC>(upGradeInfo, msgCntx.cmd);
                    if (KKRiskerShopWindow.GetInstance() != null)
                    {
                        KKRiskerShopWindow.GetInstance().ShowVipShopBtn();
                    }
                }
                break;
			case KKNetworkProtocol.ProtocolId.E_FIRST_PAY_MSG_7108:
				if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
				{
					ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
				}
				else
				{
					FristPayEventSC upGradeInfo = new FristPayEventSC();
					KKNetworkProtocol.KKProtocol.PBDeserialize<FristPayEventSC>(upGradeInfo, msgCntx.cmd);
					KKFirstRechargeData.GetInstance() .SetFirstPay(upGradeInfo);
					// With no reward cards pending, the recharge panel is refreshed now; with
					// cards pending, the reveal chain reaches ShowUpdateRechargePanel instead.
					if (m_rechargeInstance.cards.Count == 0)
					{
						ShowUpdateRechargePanel();
					}
				}
				break;
            case KKNetworkProtocol.ProtocolId.E_APPLY_FRIENDS_MSG_5203:
                if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                {
                    ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                }
                else
                {
                    ApplyFriendSC upGradeInfo = new ApplyFriendSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<ApplyFriendSC>(upGradeInfo, msgCntx.cmd);          
                    KKPopupWindow.ShowPopupWindow(Localization.Get("ADD_FRIEND_SUCCESS"));
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_SEND_BLACKLIST_MSG_5003:
                if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                {
                    ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                }
                else
                {
                    SetBlacklistSC upGradeInfo = new SetBlacklistSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<SetBlacklistSC>(upGradeInfo, msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(Localization.Get("LIST_SUCCEED"));
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_GET_FRIENDCITY_MSG_1111:
                if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                {
                    ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                }
                else
                {
                    MainCitySC upGradeInfo = new MainCitySC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<MainCitySC>(upGradeInfo, msgCntx.cmd);
                    KKOtherPlayerCity.Create(upGradeInfo.buildings, upGradeInfo.PVECards, upGradeInfo.PVEFormation, upGradeInfo.playerInfo,false);
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_PET_FOLLOW_2008:
                if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                {
                    ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                }
                else
                {
                    ChangeFollowingPetSC upGradeInfo = new ChangeFollowingPetSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<ChangeFollowingPetSC>(upGradeInfo, msgCntx.cmd);
                    // When the id matches this player, the pet change applies to the local player
                    // data and scene avatar; for anyone else, the scene manager updates that
                    // player's pet.
                    if (upGradeInfo.playerId == KKPlayer.sharedInstance().GetId())
                    {
                        KKSceneDataMgr.SharedInstance().Player.ChangeFollowPet(upGradeInfo.followingPetId);
                        KKPlayer.sharedInstance().SetFollowPetId(upGradeInfo.followingPetId);
                    }
                    else
                    {
                        KKSceneMgr.Instance.ChangeOtherFollowPet(upGradeInfo);
                    }
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_PET_RECOVER_1422:
                    if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                    {
                        ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                    }
                    else
                    {
                        CardResumeSC upGradeInfo = new CardResumeSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<CardResumeSC>(upGradeInfo, msgCntx.cmd);
                        // The PVE card list is rebuilt and each card marked recovered only when no
                        // character window is open; otherwise this response changes nothing here.
                        if (KKCharacterWindow.GetInstance() == null)
                        {
                            m_pveCardList.Clear();
                            KKTeamsData.TeamInfo fromationInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
                            for (int i = 0; i < fromationInfo.m_heroList.Count; i++)
                            {
                                long serialId = fromationInfo.m_heroList[i + 1];
                                if (serialId > 0)
                                {
                                    m_pveCardList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(serialId));
                                }
                            }
                        }


                        if (KKCharacterWindow.GetInstance() == null)
                        {
                            for (int i = 0; i < m_pveCardList.Count; i++)
                            {
                                KKCharacterDataMgr.SharedInstance().SetPbCardRecover(m_pveCardList[i]);
                            }
                        }
                    }
                    break;
            case KKNetworkProtocol.ProtocolId.E_EVERYDAYGIFT_LIST_MSG_7112:
                if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                {
                    ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                }
                else
                {
					// When a gift window is already open, the handler returns before
					// deserializing, so a second response does not open a duplicate.
					if (KKEveryPackageWindow.Instance != null)
					{
						return;
					}
                    DdGiftPackSC upGradeInfo = new DdGiftPackSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<DdGiftPackSC>(upGradeInfo, msgCntx.cmd);
                    KKEveryPackageWindow window = KKEveryPackageWindow.CreateWindow();
                    window.DataInit(upGradeInfo);
                    window.StartFromOther = true;
                    window.ShowWindow();                   
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_LIMITMONSTER_GETALLINFO_7130:
                if (msgCntx.code != (int)KKNetworkProtocol.ProtocolErr.E_NONE)
                {
                    ErrSC rspMsgCntx = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(rspMsgCntx.msg);
                }
                else
                {
                    CrInfoSC upGradeInfo = new CrInfoSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize<CrInfoSC>(upGradeInfo, msgCntx.cmd);
                    KKMythicalAnimalsWindow window = KKMythicalAnimalsWindow.CreateWindow();
                    window.SetAllData(upGradeInfo);
                    window.Show();
                }
                break;
		  case KKNetworkProtocol.ProtocolId.E_ACTIVITY_SWITCH_7140:
		  	// Handles only successful activity switch responses: it caches the data, which Start
		  	// reads for later HUDs, and updates the activity buttons now. Errors show no popup.
		  	if (msgCntx.code == (int)KKNetworkProtocol.ProtocolErr.E_NONE)
		  	{
		      	ActSwitchSC upGradeInfo = new ActSwitchSC();
                KKNetworkProtocol.KKProtocol.PBDeserialize<ActSwitchSC>(upGradeInfo, msgCntx.cmd);
		  	    KKLocalActivityDataMgr.Instance().SetActivitySwitchInfo(upGradeInfo);
		      	CheckAcitityBtns(upGradeInfo);
		  	}
		  	break;
        }
    }

    /// <summary>
    /// Sends a waiting request for the daily gift list; the E_EVERYDAYGIFT_LIST_MSG_7112 case in
    /// NetworkProc opens the window with the reply.
    /// </summary>
    private void HandleEveryGiftBtn(GameObject go)
    {
        HttpMgr.HttpCmdWaitingRequest<int>(KKNetworkProtocol.ProtocolId.E_EVERYDAYGIFT_LIST_MSG_7112, 0);
    }
}
