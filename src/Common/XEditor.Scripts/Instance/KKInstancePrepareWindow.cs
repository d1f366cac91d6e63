/*
 * Drives a pre-battle window that lists a chapter's NPCs as horizontally paged slots, from which
 * the player challenges an NPC, sweeps it once or several times, or buys extra daily attempts.
 * Create instantiates the prefab, registers it with KKUIWindowMgr and calls one of the Show
 * overloads, which rebuild the slot list, while Awake sends the sweep-info request. Server replies
 * come back through NetworkProc, which is subscribed only while the component is enabled. It
 * updates the remaining sweep count, auto-selects an NPC slot the first time, opens the sweep
 * result view and refreshes the purchase state. Button handlers check AP and remaining counts
 * locally before sending any request.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalDataProto;
using protocol;

using KKNetworkProtocol;
using System;
using System.IO;

public class KKInstancePrepareWindow : MonoBehaviour 
{
	/// <summary>
	/// Records which Show overload built the window. NetworkProc uses it to pick the slot to
	/// auto-click: the first slot for an area, or the slot whose NPC id matches m_assignNpcInfo.
	/// </summary>
	private enum CreateType
	{
		E_FIRST_NPC,
		E_ASSIGN_NPC,
	}

	public GameObject m_enemySlot;//npc对象
	public UIGrid m_npcItemNode;
	public GameObject m_closeBtn;
	
	public UIGrid m_enemyNode;//掉落索
	public UIGrid m_dropNode;
	
	public UIGrid m_emptyItemNode;//空节点
	public UIGrid m_emptyPetNode;
	public GameObject m_emptyPetItem;
	public UILabel m_expendApLabel;//消耗体力label
	public UILabel m_getGoldLabel;//获得金钱label
	public UILabel m_getExpLabel;//获得经验label
	public UILabel m_sweepNumLabel;
	public GameObject m_leftTurnBtn;
	public GameObject m_rightTurnBtn;
	/// <summary>
	/// Sweeps left today: the VIP refresh limit (RefreshNum with 10) minus m_vipUseNum. It is
	/// recomputed in UpdateEnableBtnState and on each 1212 reply.
	/// </summary>
	public int m_sweepNum;
	/// <summary>
	/// Sweeps already used, taken from the server's wipeTimes.
	/// </summary>
	private int m_vipUseNum;
	
	/// <summary>
	/// Kept in step with the centered slot by PageOnCenter, and clamped by the turn buttons to
	/// 0..m_activePageCount-1.
	/// </summary>
	public int m_currPageIndex;//npc当前页 
	public UIScrollView m_scrollView;
	public int m_activePageCount;//npc当前页 
	public int m_challengeNpcId;//挑战NPC的ID
	public KKLocalNpc m_challengelocalNpc;	//挑战的npc对象
	
	public GameObject m_challengeNpcBtn;

	//扫荡对象
	public GameObject m_sweepBtn;
	public GameObject m_sweepMoreBtn;
	public UILabel m_sweepMoreLabel;
	/// <summary>
	/// Attempts left for the selected NPC. At 0, sweeping is refused and the challenge path offers
	/// a purchase; a successful purchase resets it to m_ChallengeTimesPerDay.
	/// </summary>
	public int m_sweepMoreNum;
	/// <summary>
	/// AP cost of one run; the multi-sweep check multiplies it by the sweep count.
	/// </summary>
	public int m_needApNum;
	
	private List<GameObject> m_npcItemList = new List<GameObject>();//npc对象池
	public List<GameObject> m_enemySlotList = new List<GameObject>();//掉落对象池
	public List<GameObject> m_dropItemList = new List<GameObject>();
	public List<GameObject> m_sweepRewardList = new List<GameObject>();
	public List<GameObject> m_sweepResultList = new List<GameObject>();
	public List<GameObject> m_sweepResultList_ = new List<GameObject>();
	
	public protocol.StartWipeSC m_startWipe;
	
	/// <summary>
	/// Assigned in Start and cleared in OnDestroy.
	/// </summary>
	private static KKInstancePrepareWindow m_self;
	
	public static KKInstancePrepareWindow GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKInstancePrepareWindow();
        }
        return m_self;
    }
	
	private KKLocalPMAreaInfo m_areaInfo;
	private KKLocalNpc m_assignNpcInfo;
	
	public int m_lastAccountLv;
	private int m_sweepTimes;//扫荡的次数
	public UISprite m_npcPortrait;
	void Start()
	{
		m_self = this; 
		UIEventListener.Get(m_closeBtn).onClick = CloseListen;
		UIEventListener.Get(m_leftTurnBtn).onClick = LeftTurnListen;
		UIEventListener.Get(m_rightTurnBtn).onClick = RightTurnListn;
		UIEventListener.Get(m_challengeNpcBtn).onClick = ChallengeNpcListen;
		UIEventListener.Get(m_sweepBtn).onClick = SweepbtnListen;
		UIEventListener.Get(m_sweepMoreBtn).onClick = sweepMoreListen;
	}
	
	void OnDestroy()
	{
		m_self = null;
	}
	
	/// <summary>
	/// The sweep-info reply to this request auto-clicks a slot in NetworkProc, so that reply relies
	/// on Show having filled m_npcItemList first.
	/// </summary>
	void Awake()
	{
		ReceiveSweep();
		m_lastAccountLv = KKPlayer.sharedInstance().GetLv();
	}
	
	void OnEnable()
	{
		 // Removed again in OnDisable, so replies that arrive while the window is inactive are not
		 // handled here.
		 Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		
		if(gameObject.activeSelf)
			DoGotoPage();
		
		if (m_areaInfo != null)
		{
		}
		
		if(m_challengelocalNpc != null)
		{
			// Guarded because the slot loop compares each slot against m_challengelocalNpc.
			UpdateEnableBtnState();
		}
	}
	
	//扫荡按钮为灰
	private void UpdateEnableBtnState()
	{
		// Example: a limit of 20 with 5 already used leaves 15.
		m_sweepNum = KKVipLocalDataMgr.GetInstance().RefreshNum(
			KKVipLocalDataMgr.GetInstance().VipPrivilegeId(
			KKPlayer.sharedInstance().GetVipLv()),
			10) - m_vipUseNum;
		
		m_sweepNumLabel.text = string.Format(Localization.Get("SWEEP_TIME_LEFT"),m_sweepNum);

		for(int i=0;i<m_npcItemList.Count;++i)
		{
			if(m_npcItemList[i].GetComponent<KKPveEnemySlot>().m_localNpc
					== m_challengelocalNpc)
			{
				
				// Only the slot showing the challenged NPC is refreshed, and the break stops after
				// the first match.
				m_npcItemList[i].GetComponent<KKPveEnemySlot>().SetSweepMoreNum(m_challengelocalNpc.m_id);
				
				break;
			}
		}
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}
	
	private void DoGotoPage()
	{
		// The callback is hooked before the jump so that later drags keep m_currPageIndex current.
		m_npcItemNode.GetComponent<UICenterOnChild>().onCenter = PageOnCenter;
		GotoPage( m_currPageIndex );
	}
	
	private void PageOnCenter(GameObject go)
	{
		KKPveEnemySlot item = go.GetComponent<KKPveEnemySlot>();
		m_currPageIndex = item.m_pageIndex;
	}
	
	private void GotoPage(int index)
	{
		m_currPageIndex = index;

		UIPanel Panel = m_scrollView.transform.GetComponent<UIPanel>();
		// Shifting the clip offset right and the panel left by the same 150 per page keeps the
		// visible window fixed while the children move. For example, index 2 gives clipOffset x
		// 300 and local x -300.
		Panel.clipOffset = new Vector2(150 * m_currPageIndex, Panel.clipOffset.y);
		Panel.transform.localPosition = new Vector3(-150 * m_currPageIndex,
		                                            Panel.transform.localPosition.y,
		                                            Panel.transform.localPosition.z);
	}
	
	// Sweep
	private void ReceiveSweep()
	{
		GetWipeInfoCS cs = new GetWipeInfoCS();
        HttpMgr.HttpCmdRequest<GetWipeInfoCS>(ProtocolId.E_GET_SWEEP_MSG_1212, cs, true);
	}

	public static void Create(KKLocalPMAreaInfo areaInfo)
	{
		GameObject ins = Instantiate(Resources.Load("PvePrepareWindow/InstancePrepareWindow")) as GameObject;
		if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_INSTANCE_PVE_PREPARE, ins))
		{
			UnityEngine.Object.Destroy(ins);
		}
		KKInstancePrepareWindow window= ins.GetComponent<KKInstancePrepareWindow>();
		window.Show(areaInfo);
	}
	
	public static void Create(KKLocalNpc npcInfo)
	{
		GameObject ins = Instantiate(Resources.Load("PvePrepareWindow/InstancePrepareWindow")) as GameObject;
		if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_INSTANCE_PVE_PREPARE, ins))
		{
			UnityEngine.Object.Destroy(ins);
		}
		KKInstancePrepareWindow window= ins.GetComponent<KKInstancePrepareWindow>();
		window.Show(npcInfo);
	}
	
	private CreateType m_createType;
	
	/// <summary>
	/// Rebuilds one KKPveEnemySlot per chapter NPC and passes its 0-based list index to the slot's
	/// Create; the first NPC is auto-selected later.
	/// </summary>
	private void Show(KKLocalPMAreaInfo areaInfo)
	{
		m_createType = CreateType.E_FIRST_NPC;
		//Show
		m_areaInfo = areaInfo;//为了显示标题	
		ClearNpcItemList();
		
		//create NPC item
		List<KKLocalNpc> npcLists = KKSceneDataMgr.SharedInstance().GetChapterNpcList(areaInfo.m_id);
		if(npcLists.Count > 0)
		{
			for (int i = 0; i < npcLists.Count; i++)
			{
				GameObject npc_01 = GameObject.Instantiate(m_enemySlot) as GameObject;
				npc_01.transform.parent = m_npcItemNode.transform;
				npc_01.transform.localPosition = Vector3.zero;
				npc_01.transform.localScale = Vector3.one;
				npc_01.SetActive(true);
				
				m_npcItemList.Add(npc_01);
				KKPveEnemySlot enemySlotScropt = npc_01.GetComponent<KKPveEnemySlot>();
				enemySlotScropt.Create(npcLists[i], i);
			}
			m_activePageCount = m_npcItemList.Count;
			// With five or fewer slots, snapping to a centered child is turned off; six or more
			// keep it.
			if(m_activePageCount <= 5)
			{
				m_npcItemNode.GetComponent<UICenterOnChild>().enabled = false;
			}
			// Deferred so the grid repositions after the newly parented slots are in place.
			Invoke("DelayScrollView", 0.01f);
		}
		// With fewer than six NPCs both turn buttons are only grayed; their click handlers from
		// Start stay attached.
		if(npcLists.Count < 6)
		{
			m_leftTurnBtn.GetComponentInChildren<UISprite>().SetGray();
			m_rightTurnBtn.GetComponentInChildren<UISprite>().SetGray();
		}
	}
	
	/// <summary>
	/// Same build as the area overload, but the chapter comes from the NPC's m_areaId, and that NPC
	/// is the one auto-selected.
	/// </summary>
	private void Show(KKLocalNpc npcInfo)
	{
		m_assignNpcInfo = npcInfo;
		m_createType = CreateType.E_ASSIGN_NPC;
		KKLocalPMAreaInfo areaInfo = KKSceneDataMgr.SharedInstance().GetAreaInfo(npcInfo.m_areaId);
		//Show
		m_areaInfo = areaInfo;//为了显示标题	
		ClearNpcItemList();
		
		//create NPC item
		List<KKLocalNpc> npcLists = KKSceneDataMgr.SharedInstance().GetChapterNpcList(areaInfo.m_id);
		if(npcLists.Count > 0)
		{
			for (int i = 0; i < npcLists.Count; i++)
			{
				GameObject npc_01 = GameObject.Instantiate(m_enemySlot) as GameObject;
				npc_01.transform.parent = m_npcItemNode.transform;
				npc_01.transform.localPosition = Vector3.zero;
				npc_01.transform.localScale = Vector3.one;
				npc_01.SetActive(true);
				
				m_npcItemList.Add(npc_01);
				KKPveEnemySlot enemySlotScropt = npc_01.GetComponent<KKPveEnemySlot>();
				enemySlotScropt.Create(npcLists[i], i);
			}
			m_activePageCount = m_npcItemList.Count;
			if(m_activePageCount <= 5)
			{
				m_npcItemNode.GetComponent<UICenterOnChild>().enabled = false;
			}
			Invoke("DelayScrollView", 0.01f);
		}
		if(npcLists.Count < 6)
		{
			m_leftTurnBtn.GetComponentInChildren<UISprite>().SetGray();
			m_rightTurnBtn.GetComponentInChildren<UISprite>().SetGray();
		}
	}
	
	//延时更新scrollview
	void DelayScrollView()
	{
		m_npcItemNode.repositionNow = true;
	}
	
	//临时测试生成NPC
	void test()
	{
		// Builds seven slots with page indexes 1 to 7, whereas Show passes 0-based indexes.
		for (int i = 0; i < 7; i++) {
				GameObject npc_01 = GameObject.Instantiate(m_enemySlot) as GameObject;
				npc_01.transform.parent = m_npcItemNode.transform;
				npc_01.transform.localPosition = Vector3.zero;
				npc_01.transform.localScale = Vector3.one;
				npc_01.SetActive(true);
				
				npc_01.GetComponent<KKPveEnemySlot>().m_pageIndex = i + 1;
				m_npcItemList.Add(npc_01);
		}
	      m_npcItemNode.repositionNow = true;
	}
	
	//清理NPC事件
	private void ClearNpcItemList()
	{
		for (int i = 0; i < m_npcItemList.Count; i++) {
				// DestroyImmediate removes the old slots from m_npcItemNode's children at once,
				// before Show parents the new ones; Destroy would defer this to the end of the
				// frame.
				GameObject.DestroyImmediate(m_npcItemList[i]);
		}
		m_npcItemList.Clear();
	}
	
	//关闭
	private void CloseListen(GameObject go)
	{
		// Reactivates the first window found, in this order: PvE prepare, item info, backpack.
		// This window is then closed in every case.
		if (KKPvePrePareWindow.GetInstance() != null)
		{
			KKPvePrePareWindow.GetInstance().gameObject.SetActive(true);
			KKPvePrePareWindow.GetInstance().Show();
		}
		else if (KKShowItemInfoWindow.GetInstance() != null)
		{
			KKShowItemInfoWindow.GetInstance().gameObject.SetActive(true);
		}
		else if (KKBackpackWindow.GetInstance() != null)
		{
			KKBackpackWindow.GetInstance().gameObject.SetActive(true);
		}
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_INSTANCE_PVE_PREPARE);
	}
	
	//切换到上一个页面
	private void LeftTurnListen(GameObject go)
	{
		// Ignored unless the scroll view sits more than 50 units left of its origin. An index that
		// drops below 0 is put back to 0 without moving.
		if (m_scrollView.transform.localPosition.x < -50)
		{
			--m_currPageIndex;
			if (m_currPageIndex >= 0)
			{
				m_npcItemNode.GetComponent<UICenterOnChild>().CenterOn(m_npcItemList[m_currPageIndex].transform);
			}
			else
			{
				m_currPageIndex = 0;
			}
		}
	}
	
	//切换到下一个页面
	private void RightTurnListn(GameObject go)
	{
		// Example: with 7 slots at index 6, the index becomes 7, fails the check and is set back
		// to 6.
		m_currPageIndex++;
		if (m_currPageIndex < m_activePageCount)
		{
			m_npcItemNode.GetComponent<UICenterOnChild>().CenterOn(m_npcItemList[m_currPageIndex].transform);
		}
		else
		{
			m_currPageIndex = m_activePageCount - 1;
		}
	}
	
	private bool isclickNpc = true;
	/// <summary>
	/// 单次扫荡协议
	/// </summary>
	/// <param name="go"></param>
	public void SweepbtnListen(GameObject go)
	{
		// AP is checked before the attempt count, so a player short of AP gets the buy-AP window
		// even when no attempts are left.
		if(KKPlayer.sharedInstance().GetAp() >= m_needApNum)
		{
			if (m_sweepMoreNum > 0)
			{
				SetSweep(1);
			}
			else
			{
				KKPopupWindow.ShowPopupWindow(Localization.Get("NO_SWEEP_TIME"));
			}
		}
		else
		{
			KKCurrencyController.GetInstance().ShowBuyApWindow();
		}
	}
	
	void sweepMoreListen(GameObject go)
	{
		// The batch is capped by both the NPC's attempts and today's sweeps. For example, 3
		// attempts and 10 sweeps send 3 and need 3 × m_needApNum AP. A count of 0 passes the AP
		// check and shows the no-sweeps popup.
		int sweepCount = Math.Min(m_sweepMoreNum, m_sweepNum);
		if(KKPlayer.sharedInstance().GetAp() >= (m_needApNum * sweepCount))
		{
			if (sweepCount > 0)
			{
				SetSweep(sweepCount);
			}
			else
			{
				KKPopupWindow.ShowPopupWindow(Localization.Get("NO_SWEEP_TIME"));
			}
		}
		else
		{
			KKCurrencyController.GetInstance().ShowBuyApWindow();
		}
	}
	
	private void SetSweep(int num)
	{
		StartWipeCS cs = new StartWipeCS();
		cs.levelId = m_challengeNpcId;
		// Remembered so that the 1212 reply handler can add it to the NPC's challenge count.
		m_sweepTimes = num;
		cs.n = num;
		HttpMgr.HttpCmdRequest<StartWipeCS>(ProtocolId.E_START_SWEEP_MSG_1213, cs, true);
	}
	
	public void SetBuyNpcState()
	{
		int vipLv = KKPlayer.sharedInstance().GetVipLv();
		int privilegeId = KKVipLocalDataMgr.GetInstance().VipPrivilegeId(vipLv);
		// Remaining purchases are this VIP limit minus the purchases already made for this NPC;
		// for example, 5 − 2 leaves 3.
		int PveChildNum = KKVipLocalDataMgr.GetInstance().RefreshNum(privilegeId, 15);
		m_buyedNpcTimes = KKInstanceDataMgr.SharedInstance().GetLevelBuyTimes(m_challengelocalNpc.m_id);
		m_remainNpcTimes = PveChildNum - m_buyedNpcTimes;
		
		// Labels change only for NPCs with a positive daily count. With no attempts left the
		// challenge button reads BUY; otherwise the multi-sweep label shows the smaller of
		// attempts and today's sweeps.
		if (m_challengelocalNpc.m_ChallengeTimesPerDay >  0)
		{
			if (m_sweepMoreNum == 0 && m_remainNpcTimes >= 0)
			{
				m_challengeNpcBtn.GetComponentInChildren<UILabel>().text = Localization.Get("BUY");
				m_sweepBtn.GetComponentInChildren<UILabel>().text = Localization.Get("CANNOT_SWEEP");
				m_sweepMoreBtn.GetComponentInChildren<UILabel>().text = Localization.Get("CANNOT_SWEEP");
			}
			else if (m_sweepMoreNum > 0)
			{
				m_challengeNpcBtn.GetComponentInChildren<UILabel>().text = Localization.Get("ARENA_TITLE_12");
				m_sweepBtn.GetComponentInChildren<UILabel>().text = Localization.Get("SWEEP");
				
				if((m_sweepNum >= m_sweepMoreNum))
				{
					m_sweepMoreLabel.text = string.Format(Localization.Get("SWEEP_NUM"),m_sweepMoreNum);
				}
				else
				{
					m_sweepMoreLabel.text = string.Format(Localization.Get("SWEEP_NUM"),m_sweepNum);
				}
			}
		}
	}
	
	//挑战npc按钮监听
	int m_buyedNpcTimes;
	int m_remainNpcTimes;
	private void ChallengeNpcListen(GameObject go)
	{
		// A negative daily count skips every count check, so only AP is required. A count of 0
		// matches none of the branches, so the click does nothing.
		if (m_challengelocalNpc.m_ChallengeTimesPerDay < 0)
		{
			if(KKPlayer.sharedInstance().GetAp() >= m_needApNum)
			{
				KKBattleManager.OnNpcBattle(m_challengelocalNpc);
			}
			else
			{
				KKCurrencyController.GetInstance().ShowBuyApWindow();
			}
		}
		else if (m_sweepMoreNum <= 0 && m_challengelocalNpc.m_ChallengeTimesPerDay > 0)
		{
			if (m_sweepMoreNum == 0 && m_remainNpcTimes > 0)
			{
				// The price is looked up for the next purchase, so after 2 buys it uses 3.
				// m_buyedNpcTimes and m_remainNpcTimes come from the last SetBuyNpcState call.
				int expendDiamond = KKVipLocalDataMgr.GetInstance().VipExpendPrice((m_buyedNpcTimes + 1), 15);
				KKQueryWindow.ShowQueryWindow(Localization.Get("CHALLENGE_TIMES_BUY"), 
					                          string.Format(Localization.Get("CHALLENGE_BUY_CONTENT"), expendDiamond, 
					                          m_challengelocalNpc.m_ChallengeTimesPerDay, m_remainNpcTimes), 
					                          Localization.Get("BUY"), null, BuyNpcChallengeTimes, null);
			}
			else if (m_sweepMoreNum == 0 && m_remainNpcTimes == 0)
			{
				// With no purchases left, players below the maximum VIP level are offered the
				// recharge window; others only get a popup.
				if(KKPlayer.sharedInstance().GetVipLv() < KKVipLocalDataMgr.GetInstance().GetMaxVipLv())
				{
					KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("CHALLENGE_BUY_RECHARGE_TIP"),
					                              null, null,
					                              GotoRechargeWindow, null);
				}
				else
				{
					KKPopupWindow.ShowPopupWindow(Localization.Get("AP_BUY_NO_BUY_TIME"));
				}
			}
		}
		else if (m_challengelocalNpc.m_ChallengeTimesPerDay > 0 && m_sweepMoreNum > 0)
		{
			// Here a shortage of AP shows a popup instead of the buy-AP window used by the other
			// handlers.
			if(KKPlayer.sharedInstance().GetAp() >= m_needApNum)
			{
				KKBattleManager.OnNpcBattle(m_challengelocalNpc);
			}
			else
			{
				KKPopupWindow.ShowPopupWindow(Localization.Get("NO_AP_NUM"));
			}
		}
	}
	
	/// <summary>
	/// 打开充值界面
	/// </summary>
	private void GotoRechargeWindow()
	{
		// If the shop UI is already open, its diamond view is refreshed instead of being opened
		// again.
		if (KKSingleton<KKUISystem>.Instance.openingUI.Contains("KKShop"))//打开的界面是否有充值界面，有就执行刷新block界面的方法
		{
			KKSingleton<KKUISystem>.Instance.m_KKShopMgr.DiamondGet();						
		}
		else 
		{
			// Only an m_isOpenShop value of 0 opens the shop; any other value reports the function
			// as unavailable.
			if(KKFunctionOpen.GetInstance().m_isOpenShop == 0)
			{
				KKSingleton<KKUISystem>.Instance.m_isTopDiamond= true;	//打开充值界面的时候要打开顶层卡牌栏
				KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
			}
			else
			{
				KKPopupWindow.ShowPopupWindow(Localization.Get("FUNCTION_NOTOPEN"));
			}
		}
	}
	
	/// <summary>
	/// 购买NPC挑战次数协议
	/// </summary>
	private void BuyNpcChallengeTimes()
	{
		// The reply is handled in the 1204 case of NetworkProc.
		BuyLevelAttackTimesCS cs = new BuyLevelAttackTimesCS();
		cs.levelId = m_challengelocalNpc.m_id;
		HttpMgr.HttpCmdRequest<BuyLevelAttackTimesCS>(ProtocolId.E_BUY_NPC_TIMES_1204, cs, true);
	}
	
	/// <summary>
	/// 协议回来
	/// </summary>
	/// <param name="msgCntx"></param>
	private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
	{
		// In each case a non-zero code shows the server's error message; otherwise the reply is
		// deserialized and applied.
		switch (msgCntx.msgType)
		{
		case ProtocolId.E_GET_SWEEP_MSG_1212:
		{
			if(msgCntx.code != 0)
			{
				ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(err.msg);
			}
			else
			{
				WipeInfoSC info = new WipeInfoSC();
				KKProtocol.PBDeserialize<WipeInfoSC>(info, msgCntx.cmd);
				m_vipUseNum = info.wipeTimes;
				m_sweepNum = KKVipLocalDataMgr.GetInstance().RefreshNum(KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv()),10) - m_vipUseNum;
				m_sweepNumLabel.text = string.Format(Localization.Get("SWEEP_TIME_LEFT"),m_sweepNum);
				// Auto-selection happens only on the first successful reply; later replies just
				// refresh the counts.
				if(isclickNpc)
				{
					if(m_createType == CreateType.E_FIRST_NPC)
					{
						// Needs at least one slot in m_npcItemList, which Show builds.
						m_npcItemList[0].GetComponent<KKPveEnemySlot>().OnClick();
					}
					else
					{
						for(int i=0;i<m_npcItemList.Count;++i)
						{
							if(m_assignNpcInfo.m_id == m_npcItemList[i].GetComponent<KKPveEnemySlot>().m_localNpc.m_id)
							{
								m_npcItemList[i].GetComponent<KKPveEnemySlot>().OnClick();
								break;
							}
						}
					}
					
					isclickNpc = false;
				}
					//刷新npc挑战次数
					
				KKInstanceDataMgr.SharedInstance().AddChallengeNum(m_challengeNpcId, m_sweepTimes);
				// The AddChallengeNum call above adds m_sweepTimes from the last SetSweep, which
				// is 0 before any sweep. This broadcast then reads m_challengelocalNpc, so an NPC
				// must already be selected.
				Messenger.Broadcast<int>(KKMacro.CST_UPDATE_SWEEP_MORE_NUM, m_challengelocalNpc.m_id);
			}
		}
		break;
			
		case ProtocolId.E_START_SWEEP_MSG_1213:
		{
			if(msgCntx.code != 0)
			{
				ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(err.msg);
			}
			else
			{
				StartWipeSC info = new StartWipeSC();
				KKProtocol.PBDeserialize<StartWipeSC>(info, msgCntx.cmd);
				KKSweep.Create(info, gameObject);
				m_startWipe = info;
				// Both sweep buttons stop taking clicks once the results are shown, so no further
				// sweep request is sent from them.
				m_sweepMoreBtn.GetComponent<BoxCollider>().enabled = false;
				m_sweepBtn.GetComponent<BoxCollider>().enabled = false;
			}
		}
		break;
			
		case ProtocolId.E_BUY_NPC_TIMES_1204:
		{
			if(msgCntx.code != 0)
			{
				ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(err.msg);
			}
			else
			{
				BuyLevelAttackTimesSC info = new BuyLevelAttackTimesSC();
				KKProtocol.PBDeserialize<BuyLevelAttackTimesSC>(info, msgCntx.cmd);
				KKInstanceDataMgr.SharedInstance().BuyChallengeTimes(m_challengelocalNpc.m_id);
				// The NPC's attempts are reset to its full daily count before SetBuyNpcState
				// relabels the buttons.
				m_sweepMoreNum = m_challengelocalNpc.m_ChallengeTimesPerDay;
				SetBuyNpcState();
			}
		}
		break;
		}
	}
}
