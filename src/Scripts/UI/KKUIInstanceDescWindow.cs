/*
 * Drives the instance detail window, which switches between a description panel and a formation
 * panel and starts a battle for the selected instance. The static Create overloads build or
 * receive an instance info, instantiate the window prefab and call Show, which records the
 * instance and picks the starting panel. Closing, going back to the description and starting a
 * battle each first call CheckAndSendUpdateFormationReq. When that returns true, the action is
 * held in a flag and NetworkProc finishes it when the formation-update reply arrives. Battle start
 * requests and their replies also meet in NetworkProc, which opens the battle on success or shows
 * the server error.
 */
using System.Collections.Generic;
using UnityEngine;

public class KKInstanceDescWindow : KKUIWindow {
    public KKInstanceDescPanel m_descPanel;
    public GameObject m_closeBtn;
    public GameObject m_manageForamtionBtn;
    public GameObject m_showInstanceDescBtn;
    public GameObject m_formationMgrPanel;
    public GameObject m_instanceDescPanel;
    /// <summary>
    /// Set by the parented Create overload; when true the window closes by destroying its own
    /// object instead of going through the window manager.
    /// </summary>
    [HideInInspector]
    public bool m_isTransHaveParent = false;

    KKInstanceFormationPanel m_formationPanelCS;
    /// <summary>
    /// These three flags record an action held back until the formation-update reply. NetworkProc
    /// checks them in the order closed, show description, go to battle, so a pending close wins
    /// over the others.
    /// </summary>
    bool m_isGoToBattle = false;
    bool m_isClosed = false;
    bool m_isShowDescPanel = false;
    /// <summary>
    /// The instance currently shown; Show sets it and every branch of StartBattleReq and the battle
    /// replies read it, so Show must run before the start-battle button is used.
    /// </summary>
    KKInstanceItem.Info m_currSelectedInstance = null;

    void Awake() {
        UIEventListener.Get(m_closeBtn).onClick = CloseWindow;
        UIEventListener.Get(m_manageForamtionBtn).onClick = ShowFormationPanel;
        UIEventListener.Get(m_showInstanceDescBtn).onClick = ShowInstanceDescPanel;

        // Each subscription is removed in OnDestroy with the same handler; NetworkProc receives
        // every network reply and filters by message type.
        Messenger.AddListener<KKInstanceItem.Info>(KKMacro.CST_INSTANCE_SHOW_INFO, Show);
        Messenger.AddListener(KKMacro.CST_UIWINDOW_HIDE_INSTANCE_DESC, CloseInstanceDescPanel);
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);

        // The start-battle button belongs to the formation panel but is routed here, so the battle
        // request can wait on a pending formation update.
        m_formationPanelCS = m_formationMgrPanel.GetComponent<KKInstanceFormationPanel>();
        UIEventListener.Get(m_formationPanelCS.m_startBattleBtn).onClick = StartBattleBtnEvent;
    }

    void OnDestroy() {
        Messenger.RemoveListener<KKInstanceItem.Info>(KKMacro.CST_INSTANCE_SHOW_INFO, Show);
        Messenger.RemoveListener (KKMacro.CST_UIWINDOW_HIDE_INSTANCE_DESC, CloseInstanceDescPanel);
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnEnable() {
        // The pending-action flags are cleared each time the window is enabled, so a new opening
        // does not act on a flag set during an earlier one.
        m_isGoToBattle = false;
        m_isClosed = false;
        m_isShowDescPanel = false;
    }

    void CloseInstanceDescPanel() {
        CloseWindow(null);
    }

    void ShowSweepStar() {
        // Star palace instances show the star sweep info with the free and paid counts and keep
        // the PVE sweep info at the origin; every other type hides the star info and raises the
        // PVE sweep info by 60 units.
        if (m_currSelectedInstance.m_type == KKInstanceType.E_STAR_PALACE) {
            m_descPanel.m_starSweepInfo.SetActive(true);
            m_descPanel.m_sweepPveInfo.transform.localPosition = Vector3.zero;
            m_descPanel.GetStarSweepInfo(KKUIDataMgr.Instance.m_StarLvData.m_FreeTimes, KKUIDataMgr.Instance.m_StarLvData.m_PayTimes);
            m_descPanel.ShowStarSweepBtn();
        } else {
            m_descPanel.m_starSweepInfo.SetActive(false);
            m_descPanel.ShowStarSweepBtn();
            m_descPanel.m_sweepPveInfo.transform.localPosition = new Vector3(0, 60, 0);
        }
    }

    void CloseWindow(GameObject go) {
        m_isClosed = true;

        // When this returns true the close is left to NetworkProc, which finishes it on a
        // successful formation-update reply because m_isClosed is set; on an error reply the
        // window stays open.
        if (KKTeamsData.SharedInstance().CheckAndSendUpdateFormationReq()) {
        } else {
            if (!m_isTransHaveParent) {
                KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_INSTANCE_DESC);
            } else {
                Destroy(gameObject);
            }
        }
    }

    public void ShowFormationPanel(GameObject go) {
        m_formationMgrPanel.SetActive(true);
        m_instanceDescPanel.SetActive(false);
    }

    void ShowInstanceDescPanel(GameObject go) {
        if (KKTeamsData.SharedInstance().CheckAndSendUpdateFormationReq()) {
            // Switching back waits for the formation-update reply; NetworkProc then shows the
            // description panel because m_isShowDescPanel is set.
            m_isShowDescPanel = true;
        } else {
            m_formationMgrPanel.SetActive(false);
            m_instanceDescPanel.SetActive(true);
        }
    }

    public void Show(KKInstanceItem.Info info) {
        m_currSelectedInstance = info;
        // The selected team type follows the instance type before the formation panel is filled
        // below.
        KKTeamsData.SetCurrSelectedTeamType(info.m_type);

        switch(info.m_type) {
            // PVP, plunder and fight-back instances open straight on the formation panel and hide
            // the button that leads back to the description; all other types open on the
            // description panel.
            case KKInstanceType.E_PVP:
            case KKInstanceType.E_PLUNDER:
            case KKInstanceType.E_PLUNDER_FIGHT_BACK:
                m_formationMgrPanel.SetActive(true);
                m_instanceDescPanel.SetActive(false);
                m_showInstanceDescBtn.SetActive(false);
                break;
            default:
                m_descPanel.Show(info);
                m_instanceDescPanel.SetActive(true);
                m_formationMgrPanel.SetActive(false);
                break;
        }

        // The formation panel is filled for every type, so switching panels later shows this
        // instance's data.
        m_formationPanelCS.Show(info);
        ShowSweepStar();
    }

    void StartBattleBtnEvent(GameObject go) {
        m_isGoToBattle = true;

        // With no pending formation update the request goes out at once; otherwise NetworkProc
        // sends it after a successful update reply and clears m_isGoToBattle.
        if (!KKTeamsData.SharedInstance().CheckAndSendUpdateFormationReq()) {
            StartBattleReq();
        }
    }

    void StartBattleReq() {
	    // Type 0, dragon corridor and star palace check the PVE team and send a level-start
	    // request with the level id and the current difficulty. The other battle types check the
	    // PVP team instead. Each branch stops with a popup when the matching team has no hero.
	    if (m_currSelectedInstance.m_type == 0 || m_currSelectedInstance.m_type == KKInstanceType.E_TYPE_DRAGON_CORRIDOR || m_currSelectedInstance.m_type == KKInstanceType.E_STAR_PALACE) {
            if (!KKTeamsData.SharedInstance().IsPveTeamsHeroExist()) {
                KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_ERROR_NO_HERO"));
                return;
            }

            protocol.StartLevelCS _msg = new protocol.StartLevelCS();
            _msg.levelId = m_currSelectedInstance.m_id;
            _msg.difficultyLevel = KKInstanceDataMgr.SharedInstance().m_currDifficulty;

            HttpMgr.HttpCmdRequest<protocol.StartLevelCS>(KKNetworkProtocol.ProtocolId.E_START_BATTLE_1202, _msg, true);
	    }
	    else if ( m_currSelectedInstance.m_type == KKInstanceType.E_PVP )
		{
			if ( !KKTeamsData.SharedInstance().IsPvpTeamsHeroExist() )
			{
				KKPopupWindow.ShowPopupWindow( Localization.Get("BATTLE_ERROR_NO_HERO") );
				return ;
			}

			protocol.StartChallengeCS _msg = new protocol.StartChallengeCS();
			_msg.targetId = m_currSelectedInstance.m_targetId;
			HttpMgr.HttpCmdWaitingRequest<protocol.StartChallengeCS>( KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1603, _msg );
		}
		else if ( m_currSelectedInstance.m_type == KKInstanceType.E_PLUNDER )
		{
			if ( !KKTeamsData.SharedInstance().IsPvpTeamsHeroExist() )
			{
				KKPopupWindow.ShowPopupWindow( Localization.Get("BATTLE_ERROR_NO_HERO") );
				return ;
			}

			// The player's PVP card list is stored on the instance info before the plunder
			// request; the same info object is later passed to GoBattle on a successful reply.
			m_currSelectedInstance.m_playerCardList = KKTeamsData.SharedInstance().GetPvpTeamInfo().GetCardList();
			protocol.StartPlunderCS _msg = new protocol.StartPlunderCS();
			_msg.targetId = m_currSelectedInstance.m_targetId;
			HttpMgr.HttpCmdWaitingRequest<protocol.StartPlunderCS>( KKNetworkProtocol.ProtocolId.E_START_PLUNDER_MSG_1623, _msg );
		}
        else if (m_currSelectedInstance.m_type == KKInstanceType.E_PLUNDER_FIGHT_BACK) {
            if (!KKTeamsData.SharedInstance().IsPvpTeamsHeroExist()) {
                KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_ERROR_NO_HERO"));
                return;
            }

            // Fight-back sends only the integer 0 as its payload and includes no target id.
            HttpMgr.HttpCmdWaitingRequest<int>(KKNetworkProtocol.ProtocolId.E_PLUNDER_FIGHT_BACK_START_1632, 0);
        }
		else
		{
			Debug.LogError("Wrong instance type");
		}
    }

    void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx) {
        switch (msgCntx.msgType) {
            case KKNetworkProtocol.ProtocolId.E_UPDATE_FORMATION_1502: {
                    // A non-zero code means failure: the error is decoded from the reply payload
                    // and shown, and no deferred action runs.
                    if (msgCntx.code != 0) {
                        protocol.ErrSC msg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(msg.msg);
                    } else {
                        if (m_isClosed) {
                            if (!m_isTransHaveParent) {
                                KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_INSTANCE_DESC);
                            }
                            else {
                                Destroy(gameObject);
                            }
                        } else if (m_isShowDescPanel) {
                            m_isShowDescPanel = false;
                            m_instanceDescPanel.SetActive(true);
                            m_formationMgrPanel.SetActive(false);
                        } else if (m_isGoToBattle) {
                            m_isGoToBattle = false;
                            StartBattleReq();
                        }
                    }
                    break;
                }
            case KKNetworkProtocol.ProtocolId.E_START_BATTLE_1202:
                    if (msgCntx.code != 0)
                    {
                        protocol.ErrSC msg = KKNetworkProtocol.KKProtocol.GetErrorMsg ( msgCntx.cmd );
                        KKPopupWindow.ShowPopupWindow ( msg.msg );
                    }
                    else
                    {
                        protocol.StartLevelSC res = new protocol.StartLevelSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.StartLevelSC> ( res, msgCntx.cmd );

                        // A successful level start enters the battle with the stored instance and
                        // reports its level id to the statistics SDK.
                        KKInstanceItem.GoBattle(m_currSelectedInstance);

                        KKStatisticsSdk.LevelStart(m_currSelectedInstance.m_id);
                    }
                    break;
		    case KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1603:
		    case KKNetworkProtocol.ProtocolId.E_START_PLUNDER_MSG_1623:
            case KKNetworkProtocol.ProtocolId.E_PLUNDER_FIGHT_BACK_START_1632:
                    if ( 0 != msgCntx.code )
                    {
                        protocol.ErrSC msg = KKNetworkProtocol.KKProtocol.GetErrorMsg ( msgCntx.cmd );
                        KKPopupWindow.ShowPopupWindow ( msg.msg );
                    }
                    else
                    {
                        // Successful PVP, plunder and fight-back starts close the window through
                        // the window manager before entering the battle.
                        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_INSTANCE_DESC);
                        KKInstanceItem.GoBattle(m_currSelectedInstance);
                    }
                    break;
            default:
                    break;
        }
    }

    #region Static
    public static void Create(KKInstanceItem.Info instanceInfo) {
        // The chosen instance is also stored on the battle data manager before the window is
        // created.
        KKBattleDataMgr.SharedInstance().m_currInstanceInfo = instanceInfo;

        GameObject go = GameObject.Instantiate(Resources.Load("UIWindows/InstanceDescWindow")) as GameObject;
        // If the window manager refuses the window, the new object is destroyed and Show never
        // runs.
        bool success = KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_INSTANCE_DESC, go);
        if (!success) {
            GameObject.Destroy(go);
            return;
        }
        KKInstanceDescWindow desc = go.GetComponent<KKInstanceDescWindow>();
        desc.Show(instanceInfo);
    }

    public static void Create(KKInstanceItem.Info instanceInfo, Transform parent) {
        KKBattleDataMgr.SharedInstance().m_currInstanceInfo = instanceInfo;

        // The parented variant does not register with the window manager. It places the window at
        // local z -800 under the parent and marks it so that closing destroys the object directly.
        GameObject go = GameObject.Instantiate(Resources.Load("UIWindows/InstanceDescWindow")) as GameObject;
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(0, 0, -800);
        go.transform.localScale = Vector3.one;

        KKInstanceDescWindow desc = go.GetComponent<KKInstanceDescWindow>();
        desc.Show(instanceInfo);
        desc.m_isTransHaveParent = true;
    }

	public static void Create( int instanceId, KKInstanceType type )
	{
        LocalDataProto.KKLocalLevelInfo levelInfo = KKInstanceDataMgr.SharedInstance().GetLocalLevelInfo(instanceId);
        KKInstanceItem.Info info = new KKInstanceItem.Info();
        info.m_id = levelInfo.m_id;
        info.m_localLevelInfo = levelInfo;
        info.m_type = type;

        // The map name is the chapter's battle map followed by "_01"; for example, a battle map
        // "forest" gives "forest_01".
        info.m_mapIdNameList.Add(string.Format("{0}_01", KKInstanceDataMgr.SharedInstance().GetChapterInfo(levelInfo.m_chapterId).m_battleMap));

		Create ( info );
	}

	public static void Create( int instanceId, KKInstanceType type, UnityEngine.Transform parent )
	{
        LocalDataProto.KKLocalLevelInfo levelInfo = KKInstanceDataMgr.SharedInstance().GetLocalLevelInfo(instanceId);
        KKInstanceItem.Info info = new KKInstanceItem.Info();
        info.m_id = levelInfo.m_id;
        info.m_localLevelInfo = levelInfo;
        info.m_type = type;

        info.m_mapIdNameList.Add(string.Format("{0}_01", KKInstanceDataMgr.SharedInstance().GetChapterInfo(levelInfo.m_chapterId).m_battleMap));

		Create ( info, parent );
	}

    /// <summary>
    /// Builds an info for a battle against the given enemy formation and cards, with no level id
    /// set. A chapter id with no chapter info falls back to the map "map_01_01".
    /// </summary>
    public static void Create(protocol.Formation formation, List<protocol.Card> cardList, int chapterId, KKInstanceType type, int targetId, int lightId) {
        KKInstanceItem.Info info = new KKInstanceItem.Info();
        info.m_type = type;
        info.m_targetId = targetId;
        info.m_formation = formation;
        info.m_enemyList = cardList;
        info.m_enemyLightId = lightId;

        LocalDataProto.KKLocalChapterInfo chapterInfo = KKInstanceDataMgr.SharedInstance().GetChapterInfo(chapterId);
        if (chapterInfo != null) {
            info.m_mapIdNameList.Add(string.Format("{0}_01", chapterInfo.m_battleMap));
        } else {
            info.m_mapIdNameList.Add("map_01_01");
        }

        Create(info);
    }
    #endregion
}
