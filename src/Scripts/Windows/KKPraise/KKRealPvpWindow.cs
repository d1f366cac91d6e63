/*
 * Runs the live PvP lobby: the player searches for an opponent, sees them, and is then sent into
 * battle. Create loads the prefab and calls Show, which draws the player's own avatar, six
 * formation slots and stats. Awake wires the buttons, subscribes to Messenger events and asks the
 * server for PvP info. A search sends an HTTP match request while a seconds counter runs. The
 * match result opens a TCP link, whose login reply leads to a teams request, and the teams reply
 * shows the opponent before entering battle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protocol;
public class KKRealPvpWindow : KKUIWindow {

	/// <summary>
	/// ProcTimeCount uses this only to split elapsed seconds into minutes and seconds for display.
	/// </summary>
	const int CST_MATCH_MAX_TIME = 60;
	public GameObject m_searchTex;
	public UILabel m_selfInfoLabel;
	public UILabel m_opponentInfoLabel;
	public UITexture m_selfElementTex;
	public UITexture m_opponentElementTex;
	public GameObject m_startMatchBtn;
	public GameObject m_cancelMatchBtn;
    public GameObject m_changeFormationBtn;
	public UILabel m_matchCountDownLabel;
	public GameObject m_closeBtn;
	public UIGrid m_selfGridCS;
	public UIGrid m_opponentGridCS;
	public Transform m_selfAvaterRootTrans;
	public Transform m_opponentAvatarRootTrans;
	public GameObject m_selfDataSet;
	public GameObject m_opponentDataSet;
	public UILabel m_selfNameLabel;
	public UILabel m_opponentNameLabel;
    public UILabel m_challengeLeftLabel;
	public GameObject m_vsEffectPreb;
    public GameObject m_ruleBtn;
    public GameObject m_rewardBtn;
    public KKRealPveRulePanel m_rulePanel;
    public UILabel m_pvpOpenLabel;

	/// <summary>
	/// Battle data taken from the TCP teams reply (10011) and handed to GoBattle once the VS delay
	/// ends.
	/// </summary>
	PVPGetBattleSC m_currBattleInfo;
	GameObject m_selfAvatar;
	GameObject m_opponentAvatar;
	/// <summary>
	/// Slot objects for each side's grid, destroyed and rebuilt as a set by UpdateSlotsList.
	/// </summary>
	List<GameObject> m_selfSlotsList = new List<GameObject>();
	List<GameObject> m_opponentSlotsList = new List<GameObject>();
	/// <summary>
	/// Seconds since the search panel opened; reset by ActiveSearchPanel and advanced once a second
	/// by ProcTimeCount.
	/// </summary>
	int m_timeCount = 0;

	// Use this for initialization
	void Awake() {	
		UIEventListener.Get(m_closeBtn).onClick = CloseWindow;
		UIEventListener.Get(m_startMatchBtn).onClick = DoStartMatchEvent;
		UIEventListener.Get(m_cancelMatchBtn).onClick = DoCancelMatchEvent;
        UIEventListener.Get(m_changeFormationBtn).onClick = OpenChangeFormationWindow;
        UIEventListener.Get(m_ruleBtn).onClick = RuleListen;
        UIEventListener.Get(m_rewardBtn).onClick = RewardListen;
		// Each Messenger subscription added here has a matching RemoveListener in OnDestroy;
		// without that pairing, broadcasts would still reach this window after it is destroyed.
		Messenger.AddListener(KKMacro.CST_BATTLE_OPEN_SCENE, OpenScene);
		Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, CloseScene);
        Messenger.AddListener<string>(KKMacro.CAST_GOGAME_FORMATION, UpdateSelfFormation);

		// The search panel is the parent of m_searchTex and stays hidden until
		// ActiveSearchPanel(true) shows it.
		m_searchTex.transform.parent.gameObject.SetActive(false);
		Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		Messenger.AddListener<MsgNode>(KKMacro.TCPLC_NETWORK_CMD, TcpLcNetworkProc);
		m_opponentDataSet.SetActive(false);
		// OnDestroy broadcasts false on the same event, so the currency panel is hidden only while
		// this window exists.
		Messenger.Broadcast<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, true);
		m_opponentNameLabel.text = string.Empty;
        m_pvpOpenLabel.text = string.Format(Localization.Get("PVP_TIME"), KKRealPvpDataMgr.SharedInstance().GetPvpConfigTimeDay());
        // The reply comes back through NetworkProc as case 1911, which refreshes the player's own
        // stats.
        HttpMgr.HttpCmdWaitingRequest(KKNetworkProtocol.ProtocolId.E_REAL_PVP_GET_INFO_1911, 0);
	}

	void OnDestroy() {	
		Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		Messenger.RemoveListener<MsgNode>(KKMacro.TCPLC_NETWORK_CMD, TcpLcNetworkProc);
		Messenger.RemoveListener(KKMacro.CST_BATTLE_OPEN_SCENE, OpenScene);
		Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, CloseScene);
		Messenger.Broadcast<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, false);
        Messenger.RemoveListener<string>(KKMacro.CAST_GOGAME_FORMATION, UpdateSelfFormation);
	}

    /// <summary>
    /// While true, the 1911 reply may show the settlement tip; OnDisble clears it.
    /// </summary>
    private bool m_isFirstEnter = true;
    void OnDisble() {
        m_isFirstEnter = false;
    }


	void OpenScene() {
	}

	/// <summary>
	/// Puts the window back in its pre-match state when a battle scene closes: hides the opponent,
	/// restores the start button and closes the TCP link. ServerDisconnectedProc also reaches this
	/// through the close-scene broadcast.
	/// </summary>
	void CloseScene() {
		m_opponentDataSet.SetActive(false);
		ClearOpponent();
		m_startMatchBtn.SetActive(true);
		TcpLcMgr.CloseNetwork();
	}

	/// <summary>
	/// The name label is cleared as well, so the previous opponent's name does not show during the
	/// next search.
	/// </summary>
	void ClearOpponent() {
		KKUtils.DestroyGo(m_opponentAvatar);
		KKUtils.DestroyGoList(m_opponentSlotsList);
		m_opponentNameLabel.text = string.Empty;
	}

	void CloseWindow(GameObject go) {
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_REAL_PVP);
	}

    void OpenChangeFormationWindow(GameObject go) {
        KKSingleton<KKUIDataMgr>.Instance.OpenGoGameUI(GoGameStyle.GOGAME_DEFEND, GoGameOpenStyle.GOGAMEOPEN_YES, Formationtype.FORMATION_PVP2, null);
    }

    void RuleListen(GameObject go) {
        m_rulePanel.gameObject.SetActive(true);
        m_rulePanel.Show();
    }

    void RewardListen(GameObject go) {
        KKSingleton<KKUIDataMgr>.Instance.OpenUI(OpenUIStyle.OPENUI_REALPVPREWARD);
    }

    /// <summary>
    /// Receives a formation string from the formation UI and saves it to the server as type 3 via
    /// 1502. It then parses the same string into the local real PvP team and rebuilds the player's
    /// own six slots from the updated card list.
    /// </summary>
    void UpdateSelfFormation(string formationInfo) {
        UpdateFormationCS updateFormationCS = new UpdateFormationCS();
        Formation formation = new Formation();
        formation.type = 3;
        formation.info = formationInfo;
        updateFormationCS.formations.Add(formation);
        HttpMgr.HttpCmdRequest(KKNetworkProtocol.ProtocolId.E_UPDATE_FORMATION_1502, updateFormationCS, true);
        KKTeamsData.SharedInstance().ParseFormationInfo(KKTeamsData.SharedInstance().GetRealPvpTeamInfo(), formationInfo);
        UpdateSlotsList(KKTeamsData.SharedInstance().GetRealPvpTeamCardList(), true);
    }

	/// <summary>
	/// A match is requested only while challenges remain. The search panel opens before the request
	/// so the counter starts at once.
	/// </summary>
	void DoStartMatchEvent(GameObject go) {
        if (KKRealPvpDataMgr.SharedInstance().GetInfos().remainingChallengeTimes > 0) {
			ActiveSearchPanel(true);
            HttpMgr.HttpCmdWaitingRequest(KKNetworkProtocol.ProtocolId.E_REAL_PVP_MATCH_1901, 0);
        } else {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLUNDER_NUM_NOT_ENOUGH"));
        }
	}

	/// <summary>
	/// The search panel and timer close locally as soon as cancel is pressed, without waiting for a
	/// reply.
	/// </summary>
	void DoCancelMatchEvent(GameObject go) {
		ActiveSearchPanel(false);
		HttpMgr.HttpCmdWaitingRequest(KKNetworkProtocol.ProtocolId.E_REAL_PVP_CANCEL_MATCH_1903, 0);
	}

	/// <summary>
	/// Single switch for the searching state. It resets the counter and the label to 0 and 0 when
	/// opening or closing, and swaps the start and cancel buttons.
	/// </summary>
	void ActiveSearchPanel(bool isActive) {
		m_timeCount = 0;
		m_startMatchBtn.SetActive(!isActive);
		m_cancelMatchBtn.SetActive(isActive);
		m_searchTex.transform.parent.gameObject.SetActive(isActive);
		m_matchCountDownLabel.text = string.Format(Localization.Get("MATCH_TIME_COUNT"), 0, 0);
		if (isActive) {
			// InvokeRepeating finds the method by its string name, so renaming ProcTimeCount would
			// stop the timer without a compile error. The first tick comes after 1 second, then
			// one every second.
			InvokeRepeating("ProcTimeCount", 1, 1);
		} else {
			CancelInvoke("ProcTimeCount");
		}
	}

	void ProcTimeCount() {
		m_timeCount++;
		// For example, m_timeCount 75 gives 75 / 60 = 1 and 75 % 60 = 15.
		m_matchCountDownLabel.text = string.Format(Localization.Get("MATCH_TIME_COUNT"), (m_timeCount / CST_MATCH_MAX_TIME), (m_timeCount % CST_MATCH_MAX_TIME));
	}

	/// <summary>
	/// Builds an avatar from modelName, places it under the root for its side, then fills that
	/// side's slots. Only the opponent's previous avatar is destroyed here before being replaced.
	/// </summary>
	void CreatePlayer(List<Card> cardList, bool isSelf, string modelName) {
		GameObject avatarGo = KKEntityAppearence.CreateAppearence(modelName).gameObject;
		Transform parent;
        // The sign of the Y rotation below: the player's own avatar turns -20 degrees and the
        // opponent +20.
        int flag = -1;
		if (isSelf) {
			m_selfAvatar = avatarGo;
            m_selfAvatar.AddComponent<KKUIAvatarAnimation>();
			parent = m_selfAvaterRootTrans;
		} else {
			KKUtils.DestroyGo(m_opponentAvatar);
			m_opponentAvatar = avatarGo;
			parent = m_opponentAvatarRootTrans;
            flag = 1;
        }
		avatarGo.transform.parent = parent;
		avatarGo.transform.localPosition = new Vector3(0, -132, -170);
		avatarGo.transform.localScale = new Vector3(170, 170, 170);
        avatarGo.transform.localEulerAngles = new Vector3(0, 20 * flag, 0);

		UpdateSlotsList(cardList, isSelf);
	}

	/// <summary>
	/// Makes exactly six slots per side. Cards past the sixth are ignored and missing ones become
	/// empty slots built from a null Card; for example, 4 cards fill slot_00 to slot_03 and leave
	/// slot_04 and slot_05 empty.
	/// </summary>
	void UpdateSlotsList(List<Card> cardList, bool isSelf) {
		List<GameObject> list = m_selfSlotsList;
		Transform parent = m_selfGridCS.transform;
		if (!isSelf) {
			list = m_opponentSlotsList;
			parent = m_opponentGridCS.transform;
		}
		KKUtils.DestroyGoList(list);
		for (int i = 0; i < 6; i++) {
			KKUICharacterBaseSlot slot = null;
			if(i < cardList.Count) {
				slot = KKUICharacterBaseSlot.Create(cardList[i], parent);
			} else {
				slot = KKUICharacterBaseSlot.Create((Card)null, parent);
			}
			slot.name = string.Format("slot_{0:d2}", i);
            slot.HideNameLabel(true);
            slot.SetLongPressable(false);
			list.Add(slot.gameObject);
		}
		// Both grids are repositioned whichever side was rebuilt.
		m_selfGridCS.repositionNow = true;
		m_opponentGridCS.repositionNow = true;
	}

	/// <summary>
	/// Called by Create right after the window is registered; the player's own stats come from
	/// KKRealPvpDataMgr.
	/// </summary>
	public void Show(List<Card> ourCardList) {
		CreatePlayer(ourCardList, true, KKPlayer.sharedInstance().m_avatarName);
		UpdatePlayerSelfDataInfos();
	}

	/// <summary>
	/// Shared by both sides, with isSelf choosing the labels. The icon path is built from level, so
	/// level 3 loads Texture/RealPvp/real_pvp_icon_3; if no such asset exists, the cast yields null
	/// and the texture is cleared.
	/// </summary>
	void SetDataInfos(int score, string serverName, int rank, int winTime, int level, string name, bool isSelf) {
		UILabel infoLabel = m_selfInfoLabel;
		UITexture elementTex = m_selfElementTex;
		UILabel nameLabel = m_selfNameLabel;
		if (!isSelf) {
			infoLabel = m_opponentInfoLabel;
			elementTex = m_opponentElementTex;
			nameLabel = m_opponentNameLabel;
		}
		infoLabel.text = string.Format(Localization.Get("MY_SCORE_INFOS"), serverName, score, rank, winTime);
		nameLabel.text = name;
		Texture2D tex = Resources.Load(string.Format("Texture/RealPvp/real_pvp_icon_{0}", level)) as Texture2D;
		elementTex.mainTexture = tex;
	}

	void UpdatePlayerSelfDataInfos() {
		PVPBattleSC realPvpInfo = KKRealPvpDataMgr.SharedInstance().GetInfos();
		SetDataInfos(realPvpInfo.score, KKLoginWindow.m_currSelectedServerInfo.srvName, realPvpInfo.ranking, realPvpInfo.winTimes, realPvpInfo.level, KKPlayer.sharedInstance().GetName(), true);
		m_challengeLeftLabel.text = string.Format(Localization.Get("REAL_PVP_LEFT_TIME"), realPvpInfo.remainingChallengeTimes);
	}

	/// <summary>
	/// Shows the opponent, locks the screen, waits, then enters battle. In each team it takes the
	/// first player whose id is not the local player's. The break leaves only the inner loop, so
	/// with several teams each match is drawn in turn and the last one stays on screen.
	/// </summary>
	IEnumerator ShowOpponentInfoAndStartBattle(PVPGetBattleSC instance) {
		m_opponentDataSet.SetActive(true);
		m_startMatchBtn.SetActive(false);
		m_vsEffectPreb.SetActive(true);
		// The 4.3 s lock outlasts the 4.0 s wait below and is hidden explicitly afterwards.
		KKLockScreenWindow.Create(4.3f);
		for(int i = 0; i < instance.teams.Count; i++) {
			for(int j = 0; j < instance.teams[i].players.Count; j++) {
				if(instance.teams[i].players[j].playerId != KKPlayer.sharedInstance().GetId()) {
					CreatePlayer(instance.teams[i].players[j].defCards, false, instance.teams[i].players[j].modelName);
					SetDataInfos(instance.teams[i].players[j].score, KKLoginWindow.GetSeverNameById(instance.teams[i].players[j].serverId),
						instance.teams[i].players[j].ranking, instance.teams[i].players[j].pvpWinStreak, instance.teams[i].players[j].pvpLevel, instance.teams[i].players[j].name, false);
					break;
				} 
			}
		}
        yield return new WaitForSeconds(4.0f);
        // The medal value is copied into the PvP data manager before the battle starts.
        KKRealPvpDataMgr.SharedInstance().m_medal = KKPlayer.sharedInstance().GetRealPvpMedal();
		KKLockScreenWindow.Hide();
		m_vsEffectPreb.SetActive(false);
		KKInstanceItem.GoBattle(m_currBattleInfo, false);
        KKSoundMgr.PlayBgMsc("battle_bg", true);
	}

	/// <summary>
	/// Handles HTTP replies. For 1902 with code 0, a result code of 0 opens the TCP link with the
	/// given host, port and token, and its messages then arrive in TcpLcNetworkProc. Any other
	/// result code shows a failure dialog and closes the search.
	/// </summary>
	void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx) {
	    switch(msgCntx.msgType) {
	        case KKNetworkProtocol.ProtocolId.E_REAL_PVP_MATCH_RESULT_1902: {
				if(msgCntx.code != 0) {
					ErrSC errSC = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(errSC.msg);
				} else {
					PVPMatchResultSC result = new PVPMatchResultSC();
					KKNetworkProtocol.KKProtocol.PBDeserialize<PVPMatchResultSC>(result, msgCntx.cmd);
					if(result.code == 0) {
						TcpLcMgr.LuanchTcpLC(result.host, result.port, result.token);
					} else {
						KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("MATCH_FAILED"), 
                            Localization.Get("CONFIRM"), Localization.Get("CONFIRM"), null, null, true);
						ActiveSearchPanel(false);
					}
				}
			}
			break;
		
			// The own-stats refresh runs on every successful 1911 reply, but the tip dialog
			// appears only outside settlement time and while m_isFirstEnter is still set.
			case KKNetworkProtocol.ProtocolId.E_REAL_PVP_GET_INFO_1911: {
				if(msgCntx.code != 0) {
					ErrSC errSC = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(errSC.msg);
				} else {
					UpdatePlayerSelfDataInfos();
                    if (m_isFirstEnter) {
                        PVPBattleSC p = KKRealPvpDataMgr.SharedInstance().GetInfos();
                        if (!p.isSettlementTime) {
                            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("BATTLE_TIP_0016"), Localization.Get("CONFIRM"), string.Empty, null, null, true);
                        }
                    }
				}
			}
			break;
		}
	}

	/// <summary>
	/// Handles messages from the TCP link opened after a match. 10001 is the login reply, which
	/// leads to a request for 10011, the teams info.
	/// </summary>
	void TcpLcNetworkProc(MsgNode msgCntx) {
		KKNetworkProtocol.ProtocolId proto = (KKNetworkProtocol.ProtocolId)msgCntx.msgType;
		switch(proto) {
		
			case KKNetworkProtocol.ProtocolId.E_GET_GAME_SERVER_LIST_10001: {
				PVPLoginSC instance = new PVPLoginSC();
				if(msgCntx.retCode == 0) {
					TcpLcMgr.SendCmdWaitingRequest(KKNetworkProtocol.ProtocolId.E_REAL_PVP_TEAMS_INFO_10011, 0);
				} else {
					KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("REAL_PVP_LOGIN_FAILED"), 
                        Localization.Get("CONFIRM"), Localization.Get("CONFIRM"), null, null, true);
					TcpLcMgr.CloseNetwork();
					ActiveSearchPanel(false);
				}
			}
			break;
		
			case KKNetworkProtocol.ProtocolId.E_REAL_PVP_ACTION_REQ_10013: {
				if(msgCntx.retCode != 0) {
					ErrSC errSC = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.msg);
					Debug.LogError("E_REAL_PVP_ACTION_REQ_10013, errSC.msg=" + errSC.msg);
					KKPopupWindow.ShowPopupWindow(errSC.msg);			
				}
			}
			break;
			
			// On error, this break leaves the switch early so the battle data is not deserialized.
			case KKNetworkProtocol.ProtocolId.E_REAL_PVP_TEAMS_INFO_10011 : {
				if(msgCntx.retCode != 0) {
					ErrSC errSC = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.msg);
					KKPopupWindow.ShowPopupWindow(errSC.msg);
					ActiveSearchPanel(false);
					break;
				}
				PVPGetBattleSC instance = new PVPGetBattleSC();
				KKNetworkProtocol.KKProtocol.PBDeserialize<PVPGetBattleSC>(instance, msgCntx.msg);
				// The search closes before the coroutine starts so the counter stops during the VS
				// display.
				ActiveSearchPanel(false);
				m_currBattleInfo = instance;
				StartCoroutine(ShowOpponentInfoAndStartBattle(instance));
			}
			break;
		
			case KKNetworkProtocol.ProtocolId.E_REAL_PVP_BATTLE_END_10021 : {
				
			}
			break;
			
			// The dialog's confirm callback, ServerDisconnectedProc, resets the search and closes
			// the scene.
			case KKNetworkProtocol.ProtocolId.E_TCL_LC_ERROR_444444 : {
				KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("SERVER_DISCONNECTED"), 
				 Localization.Get("CONFIRM"), Localization.Get("CONFIRM"),
				ServerDisconnectedProc);
			}
			break;
		}
	}

	/// <summary>
	/// Broadcasting the close-scene event runs CloseScene on this window, which removes the
	/// opponent and closes the TCP link.
	/// </summary>
	void ServerDisconnectedProc() {
		ActiveSearchPanel(false);
		Messenger.Broadcast(KKMacro.CST_BATTLE_CLOSE_SCENE);
	}
	

	/// <summary>
	/// Uses the stored real PvP team card list for the player's own side.
	/// </summary>
	public static GameObject Create() {
		return Create(KKTeamsData.SharedInstance().GetRealPvpTeamCardList());
	}	

	/// <summary>
	/// Loads the window prefab from Resources, registers it under the real PvP window id, and calls
	/// Show with the given cards.
	/// </summary>
	public static GameObject Create(List<Card> ourCardList) {
		GameObject go = Instantiate(Resources.Load("UIWindows/RealPvpWindow")) as GameObject;
		if(!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_REAL_PVP, go)) {
			Destroy(go);
		}
		KKRealPvpWindow window = go.GetComponent<KKRealPvpWindow>();
        window.Show(ourCardList);
		return go;
	}
}
