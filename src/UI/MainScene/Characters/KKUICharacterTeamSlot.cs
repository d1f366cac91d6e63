using UnityEngine;

public class KKUICharacterTeamSlot : KKUICharacterBaseSlot {
	public GameObject m_emptySlotSet;
	public UISprite m_slotPosSprite;
	[HideInInspector]
	public bool m_isShowOnly = false;
	
	private GameObject m_onTeamEff;
	
	private GameObject m_isCombineGroupEff;
	
	public override void Init () {
		base.Init();
		m_isCombineGroupEff = ( GameObject )Instantiate( Resources.Load( KKMacro.CST_UI_EFFECT_PATH + "SH_Eff_UI_BationUI_CharacterGroup" ));
		m_isCombineGroupEff.transform.parent = transform.parent;
		m_isCombineGroupEff.transform.localPosition = transform.localPosition;
		m_isCombineGroupEff.transform.localScale = Vector3.one;
		m_isCombineGroupEff.SetActive(false);
	}
	
	public void ShowGroupEff (bool isShow) {
		m_isCombineGroupEff.SetActive(isShow);
	}
	
	public void ShowOnTeamEff () {
		if (m_onTeamEff != null) {
			KKUtils.DestroyGo(m_onTeamEff);
		}
		m_onTeamEff = ( GameObject )Instantiate( Resources.Load( KKMacro.CST_UI_EFFECT_PATH + "SH_Eff_UI_BationUI_CharacterOn" ));
		m_onTeamEff.transform.parent = transform.parent;
		m_onTeamEff.transform.localPosition = transform.localPosition;
		m_onTeamEff.transform.localScale = Vector3.one;
		m_onTeamEff.SetActive(true);
		KKGOKillSelf.Create(m_onTeamEff,4f);
	}
	
	// called by dragged, another slot should give its data to me
	public override bool Replace (KKUICharacterBaseSlot slot) {
		if (!KKTeamsData.CheckIfCanModifyPvpFormation()) {
			return false;
		}
		if (slot.m_eSlotType == KKUICharacterBaseSlot.SlotType.E_TYPE_STORAGE && slot.GetLongPressable()) {	// from storage to team
			// if the new character is already in one of the current 3 teams, this operation is forbidden
			if (KKUIHeroTeamsPanel.CurrTeamIsContainHero(slot)) {
				return false;
			}
			
			// check if it's in pve formation
			if (KKInstanceFormationPanel.CurrTeamIsContainHero(slot)) {
				return false;
			}
			
			// if replace a same ser id character, forbidden
			if (GetItemSerId() == slot.GetItemSerId()) {
				return false;
			}
			
			// if it's a same class, forbidden
			if (GetClassId() != slot.GetClassId()) {
				if (KKUIHeroTeamsPanel.CurrTeamIsContainSameClass(slot) || KKInstanceFormationPanel.CurrTeamIsContainSameClass(slot)) {
					KKPopupWindow.ShowPopupWindow (Localization.Get("FORMATION_TIP_SAME_CLASS"));
					return false;
				}
			}
			
			// un-grey the replaced character's icon set if item data is not empty
			if ( m_itemData != null ) {
				Messenger.Broadcast(KKMacro.CST_GREY_CHARACTER_ICON_SET, GetItemSerId(),false);
			}
			// replace data
			m_itemData = slot.m_itemData;
			// slot in backpack should be set grey
			slot.GreyIconSet(true);
			UpdateIconSet();
			// get current teams combat power
			int lastCombatPower = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType);
			
			// update cached data
			KKTeamsData.SharedInstance().UpdateCacheData (KKTeamsData.m_currSelectedTeamType, m_slotIndex, GetItemSerId());
			
			// after swap, get new teams combat power
			int newCombatPower = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType);
			KKCombatPowerUpdateWindow.Create (lastCombatPower, newCombatPower);
			
			if (m_itemData == null) {
				ShowEmptySlot (true);
			} else {
				ShowEmptySlot (false);
				ShowOnTeamEff ();
			}
			return true;
		} else if (slot.m_eSlotType == KKUICharacterBaseSlot.SlotType.E_TYPE_TEAM && slot.GetLongPressable() && slot.IsEmpty() == false) {	// from team to team
			KKUICharacterTeamSlot otherTeamSlot = (KKUICharacterTeamSlot)slot;

			KKUICharacterBaseItem tempCharacterData = m_itemData;
			m_itemData = slot.m_itemData;
			slot.m_itemData = tempCharacterData;
			
			slot.UpdateIconSet();
			UpdateIconSet();
			
			// set both not empty
			ShowEmptySlot (false);
			ShowOnTeamEff();
			// set other empty if it's necessary
			if (slot.IsEmpty()) {
				otherTeamSlot.ShowEmptySlot(true);
			} else {
				otherTeamSlot.ShowEmptySlot (false);
				otherTeamSlot.ShowOnTeamEff();
			}
			
			// update cached data
			KKTeamsData.SharedInstance().UpdateCacheData (KKTeamsData.m_currSelectedTeamType, m_slotIndex, GetItemSerId());
			KKTeamsData.SharedInstance().UpdateCacheData (KKTeamsData.m_currSelectedTeamType, slot.m_slotIndex, slot.GetItemSerId() <= 0 ? 0 : slot.GetItemSerId());
			return true;
		}
		return false;
	}
	
	// click once shot a character off team
	public override void ClickHandler () {
		if (!KKTeamsData.CheckIfCanModifyPvpFormation()) {
			return;
		}
		if ( !IsEmpty() && !m_isShowOnly) {
			Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_OFF_TEAM, GetItemSerId());
			ShowEmptySlot(true);
		}
	}
	
	// set empty or not
	public void ShowEmptySlot (bool yes) {
		if (yes) {
			DestroyIconSet();
			m_itemData = null;
			m_emptySlotSet.SetActive(true);
			bg.gameObject.SetActive(false);
			depthBg.gameObject.SetActive(false);
			m_slotPosSprite.spriteName = m_slotIndex.ToString();
		} else {
			m_emptySlotSet.SetActive(false);
			bg.gameObject.SetActive(true);
			depthBg.gameObject.SetActive(true);
		}
	}
	
	public override GameObject CreateIconSet () {
		ShowEmptySlot(false);
		return base.CreateIconSet();
	}
	
	public override void Clear () {
		base.Clear();
		ShowEmptySlot(true);
	}
}
