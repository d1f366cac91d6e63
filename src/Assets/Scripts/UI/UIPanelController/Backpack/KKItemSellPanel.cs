/*
 * Lets the player pick how many of one backpack item to sell, shows the running total, and sends
 * the sale request. The static Show fills the panel from a backpack slot through the single
 * instance stored in Awake. The plus, minus and max buttons keep the chosen amount between 1 and
 * the owned count, and confirm posts the request. The reply arrives through the network message
 * listener, which is registered only while the panel is enabled; on success the panel broadcasts
 * the item's remaining count and hides itself.
 */
using UnityEngine;
using KKNetworkProtocol;
using protocol;

public class KKItemSellPanel : MonoBehaviour
{
    public UILabel m_unitPriceLabel;
    public UILabel m_totalPriceLabel;
    public UILabel m_sellAmountLabel;
    public UILabel m_itemNameLabel;
    public UILabel m_itemAmountLabel;
    public GameObject m_subAmountBtn;
    public GameObject m_addAmountBtn;
    public GameObject m_maxAmountBtn;
    public GameObject m_cancelBtn;
    public GameObject m_confirmBtn;
    public GameObject m_bgCollider;

    /// <summary>
    /// Review slot built once in Awake; it holds a copy of the item being sold and supplies the
    /// serial id that is sent to the server and broadcast on success.
    /// </summary>
    private KKUIItemBaseSlot m_currSlot;
    private static KKItemSellPanel m_self;
    private int m_unitPrice = 0;
    private int m_unitPriceType = 0;
    /// <summary>
    /// Chosen amount, kept between 1 and m_totalAmount by the button handlers and reset to 1 by
    /// each _Show.
    /// </summary>
    private int m_currSellAmount = 1;
    /// <summary>
    /// Owned count of the shown item, read from the slot's item data in _Show.
    /// </summary>
    private int m_totalAmount = 2;

    private void Awake()
    {
        m_self = this;
        UIEventListener.Get(m_addAmountBtn).onClick = AddAmountEvent;
        UIEventListener.Get(m_subAmountBtn).onClick = SubAmountEvent;
        UIEventListener.Get(m_maxAmountBtn).onClick = MaxAmountEvent;
        UIEventListener.Get(m_confirmBtn).onClick = DoSelling;
        UIEventListener.Get(m_bgCollider).onClick = ClosePanel;
        m_currSlot = KKUIItemReviewSlot.Create(m_itemNameLabel.transform.parent,
                                                new Vector3(-151, -25, 0), true);
    }
    private void OnEnable()
    {
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD,
                                                          NetworkProc);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD,
                                                          NetworkProc);
    }

    private void OnDestroy()
    {
        m_self = null;
    }

    private void ClosePanel(GameObject go)
    {
        gameObject.SetActive(false);
    }
    private void UpdatePriceLabel()
    {
        m_sellAmountLabel.text = string.Format("{0}/{1}",
                                                m_currSellAmount, m_totalAmount);
        // Total equals amount times unit price, so 3 items at 20 each show 60.
        m_totalPriceLabel.text = (m_currSellAmount * m_unitPrice).ToString();
    }

    private void AddAmountEvent(GameObject go)
    {
        m_currSellAmount ++;
        // Clamp at the owned count: with 5 owned and 5 chosen, another press gives 6, which falls
        // back to 5.
        if (m_currSellAmount > m_totalAmount)
        {
            m_currSellAmount = m_totalAmount;
        }
        UpdatePriceLabel();
    }

    private void SubAmountEvent(GameObject go)
    {
        m_currSellAmount --;
        if (m_currSellAmount < 1)
        {
            m_currSellAmount = 1;
        }
        UpdatePriceLabel();
    }

    private void MaxAmountEvent(GameObject go)
    {
        m_currSellAmount = m_totalAmount;
        UpdatePriceLabel();
    }

    private void DoSelling(GameObject go)
    {
        SellItemCS cs = new SellItemCS();
        cs.itemId = m_currSlot.GetItemSerId();
        cs.itemCount = m_currSellAmount;
        HttpMgr.HttpCmdRequest<SellItemCS>(
                                    ProtocolId.E_SELL_ITEM_7003, cs, true);
    }

    private void _Show(KKUIItemBaseSlot slot)
    {
        m_currSellAmount = 1;
        m_totalAmount = slot.m_itemData.m_pbItem.itemCount;
        m_unitPrice = slot.m_itemData.m_localItem.m_sellPrice;
        m_unitPriceLabel.text = m_unitPrice.ToString();
        m_currSlot.ReCreate(slot.m_itemData);
        m_itemNameLabel.text =
                KKItemDataMgr.GetItemNameByQuality(slot.m_itemData.m_localItem);
        m_itemAmountLabel.text = string.Format(Localization.Get("AMOUNT_EX"),
                                               slot.m_itemData.m_pbItem.itemCount);
        UpdatePriceLabel();
    }

    public static void Show(KKUIItemBaseSlot slot)
    {
        // Does nothing when no instance has run Awake, and does not activate the panel itself.
        if (m_self != null)
        {
            m_self._Show(slot);
        }
    }

    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_SELL_ITEM_7003:
                {
                    if (msgCntx.code != 0)
                    {//请求失败
                        // A non-zero code means failure; the server's error message is shown and
                        // the panel stays open with its amount unchanged.
                        ErrSC err = KKProtocol.GetErrorMsg((msgCntx.cmd));
                        KKPopupWindow.ShowPopupWindow(err.msg);
                    }
                    else
                    {
                        // The remaining count comes from the current fields, so they must still
                        // hold the values sent with the request: 10 owned and 4 sold leaves 6.
                        int count = m_totalAmount - m_currSellAmount;
                        Messenger.Broadcast<long, int>(
                                            KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT,
                                            m_currSlot.GetItemSerId(), count);
                        gameObject.SetActive(false);
                    }
                }
                break;
            default:
                break;
        }
    }
}
