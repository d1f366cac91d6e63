/*
 * A selectable item slot for picking what to trade. Clicking an item that is not already shown
 * broadcasts CST_TRADE_SHOW_ITEM_ON with this slot, shows one fewer in its count and lights a
 * quality frame. Clicking the item that is already shown clears the selection and broadcasts
 * CST_TRADE_SHOW_ITEM_OFF. Each instance listens for that event from Init to Deinit and restores
 * its count from the window.
 */
using UnityEngine;

public class KKUITradeSlot  : KKUIItemBaseSlot 
{
    private int m_currSeleteItemAmout = 1;
    private int m_currTempAmount = 0;
    private KKUIItemBaseSlot slot;

    public override void Init()
    {
        base.Init();

        Messenger.AddListener<long>(KKMacro.CST_TRADE_SHOW_ITEM_OFF, TradeItemOff);
    }

    public override void Deinit()
    {
        base.Deinit();
        Messenger.RemoveListener<long>(KKMacro.CST_TRADE_SHOW_ITEM_OFF, TradeItemOff);
    }

    public override void ClickHandler()
    {
        // Compares the serial id of the window's shown slot with this slot's serial id to tell a
        // new pick from a repeat click.
        if (KKTradePostWindow.GetInstance().m_currShowSlot.GetItemSerId() != GetItemSerId())
        {
            Messenger.Broadcast<KKUIItemBaseSlot>(KKMacro.CST_TRADE_SHOW_ITEM_ON, this);
            // Shows one item as taken; e.g. an itemCount of 5 is shown as 4.
            m_currTempAmount = m_itemData.m_pbItem.itemCount - 1;
            UpdateSlotItemAmount(m_currTempAmount);

            m_selectedSprite.spriteName = KKItemDataMgr.GetQualityFrameLightSprite(m_itemData.m_localItem.m_qulity);
            m_selectedSprite.gameObject.SetActive(true);
            // Other slots receive this slot on this event along with their frame-hiding signal.
            Messenger.Broadcast<KKUIItemBaseSlot>(KKMacro.CST_BACKPACK_HIDE_SELECTED_FRAME, this);
        }
        else
        {
            KKTradePostWindow.GetInstance().m_nullTradeItemState.SetActive(true);

            KKTradePostWindow.GetInstance().DestroyTradeBtnEffect();
            Messenger.Broadcast<long>(KKMacro.CST_TRADE_SHOW_ITEM_OFF, GetItemSerId());
        }
    }

    private void TradeItemOff(long serId)
    {
        if (m_itemData.m_pbItem.itemId == serId)
        {
            // The restored count comes from the window's m_currShowSlotAmount.
            UpdateSlotItemAmount(KKTradePostWindow.GetInstance().m_currShowSlotAmount);
        }
    }
}
