/*
 * Builds one UI row for a summoned character card. On Awake it creates a fixed number of small
 * equipment widgets in a horizontal line under m_equipmentsRootTrans. Show then instantiates a
 * collected-character slot from the card, fills the name and rarity sprite from that slot's data,
 * and passes the character's upgrade equipment list to the pre-made widgets. The getters read from
 * that slot, so Show must run before them. Create only instantiates, names and parents the prefab,
 * and the caller then calls Show.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKUICharacterSummonedItem : MonoBehaviour {
	public UILabel m_nameLabel;
	public UISprite m_rareSprite;
	public Transform m_equipmentsRootTrans;
	public KKUICharacterCollectedSlot m_slotCS;
	private KKUICharacterBaseItem m_characterSlotData;
	private List<KKCharacterSmallEquipmentItem> m_equipmentItemList = new List<KKCharacterSmallEquipmentItem>();
	
	private void Awake () {
		CreateEquipmentItems();
	}
	
	private void CreateEquipmentItems () {
		for (int i=0;i<KKMacro.CST_CHARACTER_EQUIPMENTS_COUNT;i++) {
			GameObject equipGo = ( GameObject )Instantiate( Resources.Load( "Backpack/UIEquipmentSmallItem" ));
			equipGo.transform.parent = m_equipmentsRootTrans;
			equipGo.transform.localScale = Vector3.one;
			// Each widget is one widget width plus a 4-unit gap further right, so index 2 sits at
			// x = 2*(width+4).
			equipGo.transform.localPosition = new Vector3(i*(KKSlotSize.m_backpackEquipSmallItemWidth+4),0,0);
			KKCharacterSmallEquipmentItem smallEquipItem = equipGo.GetComponent<KKCharacterSmallEquipmentItem>();
			// Slot indices are 1-based, so the first widget gets 1.
			smallEquipItem.m_equpmentSlot.m_slotIndex = i+1;
			m_equipmentItemList.Add (smallEquipItem);
		}
	}
	
	public int Show (protocol.Card cardInfo) {
		GameObject slotGo = ( GameObject )Instantiate( Resources.Load( "Characters/UICharacterCollectedSlot" ));
		slotGo.transform.parent = transform;
		slotGo.transform.localScale = Vector3.one;
		slotGo.transform.localPosition = new Vector3(-134,6,0);
		m_slotCS = slotGo.GetComponent<KKUICharacterCollectedSlot>();
		m_slotCS.Create(cardInfo,0);
		m_slotCS.HideNameLabel(true);
		m_nameLabel.text = KKCharacterDataMgr.GetNameByQuality(m_slotCS.m_itemData.m_localCharacter);
		m_rareSprite.spriteName = string.Format("rare_{0}", m_slotCS.m_itemData.m_localCharacter.m_rare);
		KKUtils.SetBoxColliderUsable(slotGo.transform, false);
		m_characterSlotData = m_slotCS.m_itemData;
		LocalDataProto.KKLocalCharacterInfo localCharInfo = m_characterSlotData.m_localCharacter;
		List<LocalDataProto.KKLocalCharacterUpgradeCond.Equipment> equipList = KKCharacterDataMgr.SharedInstance().GetLocalCharacterEquipList (localCharInfo.m_upgradeCond);
		if (equipList != null && equipList.Count>0) {
			// Entry i goes to widget i with index i+1, matching the indices set in
			// CreateEquipmentItems.
			for (int i=0;i<equipList.Count;i++) {
				m_equipmentItemList[i].Show(equipList[i],m_characterSlotData,i+1);
			}
		}
		return m_slotCS.m_itemData.m_localCharacter.m_cid;
	}
	
	private void OnClick () {
		// Gathers the collected slots of every row under the grandparent, so the window gets the
		// whole set along with this item's data.
		KKUICharacterBaseSlot[] charBaseSlots = transform.parent.parent.GetComponentsInChildren<KKUICharacterCollectedSlot>();
		KKCharacterWindow.Create(m_slotCS.m_itemData, charBaseSlots, true, true);
	}
	
	/// <summary>
	/// Reads m_slotCS, which only exists after Show.
	/// </summary>
	public int GetQuality () {
		return m_slotCS.GetQuality();
	}
	
	public int GetLv () {
		return m_slotCS.GetLv();
	}
	
	public int GetStar () {
		return m_slotCS.GetStarLv();
	}
	
	public int GetRare () {
		return m_slotCS.m_itemData.GetRare();
	}
	
	public static KKUICharacterSummonedItem Create (protocol.Card cardInfo, Transform parent, string goName) {
		GameObject itemGo = ( GameObject )Instantiate( Resources.Load( "Characters/SummonedCharacterItem" ));
		itemGo.name = goName;
		itemGo.transform.parent = parent;
		itemGo.transform.localScale = Vector3.one;
		return itemGo.GetComponent<KKUICharacterSummonedItem>();
	}
}
