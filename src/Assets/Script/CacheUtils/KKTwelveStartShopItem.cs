/*
 * Drives one entry in a shop list: SetInfo fills the labels and item slot from a ShopItem, and a
 * click either reports the item sold out or asks for confirmation and then sends a purchase
 * request carrying the item id. The last clicked item is kept in the shared static m_selectItem.
 */
using protocol;
using UnityEngine;

public class KKTwelveStartShopItem : MonoBehaviour
{
	public GameObject m_sellNull;

	public UILabel m_itemAmountLabel;

	public UILabel m_itemNameLabel;

	public KKUIItemBaseSlot m_twelveStartItemSlot;

	[HideInInspector]
	public bool isBuyItem;

	private int m_itemId;

	private int m_itemNum;

	private int m_itemStartNum;

	private int m_disStartNum;

	/// <summary>
	/// Shared by all instances; OnClick sets it and OnDestroy of any instance clears it.
	/// </summary>
	public static KKTwelveStartShopItem m_selectItem;

	public KKUIItemBaseSlot m_itemSlot;

	public UISprite m_itemIconType;

	public UILabel m_itempriceLabel;

	public UISprite m_itemdisIconType;

	public UILabel m_disPriceLabel;

	private void OnDestroy()
	{
		KKTwelveStartShopItem.m_selectItem = null;
	}

	public void OnClick()
	{
		if (!this.isBuyItem)
		{
			string title = Localization.Get("BUY_ITEM");
			string message = string.Format(Localization.Get("ASK_YES_NO_BUY"), new object[0]);
			KKQueryWindow.ShowQueryWindow(title, message, Localization.Get("YES"), Localization.Get("NO"), new Callback(this.ConfirmBuyStartItem), null, false);
			KKTwelveStartShopItem.m_selectItem = this;
		}
		else
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("BUY_OVER"));
		}
	}

	private void ConfirmBuyStartItem()
	{
		ZodiacShopBuyItemCS zodiacShopBuyItemCS = new ZodiacShopBuyItemCS();
		zodiacShopBuyItemCS.itemId = this.m_itemId;
		// The request carries only the item id; nothing in this class reads the reply.
		HttpMgr.HttpCmdRequest<ZodiacShopBuyItemCS>(KKNetworkProtocol.ProtocolId.E_BUY_STARTITEM_MSG_1273, zodiacShopBuyItemCS, true);
	}

	public void SetInfo(ShopItem shopItem)
	{
		this.m_itemId = shopItem.itemId;
		this.m_itemNum = shopItem.num;
		this.m_itemStartNum = shopItem.price;
		this.m_disStartNum = shopItem.discountPrice;
		UIAtlas itemAtlas = KKAtlasResMgr.SharedInstance().GetItemAtlas(shopItem.itemId);
		// Zero stock shows the sold-out overlay and blocks buying; other counts leave the overlay
		// and flag as they were.
		if (this.m_itemNum == 0)
		{
			this.m_sellNull.SetActive(true);
			this.isBuyItem = true;
		}
		this.m_itempriceLabel.text = this.m_itemStartNum.ToString();
		this.m_disPriceLabel.text = this.m_disStartNum.ToString();
		this.m_itemAmountLabel.text = this.m_itemNum.ToString();
		KKRiskerItemSlot component = this.m_twelveStartItemSlot.GetComponent<KKRiskerItemSlot>();
		KKUIItemBaseItem kKUIItemBaseItem = new KKUIItemBaseItem();
		ItemMsg itemMsg = new ItemMsg();
		itemMsg.itemId = shopItem.itemId;
		itemMsg.itemCount = shopItem.num;
		component.Create(itemMsg);
		// The name comes from the slot's item data filled by Create, so Create must run first.
		this.m_itemNameLabel.text = component.m_itemData.m_localItem.m_name;
		this.m_itemIconType.MakePixelPerfect();
		this.m_itemdisIconType.MakePixelPerfect();
		// MakePixelPerfect resets each icon to its native sprite size, then this scale shrinks it
		// to 60%.
		this.m_itemIconType.transform.localScale = new Vector3(0.6f, 0.6f, 0f);
		this.m_itemdisIconType.transform.localScale = new Vector3(0.6f, 0.6f, 0f);
	}
}
