/*
 * Shows the player's heroes as a grid of slots that can be filtered by attribute type and
 * re-sorted, and it edits the team formations before a battle. Clicking close or start battle
 * first asks KKTeamsData to send any pending formation update. If a request goes out, the action
 * waits for the formation reply in NetworkProc, and the m_isClosed and m_isGoToBattle flags carry
 * the pending action across that wait. The static Create overloads instantiate the prefab and
 * register it with the window manager, and a call with instance info then configures PVE or PVP
 * mode. The static m_self lets outside code find or un-grey hero slots while a window exists.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;
using LocalDataProto;

// 队伍窗口
public class KKTeamsWindow : KKUIWindow {
	public GameObject m_closeBtn;
	public UIGrid m_heroesGrid;
	public GameObject m_pveTeamToggle;
	public GameObject m_pvpTeamToggle;
	public GameObject m_defenceTeamToggle;
	public GameObject m_pveTeamsPanel;
	public GameObject m_pvpTeamsPanel;
	public GameObject m_defenceTeamsPanel;
	public GameObject m_startBattleBtn;
	public UIGrid m_slotBarGrid;
	public GameObject m_slotBarGO;
	public UIPopupList m_sortPopupList;
	public GameObject m_sortMethodBtn;
	public Transform m_sortBtnListParent;
	public UIToggle m_typeAllToggle;
	public UIToggle m_typePhysicalToggle;
	public UIToggle m_typeMagicalToggle;
	public UIToggle m_typeDefenceToggle;
	public UIToggle m_typeSpecialToggle;	// 特殊 控制
	public UIToggle m_usePveFormationToggle;	// 使用pve阵容
	private bool m_isClosed;	// 是否点击的关闭
	private bool m_isGoToBattle; 		// 是否点击开始战斗，解决更新阵型还没收到，玩家没有开始战斗的问题，因为协议是自动发的

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the static FindHeroById and UnMarkAllHero return null
	/// or do nothing while it is null.
	/// </summary>
	private static KKTeamsWindow m_self;

	/// <summary>
	/// Set only by StartWithInstance; StartBattleReq and the battle replies in NetworkProc read it,
	/// so starting a battle needs a window created with instance info.
	/// </summary>
	private KKInstanceItem.Info m_currSelectedInstance;
	private KKUICharacterSortBtnList 	m_sorBtnListCS;

	// 滚动条的起始设定
	private UIPanel 					m_slotListPanelCS;
	/// <summary>
	/// Captured in Awake before any filtering, so FilterByType can put the scroll view back at its
	/// starting position.
	/// </summary>
	private Vector3 					m_slotListPanelPos;
	private Vector2 					m_slotListPanelClipOffset;
	private Vector4						m_slotListPanelClipRange;

    private KKUIHeroTeamsPanel m_teamSlotPanel;

    /// <summary>
    /// One entry per displayed card; the sort calls reorder it in place, and SortByOnTeam renames
    /// the slots from its order.
    /// </summary>
    private List<KKUICharacterBaseSlot>	m_characterSlotList 	= new List<KKUICharacterBaseSlot>();
	/// <summary>
	/// One background bar per row of four slots, created in CreateCharacterList and shown or hidden
	/// by FilterByType.
	/// </summary>
	private List<GameObject> 			m_slotsBarGoList 		= new List<GameObject>();

	void Awake() {
		UIEventListener.Get(m_closeBtn).onClick = CloseWindow;
		UIEventListener.Get(m_startBattleBtn).onClick = StartBattleBtnEvent;
		UIEventListener.Get(m_sortMethodBtn).onClick = SortBtnsOnFold;
		EventDelegate.Add(m_typeAllToggle.onChange, TypeAllOnToggle);
		EventDelegate.Add(m_typePhysicalToggle.onChange, TypePhysicalOnToggle);
		EventDelegate.Add(m_typeMagicalToggle.onChange, TypeMagicalOnToggle);
		EventDelegate.Add(m_typeDefenceToggle.onChange, TypeDefenceOnToggle);
		EventDelegate.Add(m_typeSpecialToggle.onChange, TypeSpecialOnToggle);
		EventDelegate.Add(m_usePveFormationToggle.onChange, UsePveFormationOnToggle);

		// The sort-button list receives three callbacks, in the order quality, level, star.
		m_sorBtnListCS = KKUICharacterSortBtnList.Create(m_sortBtnListParent, new Vector3(143, -110, 0), SortByQuality, SortByLv, SortByStar); 
		// Slots must exist before SortByQuality runs, because the initial sort works on
		// m_characterSlotList.
		CreateCharacterList();
		SortByQuality();

		m_self = this;
		// The scroll panel is the grid's parent, and its starting position, clip offset and clip
		// region are saved here.
		m_slotListPanelCS = m_heroesGrid.transform.parent.GetComponent<UIPanel>();
		m_slotListPanelPos = m_slotListPanelCS.transform.localPosition;
		m_slotListPanelClipOffset = m_slotListPanelCS.clipOffset;
		m_slotListPanelClipRange = m_slotListPanelCS.baseClipRegion;

        m_teamSlotPanel = GetComponentInChildren<KKUIHeroTeamsPanel>();

        // Restores the stored choice of using the PVE formation for this team.
        m_usePveFormationToggle.value = KKTeamsData.SharedInstance().m_isUsePveFormation;
    }

	/// <summary>
	/// Both flags reset each time the window is shown, and the network listener is registered only
	/// while enabled, so replies that arrive while the window is hidden are not handled here.
	/// </summary>
	void OnEnable() {
		m_isClosed 		= false;
		m_isGoToBattle 	= false;
		Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }
	
	void OnDisable() {
		Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}

	void OnDestroy() {
		m_self = null;
	}

	// 阵容是否使用pve防守阵容
	private void UsePveFormationOnToggle() {
		// UIToggle.current is the toggle that fired this onChange. Switching the option off only
		// stores the flag. Switching it on copies the PVE formation into the PVP cache and
		// refreshes the PVP slots. A popup appears only when the combat power of the currently
		// selected team type differs before and after the copy.
		bool isUsePveFormation = UIToggle.current.value;
		if(enabled) {
            KKTeamsData.SharedInstance().m_isUsePveFormation = isUsePveFormation;
			if(isUsePveFormation) {
                KKTeamsData.TeamType type = KKTeamsData.m_currSelectedTeamType;
                int power = KKTeamsData.SharedInstance().GetTeamsCombatPower(type);
				KKTeamsData.SharedInstance().UpdatePvpCacheDataByPve();
                m_teamSlotPanel.UpdatePvpTeamSlots();                
				int newPower = KKTeamsData.SharedInstance().GetTeamsCombatPower(type);
				if(newPower != power) {
					KKCombatPowerUpdateWindow.Create(power, newPower);
				}
			}
		}
	}

	private void TypeAllOnToggle() {
		bool isSelect = UIToggle.current.value;
		// Only the toggle becoming selected triggers a filter, so the deselect event from the
		// previously chosen toggle is ignored.
		if(enabled && isSelect) {
			// E_MAX acts as the "all types" value in FilterByType.
			FilterByType(KKCharacterDataMgr.AttrType.E_MAX);
		}
	}

	private void TypePhysicalOnToggle() {
		bool isSelect = UIToggle.current.value;
		if(enabled && isSelect) {
			FilterByType(KKCharacterDataMgr.AttrType.E_TYPE_PHYSICAL_ATK);
		}
	}

	private void TypeMagicalOnToggle() {
		bool isSelect = UIToggle.current.value;
		if(enabled && isSelect) {
			FilterByType(KKCharacterDataMgr.AttrType.E_TYPE_MAGICAL_ATK);
		}
	}

	private void TypeDefenceOnToggle() {
		bool isSelect = UIToggle.current.value;
		if(enabled && isSelect) {
			FilterByType(KKCharacterDataMgr.AttrType.E_TYPE_DEFENCE);
		}
	}
	private void TypeSpecialOnToggle() {
		bool isSelect = UIToggle.current.value;
		if(enabled && isSelect) {
			FilterByType(KKCharacterDataMgr.AttrType.E_TYPE_SPECIAL);
		}
	}
	/// <summary>
	/// Shows only slots whose attribute type matches, or every slot for E_MAX. The number of
	/// background rows is ceil(count / 4), raised to a minimum of 4. For example, 10 matching
	/// heroes give 10/4 = 2, the remainder of 2 adds a row to make 3, and the minimum lifts it to 4
	/// bars; the rest are hidden. The scroll panel is then reset to its Awake values, so the list
	/// starts from the top.
	/// </summary>
	private void FilterByType(KKCharacterDataMgr.AttrType type) {
		int cnt = 0;
		for(int i = 0; i < m_characterSlotList.Count; ++i) {
			if(type == KKCharacterDataMgr.AttrType.E_MAX || m_characterSlotList[i].GetAttrType() == (int)type) {
				m_characterSlotList[i].gameObject.SetActive(true);
				cnt++;
			} else {
				m_characterSlotList[i].gameObject.SetActive(false);
			}
		}
		// The grid relayout is deferred to the grid's next update rather than done immediately.
		m_heroesGrid.repositionNow = true;
		int showRowNum = cnt / 4;
		if(cnt % 4 != 0) {
			showRowNum++;
		}
		if(showRowNum < 4) {
			showRowNum = 4;
		}

		for(int i = 0; i < m_slotsBarGoList.Count; ++i) {
			if(i < showRowNum) {
				m_slotsBarGoList[i].SetActive(true);
			} else {
				m_slotsBarGoList[i].SetActive(false);
			}
		}
		m_slotListPanelCS.transform.localPosition = m_slotListPanelPos;
		m_slotListPanelCS.clipOffset = m_slotListPanelClipOffset;
		m_slotListPanelCS.baseClipRegion = m_slotListPanelClipRange;
	}

	private void SortBtnsOnFold(GameObject go) {
		m_sorBtnListCS.OnFoldEvent();
	}

	// name要排序，先把在阵容里的弹出来，剩下的把阵容里得排除掉
	private void SortByOnTeam() {
		// 复制当前的队伍
		List<KKUICharacterBaseSlot> onTeam = new List<KKUICharacterBaseSlot>();
		// Slots in the current formation are named first, keeping their relative order in the
		// sorted list, and the rest follow. For example, a list [A,B,C,D] with C and D in the
		// formation gives C=slot000, D=slot001, A=slot002, B=slot003.
		for(int i = 0; i < m_characterSlotList.Count; ++i) {
			if(KKTeamsData.SharedInstance().IsInCurrSelectedFormation(m_characterSlotList[i].GetItemSerId())){
				onTeam.Add(m_characterSlotList[i]);
			}
		}
		for(int i = 0; i < onTeam.Count; ++i) {
			onTeam[i].name = string.Format("slot{0:d3}", i);
		}
		// Numbering for non-team slots continues after the last team index, so the names never
		// collide.
		int otherStart = onTeam.Count;
		for(int i = 0; i < m_characterSlotList.Count; ++i) {
			bool isOnTeam = false;
			// Linear membership check against the team list, which runs for every slot.
			for(int k = 0; k < onTeam.Count; ++k) {
				if(onTeam[k] == m_characterSlotList[i]) {
					isOnTeam = true;
					break;
				}
			}
			if(!isOnTeam) {
				m_characterSlotList[i].name = string.Format("slot{0:d3}", otherStart++);
			}
		}
	}

	/// <summary>
	/// Each sort reorders the list through the data manager, renames the slots so team members come
	/// first, and then requests a grid relayout. Awake also uses this one to set the initial order.
	/// </summary>
	private void SortByQuality() {
		KKCharacterDataMgr.SortSlotByQuality(m_characterSlotList);
		SortByOnTeam();
		m_heroesGrid.repositionNow = true;
	}

	private void SortByStar() {
		KKCharacterDataMgr.SortSlotByStarLv(m_characterSlotList);
		SortByOnTeam();
		m_heroesGrid.repositionNow = true;
	}

	private void SortByLv() {
		KKCharacterDataMgr.SortSlotByLv(m_characterSlotList);
		SortByOnTeam();
		m_heroesGrid.repositionNow = true;
	}



	/// <summary>
	/// Builds one storage slot per card, skipping cards that KKCharacterDataMgr.IsImprMat flags.
	/// Each slot holds the server card plus the local character looked up by cardId, and its name
	/// and m_slotIndex come from the card's index in the full list.
	/// </summary>
	private void CreateCharacterList() {
		List<Card> cardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
		for(int i = 0; i < cardList.Count; ++i) {
           if (KKCharacterDataMgr. IsImprMat(cardList[i]))
            {
                continue;
            }
            GameObject iconGo = Instantiate(Resources.Load("Characters/UICharacterStorageSlot")) as GameObject;
			iconGo.name = string.Format("slot{0:D3}", i);
			iconGo.transform.parent 		= m_heroesGrid.gameObject.transform;
			iconGo.transform.localScale 	= Vector3.one;
			iconGo.transform.localPosition 	= Vector3.zero;
			KKUICharacterStorageSlot stealthyink = iconGo.GetComponent<KKUICharacterStorageSlot>();
			KKUICharacterBaseItem storeItem 		= new KKUICharacterBaseItem();
			storeItem.m_pbCharacter 		= cardList[i];
			storeItem.m_localCharacter 		= KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardList[i].cardId);
			stealthyink.m_itemData 			= storeItem;
			stealthyink.m_slotIndex			= i;
			stealthyink.CreateIconSet();
			m_heroesGrid.AddChild(iconGo.transform);
			m_heroesGrid.repositionNow = true;
			m_characterSlotList.Add(stealthyink);
		}
		// 剩余格子
		int bgNum = cardList.Count / 4;
		if(cardList.Count % 4 != 0) {
			bgNum++;
		}
		if(bgNum < 4) {
			bgNum = 4;
		}
		for(int k = 0; k < bgNum; ++k) {
			GameObject slotNullBg = (GameObject)Instantiate(m_slotBarGO);
			slotNullBg.transform.parent 		= m_slotBarGrid.transform;
			slotNullBg.transform.localPosition 	= Vector3.zero;
			slotNullBg.transform.localScale 	= Vector3.one;
			slotNullBg.SetActive(true);
			slotNullBg.name = string.Format("bar{0:D3}", k);
			// Even-numbered bars get a white sprite colour, so the rows alternate.
			if(k % 2 == 0) {
				UISprite bgSprite = slotNullBg.GetComponent<UISprite>();
				bgSprite.color = Color.white;
			}
			m_slotsBarGoList.Add(slotNullBg);
		}
		m_slotBarGrid.repositionNow = true;
	}

	// 关闭
	private void CloseWindow(GameObject go) {
		// If a formation update was sent, the window stays open until NetworkProc sees a
		// successful 1502 reply with m_isClosed set; otherwise it closes immediately.
		m_isClosed = true;
		if(KKTeamsData.SharedInstance().CheckAndSendUpdateFormationReq()) {
		}else {
			KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_TEAMS);
		}
	}

	// 开始战斗
	private void StartBattleBtnEvent(GameObject go) {
		// Same deferral as closing: the battle request is sent now only if no formation update had
		// to go out first; otherwise NetworkProc sends it after the update succeeds.
		m_isGoToBattle = true;
		// 先更新阵容
		bool isSend = KKTeamsData.SharedInstance().CheckAndSendUpdateFormationReq();
		if(!isSend) {
			StartBattleReq();
		}
	}

    /// <summary>
    /// Hides the team-type toggles and shows the start button. Normal, dragon corridor and star
    /// palace instances select the PVE team; every other type shows the PVP panel. The static
    /// m_currSelectedTeamType set here is what UsePveFormationOnToggle reads.
    /// </summary>
    public void StartWithInstance(KKInstanceItem.Info instanceInfo) {
        m_currSelectedInstance = instanceInfo;
        m_pveTeamToggle.SetActive(false);
        m_pvpTeamToggle.SetActive(false);
        m_defenceTeamToggle.SetActive(false);
        m_startBattleBtn.SetActive(true);
        if(instanceInfo.m_type == KKInstanceType.E_NORMAL || instanceInfo.m_type == KKInstanceType.E_TYPE_DRAGON_CORRIDOR || instanceInfo.m_type == KKInstanceType.E_STAR_PALACE)
        {
		    m_pvpTeamsPanel.SetActive(false);
		    m_defenceTeamsPanel.SetActive(false);
		    KKTeamsData.m_currSelectedTeamType = KKTeamsData.TeamType.E_TYPE_PVE;
	    } else {
		    m_pvpTeamsPanel.SetActive(true);
		    m_defenceTeamsPanel.SetActive(false);
		    m_pveTeamsPanel.SetActive(false);
		    KKTeamsData.m_currSelectedTeamType = KKTeamsData.TeamType.E_TYPE_PVP;
        }
    }

    /// <summary>
    /// Linear search by server id; the cast relies on CreateCharacterList having filled the list
    /// with storage slots.
    /// </summary>
    private KKUICharacterStorageSlot _FindHeroById(long serId) {
		for(int i = 0; i < m_characterSlotList.Count; ++i) {
			if(serId == m_characterSlotList[i].GetItemSerId()) {
				return (KKUICharacterStorageSlot)m_characterSlotList[i];
			}
		}
		return null;
	}

	public static KKUICharacterStorageSlot FindHeroById(long serId) {
		if(m_self != null) {
			return m_self._FindHeroById(serId);
		}
		return null;
	}

	/// <summary>
	/// Removes the grey marking from every hero slot.
	/// </summary>
	private void _UnMarkAllHero() {
		for(int i = 0; i < m_characterSlotList.Count; ++i) {
			m_characterSlotList[i].GreyIconSet(false);
		}
	}

	public static void UnMarkAllHero() {
		if(m_self != null) {
			m_self._UnMarkAllHero();
		}
	}

	// 开始战斗请求
	private void StartBattleReq() {
		// PVE-type instances need a hero in the PVE team and enough AP. Arena, plunder and
		// fight-back need a hero in the PVP team. Every reply is handled in NetworkProc.
		if(m_currSelectedInstance.m_type == KKInstanceType.E_NORMAL || 
            m_currSelectedInstance.m_type == KKInstanceType.E_TYPE_DRAGON_CORRIDOR || 
            m_currSelectedInstance.m_type == KKInstanceType.E_STAR_PALACE)
        {
            // 检查阵容是否有英雄
		    if(KKTeamsData.SharedInstance().IsPveTeamsHeroExist() == false) {
			    KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_ERROR_NO_HERO"));
			    return;
		    }
            // 检查体力值是否足够，不够则直接弹出buy ap界面
            if(m_currSelectedInstance.m_localLevelInfo.m_apCost <= KKPlayer.sharedInstance().GetAp()) {
                protocol.StartLevelCS req = new protocol.StartLevelCS();
                req.levelId = m_currSelectedInstance.m_id;
                req.difficultyLevel = KKInstanceDataMgr.SharedInstance().m_currDifficulty;
                HttpMgr.HttpCmdRequest<StartLevelCS>(KKNetworkProtocol.ProtocolId.E_START_BATTLE_1202, req, true);
            } else {
                Messenger.Broadcast(KKMacro.CST_SHOW_BUY_AP_WINDOW);
            }
        } else if(m_currSelectedInstance.m_type == KKInstanceType.E_PVP) {
		    // 检查阵容是否有英雄
		    if(KKTeamsData.SharedInstance().IsPvpTeamsHeroExist() == false) {
				KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_ERROR_NO_HERO"));
			    return;
		    }
		    // 目标id
		    protocol.StartChallengeCS req = new protocol.StartChallengeCS();
		    req.targetId = m_currSelectedInstance.m_targetId;
		    HttpMgr.HttpCmdWaitingRequest<protocol.StartChallengeCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1603, req);
        } else if(m_currSelectedInstance.m_type == KKInstanceType.E_PLUNDER) {
		    // 检查阵容是否有英雄
		    if(KKTeamsData.SharedInstance().IsPvpTeamsHeroExist() == false) {
				KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_ERROR_NO_HERO"));
			    return;
		    }
            protocol.StartPlunderCS req = new protocol.StartPlunderCS();
            req.targetId = m_currSelectedInstance.m_targetId;
            HttpMgr.HttpCmdWaitingRequest<protocol.StartPlunderCS>(KKNetworkProtocol.ProtocolId.E_START_PLUNDER_MSG_1623, req);
	    } else if(m_currSelectedInstance.m_type == KKInstanceType.E_PLUNDER_FIGHT_BACK) {
		    // 检查阵容是否有英雄
		    if(KKTeamsData.SharedInstance().IsPvpTeamsHeroExist() == false) {
				KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_ERROR_NO_HERO"));
			    return;
		    }
            HttpMgr.HttpCmdWaitingRequest<int>(KKNetworkProtocol.ProtocolId.E_PLUNDER_FIGHT_BACK_START_1632, 0);
	    } else {
		    // Unknown instance types send nothing, so m_isGoToBattle stays set until the next
		    // OnEnable.
		    Debug.LogError("Wrong instance type");
		    return;
		}
	}

	// 联网过程
	private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx) {
		// On a formation reply, failure shows the error and clears both pending flags, so the next
		// click starts over. On success, a pending close wins over a pending battle. On a
		// battle-start reply, failure clears only the battle flag; success enters the battle and
		// records the level start.
		switch(msgCntx.msgType) {
			// 更新阵型回复
			case KKNetworkProtocol.ProtocolId.E_UPDATE_FORMATION_1502:
				if(msgCntx.code != 0) {	// 更新阵型失败
					ErrSC error = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(error.msg);
					m_isClosed = false;
					m_isGoToBattle = false;
				} else {
					if(m_isClosed) {
						KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_TEAMS);
					} else if(m_isGoToBattle) {
						StartBattleReq();
					}
				}
				break;
			// 开始战斗回复
			case KKNetworkProtocol.ProtocolId.E_START_BATTLE_1202:
			case KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1603:
			case KKNetworkProtocol.ProtocolId.E_START_PLUNDER_MSG_1623:
			case KKNetworkProtocol.ProtocolId.E_PLUNDER_FIGHT_BACK_START_1632:
				if(msgCntx.code != 0) {	// 开始战斗失败
					ErrSC error = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(error.msg);
					m_isGoToBattle = false;
				} else {
					KKInstanceItem.GoBattle(m_currSelectedInstance);
                    KKStatisticsSdk.LevelStart(m_currSelectedInstance.m_id);
				}
				break;
			default:
				break;
		}
	}

	// 开始创建界面
	public static void Create() {
		// With no instance info, StartWithInstance is never called, so the window only edits teams
		// and m_currSelectedInstance stays null.
		Create(null);
	}

	public static void Create(KKInstanceItem.Info instanceInfo) {
	    // The prefab is instantiated first and then handed to the window manager, which may refuse
	    // it; a refused object is destroyed.
	    GameObject targetCom = Instantiate(Resources.Load("UIWindows/TeamsWindow")) as GameObject;
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_TEAMS, targetCom))
        {
            GameObject.Destroy(targetCom);
        }
        if (instanceInfo != null) {
			KKTeamsWindow teamsWindow = targetCom.GetComponent<KKTeamsWindow>();
			teamsWindow.StartWithInstance(instanceInfo);
		}	    
	}

	// $普通副本
	public static void Create(Formation formation, List<Card> cardList, int chapterId, KKInstanceType type, int targetId) {
		// Builds instance info from the caller's parameters. The map name is the chapter's
		// m_battleMap with "_01" appended, and "map_01_01" is used when the chapter is not found.
		// The result then goes through Create(instanceInfo).
		KKInstanceItem.Info NormalItem = new KKInstanceItem.Info();
		NormalItem.m_type 		= type;
		NormalItem.m_targetId 	= targetId;
		NormalItem.m_formation 	= formation;
		NormalItem.m_enemyList 	= cardList;
		KKLocalChapterInfo localChapter = KKInstanceDataMgr.SharedInstance().GetChapterInfo(chapterId);
		if(localChapter != null) {
			NormalItem.m_mapIdNameList.Add(string.Format("{0}_01", localChapter.m_battleMap));
		} else {
			NormalItem.m_mapIdNameList.Add("map_01_01");
		}
		Create(NormalItem);
	}
}
