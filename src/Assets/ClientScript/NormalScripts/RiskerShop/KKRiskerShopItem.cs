/*
 * Shows one risker shop entry and starts its purchase through the open risker shop window. SetInfo
 * copies a ShopItem into fields, labels and the item slot. OnClick records the entry's discount
 * price as the window's cost. If the entry is open and in stock, it passes the window the server
 * entry id and opens a confirmation whose callback is the window's ConfirmItemListen. The static
 * m_staCurrSelectedItem holds the GameObject of the last clicked entry.
 */
using UnityEngine;
using protocol;
using KKNetworkProtocol;

public class KKRiskerShopItem : MonoBehaviour 
{
    [HideInInspector]
    public string m_itemName;
    [HideInInspector]
    public string m_itemIcon;
    [HideInInspector]
    public int m_itemId;
    public int m_serdId;
    [HideInInspector]
    public int m_itemGold;//原价
    [HideInInspector]
    public int m_discountItemGold;//折扣价
    [HideInInspector]
    public int m_itemNum;
    public enum OpenType
    {
        E_TYPE_OPEN,
        E_TYPE_UNOPEN,
    }
    /// <summary>
    /// Starts unopened; OnClick does nothing for an unopened entry that still has stock.
    /// </summary>
    public OpenType m_itemType = OpenType.E_TYPE_UNOPEN;

    public GameObject m_sellNull;
    public static GameObject m_staCurrSelectedItem;
    /// <summary>
    /// SetInfo sets this true when stock is zero; such entries show the sold-out popup when
    /// clicked.
    /// </summary>
    public bool m_isSellNull;
    public UISprite m_iconSprite;
    public UILabel m_itemNameLabel;
    public UILabel m_itemAmountLabel;
    public UILabel m_priceLabel;
    public GameObject m_discountGO;
    public UILabel m_discountPriceLabel;
    public UISprite m_discountSprite;
    public KKUIItemBaseSlot m_riskerItemSlot;

    public GameObject m_openSell;
    public GameObject m_unOpenSell;
    public GameObject m_coverSprite;
    public UILabel m_unOpenTipsLabel;

    public UISprite m_itemIconType;
    public UITexture m_geryBG;
    public UISprite m_geryGold;
    public UISprite m_geryFrame;

    public KKUIItemBaseSlot m_itemslot;

    void Start()
    {
        // Darkens the grey background to 30% brightness and greys the gold and frame sprites; this
        // runs once at start, whatever the entry's state.
        m_geryBG.color = new Color(0.3f, 0.3f, 0.3f);
        m_geryGold.SetGray();
        m_geryFrame.SetGray();
    }

    void OnDestroy()
    {
        // Any destroyed entry clears the shared selection.
        m_staCurrSelectedItem = null;
    }

    public void OnClick()
    {
        // This is written before the checks, so it is set even when no confirmation opens.
        KKRiskerShopWindow.GetInstance().m_costGoldNum = m_discountItemGold;
        if (m_isSellNull == false && (int)m_itemType == (int)OpenType.E_TYPE_OPEN)
        {
            // Finds the window by its instantiated object name, so the window must exist under
            // exactly that name when the entry is clicked.
            KKRiskerShopWindow window = GameObject.Find("RiskerShopWindow(Clone)").GetComponent<KKRiskerShopWindow>();
            KKQueryWindow.ShowQueryWindow(
                        Localization.Get("BUY_ITEM"),
                        string.Format(Localization.Get("ASK_YES_NO_BUY"), new object[0]),
                        Localization.Get("YES"),
                        Localization.Get("NO"),
                        new Callback(window.ConfirmItemListen),
                        null,
                        false
                        );
            window.m_buyItemId = m_serdId; //以前的用id发送过去，导致名条目相等的时候不知道更新哪个 
            m_staCurrSelectedItem = this.gameObject;
        }
        else if (m_isSellNull == true)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BUY_OVER"));
        }
    }

    public void SetInfo(ShopItem shopItem)
    {
        m_itemId = shopItem.itemId;
        m_serdId = shopItem.id;
        m_itemNum = shopItem.num;
        m_itemGold = shopItem.price;
        m_discountItemGold = shopItem.discountPrice;

        UIAtlas atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas(shopItem.itemId);
        if (m_itemNum == 0)
        {
            m_sellNull.SetActive(true);
            m_isSellNull = true;
        }

        // The label named for the discount price shows the original price, and the price label
        // shows the discounted price.
        m_discountPriceLabel.text = m_itemGold.ToString();
        m_priceLabel.text = m_discountItemGold.ToString();

        m_itemAmountLabel.text = m_itemNum.ToString();
        KKRiskerItemSlot itemSlot = m_riskerItemSlot.GetComponent<KKRiskerItemSlot>();
        ItemMsg itemData = new ItemMsg();
        itemData.itemId = shopItem.itemId;
        itemData.itemCount = shopItem.num;
        itemSlot.Create(itemData);

        m_itemNameLabel.text = itemSlot.m_itemData.m_localItem.m_name;
        if (shopItem.payType == 1)
        {
            m_itemIconType.spriteName = "common_icon_gold";
            m_discountSprite.spriteName = "common_icon_gold";
        }
        else
        {
            m_itemIconType.spriteName = "common_icon_crystal";
            m_discountSprite.spriteName = "common_icon_crystal";
        }
    }
}
