/*
 * Shows a shop window that asks the server for its item list and lays the items out in pages of
 * eight, with a row of page dots when there is more than one page. Start checks whether the
 * current area is the champion place. That choice sets the request and response pair used and the
 * window title, and only the other shop gets a countdown that closes the window. Server replies
 * arrive through NetworkProc, which is registered while the window is enabled. A list reply builds
 * the pages. A successful purchase destroys the built pages, items and dots and marks the selected
 * item as bought. The item grid's centering callback switches the highlighted dot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protocol;
using KKNetworkProtocol;

/**
 * @brief 神秘商店
 * @see
 */
public class KKMysticalShopPanel : KKUIWindow
{
    public UILabel LbTitle;
    public GameObject m_closeBtn;
    public UIGrid m_itemNode;
    public UILabel m_remainCloseTimeLabel;
    public GameObject m_whitePage;
    public UIGrid m_whitePointNode;
    public GameObject m_whiteBackground;

    /// <summary>
    /// Whole seconds the ordinary shop stays open from the moment it opened; the coroutine compares
    /// it with time elapsed since m_lastTime.
    /// </summary>
    private int m_remainCloseTime;
    public List<GameObject> m_pagesNodeList = new List<GameObject>();
    public List<GameObject> m_shopItemList = new List<GameObject>();
    public List<GameObject> m_whiteList = new List<GameObject>();
    /// <summary>
    /// Seconds remaining at the last countdown tick; stays 0 in the champion shop, so OnEnable
    /// never starts the countdown there.
    /// </summary>
    private float leftTime;
    private float m_lastTime;

    LocalDataProto.KKLocalPMAreaInfo areaInfo;


    private bool isChampionBlack;//判断是否永恒

    void Start()
    {
        UIEventListener.Get(m_closeBtn).onClick = CloseListen;
        areaInfo = KKSceneDataMgr.SharedInstance().GetCurrentAreaInfo();
        // The champion shop has no countdown: the label shows a fixed tip instead of a time.
        if (null != areaInfo && areaInfo.m_areaType == (int)KKGlobal.PlaceType.CHAMPION_PlACE)
        {
            m_remainCloseTimeLabel.text = Localization.Get("CHAMPION_MYSTICAL_TIP");
            LbTitle.text = Localization.Get("CHAMPION_MYSTICAL_TITLE");
            isChampionBlack = true;
            
        }
        else
        {
            // The fraction is truncated, and m_lastTime anchors the countdown on
            // realtimeSinceStartup, so it is unaffected by time scale.
            m_remainCloseTime = (int)KKCityMainUICtrl.GetInstance().ShopLeftTime;
            m_lastTime = Time.realtimeSinceStartup;
            isChampionBlack = false;
            StartCoroutine("CloseRemainTime");
        }
        // Must run after isChampionBlack is set, because InitShopItems picks the protocol from it.
        InitShopItems();
        WhiteMaker();

    }

    void OnEnable()
    {
        // On first activation leftTime is still 0 and Start starts the coroutine instead. Later
        // re-enables resume it with the same m_lastTime anchor, so time spent disabled still
        // counts down.
        if (leftTime > 0)
        {
            StartCoroutine("CloseRemainTime");
        }
        // Paired with the removal in OnDisable, so replies that arrive while the window is hidden
        // are not handled.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    public static new void Create()
    {
        GameObject go = Instantiate(Resources.Load("RiskerShop/MysticalShopPanel")) as GameObject;
        go.transform.localPosition = new Vector3(0, -45, 0);
        // If the window manager refuses the window and returns false, the freshly made instance is
        // destroyed.
        if (false == KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_MYSTICALSHOP, go))
        {
            Destroy(go);
        }
    }

    void InitShopItems()
    {
        if (isChampionBlack)
        {
            GetChampionShopCS shopReq = new GetChampionShopCS();
            HttpMgr.HttpCmdRequest<GetChampionShopCS>(ProtocolId.E_CHAMPION_BLACK_GET_INFO_1225, shopReq);
        }
        else
        {
            GetBlackShopCS shopReq = new GetBlackShopCS();
            HttpMgr.HttpCmdRequest<GetBlackShopCS>(ProtocolId.E_MYSTICAL_SHOP_ITEMS_MSG_1222, shopReq);
        }


    }

    void CloseListen(GameObject go)
    {
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_MYSTICALSHOP);
    }

    /// <summary>
    /// Each frame computes remaining = m_remainCloseTime minus elapsed. For example, with 3700 and
    /// 100 seconds elapsed, leftTime is 3600. When elapsed reaches the total, it zeroes the shop
    /// data's remaining time, hides the city shop button and closes the window.
    /// </summary>
    IEnumerator CloseRemainTime()
    {
        // Sets the title for the ordinary shop; the champion title is set in Start instead.
        LbTitle.text = Localization.Get("MYSTICAL_SHOP");
        float elapsedTime = 0.0f;
        leftTime = 0;
        while (true)
        {
            yield return null;
            elapsedTime = Time.realtimeSinceStartup - m_lastTime;
            if (elapsedTime < m_remainCloseTime)
            {
                leftTime = ((float)m_remainCloseTime) - elapsedTime;
                m_remainCloseTimeLabel.text = TimeLabel(leftTime);
            }
            else
            {
                m_lastTime = Time.realtimeSinceStartup;
                KKMysticalShopData.GetInstance().m_mysticalRemainTime = 0;
                KKCityMainUICtrl.GetInstance().m_mysticalShopBtn.SetActive(false);
                KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_MYSTICALSHOP);
                StopCoroutine("CloseRemainTime");
            }
        }
    }

    void WhiteMaker()
    {
        // The callback receives the page that is scrolled to the centre; pages are named by their
        // index in SetShopInfo.
        m_itemNode.GetComponent<UICenterOnChild>().onCenter = Maker;
    }

    /// <summary>
    /// Highlights the dot whose index equals the centred page's name and dims the rest. With a
    /// single page no dots exist, so the loop does nothing.
    /// </summary>
    void Maker(GameObject go)
    {
        for (int i = 0; i < m_whiteList.Count; i++)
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

    public string TimeLabel(float Time)
    {
        // Passes hours, minutes and seconds to the localized format. For example, 3725.4 gives 1,
        // then 3725 / 60 = 62 and 62 % 60 = 2, then 3725.4 % 60 = 5.4, which becomes 5.
        return string.Format(Localization.Get("MYSTICALL_REMAIN_NUM_TIME"), (int)(Time / 3600), (int)(((int)Time / 60) % 60), (int)(Time % 60));
    }


    void SetShopInfo(List<ShopItem> items)
    {

        // Ceiling division: 17 items give (17 + 7) / 8 = 3 pages, and 0 items give 0 pages, so
        // nothing is built.
        int pageNum = (items.Count + 7) / 8;
        for (int i = 0; i < pageNum; i++)
        {
            GameObject perPageObj = ((GameObject)Instantiate(Resources.Load("ArenaShop/Pages")));
            perPageObj.transform.parent = m_itemNode.transform;
            perPageObj.transform.localPosition = Vector3.zero;
            perPageObj.transform.localScale = Vector3.one;
            perPageObj.name = i.ToString();
            m_itemNode.repositionNow = true;
            m_pagesNodeList.Add(perPageObj);
            // Each page's grid is sized for 220 by 230 item cells.
            perPageObj.GetComponent<UIGrid>().cellWidth = 220f;
            perPageObj.GetComponent<UIGrid>().cellHeight = 230f;
        }
        if (pageNum > 0)
        {
            for (int j = 0; j < pageNum; j++)
            {
                // Page j takes indexes 8j through 8j + 7, capped at the item count. With 17 items,
                // page 2 holds only index 16.
                for (int k = 8 * j; k < (8 + 8 * j) && k < items.Count; k++)
                {
                    GameObject itemObj = ((GameObject)Instantiate(Resources.Load("RiskerShop/MysticalItem")));
                    KKMysticalItem itemData = itemObj.GetComponent<KKMysticalItem>();
                    itemObj.transform.parent = m_pagesNodeList[j].transform;
                    itemObj.transform.localPosition = Vector3.zero;
                    itemObj.transform.localScale = Vector3.one;
                    m_shopItemList.Add(itemObj);
                    m_pagesNodeList[j].GetComponent<UIGrid>().repositionNow = true;
                    itemObj.GetComponent<UIButtonScale>().enabled = true;
                    // The flag tells each item which shop it belongs to.
                    itemData.SetInfo(items[k], isChampionBlack);
                }
            }
        }

        // Dots appear only for two or more pages. The background is 50 units wide per dot, and the
        // first dot starts highlighted to match the first page.
        if (pageNum > 1)
        {
            for (int j = 0; j < pageNum; j++)
            {
                GameObject whiteObj = (GameObject)Instantiate(m_whitePage);
                whiteObj.transform.parent = m_whitePointNode.transform;
                whiteObj.transform.localPosition = Vector3.zero;
                whiteObj.transform.localScale = Vector3.one;
                m_whitePointNode.repositionNow = true;
                m_whiteList.Add(whiteObj);
                whiteObj.SetActive(true);
            }
            m_whiteBackground.GetComponent<UISprite>().width = m_whiteList.Count * 50;
            m_whiteBackground.SetActive(true);
            for (int i = 0; i < m_whiteList.Count; i++)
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

    }

    /// <summary>
    /// Uses the static KKMysticalItem.m_selectItem as the item just bought. It shows the sold
    /// marker, sets the shown and slot amounts to 0 and flags it as bought.
    /// </summary>
    private void BuyItemListen()
    {
        KKMysticalItem.m_selectItem.m_sellNull.SetActive(true);
        KKMysticalItem.m_selectItem.m_itemAmountLabel.text = 0 + string.Empty;
        KKMysticalItem.m_selectItem.isBuyItem = true;
        KKMysticalItem.m_selectItem.m_twelveStartItemSlot.UpdateSlotItemAmount(0);
    }

    /// <summary>
    /// Destroys every built item, dot and page, empties the three lists, and returns the scroll
    /// panel to its starting position and zero clip offset.
    /// </summary>
    void CleanData()
    {
        for (int i = 0; i < m_shopItemList.Count; i++)
        {
            Destroy(m_shopItemList[i]);
        }
        m_shopItemList.Clear();
        for (int i = 0; i < m_whiteList.Count; i++)
        {
            Destroy(m_whiteList[i]);
        }
        m_whiteList.Clear();
        for (int i = 0; i < m_pagesNodeList.Count; i++)
        {
            Destroy(m_pagesNodeList[i]);
        }
        m_pagesNodeList.Clear();
        m_itemNode.transform.parent.localPosition = new Vector3(-25, -43, 0);
        m_itemNode.transform.parent.GetComponent<UIPanel>().clipOffset = Vector2.zero;
    }

    /// <summary>
    /// Handles four reply types, a list and a purchase for each shop. On a failure code each case
    /// pops up the server's error message. On success it deserializes the matching reply type.
    /// </summary>
    void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_MYSTICAL_SHOP_ITEMS_MSG_1222:
                if (msgCntx.code != (int)State.SUCCEED)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    BlackShopSC msg = new BlackShopSC();
                    KKProtocol.PBDeserialize<BlackShopSC>(msg, msgCntx.cmd);
                    // Builds pages from the reply's item list; each list reply adds pages without
                    // clearing earlier ones.
                    SetShopInfo(msg.itmes);
                }
                break;

            case KKNetworkProtocol.ProtocolId.E_MYSTICAL_SHOP_BUY_MSG_1223:
                if (msgCntx.code != (int)State.SUCCEED)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    BlackShopBuyItemSC msg = new BlackShopBuyItemSC();
                    KKProtocol.PBDeserialize<BlackShopBuyItemSC>(msg, msgCntx.cmd);
                    // Clears the built items, dots and pages first, then marks the selected item
                    // as bought.
                    CleanData();
                    BuyItemListen();

                }
                break;

            case KKNetworkProtocol.ProtocolId.E_CHAMPION_BLACK_GET_INFO_1225://永恒黑市
                if (msgCntx.code != (int)State.SUCCEED)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    ChampionShopSC msg = new ChampionShopSC();
                    KKProtocol.PBDeserialize<ChampionShopSC>(msg, msgCntx.cmd);
                    // Champion list replies build pages the same way as the ordinary shop.
                    SetShopInfo(msg.itmes);
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_CHAMPION_BLACK_BUY_ITEM_1226:
                if (msgCntx.code != (int)State.SUCCEED)
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                else
                {
                    ChampionShopBuyItemSC msg = new ChampionShopBuyItemSC();
                    KKProtocol.PBDeserialize<ChampionShopBuyItemSC>(msg, msgCntx.cmd);
                    // Champion purchases follow the same order as ordinary ones: clear first, then
                    // mark the selected item.
                    CleanData();
                    BuyItemListen();

                }
                break;

        }
    }

}
