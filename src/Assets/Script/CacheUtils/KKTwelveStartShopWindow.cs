/*
 * A Unity UI window that fetches a shop's item list from a server, lays the items out eight per
 * page with one indicator dot per page, and lets the player pay to refresh the stock. Start wires
 * the buttons, sends the list request and hooks page centering. The reply reaches NetworkProc,
 * which is subscribed only while the window is enabled, and InitShopItemInfo builds the pages from
 * it. Both the one-second countdown and a refresh reply tear everything down with CleanData and
 * request the list again. A purchase reply marks the statically selected item as sold.
 */
using KKNetworkProtocol;
using protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

public class KKTwelveStartShopWindow : KKUIWindow
{
	public GameObject m_closeBtn;

	public GameObject m_updateBtn;

	public UILabel m_freeRefreshLabel;

	public UIGrid m_itemPageNode;

	public UIGrid m_whitePointNode;

	public GameObject m_whiteBackground;

	public GameObject m_whitePage;

	[HideInInspector]
	public List<GameObject> m_startShopItemList = new List<GameObject>();

	/// <summary>
	/// Page objects, each named by its index string so Maker can match the centered page to its
	/// dot.
	/// </summary>
	private List<GameObject> m_pagesNodeList = new List<GameObject>();

	private List<GameObject> m_whiteList = new List<GameObject>();

	/// <summary>
	/// Refreshes left: the VIP privilege allowance minus the server's used count.
	/// </summary>
	private int m_remainRefreshNum;

	/// <summary>
	/// Refreshes already used; the next refresh is priced at this plus one.
	/// </summary>
	private int m_vipUseNum;

	/// <summary>
	/// Seconds until the server restocks; RemainTimeCount decrements it.
	/// </summary>
	private int m_remainRefreshTime;

	private int count;

	private void Start()
	{
		UIEventListener.Get(this.m_closeBtn).onClick = new UIEventListener.VoidDelegate(this.CloseListen);
		UIEventListener.Get(this.m_updateBtn).onClick = new UIEventListener.VoidDelegate(this.UpdateListen);
		// InitItemInfo only sends the request, and the layout is built later when the reply
		// arrives; Unity calls OnEnable before Start, so the listener is already registered.
		this.InitItemInfo();
		this.WhiteMaker();
	}

	private void OnEnable()
	{
		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, new Callback<KKProtocol.RspMsgCntx>(this.NetworkProc));
		Messenger.Broadcast<bool>(KKMacro.CST_SHOW_STAR_CLASTIC_CURRENCY, true);
	}

	private void OnDisable()
	{
		// Responses that arrive while the window is disabled are not handled.
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, new Callback<KKProtocol.RspMsgCntx>(this.NetworkProc));
		Messenger.Broadcast<bool>(KKMacro.CST_SHOW_STAR_CLASTIC_CURRENCY, false);
	}

	public static void Create()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("RiskerShop/TwelveStartShopWindow")) as GameObject;
		// If the manager refuses the window, the new instance is destroyed so no stray object is
		// left.
		if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_TWELVE_START_SHOP, gameObject))
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	private void CloseListen(GameObject go)
	{
		Messenger.Broadcast<int>(KKMacro.CST_ACTIVITYMGR_DATA, 105);
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_TWELVE_START_SHOP);
	}

	private void UpdateListen(GameObject go)
	{
		// With refreshes left, a confirmation priced for the next refresh leads to RefreshShop. At
		// zero with VIP level below 15, the player is offered a jump to the shop. At zero with a
		// higher VIP level, or a negative count, nothing happens.
		if (this.m_remainRefreshNum > 0)
		{
			int num = KKVipLocalDataMgr.GetInstance().VipExpendPrice(this.m_vipUseNum + 1, 7);
			string title = Localization.Get("WILD_SHOP");
			string message = string.Format(Localization.Get("REFRESH_EXPEND_STAR"), num);
			KKQueryWindow.ShowQueryWindow(title, message, Localization.Get("YES"), Localization.Get("NO"), new Callback(this.RefreshShop), null, false);
		}
		else if (this.m_remainRefreshNum == 0 && KKPlayer.sharedInstance().GetVipLv() < 15)
		{
			string title2 = Localization.Get("WILD_SHOP");
			string message2 = string.Format(Localization.Get("PLEASE_PAY_VIP"), KKPlayer.sharedInstance().GetVipLv() + 1);
			KKQueryWindow.ShowQueryWindow(title2, message2, Localization.Get("YES"), Localization.Get("NO"), new Callback(this.BuyVipJumpShop), null, false);
		}
	}

	private void RefreshShop()
	{
		RefreshZodiacShopCS refreshZodiacShopCS = new RefreshZodiacShopCS();
		HttpMgr.HttpCmdRequest<RefreshZodiacShopCS>(KKNetworkProtocol.ProtocolId.E_REFRESH_MSG_1272, refreshZodiacShopCS, true);
	}

	private void BuyVipJumpShop()
	{
		KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
		KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
	}

	private void InitItemInfo()
	{
		GetZodiacShopCS getZodiacShopCS = new GetZodiacShopCS();
		HttpMgr.HttpCmdRequest<GetZodiacShopCS>(KKNetworkProtocol.ProtocolId.E_GET_TWELVESTARTSHOP_1271, getZodiacShopCS, true);
	}

	private void InitShopItemInfo(ZodiacShopSC instance)
	{
		this.m_vipUseNum = instance.refreshTimes;
		// Example: an allowance of 5 with refreshTimes 2 gives 3 remaining.
		this.m_remainRefreshNum = KKVipLocalDataMgr.GetInstance().RefreshNum(KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv()), 7) - instance.refreshTimes;
		this.m_remainRefreshTime = instance.remainingRefreshTime;
		// Ticks immediately and then every second; a second call without CancelInvoke would add a
		// second timer.
		base.InvokeRepeating("RemainTimeCount", 0f, 1f);
		this.m_freeRefreshLabel.text = string.Format(Localization.Get("REFRESH_NUM"), this.m_remainRefreshNum);
		// Ceiling division by eight: 17 items give (17+7)/8 = 3 pages, 16 give 2 and 0 give none.
		this.count = (instance.itmes.Count + 7) / 8;
		for (int i = 0; i < this.count; i++)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("ArenaShop/Pages"));
			gameObject.transform.parent = this.m_itemPageNode.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			gameObject.name = i.ToString();
			gameObject.GetComponent<UIGrid>().cellWidth = 220f;
			gameObject.GetComponent<UIGrid>().cellHeight = 230f;
			this.m_itemPageNode.repositionNow = true;
			this.m_pagesNodeList.Add(gameObject);
		}
		if (this.count > 0)
		{
			for (int i = 0; i < this.count; i++)
			{
				// Page i holds items 8i to 8i+7, capped at the item count; with 17 items, page 2
				// holds only item 16.
				for (int j = 8 * i; j < 8 + 8 * i && j < instance.itmes.Count; j++)
				{
					GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("RiskerShop/TwelveStartItem"));
					KKTwelveStartShopItem component = gameObject2.GetComponent<KKTwelveStartShopItem>();
					gameObject2.transform.parent = this.m_pagesNodeList[i].transform;
					gameObject2.transform.localPosition = Vector3.zero;
					gameObject2.transform.localScale = Vector3.one;
					this.m_startShopItemList.Add(gameObject2);
					this.m_pagesNodeList[i].GetComponent<UIGrid>().repositionNow = true;
					gameObject2.GetComponent<UIButtonScale>().enabled = true;
					component.SetInfo(instance.itmes[j]);
				}
			}
		}
		for (int i = 0; i < this.count; i++)
		{
			GameObject gameObject3 = UnityEngine.Object.Instantiate<GameObject>(this.m_whitePage);
			gameObject3.transform.parent = this.m_whitePointNode.transform;
			gameObject3.transform.localPosition = Vector3.zero;
			gameObject3.transform.localScale = Vector3.one;
			this.m_whitePointNode.repositionNow = true;
			this.m_whiteList.Add(gameObject3);
			gameObject3.SetActive(true);
		}
		// The dot background is shown only when there are exactly two pages.
		if (this.count == 2)
		{
			this.m_whiteBackground.SetActive(true);
		}
		// The first dot starts highlighted because the first page starts centered.
		for (int i = 0; i < this.m_whiteList.Count; i++)
		{
			if (i == 0)
			{
				this.m_whiteList[i].GetComponentInChildren<UISprite>().spriteName = "risker_white_bg1";
			}
			else
			{
				this.m_whiteList[i].GetComponentInChildren<UISprite>().spriteName = "risker_white_bg2";
			}
		}
	}

	private void WhiteMaker()
	{
		this.m_itemPageNode.GetComponent<UICenterOnChild>().onCenter = new UICenterOnChild.OnCenterCallback(this.Maker);
	}

	/// <summary>
	/// Highlights the dot whose index matches the centered page's name and dims all the others.
	/// </summary>
	private void Maker(GameObject go)
	{
		for (int i = 0; i < this.m_whiteList.Count; i++)
		{
			if (go.name == i.ToString())
			{
				this.m_whiteList[i].GetComponentInChildren<UISprite>().spriteName = "risker_white_bg1";
			}
			else
			{
				this.m_whiteList[i].GetComponentInChildren<UISprite>().spriteName = "risker_white_bg2";
			}
		}
	}

	private void RemainTimeCount()
	{
		// If the time is already zero the timer keeps running but does nothing.
		if (this.m_remainRefreshTime > 0)
		{
			this.m_remainRefreshTime--;
			// On reaching zero, the pages are cleared, the timer is stopped and the list is
			// requested again; the reply then starts a fresh timer.
			if (this.m_remainRefreshTime == 0)
			{
				this.CleanData();
				this.count = 0;
				base.CancelInvoke("RemainTimeCount");
				this.m_remainRefreshTime = 0;
				this.InitItemInfo();
			}
		}
	}

	private void CleanData()
	{
		for (int i = 0; i < this.m_whiteList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.m_whiteList[i]);
		}
		this.m_whiteList.Clear();
		for (int i = 0; i < this.m_startShopItemList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.m_startShopItemList[i]);
		}
		this.m_startShopItemList.Clear();
		for (int i = 0; i < this.m_pagesNodeList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.m_pagesNodeList[i]);
		}
		this.m_pagesNodeList.Clear();
		// Resets the scroll panel's position and clip offset so the rebuilt pages start at the
		// first page.
		this.m_itemPageNode.transform.parent.localPosition = new Vector3(-25f, -43f, 0f);
		this.m_itemPageNode.transform.parent.GetComponent<UIPanel>().clipOffset = Vector2.zero;
	}

	private void BuyItemListen()
	{
		// Relies on the static selected item set by the item view; it is shown as sold with an
		// amount of zero.
		KKTwelveStartShopItem.m_selectItem.m_sellNull.SetActive(true);
		KKTwelveStartShopItem.m_selectItem.m_itemAmountLabel.text = 0 + string.Empty;
		KKTwelveStartShopItem.m_selectItem.isBuyItem = true;
		KKTwelveStartShopItem.m_selectItem.m_itemSlot.UpdateSlotItemAmount(0);
	}

	private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
	{
		switch (msgCntx.msgType)
		{
		case KKNetworkProtocol.ProtocolId.E_GET_TWELVESTARTSHOP_1271:
		{
			if (msgCntx.code != 0)
			{
				ErrSC errorMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg.msg);
				return;
			}
			ZodiacShopSC instance = new ZodiacShopSC();
			KKProtocol.PBDeserialize<ZodiacShopSC>(instance, msgCntx.cmd);
			this.InitShopItemInfo(instance);
			return;
		}
		case KKNetworkProtocol.ProtocolId.E_BUY_STARTITEM_MSG_1273:
		{
			if (msgCntx.code != 0)
			{
				ErrSC errorMsg2 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg2.msg);
				return;
			}
			ZodiacShopBuyItemSC instance2 = new ZodiacShopBuyItemSC();
			KKProtocol.PBDeserialize<ZodiacShopBuyItemSC>(instance2, msgCntx.cmd);
			// The deserialized purchase reply is not read; only the selected item is updated.
			this.BuyItemListen();
			return;
		}
		case KKNetworkProtocol.ProtocolId.E_REFRESH_MSG_1272:
		{
			if (msgCntx.code != 0)
			{
				ErrSC errorMsg3 = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg3.msg);
				return;
			}
			RefreshZodiacShopSC instance3 = new RefreshZodiacShopSC();
			KKProtocol.PBDeserialize<RefreshZodiacShopSC>(instance3, msgCntx.cmd);
			this.CleanData();
			this.count = 0;
			// The timer is cancelled before the next list reply starts a new one, so that only one
			// countdown runs.
			base.CancelInvoke("RemainTimeCount");
			this.InitItemInfo();
			return;
		}
		default:
			return;
		}
	}
}
