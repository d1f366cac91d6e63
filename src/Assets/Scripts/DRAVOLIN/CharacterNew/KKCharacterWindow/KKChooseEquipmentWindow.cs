/*
 * Pops up a picker for one equipment slot of a card. Create instantiates the prefab, and Show
 * stores the card, slot index and callbacks, then fills the grid with the player's items filtered
 * to fruit items or carry-type items. Confirming sends a put-on request with the card id, item id
 * and slot. The window stays open until the matching reply arrives through the listener that is
 * registered only while the window is enabled. A successful reply broadcasts the item id, runs the
 * confirm callback and destroys the window. Cancel runs the cancel callback and destroys the
 * window at once.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;
using KKNetworkProtocol;

public class KKChooseEquipmentWindow : MonoBehaviour {

	/// <summary>
	/// Selects the filter CreateItem applies. E_FRUIT keeps items that IsFruitItem accepts; any
	/// other value keeps items that IsTakeType accepts.
	/// </summary>
	public enum EquipmentType
	{
		E_FRUIT,
		E_CARRY_ITEM,
	};

	public GameObject 						m_cancelBtn;
	public GameObject 						m_confirmBtn;

	public UIGrid 							m_itemNode;
	public GameObject 						m_nullState;

	public KKUIItemBaseSlot 				m_itemSlot;
	
	private Callback						m_cancelBack;
	private Callback						m_confirmBack;
	
	public EquipmentType 					m_equipmentType;
	/// <summary>
	/// The item id that the confirm path sends. Zero means nothing is chosen: the request is
	/// blocked and the PLEASE_WEAR_ITEM prompt is shown instead.
	/// </summary>
	public int								m_itemId;
	private Card                       		m_cardInfo;        //该装备所属的宠物
	/// <summary>
	/// Sent as pos in the put-on request. A value of 2 also enables the replace warning in
	/// ConfirmListen.
	/// </summary>
	private int 							m_itemIndex;
	void Start () {

		UIEventListener.Get(m_confirmBtn).onClick	=	ConfirmListen;
		UIEventListener.Get(m_cancelBtn).onClick	=	CancelListen;
	}

	void OnEnable(){
		// Replies are only handled while the window is enabled, so a reply that arrives after it
		// is disabled or destroyed is not processed here.
		Messenger.AddListener <KKProtocol.RspMsgCntx> (KKMacro.CST_NETWORK_CMD,NetworkProc);
	}
	
	void OnDisable(){
		Messenger.RemoveListener <KKProtocol.RspMsgCntx> (KKMacro.CST_NETWORK_CMD,NetworkProc);
	}
	
	public static void Create(EquipmentType type,Callback conformBack,Callback cancelBack,Card card,int itemIndex){
		
		GameObject popup_window	=	(GameObject)GameObject.Instantiate(Resources.Load("Characters/EquipmentWindow_UI Root"));
		popup_window.transform.localPosition	=	new Vector3(0,500,0);
		popup_window.transform.localScale		=	Vector3.one;

		
		popup_window.GetComponent<KKChooseEquipmentWindow>().Show(type,conformBack,cancelBack,card,itemIndex);
	}
	
	
	private void Show(EquipmentType type,Callback confirmBack,Callback cancelBack,Card card,int itemIndex){
		m_itemIndex				=	itemIndex;
		m_cardInfo              =   card;
		m_cancelBack			=	cancelBack;
		m_confirmBack			=	confirmBack;
		m_equipmentType			=	type;
		CreateItem(m_equipmentType);
	}

	//创建物品  有种东西  裹腹   能力
	private void CreateItem(EquipmentType type){

		List<ItemMsg>  list   =  new List<ItemMsg>();
		List<ItemMsg>    hadItemList  = KKItemDataMgr.SharedInstance().GetPbItemList();



		if (type == EquipmentType.E_FRUIT) {

			for(int i=0;i<hadItemList.Count;i++){

				if(KKItemDataMgr.SharedInstance().IsFruitItem(hadItemList[i].itemId) ){

					list.Add(hadItemList[i]);

				}

			}

		}else{
			// 这里只能显示道具类型的
			for(int i=0;i<hadItemList.Count;i++){
				if(KKItemDataMgr.SharedInstance().IsTakeType(hadItemList[i].itemId)){

					list.Add(hadItemList[i]);
					
				}
			
			}

		}


		// When no owned item passes the filter, no slots are made and the empty-state object is
		// shown instead.
		if (list.Count > 0) {
			for (int i = 0; i < list.Count; i++) {
				
				GameObject item    =  GameObject.Instantiate(m_itemSlot.gameObject)as GameObject;
				item.transform.parent     =  m_itemNode.transform;
				item.transform.localPosition  =  Vector3.zero;
				item.transform.localScale  =  new Vector3(0.9f, 0.9f, 0);
				
				item.SetActive(true);		
				KKUIItemBaseSlot  itemSlot   =   item.GetComponent<KKUIItemBaseSlot>();
				itemSlot.Create(list[i]);		
				
			}		
		} else {
			
			m_nullState.SetActive(true);
		}
		

	
	}

	//点击确定, 在这个界面上有2个界面  1.食物界面2.道具界面
	private void ConfirmListen(GameObject go){

		// Slot 2 asks for confirmation only when the card already holds an equipment at pos 2, so
		// replacing an existing carry item warns first. Every other slot goes straight to
		// ConfirmWearItem.
		if (m_itemIndex == 2 && IsTakeItem(m_cardInfo)) {
			if (m_itemId != 0) {
				KKQueryWindow.ShowQueryWindow(Localization.Get("CHOOSE_ITEM"), Localization.Get("WEAR_ITEM_WARN"), Localization.Get("CONFIRM"), Localization.Get("CANCEL"), ConfirmWearItem);
			} else {
				KKPopupWindow.ShowPopupWindow(Localization.Get("PLEASE_WEAR_ITEM"));
			}
		} else {
			ConfirmWearItem();
		}

	}

	//替换装备
	private void ConfirmWearItem(){

		if (m_itemId != 0) {
			PutOnEquipmentCS  instance  =  new PutOnEquipmentCS();
			instance.cardId = m_cardInfo.id;
			instance.itemId =   m_itemId;
			instance.pos    =   m_itemIndex;
			// The chosen id is also stored on the shared UI data manager before the request goes
			// out.
			KKSingleton<KKUIDataMgr>.Instance.m_GetItemId = m_itemId;
			HttpMgr.HttpCmdWaitingRequest<PutOnEquipmentCS>(ProtocolId.E_EQUIP_1411,instance);
		}else{
			KKPopupWindow.ShowPopupWindow(Localization.Get("PLEASE_WEAR_ITEM"));
		}

	}


	private void CancelListen(GameObject go){
		if(m_cancelBack!=null){
			m_cancelBack();
		}
		// Cancel does not involve the server; the window is destroyed right after the callback.
		Destroy(gameObject);
	}


	#region 网络协议

	//判断是否可以穿戴道具
	private bool  IsTakeItem(Card card){
		// Returns true as soon as any equipment on the card has pos 2. An empty equipment list
		// gives false.
		for (int i = 0; i < card.equipments.Count; i++) {
			if(card.equipments[i].pos == 2){
				return true;
			}
		}

		return false;
	}


	private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
	{
		switch (msgCntx.msgType) {
		case ProtocolId.E_EQUIP_1411:
			// Only E_EQUIP_1411 replies are handled. A nonzero code shows the server's error text
			// and leaves the window open, so the player can try again.
			if (msgCntx.code != 0) {
				ErrSC temp = (KKProtocol.GetErrorMsg(msgCntx.cmd));
				KKPopupWindow.ShowPopupWindow(temp.msg);
			} else {
				
				PutOnEquipmentSC  instance  =  new PutOnEquipmentSC();
				KKProtocol.PBDeserialize(instance, msgCntx.cmd);
				
				// The reply is deserialized, but the broadcast carries the locally chosen m_itemId
				// rather than any reply field.
				Messenger.Broadcast<int>(KKMacro.CAST_WEAR_ITEM,m_itemId);
				if(m_confirmBack!=null) {
					m_confirmBack();
				}
				
				
				Destroy(gameObject);
				
			}
			break;
		}
		
	}
	#endregion


}
