/*
 * Slot used in the smith forging view. It never accepts a replacement. A click selects it only
 * when forging has finished and the slot holds a different serial id from the smith panel's
 * current equipment slot; it then lights its quality frame and broadcasts show-off, show-on and
 * hide-selected-frame messages, each carrying this slot.
 */
using UnityEngine;

public class KKEquipmentForgingSlot : KKUIItemBaseSlot
{
    public override void Init()
    {
        base.Init();
    }

    public override void Deinit()
    {
        base.Deinit();
    }
    /// <summary>
    /// Returning false makes this slot reject any attempt to swap another slot's contents into it.
    /// </summary>
    public override bool Replace(KKUIItemBaseSlot slot)
    {
        return false;
    }

    public override void ClickHandler()
    {
        // A click on the item already loaded in the smith panel, or any click while forging is
        // still running, is ignored.
        if (KKSmithPannel.GetInstance().m_currEquipmentSlot.GetItemSerId() != GetItemSerId() && KKSmithPannel.GetInstance().IsForgingFinish)
        {
            m_selectedSprite.spriteName = KKItemDataMgr.GetQualityFrameLightSprite(m_itemData.m_localItem.m_qulity);
            m_selectedSprite.gameObject.SetActive(true);

            Messenger.Broadcast<KKUIItemBaseSlot>(KKMacro.CST_EQUIPMENT_SHOW_ITEM_OFF, this);
            Messenger.Broadcast<KKUIItemBaseSlot>(KKMacro.CST_EQUIPMENT_SHOW_ITEM_ON, this);
            Messenger.Broadcast<KKUIItemBaseSlot>(KKMacro.CST_BACKPACK_HIDE_SELECTED_FRAME, this);
        }
    }

    private int m_currSeleteItemAmout = 1;
    private int m_currTempAmount;

    private KKUIItemBaseSlot slot;
}
