/*
 * A per-level detail panel that shows a level's description, AP cost, enemies with repeated models
 * removed, filtered drop items and the player's PVE formation, and lets the player start a battle
 * or a sweep. Awake builds the five team slots, wires the buttons and sends a sweep-info request;
 * Show fills in the level data. While the panel is enabled, NetworkProc handles replies to the
 * sweep-info and sweep-start requests. The battle and sweep buttons check team, AP, remaining
 * sweep count, VIP level, cooldown and star-sweep mode before they send a request or open a
 * prompt. A sweep-info reply starts a one-second countdown, and a sweep-start reply opens the
 * sweep result view.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using KKNetworkProtocol;

public class KKInstanceDescPanel : MonoBehaviour
{
	public GameObject m_closeBtn;
	public GameObject m_sweepingBtn;
	public GameObject m_sweepDescBtn;
	public GameObject m_battleBtn;
	public UILabel m_descLabel;
	public UILabel m_instanceName;
	public UILabel m_consumeApLabel;
    public UILabel m_sweepNumLabel;
    public UILabel m_sweepCDTimeLabel;
    public GameObject m_sweepTimeGB;
    public GameObject m_sweepPannelNode;
    public GameObject m_sweepingTenBtn;
    public GameObject m_sweepRuleBtn;
    public GameObject m_sweepCloseRuleBtn;
    public GameObject m_sweepRulePannel;
    /// <summary>
    /// Holds the last successful sweep-start reply, stored after the sweep view has been opened
    /// with it.
    /// </summary>
    public protocol.StartWipeSC m_startWipe; 

	/// <summary>
	/// Set by Show; GoBattle and GoBattleListen read its AP cost and id, so Show must run before
	/// the battle button is used.
	/// </summary>
	private KKInstanceItem.Info m_currInstanceInfo;

	/// <summary>
	/// Five display-only slots, created in Awake with slot number i stored at index i - 1.
	/// </summary>
	private KKUICharacterTeamSlot[] m_teamSlots = new KKUICharacterTeamSlot[5];

	private List<GameObject> m_enemySlotList = new List<GameObject>();
    private List<GameObject> m_droppingSlotList = new List<GameObject>();

	public UIGrid m_enemiesGrid;
	public UIGrid m_droppingGrid;
	public GameObject m_teamSlotsRoot;
	public UILabel m_combatPowerLabel;

    /// <summary>
    /// Remaining sweep cooldown in seconds, taken from the server and decremented once per
    /// SweepCDTime tick.
    /// </summary>
    private int m_sweepTime;
    /// <summary>
    /// Sweeps left, computed as the RefreshNum value for the player's VIP privilege minus
    /// m_vipUseNum.
    /// </summary>
    private int m_sweepNum;
    /// <summary>
    /// Records the count n of the most recent sweep request.
    /// </summary>
    private int m_sweepCount;
    public int m_lastAccountLv;
    /// <summary>
    /// Sweeps already used, from the server's wipeTimes; it stays 0 until the first sweep-info
    /// reply arrives.
    /// </summary>
    private int m_vipUseNum;
    /// <summary>
    /// False while a cooldown is running; the sweep buttons only send requests while it is true.
    /// </summary>
    private bool m_isSweep = true;
    private KKInstanceDescWindow m_descWindowCS;

    public List<GameObject> m_sweepRewardList = new List<GameObject>();
    public List<GameObject> m_sweepResultList = new List<GameObject>();
    public List<GameObject> m_sweepResultList_ = new List<GameObject>(); 

    public GameObject m_starSweepInfo;
    public UILabel m_starFreeTimesLabel;
    public UILabel m_starPayTimesLabel;
    public GameObject m_starNeedSweepBtn;
    /// <summary>
    /// Count sent by SweepStar; ShowStarSweepBtn sets it to the free count in FREE mode or the pay
    /// count in PAY mode.
    /// </summary>
    private int m_sweepStarTimes;
    public enum SweepStarType
    {
        FREE,
        PAY
    }
    private SweepStarType m_sweepStarType;
    private int m_starFreeTimes;
    private int m_starPayTimes;

    public GameObject m_sweepPveInfo;

	/// <summary>
	/// Points at the live panel from Awake until OnDestroy, so GetInstance returns null once the
	/// panel is destroyed.
	/// </summary>
	public static KKInstanceDescPanel m_self;

	public static KKInstanceDescPanel GetInstance ()
	{
		return m_self;
	}

	void Awake ()
	{
		m_self = this;
		UIEventListener.Get(m_battleBtn).onClick = GoBattle;
		UIEventListener.Get(m_sweepingBtn).onClick = SweepListen;
        UIEventListener.Get(m_sweepingTenBtn).onClick = SweepingTenListen;
        UIEventListener.Get(m_sweepRuleBtn).onClick = OpenSweepRuleListen;
        UIEventListener.Get(m_sweepCloseRuleBtn).onClick = CloseSweepRuleListen;
        UIEventListener.Get(m_starNeedSweepBtn).onClick = SweepStarListen;

		// Looks up the window from the root of this object's hierarchy; GoBattle uses it to open
		// the formation panel when no PVE hero is set.
		m_descWindowCS = transform.root.GetComponentInChildren<KKInstanceDescWindow> ();

        // Sends the sweep-info request. The reply is handled only by NetworkProc, which is
        // subscribed in OnEnable and unsubscribed in OnDisable.
        ReceiveSweep();
		CreateSlots ();
        m_sweepNumLabel.text = "0";
		m_consumeApLabel.text = "0";
        m_lastAccountLv = KKPlayer.sharedInstance().GetLv();
	}

    void OnDestroy()
    {
        m_self = null;
    }

    void OnEnable()
    {
        ShowFormation();
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        m_enemiesGrid.repositionNow = true;
        m_droppingGrid.repositionNow = true;
        // Recomputes the remaining count each time the panel is shown, because the VIP level may
        // have changed; before any server reply m_vipUseNum is 0.
        m_sweepNum = KKVipLocalDataMgr.GetInstance().RefreshNum(KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv()), 10) - m_vipUseNum;
        m_sweepNumLabel.text = m_sweepNum.ToString();
    }

    void OnDisable()
    {
        // Removing the handler here stops replies from reaching a hidden panel; OnEnable adds it
        // again.
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

	/// <summary>
	/// Loads and places the five formation slots, which only display heroes. Slots 1 to 3 form a
	/// column at x = 38 spaced 130 apart, and slots 4 and 5 sit at x = -117, at y = 75 and y = -75.
	/// </summary>
	private void CreateSlots ()
	{
		for (int i = 1; i <= 5; i ++)
		{
			GameObject slot = Instantiate (Resources.Load ("Characters/UICharacterTeamSlot")) as GameObject;
			slot.transform.parent = m_teamSlotsRoot.transform;
			slot.transform.localScale = Vector3.one;
			KKUICharacterTeamSlot script = slot.GetComponent <KKUICharacterTeamSlot> ();
			script.m_slotIndex = i;
			script.m_eSlotType = KKUICharacterBaseSlot.SlotType.E_TYPE_TEAM;
			script.SetLongPressable (false);
			script.m_isShowOnly = true;
			switch (i)
			{
			case 1:
				slot.transform.localPosition = new Vector3(38f, 130f, 0f);
				break;
			case 2:
				slot.transform.localPosition = new Vector3(38f, 0f, 0f);
				break;
			case 3:
				slot.transform.localPosition = new Vector3(38f, -130f, 0f);
				break;
			case 4:
				slot.transform.localPosition = new Vector3(-117f, 75f, 0f);
				break;
			case 5:
				slot.transform.localPosition = new Vector3(-117f, -75f, 0f);
				break;
			default:
				break;
			}
			m_teamSlots[i - 1] = script;
		}
	}

	private void ClosePanel (GameObject go)
	{
	}
	/// <summary>
	/// Gets the star sweep info. 
	/// </summary>
	/// <param name="freeTimes">Free times.</param>
	/// <param name="payTimes">Pay times.</param>
	public void GetStarSweepInfo(int freeTimes, int payTimes)
	{
        // Only stores and displays the counts; ShowStarSweepBtn reads them later to choose a mode.
        m_starFreeTimes = freeTimes;
        m_starPayTimes = payTimes;

		m_starFreeTimesLabel.text = m_starFreeTimes.ToString();
		m_starPayTimesLabel.text = m_starPayTimes.ToString();
	}

	/// <summary>
	/// Free times take precedence: with 2 free and 5 pay, the button shows 2 and the mode becomes
	/// FREE. With 0 free and 5 pay, the mode becomes PAY with 5. When both counts are 0, the star
	/// button and the normal sweep button are greyed out. The mode is left unchanged in that case.
	/// </summary>
	public void ShowStarSweepBtn()
	{
		if (m_starSweepInfo.active)
		{
			if (m_starFreeTimes > 0)
			{
                m_sweepStarTimes = m_starFreeTimes;
				m_starNeedSweepBtn.GetComponentInChildren<UILabel>().text = string.Format(Localization.Get("SWEEP_STAR_TIMES"), m_starFreeTimes);
				m_starNeedSweepBtn.SetActive(true);
				m_sweepStarType = SweepStarType.FREE;
			}
			else if (m_starPayTimes > 0 && m_starFreeTimes == 0)
			{
				m_sweepStarTimes = m_starPayTimes;
				m_starNeedSweepBtn.GetComponentInChildren<UILabel>().text = string.Format(Localization.Get("SWEEP_STAR_TIMES"), m_starPayTimes);
				m_starNeedSweepBtn.SetActive(true);
				m_sweepStarType = SweepStarType.PAY;
			}
			else if (m_starFreeTimes == 0 && m_starPayTimes == 0)
			{
				m_starNeedSweepBtn.GetComponentInChildren<UILabel>().text = string.Format(Localization.Get("CANNT_SWEEP"));
				m_starNeedSweepBtn.GetComponentInChildren<UILabel>().color = new Color(0.9f, 0.9f, 0.9f);
				m_starNeedSweepBtn.GetComponentInChildren<UISprite>().SetGray();
				m_sweepingBtn.GetComponentInChildren<UISprite>().SetGray();
				m_sweepingBtn.GetComponentInChildren<UILabel>().color = new Color(0.9f, 0.9f, 0.9f);
				m_starNeedSweepBtn.SetActive(true);
			}
		}
		else
		{
			m_starNeedSweepBtn.SetActive(false);
		}
	}

	/// <summary>
	/// Reads PVE hero ids by slot key 1 to 5; the dictionary indexer throws if any of those keys is
	/// missing. An id of 0 marks an empty slot, which is cleared.
	/// </summary>
	void ShowFormation()
	{
		Dictionary<int, long> heroList = KKTeamsData.SharedInstance().GetPveTeamInfo().m_heroList;
		for (int i = 0; i < m_teamSlots.Length; i ++)
		{
			long id = heroList[i + 1];
			if (id != 0)
			{
				KKUICharacterBaseItem item = new KKUICharacterBaseItem();
				protocol.Card pbCharacter = KKCharacterDataMgr.SharedInstance().GetPbCharacter(id);
				item.m_pbCharacter = pbCharacter;
				item.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(pbCharacter.cardId);
				m_teamSlots[i].m_itemData = item;
				m_teamSlots[i].CreateIconSet();
			}
			else
			{
				m_teamSlots[i].Clear();
			}
		}

		m_combatPowerLabel.text = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.TeamType.E_TYPE_PVE).ToString();
	}

	void GoTeamWindow (GameObject go)
	{
		KKTeamsWindow.Create (m_currInstanceInfo);
	}

	/// <summary>
	/// First requires a PVE hero, otherwise opens the formation panel. Next it requires enough AP
	/// for the level, otherwise it broadcasts the buy-AP window event. In paid star mode it asks
	/// for confirmation, quoting m_StarBuyValue, before GoBattleListen sends the request.
	/// </summary>
	void GoBattle (GameObject go)
	{
	    if (KKTeamsData.SharedInstance().IsPveTeamsHeroExist())
	    {
	        if (m_currInstanceInfo.m_localLevelInfo.m_apCost <= KKPlayer.sharedInstance().GetAp())
	        {
	            if (m_starSweepInfo.active)
	            {
	                if (m_sweepStarType == SweepStarType.PAY && m_starPayTimes > 0)
	                {
	                    KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_10"),
	                        string.Format(Localization.Get("SWEEP_STAR_BATTLE"),
	                            KKSingleton<KKUIDataMgr>.Instance.m_StarLvData.m_StarBuyValue), Localization.Get("YES"),
	                        Localization.Get("NO"), GoBattleListen);
	                }
	                else
	                {
	                    GoBattleListen();
	                }
	            }
	            else
	            {
	                GoBattleListen();
	            }
	        }
	        else
	        {
	            Messenger.Broadcast(KKMacro.CST_SHOW_BUY_AP_WINDOW);
	        }
	    }
	    else
	    {
	        m_descWindowCS.ShowFormationPanel(null);
	    }
	}
	/// <summary>
	/// 进入战斗
	/// </summary>
	private void GoBattleListen ()
	{
		// Sends the level id from m_currInstanceInfo together with the data manager's current
		// difficulty.
		protocol.StartLevelCS startLevelCS = new protocol.StartLevelCS ();
		startLevelCS.levelId = m_currInstanceInfo.m_id;
		
		startLevelCS.difficultyLevel = KKInstanceDataMgr.SharedInstance().m_currDifficulty  ;
		
		HttpMgr.HttpCmdRequest(ProtocolId.E_START_BATTLE_1202, startLevelCS);
	}

	/// <summary>
	/// Rebuilds the enemy and drop grids from scratch. Earlier slot objects are destroyed first, so
	/// calling Show repeatedly does not pile up slots. The ten-sweep button is shown only for
	/// main-type levels.
	/// </summary>
	public void Show (KKInstanceItem.Info instanceInfo)
	{
		m_currInstanceInfo = instanceInfo;
		
		m_descLabel.text = instanceInfo.m_localLevelInfo.m_desc;
		m_instanceName.text = instanceInfo.m_localLevelInfo.m_name;
		m_consumeApLabel.text = instanceInfo.m_localLevelInfo.m_apCost.ToString();
        m_sweepingTenBtn.SetActive(instanceInfo.m_type == KKInstanceType.E_MAIN);
		
		KKUtils.DestroyGoList (m_enemySlotList);
		KKUtils.DestroyGoList (m_droppingSlotList);
		// enemies
		if (instanceInfo.m_localLevelInfo.m_waveList.Count > 0)
		{
			// Enemies from all waves are merged, and an enemy is kept only if no kept enemy has
			// the same m_modelName. For example, A and B sharing model x plus C with model y give
			// two slots.
			List<LocalDataProto.KKLocalEnemyInfo> allEnemies = new List<LocalDataProto.KKLocalEnemyInfo>();
			for (int i = 0; i < instanceInfo.m_localLevelInfo.m_waveList.Count; i ++)
			{
				for (int j = 0; j < instanceInfo.m_localLevelInfo.m_waveList[i].m_enemyList.Count; j ++)
				{
					int enemyId = instanceInfo.m_localLevelInfo.m_waveList[i].m_enemyList[j].m_id;
					LocalDataProto.KKLocalEnemyInfo enemy = KKCharacterDataMgr.SharedInstance().GetLocalEnemyInfo(instanceInfo.m_localLevelInfo.m_waveList[i].m_enemyList[j].m_id);
					bool isExisted = false;
					for (int k = 0; k < allEnemies.Count; k ++)
					{
						if (allEnemies[k].m_modelName.Equals(enemy.m_modelName))
						{
							isExisted = true;
						}
					}
					if (!isExisted)
					{
						allEnemies.Add(enemy);
					}
				}
			}
			for (int i = 0; i < allEnemies.Count; i ++)
			{
				GameObject slot = Instantiate (Resources.Load ("Characters/UICharacterEnemySlot")) as GameObject;
				slot.transform.parent = m_enemiesGrid.transform;
				slot.transform.localPosition = Vector3.zero;
				slot.transform.localScale = Vector3.one;
				
				// Added so dragging on a slot still scrolls the grid's scroll view.
				slot.AddComponent<UIDragScrollView>();

				KKUICharacterEnemySlot script = slot.GetComponent <KKUICharacterEnemySlot> ();
				script.Create(allEnemies[i]);

				m_enemySlotList.Add(slot);
			}
			m_enemiesGrid.repositionNow = true;
		}
		
		// dropping items
		LocalDataProto.KKLocalItemDrop drop = KKItemDataMgr.SharedInstance().GetDropInfo (instanceInfo.m_localLevelInfo.m_dropReference);
        // If no drop info is found, the drop grid is left empty after the clear above.
        if (drop != null)
        {
            for (int i = 0; i < drop.m_dropInfoList.Count; i++)
            {
                if (drop.m_dropInfoList[i].m_itemId != 100000001
                    && drop.m_dropInfoList[i].m_itemId != 100000004
                    && drop.m_dropInfoList[i].m_itemId != 100000005
                    && drop.m_dropInfoList[i].m_itemId != 100000009
                    && drop.m_dropInfoList[i].m_itemId != 110000019)//not show star
                {
                    GameObject slot = Instantiate(Resources.Load("Backpack/UIBattleDroppingSlot")) as GameObject;
                    slot.transform.parent = m_droppingGrid.transform;
                    slot.transform.localPosition = Vector3.zero;
                    slot.transform.localScale = Vector3.one;

                    slot.AddComponent<UIDragScrollView>();

                    KKUIBattleDroppingSlot script = slot.GetComponent<KKUIBattleDroppingSlot>();
                    script.Create(drop.m_dropInfoList[i].m_itemId);
                    // Drop slots here show only the item, without an amount.
                    script.HideAmountLabel(true);

                    m_droppingSlotList.Add(slot);
                }
                
            }
            m_droppingGrid.repositionNow = true;
        }
	}
    /// <summary>
    /// 获取扫荡信息
    /// </summary>
    private void ReceiveSweep()
    {
        protocol.GetWipeInfoCS getSweep = new protocol.GetWipeInfoCS();
        HttpMgr.HttpCmdRequest(ProtocolId.E_GET_SWEEP_MSG_1212, getSweep);
    }
    /// <summary>
    /// 扫荡倒计时
    /// </summary>
    void SweepCDTime()
    {
        // Formats hours, minutes and seconds. For 3725 seconds: 3725 / 3600 = 1, 3725 / 60 - 60 =
        // 2, and 3725 % 60 = 5. The counter is then reduced by one.
        if (m_sweepTime > 0)
        {
            m_isSweep = false;
            m_sweepTimeGB.SetActive(true);
            m_sweepCDTimeLabel.text = string.Format(Localization.Get("REMAINING_TIMES"), m_sweepTime / 3600, m_sweepTime / 60 - (m_sweepTime / 3600 * 60), m_sweepTime % 60);
            m_sweepTime--;
        }
        else if (m_sweepTime == 0)
        {
            // At zero the repeating invoke is cancelled and sweeping is allowed again.
            CancelInvoke("SweepCDTime");
            m_sweepTimeGB.SetActive(false);
            m_isSweep = true;
        }
    }
    /// <summary>
    /// 扫荡一次监听
    /// </summary>
    /// <param name="go"></param>
    void SweepListen(GameObject go)
    {
        //如果星体不足，弹出含有消耗砖石的窗口
        if (m_starSweepInfo.active)
        {
            // In paid star mode, the confirmation calls SetSweep directly and the method returns,
            // so the count, cooldown and AP checks below are skipped.
            if (m_sweepStarType == SweepStarType.PAY && m_starPayTimes > 0)
            {
                KKQueryWindow.ShowQueryWindow(Localization.Get("SWEEP"),
                    string.Format(Localization.Get("SWEEP_STAR_EXPEND"),
                        KKSingleton<KKUIDataMgr>.Instance.m_StarLvData.m_StarBuyValue), Localization.Get("YES"),
                    Localization.Get("NO"), SetSweep);
                return;
            }
        }
        
        if (m_sweepNum > 0 && m_isSweep)
        {
            // Dragon-corridor levels pass the sweep decision to the activity manager instead of
            // calling SetSweep here.
            if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_TYPE_DRAGON_CORRIDOR)
                KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.GetIsCanSweep();
            else
                SetSweep();
        }
        // These checks are separate ifs, not else branches of the request above. Each one that
        // holds runs its own prompt: shop offer or no-times notice when no sweeps are left,
        // cooldown notice, and buy-AP window when AP is below 6.
        if (m_sweepNum < 1 && KKPlayer.sharedInstance().GetVipLv() < 15)
        {
            KKQueryWindow.ShowQueryWindow(Localization.Get("SWEEP"), Localization.Get("SWEEP_NOT_ENOUGH"), Localization.Get("YES"), Localization.Get("NO"), ConfirmListen);
        }
        else if (m_sweepNum < 1 && KKPlayer.sharedInstance().GetVipLv() >= 15)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("SWEEP_NO_TIMES"));
        }
        if (!m_isSweep)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("SWEEP_CDTIME"));
        }
        if (KKPlayer.sharedInstance().GetAp() < 6)
        { 
            BugApListen();
        }
    }
    /// <summary>
    /// 设置扫荡
    /// </summary>
    public void SetSweep()
    {
        // Uses the level id from KKBattleDataMgr's current instance, not from m_currInstanceInfo.
        protocol.StartWipeCS startWipe = new protocol.StartWipeCS();
        startWipe.levelId = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_id;
        startWipe.n = 1;
        m_sweepCount = startWipe.n;
        HttpMgr.HttpCmdRequest(ProtocolId.E_START_SWEEP_MSG_1213, startWipe);
    }
    /// <summary>
    /// 扫荡十次监听
    /// </summary>
    /// <param name="go"></param>
    void SweepingTenListen(GameObject go)
    {
        // VIP level 4 or higher is required; lower levels get a prompt that leads to the shop.
        if(KKPlayer.sharedInstance().GetVipLv() > 3)
        {
            // Sends a ten-sweep request only when at least 10 sweeps remain and no cooldown is
            // running. The checks after it are independent ifs with an AP threshold of 60.
            if(m_sweepNum >= 10 && m_isSweep)
            {
                protocol.StartWipeCS startWipe = new protocol.StartWipeCS();
                startWipe.levelId = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_id;
                startWipe.n = 10;
                m_sweepCount = startWipe.n;
                HttpMgr.HttpCmdRequest(ProtocolId.E_START_SWEEP_MSG_1213, startWipe);
            }
            if(m_sweepNum < 10 && KKPlayer.sharedInstance().GetVipLv() < 15)
            {
                KKQueryWindow.ShowQueryWindow(Localization.Get("SWEEP"), Localization.Get("SWEEP_NOT_ENOUGH"), Localization.Get("YES"), Localization.Get("NO"), ConfirmListen);
            }
            else if(m_sweepNum < 10 && KKPlayer.sharedInstance().GetVipLv() >= 5)
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("SWEEP_NO_TIMES"));
            }
            if (KKPlayer.sharedInstance().GetAp() < 60)
            {
                BugApListen();
            }
            if (!m_isSweep)
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("SWEEP_CDTIME"));
            }
        }
        else
        {
            KKQueryWindow.ShowQueryWindow(Localization.Get("SWEEP"), Localization.Get("SWEEP_TEN_VIP"), Localization.Get("YES"), Localization.Get("NO"), ConfirmListen);
        }
    }
	/// <summary>
	/// 扫荡星级怪
	/// </summary>
	/// <param name="go"></param>
	private void SweepStarListen(GameObject go)
	{
		// In FREE mode, sweeps only when the star count is positive and the remaining sweeps cover
		// it. Otherwise, depending on VIP level, it offers the shop or shows a no-times notice.
		if (m_sweepStarType == SweepStarType.FREE)
		{
			if(m_sweepStarTimes > 0 && m_sweepNum >= m_sweepStarTimes)
			{
				SweepStar();
			}
			else if(m_sweepNum < m_sweepStarTimes && KKPlayer.sharedInstance().GetVipLv() < 15)
			{
				KKQueryWindow.ShowQueryWindow(Localization.Get("SWEEP"), Localization.Get("SWEEP_NOT_ENOUGH"), Localization.Get("YES"), Localization.Get("NO"), ConfirmListen);
			}
			else if (m_sweepNum < m_sweepStarTimes && KKPlayer.sharedInstance().GetVipLv() >= 15)
			{
				KKPopupWindow.ShowPopupWindow(Localization.Get("SWEEP_NO_TIMES"));
			}
		}
		else if (m_starPayTimes > 0)
		{
			// In paid mode the confirmation quotes m_StarAllBuyValue, unlike SweepListen and
			// GoBattle, which quote m_StarBuyValue.
			KKQueryWindow.ShowQueryWindow(Localization.Get("SWEEP"), string.Format(Localization.Get("SWEEP_STAR_EXPEND"), KKSingleton<KKUIDataMgr>.Instance.m_StarLvData.m_StarAllBuyValue), Localization.Get("YES"), Localization.Get("NO"), SweepStar);
		}
		else if (m_starFreeTimes != 0 || m_starPayTimes != 0)
		{
			SweepStar();
		}
		// When both star counts are 0, this check runs after the branches above and falls back to
		// a single normal sweep.
		if (m_starFreeTimes == 0 && m_starPayTimes == 0)
		{
			SetSweep();
		}
	}
	/// <summary>
	/// 进行副本星级怪扫荡
	/// </summary>
	private void SweepStar()
	{
		protocol.StartWipeCS startWipe = new protocol.StartWipeCS();
		startWipe.levelId = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_id;
        // The count comes from the last ShowStarSweepBtn run; if it never ran, the field holds its
        // default of 0.
        startWipe.n = m_sweepStarTimes;
        m_sweepCount = startWipe.n;
		HttpMgr.HttpCmdRequest(ProtocolId.E_START_SWEEP_MSG_1213, startWipe);
	}
    /// <summary>
    /// 打开购买体力界面
    /// </summary>
    void BugApListen()
    {
        Messenger.Broadcast(KKMacro.CST_SHOW_BUY_AP_WINDOW);
    }
    /// <summary>
    /// 跳到商店界面
    /// </summary>
    private void ConfirmListen()
    {       
        // Sets this UI-system flag before opening the shop, and every shop prompt in this panel
        // goes through here.
        KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
        KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
    }
    /// <summary>
    /// 打开扫荡界面
    /// </summary>
    /// <param name="instance"></param>
    void ShowSweepPannel(protocol.StartWipeSC instance)
    {
        // The sweep prefab is parented under the sweep node, and then KKSweep.GetInstance() is
        // called at once to run the sweep and result display with the reply.
        GameObject go = (GameObject)Instantiate(Resources.Load("Sweep/Sweep"));
        go.transform.parent = m_sweepPannelNode.transform;
        go.transform.localPosition = new Vector3(0, -42, 0);
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        KKSweep.GetInstance().StartSweep(instance);
        KKSweep.GetInstance().StartResult(); 
    }
    /// <summary>
    /// 打开扫荡规则界面
    /// </summary>
    /// <param name="go"></param>
    void OpenSweepRuleListen(GameObject go)
    {
        m_sweepRulePannel.SetActive(true);
    }
    /// <summary>
    /// 关闭扫荡规则界面
    /// </summary>
    /// <param name="go"></param>
    void CloseSweepRuleListen(GameObject go)
    {
        m_sweepRulePannel.SetActive(false);
    }
    /// <summary>
    /// 通信
    /// </summary>
    /// <param name="msgCntx"></param>
    private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {    
        // For both message types, a non-zero code shows the server's error message and changes no
        // state.
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_GET_SWEEP_MSG_1212: //接收扫荡信息
                {
                    if (msgCntx.code != 0)
                    {
                        protocol.ErrSC errSC = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errSC.msg);
                    }
                    else
                    {
                        protocol.WipeInfoSC wipe = new protocol.WipeInfoSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize(wipe, msgCntx.cmd);
                        // Updates the used count and remaining count, then starts a one-second
                        // repeating countdown from the server's remaining cooldown. The first tick
                        // runs immediately.
                        m_vipUseNum = wipe.wipeTimes;
                        m_sweepNum = KKVipLocalDataMgr.GetInstance().RefreshNum(KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv()), 10) - m_vipUseNum;
                        m_sweepNumLabel.text = m_sweepNum.ToString();
                        m_sweepTime = wipe.remainingWipeCDTime;
                        InvokeRepeating("SweepCDTime", 0, 1);

                        Messenger.Broadcast(KKMacro.CST_CITY_UPDATE_HEROES_BTN_RED_POINT);

                        // Star sweep counts are refreshed from the shared data manager only when
                        // the star-sweep info object is active.
                        if (m_starSweepInfo.active)
                        {
                            GetStarSweepInfo(KKSingleton<KKUIDataMgr>.Instance.m_StarLvData.m_FreeTimes, KKSingleton<KKUIDataMgr>.Instance.m_StarLvData.m_PayTimes);
                            ShowStarSweepBtn();
                        }
                    }
                    
                    break;
                }
            case ProtocolId.E_START_SWEEP_MSG_1213: //开始扫荡
                {
                    if (msgCntx.code != 0)
                    {
                        protocol.ErrSC errSC = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errSC.msg);
                    }
                    else
                    {
                        protocol.StartWipeSC startWipe = new protocol.StartWipeSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize(startWipe, msgCntx.cmd);
                        // The view is opened before the reply is stored in m_startWipe, and a
                        // red-point update is broadcast after it.
                        ShowSweepPannel(startWipe);
                        m_startWipe = startWipe;
                        Messenger.Broadcast(KKMacro.CST_CITY_UPDATE_HEROES_BTN_RED_POINT);
                    }
                    break;
                }
        }
    }
}
