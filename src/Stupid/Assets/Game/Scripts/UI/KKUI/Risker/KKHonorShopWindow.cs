/*
 * Runs the arena honor shop window with the same flow as the real-PvP panel, but with its own
 * server messages and KKHonorShopItem entries. Start requests the list, and NetworkProc,
 * subscribed while enabled, builds pages of eight entries with indicator dots from the reply. A
 * countdown requests the list again once the server's refresh time has passed. The static Create
 * instantiates the window prefab and registers it with KKUIWindowMgr. A list reply is built on top
 * of whatever is shown, so the countdown clears before requesting; a refresh reply clears the
 * pages without requesting a new list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KKNetworkProtocol;

public class KKHonorShopWindow : KKUIWindow
{
	public GameObject m_closeBtn;
	/// <summary>
	/// Set in Start and cleared in OnDestroy; GetInstance returns null until Start has run.
	/// </summary>
	public static KKHonorShopWindow m_self;

    public GameObject m_refreshTimes;
    public GameObject m_remainRefreshTime;

    public UILabel m_refreshTimesLabel;
    public UILabel m_remainRefreshTimeLabel;

    public UIGrid m_itemNode;

    public GameObject m_refreshBtn;

    /// <summary>
    /// ConfirmBuyListen sends only m_buyItemId; this class never assigns it, so it must be set from
    /// outside before the buy dialog is confirmed.
    /// </summary>
    [HideInInspector]
    public int m_buyItemId;
    [HideInInspector]
    public int m_buyItemHonorNum;
    [HideInInspector]
    public int m_buyItemLevel;

    public GameObject m_whiteBackground;
    public UIGrid m_whitePointNode;
    public GameObject m_whitePage;


    private int m_remainNum;
    private int m_vipUseNum;
    private int m_remainTime;
    private int count;
    private float m_lastTime;
    private float m_leftTime;
    

    [HideInInspector]
    public List<GameObject> m_honorItemList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> m_pagesNodeList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> m_whiteList = new List<GameObject>();

	public static KKHonorShopWindow GetInstance()
	{
		return m_self;
	}

	void Start ()
	{
		m_self = this;

		UIEventListener.Get(m_closeBtn).onClick = CloseBtnListen;
		UIEventListener.Get(m_refreshBtn).onClick = RefreshListen;

        InitItemInfo();
        WhiteMaker();

        // 只显示竞技场荣誉
        Messenger.Broadcast<bool>(KKMacro.CST_SHOW_PVP_CURRENCY, true);
	}

	void OnDestroy()
	{
		m_self = null;
	}

    private void OnEnable()
    {
        if (m_leftTime > 0)
        {
            // Deactivation stops coroutines, so the countdown resumes here from the unchanged
            // m_lastTime stamp.
            StartCoroutine("StartRefreshCountDown");

            // Recomputed against the current VIP level, with 8 as the second argument.
            m_remainNum = KKVipLocalDataMgr.GetInstance().RefreshNum(KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv()), 8) - m_vipUseNum;
            m_refreshTimesLabel.text = string.Format(Localization.Get("REFRESH_NUM"), m_remainNum);
        }

        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);

        // Paired with the false broadcast in OnDisable, so the currency display follows the
        // window's visibility.
        Messenger.Broadcast<bool>(KKMacro.CST_SHOW_PVP_CURRENCY, true);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);

        Messenger.Broadcast<bool>(KKMacro.CST_SHOW_PVP_CURRENCY, false);
    }

	void CloseBtnListen(GameObject go)
	{
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_HONORSHOP);
		KKUISystem.Instance.m_KKArenaMgr.CloseHonorShop();
	}

	/// <summary>
	/// If the window manager refuses the window, the new object is destroyed so no unregistered
	/// copy stays in the scene.
	/// </summary>
	public static void Create()
	{
		GameObject uiHonorWindow = (GameObject)Instantiate(Resources.Load("ArenaShop/ArenaShopWindow"));

		if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_HONORSHOP, uiHonorWindow))
		{
			Destroy(uiHonorWindow);
			return;
		}
    }

    private void InitItemInfo()
    {
		protocol.GetArenaShopCS sendMsg = new protocol.GetArenaShopCS();

		// The reply is handled in NetworkProc as E_GET_HONOR_SHOP_MSG_1608.
		HttpMgr.HttpCmdRequest(ProtocolId.E_GET_HONOR_SHOP_MSG_1608, sendMsg, true);
    }

    private void ReceiveItem(protocol.ArenaShopSC instance)
    {
        m_lastTime = Time.realtimeSinceStartup;

        // Refreshes left: the VIP cap minus the server's used count, which is kept for the next
        // price lookup.
        m_remainNum = KKVipLocalDataMgr.GetInstance().RefreshNum(KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv()), 8) - instance.refreshTimes;
        m_vipUseNum = instance.refreshTimes;

        m_remainTime = instance.remainingRefreshTime;

        m_refreshTimesLabel.text = string.Format(Localization.Get("REFRESH_NUM"), m_remainNum);

        // Eight entries per page, rounded up: 9 items give 2 pages.
        count = (instance.itmes.Count + 7) / 8;

        // 创建页数节点
        for (int i = 0; i < count; ++i)
        {
            GameObject pagePrefab = (GameObject)Instantiate(Resources.Load("ArenaShop/Pages"));
            pagePrefab.transform.parent = m_itemNode.transform;
            pagePrefab.transform.localPosition = Vector3.zero;
            pagePrefab.transform.localScale = Vector3.one;

            // The index name lets Maker pair the centered page with its dot.
            pagePrefab.name = i.ToString();
            m_itemNode.repositionNow = true;
            pagePrefab.GetComponent<UIGrid>().cellWidth = 220;
            pagePrefab.GetComponent<UIGrid>().cellHeight = 230;

            m_pagesNodeList.Add(pagePrefab);
        }

        if (count > 0)
        {
            for (int j = 0; j < count; ++j)
            {
                // Page j holds items 8j to 8j+7, stopped by the list length: 9 items leave page 1
                // with item 8 only.
                for (int i = 8 * j; i < 8 + (8 * j) && i < instance.itmes.Count; ++i)
                {
                    GameObject itemPrefab = (GameObject)Instantiate(Resources.Load("ArenaShop/HonorItem"));
                    KKHonorShopItem honorShopItem = itemPrefab.GetComponent<KKHonorShopItem>();

                    itemPrefab.transform.parent = m_pagesNodeList[j].transform;
                    itemPrefab.transform.localPosition = Vector3.zero;
                    itemPrefab.transform.localScale = Vector3.one;

                    m_honorItemList.Add(itemPrefab);
                    m_pagesNodeList[j].GetComponent<UIGrid>().repositionNow = true;

                    itemPrefab.GetComponent<UIButtonScale>().enabled = true;

                    honorShopItem.SetInfo(instance.itmes[i]);
                }
            }
        }

        // 创建白色节点
        if (count > 1)
        {
			// Dots exist only for two or more pages.
			for (int i = 0; i < count; ++i)	
			{
				GameObject whitePrefab = (GameObject)Instantiate(m_whitePage);
				whitePrefab.transform.parent = m_whitePointNode.transform;
				whitePrefab.transform.localPosition = Vector3.zero;
				whitePrefab.transform.localScale = Vector3.one;
				
				m_whitePointNode.repositionNow = true;
				
				m_whiteList.Add(whitePrefab);
				
				whitePrefab.SetActive(true);
			}
		
			// Page 0 is shown first, so its dot starts highlighted.
			for (int i = 0; i < m_whiteList.Count; ++i)
			{
				if (i == 0)
				{
					m_whiteList[i].GetComponentInChildren<UISprite>().spriteName = "risker_white_bg1";
				}
				else
				{
					m_whiteList[i].GetComponentInChildren<UISprite>().spriteName = "risker_white_bg2";
				}
			}
		}

        StartCoroutine("StartRefreshCountDown");
    }

    private void WhiteMaker()
    {
        // Maker is called with each page the scroll view centers on.
        m_itemNode.GetComponent<UICenterOnChild>().onCenter = Maker;
    }

    void Maker(GameObject go)
    {
        // The dot at the index equal to the page's name is highlighted and all others dimmed.
        for (int i = 0; i < m_whiteList.Count; ++i)
        {
            if (go.name == i.ToString())
            {
                m_whiteList[i].GetComponentInChildren<UISprite>().spriteName = "risker_white_bg1";
            }
            else
            {
                m_whiteList[i].GetComponentInChildren<UISprite>().spriteName = "risker_white_bg2";
            }
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame; the lists are emptied right away so the next
    /// build starts from zero.
    /// </summary>
    private void CleanData()
    {
        for (int i = 0; i < m_honorItemList.Count; ++i)
        {
            Destroy(m_honorItemList[i]);
        }
        m_honorItemList.Clear();

        for (int i = 0; i < m_whiteList.Count; ++i)
        {
            Destroy(m_whiteList[i]);
        }
        m_whiteList.Clear();

        for (int i = 0; i < m_pagesNodeList.Count; ++i)
        {
            Destroy(m_pagesNodeList[i]);
        }
        m_pagesNodeList.Clear();

        // Return the scroll view to its first-page position and clip offset.
        m_itemNode.transform.parent.localPosition = new Vector3(-25, -43, 0);
        m_itemNode.transform.parent.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
    }

    private void RefreshListen(GameObject go)
    {
        // With refreshes left, the cost of the next one (used + 1) is confirmed first. At zero
        // with VIP under 15, the player is sent toward a VIP upgrade; other cases do nothing.
        if (m_remainNum > 0)
        {
            int expendHonor = KKVipLocalDataMgr.GetInstance().VipExpendPrice(m_vipUseNum + 1, 8);
            KKQueryWindow.ShowQueryWindow(Localization.Get("HONOR_SHOP"), string.Format(Localization.Get("REFRESH_EXPEND_HONOR"), expendHonor), Localization.Get("YES"), Localization.Get("NO"), RefreshShop);
            
        }
        else if (m_remainNum == 0 && KKPlayer.sharedInstance().GetVipLv() < 15)
        {
            KKQueryWindow.ShowQueryWindow(Localization.Get("HONOR_SHOP"), string.Format(Localization.Get("PLEASE_PAY_VIP"), KKPlayer.sharedInstance().GetVipLv() + 1), Localization.Get("YES"), Localization.Get("NO"), BuyVipJumpShop);
        }
    }

    private void RefreshShop()
    {
		protocol.RefreshArenaShopCS sendMsg = new protocol.RefreshArenaShopCS();

		// The reply is handled as E_REFRESH_SHOP_MSG_1609.
		HttpMgr.HttpCmdRequest(ProtocolId.E_REFRESH_SHOP_MSG_1609, sendMsg, true);
    }

    private void BuyVipJumpShop()
    {
		KKUISystem.Instance.m_isTopDiamond = true;
		// 打开KKShopPanel
		KKUISystem.Instance.ShowUI("KKShop");
    }

    public void ConfirmBuyListen()
    {
		protocol.ArenaShopBuyItemCS sendMsg = new protocol.ArenaShopBuyItemCS();

		sendMsg.itemId = m_buyItemId;

		HttpMgr.HttpCmdRequest(ProtocolId.E_BUY_ITEM_MSG_1610, sendMsg, true);
    }

    /// <summary>
    /// Checks every frame. Example: with m_remainTime 600 and the list received at 50 s, m_leftTime
    /// is 300 at 350 s. From 650 s on, the pages are cleared, the list is requested again and the
    /// coroutine stops.
    /// </summary>
    IEnumerator StartRefreshCountDown()
    {
        float elapsedTime = 0;
        m_leftTime = 0;
        while (true)
        {
            elapsedTime = Time.realtimeSinceStartup - m_lastTime;
            if (elapsedTime < m_remainTime)
            {
                m_leftTime = m_remainTime - elapsedTime;
            }
            else
            {
                m_lastTime = Time.realtimeSinceStartup;
                // Clearing here is needed because the 1608 handler builds without clearing.
                CleanData();
                InitItemInfo();
                StopCoroutine("StartRefreshCountDown");
            }
            yield return null;
        }
    }

    string TimeLabel(float remainTime)
    {
        // Splits seconds into h:mm:ss; for example, 59 gives 0:00:59.
        return string.Format("{0:D1}:{1:D2}:{2:D2}", (int)(remainTime / 3600), 
                                                    (int)((remainTime / 60) % 60), 
                                                    (int)(remainTime % 60));
    }

    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        // Only the three honor-shop message types are handled; other responses on the channel fall
        // to default.
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_GET_HONOR_SHOP_MSG_1608:
                {
                    if (msgCntx.code == 0)
                    {
						protocol.ArenaShopSC arenaShopSC = new protocol.ArenaShopSC();

						KKProtocol.PBDeserialize(arenaShopSC, msgCntx.cmd);

                        // No CleanData before building. At Start there is nothing to clear, and
                        // the countdown clears before it requests.
                        ReceiveItem(arenaShopSC);
					}
                    else
                    {
						// A failed reply shows the server's message and leaves the shown pages
						// untouched.
						protocol.ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);

						KKPopupWindow.ShowPopupWindow(errMsg.msg);
                    }
				}
				break;
            case ProtocolId.E_REFRESH_SHOP_MSG_1609:
				{
					if (msgCntx.code == 0)
					{
						protocol.RefreshArenaShopSC refreshSC = new protocol.RefreshArenaShopSC();

                        KKProtocol.PBDeserialize(refreshSC, msgCntx.cmd);

                        // On success the pages are cleared; this handler sends no new list
                        // request.
                        CleanData();
					}
					else
					{
						protocol.ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);

						KKPopupWindow.ShowPopupWindow(errMsg.msg);
                    }
				}
				break;
            case ProtocolId.E_BUY_ITEM_MSG_1610:
				{
					if (msgCntx.code == 0)
					{
						protocol.ArenaShopBuyItemSC buyItemSC = new protocol.ArenaShopBuyItemSC();

                        KKProtocol.PBDeserialize(buyItemSC, msgCntx.cmd);

                        // The entry recorded as selected is shown as sold out: overlay on, further
                        // buys blocked, and the amount set to zero on the label and slot.
                        KKHonorShopItem.m_selectItem.m_sellNull.SetActive(true);
                        KKHonorShopItem.m_selectItem.isBuyItem = true;
                        KKHonorShopItem.m_selectItem.m_itemAmountLabel.text = 0 + string.Empty + "";
                        KKHonorShopItem.m_selectItem.m_itemSlot.UpdateSlotItemAmount(0);
					}
					else
					{
						protocol.ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);

						KKPopupWindow.ShowPopupWindow(errMsg.msg);
                    }
				}
				break;
            default:
                break;
        }
    }
}
