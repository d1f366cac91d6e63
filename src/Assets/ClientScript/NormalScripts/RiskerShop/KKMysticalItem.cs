/*
 * Shows one mystical-shop entry and starts its purchase. SetInfo copies a protocol ShopItem into
 * fields and labels, builds the item slot and picks gold or crystal currency icons. OnClick asks
 * for confirmation, and the confirm callback sends a buy request keyed by the entry's server id.
 * That callback picks the champion black-market or the mystical-shop protocol from the flag
 * SetInfo stored. The static m_selectItem holds the entry last clicked and is shared by all
 * instances.
 */
using UnityEngine;
using protocol;
using KKNetworkProtocol;

/**
 * @brief 神秘商店道具数据
 * @see
 */
public class KKMysticalItem : MonoBehaviour 
{
    public GameObject m_sellNull;
    /// <summary>
    /// SetInfo sets this true when stock is zero; while it is true, OnClick shows the sold-out
    /// popup instead of the buy prompt.
    /// </summary>
    public bool isBuyItem;
    public UILabel m_itemAmountLabel;
    public UILabel m_itemNameLabel;
    public KKUIItemBaseSlot m_twelveStartItemSlot;
    public static KKMysticalItem m_selectItem;
    private int m_itemId;
    public int m_serdId;
    private int m_itemNum;
    private int m_itemCrystalNum;
    private int m_disItemCrystalNum;
    public UISprite m_itemIconType;
    public UILabel m_itempriceLabel;
    public UISprite m_itemdisIconType;
    public UILabel m_disPriceLabel;

    private bool isChampionBlack;//是否永恒黑市交易


    void OnDestroy()
    {
        // Any destroyed entry clears the shared selection, not only the entry that is selected.
        m_selectItem = null;
    }

    public void OnClick()
    {
        if (isBuyItem == false)
        {
            KKQueryWindow.ShowQueryWindow(
                        Localization.Get("BUY_ITEM"),
                        string.Format(Localization.Get("ASK_YES_NO_BUY"), new object[0]),
                        Localization.Get("YES"),
                        Localization.Get("NO"),
                        new Callback(confirmBuyItem),
                        null,
                        false
                        );
            // Marks this entry as the one whose purchase is waiting for confirmation.
            m_selectItem = this;
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BUY_OVER"));
        }
    }

    void confirmBuyItem()
    {
        // The server entry id m_serdId identifies the purchase rather than the item id, so two
        // entries holding the same item stay distinct.
        if (isChampionBlack)
        {
            ChampionShopBuyItemCS m_BuyItemReq = new ChampionShopBuyItemCS();
            m_BuyItemReq.id = m_serdId;
            HttpMgr.HttpCmdRequest<ChampionShopBuyItemCS>(KKNetworkProtocol.ProtocolId.E_CHAMPION_BLACK_BUY_ITEM_1226, m_BuyItemReq);
        }
        else
        {
            BlackShopBuyItemCS m_BuyItemReq = new BlackShopBuyItemCS();
            m_BuyItemReq.id = m_serdId;
            HttpMgr.HttpCmdRequest<BlackShopBuyItemCS>(KKNetworkProtocol.ProtocolId.E_MYSTICAL_SHOP_BUY_MSG_1223, m_BuyItemReq);
        }

    }

    public void SetInfo(ShopItem shopItem, bool mBlack)
    {

        isChampionBlack = mBlack;

        m_itemId = shopItem.itemId;
        m_serdId = shopItem.id;
        m_itemNum = shopItem.num;
        m_itemCrystalNum = shopItem.price;
        m_disItemCrystalNum = shopItem.discountPrice;

        UIAtlas atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas(shopItem.itemId);
        // Zero stock shows the sold-out overlay and blocks buying; nothing here sets the flag
        // back, so a reused entry stays sold out.
        if (m_itemNum == 0)
        {
            m_sellNull.SetActive(true);
            isBuyItem = true;
        }

        m_itempriceLabel.text = m_itemCrystalNum.ToString();
        m_disPriceLabel.text = m_disItemCrystalNum.ToString();

        m_itemAmountLabel.text = m_itemNum.ToString();
        KKRiskerItemSlot itemSlot = m_twelveStartItemSlot.GetComponent<KKRiskerItemSlot>();
        ItemMsg itemData = new ItemMsg();
        itemData.itemId = shopItem.itemId;
        itemData.itemCount = shopItem.num;
        itemSlot.Create(itemData);

        m_itemNameLabel.text = itemSlot.m_itemData.m_localItem.m_name;
        // payType 1 selects gold icons for both the normal and the discount price; any other value
        // selects crystal.
        if(shopItem.payType == 1)
        {
            m_itemIconType.spriteName = "common_icon_gold";
            m_itemdisIconType.spriteName = "common_icon_gold";

           
        }
        else
        {
            m_itemdisIconType.spriteName = "common_icon_crystal";
            m_itemIconType.spriteName = "common_icon_crystal";
        }
        m_itemIconType.MakePixelPerfect();
        m_itemdisIconType.MakePixelPerfect();

        // MakePixelPerfect sizes each icon to its sprite, so this scale is applied afterwards;
        // 0.48 shrinks them to just under half that size.
        m_itemIconType.transform.localScale = new Vector3(0.48f,0.48f,0);
        m_itemdisIconType.transform.localScale = new Vector3(0.48f, 0.48f, 0);
    }

}
