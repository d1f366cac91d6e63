/*
 * Window that lists a chest's possible items and either opens the chest or forwards a purchase.
 * Create loads the chest data and instantiates the prefab, and Show fills the title, tip text and
 * item slots and binds the confirm button. The opening count moves between 1 and the number of
 * chests in the backpack. For selectable chests, check events feed a bounded selection list that
 * is sent with the open request. A backpack-update response closes the window on success and shows
 * the error otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using protocol;

public class KKDynamicChestViewWindow:MonoBehaviour{

	public UIGrid m_gridCS;
	public UILabel m_titleLabel;
	public UILabel m_tipLabel;
	public UILabel m_confirmBtnLabel;
	public GameObject m_confirmBtn;
	public GameObject m_cancelBtn;
	public GameObject m_subBtn;
	public GameObject m_addBtn;
	public GameObject m_maxBtn;
	public UILabel m_numLabel;

	private int m_openChestNum;	//开启宝箱的数量
	private int m_chestNum;		//宝箱数量
	private Chest2 m_currChest;	//当前宝箱可选择的信息

	private KKUIItemBaseSlot m_buyChestSlot;	//点击的商城格子

	/// <summary>
	/// Holds the checked slots in click order and never holds more than the chest's itemNum, see
	/// ItemOnCheck.
	/// </summary>
	private List<KKUIItemRewardSlot> m_selectedItemList = new List<KKUIItemRewardSlot>();

	/// <summary>
	/// E_AMX reaches the default case in Show, which binds no confirm handler.
	/// </summary>
	public enum ShowType
	{
		E_TYPE_OPEN,
		E_TYPE_BUY,
		E_AMX
	};
	/// <summary>
	/// Starts at 1 so the values line up with the integer chestType that arrives on Chest2.
	/// </summary>
	private enum ChestType
	{
		E_TYPE_STATIC_RANDOM = 1,	//静态随机宝箱
		E_TYPE_SELECTABLE,		//可选择宝箱
		E_TYPE_DYNAMIC_RANDOM,		//动态随机宝箱
		E_MAX
	};

	void Start(){
		UIEventListener.Get(m_cancelBtn).onClick = CloseWindow;
		UIEventListener.Get(m_subBtn).onClick = SubListen;
		UIEventListener.Get(m_addBtn).onClick = AddListen;
		UIEventListener.Get(m_maxBtn).onClick = MaxListen;

		// Registered in Start and removed in OnDestroy, so the handlers stay live for exactly the
		// window's lifetime.
		Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD,NetworkProc);
		Messenger.AddListener<KKUIItemRewardSlot,bool>(KKMacro.CST_BACKPACK_REWARD_ITEM_ON_CHECK,ItemOnCheck);
	}

	private void OnDestroy(){
		Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD,NetworkProc);
		Messenger.RemoveListener<KKUIItemRewardSlot,bool>(KKMacro.CST_BACKPACK_REWARD_ITEM_ON_CHECK,ItemOnCheck);
	}

	/*********************************消息处理***************************/
	private void OpenChestEvent(GameObject go){
		// For a selectable chest the request is sent only when exactly itemNum slots are checked.
		// Otherwise a popup shows how many are still needed, for example 2 when itemNum is 3 and 1
		// is checked. The static flags on KKItemAttrShowPanel are set only after the request has
		// been sent.
		OpenChest2CS cs = new OpenChest2CS ();
		cs.chestId = m_currChest.id;
		cs.num = m_openChestNum;
		if(m_currChest.chestType == (int)ChestType.E_TYPE_SELECTABLE){	//可选择宝箱
			if(m_selectedItemList.Count == m_currChest.itemNum){
				for (int i = 0; i < m_selectedItemList.Count; i++) {
					cs.selectIndex.Add(m_selectedItemList[i].m_slotIndex);
				}
			}else{
				KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("DYNAMIC_CHEST_TIP_3"),m_currChest.itemNum - m_selectedItemList.Count));
				return;
			}
		}

		HttpMgr.HttpCmdWaitingRequest<OpenChest2CS>(KKNetworkProtocol.ProtocolId.E_OPEN_DYNAMIC_CHEST_7004,cs);

		KKItemAttrShowPanel.m_isOpenChest = true;
		KKItemAttrShowPanel.m_openChestNum = m_openChestNum;
	}

	/// <summary>
	/// Forwards the click to the first shop item component found above the slot's parent, checked
	/// in the order listed. Nothing happens when no slot was given, because the slot is set only by
	/// the three-argument Create with E_TYPE_BUY.
	/// </summary>
	private void BuyChestEvent(GameObject go){
		//根据格子类型来关掉该窗口
		if(m_buyChestSlot != null){
			if(m_buyChestSlot.transform.parent.GetComponentInParent<KKRiskerShopItem>() != null){
				m_buyChestSlot.transform.parent.GetComponentInParent<KKRiskerShopItem>().OnClick();
			}else if(m_buyChestSlot.transform.parent.GetComponentInParent<KKHonorShopItem>() != null){
				m_buyChestSlot.transform.parent.GetComponentInParent<KKHonorShopItem>().OnClick();
			}else if(m_buyChestSlot.transform.parent.GetComponentInParent<KKTwelveStartShopItem>() != null){
				m_buyChestSlot.transform.parent.GetComponentInParent<KKTwelveStartShopItem>().OnClick();
			}else if(m_buyChestSlot.transform.parent.GetComponentInParent<KKMysticalItem>() != null){
				m_buyChestSlot.transform.parent.GetComponentInParent<KKMysticalItem>().OnClick();
			}else if(m_buyChestSlot.transform.parent.GetComponentInParent<KKVipShopItem>() != null){
				m_buyChestSlot.transform.parent.GetComponentInParent<KKVipShopItem>().OnClick();
			}else if(m_buyChestSlot.transform.parent.GetComponentInParent<KKRealPvpShopItem>() != null){
				m_buyChestSlot.transform.parent.GetComponentInParent<KKRealPvpShopItem>().OnClick();
			}
		}
	}

	private void CloseWindow(GameObject go){
		GameObject.Destroy (gameObject);
	}

	/// <summary>
	/// Re-reads the backpack amount on every call and shows it as "num/total", for example "2/5".
	/// The add and max buttons use this refreshed total.
	/// </summary>
	private void SetNumLabel(int num){
		m_chestNum = KKItemDataMgr.SharedInstance().GetBackpackItemAmount(m_currChest.id );
		m_numLabel.text = num + "/" + m_chestNum;
		m_openChestNum = num;
	}

	private void SubListen(GameObject go){
		// Keeps the count from going below 1.
		if(m_openChestNum == 1){
			return;
		}
		m_openChestNum = m_openChestNum - 1;
		SetNumLabel(m_openChestNum);
	}

	private void AddListen(GameObject go){
		// Stops the count at the backpack amount read by the last SetNumLabel call.
		if(m_openChestNum == m_chestNum){
			return;
		}
		m_openChestNum = m_openChestNum + 1;
		SetNumLabel(m_openChestNum);
	}

	private void MaxListen(GameObject go){
		m_openChestNum = m_chestNum;
		SetNumLabel(m_openChestNum);
	}

	/// <summary>
	/// When the list is full, checking another slot clears and drops the oldest one. For example,
	/// with itemNum 2 and A and B checked, checking C leaves B and C.
	/// </summary>
	private void ItemOnCheck(KKUIItemRewardSlot slot,bool isOnCheck){
		if(isOnCheck){
			if(m_selectedItemList.Count == m_currChest.itemNum){
				m_selectedItemList[0].ResetCheckBox();
				m_selectedItemList.RemoveAt(0);
			}
			m_selectedItemList.Add(slot);
		}else{
			m_selectedItemList.Remove(slot);
		}
	}

	public void Show(Chest2 chest,ShowType showType){
		m_currChest = chest;
		// index counts 0, 1, 2 alongside the drop list, so each slot's position matches the
		// dropItem order that the open request refers to.
		int index = 0;
		SetNumLabel (1);
		m_titleLabel.text = chest.name;
		// A static random chest whose drop count equals itemNum gets the TIP_5 text. Otherwise the
		// tip formats itemNum into the text for the chest's type.
		if(chest.chestType == (int)ChestType.E_TYPE_STATIC_RANDOM){
			if(chest.dropItem.Count == chest.itemNum){
				m_tipLabel.text = Localization.Get("DYNAMIC_CHEST_TIP_5"); //抽奖
			}else{
				m_tipLabel.text = string.Format(Localization.Get("DYNAMIC_CHEST_TIP_1"),chest.itemNum);  //随机抽取N个道具
			}
		}else if(chest.chestType == (int)ChestType.E_TYPE_DYNAMIC_RANDOM){
			m_tipLabel.text = string.Format(Localization.Get("DYNAMIC_CHEST_TIP_4"),chest.itemNum);	//从中随机抽取N个道具
		}else{
			m_tipLabel.text = string.Format(Localization.Get("DYNAMIC_CHEST_TIP_2"),chest.itemNum);		//请选择N个道具
		}

		for(int i = 0;i < chest.dropItem.Count;i++){
			if(chest.chestType == (int)ChestType.E_TYPE_STATIC_RANDOM){		//静态随机宝箱
				// Only the selectable branch passes true as the fourth argument, and only the
				// dynamic random branch adds the extra trailing true.
				KKUIItemRewardSlot.Create(chest.dropItem[i].itemId,chest.dropItem[i].itemCount,m_gridCS.transform,false,index ++);
			}else if(chest.chestType == (int)ChestType.E_TYPE_DYNAMIC_RANDOM){	//动态随机宝箱
				KKUIItemRewardSlot.Create(chest.dropItem[i].itemId,chest.dropItem[i].itemCount,m_gridCS.transform,false,index ++,true);
			}else{
				KKUIItemRewardSlot.Create(chest.dropItem[i].itemId,chest.dropItem[i].itemCount,m_gridCS.transform,true,index ++);
			}
		}

		m_gridCS.repositionNow = true;

		switch (showType) {
		case ShowType.E_TYPE_OPEN:
			m_confirmBtnLabel.text = Localization.Get("OPEN");
			UIEventListener.Get (m_confirmBtn).onClick = OpenChestEvent;
			break;
		case ShowType.E_TYPE_BUY:
			m_confirmBtnLabel.text = Localization.Get("BUY");
			UIEventListener.Get (m_confirmBtn).onClick = BuyChestEvent;
			break;
		default:
			break;
		}
	}

	/****************************网络回调********************/
	private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx){
		// Reacts only to the backpack-update message. Code 0 closes the window, any other code
		// shows the server's error text, and other message types are ignored.
		ErrSC err;
		
		switch (msgCntx.msgType) {
		case KKNetworkProtocol.ProtocolId.E_UPDATE_BACKPACK_7002:
			if(msgCntx.code == 0){
				CloseWindow(null);
			}else{
				err = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(err.msg);
			}
			break;
		}
	}

	public static void Create(int chestId,ShowType showType){
		Chest2 chest = KKItemDataMgr.SharedInstance().GetDynamicChestInfo(chestId);
		Create(chest,showType);
	}

	public static void Create(Chest2 chest,ShowType showType){
		GameObject go = GameObject.Instantiate(Resources.Load("CommonWindows/DynamicChestView_UI Root")) as GameObject;
		go.transform.localPosition =new Vector3(123,123,123);

		KKDynamicChestViewWindow window = go.GetComponent<KKDynamicChestViewWindow>();
		window.Show (chest,showType);
	}
	
	/// <summary>
	/// Repeats the body of Create instead of calling it so the new window can be reached
	/// afterwards. The buy slot is kept only for E_TYPE_BUY.
	/// </summary>
	public static void Create(int chestId,ShowType showType,KKUIItemBaseSlot buySlot){
		Chest2 chest = KKItemDataMgr.SharedInstance().GetDynamicChestInfo(chestId);
	
		GameObject go = GameObject.Instantiate(Resources.Load("CommonWindows/DynamicChestView_UI Root")) as GameObject;
		go.transform.localPosition =new Vector3(123,123,123);
		
		KKDynamicChestViewWindow window = go.GetComponent<KKDynamicChestViewWindow>();
		window.Show (chest,showType);
		
		if(showType == ShowType.E_TYPE_BUY){
			window.m_buyChestSlot = buySlot;
		}
	}
}
