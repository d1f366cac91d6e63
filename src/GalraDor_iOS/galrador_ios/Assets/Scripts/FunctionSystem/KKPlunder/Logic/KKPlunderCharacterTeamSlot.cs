/*
 * Team slot for the plunder screen. It accepts drops from storage slots or swaps with other team
 * slots, and writes each change to the KKTeamsData cache for the selected team type. ShowEmptySlot
 * switches between the empty placeholder and the filled background, and it clears the slot when
 * showing it empty.
 */
using UnityEngine;

public class KKPlunderCharacterTeamSlot : KKUICharacterBaseSlot
{
    public GameObject m_emptySlotSet;
    public UISprite m_slotPosSprite;

    public override void Init()
    {
        base.Init();
    }

    public override bool Replace(KKUICharacterBaseSlot slot) {
        // A storage drop is refused when the hero is already in the current team or already in
        // this slot.
        if (slot.m_eSlotType == SlotType.E_TYPE_STORAGE && slot.GetLongPressable())
        {
            if (KKUIHeroTeamsPanel.CurrTeamIsContainHero(slot))
            {
                return false;
            }

            if (GetItemSerId() == slot.GetItemSerId())
            {
                return false;
            }

            // The hero being replaced gets a broadcast that un-greys its storage icon, while the
            // source icon of the incoming hero is greyed.
            if (m_itemData != null)
            {
                Messenger.Broadcast<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET, GetItemSerId(), false);
            }

            m_itemData = slot.m_itemData;
            slot.GreyIconSet(true);
            UpdateIconSet();
            KKTeamsData.SharedInstance().UpdateCacheData(KKTeamsData.m_currSelectedTeamType, m_slotIndex, GetItemSerId());

            if (m_itemData == null)
            {
                ShowEmptySlot(true);
            }
            else
            {
                ShowEmptySlot(false);
            }

            return true;
        }
        else if (slot.m_eSlotType == SlotType.E_TYPE_TEAM && !slot.IsEmpty()) {
            KKUICharacterTeamSlot slotTS = (KKUICharacterTeamSlot)slot;
            KKUICharacterBaseItem itemDataTmp = m_itemData;
            m_itemData = slot.m_itemData;
            slot.m_itemData = itemDataTmp;

            slot.UpdateIconSet();
            UpdateIconSet();
            ShowEmptySlot(false);

            if (slot.IsEmpty())
            {
                slotTS.ShowEmptySlot(true);
            }
            else {
                slotTS.ShowEmptySlot(false);
            }

            KKTeamsData.SharedInstance().UpdateCacheData(KKTeamsData.m_currSelectedTeamType, m_slotIndex, GetItemSerId());
            // A source slot whose serial is 0 or below is cached as 0.
            KKTeamsData.SharedInstance().UpdateCacheData(KKTeamsData.m_currSelectedTeamType, slot.m_slotIndex, slot.GetItemSerId() <= 0 ? 0 : slot.GetItemSerId());

            return true;
        }

        return false;
    }

    /// <summary>
    /// Clicking a filled slot broadcasts that its hero is leaving the team and shows the slot
    /// empty; clicking an empty slot does nothing.
    /// </summary>
    public override void ClickHandler() {
        if (IsEmpty() == false) {
            Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_OFF_TEAM, GetItemSerId());
            ShowEmptySlot(true);
        }
    }

    public void ShowEmptySlot(bool yes) {
        if (yes) {
            Clear();
            m_emptySlotSet.SetActive(true);
            bg.gameObject.SetActive(false);
            depthBg.gameObject.SetActive(false);
        }
        else {
            m_emptySlotSet.SetActive(false);
            bg.gameObject.SetActive(true);
            depthBg.gameObject.SetActive(true);
        }
    }
}
