/*
 * Shows a detail popup for one backpack item: its name, count, description or equipment stats,
 * sell price, and the action buttons that fit its type. ShowItemAttr copies the chosen slot into
 * m_currShowSlot and fills the labels. The buttons then open the sell, detail or use windows, or
 * send an open request to the server. While the panel is enabled, replies arrive in NetworkProc,
 * which updates counts by broadcasting CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT. The panel listens to
 * that same message, so it refreshes its own label and fades itself out when the count reaches
 * zero.
 */
using UnityEngine;
using KKNetworkProtocol;
using LocalDataProto;
using protocol;
using RspMsgCntx = KKNetworkProtocol.KKProtocol.RspMsgCntx;

/// <summary>
/// Expects a SpringPosition on the same GameObject, because Awake caches it and OnEnable enables it
/// without a null check.
/// </summary>
public class KKItemAttrShowPanel : MonoBehaviour 
{
	/// <summary>
	/// The panel's own slot widget. ShowItemAttr rebuilds it from the chosen slot's data, and the
	/// button handlers and amount updates read the item id and count from it.
	/// </summary>
	public KKUIItemBaseSlot m_currShowSlot;
	public UILabel          m_itemNameLabel;
	public UILabel          m_nextNameLabel;
	public UILabel          m_itemAmountLabel;
	public UILabel          m_itemDescLabel;
	public UILabel          m_eqDescLabel;
	public UILabel          m_itemPriceLabel;

	public GameObject       m_sellBtn;
	public GameObject       m_detailBtn;
	public GameObject       m_useBtn;
	public GameObject       m_useTakeBtn;
	public GameObject       m_detailPanel;
	public GameObject       m_sellPanel;
	public GameObject       m_useExpPanel;
	public GameObject       m_showChestPanel;
	public UIPanel          m_uiPanelCS;
	public KKBackpackWindow m_backPackWindow;

	private static KKItemAttrShowPanel m_self = null;
	private SpringPosition             m_springPosition;
	/// <summary>
	/// Local position captured in Awake. ResetPosition restores it after the hide fade, so each
	/// show starts from the same place.
	/// </summary>
	private Vector3                    m_orgPos;

	/// <summary>
	/// Static flag raised when a 7002 open request is sent and cleared when the reply arrives, so
	/// NetworkProc ignores 7002 replies that no open request here started.
	/// </summary>
	public static bool                 m_isOpenChest;
	/// <summary>
	/// Count taken when the item was shown. Each successful open reply subtracts m_openChestNum
	/// from it and broadcasts the result; for example, shown with 5 and opening 1, the broadcast
	/// count is 4.
	/// </summary>
	private int                        m_itemAmount;
	/// <summary>
	/// Quantity used by an open request. UsingItem sets it to 1, and because it is public static it
	/// can also be set from outside before UseChestListen is called.
	/// </summary>
	public static int                  m_openChestNum;

	/// <summary>
	/// Button callbacks are wired here and again in every ShowItemAttr, because HidePanel clears
	/// them during the fade.
	/// </summary>
	void Awake()
	{
		SetBtnsCallback();
		m_self = this;
		m_orgPos = transform.localPosition;
		m_springPosition = GetComponent<SpringPosition>();
	}

	void OnDestroy()
	{
		m_self = null;
	}

	/// <summary>
	/// Listeners are added on enable and removed on disable, so a hidden panel neither reacts to
	/// amount broadcasts nor handles network replies.
	/// </summary>
	void OnEnable()
	{
		Messenger.AddListener<long, int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT, UpdateSlotItemAmount);
		Messenger.AddListener<RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		// SpringPosition switches itself off once it reaches its target, so it is turned back on
		// each time the panel is shown.
		m_springPosition.enabled = true;
		// This runs inside ShowItemAttr's SetActive(true), before the slot is rebuilt, so it shows
		// the previous item's count until ShowItemAttr overwrites the label.
		UpdateAount();
	}

	void OnDisable()
	{
		Messenger.RemoveListener<long, int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT, UpdateSlotItemAmount);
	
		Messenger.RemoveListener<RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}

	void SetBtnsCallback()
	{
		UIEventListener.Get(m_sellBtn).onClick      = GoSellPanel;
		UIEventListener.Get(m_detailBtn).onClick    = GoDetailPanel;
		UIEventListener.Get(m_useBtn).onClick       = UsingItem;
		UIEventListener.Get(m_useTakeBtn).onClick   = UseTakeItemListen;		
	}

	/// <summary>
	/// Clears the sell, detail and use handlers while the panel fades out, so clicks there no
	/// longer open windows or send requests for the departing item.
	/// </summary>
	void UnsetBtnsCallback()
	{
		UIEventListener.Get(m_sellBtn).onClick   = null;
		UIEventListener.Get(m_detailBtn).onClick = null;
		UIEventListener.Get(m_useBtn).onClick    = null;
	}

	void GoSellPanel(GameObject go)
	{
		m_sellPanel.SetActive(true);
		KKItemSellPanel.Show(m_currShowSlot);
	}

	void GoDetailPanel(GameObject go)
	{
		KKShowItemInfoWindow.Create(m_currShowSlot);
	}

	/// <summary>
	/// A chest goes to the chest view window in open mode, keyed by the item's serial id. Any other
	/// item sends the open request directly with a quantity of one.
	/// </summary>
	void UsingItem(GameObject go)
	{
		if (m_currShowSlot.m_itemData.m_localItem.m_type == KKLocalItemType.E_CHEST)
		{
			KKDynamicChestViewWindow.Create(m_currShowSlot.GetItemSerId(), KKDynamicChestViewWindow.ShowType.E_TYPE_OPEN);
		}
		else
		{
			m_openChestNum = 1;
			UseChestListen();
		}
	}

	/// <summary>
	/// Updates the amount.
	/// </summary>
	void UpdateAount()
	{
		// m_itemData is null before the first ShowItemAttr, and in that case the label keeps its
		// earlier text.
		if (m_currShowSlot.m_itemData != null)
		{
			m_itemAmountLabel.text = string.Format(Localization.Get("AMOUNT_EX"), m_currShowSlot.m_itemData.m_pbItem.itemCount);
		}
	}

	void UseTakeItemListen(GameObject go)
	{
		KKUIBackUseItemWindow.Create(m_currShowSlot.GetItemSerId());
	}

	/// <summary>
	/// The reply to this request is handled by the 7002 case in NetworkProc, which checks
	/// m_isOpenChest.
	/// </summary>
	public void UseChestListen()
	{
		OpenItemMsgCS msg = new OpenItemMsgCS();
		msg.itemId = m_currShowSlot.GetItemSerId();
		HttpMgr.HttpCmdWaitingRequest(ProtocolId.E_UPDATE_BACKPACK_7002, msg);
		m_isOpenChest = true;
	}

	public void ResetPosition()
	{
		transform.localPosition = m_orgPos;
	}

	/// <summary>
	/// Shows the equipment property.
	/// </summary>
	/// <param name="equipmentInfo">Equipment info.</param>
	/// <param name="descLabel">Desc label.</param>
	public static void ShowEquipmentProperty(KKLocalEquipmentInfo equipmentInfo, UILabel descLabel,int improveLv)
	{
		// Cleared first because every stat below appends with +=.
		descLabel.text = string.Empty;
		if (equipmentInfo.m_strength > 0)
		{
			descLabel.text += string.Format(Localization.Get("STR_AFFIX"), equipmentInfo.m_strength);
			descLabel.text += "\n";
		}

		if (equipmentInfo.m_dexterity > 0)
		{
			descLabel.text += string.Format(Localization.Get("DEX_AFFIX"), equipmentInfo.m_dexterity);
			descLabel.text += "\n";
		}
		
		if (equipmentInfo.m_intelligence > 0)
		{
			descLabel.text += string.Format(Localization.Get("INT_AFFIX"), equipmentInfo.m_intelligence);
			descLabel.text += "\n";
		}

		if (equipmentInfo.m_vitality > 0)
		{
			descLabel.text += string.Format(Localization.Get("VIT_AFFIX"), equipmentInfo.m_vitality);
			descLabel.text += "\n";
		}

		if (equipmentInfo.m_agility > 0)
		{
			descLabel.text += string.Format(Localization.Get("AGI_AFFIX"), equipmentInfo.m_agility);
			descLabel.text += "\n";
		}

		if (equipmentInfo.m_physicalDamage > 0)
		{
			int improveValue = KKCharacterDataMgr.GetEquipmentImproveValue(equipmentInfo.m_physicalDamage, equipmentInfo.m_physicalDmgUpgradeRate,improveLv);
			if (improveValue == 0)
			{
				descLabel.text += string.Format(Localization.Get("PHYSICAL_DMG_AFFIX"), equipmentInfo.m_physicalDamage);
			}
			else
			{
				descLabel.text += string.Format(Localization.Get("PHYSICAL_DMG_AFFIX_1"), equipmentInfo.m_physicalDamage, improveValue);
			}
			
			descLabel.text += "\n";
		}

		if (equipmentInfo.m_magicalDamage > 0)
		{
			int improveValue = KKCharacterDataMgr.GetEquipmentImproveValue(equipmentInfo.m_magicalDamage, equipmentInfo.m_magicalDmgUpgradeRate,improveLv);
			if (improveValue == 0)
			{
				descLabel.text += string.Format(Localization.Get("MAGICAL_DMG_AFFIX"), equipmentInfo.m_magicalDamage);
			}
			else
			{
				descLabel.text += string.Format(Localization.Get("MAGICAL_DMG_AFFIX_1"), equipmentInfo.m_magicalDamage, improveValue);
			}
			
			descLabel.text += "\n";
		}
		
		if (equipmentInfo.m_physicalDefence > 0)
		{
			int improveValue = KKCharacterDataMgr.GetEquipmentImproveValue(equipmentInfo.m_physicalDefence, equipmentInfo.m_physicalDefUpgradeRate,improveLv);
			if (improveValue == 0)
			{
				descLabel.text += string.Format(Localization.Get("PHYSICAL_DEF_AFFIX"), equipmentInfo.m_physicalDefence);
			}
			else
			{
				descLabel.text += string.Format(Localization.Get("PHYSICAL_DEF_AFFIX_1"), equipmentInfo.m_physicalDefence, improveValue);
			}
			
			descLabel.text += "\n";
		}
		
		if (equipmentInfo.m_magicalDefence > 0)
		{
			int improveValue = KKCharacterDataMgr.GetEquipmentImproveValue(equipmentInfo.m_magicalDefence, equipmentInfo.m_magicalDefUpgradeRate,improveLv);
			if (improveValue == 0)
			{
				descLabel.text += string.Format(Localization.Get("MAGICAL_DEF_AFFIX"), equipmentInfo.m_magicalDefence);
			}
			else
			{
				descLabel.text += string.Format(Localization.Get("MAGICAL_DEF_AFFIX_1"), equipmentInfo.m_magicalDefence, improveValue);
			}
			
			descLabel.text += "\n";
		}
		
		if (equipmentInfo.m_speed > 0)
		{
			int improveValue = KKCharacterDataMgr.GetEquipmentImproveValue(equipmentInfo.m_speed, equipmentInfo.m_speedUpgradeRate,improveLv);
			if (improveValue == 0)
			{
				descLabel.text += string.Format(Localization.Get("SPEED_AFFIX"), equipmentInfo.m_speed);
			}
			else
			{
				descLabel.text += string.Format(Localization.Get("SPEED_AFFIX_1"), equipmentInfo.m_speed, improveValue);
			}
			
			descLabel.text += "\n";
		}

		if (equipmentInfo.m_criticalRate > 0.0f)
		{
			float improveValue = KKCharacterDataMgr.GetEquipmentImproveValue(equipmentInfo.m_criticalRate, equipmentInfo.m_criticalUpgradeRate,improveLv);
			if (improveValue == 0.0f)
			{
				descLabel.text += string.Format(Localization.Get("CRITICAL_RATE_AFFIX"), equipmentInfo.m_criticalRate * 100);
			}
			else
			{
				descLabel.text += string.Format(Localization.Get("CRITICAL_RATE_AFFIX_1"), equipmentInfo.m_criticalRate * 100, improveValue * 100);
			}
			
			descLabel.text += "\n";
		}
		
		if (equipmentInfo.m_criticalDamage > 0.0f)
		{
			float improveValue = KKCharacterDataMgr.GetEquipmentImproveValue(equipmentInfo.m_criticalDamage, equipmentInfo.m_criticalDmgUpgradeRate,improveLv);
			if (improveValue == 0.0f)
			{
				descLabel.text += string.Format(Localization.Get("CRITICAL_DMG_AFFIX"), equipmentInfo.m_criticalDamage * 100);
			}
			else
			{
				descLabel.text += string.Format(Localization.Get("CRITICAL_DMG_AFFIX_1"), equipmentInfo.m_criticalDamage * 100, improveValue * 100);
			}
			
			descLabel.text += "\n";
		}
		
		// Hit rate has no upgrade value, so it always uses the single-value template.
		if (equipmentInfo.m_hitRate > 0.0f)
		{
			descLabel.text += string.Format(Localization.Get("HIT_RATE_AFFIX"), equipmentInfo.m_hitRate * 100);
			descLabel.text += "\n";
		}
		
		if (equipmentInfo.m_dodge > 0.0f)
		{
			float improveValue = KKCharacterDataMgr.GetEquipmentImproveValue(equipmentInfo.m_dodge, equipmentInfo.m_dodgeUpgradeRate,improveLv);
			if (improveValue == 0.0f)
			{
				descLabel.text += string.Format(Localization.Get("DODGE_AFFIX"), equipmentInfo.m_dodge * 100);
			}
			else
			{
				descLabel.text += string.Format(Localization.Get("DODGE_AFFIX_1"), equipmentInfo.m_dodge * 100, improveValue * 100);
			}
			
			descLabel.text += "\n";
		}
		
		if (equipmentInfo.m_hp > 0)
		{
			int improveValue = KKCharacterDataMgr.GetEquipmentImproveValue(equipmentInfo.m_hp, equipmentInfo.m_hpUpgradeRate,improveLv);
			if (improveValue == 0)
			{
				descLabel.text += string.Format(Localization.Get("HP_AFFIX"), equipmentInfo.m_hp);
			}
			else
			{
				descLabel.text += string.Format(Localization.Get("HP_AFFIX_1"), equipmentInfo.m_hp, improveValue);
			}
			
			descLabel.text += "\n";
		}

		if (equipmentInfo.m_weaknessAtkRate > 0.0f)
		{
			float improveValue = KKCharacterDataMgr.GetEquipmentImproveValue(equipmentInfo.m_weaknessAtkRate, equipmentInfo.m_weaknessAtkUpgradeRate,improveLv);
			if (improveValue == 0.0f)
			{
				descLabel.text += string.Format(Localization.Get("WEAKNESS_ATK_AFFIX"), equipmentInfo.m_weaknessAtkRate * 100);
			}
			else
			{
				descLabel.text += string.Format(Localization.Get("WEAKNESS_ATK_AFFIX_1"), equipmentInfo.m_weaknessAtkRate * 100, improveValue * 100);
			}
			
			descLabel.text += "\n";
		}
		
		if (equipmentInfo.m_blockRate > 0.0f)
		{
			float improveValue = KKCharacterDataMgr.GetEquipmentImproveValue(equipmentInfo.m_blockRate, equipmentInfo.m_blockUpgradeRate,improveLv);
			if (improveValue == 0.0f)
			{
				descLabel.text += string.Format(Localization.Get("BLOCK_AFFIX"), equipmentInfo.m_blockRate * 100);
			}
			else
			{
				descLabel.text += string.Format(Localization.Get("BLOCK_AFFIX"), equipmentInfo.m_blockRate * 100, improveValue * 100);
			}
			
			descLabel.text += "\n";
		}
		
		if (equipmentInfo.m_penetrationRate > 0.0f)
		{
			float improveValue = KKCharacterDataMgr.GetEquipmentImproveValue(equipmentInfo.m_penetrationRate, equipmentInfo.m_penetrationUpgradeRate,improveLv);
			if (improveValue == 0.0f)
			{
				descLabel.text += string.Format(Localization.Get("PENETRATION_AFFIX"), equipmentInfo.m_penetrationRate * 100);
			}
			else
			{
				descLabel.text += string.Format(Localization.Get("PENETRATION_AFFIX"), equipmentInfo.m_penetrationRate * 100, improveValue * 100);
			}
			
			descLabel.text += "\n";
		}
		
		// Each stat line ends with a newline, and only the last one is trimmed. Empty text does
		// not end with a newline, so nothing changes when no stat is shown.
		if (descLabel.text.EndsWith("\n"))
		{
			descLabel.text = descLabel.text.Substring(0, descLabel.text.Length - 1);
		}
	}

	/// <summary>
	/// Activating the panel first triggers OnEnable and registers its listeners. Any running fade
	/// from an earlier hide is then cancelled and alpha is forced to 1, so reopening during a fade
	/// shows the panel at once.
	/// </summary>
	public void ShowItemAttr(KKUIItemBaseSlot slot)
	{
		gameObject.SetActive(true);
		SetBtnsCallback();
		NGUIPanelTweenAlpha.DestroyTweenAlpha(gameObject);
		m_uiPanelCS.alpha = 1.0f;
		
		// The data is copied into the panel's own slot; later handlers read from m_currShowSlot,
		// not from the slot passed in.
		m_currShowSlot.ReCreate(slot.m_itemData);

		m_itemNameLabel.text = KKItemDataMgr.GetItemNameByQuality(slot.m_itemData.m_localItem.m_name, slot.m_itemData.m_localItem.m_qulity);
		m_nextNameLabel.text = m_itemNameLabel.text;
		m_itemAmountLabel.text = string.Format(Localization.Get("AMOUNT_EX"), slot.m_itemData.m_pbItem.itemCount);

		// 装备属性.
		if (slot.m_itemData.m_localItem.m_equipmentProperty != null)
		{
			// Equipment shows its stats at improvement level 0 in the main label and moves the
			// plain description to m_eqDescLabel. Other items show the description in the main
			// label and leave m_eqDescLabel empty.
			ShowEquipmentProperty(slot.m_itemData.m_localItem.m_equipmentProperty, m_itemDescLabel,0);
			m_eqDescLabel.text = slot.m_itemData.m_localItem.m_desc;
		}
		else
		{
			m_itemDescLabel.text  = slot.m_itemData.m_localItem.m_desc;
			m_eqDescLabel.text = string.Empty;
		}
		
		m_itemPriceLabel.text = slot.m_itemData.m_localItem.m_sellPrice.ToString();

		// Exactly one of the detail, use and use-take buttons is left active. Usable types get
		// use, fruit and battle-expend items get use-take, and everything else gets detail with a
		// caption chosen below.
		if (KKItemDataMgr.SharedInstance().CheckIfCanUse(slot.m_itemData.m_localItem.m_type))
		{
			m_detailBtn.SetActive(false);
			m_useBtn.SetActive(true);
			m_useTakeBtn.SetActive(false);
		}
		else if (KKItemDataMgr.SharedInstance().IsFruitItem(slot.m_itemData.m_id) ||
				 KKItemDataMgr.SharedInstance().IsBattleExpendItem(slot.m_itemData.m_id))
		{
			m_detailBtn.SetActive(false);
			m_useBtn.SetActive(false);
			m_useTakeBtn.SetActive(true);
		}
		else
		{
			m_detailBtn.SetActive(true);
			m_useBtn.SetActive(false);
			m_useTakeBtn.SetActive(false);

			// White equipment that is not a piece gets the GET_LEVEL caption; all other items,
			// pieces included, get COMPOUND.
			if (KKItemDataMgr.SharedInstance().IsCompoundEquipment(slot.GetItemSerId()) == KKItemDataMgr.CompoundEquiType.E_WHITE_EQUIPMENT && !slot.m_itemData.m_localItem.m_isPiece)
			{
				m_detailBtn.GetComponentInChildren<UILabel>().text = Localization.Get("GET_LEVEL");	// 获取等级.
			}
			else
			{
				m_detailBtn.GetComponentInChildren<UILabel>().text = Localization.Get("COMPOUND"); 	// 合成.
			}
		}

		// Starting count for the open-reply subtraction in NetworkProc.
		m_itemAmount = slot.m_itemData.m_pbItem.itemCount;
	}

	/// <summary>
	/// Receives amount broadcasts for every slot and ignores ids other than the shown item. A count
	/// of zero starts the hide fade.
	/// </summary>
	private void UpdateSlotItemAmount(long serId, int amount)
	{
		if (serId != m_currShowSlot.GetItemSerId())
		{
			return;
		}

		m_itemAmountLabel.text = string.Format(Localization.Get("AMOUNT_EX"), amount);

		if (amount == 0)
		{
			HidePanel();
		}
	}

	/// <summary>
	/// Fades alpha to 0 over 0.5 seconds. The position reset and deactivation wait for the fade to
	/// end, in HideAnimFinished.
	/// </summary>
	private void HidePanel()
	{
		UnsetBtnsCallback();
		NGUIPanelTweenAlpha.AlphaTo(gameObject, 0.0f, 0.5f, HideAnimFinished);
	}

	private void HideAnimFinished()
	{
		// The position is reset before deactivation, so the next show starts at m_orgPos.
		ResetPosition();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Delaies the update use item.
	/// </summary>
	private void DelayUpdateUseItem()
	{
		// Runs 0.1 seconds after a successful 1401 reply and acts only while the use-item window
		// exists. It shows a success popup with the item name, closes that window, and then
		// publishes the slot's count as it stands at that moment.
		if (KKUIBackUseItemWindow.GetInstance() != null)
		{
			KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("USE_ITEM_SUCC"), m_currShowSlot.m_itemData.m_localItem.m_name));
			
			KKUIBackUseItemWindow.GetInstance().CloseListen(null);
			
			// A count of zero or below is broadcast as 0, which also makes this panel hide itself.
			if (m_currShowSlot.m_itemData.m_pbItem.itemCount > 0)
			{
				Messenger.Broadcast<long, int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT, m_currShowSlot.GetItemSerId(), m_currShowSlot.m_itemData.m_pbItem.itemCount);
				UpdateSlotItemAmount(m_currShowSlot.GetItemSerId(), m_currShowSlot.m_itemData.m_pbItem.itemCount);
			}
			else
			{
				Messenger.Broadcast<long, int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT, m_currShowSlot.GetItemSerId(), 0);
				UpdateSlotItemAmount(m_currShowSlot.GetItemSerId(), 0);
			}
		}
	}

	/// <summary>
	/// Delaies the update foring.
	/// </summary>
	private void DelayUpdateForing()
	{
		// Runs 0.1 seconds after a successful 1141 reply. If the compound panel exists, each
		// forging material of its target equipment that no longer has item info is broadcast with
		// amount 0, so its slot empties.
		if (KKEquipmentCompoundPanel.GetInstance() != null)
		{
			KKLocalEquipmentForging localForging = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(KKEquipmentCompoundPanel.GetInstance().m_needCompoundEquipmentSlot.GetItemSerId());
			
			for (int i = 0; i < localForging.m_matItemList.Count; i++)
			{
				// A null lookup is taken to mean the material was used up.
				if (KKItemDataMgr.SharedInstance().GetPbItemInfo(localForging.m_matItemList[i].m_id) == null)
				{
					Messenger.Broadcast<long, int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT, localForging.m_matItemList[i].m_id, 0);
				}
			}
		}
		
		// In the zero case only the broadcast is sent; while enabled, this panel receives it
		// through its own listener and hides.
		if (m_currShowSlot.m_itemData.m_pbItem.itemCount > 0)
		{
			UpdateSlotItemAmount(m_currShowSlot.GetItemSerId(), m_currShowSlot.m_itemData.m_pbItem.itemCount);
			Messenger.Broadcast<long, int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT, m_currShowSlot.GetItemSerId(), m_currShowSlot.m_itemData.m_pbItem.itemCount);
		}
		else
		{
			Messenger.Broadcast<long, int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT, m_currShowSlot.GetItemSerId(), 0);
		}
	}

	/// <summary>
	/// Receives every network reply while enabled and acts on three protocol ids only. For each of
	/// them, a nonzero code shows the server's error message instead.
	/// </summary>
	void NetworkProc(RspMsgCntx msgCntx)
	{
		switch (msgCntx.msgType)
		{
			case ProtocolId.E_UPDATE_BACKPACK_7002:
			// The flag ties a 7002 reply to this panel's open request, and it is cleared on both
			// success and error.
			if (m_isOpenChest)
				{
					m_isOpenChest = false;
					if (msgCntx.code != 0)
					{
						ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
						KKPopupWindow.ShowPopupWindow(errMsg.msg);
					}
					else
					{
						UpdataItemMsgSC getItem = new UpdataItemMsgSC();
						KKProtocol.PBDeserialize<UpdataItemMsgSC>(getItem, msgCntx.cmd);		
						
						// For example, with m_itemAmount 3 and m_openChestNum 1, the value 2 is
						// broadcast. This panel hears it too and hides once the value reaches 0.
						m_itemAmount = m_itemAmount - m_openChestNum;

						Messenger.Broadcast<long, int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT, m_currShowSlot.GetItemSerId(), m_itemAmount);						

						        // Among returned items with a count of exactly 1, the first that
						        // is a card opens the character drop window and the loop stops, so
						        // each reply opens at most one such window.
						        for (int i = 0; i < getItem.itemList.Count; i++)
                        {
                            if (getItem.itemList[i].itemCount == 1)
                            {
                                var itemInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo(getItem.itemList[i].itemId);
                                if (itemInfo.m_type == KKLocalItemType.E_CARD)
                                {
                                   KKCharacterDropWindow.Create(itemInfo.m_characterId);
                                    break;
                                }
                            }
                        }
					}
				}
				break;
			
			case ProtocolId.E_GET_CHARACTER_LIST_1401:
				if (msgCntx.code != 0)
				{
					ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(errMsg.msg);
				}
				else
				{
					GetCardsSC msg = new GetCardsSC();
					KKProtocol.PBDeserialize<GetCardsSC>(msg, msgCntx.cmd);
					
					// Invoke finds DelayUpdateUseItem by its name string, so renaming that method
					// breaks this call without a compile error.
					Invoke("DelayUpdateUseItem", 0.1f);
				}
				break;
			
			case ProtocolId.E_FORGING_EQUIPMENT_1141:
				if (msgCntx.code != 0)
				{
					ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(errMsg.msg);
				}
				else
				{
					StartForgingSC msg = new StartForgingSC();
					KKProtocol.PBDeserialize<StartForgingSC>(msg, msgCntx.cmd);
					
					// Invoke finds DelayUpdateForing by its name string, so renaming that method
					// breaks this call without a compile error.
					Invoke("DelayUpdateForing", 0.1f);					
				}
				break;
			
			default:
				break;
		}
	}
}
