/*
 * Shows one VIP shop item and handles its click. SetInfo copies a ShopItem into the fields and
 * labels and builds the item slot. OnClick then confirms a buy, offers to open the shop when the
 * player's VIP level is too low, or reports the item sold out. On a buy prompt the slot writes its
 * server id into the shop window's m_buyItemId and records itself in static m_self.
 */
using protocol;
using UnityEngine;

public class KKVipShopItem : MonoBehaviour
{
	[HideInInspector]
	public string m_itemName;
	[HideInInspector]
	public string m_itemIcon;
	[HideInInspector]
	public int m_itemId;//物品ID
	/// <summary>
	/// The ShopItem's own id, used as the purchase id; it is separate from m_itemId.
	/// </summary>
	public int m_serdId;
	[HideInInspector]
	public int m_itemGold;
	public int m_discountItemGold;
	[HideInInspector]
	public int m_itemNum;
	public int m_needVipLv;
	public GameObject m_sellNull;
	/// <summary>
	/// Last slot to open a buy prompt. Every slot's OnDestroy sets it to null, whichever slot it
	/// holds.
	/// </summary>
	public static KKVipShopItem m_self;
	public bool m_isSellNull = false;
	public UILabel m_itemNameLabel;
	public UILabel m_itemAmountLabel;
	public UILabel m_priceLabel;
	public KKUIItemBaseSlot m_riskerItemSlot;
	public UISprite m_itemIconType;
	public UILabel m_vipLvLabel;
	public UISprite m_itemdisIconType;
	public UILabel m_disPriceLabel;

	void OnDestroy()
	{
		m_self = null;
	}

	/// <summary>
	/// 点击VIP商店中的某个物品
	/// </summary>
	public void OnClick()
	{
		// The sold-out flag is tested before the VIP level, so a sold-out item shows the BUY_OVER
		// popup whatever the player's level.
		if (!m_isSellNull && KKPlayer.sharedInstance().GetVipLv() >= m_needVipLv) 
		{
			KKQueryWindow.ShowQueryWindow(Localization.Get("BUY_ITEM"), 
			                              string.Format(Localization.Get("ASK_YES_NO_BUY")), 
			                              Localization.Get("YES"),
			                              Localization.Get("NO"),
			                              KKVipShopWindow.GetInstance().ConfirmBuyListen, 
			                              null, false);
			KKVipShopWindow.GetInstance().m_buyItemId = m_serdId;
			m_self = this;
		}
		else if (!m_isSellNull && KKPlayer.sharedInstance().GetVipLv() < m_needVipLv)
		{
			KKQueryWindow.ShowQueryWindow(Localization.Get("VIP_SHOP"),
			                              string.Format(Localization.Get("BUY_VIP_SHOP_ENOUGH"), m_needVipLv),
			                              Localization.Get("YES"),
			                              Localization.Get("NO"),
			                              BuyVipJumpShop, null, false);
		}
		else if (m_isSellNull)
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("BUY_OVER"));
		}
	}

	/// <summary>
	/// 点击VIP不够，需要购买水晶
	/// </summary>
	void BuyVipJumpShop()
	{
		// The chest view is found by its clone name and destroyed; m_isTopDiamond is set before
		// KKShop opens.
		if (GameObject.Find("DynamicChestView_UI Root(Clone)") != null)
		{
			GameObject tempGo = GameObject.Find("DynamicChestView_UI Root(Clone)");
			GameObject.Destroy(tempGo);
		}
		KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
		KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
	}

	/// <summary>
	/// 设置VIP商店中出现的物品按钮上的内容: 图标， 物品名称， 购买所需VIP等级...等等
	/// </summary>
	/// <param name="shopItem">Shop item.</param>
	public void SetInfo(ShopItem shopItem)
	{
		m_itemId = shopItem.itemId;
		m_serdId = shopItem.id;
		m_itemNum = shopItem.num;
		m_itemGold = shopItem.price;
		m_needVipLv = shopItem.vipLevelRequire;
		m_discountItemGold = shopItem.discountPrice;
		UIAtlas tempAtlas = KKAtlasResMgr.SharedInstance().GetItemAtlas(shopItem.itemId);
		// Zero stock shows the sold-out overlay and sends later clicks to the BUY_OVER popup. This
		// is the only place that sets the flag, and it only sets it to true.
		if (m_itemNum == 0)
		{
			m_sellNull.SetActive(true);
			m_isSellNull = true;
		}
		m_priceLabel.text = m_itemGold.ToString();
		m_disPriceLabel.text = m_discountItemGold.ToString();
		m_vipLvLabel.text = m_needVipLv.ToString();
		m_itemAmountLabel.text = m_itemNum.ToString();
		KKRiskerItemSlot itemSlot = m_riskerItemSlot.GetComponent<KKRiskerItemSlot>();
		ItemMsg itemMsg = new ItemMsg();
		itemMsg.itemId = shopItem.itemId;
		itemMsg.itemCount = shopItem.num;
		itemSlot.Create(itemMsg);
		m_itemNameLabel.text = itemSlot.m_itemData.m_localItem.m_name;
		// payType 1 shows gold icons; any other value shows crystal.
		if (shopItem.payType == 1)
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
		// Applied after MakePixelPerfect, this shrinks both icons to 48% of the sprite's native
		// size.
		m_itemIconType.transform.localScale = new Vector3(0.48f, 0.48f, 0f);
		m_itemdisIconType.transform.localScale = new Vector3(0.48f, 0.48f, 0f);
	}
}
