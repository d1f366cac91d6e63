/*
 * Shows a paged VIP shop window: it asks the server for the shop list, builds one page per eight
 * items with a row of page-indicator dots, counts down to the next automatic refresh, and sends
 * refresh and buy requests. Server replies reach NetworkProc only while the window is enabled,
 * because the listener is added in OnEnable and removed in OnDisable. NetworkProc routes each
 * reply by protocol id to SetShopInfo, CleanData or a sold-out update of an item. m_vipUseNum and
 * m_remainNum are shared by the reply handler, the refresh button and OnEnable. The shown refresh
 * count is always the VIP privilege limit minus the refreshes already used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public class KKVipShopWindow : KKUIWindow
{
	public GameObject m_closeBtn;
	public GameObject m_updateBtn;
	public UIGrid m_itemNode;
	public GameObject m_whiteBackground;
	public GameObject m_whitePage;
	public UIGrid m_whitePointNode;
	public UILabel m_refreshTimesLabel;
	public UILabel m_vipTimeUpdateLabel;

	private List<GameObject> m_pagesNodeList = new List<GameObject>();
	private List<GameObject> m_vipItemList = new List<GameObject>();
	private List<GameObject> m_whiteList = new List<GameObject>();

	/// <summary>
	/// Number of item pages built by SetShopInfo, eight items per page.
	/// </summary>
	int count; 
	private int m_vipUseNum;
	private int m_remainNum;
	/// <summary>
	/// Real time when the current countdown started; RefreshRemainTime measures elapsed time from
	/// here.
	/// </summary>
	private float m_lastTime;
	/// <summary>
	/// Seconds left on the countdown; OnEnable checks it to decide whether to restart the
	/// countdown.
	/// </summary>
	private float leftTime;
	/// <summary>
	/// Seconds until the next refresh, as sent by the server.
	/// </summary>
	private int m_remainTime;
	/// <summary>
	/// Item id that ConfirmBuyListen sends in the buy request.
	/// </summary>
	public int m_buyItemId;


	/// <summary>
	/// Set in Start and cleared in OnDestroy, so GetInstance returns null before Start runs or
	/// after the window is destroyed.
	/// </summary>
	private static KKVipShopWindow m_self;
	
	public static KKVipShopWindow GetInstance()
	{
		return m_self;
	}

	void Start()
	{
		m_self = this;
		
		UIEventListener.Get(m_closeBtn).onClick = CloseListen;
		UIEventListener.Get(m_updateBtn).onClick = UpdateListen;

		// Requests the shop data; the page building happens later, when the reply reaches
		// NetworkProc.
		GetVipShopMsg();
		WhiteMaker();

	}

	void OnEnable()
	{	
		// Unity stops coroutines when the object is disabled, so a countdown with time left is
		// restarted here. m_lastTime is not reset, so time spent hidden still counts as elapsed.
		if (leftTime > 0)
		{
			StartCoroutine("RefreshRemainTime");
			m_remainNum = KKVipLocalDataMgr.GetInstance().RefreshNum(KKVipLocalDataMgr.GetInstance().VipPrivilegeId( KKPlayer.sharedInstance().GetVipLv() ), (int)KKVipLocalDataMgr.VipTypePermission.E_VIPSHOP) - m_vipUseNum;
			m_refreshTimesLabel.text = string.Format( Localization.Get("REFRESH_NUM"), m_remainNum );
		}

		Messenger.AddListener<KKProtocol.RspMsgCntx>( KKMacro.CST_NETWORK_CMD, NetworkProc );
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>( KKMacro.CST_NETWORK_CMD, NetworkProc );
	}

	void OnDestroy()
	{
		m_self = null;
	}

	void CloseListen (GameObject go)
	{
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_VIPSHOP);
	}

	public void ConfirmBuyListen()
	{
		VipShopBuyCS vipShopBuyCS = new VipShopBuyCS();
		vipShopBuyCS.id = m_buyItemId;
		HttpMgr.HttpCmdRequest<VipShopBuyCS>( ProtocolId.E_BUY_VIP_ITEM_1232, vipShopBuyCS, true);
	}

	void UpdateListen (GameObject go)
	{
		// With refreshes left, the price asked is for the next refresh, numbered m_vipUseNum + 1.
		if (m_remainNum != 0)
		{
			int expendCrystals = KKVipLocalDataMgr.GetInstance().VipExpendPrice(m_vipUseNum + 1, (int)KKVipLocalDataMgr.VipTypePermission.E_VIPSHOP);

			KKQueryWindow.ShowQueryWindow( Localization.Get("VIP_SHOP"), 
		                              string.Format( Localization.Get("REFRESH_EXPEND_CRYSTAL"), expendCrystals ),
		                              Localization.Get("YES"), Localization.Get("NO"),
		                              ExpendCrystalRefresh, null ,false);
		}
		else if( m_remainNum == 0 && KKPlayer.sharedInstance().GetVipLv() < 15)
		{
			KKQueryWindow.ShowQueryWindow( Localization.Get("VIP_SHOP"), 
		                              string.Format( Localization.Get("PLEASE_PAY_VIP"), KKPlayer.sharedInstance().GetVipLv() + 1 ),
		                              Localization.Get("YES"), Localization.Get("NO"),
		                              BuyVipJumpShop, null ,false);
		}else if( m_remainNum == 0 && KKPlayer.sharedInstance().GetVipLv() > 14 )
		{
			KKPopupWindow.ShowPopupWindow( Localization.Get("RISKER_UPGRADE_NOT_ENOUGH") );
		}
	}

	void BuyVipJumpShop()
	{
		KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
		KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
	}

	public static void Create()
	{
		GameObject xWindow = Instantiate( Resources.Load("RiskerShop/VipShopPanel") ) as GameObject;
		xWindow.transform.localPosition = new Vector3 (0, -45, 0);

		// If the window manager refuses the window, the new instance is destroyed so no orphan
		// object is left.
		if( !KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_VIPSHOP, xWindow) )
		{
			Destroy(xWindow);
		}
	}

	void GetVipShopMsg()
	{
		protocol.VipShopCS vipShopCS = new VipShopCS();
		HttpMgr.HttpCmdRequest<VipShopCS>( ProtocolId.E_VIP_SHOP_MSG_1231, vipShopCS, true);
	}

	void SetShopInfo( VipShopSC instance )
	{
		// Example: a privilege limit of 5 and 2 refreshes used by the server give 3 remaining.
		m_remainNum = KKVipLocalDataMgr.GetInstance().RefreshNum(KKVipLocalDataMgr.GetInstance().VipPrivilegeId( KKPlayer.sharedInstance().GetVipLv() ), (int)KKVipLocalDataMgr.VipTypePermission.E_VIPSHOP) - instance.refreshTimes;
		m_vipUseNum = instance.refreshTimes;
		m_remainTime = instance.remainingTime;
		m_refreshTimesLabel.text = string.Format( Localization.Get("REFRESH_NUM"), m_remainNum );

		if ( m_remainTime > 0 )
		{
			m_lastTime = Time.realtimeSinceStartup;
			StartCoroutine("RefreshRemainTime");
		}
		else
		{
			// With no time remaining, a refresh is requested at once instead of starting a
			// countdown.
			ExpendCrystalRefresh();		
		}

		// Ceiling division by eight, so 17 items give (17+7)/8 = 3 pages and 0 items give 0 pages.
		count = (instance.itmes.Count + 7) / 8;

		for( int i = 0; i < count; i++)
		{
			GameObject fuck = (GameObject)Instantiate( Resources.Load("ArenaShop/Pages") );
			fuck.transform.parent = m_itemNode.transform;
			fuck.transform.localPosition = Vector3.zero;
			fuck.transform.localScale = Vector3.one;
			// Each page is named by its index so that Maker can match the centered page to its
			// dot.
			fuck.name = i.ToString();
			fuck.GetComponent<UIGrid>().cellWidth = 220;
			fuck.GetComponent<UIGrid>().cellHeight = 230;
			m_itemNode.repositionNow = true;
			m_pagesNodeList.Add(fuck);
		}

		if( count > 0 )
		{
			for( int i = 0; i < count; i++)
			{
				// Page i holds items 8i to 8i+7, capped by the item count; with 17 items, page 2
				// holds only item 16.
				for( int j = 8 * i; j < 8 + 8 * i && j < instance.itmes.Count; j++ )
				{
					GameObject xItem = (GameObject)Instantiate( Resources.Load("RiskerShop/VipShopItem") );
					KKVipShopItem VipShopItem = xItem.GetComponent<KKVipShopItem>();
					xItem.transform.parent = m_pagesNodeList[i].transform;
					xItem.transform.localPosition = Vector3.zero;
					xItem.transform.localScale = Vector3.one;
					m_vipItemList.Add(xItem);
					m_pagesNodeList[i].GetComponent<UIGrid>().repositionNow = true;

					xItem.GetComponent<UIButtonScale>().enabled = true;

					VipShopItem.SetInfo(instance.itmes[j]);
				}

			}
		}

		// Dots are built only when there is more than one page, and the first one starts
		// highlighted.
		if( count > 1)
		{
			GameObject whitePage;

			for(int i = 0; i < count; i++)
			{
				whitePage = (GameObject)Instantiate( m_whitePage );
				whitePage.transform.parent = m_whitePointNode.transform;
				whitePage.transform.localPosition = Vector3.zero;
				whitePage.transform.localScale = Vector3.one;
				m_whitePointNode.repositionNow = true;

				m_whiteList.Add(whitePage);
				whitePage.SetActive(true);
			}

			for( int i = 0; i < m_whiteList.Count; i++)
			{
				if( i == 0)
				{
					m_whiteList[i].GetComponentInChildren<UISprite>().spriteName = "risker_white_bg1";
				}
				else
				{
					m_whiteList[i].GetComponentInChildren<UISprite>().spriteName = "risker_white_bg2";
				}
			}
		}
	}

	private void WhiteMaker()
	{
		// UICenterOnChild calls Maker with the page that has just been centered.
		m_itemNode.GetComponent<UICenterOnChild>().onCenter = Maker;
	}

	private void Maker(GameObject go)
	{
		for( int i = 0; i < m_whiteList.Count; i++)
		{
			// Compares the page name, set to its index in SetShopInfo, with the dot's index.
			if(go.name == i.ToString())
			{
				m_whiteList[i].GetComponentInChildren<UISprite>().spriteName = "risker_white_bg1";
			}
			else
			{
				m_whiteList[i].GetComponentInChildren<UISprite>().spriteName = "risker_white_bg2";
			}
		}
	}

	IEnumerator RefreshRemainTime()
	{
		float elapsedTime = 0;
		leftTime = 0;
		while(true) 
		{	
			yield return null;

			// realtimeSinceStartup ignores Time.timeScale, so the countdown runs in real seconds.
			elapsedTime = Time.realtimeSinceStartup - m_lastTime;
			
			if (elapsedTime < m_remainTime )
			{
				leftTime = m_remainTime - elapsedTime;
				m_vipTimeUpdateLabel.text = TimeLabel(leftTime);
			}
			else
			{
				// When time runs out, the shop asks the server for a refresh.
				m_lastTime = Time.realtimeSinceStartup;

				ExpendCrystalRefresh();

				StopCoroutine("RefreshRemainTime");
			}
		}
	}

	private string TimeLabel(float Time)
	{
		// Example: 3725 seconds give hour 1, minute 62 % 60 = 2 and second 5, shown as "01:02:05".
		int hour = (int)( Time / 3600.0f);
		int minute = (int)(Time / 60.0f) % 60;
		int second = (int)(Time % 60.0f);

		return (string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second));
	}

	void ExpendCrystalRefresh()
	{
		VipShopRefreshCS vipShopRefreshCS = new VipShopRefreshCS();
		HttpMgr.HttpCmdRequest<VipShopRefreshCS>( ProtocolId.E_UPDATE_VIP_SHOP_1233, vipShopRefreshCS, true);
	}

	void CleanData()
	{
		// Items are destroyed before their pages, and all three lists are cleared so they can be
		// filled again.
		for( int i = 0; i < m_vipItemList.Count; i++)
		{
			Destroy(m_vipItemList[i]);
		}
		m_vipItemList.Clear();
		
		for( int i = 0; i < m_whiteList.Count; i++)
		{
			Destroy(m_whiteList[i]);
		}
		m_whiteList.Clear();
		
		for( int i = 0; i < m_pagesNodeList.Count; i++)
		{
			Destroy(m_pagesNodeList[i]);
		}
		m_pagesNodeList.Clear();

		// Moves the scroll panel and its clip offset back to their start values, so the view is
		// back on the first page.
		m_itemNode.transform.parent.localPosition = new Vector3(-31, -43, 0);
		m_itemNode.transform.parent.GetComponent<UIPanel>().clipOffset = Vector2.zero;
	}

	void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
	{
		switch(msgCntx.msgType)
		{
		case ProtocolId.E_VIP_SHOP_MSG_1231:
			if(msgCntx.code != 0)
			{
				ErrSC errorMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow( errorMsg.msg );
			}
			else
			{
				VipShopSC vipShopMsgSC = new VipShopSC();
				KKProtocol.PBDeserialize<VipShopSC>(vipShopMsgSC, msgCntx.cmd);
				SetShopInfo(vipShopMsgSC);

			}
			break;

		case ProtocolId.E_UPDATE_VIP_SHOP_1233:
			if(msgCntx.code != 0 )
			{
				ErrSC errorMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);

				KKPopupWindow.ShowPopupWindow( errorMsg.msg );
			}
			else
			{
				VipShopRefreshSC vipShopFreshSC = new VipShopRefreshSC();

				KKProtocol.PBDeserialize<VipShopRefreshSC>(vipShopFreshSC, msgCntx.cmd);

				// A successful refresh reply only clears the built pages, items and dots here.
				CleanData();
			}
			break;
		case ProtocolId.E_BUY_VIP_ITEM_1232:
			if(msgCntx.code != 0 )
			{
				ErrSC errorMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
				
				KKPopupWindow.ShowPopupWindow( errorMsg.msg );
			}
			else
			{
				VipShopBuySC vipShopBuy = new VipShopBuySC();
				
				KKProtocol.PBDeserialize<VipShopBuySC>(vipShopBuy, msgCntx.cmd);

				// Marks the item held in KKVipShopItem.m_self as sold out and sets its shown
				// amount to zero.
				KKVipShopItem.m_self.m_sellNull.SetActive(true);
				KKVipShopItem.m_self.m_isSellNull = true;
				KKVipShopItem.m_self.m_itemAmountLabel.text = "0" + string.Empty;
				KKVipShopItem.m_self.m_riskerItemSlot.UpdateSlotItemAmount(0);
			}
			break;
		}
	}
}
