/*
 * Drives an equipment forging panel with two views. One is a forging view listing the materials
 * and the gold and ore cost, with a forge button; the other is an acquisition view listing the
 * stages that drop the item. CreateEquipmentCompound instantiates the prefab and calls Show, which
 * makes the given item the root of a breadcrumb chain. Clicking a material broadcasts
 * CST_NEED_COMPOUND_EQUIPMENTCLICK, which CompoundNeedEquipmentListen turns into a new breadcrumb
 * and a rebuilt view. CompoundEquipment sends the forging request, and NetworkProc passes a
 * successful reply to FinishCompoundEquipment, which refreshes labels and schedules delayed
 * follow-ups with Invoke. The material slot list, owned-count list and needed-count list are
 * filled together and share indices.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKEquipmentCompoundPanel : MonoBehaviour {
	/// <summary>
	/// Set in Start, found by GetInstance through FindObjectOfType when still null, and reset to
	/// null in OnDestroy.
	/// </summary>
	public static KKEquipmentCompoundPanel m_self;
	
	public KKUIItemBaseSlot				m_currEquipmentSlot;//决定装备的节点
	public UIGrid						m_compoundNodeGrid;//可合成装备的Grid
	public KKUIItemBaseSlot				m_needCompoundEquipmentSlot;//当前需要合成装备
	public UILabel						m_needCompoundEquipmentName;//需要合成装备名称
	public UILabel						m_needGetEquipmentName;//需要获取装备名称
	public UIGrid						m_compoundMateralNodeGrid;//所需材料的Grid
	/// <summary>
	/// One slot object per material of the item being shown, in the same index order as
	/// m_haveMateraialNumList and m_needMaterialNumList.
	/// </summary>
	public List<GameObject> 			m_materialsList = new List<GameObject>();	//所需材料的材料slot list
	/// <summary>
	/// Filled once, from the first InitCompoundEquipment call only, so it holds the root item's
	/// material slots.
	/// </summary>
	public List<GameObject> 			m_materialOneKeyList = new List<GameObject>();	//一键合成用的材料slot list
	public UILabel						m_expendGoldLabel;//金钱消耗
	public UILabel						m_expendOreLabel;//矿石消耗
	public GameObject					m_compoundState;//合成状态
	public GameObject					m_GetEquipmentState;//获取状态
	public UIGrid						m_gotWayGrid;//获取途径的Grid
	public GameObject					m_oneLine;
	public GameObject					m_twoLine;
	public GameObject					m_threeLine;
	public GameObject					m_fourLine;
	public GameObject					m_twoArrow;
	public GameObject					m_threeArrow;
	public GameObject					m_compoundBtn;//合成按钮
	public GameObject					m_oneKeyCompoundBtn;//一键合成按钮
	public GameObject					m_backCompoundBtn;//返回合成按钮
	public GameObject					m_nullCompoundStage;//无关卡获取，该入口在活动或信息中
	public GameObject					m_oneKeyCoverBg;//一键合成时把周围全部覆盖住
	/// <summary>
	/// Breadcrumb chain: index 0 is m_currEquipmentSlot and later entries are clones added by
	/// CreateCompoundEquipment. Its Count drives ShowArrow and BackCompoundBtnListen.
	/// </summary>
	public List<KKUIItemBaseSlot>		m_compoundEquipmentList = new List<KKUIItemBaseSlot>();//合成中可合成的装备list
	public List<KKUIItemBaseSlot>		m_deleteCompoundEquipmentList = new List<KKUIItemBaseSlot>();//所有的合成装备		
	/// <summary>
	/// Id of the item whose materials are shown; set by InitCompoundEquipment, sent in the forging
	/// request and compared against the root in DelayOneKey.
	/// </summary>
	public int							m_compoundEquipmentId = 0;//当前合成装备的serId
	public List<GameObject>				m_getStageItemList = new List<GameObject>();//获取途径关卡Item
	public List<int>					m_needMaterialNumList = new List<int>();//所需材料数量
	/// <summary>
	/// Owned-count entries per material, either taken from the item data manager or created with a
	/// count of 0; NetworkProc rewrites their itemCount on backpack updates.
	/// </summary>
	public List<protocol.ItemMsg>		m_haveMateraialNumList = new List<protocol.ItemMsg>();//携带材料的数量list
	/// <summary>
	/// Effect clones made by CreateLineEffect; their indices follow the fixed layout that Delay and
	/// _Delay address, and ClearEffect empties the list.
	/// </summary>
	private List<GameObject>			m_lineEffectList = new List<GameObject>(); //才进度条的动画list
	public GameObject					m_lineEffect;											
	/// <summary>
	/// Cached costs so FinishCompoundEquipment can recolor the cost labels without reading the
	/// forging table again.
	/// </summary>
	private int							m_needCompoundGoldNum;
	private int							m_needCompoundOreNum;
	/// <summary>
	/// Stays false until the first InitCompoundEquipment copies its materials into
	/// m_materialOneKeyList.
	/// </summary>
	private bool						IsOneKey;
	private KKItemDataMgr				m_ItemDataMgr;
	
	public KKEquipmentCompoundPanel()
	{

	}
	
	public static KKEquipmentCompoundPanel GetInstance()
	{
		// Covers calls made before Start has run, such as right after the prefab is instantiated.
		if (m_self == null)
		{
			m_self = FindObjectOfType<KKEquipmentCompoundPanel>();
		}
		return m_self;
	}
	
	void Start()
	{
		m_ItemDataMgr = KKItemDataMgr.SharedInstance();
		m_self = this;
		
		// Button callbacks are wired once here; UnsetBtnsCallback clears the same three.
		UIEventListener.Get(m_compoundBtn).onClick = CompoundBtnListen;
		UIEventListener.Get(m_backCompoundBtn).onClick = BackCompoundBtnListen;
		UIEventListener.Get(m_oneKeyCompoundBtn).onClick = OneKeyCompoundListen;
	}
	
	void OnEnable()
	{
		// Subscribed only while enabled and removed in OnDisable, so a disabled panel gets no
		// material clicks or network replies.
		Messenger.AddListener<KKUIItemBaseSlot>(KKMacro.CST_NEED_COMPOUND_EQUIPMENTCLICK, CompoundNeedEquipmentListen);
		Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener<KKUIItemBaseSlot>(KKMacro.CST_NEED_COMPOUND_EQUIPMENTCLICK, CompoundNeedEquipmentListen);
		Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}
	
	void OnDestroy()
	{
		m_self = null;
		// Static one-key state outlives the panel, so it is reset here for the next panel to open
		// in normal mode.
		ClearStaticData();
	}

	void ClearStaticData()
	{
		KKItemDataMgr.isOneKeyCompound = false;
		if (m_ItemDataMgr != null)
		{
			m_ItemDataMgr.m_oneKeyCompoundIdList.Clear();	
		}
	}
	
	public void UnsetBtnsCallback()
	{
		UIEventListener.Get(m_compoundBtn).onClick = null;
		UIEventListener.Get(m_backCompoundBtn).onClick = null;
		UIEventListener.Get(m_oneKeyCompoundBtn).onClick = null;
	}
	
	/// <summary>
	/// 一键合成装备.
	/// </summary>
	private void OneKeyCompoundListen(GameObject go)
	{
		// Finds the first material slot whose item id is in the one-key id list and simulates
		// clicking it, which drills into that material. It then runs a timed chain: forge the
		// material at 2.0s, click the root slot at 3.5s, and forge the root at 3.7s. The return
		// limits this to one chain.
		for (int i = 0; i < m_materialsList.Count; i++)
		{
			for (int j = 0; j < m_ItemDataMgr.m_oneKeyCompoundIdList.Count; j++)
			{
				if(m_materialsList[i].GetComponent<KKMateralCompoundSlot>().GetItemSerId() == m_ItemDataMgr.m_oneKeyCompoundIdList[j])
				{
					// The cover blocks input during the timed chain; DelayOneKeyCoverBg hides it
					// one second after a successful forge reply.
					m_oneKeyCoverBg.SetActive(true);
					Messenger.Broadcast<KKUIItemBaseSlot>(KKMacro.CST_NEED_COMPOUND_EQUIPMENTCLICK, m_materialsList[i].GetComponent<KKMateralCompoundSlot>());
					// Invoke looks methods up by name string, so renaming CompoundEquipment or
					// ClickCurrrEquipment would stop these steps without a compile error.
					Invoke("CompoundEquipment", 2.0f);
					Invoke("ClickCurrrEquipment", 3.5f);
					Invoke("CompoundEquipment", 3.7f);
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// 合成装备的按钮.
	/// </summary>
	private void CompoundBtnListen(GameObject go)
	{	
		CompoundEquipment();
	}
	
	private void ClickCurrrEquipment()
	{
		// Triggers the root breadcrumb slot's own click handling.
		m_currEquipmentSlot.GetComponent<KKEquipmentCompoundSlot>().ClickHandler();		
	}
	
	/// <summary>
	/// 合成装备.
	/// </summary>
	private void CompoundEquipment()
	{
		// Walks the material list. On each pass it checks gold first, then that material's owned
		// count, then ore, showing a popup for the first shortage. Only the material check breaks
		// out, so with three materials and too little gold, the gold popup is requested three
		// times.
		LocalDataProto.KKLocalEquipmentForging data = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(m_compoundEquipmentId);
		for(int i = 0; i < data.m_matItemList.Count; i++)
		{
			if (KKPlayer.sharedInstance().GetGold() < data.m_forgingNeedGold)
			{
				KKPopupWindow.ShowPopupWindow(Localization.Get("GOLD_INSUFFICIENT"));
			}
			else 
			{
				if(m_haveMateraialNumList[i].itemCount < m_needMaterialNumList[i])
				{
					KKPopupWindow.ShowPopupWindow(Localization.Get("MATERIAL_NUM_INSUFFICIENT"));
					break;
				}
				else if (KKPlayer.sharedInstance().GetCityOre() < data.m_forgingNeedOrc)
				{
					KKPopupWindow.ShowPopupWindow(Localization.Get("ORE_NUM_INSUFFICIENT"));
				}
			}
			// The request goes out only on the last pass and only if gold, ore and the last
			// material all suffice. An earlier short material has already hit the break, so with
			// materials [A, B] and A short, nothing is sent. An empty material list sends nothing
			// either.
			if(KKPlayer.sharedInstance().GetGold() >= data.m_forgingNeedGold && KKPlayer.sharedInstance().GetCityOre() >= data.m_forgingNeedOrc && 
				m_haveMateraialNumList[data.m_matItemList.Count -1].itemCount >= m_needMaterialNumList[data.m_matItemList.Count -1] && i == data.m_matItemList.Count -1)
			{
				protocol.StartForgingCS equipmentCSInfo = new protocol.StartForgingCS();
				equipmentCSInfo.itemId = m_compoundEquipmentId;
				HttpMgr.HttpCmdRequest(KKNetworkProtocol.ProtocolId.E_FORGING_EQUIPMENT_1141, equipmentCSInfo,true);
			}
		}
	}
	
	/// <summary>
	/// 返回按钮.
	/// </summary>
	public void BackCompoundBtnListen(GameObject go)
	{
		// Re-clicks the second-to-last breadcrumb. For example, with [root, A, B] it clicks A.
		// With only the root there is nothing to go back to.
		if(m_compoundEquipmentList.Count > 1)
		{
			m_compoundEquipmentList[m_compoundEquipmentList.Count - 2].GetComponent<KKEquipmentCompoundSlot>().ClickHandler();
		}
	}
	
	public void Show(KKUIItemBaseSlot slot)
	{
		SetEquipmentCompoundSlot(slot);
		// Any classification other than E_WHITE_EQUIPMENT gets the forging view with a forge
		// button. The static one-key flag picks the one-key button instead and is consumed here.
		// White items get the acquisition view.
		if(KKItemDataMgr.CompoundEquiType.E_WHITE_EQUIPMENT != KKItemDataMgr.SharedInstance().IsCompoundEquipment(slot.GetItemSerId()))
		{
			if (!KKItemDataMgr.isOneKeyCompound)
			{
				ChangeCompound();
			}
			else 
			{
				ChangeOneKeyComound();
				KKItemDataMgr.isOneKeyCompound = false;
			}
		}
		else 
		{
			GetEquipmentWay(slot);
		}
	}
	
	/// <summary>
	/// 创建合成装备的界面.
	/// </summary>
	public static KKEquipmentCompoundPanel CreateEquipmentCompound(Transform parent, KKUIItemBaseSlot slot)
	{
		// Loaded from Resources by path; local position and scale are set after parenting, so
		// placement is relative to parent.
		GameObject tempObject = (GameObject)Instantiate(Resources.Load("EquimentCompound/EquipmentCompoundWindow_UI Root"));
		tempObject.transform.parent = parent;
		tempObject.transform.localPosition = new Vector3(240.0f, -20.0f, -800.0f);
		tempObject.transform.localScale = Vector3.one;
		KKItemDataMgr.SharedInstance().IsCompoundEquipment(slot.GetItemSerId());
		
		KKEquipmentCompoundPanel equipComp = tempObject.GetComponent<KKEquipmentCompoundPanel>();
		equipComp.Show(slot);
		return equipComp;
	}
	
	/// <summary>
	/// 更换成合成按键.
	/// </summary>
	public void ChangeCompound()
	{
		m_compoundBtn.SetActive(true);
		m_oneKeyCompoundBtn.SetActive(false);
	}
	
	/// <summary>
	/// 更改一键合成按键.
	/// </summary>
	public void ChangeOneKeyComound()
	{
		m_compoundBtn.SetActive(false);
		m_oneKeyCompoundBtn.SetActive(true);
	}
	
	private void MovePanel()
	{
		KKMoveTowards.Create(this.gameObject, 5000, 0, new Vector3(this.gameObject.transform.localPosition.x+280.0f, this.gameObject.transform.localPosition.y, -1000.0f), null, true);
	}
	
	/// <summary>
	/// 设置合成装备.
	/// </summary>
	private void SetEquipmentCompoundSlot(KKUIItemBaseSlot compoundslot)
	{
		// The root slot takes the clicked item's data and is appended to the breadcrumb list,
		// becoming index 0 on a fresh panel.
		m_currEquipmentSlot.ReCreate(compoundslot.m_itemData);
		m_compoundEquipmentList.Add(m_currEquipmentSlot);
		
		// Highlights the root with the selected frame sprite for its quality, then broadcasts
		// CST_BACKPACK_HIDE_SELECTED_FRAME with this slot.
		m_currEquipmentSlot.m_selectedSprite.spriteName = KKItemDataMgr.GetQualityFrameLightSprite(m_currEquipmentSlot.m_itemData.m_localItem.m_qulity);
		m_currEquipmentSlot.m_selectedSprite.gameObject.SetActive (true);
		Messenger.Broadcast<KKUIItemBaseSlot>(KKMacro.CST_BACKPACK_HIDE_SELECTED_FRAME, m_currEquipmentSlot);
		
		// Only forgeable roots build the material view here; white roots are routed to
		// GetEquipmentWay by Show.
		if(KKItemDataMgr.CompoundEquiType.E_WHITE_EQUIPMENT != KKItemDataMgr.SharedInstance().IsCompoundEquipment(m_currEquipmentSlot.GetItemSerId()))
		{
			InitCompoundEquipment(compoundslot);
		}
	}
	
	/// <summary>
	/// 合成所需装备的点击.
	/// </summary>
	private void CompoundNeedEquipmentListen(KKUIItemBaseSlot slot)
	{
		// Resets to the normal forge button. Both branches append a breadcrumb; an item with a
		// forging entry then gets the material view, and any other item gets its drop stages.
		ChangeCompound();
		if(null != KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(slot.GetItemSerId()))
		{
			CreateCompoundEquipment(slot);
			InitCompoundEquipment(slot);
		}
		else 
		{
			CreateCompoundEquipment(slot);
			GetEquipmentWay(slot);
		}
	}
	
	/// <summary>
	/// 装备获取路径.
	/// </summary>
	private void GetEquipmentWay(KKUIItemBaseSlot slot)
	{
		// Swaps to the acquisition state. The back button is hidden only when the root itself is
		// white, where the breadcrumb list has just one entry.
		m_compoundState.SetActive(false);
		m_GetEquipmentState.SetActive(true);
		if (KKItemDataMgr.CompoundEquiType.E_WHITE_EQUIPMENT == KKItemDataMgr.SharedInstance().IsCompoundEquipment(m_currEquipmentSlot.GetItemSerId()))
		{
			m_backCompoundBtn.SetActive(false);
		}
		
		LocalDataProto.KKLocalItemInfo equipInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo(slot.GetItemSerId());
		m_needGetEquipmentName.text = KKItemDataMgr.GetItemNameByQuality(equipInfo.m_name, equipInfo.m_qulity);
		// Creates one shortcut item per dropping level, or shows m_nullCompoundStage when there
		// are none. The created items are destroyed only by ClearGetStageItem.
		if(equipInfo.m_droppingLevelList.Count > 0)
		{
			m_nullCompoundStage.SetActive(false);
			for(int i = 0; i < equipInfo.m_droppingLevelList.Count; i++)
			{
				GameObject tempObject = Instantiate(Resources.Load("EquimentCompound/CompoundStageShortcutItem")) as GameObject;
				tempObject.transform.parent = m_gotWayGrid.transform;
				tempObject.transform.localPosition = Vector3.zero;
				tempObject.transform.localScale = Vector3.one;
				
				m_getStageItemList.Add(tempObject);
				
				KKShowInfoItem info = tempObject.GetComponent<KKShowInfoItem>();
				info.Create(equipInfo.m_droppingLevelList[i]);
			}
			// Asks the UIGrid to lay out its new children on its next update.
			m_gotWayGrid.repositionNow = true;
		}
		else
		{
			m_nullCompoundStage.SetActive(true);
		}
	}
	
	public void ShowArrow()
	{
		// Arrows follow the breadcrumb count from 1 to 3; larger counts leave them as they were.
		switch(m_compoundEquipmentList.Count)
		{
		case 1:
			m_twoArrow.SetActive(false);
			m_threeArrow.SetActive(false);
			break;
		case 2:
			m_twoArrow.SetActive(true);
			m_threeArrow.SetActive(false);
			break;
		case 3:
			m_twoArrow.SetActive(true);
			m_threeArrow.SetActive(true);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// 创建合成装备，得到合成装备.
	/// </summary>
	private void CreateCompoundEquipment(KKUIItemBaseSlot slot)
	{
		// Clones the root slot's object so the breadcrumb has the same components, then re-creates
		// it with the clicked item's data at 0.9 scale.
		GameObject tempObject = (GameObject)Instantiate(m_currEquipmentSlot.gameObject);
		tempObject.transform.parent = m_compoundNodeGrid.transform;
		tempObject.transform.localPosition = Vector3.zero;
		tempObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.0f);
		tempObject.GetComponent<KKEquipmentCompoundSlot>().ReCreate(slot.m_itemData);
		m_compoundEquipmentList.Add(tempObject.GetComponent<KKEquipmentCompoundSlot>());
		ShowArrow();
		
		Messenger.Broadcast<KKUIItemBaseSlot>(KKMacro.CST_BACKPACK_HIDE_SELECTED_FRAME, slot);
		tempObject.GetComponent<KKEquipmentCompoundSlot>().m_selectedSprite.gameObject.SetActive (true);
		
		m_compoundNodeGrid.repositionNow = true;
	}
	
	/// <summary>
	/// 初始化合成装备.
	/// </summary>
	public void InitCompoundEquipment(KKUIItemBaseSlot slot)
	{	
		// Clearing first keeps the three parallel material lists empty before they are refilled,
		// so their indices match this forging entry.
		ClearMaterials();
		
		m_needCompoundEquipmentSlot.ReCreate(slot.m_itemData);
		m_compoundEquipmentId = m_needCompoundEquipmentSlot.GetItemSerId();
		LocalDataProto.KKLocalItemInfo localInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo(slot.GetItemSerId());
		m_needCompoundEquipmentName.text = KKItemDataMgr.GetItemNameByQuality(localInfo.m_name, localInfo.m_qulity);
		
		LocalDataProto.KKLocalEquipmentForging equipForgingInfo = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(slot.GetItemSerId());
		m_needCompoundGoldNum = equipForgingInfo.m_forgingNeedGold;
		m_needCompoundOreNum = equipForgingInfo.m_forgingNeedOrc;
		// Affordable costs show the plain number in one color; a shortfall shows the localized
		// warning format in another. FinishCompoundEquipment repeats this after a forge.
		if(equipForgingInfo.m_forgingNeedGold > KKPlayer.sharedInstance().GetGold())
		{
			m_expendGoldLabel.color = new Color(1.0f, 1.0f, 1.0f);
			m_expendGoldLabel.text = string.Format(Localization.Get("NOT_ENOUGH_GOLD_FORGING"), equipForgingInfo.m_forgingNeedGold); 
		}
		else 
		{
			m_expendGoldLabel.color = new Color(0.9f, 0.8f, 0.7f);
			m_expendGoldLabel.text = equipForgingInfo.m_forgingNeedGold.ToString(); 
		}
		
		if(equipForgingInfo.m_forgingNeedOrc > KKPlayer.sharedInstance().GetCityOre())
		{
			m_expendOreLabel.color = new Color(1.0f, 1.0f, 1.0f);
			m_expendOreLabel.text = string.Format(Localization.Get("NOT_ENOUGH_GOLD_FORGING"), equipForgingInfo.m_forgingNeedOrc); 
		}
		else 
		{
			m_expendOreLabel.color = new Color(0.9f, 0.8f, 0.7f);
			m_expendOreLabel.text = equipForgingInfo.m_forgingNeedOrc.ToString(); 
		}

		// For each material it builds a slot from a prefab, plus an item record from the player's
		// inventory, or one with a count of 0 when the manager has none.
		for(int i = 0; i < equipForgingInfo.m_matItemList.Count; i++)
		{
			GameObject tempObject = (GameObject)Instantiate(Resources.Load("EquimentCompound/UIMateralCompoundSlot"));
			tempObject.transform.parent = m_compoundMateralNodeGrid.transform;
			tempObject.transform.localPosition = Vector3.zero;
			tempObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.0f);
			m_materialsList.Add(tempObject);
			
			KKMateralCompoundSlot materalSlot = tempObject.GetComponent<KKMateralCompoundSlot>();			
			KKUIItemBaseItem tempItem = new KKUIItemBaseItem();
			protocol.ItemMsg pbItem = new protocol.ItemMsg();
			pbItem.itemId = equipForgingInfo.m_matItemList[i].m_id;
			
			LocalDataProto.KKLocalItemInfo localData = KKItemDataMgr.SharedInstance().GetLocalItemInfo(equipForgingInfo.m_matItemList[i].m_id);
			if(null == KKItemDataMgr.SharedInstance().GetPbItemInfo(equipForgingInfo.m_matItemList[i].m_id))
			{
				pbItem.itemCount = 0;
			}
			else
			{
				pbItem = KKItemDataMgr.SharedInstance().GetPbItemInfo(equipForgingInfo.m_matItemList[i].m_id);
			}
			tempItem.m_pbItem = pbItem;
			tempItem.m_iconName = "test01";
			tempItem.m_localItem = localData;
			tempObject.GetComponent<KKMateralCompoundSlot>().m_MateralNameLabel.text = KKItemDataMgr.GetItemNameByQuality(localData.m_name, localData.m_qulity);
			tempObject.GetComponent<KKMateralCompoundSlot>().m_needmateralNum = equipForgingInfo.m_matItemList[i].m_amount;
			materalSlot.m_itemData = tempItem;
			materalSlot.CreateIconSet();
			m_haveMateraialNumList.Add(pbItem);
			m_needMaterialNumList.Add(equipForgingInfo.m_matItemList[i].m_amount);
			// The amount label reads owned/needed, such as "3/5". Because 3 < 5, the label is then
			// replaced by the localized shortage format with the same two numbers.
			materalSlot.SetAmountLabelEx(pbItem.itemCount + "/" +  equipForgingInfo.m_matItemList[i].m_amount);
			if(pbItem.itemCount < equipForgingInfo.m_matItemList[i].m_amount)
			{
				materalSlot.GetIconSetCS().m_amountLabel.color = new Color(1.0f, 1.0f, 1.0f);
				materalSlot.GetIconSetCS().m_amountLabel.text = string.Format(Localization.Get("NOT_ENOUGH_MATERIAL"), pbItem.itemCount, equipForgingInfo.m_matItemList[i].m_amount); 
			}	
		}
		
		// Only the first call records materials for one-key use, so later drill-downs do not
		// change m_materialOneKeyList.
		if(!IsOneKey)
		{
			for (int i = 0; i < m_materialsList.Count; i++)
			{
				m_materialOneKeyList.Add(m_materialsList[i]);	
			}
			IsOneKey = true;
		}		
		
		m_compoundMateralNodeGrid.repositionNow = true;
		// Shows the connector line graphic matching 1 to 4 materials; other counts leave the lines
		// unchanged. CreateLineEffect later picks its layout by which line is active.
		switch(equipForgingInfo.m_matItemList.Count)
		{
		case 1:
			m_oneLine.SetActive(true);
			m_twoLine.SetActive(false);
			m_threeLine.SetActive(false);
			m_fourLine.SetActive(false);
			break;
		case 2:
			m_oneLine.SetActive(false);
			m_twoLine.SetActive(true);
			m_threeLine.SetActive(false);
			m_fourLine.SetActive(false);
			break;
		case 3:
			m_oneLine.SetActive(false);
			m_twoLine.SetActive(false);
			m_threeLine.SetActive(true);
			m_fourLine.SetActive(false);
			break;
		case 4:
			m_oneLine.SetActive(false);
			m_twoLine.SetActive(false);
			m_threeLine.SetActive(false);
			m_fourLine.SetActive(true);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// 清除当前材料.
	/// </summary>
	private void ClearMaterials()
	{
		// Destroys the slot objects and empties all three parallel lists together.
		for (int i = 0; i < m_materialsList.Count; i++)
		{
			Destroy(m_materialsList[i]);
		}
		m_materialsList.Clear();
		m_haveMateraialNumList.Clear();
		m_needMaterialNumList.Clear();
	}
	
	public void ClearGetStageItem()
	{
		for (int i = 0; i < m_getStageItemList.Count; i++)
		{
			Destroy(m_getStageItemList[i]);
		}
		m_getStageItemList.Clear();
	}
	
	private void FinishCompoundEquipment()
	{
		// Hides the cover after 1s and broadcasts CST_MATERAL_NUM_SUBTRACT once per material id.
		// It then recolors the cost labels against the player's current gold and ore, and after
		// 0.1s runs DelayOneKey and DelayUpdateSlotData.
		Invoke("DelayOneKeyCoverBg", 1.0f);
		LocalDataProto.KKLocalEquipmentForging data = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(m_needCompoundEquipmentSlot.GetItemSerId());
		for(int i = 0; i < data.m_matItemList.Count; i++)
		{
			Messenger.Broadcast<long>(KKMacro.CST_MATERAL_NUM_SUBTRACT, data.m_matItemList[i].m_id);
		}
		
		if(m_needCompoundGoldNum > KKPlayer.sharedInstance().GetGold())
		{
			m_expendGoldLabel.color = new Color(1.0f, 1.0f, 1.0f);
			m_expendGoldLabel.text = string.Format(Localization.Get("NOT_ENOUGH_GOLD_FORGING"), m_needCompoundGoldNum); 
		}
		else 
		{
			m_expendGoldLabel.color = new Color(0.9f, 0.8f, 0.7f);
			m_expendGoldLabel.text = m_needCompoundGoldNum.ToString(); 
		}
		
		if(m_needCompoundOreNum > KKPlayer.sharedInstance().GetCityOre())
		{
			m_expendOreLabel.color = new Color(1.0f, 1.0f, 1.0f);
			m_expendOreLabel.text = string.Format(Localization.Get("NOT_ENOUGH_GOLD_FORGING"), m_needCompoundOreNum); 
		}
		else 
		{
			m_expendOreLabel.color = new Color(0.9f, 0.8f, 0.7f);
			m_expendOreLabel.text = m_needCompoundOreNum.ToString(); 
		}
		Invoke("DelayOneKey", 0.1f);
		Invoke("DelayUpdateSlotData", 0.1f);
	}
	
	private void DelayUpdateSlotData()
	{
		// Broadcasts CST_COMPOUND_SUCC with the id of the item shown in the forging view.
		Messenger.Broadcast<int>(KKMacro.CST_COMPOUND_SUCC, m_needCompoundEquipmentSlot.GetItemSerId());
	}
	
	private void DelayOneKeyCoverBg()
	{
		m_oneKeyCoverBg.SetActive(false);
	}
	
	private void DelayOneKey()
	{
		// Acts only when the forged item is the root breadcrumb. On E_COMPOUND_SUCCEED it shows
		// the one-key button if the static flag is set, consuming the flag, and the normal button
		// otherwise. Any other non-white status also shows the normal button.
		if(m_compoundEquipmentId == m_compoundEquipmentList[0].GetComponent<KKEquipmentCompoundSlot>().GetItemSerId())
		{
			if(KKItemDataMgr.CompoundEquiType.E_COMPOUND_SUCCEED == m_ItemDataMgr.IsCompoundEquipment(m_compoundEquipmentId))
			{
				if (KKItemDataMgr.isOneKeyCompound)
				{
					ChangeOneKeyComound();
					KKItemDataMgr.isOneKeyCompound = false;
				}
				else 
				{	
					ChangeCompound();
				}
			}
			else if(KKItemDataMgr.CompoundEquiType.E_WHITE_EQUIPMENT != m_ItemDataMgr.IsCompoundEquipment(m_compoundEquipmentId))
			{
				ChangeCompound();
			}
		}
	}
	
	/// <summary>
	/// 创建合成进度条的动画.
	/// </summary>
	private void ProgressEffectMove()
	{
		CreateLineEffect();
	}
	
	/// 选择第几阶段的合成进度条
	private void CreateLineEffect()
	{
		// Picks the layout by which line object is active and spawns one effect per branch at
		// fixed positions. Each effect moves up; outer branches then call TrunRight or TrunLeft,
		// which after 0.01s slide them toward the center in Delay or _Delay.
		if(m_oneLine.active)
		{
			GameObject tempObject = (GameObject)Instantiate(m_lineEffect);
			tempObject.transform.parent = m_oneLine.transform;
			tempObject.transform.localPosition = new Vector3(3.0f, -30.0f, 0.0f);
			tempObject.transform.localScale = Vector3.one;
			tempObject.SetActive(true);
			m_lineEffectList.Add(tempObject);
			// A single branch moves up 15 units and then ClearEffect destroys it.
			KKMoveTowards.Create(tempObject, 50, 0, new Vector3(3.0f, tempObject.transform.localPosition.y+15.0f, 0), ClearEffect, true);
		}
		else if(m_twoLine.active)
		{
			for(int i = 0; i < 2; i++)
			{
				GameObject tempObject = (GameObject)Instantiate(m_lineEffect);
				tempObject.transform.parent = m_twoLine.transform;
				tempObject.transform.localScale = Vector3.one;
				m_lineEffectList.Add(tempObject);
			}
			m_lineEffectList[0].transform.localPosition = new Vector3(-60.0f, -30.0f, 0.0f);
			m_lineEffectList[1].transform.localPosition = new Vector3(65.0f, -30.0f, 0.0f);
			m_lineEffectList[0].SetActive(true);
			m_lineEffectList[1].SetActive(true);
			// Index 0, on the left, rises 30 and then TrunRight moves it right by 20. Index 1, on
			// the right, rises 30 and then TrunLeft moves it left by 20.
			KKMoveTowards.Create(m_lineEffectList[0], 45, 0, new Vector3(-60.0f, m_lineEffectList[0].transform.localPosition.y+30.0f, 0.0f), TrunRight, true);
			KKMoveTowards.Create(m_lineEffectList[1], 45, 0, new Vector3(65.0f, m_lineEffectList[1].transform.localPosition.y+30.0f, 0.0f), TrunLeft, true);
		}
		else if(m_threeLine.active)
		{
			for(int i = 0; i < 3; i++)
			{
				GameObject tempObject = (GameObject)Instantiate(m_lineEffect);
				tempObject.transform.parent = m_threeLine.transform;
				tempObject.transform.localScale = Vector3.one;
				m_lineEffectList.Add(tempObject);
			}
			m_lineEffectList[0].transform.localPosition = new Vector3(3.0f, -30.0f, 0.0f);
			m_lineEffectList[1].transform.localPosition = new Vector3(-99.0f, -30.0f, 0.0f);
			m_lineEffectList[2].transform.localPosition = new Vector3(104.0f, -30.0f, 0.0f);
			m_lineEffectList[0].SetActive(true);
			m_lineEffectList[1].SetActive(true);
			m_lineEffectList[2].SetActive(true);
			
			// The middle branch only rises 15 and has no callback; it is removed along with the
			// others by ClearEffect.
			KKMoveTowards.Create(m_lineEffectList[0], 10, 0, new Vector3(3.0f, m_lineEffectList[0].transform.localPosition.y+15.0f, 0), null, true);
			KKMoveTowards.Create(m_lineEffectList[1], 45, 0, new Vector3(-99.0f, m_lineEffectList[1].transform.localPosition.y+30.0f, 0), TrunRight, true);
			KKMoveTowards.Create(m_lineEffectList[2], 45, 0, new Vector3(104.0f, m_lineEffectList[2].transform.localPosition.y+30.0f, 0.0f), TrunLeft, true);
		}
		else if(m_fourLine.active)
		{
			for(int i = 0; i < 4; i++)
			{
				GameObject tempObject = (GameObject)Instantiate(m_lineEffect);
				tempObject.transform.parent = m_fourLine.transform;
				tempObject.transform.localScale = Vector3.one;
				m_lineEffectList.Add(tempObject);
			}
			m_lineEffectList[0].transform.localPosition = new Vector3(-155.0f, -30.0f, 0.0f);
			m_lineEffectList[1].transform.localPosition = new Vector3(-65.0f, -30.0f, 0.0f);
			m_lineEffectList[2].transform.localPosition = new Vector3(60.0f, -30.0f, 0.0f);
			m_lineEffectList[3].transform.localPosition = new Vector3(150.0f, -30.0f, 0.0f);
			m_lineEffectList[0].SetActive(true);
			m_lineEffectList[1].SetActive(true);
			m_lineEffectList[2].SetActive(true);
			m_lineEffectList[3].SetActive(true);
			KKMoveTowards.Create(m_lineEffectList[0], 45, 0, new Vector3(-155.0f, m_lineEffectList[0].transform.localPosition.y+30.0f, 0.0f), TrunRight, true);
			KKMoveTowards.Create(m_lineEffectList[1], 20, 0, new Vector3(-65.0f, m_lineEffectList[1].transform.localPosition.y+30.0f, 0.0f), null, true);
			KKMoveTowards.Create(m_lineEffectList[2], 20, 0, new Vector3(60.0f, m_lineEffectList[2].transform.localPosition.y+30.0f, 0.0f), null, true);
			KKMoveTowards.Create(m_lineEffectList[3], 45, 0, new Vector3(150.0f, m_lineEffectList[3].transform.localPosition.y+30.0f, 0.0f), TrunLeft, true);
		}
	}
	/// <summary>
	/// Both turn callbacks ignore their argument and act on whichever line layout is active.
	/// </summary>
	private void TrunLeft(GameObject go)
	{
		Invoke("_Delay", 0.01f);
	}
	private void TrunRight(GameObject go)
	{
		Invoke("Delay", 0.01f);
	}
	
	private void _Delay()
	{
		if(m_twoLine.active)
		{
			KKMoveTowards.Create(m_lineEffectList[1], 45, 0, new Vector3(m_lineEffectList[1].transform.localPosition.x-20.0f, m_lineEffectList[0].transform.localPosition.y, 0), null, true);
		}
		else if(m_threeLine.active)
		{
			KKMoveTowards.Create(m_lineEffectList[2], 70, 0, new Vector3(m_lineEffectList[2].transform.localPosition.x-56.0f, m_lineEffectList[2].transform.localPosition.y, 0), null, true);
		}
		else if(m_fourLine.active)
		{
			KKMoveTowards.Create(m_lineEffectList[3], 130, 0, new Vector3(m_lineEffectList[3].transform.localPosition.x-110.0f, m_lineEffectList[3].transform.localPosition.y, 0), null, true);
		}
	}
	
	private void Delay()
	{
		if(m_twoLine.active)
		{
			// Only the rightward moves started here carry ClearEffect, so all effects are
			// destroyed when that move ends, even ones still moving.
			KKMoveTowards.Create(m_lineEffectList[0], 45, 0, new Vector3(m_lineEffectList[0].transform.localPosition.x+20.0f, m_lineEffectList[0].transform.localPosition.y, 0), ClearEffect, true);
		}
		else if(m_threeLine.active)
		{
			KKMoveTowards.Create(m_lineEffectList[1], 70, 0, new Vector3(m_lineEffectList[1].transform.localPosition.x+56.0f, m_lineEffectList[1].transform.localPosition.y, 0), ClearEffect, true);
		}
		else if(m_fourLine.active)
		{
			KKMoveTowards.Create(m_lineEffectList[0], 130, 0, new Vector3(m_lineEffectList[0].transform.localPosition.x+110.0f, m_lineEffectList[0].transform.localPosition.y, 0), ClearEffect, true);
		}
	}
	
	private void ClearEffect(GameObject go)
	{
		// Destroys every effect clone and empties the list so the next CreateLineEffect starts at
		// index 0.
		for(int i = 0; i < m_lineEffectList.Count; i++)
		{
			Destroy(m_lineEffectList[i]);
		}
		m_lineEffectList.Clear();
	}
	
	/// <summary>
	/// 处理消息事件.
	/// </summary>
	private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
	{
		switch(msgCntx.msgType)
		{
			case KKNetworkProtocol.ProtocolId.E_FORGING_EQUIPMENT_1141: // 锻造装备
			// A nonzero code shows the error message carried in the reply payload.
			if(msgCntx.code != 0)
			{
				protocol.ErrSC error = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(error.msg);
			}
			else
			{
				protocol.StartForgingSC equipmentSCInfo = new protocol.StartForgingSC();
				// The reply is parsed, but only its success matters here: FinishCompoundEquipment
				// and the forging sound follow.
				KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.StartForgingSC>(equipmentSCInfo, msgCntx.cmd);
				FinishCompoundEquipment();
				KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_EQUIPMENT_FORGING);
			}
			break;
			case KKNetworkProtocol.ProtocolId.E_UPDATE_BACKPACK_7002: // 背包更新
			if(msgCntx.code == 0)
			{
				protocol.UpdataItemMsgSC info = new protocol.UpdataItemMsgSC();
				KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.UpdataItemMsgSC>(info, msgCntx.cmd);
				// For each updated item matching a listed material, its owned count is re-read
				// from the item data manager, or set to 0 if the manager no longer has it; the
				// inner break stops after the first match.
				for(int i = 0; i < info.itemList.Count; i++)
				{
					for(int j = 0; j < m_haveMateraialNumList.Count; j++)
					{
						if(info.itemList[i].itemId == m_haveMateraialNumList[j].itemId)
						{
							 if(null == KKItemDataMgr.SharedInstance().GetPbItemInfo(m_haveMateraialNumList[j].itemId))
							{
								m_haveMateraialNumList[j].itemCount = 0;
							}	
							else 
							{
								m_haveMateraialNumList[j].itemCount = KKItemDataMgr.SharedInstance().GetPbItemInfo(m_haveMateraialNumList[j].itemId).itemCount;
							}
							break;
						}
					}
				}
			}
			break;
		default:
			break;	
		}
	}
}
