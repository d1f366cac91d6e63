/*
 * Backpack grid slot that refreshes its amount label whenever it is enabled and refuses
 * replacement by another slot. On click it highlights itself with a quality frame and broadcasts
 * the show-item and hide-selected-frame events, each carrying itself. Create instantiates the
 * prefab, fills it and sets its index.
 */
using UnityEngine;
using protocol;

public class KKUIBackpackSlot : KKUIItemBaseSlot
{
    public override void Init()
    {
        base.Init();
    }

    public override void Deinit()
    {
        base.Deinit();
    }

    public override void OnEnableProc()
    {
        // Base OnEnableProc is not called here; only the amount label is refreshed.
        UpdateAount();
    }

    public override bool Replace(KKUIItemBaseSlot slot)
    {
        return false;
    }

    public override void ClickHandler()
    {
        // Only backpack-type slots that hold an item react to clicks.
        if (m_eSlotType == SlotType.E_TYPE_BACKPACK && !IsEmpty())
        {
            m_selectedSprite.spriteName = KKItemDataMgr.GetQualityFrameLightSprite(
                                                            m_itemData.m_localItem.m_qulity);
            m_selectedSprite.gameObject.SetActive(true);

            Messenger.Broadcast<KKUIItemBaseSlot>(KKMacro.CST_BACKPACK_SHOW_ITEM,
                                                       this);
            Messenger.Broadcast<KKUIItemBaseSlot>(KKMacro.CST_BACKPACK_HIDE_SELECTED_FRAME, this);
        }
    }

    public static KKUIBackpackSlot Create(ItemMsg itemInfo, int index, Transform parent)
    {
        GameObject go = Instantiate(Resources
                                    .Load("Backpack/UIBackpackSlot")) as GameObject;
        go.name = string.Format("slot{0:d3}", index);
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        KKUIBackpackSlot slot = go.GetComponent<KKUIBackpackSlot>();
        slot.Create(itemInfo);
        // The index is set after Create, so nothing Create does can depend on it.
        slot.m_slotIndex = index;
        return slot;
    }


    private void UpdateAount()
    {
        if (m_itemData != null)
        {
            GetIconSetCS().m_amountLabel.text = m_itemData.m_pbItem.itemCount.ToString();
        }
    }
}
