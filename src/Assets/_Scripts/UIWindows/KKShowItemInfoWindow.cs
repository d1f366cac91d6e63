/*
 * Shows a detail window for one inventory item and, for a piece item, for the equipment that piece
 * forges into. Create loads the window prefab from Resources and calls Show. Show fills the
 * left-hand labels and picks the slot that drives the action button's label and the compound panel
 * built beside the window. While the window is enabled it listens for network responses, and a
 * successful forging response triggers a reread of the held count. Tapping the cover destroys the
 * window and, if the character window exists, refreshes that window's red-point indicators first.
 */
using UnityEngine;
using protocol;
using KKNetworkProtocol;
using LocalDataProto;

public class KKShowItemInfoWindow : KKUIWindow {

	public KKUIItemBaseSlot m_leftItemSlot;
	public UILabel m_leftNameLabel;
	public UILabel m_leftHaveNumLabel;
	public UILabel m_leftItemDecLabel;
	public GameObject m_getBtn;

	public GameObject m_coverBg;
	public GameObject m_levelGetPanel;
	public GameObject m_showPanel;

	public KKUIItemBaseSlot m_rightItemSlot;
	public UILabel m_rightNameLabel;
	public UILabel m_rightHaveNumLabel;
	public GameObject m_showItem;
	public UIGrid m_showItemNode;

	/// <summary>
	/// Cached instance: Start sets it, OnDestroy clears it, and GetInstance falls back to a scene
	/// search while it is null.
	/// </summary>
	private static KKShowItemInfoWindow m_self;
	private bool IsClick;

	/// <summary>
	/// Created by Show through CreateCompoundPanel; OnDisable checks it to decide between running
	/// its back handler and destroying this window.
	/// </summary>
	KKEquipmentCompoundPanel m_compoundPanel;
	public KKUIItemBaseSlot m_newBaseSlot;

	public static KKShowItemInfoWindow GetInstance()
	{		
		if (m_self == null) {
			m_self = FindObjectOfType<KKShowItemInfoWindow>();
		}
		return m_self;
	}

	void OnEnable()
	{
		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		if(m_leftItemSlot.m_itemData != null)
		{
			// The delay lets the held count be reread after the slot has its data; DelayForging
			// repeats the null check because the slot can change before it runs.
			Invoke("DelayForging", 0.1f);
		}
	}

	void OnDisable()
	{
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		// If the compound panel is showing its back button, disabling hands control to that
		// panel's back handler; otherwise the whole window is destroyed.
		if(m_compoundPanel != null && m_compoundPanel.m_backCompoundBtn.active)
		{
			m_compoundPanel.BackCompoundBtnListen(null);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	private void Start()
	{
		m_self = this;
		UIEventListener.Get (m_coverBg).onClick = CloseListen;
		UIEventListener.Get (m_getBtn).onClick = GetListen;
	}

	private void OnDestroy()
	{
		m_self = null;
	}

	public static void Create(KKUIItemBaseSlot slot)
	{
		if(slot.m_itemData != null)
		{	
			// The loaded prefab root is expected to carry this component, since Show is called on
			// it straight away.
			GameObject boxGo = (GameObject)Instantiate(Resources.Load("CommonWindows/ShowItemInfoWindow_UI Root"));

			boxGo.transform.localPosition = new Vector3(0f, -500f, 0f);
			boxGo.transform.localScale = Vector3.one;
			boxGo.GetComponent<KKShowItemInfoWindow>().Show(slot);
		}
		else
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("NULL_ITEM"));
		}
	}

	private void Show(KKUIItemBaseSlot slot)
	{
		m_leftItemSlot.ReCreate (slot.m_itemData);
		m_leftNameLabel.text = KKItemDataMgr.GetItemNameByQuality(slot.m_itemData.m_localItem.m_name, slot.m_itemData.m_localItem.m_qulity);
		m_leftHaveNumLabel.text = string.Format(Localization.Get("AMOUNT_EX"), slot.m_itemData.m_pbItem.itemCount);
		m_leftItemDecLabel.text = slot.m_itemData.m_localItem.m_desc;
		// For a piece, the right-hand slot shows the equipment it forges into, and that slot
		// drives the button label and compound panel.
		if(slot.m_itemData.m_localItem.m_isPiece)
		{
			KKItemDataMgr itemMgr = KKItemDataMgr.SharedInstance();
			int equipmentId = KKItemDataMgr.SharedInstance().GetForgingequipmentId(slot.GetItemSerId());
			// A non-null server record means the player holds the equipment, so its real count is
			// shown.
			if(itemMgr.GetPbItemInfo(equipmentId) != null)
			{
				KKUIItemBaseItem localItem = new KKUIItemBaseItem();
				ItemMsg pbItem = itemMgr.GetPbItemInfo(KKItemDataMgr.SharedInstance().GetForgingequipmentId(slot.GetItemSerId()));
				
				localItem.m_pbItem = pbItem;
				localItem.m_localItem = itemMgr.GetLocalItemInfo(equipmentId);
				localItem.m_iconName = slot.m_itemData.m_localItem.m_name;
				localItem.m_id = equipmentId;
				
				m_newBaseSlot.ReCreate(localItem);
			}
			else
			{
				KKUIItemBaseItem localItem = new KKUIItemBaseItem();
				// With no server record, a record with count 0 is built so the slot can still show
				// the equipment as not owned.
				ItemMsg pbItem = new ItemMsg();
				pbItem.itemCount = 0;
				pbItem.itemId = equipmentId;
				localItem.m_pbItem = pbItem;
				KKLocalItemInfo item = itemMgr.GetLocalItemInfo(equipmentId);
				localItem.m_localItem = item;
				localItem.m_iconName = item.m_name;
				localItem.m_id = equipmentId;
				
				m_newBaseSlot.ReCreate(localItem);
			}
			
			SetGetBtnState(m_newBaseSlot);
			CreateCompoundPanel(m_newBaseSlot);
		}
		else
		{
			// Not a piece: the item itself sets the button label and gets the compound panel.
			SetGetBtnState(slot);
			CreateCompoundPanel(m_leftItemSlot);
		}
	}

	private void SetGetBtnState(KKUIItemBaseSlot slot)
	{
		// Only white equipment gets the level-drop label; every other compound type is labelled as
		// compound.
		if (KKItemDataMgr.SharedInstance().IsCompoundEquipment(slot.GetItemSerId()) ==
		    KKItemDataMgr.CompoundEquiType.E_WHITE_EQUIPMENT)
		{
			m_getBtn.GetComponentInChildren<UILabel>().text = Localization.Get("GET_LEVEL");
		}
		else
		{
			m_getBtn.GetComponentInChildren<UILabel>().text = Localization.Get("COMPOUND");
		}
	}

	private void CreateCompoundPanel(KKUIItemBaseSlot slot)
	{
		// The panel is created under this window's parent and then moved under this window, so it
		// is destroyed with the window; its position is relative to the window.
		m_compoundPanel = KKEquipmentCompoundPanel.CreateEquipmentCompound(this.transform.parent, slot);
		m_compoundPanel.transform.parent = this.transform;
		m_compoundPanel.transform.localPosition = new Vector3(240f, -20f, 0f);
	}

	private void CloseListen(GameObject go)
	{
		if(KKCharacterWindow.GetInstance() != null)
		{
			// When the skill study box is open, it is closed and the study handler is run again.
			if(KKCharacterWindow.GetInstance().m_skillPanel.m_studyBoxSkillPanel.gameObject.active)
			{
				KKCharacterWindow.GetInstance().m_skillPanel.CloseStudyListen(null);
				KKCharacterWindow.GetInstance().m_skillPanel.StudySkillListen(null);
			}
			SetlChooseCardItemRed();
		}
		Destroy (this.gameObject);
	}

	private void SetlChooseCardItemRed()
	{
		KKCharacterWindow win = KKCharacterWindow.GetInstance();
		// Each card item in the list gets a broadcast asking for its red point to be recomputed
		// for its card.
		for(int i = 0; i < win.m_pveCardItemList.Count; i++)
		{
			KKUIChooseCardItem choosecardItem = win.m_pveCardItemList[i].GetComponent<KKUIChooseCardItem>();
			Messenger.Broadcast<Card>(KKMacro.CST_UPDATE_CHOOSECARDITEM_REDPOINT, choosecardItem.m_characterBaseItem);
		}
		
		// The upgrade, evolution and star-break panels then recompute their red points for the
		// character each one currently shows.
		win.m_upgradePanel.SetUpgradeQualityRedPoint(win.m_upgradePanel.m_characterSlotData.m_pbCharacter);
		win.m_trasferPanel.CheckEvolutionRedPoint(win.m_trasferPanel.m_currCharacterSlotData.m_pbCharacter);
		win.m_breakPanel.SetUpgradeStarRedPoint(win.m_breakPanel.m_currCharacterSlotData.m_pbCharacter);
	}

	private void GetListen(GameObject go)
	{
	}

	private void ShowGetPanel(GameObject go)
	{
		IsClick = true;
		m_compoundPanel.gameObject.SetActive(true);
		KKMoveTowards.Create(m_compoundPanel.gameObject, 1500f, 200f, new Vector3(240f, -20f, 0f), null, false);
	}

	private void ShowGetLevelPanel()
	{
		m_rightItemSlot.ReCreate(m_leftItemSlot.m_itemData);
		m_rightNameLabel.text = KKItemDataMgr.GetItemNameByQuality(m_leftItemSlot.m_itemData.m_localItem.m_name, m_leftItemSlot.m_itemData.m_localItem.m_qulity);
		m_rightHaveNumLabel.text = string.Format(Localization.Get("AMOUNT_EX"), m_leftItemSlot.m_itemData.m_pbItem.itemCount);

		// One copy of the template row is made per drop area of the item; the grid lays them out
		// on its next update.
		for(int i = 0; i < m_leftItemSlot.m_itemData.m_localItem.m_droppingAreaList.Count; i++)
		{
			GameObject go = GameObject.Instantiate(m_showItem) as GameObject;
			go.transform.parent = m_showItemNode.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.SetActive(true);

			KKShowInfoItem infoComponent = go.GetComponent<KKShowInfoItem>();
			infoComponent.Create(m_leftItemSlot.m_itemData.m_localItem.m_droppingAreaList[i]);
		}

		m_showItemNode.repositionNow = true;
	}

	private void DelayForging()
	{
		if(m_leftItemSlot.m_itemData != null)
		{
			// The count is reread from the item manager; a null record means none are held, so 0
			// is shown.
			ItemMsg pbItem = KKItemDataMgr.SharedInstance().GetPbItemInfo(m_leftItemSlot.GetItemSerId());
			if(pbItem == null)
			{
				m_leftHaveNumLabel.text = string.Format(Localization.Get("AMOUNT_EX"), 0);
			}
			else
			{
				m_leftItemSlot.m_itemData.m_pbItem = pbItem;
				m_leftItemSlot.UpdateIconSet();
				m_leftHaveNumLabel.text = string.Format(Localization.Get("AMOUNT_EX"), m_leftItemSlot.m_itemData.m_pbItem.itemCount);
			}
		}
	}

	private void NetworkProc(KKProtocol.RspMsgCntx msgCntx) {

		switch (msgCntx.msgType) {
		// Only the forging response is handled here. A nonzero code shows the server's error
		// message. On success, the held count is refreshed after a short delay.
		case ProtocolId.E_FORGING_EQUIPMENT_1141:
			if (msgCntx.code != 0) {
				ErrSC err = KKNetworkProtocol.KKProtocol.GetErrorMsg (msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(err.msg);
			}
			else {
				StartForgingSC res = new StartForgingSC();
				KKNetworkProtocol.KKProtocol.PBDeserialize<StartForgingSC>(res, msgCntx.cmd);
				Invoke("DelayForging", 0.01f);
			}
			break;
		default:
			break;
		}
	}
}
