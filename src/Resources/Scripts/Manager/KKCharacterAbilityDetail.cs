/*
 * Shows a popup panel of twelve attribute rows for a character. CreateAttrItems clones the
 * m_attrItem template into the grid once and gives each row a fixed localized name by index.
 * ShowAttrItems then fills each row's value by that same index from a KKCharacterAbility. For the
 * first six rows, it marks the character's main attribute. Clicking the background collider
 * deactivates the panel.
 */
using UnityEngine;
using LocalDataProto;
using System.Collections.Generic;

public class KKCharacterAbilityDetail : MonoBehaviour {
    public UIGrid m_grid;
    public GameObject m_attrItem;
    public GameObject m_bgCollider;
    /// <summary>
    /// CreateAttrItems fills this list once with exactly 12 rows, and ShowAttrItems indexes it from
    /// 0 to 11, relying on that size.
    /// </summary>
    List<KKUICharacterAbilityItem> m_abilityItemList = new List<KKUICharacterAbilityItem>();

    void Awake() {
        // Hiding only deactivates the panel, so the rows stay instantiated and are reused on the
        // next show.
        UIEventListener.Get(m_bgCollider).onClick = Hide;
    }

    void Hide(GameObject go) {
        this.gameObject.SetActive( false );
    }

    void CreateAttrItems() {
        // Rows are built only on the first call, and any non-empty list is taken as complete.
        if( m_abilityItemList.Count > 0 ) {
            return;
        }
        for(int i = 0; i < 12; ++i ) {
            GameObject abilityItemGo = GameObject.Instantiate<GameObject>( m_attrItem );
            // Reparenting keeps the clone's world transform, so local position and scale are reset
            // to put it at the grid's origin and unit scale before the grid lays it out.
            abilityItemGo.transform.parent = m_grid.transform;
            abilityItemGo.transform.localPosition = Vector3.zero;
            abilityItemGo.transform.localScale = Vector3.one;
            abilityItemGo.SetActive( true );
            KKUICharacterAbilityItem abilityItem = abilityItemGo.GetComponent<KKUICharacterAbilityItem>();

            // The label order here fixes what each index means and must match ShowAttrItems. Rows
            // 0 to 5 are HP, physical damage, magical damage, physical defence, magical defence
            // and speed. Row 6 is critical rate and row 7 is critical damage. Row 8 is
            // penetration, row 9 is block, row 10 is weakness attack and row 11 is dodge.
            switch( i ) {
                case 0:
                    abilityItem.m_attrNameLabel.text = Localization.Get("HP_EX");
                    break;
                case 1:
                    abilityItem.m_attrNameLabel.text = Localization.Get("PHYSICAL_DMG_EX");
                    break;
                case 2:
                    abilityItem.m_attrNameLabel.text = Localization.Get("MAGICAL_DMG_EX");
                    break;
                case 3:
                    abilityItem.m_attrNameLabel.text = Localization.Get("PHYSICAL_DEF_EX");
                    break;
                case 4:
                    abilityItem.m_attrNameLabel.text = Localization.Get("MAGICAL_DEF_EX");
                    break;
                case 5:
                    abilityItem.m_attrNameLabel.text = Localization.Get("SPEED_EX");
                    break;
                case 6:
                    abilityItem.m_attrNameLabel.text = Localization.Get("CRITICAL_RATE_EX");
                    break;
                case 7:
                    abilityItem.m_attrNameLabel.text = Localization.Get("CRITICAL_DMG_EX");
                    break;
                case 8:
                    abilityItem.m_attrNameLabel.text = Localization.Get("PENETRATION_EX");
                    break;
                case 9:
                    abilityItem.m_attrNameLabel.text = Localization.Get("BLOCK_EX");
                    break;
                case 10:
                    abilityItem.m_attrNameLabel.text = Localization.Get("WEAKNESS_ATK_EX");
                    break;
                case 11:
                    abilityItem.m_attrNameLabel.text = Localization.Get("DODGE_EX");
                    break;
                default:
                    break;
            }

            m_abilityItemList.Add( abilityItem );
        }
        // Tells the UIGrid to lay out its new children on its next update.
        m_grid.repositionNow = true;
    }

    public void ShowAttrItems( KKCharacterAbility ability, KKLocalCharacterInfo info) {
        // Makes sure the 12 rows exist before indexing them; info must be non-null because rows 0
        // to 5 read its m_mainAttrType.
        CreateAttrItems();

        KKUICharacterAbilityItem abilitItem = null;
        for(int i = 0; i < 12; ++i ) {
            abilitItem = m_abilityItemList[i];
            switch( i ) {
                case 0:
                    // An m_mainAttrType of 1 to 6 marks row 0 to 5 as the main attribute, in that
                    // order. The marked row wraps its value in an NGUI color tag and shows its
                    // star. The other rows among the first six get plain text and a hidden star. A
                    // type outside 1 to 6 highlights none of them.
                    if (info.m_mainAttrType == 1) {
                        abilitItem.m_valueLabel.text = string.Format("[FEF7C9]{0}[-]", ability.m_hp);
						abilitItem.ActiveStar(true);
                    } else {
                        abilitItem.m_valueLabel.text = ability.m_hp.ToString();
						abilitItem.ActiveStar(false);
                    }
                    break;
                case 1:
                    if (info.m_mainAttrType == 2) {
                        abilitItem.m_valueLabel.text = string.Format("[FEF7C9]{0}[-]", ability.m_physicalDmg);
						abilitItem.ActiveStar(true);
                    } else {
                        abilitItem.m_valueLabel.text = ability.m_physicalDmg.ToString();
						abilitItem.ActiveStar(false);
                    }
                    break;
                case 2:
                    if (info.m_mainAttrType == 3) {
                        abilitItem.m_valueLabel.text = string.Format("[FEF7C9]{0}[-]", ability.m_magicalDmg);
						abilitItem.ActiveStar(true);
                    } else {
                        abilitItem.m_valueLabel.text = ability.m_magicalDmg.ToString();
						abilitItem.ActiveStar(false);
                    }
                    break;
                case 3:
                    if (info.m_mainAttrType == 4) {
                        abilitItem.m_valueLabel.text = string.Format("[FEF7C9]{0}[-]", ability.m_physicalDef);
						abilitItem.ActiveStar(true);
                    } else {
                        abilitItem.m_valueLabel.text = ability.m_physicalDef.ToString();
						abilitItem.ActiveStar(false);
                    }
                    break;
                case 4:
                    if (info.m_mainAttrType == 5) {
                        abilitItem.m_valueLabel.text = string.Format("[FEF7C9]{0}[-]", ability.m_magicalDef);
						abilitItem.ActiveStar(true);
                    } else {
                        abilitItem.m_valueLabel.text = ability.m_magicalDef.ToString();
						abilitItem.ActiveStar(false);
                    }
                    break;
                case 5:
                    if (info.m_mainAttrType == 6) {
                        abilitItem.m_valueLabel.text = string.Format("[FEF7C9]{0}[-]", ability.m_speed);
						abilitItem.ActiveStar(true);
                    } else {
                        abilitItem.m_valueLabel.text = ability.m_speed.ToString();
						abilitItem.ActiveStar(false);
                    }
                    break;
                case 6:
                    // Rows 6 to 11 show their fractions as percentages with at most one decimal
                    // and never touch the star. For example, 0.125 becomes 12.5, printed as
                    // "12.5%", and 0.5 becomes "50%".
                    abilitItem.m_valueLabel.text = string.Format("{0:#0.#}%", ability.m_criticalRate * 100);
                    break;
                case 7:
                    abilitItem.m_valueLabel.text = string.Format("{0:#0.#}%", ability.m_criticalDmg * 100);
                    break;
                case 8:
                    abilitItem.m_valueLabel.text = string.Format("{0:#0.#}%", ability.m_penetration * 100);
                    break;
                case 9:
                    abilitItem.m_valueLabel.text = string.Format("{0:#0.#}%", ability.m_block * 100);
                    break;
                case 10:
                    abilitItem.m_valueLabel.text = string.Format("{0:#0.#}%", ability.m_weaknessAtkRate * 100);
                    break;
                case 11:
                    abilitItem.m_valueLabel.text = string.Format("{0:#0.#}%", ability.m_dodge * 100);
                    break;
                default:
                    break;
            }
        }
    }
}
