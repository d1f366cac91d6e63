/*
 * Shows one entry of the honor shop. SetInfo copies a protocol.ShopItem into the fields, labels,
 * background sprite and item slot. OnClick uses that state: a sold-out entry only shows a popup.
 * Otherwise it opens a yes/no query whose yes callback is the shop window's ConfirmBuyListen, and
 * stores the item id, price and rank level on that window.
 */
using UnityEngine;
using TorvoNia;

public class KKHonorShopItem : MonoBehaviour
{
    public GameObject m_sellNull;

    public UISprite m_iconSprite;

    public UILabel m_itemNameLabel;

    public UILabel m_itemAmountLabel;

	public UILabel m_priceLabel;

    public UILabel m_disPriceLabel;

    public UISprite m_baseBackground;

    [HideInInspector]
    public int m_itemId;

    [HideInInspector]
    public int m_itemHonorNum;
    [HideInInspector]
    public int m_discountItemHonorNum;

    [HideInInspector]
    public int m_itemNum;

    [HideInInspector]
    public int m_buyItemNeedHonorNum;

    [HideInInspector]
    public int m_rankLevel;

    /// <summary>
    /// Shared by all entries: OnClick sets it to the clicked entry, and destroying any entry clears
    /// it.
    /// </summary>
    public static KKHonorShopItem m_selectItem;

    public KKUIItemBaseSlot m_honorItemSlot;


    /// <summary>
    /// True means sold out: SetInfo sets it when the stock is 0, and OnClick then shows the popup.
    /// </summary>
    public bool isBuyItem = false;

    public KKUIItemBaseSlot m_itemSlot;

	void OnDestroy()
	{
		m_selectItem = null;
	}

    public void OnClick()
    {
        if (isBuyItem == false)
        {
            KKQueryWindow.ShowQueryWindow(Localization.Get("BUY_ITEM"), string.Format(Localization.Get("ASK_YES_NO_BUY")), Localization.Get("YES"), Localization.Get("NO"), KKHonorShopWindow.GetInstance().ConfirmBuyListen, null, false);
            // These values are stored on the same shop window instance whose ConfirmBuyListen was
            // passed as the query's yes callback.
            KKHonorShopWindow.GetInstance().m_buyItemId = m_itemId;
            KKHonorShopWindow.GetInstance().m_buyItemHonorNum = m_buyItemNeedHonorNum;
            KKHonorShopWindow.GetInstance().m_buyItemLevel = m_rankLevel;
            m_selectItem = this;
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BUY_OVER"));
        }
    }

    public void SetInfo(protocol.ShopItem shopItem)
    {
        m_itemId = shopItem.itemId;
        m_itemNum = shopItem.num;
        m_itemHonorNum = shopItem.price;
        m_discountItemHonorNum = shopItem.discountPrice;
        m_rankLevel = shopItem.needArenaLevel;
        // The rank level is appended to the sprite name; for example, level 2 gives "honour_
        // base_bg2".
        m_baseBackground.spriteName = "honour_ base_bg" + m_rankLevel;

        //图片
        UIAtlas atals = KKAtlasResMgr.SharedInstance().GetItemAtlas(shopItem.itemId);

        if (m_itemNum == 0)
        {
            m_sellNull.SetActive(true);
            isBuyItem = true;
        }

        // The purchase cost comes from the regular price, not the discount price.
        m_buyItemNeedHonorNum = m_itemHonorNum;

        m_itemAmountLabel.text = m_itemNum.ToString();
        m_disPriceLabel.text = m_discountItemHonorNum.ToString();
        m_priceLabel.text = m_itemHonorNum.ToString();
        KKRiskerItemSlot item = m_honorItemSlot.GetComponent<KKRiskerItemSlot>();
        KKUIItemBaseItem itemData = new KKUIItemBaseItem();

        // The slot is built from an item message holding the item id and stock count, and the name
        // label is then read from the slot's localized item data.
        protocol.ItemMsg msg = new protocol.ItemMsg();
        msg.itemId = shopItem.itemId;
        msg.itemCount = shopItem.num;
        item.Create(msg);

        m_itemNameLabel.text = item.m_itemData.m_localItem.m_name;

    
    }
}
