/*
 * Drives one battle skill button: for the current character it shows the name, PP, class, element
 * and effectiveness of the skill in slot m_index, and turns a click into a skill action. The panel
 * calls Show with the slot index, which hooks the click and subscribes to battle messages;
 * OnDestroy drops those subscriptions. UpdateOwner picks m_skillInfo and refreshes every widget,
 * while the other handlers redraw parts from that cached skill. Clicks do nothing until
 * UpdateOwner has set an owner and skill.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class KKBattleSkillBtn : MonoBehaviour {
	public int				m_index;

	public UILabel			m_nameLabel;
	public UILabel			m_ppValLabel;
	public UISlider			m_ppValSlider;
	public UISprite			m_skillTypeSprite;
	public UISprite			m_eleTypeSprite;
	public UILabel			m_eleTypeLabel;
	public UISprite			m_upDownSprite;
	public GameObject		m_attackInvalidFlag;


	private KKCharacterEntity m_owner	= null;
	private KKSkillInfo		m_skillInfo = null;

	void Awake () {
	}

	public void Show(int index) {
		m_index = index;
		UIEventListener.Get( gameObject ).onClick = OnClickEvent;

		Messenger.AddListener<KKCharacterEntity>( KKMacro.CST_BATTLE_UPDATE_CURR_ENTITY, UpdateOwner );
		Messenger.AddListener<long>( KKMacro.CST_BATTLE_UPDATE_PP, UpdatePPValue );
		Messenger.AddListener<KKCharacterEntity, bool>( KKMacro.CST_BATTLE_SHOW_HP_BAR, ShowHpBarProc );
		Messenger.AddListener<KKCharacterEntity>( KKMacro.BATTLE_CHANGE_CHARACTER_FIN, UpdateElementInfo);
	}
	
	void OnDestroy() {
		Messenger.RemoveListener<KKCharacterEntity>( KKMacro.CST_BATTLE_UPDATE_CURR_ENTITY, UpdateOwner );
		Messenger.RemoveListener<long>( KKMacro.CST_BATTLE_UPDATE_PP, UpdatePPValue );
		Messenger.RemoveListener<KKCharacterEntity, bool>( KKMacro.CST_BATTLE_SHOW_HP_BAR, ShowHpBarProc );
		Messenger.RemoveListener<KKCharacterEntity>( KKMacro.BATTLE_CHANGE_CHARACTER_FIN, UpdateElementInfo);
	}

	/// <summary>
	/// When an HP bar is shown for an entity other than the owner, the skill is compared again
	/// against the first enemy in the enemy list; an empty list leaves the arrow as it is.
	/// </summary>
	void ShowHpBarProc(KKCharacterEntity entity, bool isShow) {
		if (isShow && entity != this.m_owner) {
			List<KKCharacterEntity> lst = KKBattleEntityManager.GetCharacterListByCamp (KKCharacterEntity.CampType.E_ENEMY);
			if (lst.Count > 0) {
				UpdateElementInfo(lst[0]);
			}
		}
	}

	private void UpdateElementInfo(KKCharacterEntity targetEntity) {
		if (m_skillInfo == null && targetEntity!=null) {
			return;
		}

		// Support-class skills keep a factor of 1, so they never show an arrow. For example,
		// factor 0 shows the invalid-attack flag, 1 hides the arrow, 0.5 picks arrow_down and 2
		// picks arrow_up.
		float factor = 1.0f;
		if( m_skillInfo.m_classType != (int)KKSkillClassType.SKILL_CLASS_TYPE_SUPPORT) {
			factor = KKPMElementCntx.GetElementFactor((KKPMElementType)m_skillInfo.m_elementType, targetEntity.GetElement1(), targetEntity.GetElement2(), targetEntity.IsExistBuffer(KKCharacterBuffer.BuffType.Foresight) );
		}

		m_upDownSprite.enabled = true;
		m_attackInvalidFlag.SetActive(false);
		if (factor == 0) {
			m_upDownSprite.enabled = false;
			m_attackInvalidFlag.SetActive(true);
		} else if (factor == 1.0f) {
			m_upDownSprite.enabled = false;
		} else if( factor < 1.0f ) {
			m_upDownSprite.spriteName = "arrow_down";
		} else {
			m_upDownSprite.spriteName = "arrow_up";
		}
	}

	/// <summary>
	/// The id argument is not read; PP always comes from the cached skill, so 3 of 10 gives the
	/// label 3/10 and a slider value of 0.3.
	/// </summary>
	void UpdatePPValue(long cid) {
		if (m_skillInfo != null) {
			m_ppValLabel.text = string.Format("{0}/{1}", m_skillInfo.m_currPPVal, m_skillInfo.m_maxPPVal);
			m_ppValSlider.value = (float)m_skillInfo.m_currPPVal / (float)m_skillInfo.m_maxPPVal;
		}
	}

	void UpdateOwner(KKCharacterEntity entity) {
		m_owner = entity;

		// When the entity has no usable skill, slot 0 falls back to the special skill with id
		// 400100174 and every other slot is emptied; bStun then blanks the PP text and shows NONE
		// as the element.
		bool bStun = false;
		if(!entity.IsExistUsableSkill()) {
			if (m_index == 0) {
				m_skillInfo = entity.FindSpecialSkillInfo (400100174);
				bStun = true;
			} else {
				m_skillInfo = null;
			}
		} else {
			m_skillInfo = m_owner.GetSkillInfoByIndex(m_index);
		}

		if( m_skillInfo != null ) {
			m_ppValSlider.gameObject.SetActive(true);
			m_nameLabel.text = m_skillInfo.m_name;
			UpdatePPValue( m_owner.GetId() );
			m_eleTypeSprite.enabled = true;

			List<KKCharacterEntity> lst = KKBattleEntityManager.GetCharacterListByCamp (KKCharacterEntity.CampType.E_ENEMY);
			if (lst.Count > 0) {
				UpdateElementInfo(lst[0]);
			}
			if (!bStun) {
				m_eleTypeSprite.spriteName = string.Format("element_type_{0}", m_skillInfo.m_elementType) ;
				m_eleTypeLabel.text = Localization.Get(string.Format("ELEMENT_TYPE_EX_{0}", m_skillInfo.m_elementType));
			} else {
				m_eleTypeLabel.text = Localization.Get("NONE");
				m_ppValLabel.text = string.Empty;
			}

			m_skillTypeSprite.spriteName = string.Format("skill_class_{0}", m_skillInfo.m_classType);
		} else {
			m_nameLabel.text = Localization.Get("NONE");
			m_ppValSlider.gameObject.SetActive(false);
			m_eleTypeLabel.text = string.Empty;
			m_eleTypeSprite.enabled = false;
			m_upDownSprite.enabled = false;
			m_attackInvalidFlag.SetActive(false);

			m_skillTypeSprite.spriteName = string.Empty;
		}
	}

	void OnClickEvent (GameObject go)
	{
		if (m_owner != null && m_skillInfo != null && KKBattleEntityManager.IsBattleStarted() ) {

			if(KKBattleDataMgr.SharedInstance().IsRealPvp()) {
				if( KKSkillDataMgr.SharedInstance().IsSkillNotSupportInRealPvp( m_skillInfo.m_id ) ) {
					KKPopupWindow.ShowPopupWindow( Localization.Get("REAL_PVP_NOT_SUPPORT_SKILL") );
					return;
				}
			}

			// The fallback skill 400100174 can be chosen even with 0 PP, while other skills need
			// PP left; the owner must also accept the skill before the action is set.
			if (m_skillInfo.m_currPPVal > 0 || m_skillInfo.m_id == 400100174) {
				if( false == m_owner.ChooseSkillIsOk( m_skillInfo.m_id )) {
					String msg = String.Format( Localization.Get("BATTLE_TIP_0013"), m_owner.m_characterName );
					KKPopupWindow.ShowPopupWindow( msg );						
					return;
				}

				m_owner.SetBattleActionInfo(KKBattleActionType.USE_SKILL, m_skillInfo);
				Messenger.Broadcast<KKCharacterEntity>( KKMacro.CST_BATTLE_DO_MANUAL_SKILL, m_owner );
				Messenger.Broadcast( KKMacro.CST_BATTLE_HIDE_SKILL_PANEL );
			
				// In real PvP the self countdown is hidden and the owner is kept; otherwise
				// m_owner is cleared, so further clicks are ignored until UpdateOwner runs again.
				if( KKBattleDataMgr.SharedInstance().IsRealPvp() ) {
					Messenger.Broadcast<bool>( KKMacro.RTP_SHOW_SELF_COUNT_DOWN, false );
				}
				else {
					m_owner = null;
				}

			} else {
				KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_013"));
			}
		}
	}
}
