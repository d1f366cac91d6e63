/*
 * Shows one equipment position from a character's upgrade condition. Show compares the character's
 * equipped list and the backpack to decide whether the piece is equipped, can be equipped, can be
 * forged or is missing. It stores the result in m_state and turns on the matching flag object.
 * Init adds four messenger listeners and Deinit removes the same four, so the two calls must stay
 * paired. The listeners rerun Show or change the state, and ClickHandler uses the building type,
 * the current window and m_state to choose which equipment panel to open.
 */
using UnityEngine;
using LocalDataProto;
public class KKCharacterEquipmentSlot : KKUIItemBaseSlot {
	/// <summary>
	/// Each value except E_FLAG_NONE turns on exactly one of the four flag objects in ShowFlag;
	/// E_FLAG_NONE and any other value hide all four.
	/// </summary>
	private enum Flag
	{
		E_FLAG_NONE,
		E_FLAG_CAN_EQUIP_NOW,
		E_FLAG_CANT_EQUIP,
		E_FLAG_CAN_SYNTHESIS,
		E_FLAG_NO_EQUIPMENT,
	}

	/// <summary>
	/// Show sets this on every call; E_NO_DATA means the condition or the character data was null,
	/// and E_MAX is never assigned here.
	/// </summary>
	public enum State
	{
		E_NONE,
		E_CAN_EQUIP,
		E_EQUIPED,
		E_CAN_SYNTHESIS,
		E_MAGIC_FIND,
		E_NO_DATA,
		E_MAX,
	}
		
	[HideInInspector]
	public State m_state;
	[HideInInspector]
	public KKLocalCharacterUpgradeCond.Equipment  m_upgradeCondEquip;
	[HideInInspector]
	public protocol.Equipment m_equipmentInfo;

	public UILabel m_improveLvLabel;

	public GameObject m_noEquipmentFlag;
	public GameObject m_canEquipFlag;
	public GameObject m_cantEquipFlag;
	public GameObject m_canSynthesisFlag;
	
	[HideInInspector]
	public protocol.Card m_characterInfo;
	[HideInInspector]
	public KKUICharacterBaseItem m_characterSlotData;

	/// <summary>
	/// When true and the slot is equipped, the label shows the next strengthen level instead of the
	/// current one, capped at the maximum.
	/// </summary>
	bool m_isShowNextLv = false;

	bool isReviewOnly = false;

	public void SetShowNextLvFlag(bool yes)
	{
		m_isShowNextLv = yes;
	}

	public override void Init()
	{
		base.Init();
		ShowFlag(Flag.E_FLAG_NONE);
		SetLongPressable(false);
		m_hideAmountLabel = true;
		UpdateImproveLvLabel();
		Messenger.AddListener(KKMacro.CST_UPDATE_EQUIPMENT_IMPROVE_LV , UpdateImproveLvLabel);
		Messenger.AddListener(KKMacro.CST_EQUIP_SUCC , UpdateEquipmentState);
		Messenger.AddListener<int>(KKMacro.CST_COMPOUND_SUCC , CompoundEqupmentSuccProc);
		Messenger.AddListener(KKMacro.CST_BACKPACK_ITEMS_UPDATE , UpdateEquipmentState);
	}

	public override void Deinit ()
	{
		base.Deinit ();
		Messenger.RemoveListener(KKMacro.CST_UPDATE_EQUIPMENT_IMPROVE_LV , UpdateImproveLvLabel);
		Messenger.RemoveListener(KKMacro.CST_EQUIP_SUCC , UpdateEquipmentState);
		Messenger.RemoveListener<int>(KKMacro.CST_COMPOUND_SUCC , CompoundEqupmentSuccProc);
		Messenger.RemoveListener(KKMacro.CST_BACKPACK_ITEMS_UPDATE , UpdateEquipmentState);
	}

	void ShowFlag(Flag flag)
	{
		switch(flag)
		{
		case Flag.E_FLAG_CAN_EQUIP_NOW:
		{
			m_noEquipmentFlag.SetActive(false);
			m_canEquipFlag.SetActive(true);
			m_cantEquipFlag.SetActive(false);
			m_canSynthesisFlag.SetActive(false);
			break;
		}
		case Flag.E_FLAG_CANT_EQUIP:
		{
			m_noEquipmentFlag.SetActive(false);
			m_canEquipFlag.SetActive(false);
			m_cantEquipFlag.SetActive(true);
			m_canSynthesisFlag.SetActive(false);
			break;
		}
		case Flag.E_FLAG_CAN_SYNTHESIS:
		{
			m_noEquipmentFlag.SetActive(false);
			m_canEquipFlag.SetActive(false);
			m_cantEquipFlag.SetActive(false);
			m_canSynthesisFlag.SetActive(true);
			break;
		}
		case Flag.E_FLAG_NO_EQUIPMENT:
		{
			m_noEquipmentFlag.SetActive(true);
			m_canEquipFlag.SetActive(false);
			m_cantEquipFlag.SetActive(false);
			m_canSynthesisFlag.SetActive(false);
			break;
		}
		default:
		{
			m_noEquipmentFlag.SetActive(false);
			m_canEquipFlag.SetActive(false);
			m_cantEquipFlag.SetActive(false);
			m_canSynthesisFlag.SetActive(false);
			break;
		}
		}
	}

	/// <summary>
	/// Only a slot that is waiting to be forged, whose serial id matches the broadcast one and
	/// whose item is now in the backpack becomes equippable. The flag then depends on level: a
	/// level 20 character with an item that requires level 25 gets the cant-equip flag.
	/// </summary>
	void CompoundEqupmentSuccProc(int serId)
	{
		if(m_state == State.E_CAN_SYNTHESIS && GetItemSerId() == serId && KKItemDataMgr.SharedInstance().IsBackpackItemExist(serId))
		{
			m_state = State.E_CAN_EQUIP;
			if(m_characterSlotData.GetLv() >= m_itemData.m_localItem.m_requireLv)
			{
				ShowFlag(Flag.E_FLAG_CAN_EQUIP_NOW);
			}
			else
			{
				ShowFlag(Flag.E_FLAG_CANT_EQUIP);
			}
		}
	}

	public  override void Clear()
	{
		base.Clear ();
		m_improveLvLabel.text = string.Empty;
	}

	/// <summary>
	/// Calls Show again with the stored condition, character and index. Equipped and E_NONE slots
	/// are skipped. The three-argument Show always resets review-only mode to false.
	/// </summary>
	void UpdateEquipmentState()
	{
		if(m_state != State.E_EQUIPED && m_state != State.E_NONE)
		{
			Show(m_upgradeCondEquip , m_characterSlotData , m_slotIndex);
		}
	}

	/// <summary>
	/// With strengthenLevel 3 and a maximum of 10, the next-level mode shows "+4", and at level 10
	/// it stays "+10". Without that mode, level 0 shows nothing and level 3 shows "+3".
	/// </summary>
	void UpdateImproveLvLabel()
	{
		if( m_equipmentInfo != null && m_state == State.E_EQUIPED)
		{
			if(m_isShowNextLv)
			{
				if(m_equipmentInfo.strengthenLevel < KKItemDataMgr.SharedInstance().GetEquipmentMaxImproveLv())
					m_improveLvLabel.text = string.Format("+{0}", m_equipmentInfo.strengthenLevel + 1);
				else
					m_improveLvLabel.text = "+" + m_equipmentInfo.strengthenLevel;
			}
			else if(m_equipmentInfo.strengthenLevel > 0)
			{
				m_improveLvLabel.text = "+" + m_equipmentInfo.strengthenLevel;
			}
			else
			{
				m_improveLvLabel.text = string.Empty;
			}
		}
		else
		{
			m_improveLvLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Returns false for every slot passed in, so this slot never takes part in a replacement.
	/// </summary>
	public override bool Replace(KKUIItemBaseSlot slot)
	{
		return false;
	}
	
	public override void ClickHandler()
	{
		if(!IsEmpty())
		{
			// In any building type other than normal, every non-empty slot opens only the detail
			// view, whatever its state.
			if(KKCityBuildingDataMgr.m_staBuildingType != KKCityBuildingDataMgr.BuildingType.E_NORMAL)
			{
				KKUIEquipmentPanel.CreateForDetailShow(this);
			}
			else
			{
				if(m_state == State.E_EQUIPED)
				{
					// An equipped slot opens the info panel in the character window or sends
					// itself to the smith window for improving; in any other window a click does
					// nothing.
					if(KKUIWindowMgr.m_staCurrWindowId == KKWindowID.E_WINDOW_ID_CHARACTER)
					{
						KKUIEquipmentPanel.CreateForInfoShow(this);
					}
					else if(KKUIWindowMgr.m_staCurrWindowId == KKWindowID.E_WINDOW_ID_SMITH)
					{
						Messenger.Broadcast<KKCharacterEquipmentSlot>(KKMacro.CST_PUT_ON_EQUIPMENT_TO_IMPROVE,this);
					}
				}
				else if(m_state == State.E_CAN_EQUIP)
				{
					KKUIEquipmentPanel.Create(this);
				}
				else if(m_state == State.E_CAN_SYNTHESIS)
				{
					KKUIEquipmentPanel.CreateForSynthesisShow(this);
				}
				else if(m_state == State.E_MAGIC_FIND)
				{
					KKUIEquipmentPanel.CreateForDetailShow(this);
				}
				else if(m_state == State.E_NONE)
				{
					KKUIEquipmentPanel.CreateForDetailShow(this);
				}
			}

		}
		else
		{
			KKPopupWindow.ShowPopupWindow("This equpment data is empty!!!!!!");
		}
	}
	/// <summary>
	/// Same as the full overload with reviewOnly set to false.
	/// </summary>
	public void Show(
		LocalDataProto.KKLocalCharacterUpgradeCond.Equipment equipment ,
		KKUICharacterBaseItem characterSlotData ,
		int index)
	{
		Show (equipment, characterSlotData, index, false);
	}
	public void Show(
		LocalDataProto.KKLocalCharacterUpgradeCond.Equipment equipment , 
		KKUICharacterBaseItem slotData , 
		int index , 
		bool reviewOnly)
	{
		// State and label are reset first so that a reused slot does not keep the previous values.
		m_state = State.E_NONE;
		m_improveLvLabel.text = string.Empty;
		m_upgradeCondEquip = equipment;
		m_characterSlotData = slotData;
		// slotData must not be null, because its m_pbCharacter is read before any null check.
		m_characterInfo = m_characterSlotData.m_pbCharacter;
		m_hideAmountLabel = true;
		isReviewOnly = reviewOnly;
		m_slotIndex = index;

		if(m_upgradeCondEquip != null && m_characterInfo != null)
		{
			bool hasEquipment = false;
			for(int i=0 ; i<m_characterInfo.equipments.Count ; i++)
			{
				// A match needs both the item id and the position to equal index, so the same item
				// worn in another position does not count.
				if(m_characterInfo.equipments[i].itemId == m_upgradeCondEquip.m_id && 
				   m_characterInfo.equipments[i].pos == index)
				{
					m_equipmentInfo = m_characterInfo.equipments[i];
					// Builds item data with a count of one from the local item table, so the icon
					// can be drawn for the worn piece.
					KKUIItemBaseItem itemData = new KKUIItemBaseItem();
					itemData.m_id = m_equipmentInfo.itemId;
					itemData.m_pbItem = new protocol.ItemMsg();
					itemData.m_pbItem.itemId = itemData.m_id;
					itemData.m_pbItem.itemCount = 1;
					itemData.m_localItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(itemData.m_id);
					m_itemData = itemData;
					CreateIconSet();
					hasEquipment = true;
					SetIconToBW(false);
					break;
				}
			}
			if(!hasEquipment)
			{
				// In review-only mode none of the branches below run, so the state stays E_NONE
				// and no flag is shown.
				Create(m_upgradeCondEquip.m_id);
				if(!reviewOnly)
				{
					// When viewing another player, the icon is greyed and the state stays E_NONE.
					if(KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_OTHER_PLAYER)
					{
						SetIconToBW(true);
					}
					else if(KKItemDataMgr.SharedInstance().CheckIfContainPbItem(m_upgradeCondEquip.m_id))
					{	
						// An item that is in the backpack is always E_CAN_EQUIP; the character's
						// level only decides which flag is shown.
						if(m_characterSlotData.GetLv() >= m_itemData.m_localItem.m_requireLv)
						{
							m_state = State.E_CAN_EQUIP;
							ShowFlag(Flag.E_FLAG_CAN_EQUIP_NOW);
						}
						else
						{
							m_state = State.E_CAN_EQUIP;
							ShowFlag(Flag.E_FLAG_CANT_EQUIP);
						}
					}
					else if(KKItemDataMgr.IsForgingEquipment(m_upgradeCondEquip.m_id) && KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_NORMAL)
					{
						m_state = State.E_CAN_SYNTHESIS;
						if(KKItemDataMgr.CheckIfCanBeForged(m_upgradeCondEquip.m_id))
						{
							ShowFlag(Flag.E_FLAG_CAN_SYNTHESIS);
						}
						else
						{
							ShowFlag(Flag.E_FLAG_NO_EQUIPMENT);
						}
					}
					else
					{
						ShowFlag(Flag.E_FLAG_NO_EQUIPMENT);	
						m_state = State.E_MAGIC_FIND;				
					}
					// Every branch that reaches this point leaves the unequipped icon greyed out.
					SetIconToBW(true);
				}
			}
			else
			{
				// Only an equipped slot shows the strengthen label; every other path leaves it
				// empty.
				m_state = State.E_EQUIPED;
				ShowFlag(Flag.E_FLAG_NONE);
				UpdateImproveLvLabel();
			}
		}
		else
		{
			// ClickHandler has no branch for E_NO_DATA.
			ShowFlag(Flag.E_FLAG_NO_EQUIPMENT);
			m_state = State.E_NO_DATA;
		}
	}
}
