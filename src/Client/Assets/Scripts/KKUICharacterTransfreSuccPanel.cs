/*
 * Shows the result of a character card transfer by comparing the card before and after. Awake
 * builds two review slots side by side and twelve attribute rows whose order matches the index
 * switch in Show. Show fills the combat power labels and passes both power values to
 * KKCombatPowerUpdateWindow. It then fills the old and new slots and writes each attribute as the
 * old value plus any gain. Clicking the background or the close button hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalDataProto;

public class KKUICharacterTransferSuccPanel : MonoBehaviour
{
    public GameObject m_skillItem;
    public GameObject m_attrItemPrefab;
    public Transform m_slotsRootTrans;
    public UIGrid m_itemsGrid;
    public GameObject m_bgCollider;
    public GameObject m_closeBtn;
    public UILabel m_oldCombatPowerLabel;
    public UILabel m_newCombatPowerLabel;

    // 转卡前后的卡槽
    private KKUICharacterReviewSlot m_oldSlot;
    private KKUICharacterReviewSlot m_newSlot;

    /// <summary>
    /// Twelve rows are created once in Awake. Index i in Show refers to the same attribute as index
    /// i in Awake, so the two switches must stay in the same order.
    /// </summary>
    private List<KKUICharacterAbilityItem> m_attrItemList = new List<KKUICharacterAbilityItem>();
    private List<GameObject> m_skillItemList = new List<GameObject>();

    public KKUICharacterTransferSuccPanel()
    {
    }

    /// <summary>
    /// Runs once, when the panel is first activated. Show relies on it having filled m_attrItemList
    /// before it indexes rows 0 to 11.
    /// </summary>
    void Awake()
    {
        // The background collider and the close button share the same hide handler.
        UIEventListener.Get(m_bgCollider).onClick = HidePanel;
        UIEventListener.Get(m_closeBtn).onClick = HidePanel;
        // CreateEmpty returns a slot GameObject. It is parented under m_slotsRootTrans before its
        // scale and position are set, so those values are local to that root.
        GameObject go1 = KKUICharacterReviewSlot.CreateEmpty();
        go1.transform.parent = m_slotsRootTrans;
        go1.transform.localScale = Vector3.one;
        // The old slot sits 126 units left of the slots root and the new slot mirrors it at +126,
        // both at unit scale.
        go1.transform.localPosition = new Vector3(-126f, 0f, 0f);
        // Kept for Show, which fills this slot with the card as it was before the transfer.
        m_oldSlot = go1.GetComponent<KKUICharacterReviewSlot>();

        GameObject go2 = KKUICharacterReviewSlot.CreateEmpty();
        go2.transform.parent = m_slotsRootTrans;
        go2.transform.localScale = Vector3.one;
        go2.transform.localPosition = new Vector3(126f, 0f, 0f);
        m_newSlot = go2.GetComponent<KKUICharacterReviewSlot>();     

        // Rows are instantiated in attribute order. Each row only gets its localized name here;
        // Show sets the values later.
        for (int i = 0; i < 12; i++)
        {
            GameObject attrItem = (GameObject)UnityEngine.Object.Instantiate(m_attrItemPrefab);
            attrItem.transform.parent = m_itemsGrid.transform;
            attrItem.transform.localPosition = Vector3.zero;
            attrItem.transform.localScale = Vector3.one;
            attrItem.SetActive(true);

            KKUICharacterAbilityItem itemComp = attrItem.GetComponent<KKUICharacterAbilityItem>();
            switch (i)
            {
                case 0:
                    // Rows 0 to 5 hold whole-number stats and rows 6 to 11 hold percentage stats,
                    // matching the two formats Show uses.
                    itemComp.m_attrNameLabel.text = Localization.Get("HP_EX");
                    break;
                case 1:
                    itemComp.m_attrNameLabel.text = Localization.Get("PHYSICAL_DMG_EX");
                    break;
                case 2:
                    itemComp.m_attrNameLabel.text = Localization.Get("MAGICAL_DMG_EX");
                    break;
                case 3:
                    itemComp.m_attrNameLabel.text = Localization.Get("PHYSICAL_DEF_EX");
                    break;
                case 4:
                    itemComp.m_attrNameLabel.text = Localization.Get("MAGICAL_DEF_EX");
                    break;
                case 5:
                    itemComp.m_attrNameLabel.text = Localization.Get("SPEED_EX");
                    break;
                case 6:
                    itemComp.m_attrNameLabel.text = Localization.Get("CRITICAL_RATE_EX");
                    break;
                case 7:
                    itemComp.m_attrNameLabel.text = Localization.Get("CRITICAL_DMG_EX");
                    break;
                case 8:
                    itemComp.m_attrNameLabel.text = Localization.Get("PENETRATION_EX");
                    break;
                case 9:
                    itemComp.m_attrNameLabel.text = Localization.Get("BLOCK_EX");
                    break;
                case 10:
                    itemComp.m_attrNameLabel.text = Localization.Get("WEAKNESS_ATK_EX");
                    break;
                case 11:
                    itemComp.m_attrNameLabel.text = Localization.Get("DODGE_EX");
                    break;
                default:
                    break;
            }

            m_attrItemList.Add(itemComp);
        }
        // Every row was placed at the origin, so the UIGrid is asked to lay out the twelve
        // children on its next update.
        m_itemsGrid.repositionNow = true;
    }

    /// <summary>
    /// The signature matches the click delegate, so the method can be assigned directly. It
    /// deactivates the panel and hands m_skillItemList to KKUtils.DestroyGoList.
    /// </summary>
    void HidePanel(GameObject go)
    {
        gameObject.SetActive(false);
        KKUtils.DestroyGoList(m_skillItemList);
    }

    /// <summary>
    /// ability and newOne are the stats before and after the transfer. oldCardInfo feeds the old
    /// slot and both combat power calls, while the card in characterSlotData feeds the new slot.
    /// </summary>
    public void Show(KKUICharacterBaseItem characterSlotData, protocol.Card oldCardInfo, KKCharacterAbility ability, KKCharacterAbility newOne)
    {
        // On the first call, activating first also triggers Awake, so the slots and attribute rows
        // exist before they are used below.
        gameObject.SetActive(true);

        // 更新战斗数据
        int oldPowerVal = KKCharacterDataMgr.GetCombatPowerValue(ability, oldCardInfo);
        int newPowerVal = KKCharacterDataMgr.GetCombatPowerValue(newOne, oldCardInfo);
        m_oldCombatPowerLabel.text = oldPowerVal.ToString();
        m_newCombatPowerLabel.text = newPowerVal.ToString();

        // Both values also go to KKCombatPowerUpdateWindow.Create, in addition to the labels on
        // this panel.
        KKCombatPowerUpdateWindow.Create(oldPowerVal, newPowerVal);

        // 创建转卡前的角色卡
        m_oldSlot.Create(oldCardInfo);
        // Both slots hide their name label.
        m_oldSlot.HideNameLabel(true);

        // 创建转卡后的角色卡
        m_newSlot.Create(characterSlotData.m_pbCharacter);
        m_newSlot.HideNameLabel(true);

        // One reference is reused for each row in turn.
        KKUICharacterAbilityItem item = null;
        for (int i = 0; i < 12; i++)
        {
            item = m_attrItemList[i];
            // Each case compares one stat and shows the old value. It appends the gain in NGUI
            // colour markup only when the new value is larger, so a drop looks the same as no
            // change.
            switch (i)
            {
                case 0:
                    if (newOne.m_hp > ability.m_hp)
                    {
                        // Example: hp 1000 before and 1200 after gives 1000[00ff00](+200)[-], with
                        // the gain drawn in green. If hp is equal or lower, the row shows just
                        // 1000.
                        item.m_valueLabel.text = string.Format("{0}[00ff00](+{1})[-]", ability.m_hp, newOne.m_hp - ability.m_hp);
                    }
                    else
                    {
                        item.m_valueLabel.text = ability.m_hp.ToString();
                    }
                    break;
                case 1:
                    if (newOne.m_physicalDmg > ability.m_physicalDmg)
                    {
                        item.m_valueLabel.text = string.Format("{0}[00ff00](+{1})[-]", ability.m_physicalDmg, newOne.m_physicalDmg - ability.m_physicalDmg);
                    }
                    else
                    {
                        item.m_valueLabel.text = ability.m_physicalDmg.ToString();
                    }
                    break;
                case 2:
                    if (newOne.m_magicalDmg > ability.m_magicalDmg)
                    {
                        item.m_valueLabel.text = string.Format("{0}[00ff00](+{1})[-]", ability.m_magicalDmg, newOne.m_magicalDmg - ability.m_magicalDmg);
                    }
                    else
                    {
                        item.m_valueLabel.text = ability.m_magicalDmg.ToString();
                    }
                    break;
                case 3:
                    if (newOne.m_physicalDef > ability.m_physicalDef)
                    {
                        item.m_valueLabel.text = string.Format("{0}[00ff00](+{1})[-]", ability.m_physicalDef, newOne.m_physicalDef - ability.m_physicalDef);
                    }
                    else
                    {
                        item.m_valueLabel.text = ability.m_physicalDef.ToString();
                    }
                    break;
                case 4:
                    if (newOne.m_magicalDef > ability.m_magicalDef)
                    {
                        item.m_valueLabel.text = string.Format("{0}[00ff00](+{1})[-]", ability.m_magicalDef, newOne.m_magicalDef - ability.m_magicalDef);
                    }
                    else
                    {
                        item.m_valueLabel.text = ability.m_magicalDef.ToString();
                    }
                    break;
                case 5:
                    if (newOne.m_speed > ability.m_speed)
                    {
                        item.m_valueLabel.text = string.Format("{0}[00ff00](+{1})[-]", ability.m_speed, newOne.m_speed - ability.m_speed);
                    }
                    else
                    {
                        item.m_valueLabel.text = ability.m_speed.ToString();
                    }
                    break;
                // From this case on, the stats are fractions shown as percentages. They are
                // multiplied by 100 and formatted with #0.#, which keeps at most one decimal and
                // drops a trailing zero.
                case 6:
                    if (newOne.m_criticalRate > ability.m_criticalRate)
                    {
                        // Example: critical rate 0.25 before and 0.3 after gives
                        // 25%[00ff00](+5%)[-]. A rate of 0.123 with no gain prints as 12.3%.
                        item.m_valueLabel.text = string.Format("{0:#0.#}%[00ff00](+{1:#0.#}%)[-]", ability.m_criticalRate * 100, (newOne.m_criticalRate - ability.m_criticalRate) * 100);
                    }
                    else
                    {
                        item.m_valueLabel.text = string.Format("{0:#0.#}%", ability.m_criticalRate * 100);
                    }
                    break;
                case 7:
                    if (newOne.m_criticalDmg > ability.m_criticalDmg)
                    {
                        item.m_valueLabel.text = string.Format("{0:#0.#}%[00ff00](+{1:#0.#}%)[-]", ability.m_criticalDmg * 100, (newOne.m_criticalDmg - ability.m_criticalDmg) * 100);
                    }
                    else
                    {
                        item.m_valueLabel.text = string.Format("{0:#0.#}%", ability.m_criticalDmg * 100);
                    }
                    break;
                case 8:
                    if (newOne.m_penetration > ability.m_penetration)
                    {
                        item.m_valueLabel.text = string.Format("{0:#0.#}%[00ff00](+{1:#0.#}%)[-]", ability.m_penetration * 100, (newOne.m_penetration - ability.m_penetration) * 100);
                    }
                    else
                    {
                        item.m_valueLabel.text = string.Format("{0:#0.#}%", ability.m_penetration * 100);
                    }
                    break;
                case 9:
                    if (newOne.m_block > ability.m_block)
                    {
                        item.m_valueLabel.text = string.Format("{0:#0.#}%[00ff00](+{1:#0.#}%)[-]", ability.m_block * 100, (newOne.m_block - ability.m_block) * 100);
                    }
                    else
                    {
                        item.m_valueLabel.text = string.Format("{0:#0.#}%", ability.m_block * 100);
                    }
                    break;
                case 10:
                    if (newOne.m_weaknessAtkRate > ability.m_weaknessAtkRate)
                    {
                        item.m_valueLabel.text = string.Format("{0:#0.#}%[00ff00](+{1:#0.#}%)[-]", ability.m_weaknessAtkRate * 100, (newOne.m_weaknessAtkRate - ability.m_weaknessAtkRate) * 100);
                    }
                    else
                    {
                        item.m_valueLabel.text = string.Format("{0:#0.#}%", ability.m_weaknessAtkRate * 100);
                    }
                    break;
                case 11:
                    if (newOne.m_dodge > ability.m_dodge)
                    {
                        item.m_valueLabel.text = string.Format("{0:#0.#}%[00ff00](+{1:#0.#}%)[-]", ability.m_dodge * 100, (newOne.m_dodge - ability.m_dodge) * 100);
                    }
                    else
                    {
                        item.m_valueLabel.text = string.Format("{0:#0.#}%", ability.m_dodge * 100);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
