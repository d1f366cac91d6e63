/*
 * Lets the player pick a quantity of a risker shop item and buy it. Init fills the slot, name,
 * unit price and currency icon from a ShopItem. The minus and plus buttons, wired in Start, step
 * the count between 1 and 99 and keep the total price label at unit price times count. The buy
 * button sends the server entry id and the count.
 */
using UnityEngine;

using protocol;
using KKNetworkProtocol;

public class KKRiskerItem : MonoBehaviour 
{
    public HuntDetectItemSolt Item;
    public UISprite SpIcon;
    public UILabel LbName;
    public UILabel LbTotalPrice;
    public UILabel LbNum;
    public GameObject ReductBtn;
    public GameObject PlusBtn;
    public GameObject BuyBtn;

    private protocol.ShopItem m_data;
    /// <summary>
    /// Quantity to buy; it starts at 1 and stays within 1 to 99.
    /// </summary>
    private int m_curNum = 1;

	void Start () 
    { 
        UIEventListener.Get(ReductBtn).onPress = ReductPress;
        UIEventListener.Get(PlusBtn).onPress = PlusPress;
        UIEventListener.Get(BuyBtn).onClick = BuyBtnClick;

        LbNum.text = m_curNum.ToString();
	}

    public void Init(protocol.ShopItem data)
    {
        if (null == data)
        {
            return;
        }

        m_data = data;

        LocalDataProto.KKLocalItemInfo itemInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo(m_data.itemId);

        Item.ItemCreateById(m_data.itemId);
        LbName.text = itemInfo.m_name;
        LbTotalPrice.text = m_data.price.ToString();

        // payType 1 selects the gold icon; any other value selects crystal.
        if (m_data.payType == 1)
        {
            SpIcon.spriteName = "common_icon_gold";
        }
        else
        {
            SpIcon.spriteName = "common_icon_crystal";
        }
    }

    private void BuyBtnClick(GameObject go)
    {
        if (null == m_data)
        {
            return;
        }

        BuyItemCS req = new BuyItemCS();
        req.id = m_data.id;
        req.num = m_curNum;

        HttpMgr.HttpCmdRequest<BuyItemCS>(ProtocolId.E_BUY_RISKER_ITEM_MSG_1122, req);
    }

    private void ReductPress(GameObject go, bool isPress)
    {
        if (isPress)
        {
            if (m_curNum > 1)
            {
                m_curNum -= 1;
                LbNum.text = m_curNum.ToString();
                // The total is unit price times count; for example, a price of 20 at a count of 3
                // shows 60.
                LbTotalPrice.text = (m_data.price * m_curNum).ToString();
                // Holding the button repeats the step every 0.05 seconds after a 1 second delay.
                // The repeat starts only if this first press changed the count, so holding at the
                // minimum does nothing more.
                InvokeRepeating("AutoReduct", 1.0f, 0.05f);
            }
        }
        else
        {
            CancelInvoke("AutoReduct");
        }
    }

    private void AutoReduct()
    {
        if (m_curNum > 1)
        {
            m_curNum -= 1;
            LbNum.text = m_curNum.ToString();
            LbTotalPrice.text = (m_data.price * m_curNum).ToString();
        }
    }

    private void PlusPress(GameObject go, bool isPress)
    {
        if (isPress)
        {
            if (m_curNum < 99)
            {
                m_curNum += 1;
                LbNum.text = m_curNum.ToString();
                LbTotalPrice.text = (m_data.price * m_curNum).ToString();
                // Uses the same hold-to-repeat scheme as the minus button, capped at 99.
                InvokeRepeating("AutoPlus", 1.0f, 0.05f);
            }
        }
        else
        {
            CancelInvoke("AutoPlus");
        }
    }

    private void AutoPlus()
    {
        if (m_curNum < 99)
        {
            m_curNum += 1;
            LbNum.text = m_curNum.ToString();
            LbTotalPrice.text = (m_data.price * m_curNum).ToString();
        }
    }
}
