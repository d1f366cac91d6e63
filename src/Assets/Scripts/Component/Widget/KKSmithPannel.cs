/*
 * Runs a forging panel: it lists the forgeable items of one category as slots, shows the chosen
 * item's gold, ore and material costs, and on a start click plays a progress bar and spark effects
 * before sending a forging request. Categories are switched through a fold-out list of six
 * buttons, and each button's index selects a filter in DecideEquipment. Selection and clearing
 * arrive as Messenger events while the component is enabled. The server reply arrives through
 * NetworkProc, which either resets the panel or calls ForgeFinish. The material lists filled on
 * selection are read by the start check, and m_onClickstratForgingBtn and IsForgingFinish together
 * mark whether a forging is in progress.
 */
using System;
using System.Collections;
using LocalDataProto;
using protocol;
using KKNetworkProtocol;
using System.Collections.Generic;
using UnityEngine;

public class KKSmithPannel : MonoBehaviour
{
	/// <summary>
	/// Item slots that _DecideEquipmen creates for the current category; CleanEquipmentSlotList
	/// destroys them before a new category is built.
	/// </summary>
	public List<GameObject> m_equipmentSlotList=new List<GameObject>();
	public List<KKLocalEquipmentForging> m_equipmentItemReceive;//需要显示在金属锻造面板中的装备
	public UIGrid m_equipmentItemGrid ;//装备列表的UIGrid的引用
	public KKUIItemBaseSlot m_currEquipmentSlot;//选中的装备
	public UILabel m_ExpendGoldLabel;//消耗金币标签
	public UILabel m_ExpendOreLabel;//消耗矿石标签
	[HideInInspector]
	public List<GameObject> m_materialsList=new List<GameObject>();//锻造所需要的材料列表
	public GameObject m_remindUI;//右边提示界面
	public GameObject m_forgingUI;//右边锻造界面
	private static KKSmithPannel m_self;//锻造面板单例
	public GameObject m_materialsPosition;//材料的位置
	public GameObject m_stratForgingBtn;//开始锻造按钮
	private float m_countDown=2;//倒计时
	/// <summary>
	/// True while a new forging may start; StartProgress sets it to false each frame, and
	/// ForgeFinish or a failed reply sets it back to true.
	/// </summary>
	private bool m_onClickstratForgingBtn=true;
	/// <summary>
	/// False from the moment a forging passes its checks until the server reply has been handled.
	/// </summary>
	public bool IsForgingFinish=true;
	public UISprite m_Progress;//进度条
	public GameObject m_forgingState;//锻造中状态
	public GameObject m_chooseEquipmentTypeBtn;//折叠按钮
	public List<GameObject> m_equipentTypeBtnList=new List<GameObject>();	
	public GameObject m_foldEquipmentBtnNode;//折叠按钮的结点
	[HideInInspector]
	public string[] m_btnsName=new string[6];//按钮的名字	
	public GameObject m_chooseEquipmentDirBtn;//折叠按钮方向
	/// <summary>
	/// True while the category list is expanded; ChooseEquipmentTypeListen toggles it, and picking
	/// a category resets it to false.
	/// </summary>
	private bool m_foldBtnIsOn;//判断按钮的方向
	public UILabel m_equipmentTypeUILabel;//按钮的文本
	public UILabel m_forgeNameLabel;//展示界面锻造名字标签
	/// <summary>
	/// Runs parallel to m_haveMateraialNumList and to the selected item's material list: entry i is
	/// the amount that material i needs, appended in EquipmentShowItem.
	/// </summary>
	public List<int> m_needMaterialNum=new List<int>();//该装备需要的材料
	/// <summary>
	/// Owned count of material i at selection time, or 0 when the player has no record of that
	/// item; ForgeFinish clears it.
	/// </summary>
	public List<int> m_haveMateraialNumList=new List<int>();//拥有原材料的数量
	public GameObject m_threeLines;//三条线
	public GameObject m_twoLines;//俩条线
	public GameObject m_oneLines;//一条线
	public GameObject m_fourLines;//四条线
	public GameObject m_progressEfflectNode;//进度条特效
	private GameObject m_progressEfflect;//进度条特效
	public GameObject m_lineEffect;//锻造的时候冒火星
	private GameObject m_finishEffect;//锻造结束特效
	private GameObject equipment;
	/// <summary>
	/// Spark objects spawned by CreateLineEffect; indices 0..n-1 are taken to be the current
	/// forging's sparks, so ClearEffect has to empty the list before the next forging.
	/// </summary>
	private List<GameObject> m_lineEffectList=new List<GameObject>();//特效列表
	private int m_currTempAmount;
	/// <summary>
	/// Cached at selection so ForgeFinish can relabel the cost labels without looking up the
	/// forging info again.
	/// </summary>
	private int m_forgingNeedGoldNum;//当前装备锻造需要的金币
	private int m_forgingNeedOreNum;//当前装备锻造需要的矿石

	/// <summary>
	/// Returns the instance registered in Start, or null after OnDestroy.
	/// </summary>
	public static KKSmithPannel GetInstance()
	{
		return m_self;
	}

	void Awake()
	{
		m_btnsName[0]=Localization.Get("WEAPON");
		m_btnsName[1]=Localization.Get("HELMET");
		m_btnsName[2]=Localization.Get("CUIRASS");
		m_btnsName[3]=Localization.Get("PLAN");
		m_btnsName[4]=Localization.Get("SHOES");
		m_btnsName[5]=Localization.Get("DECORATIONS");

		// Awake runs before Start, so the weapon list (type 0) is built before any listener is
		// wired.
		ShowEquipmentItem();
		// Creates the six buttons that Start wires up; without this, Start would index an empty
		// list.
		InitequipmentTypeBtns();
	}

	void Start()
	{
		UIEventListener.Get(m_stratForgingBtn).onClick=StartForgingListen;//开始锻造监听
		UIEventListener.Get(m_chooseEquipmentTypeBtn).onClick=ChooseEquipmentTypeListen;
		UIEventListener.Get(m_equipentTypeBtnList[0]).onClick=WeaponBtnListen;
		UIEventListener.Get(m_equipentTypeBtnList[1]).onClick=HelmetBtnListen;
		UIEventListener.Get(m_equipentTypeBtnList[2]).onClick=CuirassBtnListen;
		UIEventListener.Get(m_equipentTypeBtnList[3]).onClick=LegguardBtnListen;
		UIEventListener.Get(m_equipentTypeBtnList[4]).onClick=ShoesBtnListen;
		UIEventListener.Get(m_equipentTypeBtnList[5]).onClick=DecorationBtnListen;
		// The singleton is set only here, so GetInstance returns null until Start has run.
		m_self=this;
		m_equipmentTypeUILabel.text=Localization.Get("WEAPON");
	}

	void OnEnable()
	{
		// Disabling the object stops its coroutines, so a bar left partly filled resumes here; a
		// bar at 0 means no forging was running.
		if(m_Progress.fillAmount>0)
		{
			StartCoroutine("StartProgress");
		}
		// These subscriptions are paired with OnDisable, so each handler is registered once per
		// enable and none fires while the panel is disabled.
		Messenger.AddListener<KKUIItemBaseSlot>(KKMacro.CST_EQUIPMENT_SHOW_ITEM_ON,EquipmentShowItem);
		Messenger.AddListener<KKUIItemBaseSlot>(KKMacro.CST_EQUIPMENT_SHOW_ITEM_OFF,EquipmentItemOff);
		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<KKUIItemBaseSlot>(KKMacro.CST_EQUIPMENT_SHOW_ITEM_ON,EquipmentShowItem);
		Messenger.RemoveListener<KKUIItemBaseSlot>(KKMacro.CST_EQUIPMENT_SHOW_ITEM_OFF,EquipmentItemOff);	
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}

	void OnDestroy()
	{
		m_self=null;
	}

	/// <summary>
	/// 锻造界面6个大类型按钮
	/// </summary>
	private void InitequipmentTypeBtns()
	{
		// Six buttons, one per entry of m_btnsName; they start hidden at the fold node's origin,
		// and ShowFoldBtnList slides them out.
		for(int i=0;i<6;i++)
		{
			GameObject obj=(GameObject)Instantiate(Resources.Load("Buildings/Blacksmith/EquipmentNameBtns"));
			obj.transform.parent=m_foldEquipmentBtnNode.transform;
			obj.transform.localPosition=Vector3.zero;
			obj.transform.localScale=Vector3.one;
			obj.SetActive(false);
			m_equipentTypeBtnList.Add(obj);
		}
	}

	/// <summary>
	/// 显示锻造界面装备(武器)
	/// </summary>
	private void ShowEquipmentItem()
	{
		_DecideEquipmen(0);
	}

	/// <summary>
	/// 选择装备的类型,类型编号
	/// </summary>
	void ChooseEquipmentType(int type)
	{
		// The caption comes from the clicked button's label, which ShowFoldBtnList set from
		// m_btnsName[type].
		m_equipmentTypeUILabel.text=m_equipentTypeBtnList[type].GetComponentInChildren<UILabel>().text;
		m_foldBtnIsOn=false;//折叠按钮的方向朝左
		HideFoldBtnList();
		m_chooseEquipmentDirBtn.GetComponent<UISprite>().flip=UIBasicSprite.Flip.Vertically;//方向按钮改变方向朝右
		// Old slots are destroyed before the rebuild because _DecideEquipmen only appends to
		// m_equipmentSlotList.
		CleanEquipmentSlotList();//删除之前创建的格子
		_DecideEquipmen(type);//显示装备
	}

	/// <summary>
	/// 根据传过来的参数找到是哪个类型的装备。。。。。
	/// </summary>
	/// <param name="type">装备类型</param>
	private void _DecideEquipmen(int type)
	{
		// Each call re-reads the full forgeable list and filters it; the slot index i is the
		// position in that full list, not in the filtered one.
		m_equipmentItemReceive = KKItemDataMgr.SharedInstance().GetEquipmentForgingList();
		for(int i=0;i<m_equipmentItemReceive.Count;i++)
		{
			LocalDataProto.KKLocalItemInfo localItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(m_equipmentItemReceive[i].m_equipmentId);
			// Items whose local type is 3 never get a slot in any category.
			if(localItem.m_type!=3)	//不生成锻造纹
			{
				if(DecideEquipment(type, m_equipmentItemReceive[i].m_equipmentType))
				{
					GameObject forgingSlot = (GameObject)Instantiate(Resources.Load("Buildings/Blacksmith/UIForgrEquipmentSlot"));
					forgingSlot.name=string.Format("slot{0:d3}",i);
					forgingSlot.transform.parent = m_equipmentItemGrid.transform;
					forgingSlot.transform.localScale = Vector3.one;
					forgingSlot.transform.localPosition = Vector3.zero;
					m_equipmentSlotList.Add(forgingSlot);
					KKEquipmentForgingSlot equipment = forgingSlot.GetComponent<KKEquipmentForgingSlot>();
					KKUIItemBaseItem baseItem = new KKUIItemBaseItem();
					baseItem.m_id = m_equipmentItemReceive[i].m_equipmentId;
					protocol.ItemMsg msg = new ItemMsg();
					msg.itemId = m_equipmentItemReceive[i].m_equipmentId;
					baseItem.m_pbItem =msg;
					baseItem.m_localItem = localItem;
					baseItem.m_iconName = "test001";
					equipment.m_itemData = baseItem;
					equipment.m_slotIndex = i;
						
					equipment.CreateIconSet();//根据装备的品质设置材料item的图标
				}
			}
		}
		int nameIndex=0;
		// Renumbers the slots by quality from 7 down to 1, so the names encode the display order:
		// qualities 3, 7, 5 become slot002, slot000, slot001. A quality outside 1..7 keeps its
		// index-based name from the loop above.
		for(int i = 7;i>0;i--)//遍历整个格子按照品质的排序来刷新格子的排序位置
		{
			for(int j = 0;j<m_equipmentSlotList.Count;j++)
			{
				if(m_equipmentSlotList[j].GetComponent<KKEquipmentForgingSlot>().GetItemQuality()==i)
				{
					m_equipmentSlotList[j].name=string.Format("slot{0:d3}",nameIndex++);
				}
			}
		}
		// Asks the grid to lay out its children on its next update.
		m_equipmentItemGrid.repositionNow = true;
	}

	/// <summary>
	/// 判断该装备属于那种类型的（武器，盔甲等）
	/// </summary>
	/// <returns><c>true</c>, if equipment was decideed, <c>false</c> otherwise.</returns>
	/// <param name="type">Type.</param>
	private bool DecideEquipment(int type,int equipmentType)//判断属于哪种装备类型
	{
		// Type indices follow the button order; any other value matches nothing, so the list stays
		// empty.
		switch (type) {
			case 0: return KKItemDataMgr.SharedInstance().IsEquipmentWeapon(equipmentType);
			case 1: return KKItemDataMgr.SharedInstance().IsEquipmentHead(equipmentType);
			case 2: return KKItemDataMgr.SharedInstance().IsEquipmentTorso(equipmentType);
			case 3:	return KKItemDataMgr.SharedInstance().IsForgingPlan(equipmentType);
			case 4:	return KKItemDataMgr.SharedInstance().IsEquipmentFoot(equipmentType);
			case 5:	return KKItemDataMgr.SharedInstance().IsEquipmentJewelry(equipmentType);
		}
		return false;
	}

	private void WeaponBtnListen(GameObject go)//武器选项
	{
		ChooseEquipmentType(0);
	}

	private void HelmetBtnListen(GameObject go) //头盔选项
	{
		ChooseEquipmentType(1);
	}

	private void CuirassBtnListen(GameObject go)//胸甲选项
	{
		ChooseEquipmentType(2);
	}

	private void LegguardBtnListen(GameObject go)//图纸选项
	{		
		ChooseEquipmentType(3);
	}

	private void ShoesBtnListen(GameObject go)//鞋选项
	{
		ChooseEquipmentType(4);
	}

	private void DecorationBtnListen(GameObject go)//装备饰品选项
	{		
		ChooseEquipmentType(5);
	}

	/// <summary>
	/// 清理装备列表上的格子
	/// </summary>
	private void CleanEquipmentSlotList()
	{
		// Destroy takes effect at the end of the frame, but the list is cleared at once so the
		// next category does not reuse the old entries.
		for(int i=0;i<m_equipmentSlotList.Count;i++)
		{
			Destroy(m_equipmentSlotList[i]);
		}
		m_equipmentSlotList.Clear();
	}

	/// <summary>
	/// 选择装备按钮监听
	/// </summary>
	/// <param name="go"></param>
	private void ChooseEquipmentTypeListen(GameObject go)
	{
		if(!m_foldBtnIsOn)//如果折叠按钮是关闭的，就弹出
		{
			m_foldBtnIsOn=true;//可以折叠了
			ShowFoldBtnList();//显示弹出按钮
			m_chooseEquipmentDirBtn.GetComponent<UISprite>().flip=UIBasicSprite.Flip.Vertically;//主图片的方向朝下
		}
		else
		{
			m_foldBtnIsOn=false;//关闭折叠
			HideFoldBtnList();//收起折叠按钮
			m_chooseEquipmentDirBtn.GetComponent<UISprite>().flip=UIBasicSprite.Flip.Horizontally;//主图片的方向朝左
		}
	}
	/// <summary>
	/// 显示折叠按钮
	/// </summary>
	private void ShowFoldBtnList()
	{
		for(int i=0;i<m_equipentTypeBtnList.Count;i++)
		{
			// Button i targets y = -61 per position: the first button goes to -61 and the sixth to
			// -366.
			float distance=61*(i+1);//目标相对位置
			m_equipentTypeBtnList[i].SetActive(true);//先显示按钮
			// Captions are reassigned from m_btnsName on every opening.
			m_equipentTypeBtnList[i].GetComponentInChildren<UILabel>().text=m_btnsName[i];
			KKMoveTowards.Create(m_equipentTypeBtnList[i],300f,distance*30,new Vector3(0,-distance,0),null);//移动按钮以达到从1级列表中弹出的效果
		}
	}

	/// <summary>
	/// 收起折叠按钮
	/// </summary>
	private void HideFoldBtnList()
	{
		for(int i=0;i<m_equipentTypeBtnList.Count;i++)
		{
			// Buttons are activated before the move so that hidden ones can still run it;
			// HideFoldBtnFinished receives each button and deactivates it.
			m_equipentTypeBtnList[i].SetActive(true);
			// The third argument scales with the button's current offset; for example, a y of -183
			// gives 9150.
			KKMoveTowards.Create(m_equipentTypeBtnList[i],500,-m_equipentTypeBtnList[i].transform.localPosition.y*50,new Vector3(0,-50,0) /* 目标相对位置*/,
			                      HideFoldBtnFinished);//移回去	
		}
	}

	/// <summary>
	/// 收起折叠按钮回调函数
	/// </summary>
	/// <param name="go"></param>
	private void HideFoldBtnFinished(GameObject go)
	{
		go.SetActive(false);//收回去之后再隐藏按钮
	}

	/// <summary>
	/// 开始锻造监听
	/// </summary>
	/// <param name="go"></param>
	private void StartForgingListen(GameObject go)
	{
		// A click while a forging is running, or with no item selected, only shows the choose-item
		// prompt.
		if(m_onClickstratForgingBtn&&!m_currEquipmentSlot.IsEmpty())//是否未点击过开始锻造按钮并且有装备
		{
			KKLocalEquipmentForging forgingInfo=KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(m_currEquipmentSlot.GetItemSerId());
			// The checks run once per material in this order: gold, material i, ore, then the
			// forge level, and the first failing check shows its message; only a material shortage
			// leaves the loop.
			for(int i=0;i<forgingInfo.m_matItemList.Count;i++)
			{
				if(KKPlayer.sharedInstance().GetGold()<forgingInfo.m_forgingNeedGold)
				{
					KKPopupWindow.ShowPopupWindow(Localization.Get("GOLD_INSUFFICIENT"));//弹出提示框
				}
				else if(m_haveMateraialNumList[i]<m_needMaterialNum[i])
				{
					KKPopupWindow.ShowPopupWindow(Localization.Get("MATERIAL_NUM_INSUFFICIENT"));//弹出提示框
					break;
				}
				else if(KKPlayer.sharedInstance().GetCityOre()<forgingInfo.m_forgingNeedOrc)
				{
					KKPopupWindow.ShowPopupWindow(Localization.Get("ORE_NUM_INSUFFICIENT"));//弹出提示框
				}
				else if(forgingInfo.m_smithyUnlockLv>KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000008))
				{
					KKPopupWindow.ShowPopupWindow(Localization.Get("BUILD_LEVEL_INSUFFICIENT"));//弹出提示框
				}
				// Forging starts only on the last pass, when gold, ore, level and the last
				// material all suffice; a shortage in an earlier material breaks out before that
				// pass. With no materials the loop body never runs, so nothing starts.
				if(KKPlayer.sharedInstance().GetGold()>=forgingInfo.m_forgingNeedGold&&KKPlayer.sharedInstance().GetCityOre()>=forgingInfo.m_forgingNeedOrc&&
				m_haveMateraialNumList[forgingInfo.m_matItemList.Count-1]>=m_needMaterialNum[forgingInfo.m_matItemList.Count-1]&&i==forgingInfo.m_matItemList.Count-1&&
				forgingInfo.m_smithyUnlockLv<=KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000008))
				{
					IsForgingFinish=false;
					// The coroutine is started by name, so renaming StartProgress means updating
					// the strings here and in OnEnable.
					StartCoroutine("StartProgress");//所有条件都满足才开始锻造
					ProgressEffectMove();
				}
			}
		}
		else
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("CHOOSE_COMPOUND_EQUIPMENT"));//请选择需要锻造的装备
		}
	}
	

	/// <summary>
	/// 进度条特效移动
	/// </summary>
	void ProgressEffectMove()
	{
		m_progressEfflect=(GameObject)Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_SmithUI_Smithing_01"));
		m_progressEfflect.transform.parent=m_progressEfflectNode.transform;
		m_progressEfflect.transform.localPosition=new Vector3(-3,0,0);
		m_progressEfflect.transform.localScale=Vector3.one;
		// Slides the glow 433 units to the right, from x -3 to x 430, along the bar.
		KKMoveTowards.Create(m_progressEfflect,200,18,new Vector3(m_progressEfflect.transform.localPosition.x+433f,0,0),null);
		CreateLineEffect();
	}

	/// <summary>
	/// 创建锻造的时候从原材料里边出来的效果
	/// </summary>
	void CreateLineEffect()
	{
		// For 1 to 4 materials, EquipmentShowItem leaves at most one line set active, and the
		// branch for that set spawns one spark per material.
		if(m_oneLines.active)
		{
			// With a single line, the spark rises 25 units, from y 19 to 44, and does not move
			// again.
			GameObject lineEffect=(GameObject)GameObject.Instantiate(m_lineEffect);
			lineEffect.transform.parent=m_oneLines.transform;
			lineEffect.transform.localPosition=new Vector3(0f,19f,0);
			lineEffect.transform.localScale=Vector3.one;
			lineEffect.SetActive(true);
			m_lineEffectList.Add(lineEffect);
			KKMoveTowards.Create(lineEffect,10,0,new Vector3(0,lineEffect.transform.localPosition.y+25,0),null);
		}
		else if(m_twoLines.active)
		{
			for(int i=0;i<2;i++)
			{
				GameObject lineEffect=(GameObject)GameObject.Instantiate(m_lineEffect);
				lineEffect.transform.parent=m_twoLines.transform;
				lineEffect.transform.localScale=Vector3.one;
				m_lineEffectList.Add(lineEffect);				
			}
			// The outer sparks rise 50 units, then TrunRight and TrunLeft push them 34 units
			// inward: -81 becomes -47 and 86 becomes 52.
			m_lineEffectList[0].transform.localPosition=new Vector3(-81,27,0);
			m_lineEffectList[1].transform.localPosition=new Vector3(86,27,0);
			m_lineEffectList[0].SetActive(true);
			m_lineEffectList[1].SetActive(true);
			KKMoveTowards.Create(m_lineEffectList[0],45,0,new Vector3(-81,m_lineEffectList[0].transform.localPosition.y+50,0),TrunRight);
			KKMoveTowards.Create(m_lineEffectList[1],45,0,new Vector3(86,m_lineEffectList[1].transform.localPosition.y+50,0),TrunLeft);
		}
		else if(m_threeLines.active)
		{
			for(int i=0;i<3;i++)
			{
				GameObject lineEffect=(GameObject)GameObject.Instantiate(m_lineEffect);
				lineEffect.transform.parent=m_threeLines.transform;
				lineEffect.transform.localScale=Vector3.one;
				m_lineEffectList.Add(lineEffect);				
			}
			m_lineEffectList[0].transform.localPosition=new Vector3(0f,19f,0);
			m_lineEffectList[1].transform.localPosition=new Vector3(-113,27,0);
			m_lineEffectList[2].transform.localPosition=new Vector3(110,27,0);
			m_lineEffectList[0].SetActive(true);
			m_lineEffectList[1].SetActive(true);
			m_lineEffectList[2].SetActive(true);
			// The middle spark rises as in the one-line case; the outer two end 67 units inward,
			// at x -46 and 43.
			KKMoveTowards.Create(m_lineEffectList[0],10,0,new Vector3(0,m_lineEffectList[0].transform.localPosition.y+25,0),null);
			KKMoveTowards.Create(m_lineEffectList[1],45,0,new Vector3(-113f,m_lineEffectList[1].transform.localPosition.y+50,0),TrunRight);
			KKMoveTowards.Create(m_lineEffectList[2],45,0,new Vector3(110,m_lineEffectList[2].transform.localPosition.y+50,0),TrunLeft);
		}
		else if(m_fourLines.active)
		{
			for(int i=0;i<4;i++)
			{
				GameObject lineEffect=(GameObject)GameObject.Instantiate(m_lineEffect);
				lineEffect.transform.parent=m_fourLines.transform;
				lineEffect.transform.localScale=Vector3.one;
				m_lineEffectList.Add(lineEffect);				
			}
			m_lineEffectList[0].transform.localPosition=new Vector3(-170f,27f,0);
			m_lineEffectList[1].transform.localPosition=new Vector3(-64f,27f,0);
			m_lineEffectList[2].transform.localPosition=new Vector3(71f,27f,0);
			m_lineEffectList[3].transform.localPosition=new Vector3(165f,27f,0);
			m_lineEffectList[0].SetActive(true);
			m_lineEffectList[1].SetActive(true);
			m_lineEffectList[2].SetActive(true);
			m_lineEffectList[3].SetActive(true);
			// The outer pair rise 40 units, then travel 130 inward (-170 to -40 and 165 to 35);
			// the inner pair only rise.
			KKMoveTowards.Create(m_lineEffectList[0],45,0,new Vector3(-170f,m_lineEffectList[0].transform.localPosition.y+40,0),TrunRight);
			KKMoveTowards.Create(m_lineEffectList[1],20,0,new Vector3(-64f,m_lineEffectList[1].transform.localPosition.y+40,0),null);
			KKMoveTowards.Create(m_lineEffectList[2],20,0,new Vector3(71,m_lineEffectList[2].transform.localPosition.y+40,0),null);
			KKMoveTowards.Create(m_lineEffectList[3],45,0,new Vector3(165f,m_lineEffectList[3].transform.localPosition.y+40,0),TrunLeft);
		}
	}

	/// <summary>
	/// 左边的朝右移动，朝左边移动的物体位置重新刷新
	/// </summary>
	/// <param name="go"></param>
	void TrunLeft(GameObject go)
	{
		// Invoke looks the method up by name, so _Delay and Delay must keep these names; the
		// inward move starts 0.01 s later.
		Invoke("_Delay",0.01f);
	}

	void TrunRight(GameObject go)
	{
		Invoke("Delay",0.01f);	
	}

	/// <summary>
	/// Moves the right-most spark of the active set to the left, using the list indices that
	/// CreateLineEffect assigned for that set.
	/// </summary>
	void _Delay ()
	{
		if(m_twoLines.active)
		{
			KKMoveTowards.Create(m_lineEffectList[1],45,0,new Vector3(m_lineEffectList[1].transform.localPosition.x-34,m_lineEffectList[0].transform.localPosition.y,0),null);
		}
		else if(m_threeLines.active)
		{
			KKMoveTowards.Create(m_lineEffectList[2],70,0,new Vector3(m_lineEffectList[2].transform.localPosition.x-67,m_lineEffectList[2].transform.localPosition.y,0),null);
		}
		else if(m_fourLines.active)
		{
			KKMoveTowards.Create(m_lineEffectList[3],130,0,new Vector3(m_lineEffectList[3].transform.localPosition.x-130,m_lineEffectList[3].transform.localPosition.y,0),null);
		}
	}

	/// <summary>
	/// Mirror of _Delay for the left-most spark, moving it right by the same distance.
	/// </summary>
	void Delay ()
	{
		if(m_twoLines.active)
		{
			KKMoveTowards.Create(m_lineEffectList[0],45,0,new Vector3(m_lineEffectList[0].transform.localPosition.x+34,m_lineEffectList[0].transform.localPosition.y,0),null);
		}
		else if(m_threeLines.active)
		{
			KKMoveTowards.Create(m_lineEffectList[1],70,0,new Vector3(m_lineEffectList[1].transform.localPosition.x+67,m_lineEffectList[1].transform.localPosition.y,0),null);
		}
		else if(m_fourLines.active)
		{
			KKMoveTowards.Create(m_lineEffectList[0],130,0,new Vector3(m_lineEffectList[0].transform.localPosition.x+130,m_lineEffectList[0].transform.localPosition.y,0),null);
		}
	}

	void ClearEffect()
	{
		// Called when the bar fills, so the glow and all sparks are gone before the request is
		// sent; clearing the list lets the next forging index its sparks from 0 again.
		Destroy(m_progressEfflect);
		for(int i=0;i<m_lineEffectList.Count;i++)
		{
			Destroy(m_lineEffectList[i]);
		}
		m_lineEffectList.Clear();
	}

	/// <summary>
	/// 关闭锻造成功之后的界面
	/// </summary>
	/// <param name="go"></param>
	private void CloseForgingSucceListen(GameObject go)
	{
		Destroy(equipment);
	}

	/// <summary>
	/// 锻造界面显示装备和材料(传进来一个装备信息)
	/// </summary>
	private void EquipmentShowItem(KKUIItemBaseSlot Slot)
	{
		KKLocalEquipmentForging localDataForging;
		// Looks up the forging data by the slot's item id and rebuilds the right-hand view;
		// everything below is appended, so EquipmentItemOff must already have emptied the material
		// lists.
		localDataForging = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(Slot.GetItemSerId());
		
		m_forgingUI.SetActive(true);//将要显示的界面设置为true的
		m_remindUI.SetActive(false);
		gameObject.SetActive(true);
		m_currEquipmentSlot.ReCreate(Slot.m_itemData);
		m_forgeNameLabel.text=KKItemDataMgr.GetItemNameByQuality(Slot.m_itemData.m_localItem.m_name,Slot.m_itemData.m_localItem.m_qulity);
		m_forgingNeedGoldNum=localDataForging.m_forgingNeedGold;
		m_forgingNeedOreNum=localDataForging.m_forgingNeedOrc;

		// When the player has less than needed, the cost label turns white and uses the shortage
		// format; otherwise it shows the plain number in a beige tone. For example, a cost of 500
		// gold with 300 owned gives the shortage text.
		if(localDataForging.m_forgingNeedGold>KKPlayer.sharedInstance().GetGold())
		{
			m_ExpendGoldLabel.color=new Color(1f,1f,1f);
			m_ExpendGoldLabel.text=string.Format(Localization.Get("NOT_ENOUGH_GOLD_FORGING"),localDataForging.m_forgingNeedGold);
		}
		else
		{
			m_ExpendGoldLabel.color=new Color(0.9f,0.8f,0.7f);
			m_ExpendGoldLabel.text=localDataForging.m_forgingNeedGold.ToString();
		}

		if(localDataForging.m_forgingNeedOrc>KKPlayer.sharedInstance().GetCityOre())
		{
			m_ExpendOreLabel.color=new Color(1f,1f,1f);
			m_ExpendOreLabel.text=string.Format(Localization.Get("NOT_ENOUGH_GOLD_FORGING"),localDataForging.m_forgingNeedOrc);
		}
		else
		{
			m_ExpendOreLabel.color=new Color(0.9f,0.8f,0.7f);
			m_ExpendOreLabel.text=localDataForging.m_forgingNeedOrc.ToString();
		}
		
		for(int i=0;i<localDataForging.m_matItemList.Count;i++)
		{
			GameObject materalSlot=(GameObject)(Instantiate(Resources.Load("Buildings/Blacksmith/UIMateralForgingSlot")));
			materalSlot.name=string.Format("slot{0:d3}",0);
			materalSlot.transform.parent=m_materialsPosition.transform;
			materalSlot.transform.localScale=Vector3.one;
			m_materialsList.Add(materalSlot);
			KKMateralForgingSlot equipment=materalSlot.GetComponent<KKMateralForgingSlot>();
			
			KKUIItemBaseItem baseItem=new KKUIItemBaseItem();
			protocol.ItemMsg msg=new ItemMsg();
			msg.itemId=localDataForging.m_matItemList[i].m_id;
			LocalDataProto.KKLocalItemInfo localItem=KKItemDataMgr.SharedInstance().GetLocalItemInfo(localDataForging.m_matItemList[i].m_id);
			// A material with no player item record counts as 0 owned.
			if(KKItemDataMgr.SharedInstance().GetPbItemInfo(localDataForging.m_matItemList[i].m_id)==null)
			{
				msg.itemCount=0;
			}
			else
			{
				msg.itemCount=KKItemDataMgr.SharedInstance().GetPbItemInfo(localDataForging.m_matItemList[i].m_id).itemCount;
			}
			baseItem.m_pbItem=msg;
			baseItem.m_iconName="test01";
			baseItem.m_localItem=localItem;
			
			materalSlot.GetComponent<KKMateralForgingSlot>().m_MateralNameLabel.text=KKItemDataMgr.GetItemNameByQuality(localItem.m_name,localItem.m_qulity);
			materalSlot.GetComponent<KKMateralForgingSlot>().m_needmateralNum=localDataForging.m_matItemList[i].m_amount;
			equipment.m_itemData=baseItem;
			// Material slots use indices from 10 upward, so the third material gets 12.
			equipment.m_slotIndex=i+10;
			
			equipment.CreateIconSet();//根据装备的品质设置材料item的图标
			
			// Appended in material order so that index i lines up with m_matItemList[i] when
			// StartForgingListen checks it.
			m_haveMateraialNumList.Add(msg.itemCount);
			m_needMaterialNum.Add(localDataForging.m_matItemList[i].m_amount);
			// Shows owned/needed, such as 2/5; when the player is short, the label is replaced by
			// the localized shortage text in white.
			equipment.SetAmountLabelEx(msg.itemCount+"/"+localDataForging.m_matItemList[i].m_amount);
			if(msg.itemCount<localDataForging.m_matItemList[i].m_amount)
			{
				equipment.GetIconSetCS().m_amountLabel.color=new Color(1f,1f,1f);
				equipment.GetIconSetCS().m_amountLabel.text=string.Format(Localization.Get("NOT_ENOUGH_MATERIAL"),msg.itemCount,localDataForging.m_matItemList[i].m_amount);
			}
		}

		// More than three materials narrows the cells from 130 to 120.
		if(localDataForging.m_matItemList.Count>3)
		{			
			m_materialsPosition.GetComponent<UIGrid>().cellWidth=120;
			m_materialsPosition.GetComponent<UIGrid>().repositionNow=true;
		}
		else
		{
			m_materialsPosition.GetComponent<UIGrid>().cellWidth=130;
			m_materialsPosition.GetComponent<UIGrid>().repositionNow=true;
		}
		
		// Shows the line set matching 1 to 4 materials; any other count leaves the sets as they
		// were.
		if(localDataForging.m_matItemList.Count==3)
		{
			m_threeLines.SetActive(true);
			m_twoLines.SetActive(false);
			m_oneLines.SetActive(false);
			m_fourLines.SetActive(false);
		}
		else if(localDataForging.m_matItemList.Count==2)
		{
			m_threeLines.SetActive(false);
			m_twoLines.SetActive(true);
			m_oneLines.SetActive(false);
			m_fourLines.SetActive(false);
		}
		else if(localDataForging.m_matItemList.Count==1)
		{
			m_oneLines.SetActive(true);
			m_twoLines.SetActive(false);
			m_threeLines.SetActive(false);
			m_fourLines.SetActive(false);
		}
		else if(localDataForging.m_matItemList.Count==4)
		{
			m_oneLines.SetActive(false);
			m_twoLines.SetActive(false);
			m_threeLines.SetActive(false);
			m_fourLines.SetActive(true);
		}

	}

	/// <summary>
	/// 清理锻造界面装备和材料
	/// </summary>
	private void EquipmentItemOff(KKUIItemBaseSlot Slot)
	{
		// Runs on the OFF event and empties all three material lists, so the next selection starts
		// from zero.
		for(int i=0;i<m_materialsList.Count;i++)
		{
			Destroy(m_materialsList[i]);
		}
		m_materialsList.Clear();
		m_needMaterialNum.Clear();
		m_haveMateraialNumList.Clear();
	}

	/// <summary>
	/// 锻造进度条
	/// </summary>
	/// <returns>The progress.</returns>
	private IEnumerator StartProgress()
	{		
		while(true)
		{
			m_forgingState.SetActive(true);
			// Lerp clamps its factor to 0..1 and here returns Time.deltaTime*0.5, so the bar fills
			// in about two seconds; at 60 fps each frame adds about 0.0083.
			m_Progress.fillAmount+=Mathf.Lerp(0, 1, Time.deltaTime*0.5f);
			// Set every frame, which also locks the start button when OnEnable resumes the
			// coroutine.
			m_onClickstratForgingBtn=false;
			if(m_Progress.fillAmount>=1)
			{
				// Once the bar is full, the effects are cleared and the request is sent once; the
				// bar stays full until NetworkProc handles the reply.
				ClearEffect();
				StartForgingCS request = new StartForgingCS();
				request.itemId = m_currEquipmentSlot.GetItemSerId();
				HttpMgr.HttpCmdRequest(ProtocolId.E_FORGING_EQUIPMENT_1141, request);
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// 锻造成功之后刷新面板
	/// </summary>
	private IEnumerator CheckRedPoint()
	{
		while(true)
		{
			// Every half second the red point is removed and the building item is checked; the
			// loop ends through StopCoroutine by name once that item's red point field is null.
			yield return new WaitForSeconds(0.5f);
			KKBlackSmithDataManager.GetInstance().RemoveBlackSmithRedPoint();
			GameObject smithItem=GameObject.Find("BlackSmithItem");
			KKBuildingBlackSmithItem smith=smithItem.GetComponent<KKBuildingBlackSmithItem>();
			if(smith.m_smithOpenBtnRedPoint==null)//锻造之后如果没有原材料了剔除打开锻造界面按钮上的红点
			{
				StopCoroutine("CheckRedPoint");
			}
			yield return null;
		}
	}

	/// <summary>
	/// 锻造完成操作
	/// </summary>
	void ForgeFinish()
	{
		AddFinishEffect();
		KKGOKillSelf.Create(m_finishEffect,3);
		// Resets the bar so that OnEnable will not resume a finished forging.
		m_Progress.fillAmount=0;//将进度条置为0
		// Only the owned counts are cleared; the need list stays until EquipmentItemOff runs.
		m_haveMateraialNumList.Clear();
		KKLocalEquipmentForging localDataForging = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(m_currEquipmentSlot.GetItemSerId());
		for(int i=0;i<localDataForging.m_matItemList.Count;i++)
		{
			// One broadcast per material id, in material order.
			Messenger.Broadcast<long>(KKMacro.CST_MATERAL_NUM_SUBTRACT,localDataForging.m_matItemList[i].m_id);//计算装备所需要的原材料的数量
		}
		m_onClickstratForgingBtn=true;
		IsForgingFinish=true;
		// Relabels with the cached costs against the player's current gold and ore, using the same
		// colours as EquipmentShowItem.
		if(m_forgingNeedGoldNum>KKPlayer.sharedInstance().GetGold())
		{
			m_ExpendGoldLabel.color=new Color(1f,1f,1f);
			m_ExpendGoldLabel.text=string.Format(Localization.Get("NOT_ENOUGH_GOLD_FORGING"),m_forgingNeedGoldNum);
		}
		else
		{
			m_ExpendGoldLabel.color=new Color(0.9f,0.8f,0.7f);
			m_ExpendGoldLabel.text=m_forgingNeedGoldNum.ToString();
		}
		
		if(m_forgingNeedOreNum>KKPlayer.sharedInstance().GetCityOre())
		{
			m_ExpendOreLabel.color=new Color(1f,1f,1f);
			m_ExpendOreLabel.text=string.Format(Localization.Get("NOT_ENOUGH_GOLD_FORGING"),m_forgingNeedOreNum);
		}
		else
		{
			m_ExpendOreLabel.color=new Color(0.9f,0.8f,0.7f);
			m_ExpendOreLabel.text=m_forgingNeedOreNum.ToString();
		}
		// Started by name so that CheckRedPoint can stop itself with StopCoroutine by name.
		StartCoroutine("CheckRedPoint");
		m_forgingState.SetActive(false);
	}

	/// <summary>
	/// 锻造完成之后播放的特效
	/// </summary>
	void AddFinishEffect()
	{		
		m_finishEffect=(GameObject)Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_SmithUI_Smithing_04"));
		// Parented to the selected item's slot so the effect plays over it.
		m_finishEffect.transform.parent=m_currEquipmentSlot.gameObject.transform;
		m_finishEffect.transform.localPosition=Vector3.zero;
		m_finishEffect.transform.localScale=Vector3.one;
	}
	
	void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
	{
		// Every network reply passes through here while the panel is enabled; only the forging
		// reply is handled.
		switch(msgCntx.msgType)
		{
			
		case ProtocolId.E_FORGING_EQUIPMENT_1141:
		{
			// A non-zero code shows the server message and restores the idle state without calling
			// ForgeFinish, so no material counts are broadcast.
			if(msgCntx.code != 0)
			{
				ErrSC errSC =KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errSC.msg);	
				m_Progress.fillAmount=0;//将进度条置为0
				m_onClickstratForgingBtn=true;
				IsForgingFinish=true;
				m_forgingState.SetActive(false);
			}
			else
			{
				StartForgingSC forgingSC = new StartForgingSC();
				KKProtocol.PBDeserialize<StartForgingSC>(forgingSC,msgCntx.cmd);
				// On success, ForgeFinish runs after the reply body has been read.
				ForgeFinish();
			}
			break;
		}				
		default:
			break;
		}	
	}
}
