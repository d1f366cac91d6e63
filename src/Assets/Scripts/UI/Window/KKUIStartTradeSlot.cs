/*
 * A slot that shows the item picked for trading. Init and Deinit add and remove its listener for
 * CST_TRADE_SHOW_ITEM_ON and keep the latest instance in a static, returned by GeiInstance. A
 * click resets the window's empty state and trade-button effect, then broadcasts the item's serial
 * id as CST_TRADE_SHOW_ITEM_OFF.
 */
using UnityEngine;

public class KKUIStartTradeSlot : KKUIItemBaseSlot
{
    private static KKUIStartTradeSlot m_self; 
    public override void Init()
    {
        base.Init();

        Messenger.AddListener<KKUIItemBaseSlot>(KKMacro.CST_TRADE_SHOW_ITEM_ON, ShowTradingItem);
        m_self = this;
    }

    public static KKUIStartTradeSlot GeiInstance()
    {
        return m_self;
    }

    public override void Deinit()
    {
        base.Deinit();
        Messenger.RemoveListener<KKUIItemBaseSlot>(KKMacro.CST_TRADE_SHOW_ITEM_ON, ShowTradingItem);
        m_self = null;
    }

    public override bool Replace(KKUIItemBaseSlot slot)
    {
        return false;
    }

    public override void ClickHandler()
    {
        if (this != IsEmpty())
        {
            KKTradePostWindow.GetInstance().m_nullTradeItemState.SetActive(true);

            KKTradePostWindow.GetInstance().DestroyTradeBtnEffect();
            // KKUITradeSlot listens for this event and restores its shown amount.
            Messenger.Broadcast<long>(KKMacro.CST_TRADE_SHOW_ITEM_OFF, GetItemSerId());
        }
    }

    void ShowTradingItem(KKUIItemBaseSlot slot)
    {

    }
}
