/*
 * Runs a private match window between two players: it shows both line-ups, avatars and rank
 * details, and sends prepare, cancel and close replies to the server. Create builds the window and
 * Show fills it from the invite message. The player's reply on the 5232 request (`DoEventReq`)
 * drives the exchange, and a 60-second prepare countdown runs while m_isPreparing is true. Server
 * messages arrive through the Messenger: a successful 1902 match result opens the TCP link, a good
 * 10001 login asks for 10011 team info, and that info starts the vs animation and the battle.
 * Closing the battle scene puts the window back into preparing and restarts the countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;
using LocalDataProto;

public class KKPrivatePvpWindow : MonoBehaviour
{
	/// <summary>
	/// Length of the prepare window in seconds, measured against real time rather than scaled game
	/// time.
	/// </summary>
	const float CST_COUNT_DOWN_VAL = 60.0f;

    public GameObject m_closeBtn;
    public UIGrid m_selfGridCS;
    public UIGrid m_opponentGridCS;
    public Transform m_selfAvaterRootTrans;
    public Transform m_opponentAvatarRootTrans;
    public GameObject m_vsEffectPreb;

    public GameObject m_prepareBtn;
	public UILabel m_selfInfoLabel;
    public UILabel m_opponentInfoLabel;
    public UITexture m_selfElementTex;
    public UITexture m_opponentElementTex;

    public GameObject m_changeFormationBtn;
    public GameObject m_cancelPrepareBtn;
    public GameObject m_lockBtnsCollider;

    public GameObject m_selfDataSet;
    public GameObject m_opponentDataSet;

    public UILabel m_selfNameLabel;
    public UILabel m_opponentNameLabel;

    public UILabel m_countDownLabel;

	/// <summary>
	/// Battle data from the last 10011 reply; stored so the delayed coroutine can hand it to
	/// GoBattle.
	/// </summary>
	private PVPGetBattleSC m_currBattleInfo;

    private List<GameObject> m_selfSlotsList = new List<GameObject>();
    private List<GameObject> m_opponentSlotsList = new List<GameObject>();

    private GameObject m_selfAvatar;
    private GameObject m_opponentAvatar;

	/// <summary>
	/// Gates the settlement-time tip in the 1911 handler; the shown code only reads it.
	/// </summary>
	private bool m_isFirstEnter = true;
    /// <summary>
    /// Base time for the countdown; reset only in Awake and CloseScene, so disabling and
    /// re-enabling the window keeps counting from the same start.
    /// </summary>
    private float m_lastRealTime;
    private float m_elapsedTime;

    /// <summary>
    /// True while the player has not confirmed; OnEnable restarts the countdown only in this state.
    /// </summary>
    private bool m_isPreparing = true;
    /// <summary>
    /// Invite data set by Show; DoEventReq reads its ids, so Show must run before any button reply
    /// is sent.
    /// </summary>
    private FriendFightMsg m_privatePvpMsgInfo; 

	/// <summary>
	/// Wires the buttons and subscribes to HTTP, TCP, scene and formation messages; every
	/// subscription here is mirrored in OnDestroy so a destroyed window gets no callbacks.
	/// </summary>
	void Awake()
	{
        UIEventListener.Get(m_closeBtn).onClick = CloseWindow;
        UIEventListener.Get(m_prepareBtn).onClick = DoPrepareFinEvent;
        UIEventListener.Get(m_changeFormationBtn).onClick = OpenChangeFormationWindow;
        UIEventListener.Get(m_cancelPrepareBtn).onClick = DoCancelPrepareEvent;

		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		Messenger.AddListener<MsgNode>(KKMacro.TCPLC_NETWORK_CMD, TcpLcNetworkProc);

        Messenger.AddListener(KKMacro.CST_BATTLE_OPEN_SCENE, OpenScene);
        Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, CloseScene);

        Messenger.AddListener<string>(KKMacro.CAST_GOGAME_FORMATION, UpdateSelfFormation);

        // Hides the currency panel while the window exists; OnDestroy broadcasts false to show it
        // again.
        Messenger.Broadcast<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, true);

        m_lastRealTime = Time.realtimeSinceStartup;
        
	}

    void OnDestroy()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener<MsgNode>(KKMacro.TCPLC_NETWORK_CMD, TcpLcNetworkProc);

        Messenger.RemoveListener(KKMacro.CST_BATTLE_OPEN_SCENE, OpenScene);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, CloseScene);

        Messenger.RemoveListener<string>(KKMacro.CAST_GOGAME_FORMATION, UpdateSelfFormation);

        Messenger.Broadcast<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, false);
    }

    /// <summary>
    /// The coroutine is started by name so that StopCoroutine with the same string can cancel it;
    /// stopping first avoids two countdowns running at once.
    /// </summary>
    void OnEnable()
    {
        if (m_isPreparing)
        {
            StopCoroutine("StartCountDown");
            StartCoroutine("StartCountDown");
        }
    }

    void OnDisable()
    {
        StopCoroutine("StartCountDown");
    }

    #region button event

    /// <summary>
    /// Button handler: sends reply code 9 to the other player, then closes the window; the overload
    /// below does the same for query-window callbacks that pass no argument.
    /// </summary>
    void CloseWindow(GameObject go)
    {
        DoEventReq(9);
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_PRIVATE_PVP);
    }

    void CloseWindow()
    {
        DoEventReq(9);
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_PRIVATE_PVP);
    }

    /// <summary>
    /// Passing true shows the prepare button and hides the cancel button and the collider that
    /// blocks the other buttons; false does the opposite.
    /// </summary>
    void ActivePrepareBtn(bool acitve)
    {
        m_cancelPrepareBtn.SetActive(!acitve);
        m_lockBtnsCollider.SetActive(!acitve);
        m_prepareBtn.SetActive(acitve);
    }

    void DoCancelPrepareEvent(GameObject go)
    {
        ActivePrepareBtn(true);
        m_isPreparing = true;
        DoEventReq(8);
    }

    /// <summary>
    /// Confirming needs at least one card in the real pvp team; otherwise a popup is shown and
    /// nothing is sent.
    /// </summary>
    void DoPrepareFinEvent(GameObject go)
    {
        if (KKTeamsData.SharedInstance().GetRealPvpTeamCardList().Count > 0)
        {
            m_isPreparing = false;
            ActivePrepareBtn(false);
            DoEventReq(7);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("REAL_PVP_NO_FORMATION"));
        }
    }

    /// <summary>
    /// Builds a 5232 reply for this invite. The target is always the other side: if the local
    /// player is the attacker the defender is targeted, otherwise the attacker.
    /// </summary>
    void DoEventReq(int state)
    {
        FriendFightReplyCS req_info = new FriendFightReplyCS();
        req_info.indexId = m_privatePvpMsgInfo.indexId;
        if (m_privatePvpMsgInfo.attackeId == KKPlayer.sharedInstance().GetId())
        {
            req_info.targetId = m_privatePvpMsgInfo.defendId;
        }
        else
        {
            req_info.targetId = m_privatePvpMsgInfo.attackeId;
        }
        req_info.replyType = state;
        HttpMgr.HttpCmdWaitingRequest<FriendFightReplyCS>(ProtocolId.E_FRIEND_FIGHT_REPLY_5232, req_info);
    }

    /// <summary>
    /// Receives the formation string from the formation window. It posts the new formation (type 3)
    /// to the server, then parses it into the local real pvp team and rebuilds the self slots
    /// without waiting for the reply.
    /// </summary>
    void UpdateSelfFormation(string formationInfo)
    {
        UpdateFormationCS formationReq = new UpdateFormationCS();
        Formation formation = new Formation();
        formation.type = 3;
        formation.info = formationInfo;
        formationReq.formations.Add(formation);
        HttpMgr.HttpCmdRequest<UpdateFormationCS>(ProtocolId.E_UPDATE_FORMATION_1502, formationReq, true);

        KKTeamsData.SharedInstance().ParseFormationInfo(KKTeamsData.SharedInstance().GetRealPvpTeamInfo(), formationInfo);
        UpdateSlotsList(KKTeamsData.SharedInstance().GetRealPvpTeamCardList(), true);
    }

    void OpenChangeFormationWindow(GameObject go)
    {
        KKSingleton<KKUIDataMgr>.Instance.OpenGoGameUI(GoGameStyle.GOGAME_DEFEND, GoGameOpenStyle.GOGAMEOPEN_YES, Formationtype.FORMATION_PVP2, null);
    }

    #endregion

    #region BattleScene

	//进入真实pvp
    void OpenScene()
    {
    }

    /// <summary>
    /// Called when the battle scene closes, including after a disconnect: the window returns to
    /// preparing, the opponent slots are cleared, the TCP link is closed and a fresh 60-second
    /// countdown begins.
    /// </summary>
    void CloseScene()
    {
        m_isPreparing = true;
        m_lastRealTime = Time.realtimeSinceStartup;
        ActivePrepareBtn(true);        
        
        KKUtils.DestroyGoList(m_opponentSlotsList);

        TcpLcMgr.CloseNetwork();

        StopCoroutine("StartCountDown");
        StartCoroutine("StartCountDown");
    }

    #endregion

    #region count down

    /// <summary>
    /// Recomputes the remaining time each frame from real time. For example, after 5.3 s it
    /// computes 60 - 5.3 = 54.7, truncates it to 54 and shows minutes 0 and seconds 54. The int
    /// cast truncates toward zero, so at 60.5 s it gives 0, not -1; the loop ends only once 61 s
    /// have passed.
    /// </summary>
    IEnumerator StartCountDown()
    {
        int leftTime = 0;

        while (true)
        {
            m_elapsedTime = Time.realtimeSinceStartup - m_lastRealTime;
            leftTime = (int)(CST_COUNT_DOWN_VAL - m_elapsedTime);
            if (leftTime < 0) break;
            m_countDownLabel.text = string.Format(Localization.Get("REAL_PVP_PREPARE_CD"), leftTime/60, leftTime%60);
            yield return null;
        }

        m_countDownLabel.text = string.Format(Localization.Get("REAL_PVP_PREPARE_CD"), 0, 0);

        // Stops HTTP message handling before the timeout prompt; confirming the prompt closes the
        // window and sends reply 9.
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("REAL_PVP_OP_TIME_OUT"), Localization.Get("CONFIRM"), null, this.CloseWindow, null, true);
    }

    #endregion

    #region private method

    /// <summary>
    /// Fills the self panel from the stored real pvp data and the server chosen at login.
    /// </summary>
    void UpdatePlayerSelfDataInfos()
    {
        PVPBattleSC instance = KKRealPvpDataMgr.SharedInstance().GetInfos();
        SetDataInfos(instance.score, KKLoginWindow.m_currSelectedServerInfo.srvName, instance.ranking, instance.winTimes, instance.level, KKPlayer.sharedInstance().GetName(), true);
    }
    //创建一个数据详情
    void SetDataInfos(int score, string serverName, int rank, int winTime, int level, string name, bool isSelf)
    {
        UILabel label = m_selfInfoLabel;
        UITexture element = m_selfElementTex;
        UILabel nameLabel = m_selfNameLabel;
        if (!isSelf)
        {
            label = m_opponentInfoLabel;
            element = m_opponentElementTex;
            nameLabel = m_opponentNameLabel;
        }
        label.text = string.Format(Localization.Get("MY_SCORE_INFOS"), serverName, score, rank, winTime);
        
        nameLabel.text = name;
        Texture2D tex = Resources.Load(string.Format("Texture/RealPvp/real_pvp_icon_{0}", level)) as Texture2D;
        element.mainTexture = tex;
    }

    //创建一个阵容
    void CreatePlayer(List<Card> cardList, bool isSelf, string modelName)
    {
        GameObject go = KKEntityAppearence.CreateAppearence(modelName).gameObject;
        go.AddComponent<KKUIAvatarAnimation>();
        
        Transform parent;
        int skewVal = -1;
        if (isSelf) 
        { 
            m_selfAvatar = go;
            parent = m_selfAvaterRootTrans;
        }
        else 
        { 
            // Only the opponent avatar is replaced here, because this method runs again for the
            // opponent when the battle info arrives.
            KKUtils.DestroyGo(m_opponentAvatar);
            m_opponentAvatar = go;
            parent = m_opponentAvatarRootTrans;
            skewVal = 1;
        }

        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(0.0f, -132, -170);
        go.transform.localScale = new Vector3(170.0f, 170.0f, 170.0f);
        go.transform.localEulerAngles = new Vector3(0, 20 * skewVal, 0);

        UpdateSlotsList(cardList, isSelf);
    }

    /// <summary>
    /// Always builds exactly six slots. The cards fill the first slots and the rest are empty: with
    /// 4 cards, slots 0–3 hold cards and slots 4–5 are empty, and cards past the sixth are not
    /// shown. The old slots of that side are destroyed first so the grid does not grow.
    /// </summary>
    void UpdateSlotsList(List<Card> cardList, bool isSelf)
    {
        List<GameObject> slotsList = m_selfSlotsList;
        Transform parent = m_selfGridCS.transform;
        if (!isSelf) 
        { 
            slotsList = m_opponentSlotsList; 
            parent = m_opponentGridCS.transform;
        }
        KKUtils.DestroyGoList(slotsList);
        for (int i = 0; i < 6; ++i)
        {
            KKUICharacterBaseSlot slot = null;
            if (i < cardList.Count)
            {
                slot = KKUICharacterBaseSlot.Create(cardList[i], parent);
            }
            else
            {
                slot = KKUICharacterBaseSlot.Create(null, parent);
            }
            // Names run slot_00 to slot_05; the two-digit padding keeps them in order when sorted
            // as text.
            slot.name = string.Format("slot_{0:d2}", i);
            slot.HideNameLabel(true);
            slot.SetLongPressable(false);
            slotsList.Add(slot.gameObject);
        }
        // Both grids are flagged for layout, whichever side was rebuilt.
        m_selfGridCS.repositionNow = true;
        m_opponentGridCS.repositionNow = true;
    }

    #endregion

    #region public method

    /// <summary>
    /// Shows the local team and details at once. The opponent gets only an avatar and details with
    /// an empty list, so six empty slots, until the 10011 battle info supplies their cards.
    /// </summary>
    public void Show(List<Card> ourCardList, FriendFightMsg fightMsg)
    {
        m_privatePvpMsgInfo = fightMsg;
        CreatePlayer(ourCardList, true, KKPlayer.sharedInstance().m_avatarName);
        UpdatePlayerSelfDataInfos();
        CreatePlayer(new List<Card>(), false, fightMsg.pvpInfo.modelName);
        SetDataInfos(fightMsg.pvpInfo.score, 
                     KKLoginWindow.GetSeverNameById(fightMsg.pvpInfo.serverId),
                     fightMsg.pvpInfo.ranking,
                     fightMsg.pvpInfo.pvpWinStreak,
                     fightMsg.pvpInfo.pvpLevel, 
                     fightMsg.pvpInfo.name, 
                     false);
    }
    

    /// <summary>
    /// After this setup, the prepare, cancel and lock-collider objects are all hidden. The screen
    /// lock lasts 4.3 s, a little longer than the 4 s wait before the battle starts.
    /// </summary>
    IEnumerator ShowOpponentInfoAndStartBattle(PVPGetBattleSC instance)
    {
        m_vsEffectPreb.SetActive(true);
        ActivePrepareBtn(true);
        m_prepareBtn.SetActive(false);
        KKLockScreenWindow.Create(4.3f);
        for (int i = 0; i < instance.teams.Count; ++i)
        {
            for (int j = 0; j < instance.teams[i].players.Count; ++j)
            {
                // Every player whose id is not the local player's is taken as the opponent. The
                // break leaves only the inner loop, so if several teams hold such a player, the
                // last one found replaces the earlier ones.
                if (instance.teams[i].players[j].playerId != KKPlayer.sharedInstance().GetId())
                {
                    CreatePlayer(instance.teams[i].players[j].defCards, false, instance.teams[i].players[j].modelName);
                    SetDataInfos(instance.teams[i].players[j].score, 
                                 KKLoginWindow.GetSeverNameById(instance.teams[i].players[j].serverId),
                                 instance.teams[i].players[j].ranking,
                                 instance.teams[i].players[j].pvpWinStreak,
                                 instance.teams[i].players[j].pvpLevel,
                                 instance.teams[i].players[j].name, 
                                 false);
                    break;
                }
            }
        }
        yield return new WaitForSeconds(4.0f);
        KKRealPvpDataMgr.SharedInstance().m_medal = KKPlayer.sharedInstance().GetRealPvpMedal();
        KKLockScreenWindow.Hide();
        m_vsEffectPreb.SetActive(false);
        // Uses the stored m_currBattleInfo, the same object passed in as instance.
        KKInstanceItem.GoBattle(m_currBattleInfo, true);
        KKSoundMgr.PlayBgMsc("battle_bg", true);
    }

    #endregion

    #region network cmd

    /// <summary>
    /// Handles HTTP replies. Each case shows the server error message when code is non-zero; the
    /// other branches act only on success.
    /// </summary>
    void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_REAL_PVP_MATCH_RESULT_1902:
                if (msgCntx.code != 0)
                {
                    ErrSC errSC = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(errSC.msg);
                }
                else
                {
                    if (msgCntx.code == 0)
                    {
                        PVPMatchResultSC instance = new PVPMatchResultSC();
                        KKProtocol.PBDeserialize<PVPMatchResultSC>(instance, msgCntx.cmd);
                        if (instance.code == 0)
                        {
                            // A successful match opens the TCP link with the host, port and token
                            // from the reply; its login answer comes back as 10001 in
                            // TcpLcNetworkProc.
                            TcpLcMgr.LuanchTcpLC(instance.host, instance.port, instance.token);
                        }
                        else
                        {
                            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("MATCH_FAILED"), Localization.Get("CONFIRM"), Localization.Get("CONFIRM"), null, null, true);
                        }
                    }
                }
                break;
            case ProtocolId.E_REAL_PVP_GET_INFO_1911:
                if (msgCntx.code != 0)
                {
                    ErrSC errSC = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(errSC.msg);
                }
                else
                {
                    if (m_isFirstEnter)
                    {
                        PVPBattleSC instance = KKRealPvpDataMgr.SharedInstance().GetInfos();
                        if (!instance.isSettlementTime)
                        {
                            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("BATTLE_TIP_0016"), Localization.Get("CONFIRM"), string.Empty, null, null, true);
                        }
                    }
                }
                break;
            case ProtocolId.E_FRIEND_FIGHT_REPLY_5232:
                if (msgCntx.code != 0)
                {
                    ErrSC errSC = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(errSC.msg);
                }
                else
                {
                }
                break;
            case ProtocolId.E_FRIEND_FIGHT_STATES_5231:
                if (msgCntx.code != 0)
                {
                    ErrSC errSC = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errSC.msg);
                }
                else
                {
                    FriendFightStatusSC statusSC = new FriendFightStatusSC();
                    KKProtocol.PBDeserialize<FriendFightStatusSC>(statusSC, msgCntx.cmd);
                    // The first request with status 9 stops HTTP handling and shows a prompt whose
                    // confirm button closes the window; the break makes the prompt show only once.
                    for (int i = 0; i < statusSC.askMsg.Count; ++i)
                    {
                        if (statusSC.askMsg[i].status == 9)
                        {
                            Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
                            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("REAL_PVP_OP_QUIT"), Localization.Get("CONFIRM"), null, this.CloseWindow, null, true);
                            break;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Handles TCP messages after the match: a good login asks for team info, and team info stops
    /// the countdown, hides any open prompt and runs the vs sequence.
    /// </summary>
    void TcpLcNetworkProc(MsgNode msgCntx)
    {
        ProtocolId cmdId = (ProtocolId)msgCntx.msgType;
        switch (cmdId)
        {
            case ProtocolId.E_GET_GAME_SERVER_LIST_10001:
                PVPLoginSC instance = new PVPLoginSC();
                if (msgCntx.retCode == 0)
                {
                    // Requests team info with argument 0; its reply arrives as 10011 below.
                    TcpLcMgr.SendCmdWaitingRequest<int>(ProtocolId.E_REAL_PVP_TEAMS_INFO_10011, 0); 
                }
                else
                {
                    KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("REAL_PVP_LOGIN_FAILED"), Localization.Get("CONFIRM"), Localization.Get("CONFIRM"), null, null, true);
                    // A failed login closes the TCP link right away; the window stays open in its
                    // current state.
                    TcpLcMgr.CloseNetwork();
                }
                break;
            case ProtocolId.E_REAL_PVP_ACTION_REQ_10013:
                if (msgCntx.retCode != 0)
                {
                    ErrSC errSC = KKProtocol.GetErrorMsg(msgCntx.msg);
					Debug.LogError("E_REAL_PVP_ACTION_REQ_10013, errSC.msg=" + errSC.msg);
					KKPopupWindow.ShowPopupWindow(errSC.msg);
                }
                break;
            case ProtocolId.E_REAL_PVP_TEAMS_INFO_10011:
                if (msgCntx.retCode != 0)
                {
                    ErrSC errSC = KKProtocol.GetErrorMsg(msgCntx.msg);
                    KKPopupWindow.ShowPopupWindow(errSC.msg);
                    // On an error the handler returns here, so no battle starts and the countdown
                    // keeps running.
                    break;
                }
                PVPGetBattleSC starBattleInfo = new PVPGetBattleSC();
                KKProtocol.PBDeserialize<PVPGetBattleSC>(starBattleInfo, msgCntx.msg);
                m_currBattleInfo = starBattleInfo;
                // StartCountDown is stopped by name here, while the vs coroutine below is started
                // from an IEnumerator and so cannot be stopped by name.
                StopCoroutine("StartCountDown");
                m_countDownLabel.text = string.Empty;
                KKQueryWindow.HideWindowProc();
                StartCoroutine(ShowOpponentInfoAndStartBattle(starBattleInfo));
                break;
            case ProtocolId.E_REAL_PVP_BATTLE_END_10021:
                break;
            case ProtocolId.E_TCL_LC_ERROR_444444:
                // A TCP error shows a prompt whose confirm button broadcasts the scene close, and
                // CloseScene then resets the window.
                KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("SERVER_DISCONNECTED"), Localization.Get("CONFIRM"), Localization.Get("CONFIRM"), ServerDisconnectedProc, null, true);
                break;
        }
    }

    void ServerDisconnectedProc()
    {
        Messenger.Broadcast(KKMacro.CST_BATTLE_CLOSE_SCENE);
    }

    #endregion

    /// <summary>
    /// Loads the window prefab, registers it with the window manager and fills it from the invite
    /// and the current real pvp team.
    /// </summary>
    public static GameObject Create(FriendFightMsg fightMsg)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("UIWindows/PrivatePvpWindow")) as GameObject;
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_PRIVATE_PVP, go))
        {
            Object.Destroy(go);
        }
        KKPrivatePvpWindow privatePvpWindow = go.GetComponent<KKPrivatePvpWindow>();
        privatePvpWindow.Show(KKTeamsData.SharedInstance().GetRealPvpTeamCardList(), fightMsg);
        return go;
    }
}
