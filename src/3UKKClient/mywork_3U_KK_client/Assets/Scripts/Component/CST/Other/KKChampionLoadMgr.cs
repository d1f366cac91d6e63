/*
 * Runs the championship stage scene. Start asks the server for stage info, and the first info
 * response builds the opponent NPCs, unclaimed chests, six formation slots and reward rows from
 * it. Messenger carries scene, battle and network events to the handlers here, and later responses
 * (battle end, reset, formation update, the blackman broadcast) update parts of that state. m_data
 * holds the latest server snapshot; the formation click and drag handlers read it, so they need
 * the first info response to have arrived. Dragging a kkChamPetItem slot calls back through the
 * static instance, which rebuilds the formation string and sends it. The small red-point and
 * reward-row components at the end are driven by events or by their own Init.
 */
using System.Collections.Generic;
using protocol;
using LocalDataProto;
using KKNetworkProtocol;
using UnityEngine;


public class KKChampionLoadMgr : MonoBehaviour
{
	public GameObject RewardItemModel;

	public UIGrid RewardItemGrid;

	public UILabel LbCurGuan;

	public UILabel LbCurResetTime;

	public GameObject ExitChampionBtn;

	public GameObject ResetChampionBtn;

	public GameObject RuleCloseBtn;

	public GameObject RuleComfirm;

	public GameObject ReJustBtn;

	public GameObject UiRoot;

	public GameObject RuleBtn;

	public GameObject RulePanel;

	public GameObject PetItemModel;

	public UIGrid PetItemGrid;

	public Transform NullItemParent;

	/// <summary>
	/// Target from the latest info, reset or battle-end response.
	/// </summary>
	[HideInInspector]
	public ChampionTarget mChampionTarget;

	/// <summary>
	/// Assigned in Start; kkChamPetItem.OnDragDropEnd checks it for null before calling
	/// ChangeFormationByHand.
	/// </summary>
	[HideInInspector]
	public static KKChampionLoadMgr instance;

	private GameObject MapParent= null;

	/// <summary>
	/// Latest GetChampionInfoSC from the server; null until the first successful info response
	/// reaches Init.
	/// </summary>
	private GetChampionInfoSC m_data;

	/// <summary>
	/// VIP reset allowance minus data.leftRestTimes, e.g. allowance 3 and leftRestTimes 1 gives 2;
	/// zero or below blocks the reset button.
	/// </summary>
	private int m_canResetTimes = 0;

	/// <summary>
	/// Cards of the current formation in formation order, holding only ids found in alivePet, so
	/// empty positions are compacted out.
	/// </summary>
	[HideInInspector]
	public List<Card> cardList = new List<Card>();

	/// <summary>
	/// The six slot items; CreatePetOnCard creates them once and reuses them until Init clears the
	/// list.
	/// </summary>
	private List<kkChamPetItem> petItems = new List<kkChamPetItem>();

	/// <summary>
	/// Entry i was built from targets[i], and ResetReturn relies on that pairing.
	/// </summary>
	private List<KKPlayerNpc> playerNpcList = new List<KKPlayerNpc>();

	private GameObject m_chestObj1 = null;

	private GameObject m_chestObj2 = null;

	private GameObject m_chestObj3 = null;

	/// <summary>
	/// Chests spawned for unclaimed rewards; ResetReturn destroys and rebuilds them.
	/// </summary>
	private List<KKChampionChest> m_chestList = new List<KKChampionChest>();

	/// <summary>
	/// Set when a formation change came from dragging, so the confirming response does not rebuild
	/// slots the player already arranged.
	/// </summary>
	private bool isDragChange;

	/// <summary>
	/// Loads the three chest prefabs once so CreateChest can instantiate them by type.
	/// </summary>
	private void Awake()
	{
		m_chestObj1 = Resources.Load("Prefabs/chest/Chest1") as GameObject;
		
		m_chestObj2 = Resources.Load("Prefabs/chest/Chest2") as GameObject;
		
		m_chestObj3 = Resources.Load("Prefabs/chest/Chest3") as GameObject;
	}



	// Use this for initialization
	private void Start()
	{
		instance = this;
		UIEventListener.Get(ExitChampionBtn).onClick = ExitChampionBtnClick;
		UIEventListener.Get(ResetChampionBtn).onClick = ResetChampionBtnClick;
		UIEventListener.Get(ReJustBtn).onClick = ReJustClick;
		UIEventListener.Get(RuleBtn).onClick = RulePanelOpen;
		UIEventListener.Get(RuleCloseBtn).onClick = RulePanelClose;
		UIEventListener.Get(RuleComfirm).onClick = RulePanelClose;
		MapParent = GameObject.Find("Map");
		HideTaskPanel();
		// Invoke calls the method by its name string, so renaming ReqChampionInfo silently stops
		// the first info request.
		Invoke("ReqChampionInfo", 0.3f); 
	}

	/// <summary>
	/// Registrations here are undone one for one in OnDisable, and m_IsRoadMuseum stays true only
	/// while this component is enabled.
	/// </summary>
	private void OnEnable()
	{
		// Formation chosen in the lane UI goes straight to SendChangeFormation, which drops it if
		// unchanged.
		Messenger.AddListener<string>(KKMacro.CAST_GOGAME_VlANE_FORMATION, SendChangeFormation);
		Messenger.AddListener<string>(KKMacro.SCENE_MAP_LOAD_FINISHED, OpenScene);
		Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, BattleOver);
		//玩家开始战斗
		Messenger.AddListener(KKMacro.CST_BATTLE_OPEN_SCENE, BattleStart);
		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		KKSceneDataMgr.m_IsRoadMuseum = true;
	}

	private void OnDisable ()
	{
		Messenger.RemoveListener<string>(KKMacro.CAST_GOGAME_VlANE_FORMATION, SendChangeFormation);
		Messenger.RemoveListener<string>(KKMacro.SCENE_MAP_LOAD_FINISHED, OpenScene);
		Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, BattleOver);
		Messenger.RemoveListener(KKMacro.CST_BATTLE_OPEN_SCENE, BattleStart);
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		KKSceneDataMgr.m_IsRoadMuseum = false;
	}
	//加载更换场景
	private void OpenScene(string mapName)
	{
		ResetInfo();
	}

	/// <summary>
	/// Battle end restores the UI hidden by BattleStart and hides the task window again, as Start
	/// does.
	/// </summary>
	private void BattleOver()
	{
		UiRoot.SetActive(true);
		HideTaskPanel();
	}

	private void BattleStart()
	{
		UiRoot.SetActive(false);
	}
	///规则说明面板开关
	private void RulePanelOpen(GameObject go)
	{
		RulePanel.SetActive(true);
	}

	private void RulePanelClose(GameObject go)
	{
		RulePanel.SetActive(false);
	}

	/// <summary>
	/// Moves the player to a fixed spawn point with zero rotation; runs on map load and before a
	/// reset request.
	/// </summary>
	private void ResetInfo()
	{
		Transform player = KKSceneDataMgr.SharedInstance().Player.transform;
		player.transform.position = new Vector3(-23.7f, 0, -56.8f);
		player.transform.localEulerAngles = Vector3.zero;
	}

	//挑选阵型
	private void ReJustClick(GameObject go)
	{
		// Reads m_data, so this needs the info response to have arrived.
		KKSingleton<KKUIDataMgr>.Instance.OpenVictorylaneAttackUI(m_data.alivePet, m_data.formation.info);
	}

	//隐藏任务面板
	private void HideTaskPanel()
	{
		// Looks the window up by its exact clone name and does nothing if it is not found.
		var go = GameObject.Find("CityTaskWindow_UI Root(Clone)");
		if (go != null)
			go.SetActive(false);
	}

	//重置光灵状态
	private void ResetChampionBtnClick(GameObject go)
	{
		if (m_canResetTimes <= 0)
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("CHAMPION_RESET_OVER"));
			return;
		}
		// SendResetMsg runs only when the player confirms; cancel passes null.
		KKQueryWindow.ShowQueryWindow(Localization.Get("CHAMPION_RESET_TITLE"), string.Format(Localization.Get("CHAMPION_RESET_TIP"), m_canResetTimes), Localization.Get("CONFIRM"), Localization.Get("CANCEL"), SendResetMsg, null);
	}

	private void SendResetMsg()
	{
		// The player is moved back when the request is sent, not when the reset response arrives.
		ResetInfo();
		ResetChampion msg = new ResetChampion();
		HttpMgr.HttpCmdRequest<ResetChampion>(ProtocolId.E_CHAMPION_RESET_2506, msg, true);
	}

	//返回
	private void ExitChampionBtnClick(GameObject go)
	{
		// Scene id 0 is sent to leave; EnterScene sends 110001098 to come in.
		EnterSceneCS sendMap = new EnterSceneCS();
		sendMap.sceneId = 0;
		HttpMgr.HttpCmdWaitingRequest<EnterSceneCS>(ProtocolId.E_EnterSceneCS_2005, sendMap);
	}

	//查询冠军信息
	private void ReqChampionInfo()
	{
		GetChampionInfoCS msg = new GetChampionInfoCS();
		HttpMgr.HttpCmdRequest<GetChampionInfoCS>(ProtocolId.E_CHAMPION_INFO_2501, msg, true);
	}

	private Transform CreatePlayer(string modelName)
	{
		KKEntityAppearence apper = KKEntityAppearence.CreateAppearence(modelName, 0, true);
		return apper.transform;
	}

	//更新阵容列表
	private void ChangeFormation(string formation)
	{
		if (!isDragChange)
		{
			CreatePetOnCard(formation);
		}
		isDragChange = false;
		m_data.formation.info = formation;
	}

	/// <summary>
	/// Builds six comma-separated card ids from the filled slots in left-to-right order, padding
	/// with 0, e.g. two slots with ids 12 and 7 give "12,7,0,0,0,0", and sends it only if it
	/// differs from the stored formation.
	/// </summary>
	public void ChangeFormationByHand()
	{
		// Horizontal sorting makes GetChildList order slots by x position after the drop; empty
		// slots sit under NullItemParent, so ts holds only filled slots.
		PetItemGrid.sorting = UIGrid.Sorting.Horizontal;
		List<Transform> ts = PetItemGrid.GetChildList();
		string formation = string.Empty;
		for (int i = 0;i < 6;i ++)
		{
			if (i < ts.Count)
			{
				formation += ts[i].GetComponent<kkChamPetItem>().Card.id;
			}else
			{
				formation += "0";
			}
			if (i < 5)
			formation += ",";
		}
		if (formation != m_data.formation.info)
		{
			isDragChange = true;
			SendChangeFormation(formation);
		}
	}

	//发送阵型更换 请求
	private void SendChangeFormation(string formation)
	{
		// Skips requests that would not change the last confirmed formation.
		if (formation == m_data.formation.info)return;
		UpdateMyChampionFormationCS msg = new UpdateMyChampionFormationCS();
		msg.formation = new Formation();
		msg.formation.info = formation;
		HttpMgr.HttpCmdRequest<UpdateMyChampionFormationCS>(ProtocolId.E_CHAMPION_RESET_FORMATION_2507, msg, true);
	}

	//设置默安
	private void SetBlackManActive(bool isShow)
	{
		// Toggles the title and name and the scene object of NPC 119800002; the object is touched
		// only if NpcDict holds that id.
		KKShowPlayerInfo.Instance.ShowOrHideTitleAndName(119800002,isShow);
		KKNpc tmp;
		KKSceneMgr.Instance.NpcDict.TryGetValue(119800002, out tmp);
		if (tmp != null)
		{
			tmp.gameObject.SetActive(isShow);
		}
	}

	//初始化场景信息
	private void Init(GetChampionInfoSC data)
	{
		// Order matters: the NPC and chest lists are cleared before being refilled, and the slot
		// children are destroyed and petItems cleared so CreatePetOnCard builds six new slots.
		if (data == null)return;
		m_data = data;
		mChampionTarget = m_data.tartget;
		SetBlackManActive(m_data.blackmanShow);
		m_canResetTimes = (int)KKVipLocalDataMgr.GetInstance().GetVipChamResetTime(KKPlayer.sharedInstance().GetVipLv()) - (int)m_data.leftRestTimes;
		playerNpcList.Clear();
		InitPlayerNpc();
		m_chestList.Clear();
		CreateChest(m_data.rewardStatus);
		NGUITools.DestroyChildren(PetItemGrid.transform);
		petItems.Clear();
		CreatePetOnCard(m_data.formation.info);
		CreateRewardShow();
	}

	/// <summary>
	/// Walks the chest list in steps of three and makes one row per group, using the first entry's
	/// drop list and labelling the range, e.g. six entries give rows 1–3 from entry 0 and 4–6 from
	/// entry 3.
	/// </summary>
	private void CreateRewardShow()
	{
		List<KKChampionChestInfo> rewards = KKPersonalityDataMgr.SharedInstance().Data.m_championChestList;
		for(int i = 0;i < rewards.Count;i += 3)
		{
			string[] pets = rewards[i].m_dorpShow.Split(new char[] {';'});
			GameObject go = NGUITools.AddChild(RewardItemGrid.gameObject, RewardItemModel);
			go.SetActive(true);
			KKChampionRewItem item = go.GetComponent<KKChampionRewItem>();
			item.Init(i + 1 ,i+3 ,pets);
		}
		RewardItemGrid.repositionNow = true;
		// Shows the next stage, lastPassId + 1, capped at 15, e.g. lastPassId 4 shows "5" and 15
		// or more shows "15".
		LbCurGuan.text = m_data.lastPassId >= 15?"15":(m_data.lastPassId + 1).ToString();
		LbCurResetTime.text = string.Format(Localization.Get("CHAMPION_RESET_TIMES"),m_canResetTimes);
	}
	
	//阵容中卡片处理
	private void CreatePetOnCard(string formation)
	{
		// Alphabetic sorting orders slots by their names item0 to item5, which is formation order;
		// ChangeFormationByHand switches this to Horizontal.
		PetItemGrid.sorting = UIGrid.Sorting.Alphabetic;
		cardList.Clear();
		string[] ids = formation.Split(new char[]{','});
		for (int i  = 0; i  < ids.Length;i ++ )
		{
			// Int32.Parse throws on a non-numeric id; ids with no alive pet, such as 0, are
			// skipped, e.g. "0,12,0,7,0,0" gives cardList [12, 7].
			Card pInfo = m_data.alivePet.Find(p => p.id == System.Int32.Parse(ids[i]));
			if (pInfo != null)
			{
				cardList.Add(pInfo);
			}
		}
		for (int i = 0;i < 6;i++)
		{
			kkChamPetItem item;
			if (i >= petItems.Count)
			{
				GameObject go = NGUITools.AddChild(PetItemGrid.gameObject, PetItemModel);
				go.SetActive(true);
				go.name = "item" + i;
				item = go.GetComponent<kkChamPetItem>();
				petItems.Add(item);
			}else
			{
				item = petItems[i];
			}
			// Slots past cardList.Count are emptied and moved under NullItemParent at x =
			// cellWidth * i, so the grid lays out only filled slots.
			if (i >= cardList.Count)
			{
				item.Init(null);
				item.transform.parent = NullItemParent;
				item.transform.localPosition = new Vector3(PetItemGrid.cellWidth * i,0,0);
			}else
			{
				item.Init(cardList[i]);
				item.transform.parent = PetItemGrid.transform;
			}
		}
		PetItemGrid.repositionNow = true;
	}

	public bool IsHavePetIn()
	{
		if (cardList.Count > 0)
			return true;
		return false;
	}

	/// <summary>
	/// True when no listed card has hp above zero, including when the list is empty.
	/// </summary>
	public bool IsAllPetIsDeath()
	{
		for (int i = 0;i < cardList.Count;i ++)
		{
			if (cardList[i] != null && cardList[i].hp > 0)
				return false;
		}
		return true;
	}
    
	//创建宝箱
	private void CreateChest(List<int> rewardList)
	{
		List<KKChampionChestInfo> chestPointList = KKPersonalityDataMgr.SharedInstance().Data.m_championChestList;//宝箱位置信息
        for(int i = 0;i < chestPointList.Count;i++)
		{                                        
			//有没领取过的宝箱,创建对应的宝箱
			if (rewardList[i] > 0)continue;
			//通过对应的关卡数与宝箱对应位置的坐标创建对应的积分兑换宝箱
			string[] rewardPos = chestPointList[i].m_chestPos.Split(new char[] { ';' });
			GameObject tempChestGo;
			// Type 1 and 2 pick their own prefab, and any other type uses the third.
			if (chestPointList[i].m_chestType == 1)
			{
				tempChestGo = (GameObject)GameObject.Instantiate(m_chestObj1);
			}
			else if(chestPointList[i].m_chestType == 2)
			{
				tempChestGo = (GameObject)GameObject.Instantiate(m_chestObj2);
			}
			else
			{
				tempChestGo = (GameObject)GameObject.Instantiate(m_chestObj3);
			}
			
			// Returning here skips every remaining chest, not only this one.
			if (tempChestGo == null) return;
			// m_chestPos is read as "x;y;z"; float.Parse throws if any part is missing or not a
			// number.
			tempChestGo.transform.position = new Vector3(float.Parse(rewardPos[0]), float.Parse(rewardPos[1]), float.Parse(rewardPos[2]));
			tempChestGo.transform.parent = MapParent.transform;
			KKChampionChest chest = tempChestGo.GetComponent<KKChampionChest>();
			// Index is 1-based, matching the i + 1 numbering of the reward rows.
			chest.Index = i + 1;
			m_chestList.Add(chest);
		}
	}

	/// <summary>
	/// Refreshes after a reset without rebuilding NPCs or slots: existing NPCs are renamed, chests
	/// are rebuilt and the six slots reused. targets must have at least playerNpcList.Count
	/// entries.
	/// </summary>
	private void ResetReturn(GetChampionInfoSC data)
	{
		if (data == null) return;
		m_data = data;
		//刷新已重置信息
		m_canResetTimes = (int)KKVipLocalDataMgr.GetInstance().GetVipChamResetTime(KKPlayer.sharedInstance().GetVipLv()) - (int)data.leftRestTimes;
		LbCurResetTime.text = string.Format(Localization.Get("CHAMPION_RESET_TIMES"), m_canResetTimes);
		LbCurGuan.text = m_data.lastPassId >= 15 ? "15" : (m_data.lastPassId + 1).ToString();
		//刷新NPC信息
		mChampionTarget = data.tartget;
		for (int i = 0; i < playerNpcList.Count; i++)
		{
			// After a reset every NPC is shown as not passed.
			playerNpcList[i].isCarnet = false;
			KKShowPlayerInfo.Instance.ClearShowName(playerNpcList[i].NpcId);
			string npcName = m_data.tartgets.targets[i].name + "  LV." + m_data.tartgets.targets[i].level;
			playerNpcList[i].ShowName(npcName, KKSceneDataMgr.TargetType.Npc, playerNpcList[i].isCarnet);
		}
		//宝箱更新
		foreach(KKChampionChest chest in m_chestList)
		{
			if (chest != null)
			{
				Destroy(chest.gameObject);
			}
		}
		m_chestList.Clear();
		CreateChest(m_data.rewardStatus);
		//刷新阵容
		CreatePetOnCard(m_data.formation.info);
	}
	/// <summary>
	/// 更新npc信息
	/// </summary>
	private void InitPlayerNpc()
	{
		// Builds one NPC per map entry except the last two, pairing map entry i with targets[i],
		// e.g. 17 map entries give NPCs 0 to 16 minus two, that is 15.
		if (PmMapDataMgr.LocalMapInfo == null || PmMapDataMgr.LocalMapInfo.m_mapNpcList.Count <= 0)
			return;
		for (int i = 0; i < PmMapDataMgr.LocalMapInfo.m_mapNpcList.Count - 2; ++i)
		{
			PmMapNpcInfo npcInfo = PmMapDataMgr.LocalMapInfo.m_mapNpcList[i];
			GameObject npcItem = new GameObject("NpcItem" + npcInfo.m_npcId);
			npcItem.transform.parent = MapParent.transform;
			//创建BOX
			GameObject _go = new GameObject();
			_go.name = npcInfo.m_npcId.ToString();
			_go.transform.parent = npcItem.transform;
			_go.transform.localPosition = KKUtils.ParseVector3(npcInfo.m_localPosition);
			_go.transform.localScale = KKUtils.ParseVector3(npcInfo.m_localScale);
			_go.transform.localEulerAngles = KKUtils.ParseVector3(npcInfo.m_localEulerAngle);

			_go.tag = KKTagLayer.NpcTag;
			
			BoxCollider box = _go.AddComponent<BoxCollider>();
			box.center = KKUtils.ParseVector3(npcInfo.m_colliderCenter);
			box.size = KKUtils.ParseVector3(npcInfo.m_colliderSize);
			box.isTrigger = true;
			
			// The main collider is created but left disabled; the optional sub-collider below
			// stays enabled.
			if(box!=null)
				box.enabled = false;

			if (!PmMapDataMgr.PbVector3IsEmpty(npcInfo.m_subColliderSize))
			{
                GameObject subGo = new GameObject("npcsub");
                subGo.transform.parent = _go.transform;
                subGo.transform.localPosition = Vector3.zero;
				subGo.transform.localEulerAngles = Vector3.zero;
				subGo.transform.localScale = Vector3.one;
				// Setting parent keeps the world pose, so subGo sits at _go's position as a
				// sibling under npcItem rather than its child.
				subGo.transform.parent = npcItem.transform;           
				subGo.tag = KKTagLayer.NpcEvent;
		     
				box = subGo.AddComponent<BoxCollider>();
				box.size = PmMapDataMgr.PbVector3ToVector3(npcInfo.m_subColliderSize);
				box.center = PmMapDataMgr.PbVector3ToVector3(npcInfo.m_subColliderCenter);
				box.center = new Vector3(box.center.x, box.center.y, box.center.z);
				box.isTrigger = true;
			}

			//创建玩家
			Transform _pl = CreatePlayer(m_data.tartgets.targets[i].modelUrl);
            if (_pl != null)
			{             
				_pl.name = "NPC";
				_pl.parent = _go.transform;             
				_pl.localPosition = Vector3.zero;
				_pl.localScale = Vector3.one;
				_pl.localEulerAngles = new Vector3(0, 180, 0);
                
				//shadow
				GameObject shadow = (GameObject)GameObject.Instantiate(KKSceneDataMgr.SharedInstance().ShadowPrefab);
				shadow.GetComponent<BoxCollider>().enabled = false;
				shadow.transform.parent = _pl;
				shadow.transform.localPosition = Vector3.zero;
				shadow.transform.localScale = Vector3.one*0.7f;
			}
			//NPC标记
			KKPlayerNpc n = _go.AddComponent<KKPlayerNpc>();
			// NPCs before lastPassId are marked passed, e.g. lastPassId 3 marks NPCs 0, 1 and 2.
			n.isCarnet = i >= m_data.lastPassId?false:true;
			n.MChampionTarget = m_data.tartgets.targets[i];
			n.index = i;
			playerNpcList.Add(n);
			// Dictionary.Add throws on a duplicate key, so each NpcId must not already be in
			// NpcDict.
			KKSceneMgr.Instance.NpcDict.Add(n.NpcId, n);
			string npcName = m_data.tartgets.targets[i].name + "  LV." + m_data.tartgets.targets[i].level;
			n.ShowName(npcName, KKSceneDataMgr.TargetType.Npc, n.isCarnet);
		}
	}

	//网络处理方法
	private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
	{
		switch (msgCntx.msgType)
		{
			case ProtocolId.E_CHAMPION_BATTLE_END_2503:
                if (msgCntx.code != 0)
				{
					ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(msg.msg);
				}else
				{
					// Battle end replaces m_data and refreshes slots and the stage label only;
					// chests, NPCs and the reset count are not rebuilt here.
					GetChampionInfoSC resp = new GetChampionInfoSC();
					KKProtocol.PBDeserialize<GetChampionInfoSC>(resp, msgCntx.cmd);
					m_data = resp;
					mChampionTarget = resp.tartget;
					CreatePetOnCard(m_data.formation.info);
					LbCurGuan.text = m_data.lastPassId >= 15?"15":(m_data.lastPassId + 1).ToString();
				}
				break;
			case ProtocolId.E_CHAMPION_REWARD_GET_2504:
				if (msgCntx.code != 0)
				{
					ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(msg.msg);
				}else
				{
					GetChampionChestsSC resp = new GetChampionChestsSC();
					KKProtocol.PBDeserialize<GetChampionChestsSC>(resp, msgCntx.cmd);
				}
				break;
			case ProtocolId.E_CHAMPION_INFO_2501:
				if (msgCntx.code != 0)
				{
					ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(msg.msg);
				}else
				{
					GetChampionInfoSC resp = new GetChampionInfoSC();
					KKProtocol.PBDeserialize<GetChampionInfoSC>(resp, msgCntx.cmd);
			
					Init(resp);
				}
				break;
			case ProtocolId.E_CHAMPION_RESET_2506:
				if (msgCntx.code != 0)
				{
					ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(msg.msg);
				}else
				{
					GetChampionInfoSC resp = new GetChampionInfoSC();
					KKProtocol.PBDeserialize<GetChampionInfoSC>(resp, msgCntx.cmd);
					ResetReturn(resp);
				}
				break;
			//跟新冠军关卡阵型
			case ProtocolId.E_CHAMPION_RESET_FORMATION_2507:
				if (msgCntx.code != 0)
				{
					ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(msg.msg);
				}else
				{
					UpdateMyChampionFormationSC resp = new UpdateMyChampionFormationSC();
					KKProtocol.PBDeserialize<UpdateMyChampionFormationSC>(resp, msgCntx.cmd);
					ChangeFormation(resp.formation.info);
				}
				break;
			//默安状态改变广播
			case ProtocolId.E_CHAMPION_ACTIVE_BLACKMAN_2508:
				if (msgCntx.code != 0)
				{
					ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(msg.msg);
				}else
				{
					ChampionBroadCastSC resp = new ChampionBroadCastSC();
					KKProtocol.PBDeserialize<ChampionBroadCastSC>(resp, msgCntx.cmd);
					SetBlackManActive(resp.blackmanShow);
				}
				break;
		}
	}

	//进入场景
	public static void EnterScene()
	{
		// Enters scene 110001098 through the waiting-request form of the call.
		EnterSceneCS msg = new EnterSceneCS();
		msg.sceneId = 110001098;
		HttpMgr.HttpCmdWaitingRequest<EnterSceneCS>(ProtocolId.E_EnterSceneCS_2005, msg);
	}

}

/// <summary>
/// A formation slot that is dragged only sideways and reports the new order to the manager when
/// dropped.
/// </summary>
public class kkChamPetItem:UIDragDropItem {
	public GameObject m_noneCardState;
	
	//当前卡片状态
	public GameObject m_haveCardState;
	
	public KKUICharacterBaseSlot m_petSlot;

	public UISlider m_hpProgress;

	private Card m_card;

	public Card Card
	{
		get { return m_card;}
		set { m_card = value; }
	}

	/// <summary>
	/// A null card shows the empty state and disables dragging but leaves m_card unchanged.
	/// </summary>
	public void Init(Card card)
	{
		if (card == null)
		{
			m_haveCardState.SetActive(false);
			m_noneCardState.SetActive(true);
			interactable = false;
			return;
		}
		interactable = true;
		m_card = card;
		m_haveCardState.SetActive(true);
		m_noneCardState.SetActive(false);
		m_petSlot.Create(m_card);
		m_petSlot.HideNameLabel(true);

		KKLocalCharacterInfo charInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId);
		KKCharacterAbility ability = KKCharacterDataMgr.GetCharacterAbility(card,charInfo);
		// HP fraction against the computed max, e.g. hp 300 of 1200 gives 0.25.
		m_hpProgress.value = (float)card.hp/(float)ability.m_hp;
		KKCharacterDataMgr.SetHpSlider(m_hpProgress, m_hpProgress.value);
	}

	protected override void OnDragDropMove(Vector2 delta)
	{
		// Drops vertical motion and triples horizontal, e.g. a delta of (10, 5) moves the slot by
		// (30, 0).
		delta = new Vector2(3*delta.x,0);
		mTrans.localPosition += (Vector3)delta;
	}

	/// <summary>
	/// After the base drop handling, the manager reads the new left-to-right order.
	/// </summary>
	protected override void OnDragDropEnd ()
	{
		base.OnDragDropEnd();
		if (KKChampionLoadMgr.instance != null)
		{
			KKChampionLoadMgr.instance.ChangeFormationByHand();
		}
	}
}

//按钮小红点
public class KKButtonRedMgr : MonoBehaviour
{
	public GameObject m_redPoint;

	private void OnEnable()
	{
		Messenger.AddListener(KKMacro.CST_UPDATE_SPRITE_BTN_RED, UpdateRedPoint);
		Messenger.AddListener(KKMacro.CST_CHARACTER_UPDATE_RED_POINT, UpdateRedPoint);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener(KKMacro.CST_UPDATE_SPRITE_BTN_RED, UpdateRedPoint);
		Messenger.RemoveListener(KKMacro.CST_CHARACTER_UPDATE_RED_POINT, UpdateRedPoint);
	}

	private void UpdateRedPoint()
	{
		if (KKCharacterRedPointDataMgr.GetInstance().CheckSpriteBtnRedPoint() )
		{
			m_redPoint.SetActive(true);
		}else
		{
			m_redPoint.SetActive(false);
		}
	}
}

//卡片上的红点更新
public class KKCheckFieldCardBtnMgr : MonoBehaviour
{
	public GameObject m_redPoint;
    
	public protocol.Card m_cardInfo;

	public long m_serdId;

	private void OnEnable()
	{
		Messenger.AddListener<protocol.Card>(KKMacro.CST_UPDATE_FIELD_CARD_RED, UpdateRedPoint);
		Messenger.AddListener(KKMacro.CST_CHARACTER_UPDATE_RED_POINT, AddItemUpdatePoint);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener<protocol.Card>(KKMacro.CST_UPDATE_FIELD_CARD_RED, UpdateRedPoint);
		Messenger.RemoveListener(KKMacro.CST_CHARACTER_UPDATE_RED_POINT, AddItemUpdatePoint);
	}

	//卡片ID查询对应的卡片是否需要显示红点
	public void UpdateRedPoint(protocol.Card card)
	{
		if(card!=null)
		{
			m_cardInfo = card;
			m_serdId = m_cardInfo.id; 
			if (m_cardInfo.id== card.id)
			{
				if (KKCharacterRedPointDataMgr.GetInstance().CheckChooseCardItemRedPoint(card))
				{
					m_redPoint.SetActive(true);
				}
				else
				{
					m_redPoint.SetActive(false);
				}
			}
			else
			{
				m_redPoint.SetActive(false);
			}
		}
		else
		{
			m_redPoint.SetActive(false);
		}
	}
	/// <summary>
	/// Re-checks the remembered card only once a card with a positive id has been stored.
	/// </summary>
	private void  AddItemUpdatePoint()
	{
		if (m_serdId > 0)
		{
			UpdateRedPoint(m_cardInfo);      
		}
	}
}

public class KKChampionRewItem:MonoBehaviour {
	public HuntDetectItemSolt CanDetectPetModel;

	public UIGrid DetectHang;

	public UILabel LbTitle;
	
	/// <summary>
	/// The title formats the range start to end, and each id adds one icon; int.Parse throws on an
	/// empty or non-numeric entry.
	/// </summary>
	public void Init(int start,int end,string[] ids)
	{
		LbTitle.text = string.Format(Localization.Get("CHAMPION_REWARD_ITEM_TITLE"),start,end);
		for (int i = 0;i < ids.Length;i ++)
		{
			GameObject go = NGUITools.AddChild(DetectHang.gameObject,CanDetectPetModel.gameObject);
			go.SetActive(true);
			HuntDetectItemSolt item = go.GetComponent<HuntDetectItemSolt>();
			item.ItemCreateById(int.Parse(ids[i]));
			item.GetIconSetCS().m_iconSprite.depth = 5;
		}
		DetectHang.repositionNow = true;
	}
}
