/*
 * Shows a character's attributes before and after an improvement, with old and new combat power
 * and a green "(+gain)" after each attribute that rose. Create instantiates the panel prefab under
 * a parent and returns this component. Awake builds twelve attribute rows from m_attrItemPrefab
 * and gives each a localized name. Show fills values into those rows by index, so row order must
 * match the attribute order both loops use. Clicking the background collider or close button only
 * deactivates the panel, so the same instance and its rows can be shown again.
 */
using System.Collections.Generic;
using UnityEngine;

public class KKUICharacterImproveSuccPanel : MonoBehaviour
{
    public UIGrid m_itemsGrid;
    public UILabel m_oldCombatPowerLabel;
    public UILabel m_newCombatPowerLabel;
    public GameObject m_bgCollider;
    public GameObject m_closeBtn;
    public GameObject m_attrItemPrefab;

    /// <summary>
    /// Rows in the order Awake created them; Show reads entry i as the row for attribute value i,
    /// so this list must not be reordered or trimmed.
    /// </summary>
    List<KKUICharacterAbilityItem> m_attrItemList = new List<KKUICharacterAbilityItem>();

    void Awake()
    {
        // Assigning onClick replaces any handler already set on these objects rather than adding
        // to it.
        UIEventListener.Get(m_bgCollider).onClick = HidePanel;
        UIEventListener.Get(m_closeBtn).onClick = HidePanel;
        // Twelve rows, one per case below; i is cast straight to AttrName, so row i is labeled
        // with the attribute whose underlying value is i, and a value with no case keeps the
        // prefab's own label text.
        for (int i = 0; i < 12; i++)
        {
            GameObject tmp = GameObject.Instantiate(m_attrItemPrefab);
            // Setting parent directly keeps the world transform, so local position and scale are
            // reset next to undo any offset or scaling picked up from the new parent.
            tmp.transform.parent = m_itemsGrid.transform;
            tmp.transform.localPosition = Vector3.zero;
            tmp.transform.localScale = Vector3.one;
            // Activated so the row is shown and takes part in the grid layout.
            tmp.SetActive(true);

            KKUICharacterAbilityItem attrItem = tmp.GetComponent<KKUICharacterAbilityItem>();
            switch ((KKCharacterDataMgr.AttrName)i)
            {
                case KKCharacterDataMgr.AttrName.E_HP:
                    attrItem.m_attrNameLabel.text = Localization.Get("HP_EX");
                    break;
                case KKCharacterDataMgr.AttrName.E_PHYSICAL_DMG:
                    attrItem.m_attrNameLabel.text = Localization.Get("PHYSICAL_DMG_EX");
                    break;
                case KKCharacterDataMgr.AttrName.E_MAGICAL_DMG:
                    attrItem.m_attrNameLabel.text = Localization.Get("MAGICAL_DMG_EX");
                    break;
                case KKCharacterDataMgr.AttrName.E_PHYSICAL_DEF:
                    attrItem.m_attrNameLabel.text = Localization.Get("PHYSICAL_DEF_EX");
                    break;
                case KKCharacterDataMgr.AttrName.E_MAGICAL_DEF:
                    attrItem.m_attrNameLabel.text = Localization.Get("MAGICAL_DEF_EX");
                    break;
                case KKCharacterDataMgr.AttrName.E_SPEED:
                    attrItem.m_attrNameLabel.text = Localization.Get("SPEED_EX");
                    break;
                case KKCharacterDataMgr.AttrName.E_CRITICAL_RATE:
                    attrItem.m_attrNameLabel.text = Localization.Get("CRITICAL_RATE_EX");
                    break;
                case KKCharacterDataMgr.AttrName.E_CRITICAL_DMG:
                    attrItem.m_attrNameLabel.text = Localization.Get("CRITICAL_DMG_EX");
                    break;
                case KKCharacterDataMgr.AttrName.E_PENETRATION:
                    attrItem.m_attrNameLabel.text = Localization.Get("PENETRATION_EX");
                    break;
                case KKCharacterDataMgr.AttrName.E_BLOCK:
                    attrItem.m_attrNameLabel.text = Localization.Get("BLOCK_EX");
                    break;
                case KKCharacterDataMgr.AttrName.E_WEAKNESS_ATK:
                    attrItem.m_attrNameLabel.text = Localization.Get("WEAKNESS_ATK_EX");
                    break;
                case KKCharacterDataMgr.AttrName.E_DODGE:
                    attrItem.m_attrNameLabel.text = Localization.Get("DODGE_EX");
                    break;
            }
            m_attrItemList.Add(attrItem);
        }
        // Asks the grid to arrange the new children on its next update instead of at once.
        m_itemsGrid.repositionNow = true;
    }

    /// <summary>
    /// Has the GameObject parameter that the click delegate needs; it hides rather than destroys,
    /// so rows and listeners built in Awake survive for the next Show.
    /// </summary>
    void HidePanel(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// ability holds the stats before the improvement and newOne the stats after; both must be
    /// non-null. SetActive(true) comes first: if the panel has never been active, Unity runs Awake
    /// at that point, so m_attrItemList already holds twelve rows when the loop indexes it.
    /// </summary>
    public void Show(KKCharacterAbility ability, KKCharacterAbility newOne, protocol.Card cardInfo) 
    {
        this.gameObject.SetActive(true);
        // Both powers use the same cardInfo, so any difference between the two labels comes only
        // from the two ability sets.
        m_oldCombatPowerLabel.text = KKCharacterDataMgr.GetCombatPowerValue(ability, cardInfo).ToString();
        m_newCombatPowerLabel.text = KKCharacterDataMgr.GetCombatPowerValue(newOne, cardInfo).ToString();

        KKUICharacterAbilityItem abilityITem = null;
        // Must walk the same twelve values in the same order as Awake so each value lands on the
        // row that carries its name.
        for (int i = 0; i < 12; i++)
        {
            abilityITem = m_attrItemList[i];
            switch ((KKCharacterDataMgr.AttrName)i)
            {
                case KKCharacterDataMgr.AttrName.E_HP:
                    // Whole-number style stat: the label shows the old value, followed by the gain
                    // wrapped in NGUI color markup, where [00ff00] starts green and [-] ends it.
                    // For example, hp 1200 rising to 1350 gives "1200[00ff00](+150)[-]". An equal
                    // or lower new value shows only the old value, with no minus sign.
                    if (newOne.m_hp > ability.m_hp)
                    {
                        abilityITem.m_valueLabel.text = ability.m_hp + "[00ff00](+" + (newOne.m_hp - ability.m_hp) + ")[-]";
                    }
                    else abilityITem.m_valueLabel.text = ability.m_hp.ToString();
                    break;
                case KKCharacterDataMgr.AttrName.E_PHYSICAL_DMG:
                    if (newOne.m_physicalDmg > ability.m_physicalDmg)
                    {
                        abilityITem.m_valueLabel.text = ability.m_physicalDmg + "[00ff00](+" + (newOne.m_physicalDmg - ability.m_physicalDmg) + ")[-]";
                    }
                    else abilityITem.m_valueLabel.text = ability.m_physicalDmg.ToString();
                    break;
                case KKCharacterDataMgr.AttrName.E_MAGICAL_DMG:
                    if (newOne.m_magicalDmg > ability.m_magicalDmg)
                    {
                        abilityITem.m_valueLabel.text = ability.m_magicalDmg + "[00ff00](+" + (newOne.m_magicalDmg - ability.m_magicalDmg) + ")[-]";
                    }
                    else abilityITem.m_valueLabel.text = ability.m_magicalDmg.ToString();
                    break;
                case KKCharacterDataMgr.AttrName.E_PHYSICAL_DEF:
                    if (newOne.m_physicalDef > ability.m_physicalDef)
                    {
                        abilityITem.m_valueLabel.text = ability.m_physicalDef + "[00ff00](+" + (newOne.m_physicalDef - ability.m_physicalDef) + ")[-]";
                    }
                    else abilityITem.m_valueLabel.text = ability.m_physicalDef.ToString();
                    break;
                case KKCharacterDataMgr.AttrName.E_MAGICAL_DEF:
                    if (newOne.m_magicalDef > ability.m_magicalDef)
                    {
                        abilityITem.m_valueLabel.text = ability.m_magicalDef + "[00ff00](+" + (newOne.m_magicalDef - ability.m_magicalDef) + ")[-]";
                    }
                    else abilityITem.m_valueLabel.text = ability.m_magicalDef.ToString();
                    break;
                case KKCharacterDataMgr.AttrName.E_SPEED:
                    if (newOne.m_speed > ability.m_speed)
                    {
                        abilityITem.m_valueLabel.text = ability.m_speed + "[00ff00](+" + (newOne.m_speed - ability.m_speed) + ")[-]";
                    }
                    else abilityITem.m_valueLabel.text = ability.m_speed.ToString();
                    break;
                case KKCharacterDataMgr.AttrName.E_CRITICAL_RATE:
                    // Rate-style stats are held as fractions and shown as percentages; this and
                    // the five cases after it follow the same pattern.
                    if (newOne.m_criticalRate > ability.m_criticalRate)
                    {
                        // Scaled by 100 and formatted with "#0.#", which gives at least one
                        // integer digit and at most one decimal. For example, critical rate 0.05
                        // rising to 0.075 gives "5%[00ff00](+2.5%)[-]", and 0.1234 shows as
                        // "12.3%".
                        abilityITem.m_valueLabel.text = (ability.m_criticalRate * 100).ToString("#0.#") + "%" + "[00ff00](+" 
                                                            + ((newOne.m_criticalRate - ability.m_criticalRate) * 100).ToString("#0.#") + "%)[-]";
                    }
                    else abilityITem.m_valueLabel.text = (ability.m_criticalRate * 100).ToString("#0.#") + "%";
                    break;
                case KKCharacterDataMgr.AttrName.E_CRITICAL_DMG:
                    if (newOne.m_criticalDmg > ability.m_criticalDmg)
                    {
                        abilityITem.m_valueLabel.text = (ability.m_criticalDmg * 100).ToString("#0.#") + "%" + "[00ff00](+" 
                                                            + ((newOne.m_criticalDmg - ability.m_criticalDmg) * 100).ToString("#0.#") + "%)[-]";
                    }
                    else abilityITem.m_valueLabel.text = (ability.m_criticalDmg * 100).ToString("#0.#") + "%";
                    break;
                case KKCharacterDataMgr.AttrName.E_PENETRATION:
                    if (newOne.m_penetration > ability.m_penetration)
                    {
                        abilityITem.m_valueLabel.text = (ability.m_penetration * 100).ToString("#0.#") + "%" + "[00ff00](+" 
                                                            + ((newOne.m_penetration - ability.m_penetration) * 100).ToString("#0.#") + "%)[-]";
                    }
                    else abilityITem.m_valueLabel.text = (ability.m_penetration * 100).ToString("#0.#") + "%";
                    break;
                case KKCharacterDataMgr.AttrName.E_BLOCK:
                    if (newOne.m_block > ability.m_block)
                    {
                        abilityITem.m_valueLabel.text = (ability.m_block * 100).ToString("#0.#") + "%" + "[00ff00](+"
                                                            + ((newOne.m_block - ability.m_block) * 100).ToString("#0.#") + "%)[-]";
                    }
                    else abilityITem.m_valueLabel.text = (ability.m_block * 100).ToString("#0.#") + "%";
                    break;
                case KKCharacterDataMgr.AttrName.E_WEAKNESS_ATK:
                    if (newOne.m_weaknessAtkRate > ability.m_weaknessAtkRate)
                    {
                        abilityITem.m_valueLabel.text = (ability.m_weaknessAtkRate * 100).ToString("#0.#") + "%" + "[00ff00](+" 
                                                            + ((newOne.m_weaknessAtkRate - ability.m_weaknessAtkRate) * 100).ToString("#0.#") + "%)[-]";
                    }
                    else abilityITem.m_valueLabel.text = (ability.m_weaknessAtkRate * 100).ToString("#0.#") + "%";
                    break;
                case KKCharacterDataMgr.AttrName.E_DODGE:
                    if (newOne.m_dodge > ability.m_dodge)
                    {
                        abilityITem.m_valueLabel.text = (ability.m_dodge * 100).ToString("#0.#") + "%" + "[00ff00](+" 
                                                            + ((newOne.m_dodge - ability.m_dodge) * 100).ToString("#0.#") + "%)[-]";
                    }
                    else abilityITem.m_valueLabel.text = (ability.m_dodge * 100).ToString("#0.#") + "%";
                    break;
            }
        }

    }

    /// <summary>
    /// Loads the prefab from Resources by path on each call and makes a new instance, so repeated
    /// calls create separate panels. pos is taken in the parent's local space, and scale is reset
    /// to one after parenting.
    /// </summary>
    public static KKUICharacterImproveSuccPanel Create(Transform parent, Vector3 pos)
    {
        GameObject go = Instantiate(Resources.Load("Characters/ImproveSuccPanel")) as GameObject;
        go.transform.parent = parent;
        go.transform.localPosition = pos;
        go.transform.localScale = Vector3.one;
        // Returns the component on the new instance's root; the prefab's root must carry this
        // script, or the caller receives null.
        return go.GetComponent<KKUICharacterImproveSuccPanel>();
    }   
}
