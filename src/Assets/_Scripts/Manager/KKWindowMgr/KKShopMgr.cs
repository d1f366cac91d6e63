/*
 * Runs the shop window. Init builds the KKShop view, wires its buttons and subscribes
 * OnDiamondResp to the network command channel, and InitDate then either asks the server for mall
 * data or draws a starting tab; in every case it also requests VIP info. Each tab (diamonds, gold,
 * VIP gift packs, month cards) is built by a Set* method that creates a scroll view and cards from
 * tables held in KKUISystem and KKUIDataMgr. ClearDictionaryDate has to run before another tab is
 * built, because the builders reuse key 0 and the card keys. Buy clicks go either to GetOrderId or
 * to HTTP requests, and OnDiamondResp handles the replies, updates the shared KKUISystem state and
 * redraws. A VIP overlay, opened and closed by one button, pages through 15 levels of rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;
using LocalDataProto;
using KKNetworkProtocol;

/// <summary>
/// UI manager for the shop. It keeps per-tab GameObjects in dictionaries so that a tab switch or a
/// close can destroy them, and it reads and writes shared state on KKUISystem and KKUIDataMgr.
/// </summary>
public class KKShopMgr : KKBaseUIMgr
{
    /// <summary>
    /// View created in Init. Every handler dereferences it, so Init must run before any of them.
    /// </summary>
    private KKShop m_KKShop;
    /// <summary>
    /// Server timestamp copied from the mall-data reply (7100).
    /// </summary>
    private System.Int64 m_ServerTime;
    /// <summary>
    /// These three mallGoodsId values are matched in SetOther to decide which month card a card
    /// shows. They are also the goods ids handed to GetOrderId for those cards.
    /// </summary>
    private static int CST_NORMAL_MONTH_CARD = 10654605;
    private static int CST_LIFE_MONTH_CARD = 200100025;
    private static int CST_VIP_MONTH_CARD = 10654606;

    /// <summary>
    /// Set by OnClickBuyButton (Mark value + 6) and OnClickBuyEquipmentButton (14) right before
    /// being passed to SetResp.
    /// </summary>
    public int LotteryStyle;

    /// <summary>
    /// Cards of the current tab, keyed by their 1-based position num. ClearDictionaryDate destroys
    /// and empties them.
    /// </summary>
    private Dictionary<int, GameObject> m_DicCardIcon = new Dictionary<int, GameObject>();
    public Dictionary<int, int> m_CarId = new Dictionary<int, int>();

    /// <summary>
    /// Root of the open VIP overlay, always at key 0. ClearVipDate destroys it.
    /// </summary>
    private Dictionary<int, GameObject> m_VipTip = new Dictionary<int, GameObject>();
    /// <summary>
    /// The 15 VIP page objects keyed 0..14. The arrow handlers index this with m_VipPage.
    /// </summary>
    private Dictionary<int, GameObject> m_VipTipSub = new Dictionary<int, GameObject>();
    /// <summary>
    /// The current tab's scroll view at key 0. It is hidden, not destroyed, while the VIP overlay
    /// is open so that closing the overlay can show it again.
    /// </summary>
    private Dictionary<int, GameObject> m_ScrollViewObj = new Dictionary<int, GameObject>();
    /// <summary>
    /// Reward icons of the VIP page on display, keyed by reward index. SetVipPackage destroys and
    /// rebuilds them on every call.
    /// </summary>
    private Dictionary<int, GameObject> m_VIPGetItems = new Dictionary<int, GameObject>();

    /// <summary>
    /// True while the VIP overlay is open. OcClickVipBtn picks its open or close branch from this
    /// flag.
    /// </summary>
    private bool m_bVipUI;
    /// <summary>
    /// True from Init until the first successful 7100 reply has drawn a tab. After that, later 7100
    /// replies do not redraw.
    /// </summary>
    private bool m_bUpData;
    /// <summary>
    /// 0-based VIP page. Page p shows VIP level p + 1, and the arrows keep it within 0..14.
    /// </summary>
    public int m_VipPage;
    /// <summary>
    /// Price parsed from the clicked month-card button. GoToAllDayMonthCrads passes it as the order
    /// price.
    /// </summary>
    public int m_MouhtsCards;
    public bool m_isKKLotteryResultUI;

    // 钻石
    private int m_DiamondNum;
    /// <summary>
    /// vipGiftOrder of the gift pack being bought. OnClickBuyPackageButton sets it, BuyPackage
    /// sends it, and the 7402 reply matches it.
    /// </summary>
    private int m_VIPpackAgeId;
    /// <summary>
    /// VIP level whose reward is claimable on the shown page. It is sent in the 6304 request, and
    /// on success that level's reward entry is set to state 1.
    /// </summary>
    private int m_GetNowVipLv;
    /// <summary>
    /// The buy button of the last diamond purchase click, kept with m_DiamondNum (its ShopShowDate
    /// key) so the 7101 reply can turn off that card's double badge.
    /// </summary>
    private GameObject m_DiamondObj;
    /// <summary>
    /// Claim button of the shown VIP page, stored when its reward is claimable.
    /// </summary>
    private GameObject m_VipGetBtns;

    /// <summary>
    /// Registers this manager with KKUISystem under KKShop.UIName so the UI system can find it.
    /// </summary>
    public KKShopMgr()
    {
        KKUISystem.Instance.uiMgrs.Add(KKShop.UIName, this);
    }

    public override void Init()
    {
        // Subscribes before any request is sent so that replies to the InitDate requests reach
        // OnDiamondResp. CloseUI removes this listener.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnDiamondResp);
        m_KKShop = new KKShop();

        // The month-card tab button stays hidden while that function is closed. The close branch
        // of OcClickVipBtn applies the same check when it shows the buttons again.
        if (!KKFunctionOpenDataMgr.IsFuncOpen(KKFunctionOpenDataMgr.FuncType.E_MONTH_CARD))
        {
            m_KKShop.m_BuyOtherButton.SetActive(false);
        }
        m_bVipUI = false;
        m_bUpData = true;

        m_KKShop.m_label[1].text = Localization.Get("SHOP_TITLE_8");
        m_KKShop.m_label[2].text = Localization.Get("SHOP_TITLE_9");
        m_KKShop.m_label[3].text = Localization.Get("SHOP_TITLE_10");
        m_KKShop.m_label[4].text = Localization.Get("SHOP_TITLE_11");
        m_KKShop.m_label[5].text = Localization.Get("SHOP_TITLE_1");

        // Sprite "4" is the shop-mode header. The VIP overlay switches it to "3" and switches it
        // back to "4" on close.
        m_KKShop.m_SprObj.spriteName = "4";
        UIEventListener.Get(m_KKShop.m_CloseButton).onClick = OnClickCloseButton;
        UIEventListener.Get(m_KKShop.m_BuyDiamondButton).onClick = OnClickDiamondButton;
        UIEventListener.Get(m_KKShop.m_BuyPackageButton).onClick = OnClickVipPackageBtn;
        UIEventListener.Get(m_KKShop.m_BuyGoldButton).onClick = OnClickGoldButton;
        UIEventListener.Get(m_KKShop.m_BuyOtherButton).onClick = OnClickOtherButton;
        UIEventListener.Get(m_KKShop.m_VipObj).onClick = OnClickVipButton;

        // Purchase state is reset before InitDate picks the first tab, because the handlers wired
        // above read these fields.
        m_MouhtsCards = 0;
        m_DiamondNum = 0;
        m_DiamondObj = null;
        InitDate();
    }

    void OnClickDiamondButton(GameObject obj)
    {
        DiamondGet();
    }

    /// <summary>
    /// Public entry to the diamond tab. It clears the old tab first because SetDiamond creates a
    /// fresh scroll view and cards.
    /// </summary>
    public void DiamondGet()
    {
        ClearDictionaryDate();
        m_KKShop.m_DiamondToggle.value = true;
        SetDiamond();
    }

    void OnClickGoldButton(GameObject obj)
    {
        GoldGet();
    }

    /// <summary>
    /// Public entry to the gold tab. The diamond toggle is turned off before the gold toggle is
    /// turned on, and SetGold then rebuilds the cards.
    /// </summary>
    public void GoldGet()
    {
        ClearDictionaryDate();
        m_KKShop.m_DiamondToggle.value = false;
        m_KKShop.m_GlodToggle.value = true;
        SetGold();
    }

    void OnClickVipPackageBtn(GameObject obj)
    {
        VipPackages();
    }

    /// <summary>
    /// Rebuilds the VIP gift-pack list. The 7402 reply also calls it after a purchase so the
    /// remaining buy counts are redrawn.
    /// </summary>
    void VipPackages()
    {
        ClearDictionaryDate();
        SetVIPPackage();
    }

    /// <summary>
    /// Month-card tab. The clear is needed because SetOther adds the scroll view at key 0, and
    /// Dictionary.Add throws if that key is still present.
    /// </summary>
    void OnClickOtherButton(GameObject obj)
    {
        ClearDictionaryDate();
        SetOther();
    }

    void OnClickCloseButton(GameObject obj)
    {
        CloseUI();
    }

    /// <summary>
    /// Removes the listener first, so replies that arrive after the window is gone are no longer
    /// handled by this manager.
    /// </summary>
    public void CloseUI()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnDiamondResp);

        ClearDictionaryDate();
        KKUISystem.Instance.DelUI("KKShop");
        // Resets the three start-tab flags so the next opening falls back to the diamond tab
        // unless a caller sets one again.
        KKUISystem.Instance.m_isTopDiamond = false;
        KKUISystem.Instance.m_isTopGlod = false;
        KKUISystem.Instance.m_isTopMonthCards = false;
        KKUISystemRun.Instance.SetShopRun(false, null);

        // Refreshes the trade window when one exists.
        if (KKTradePostWindow.m_self != null)
        {
            KKTradePostWindow.GetInstance().SetTradeWindow();
        }

        // 返回抽卡界面
        if (KKUISystemRun.Instance.m_LightOneCradGet_2)
        {
            KKUISystemRun.Instance.m_LightOneCradGet_2 = false;
            KKUISystemRun.Instance.m_LightOneCradGet = true;
            KKUISystemRun.Instance.m_LightOneCradGet_1 = true;
        }
    }

    void OnClickVipButton(GameObject obj)
    {
        OcClickVipBtn();
    }

    /// <summary>
    /// Toggles the VIP overlay. ClearVipDate runs first in both branches: it destroys any earlier
    /// overlay and resets m_VipPage to 0, so the close branch only has to restore the shop buttons
    /// and the scroll view.
    /// </summary>
    void OcClickVipBtn()
    {
        ClearVipDate();
        if (!m_bVipUI)
        {
            GameObject shopVipTip = Resources.Load("Windows/KKShopVipTip") as GameObject;
            GameObject shopVipSub = Resources.Load("Windows/KKShopVipSub") as GameObject;

            // If either prefab fails to load, nothing changes and m_bVipUI stays false.
            if (shopVipTip != null && shopVipSub != null)
            {
                m_KKShop.m_SprObj.spriteName = "3";
                m_KKShop.m_BuyDiamondButton.SetActive(false);
                m_KKShop.m_BuyGoldButton.SetActive(false);
				m_KKShop.m_BuyOtherButton.SetActive(false);
				m_KKShop.m_BuyPackageButton.SetActive(false);

                // Hides the tab's scroll view instead of destroying it, so the close branch can
                // show it again unchanged.
                foreach (int GetT in m_ScrollViewObj.Keys)
                {
                    if (m_ScrollViewObj[GetT] != null)
                    {
                        m_ScrollViewObj[GetT].SetActive(false);
                    }
                }

                // Parented under the KKShop object and renamed, because later code finds it by the
                // path "KKShop/KKShopVipTip".
                GameObject objTip = KKUISystem.Instance.InstantiateObject(shopVipTip, KKUISystem.Instance.parentTran.Find("KKShop").transform);
                objTip.name = "KKShopVipTip";

                // The header text stays fixed at VIP 1, the right arrow is labelled with level 2,
                // and the left arrow starts hidden because page 0 is first.
                objTip.transform.Find("Title/ButtonName").GetComponent<UILabel>().text = "VIP 1 " + Localization.Get("SHOP_TITLE_4");
                objTip.transform.Find("LeftButton").gameObject.SetActive(false);
                objTip.transform.Find("RightButton/Name").GetComponent<UILabel>().text = Localization.Get("SHOP_TITLE_2") + "2";

                // Builds 15 pages at x = 650·t, so page 3 sits at 1950. The entry read is
                // m_vipExpDataList[t + 1], so that list must reach index 15, and a description is
                // set only when that entry's m_vipLv equals t + 1.
                for (int t = 0; t < 15; t++)
                {
                    GameObject objSub = KKUISystem.Instance.InstantiateObject(shopVipSub, objTip.transform.Find("KKScrollViewHorizontal/Grid").transform);
                    objSub.name = t.ToString();
                    objSub.transform.localPosition = new Vector3(0f + (t * 650f), -60f, 0f);
                    if (t + 1 == KKVipLocalDataMgr.GetInstance().m_vipExpDataList[t + 1].m_vipLv)
                    {
                        objSub.transform.Find("Name").GetComponent<UILabel>().text = KKVipLocalDataMgr.GetInstance().m_vipExpDataList[t + 1].m_vipDescription;
                    }
                    m_VipTipSub.Add(t, objSub);
                }
                // Arrow handlers that change m_VipPage and recenter the grid.
                UIEventListener.Get(objTip.transform.Find("LeftButton").gameObject).onClick = OnClickVipLeft;
                UIEventListener.Get(objTip.transform.Find("RightButton").gameObject).onClick = OnClickVipRight;

                KKUISystem.Instance.AddTweenSprint("TweenScale", objTip, 0.2f);

                m_VipTip.Add(0, objTip);
                m_bVipUI = true;
                // Hands the open overlay to KKUISystemRun. The close branch and CloseUI later pass
                // false and null.
                KKUISystemRun.Instance.SetShopRun(true, objTip);

                // VIP2以上默认屏摸卡在对应的VIP页
                if (KKUISystem.Instance.m_Vip.vipLv >= 2)
                {
                    // The player's level becomes the page index. For vipLv 5, page 4 gives an x of
                    // -5 - 2600 = -2605 and a clipOffset of 2600. The offset cancels the move, so
                    // page 4 sits in the clip window. Levels 0 and 1 stay on page 0 with the left
                    // arrow hidden.
                    m_VipPage = KKUISystem.Instance.m_Vip.vipLv - 1;
                    Transform KKSVH = KKUISystem.Instance.parentTran.Find("KKShop/KKShopVipTip/KKScrollViewHorizontal").transform;
                    UIPanel panel = KKSVH.GetComponent<UIPanel>();
                    KKSVH.transform.localPosition = new Vector3(-5f - 650f * m_VipPage, -72f, 0f);
                    panel.clipOffset = new Vector2(650f * m_VipPage, -5f);

                    // Page 14 is the last of the 15 pages, so only the left arrow is shown there.
                    if (m_VipPage == 14)
                    {
                        objTip.transform.Find("LeftButton").gameObject.SetActive(true);
                        objTip.transform.Find("RightButton").gameObject.SetActive(false);
                    }
                    else
                    {
                        objTip.transform.Find("LeftButton").gameObject.SetActive(true);
                        objTip.transform.Find("RightButton").gameObject.SetActive(true);
                    }
                }

                // Fills the reward panel for the player's current VIP level, not for the page
                // index.
                SetVipPackage(objTip, KKUISystem.Instance.m_Vip.vipLv);

                // UICenterOnChild
                UICenterOnChild cc = objTip.transform.Find("KKScrollViewHorizontal/Grid").GetComponent<UICenterOnChild>();
                // Every time a drag centers a page, SetVipMoves rebuilds the reward panel for that
                // page's level.
                cc.onCenter = SetVipMoves;

            }
        }
        else
        {
            m_KKShop.m_SprObj.spriteName = "4";
            m_KKShop.m_BuyDiamondButton.SetActive(true);
            m_KKShop.m_BuyGoldButton.SetActive(true);
            // Shows the month-card button only if the function is open, the same check Init makes.
            m_KKShop.m_BuyOtherButton.SetActive(KKFunctionOpenDataMgr.IsFuncOpen(KKFunctionOpenDataMgr.FuncType.E_MONTH_CARD));
            m_KKShop.m_BuyPackageButton.SetActive(true);

            foreach (int GetT in m_ScrollViewObj.Keys)
            {
                if (m_ScrollViewObj[GetT] != null)
                {
                    m_ScrollViewObj[GetT].SetActive(true);
                }
            }
            m_bVipUI = false;
            KKUISystemRun.Instance.SetShopRun(false, null);
        }
    }


    /// <summary>
    /// Rebuilds the reward panel for one VIP level. The claim button starts grey. The button shows
    /// Bg1 and gets the claim handler only when that level is at or below the player's level and
    /// its reward state is 0. In every other case Bg is shown.
    /// </summary>
    void SetVipPackage(GameObject obj, int VipLv)
    {
        GameObject UIItemIconSet = Resources.Load("Windows/KKItemIcon") as GameObject;
        // These icons are children of the overlay. After ClearVipDate the entries may already be
        // destroyed, and Unity's overloaded != null skips them.
        foreach (int cT in m_VIPGetItems.Keys)
        {
            if (m_VIPGetItems[cT] != null)
            {
                UnityEngine.Object.Destroy(m_VIPGetItems[cT]);
            }
        }
        m_VIPGetItems.Clear();

        obj.transform.Find("Bg/Name").GetComponent<UILabel>().text = "VIP" + VipLv.ToString();
        obj.transform.Find("Bg/Name2").GetComponent<UILabel>().text = Localization.Get("SHOP_TITLE_26");
        GameObject MoveWindows = obj.transform.Find("Bg/Get/BuyButton").gameObject;
        // The greyed Bg is the look of an unclaimable reward. Bg1 is the claimable look.
        MoveWindows.transform.Find("Bg").GetComponent<UISprite>().SetGray();
        MoveWindows.transform.Find("Bg/Sprite").GetComponent<UISprite>().SetGray();
        MoveWindows.transform.Find("Name").GetComponent<UILabel>().text = Localization.Get("RECEIVE_REWARD");

        // Only entries whose vipId equals VipLv are used. Icons are keyed by index, so a second
        // matching entry would make m_VIPGetItems.Add throw on its index 0.
        foreach (int p in KKSingleton<KKUIDataMgr>.Instance.m_VipReward.Keys)
        {
            if (VipLv == KKSingleton<KKUIDataMgr>.Instance.m_VipReward[p].vipId)
            {
                // 礼包物品
                for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_VipReward[p].dropItem.rewardItems.Count; i++)
                {
                    GameObject objIcon = KKUISystem.Instance.InstantiateObject(UIItemIconSet, obj.transform.Find("Bg/Pos").transform);
                    objIcon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    objIcon.transform.Find("BgSprite").GetComponent<UISprite>().depth = 2;
                    // Icons step 85 units from x = -250, so the third icon (i = 2) sits at -80.
                    objIcon.transform.localPosition = new Vector3(-250f + (i * 85), -143f, 0f);

                    KKRegnRun kk = objIcon.transform.GetComponent<KKRegnRun>();
                    kk.Create(KKSingleton<KKUIDataMgr>.Instance.m_VipReward[p].dropItem.rewardItems[i].itemId);

                    // Finds the child that kk.Create set up by its "UIItemIconSet(Clone)" name,
                    // and sets depth 3 so the icon draws above the depth-2 background.
                    objIcon.transform.Find("UIItemIconSet(Clone)/IconSprite").GetComponent<UISprite>().depth = 3;
                    objIcon.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_VipReward[p].dropItem.rewardItems[i].itemCount.ToString();

                    m_VIPGetItems.Add(i, objIcon);
                }

                // The level is above the player's level, so the reward cannot be claimed yet.
                if (VipLv > KKUISystem.Instance.m_Vip.vipLv)
                {
                    MoveWindows.transform.Find("Bg").gameObject.SetActive(true);
                    MoveWindows.transform.Find("Bg1").gameObject.SetActive(false);
                }
                else
                {
                    // State 0 means not yet claimed. The 6304 reply sets the state to 1 after a
                    // successful claim.
                    if (KKSingleton<KKUIDataMgr>.Instance.m_VipReward[p].state == 0)
                    {
                        MoveWindows.transform.Find("Bg").gameObject.SetActive(false);
                        MoveWindows.transform.Find("Bg1").gameObject.SetActive(true);
                        // The handler stays attached after paging to a locked page, so
                        // OnClickVipPackage checks whether Bg is visible before it sends anything.
                        UIEventListener.Get(MoveWindows).onClick = OnClickVipPackage;
                        m_VipGetBtns = MoveWindows;
                        m_GetNowVipLv = VipLv;
                    }
                    else
                    {
                        MoveWindows.transform.Find("Bg").gameObject.SetActive(true);
                        MoveWindows.transform.Find("Bg1").gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    void OnClickVipPackage(GameObject obj)
    {
        // GameObject.active is the object's own active flag. The request goes out only while Bg is
        // hidden, which means the claimable Bg1 look is showing.
        if (!obj.transform.Find("Bg").gameObject.active)
        {
            VipGetAwardCS msg = new VipGetAwardCS();
            msg.vipId = m_GetNowVipLv;
            // The reply is handled by OnDiamondResp in case E_SHOP_VIP_PACKAGE_6304.
            HttpMgr.HttpCmdRequest<VipGetAwardCS>(ProtocolId.E_SHOP_VIP_PACKAGE_6304, msg, true);
        }
    }

    void SetVipMoves(GameObject obj)
    {
        // Each page is named after its 0-based index, so "4" gives VIP 5. This refreshes only the
        // reward panel, because m_VipPage is changed only by the arrows and the initial
        // positioning.
        SetVipPackage(KKUISystem.Instance.parentTran.Find("KKShop/KKShopVipTip").gameObject, int.Parse(obj.name) + 1);
    }

    void OnClickVipLeft(GameObject obj)
    {
        // The lower bound is 0. Arrow visibility is not updated here.
        if (m_VipPage > 0)
        {
            m_VipPage--;
            UICenterOnChild cc = KKUISystem.Instance.parentTran.Find("KKShop/KKShopVipTip/KKScrollViewHorizontal/Grid").GetComponent<UICenterOnChild>();
            cc.CenterOn(m_VipTipSub[m_VipPage].transform);

            // The bool cast of a Transform uses Unity's null and destroyed check, so the panel is
            // refilled only while the overlay exists.
            if ((bool)KKUISystem.Instance.parentTran.Find("KKShop/KKShopVipTip"))
            {
                SetVipPackage(KKUISystem.Instance.parentTran.Find("KKShop/KKShopVipTip").gameObject, m_VipPage + 1);
            }
        }
    }

    void OnClickVipRight(GameObject obj)
    {
        // The upper bound 14 matches the 15 pages built in OcClickVipBtn.
        if (m_VipPage < 14)
        {
            m_VipPage++;
            UICenterOnChild cc = KKUISystem.Instance.parentTran.Find("KKShop/KKShopVipTip/KKScrollViewHorizontal/Grid").GetComponent<UICenterOnChild>();
            cc.CenterOn(m_VipTipSub[m_VipPage].transform);

            if ((bool)KKUISystem.Instance.parentTran.Find("KKShop/KKShopVipTip"))
            {
                SetVipPackage(KKUISystem.Instance.parentTran.Find("KKShop/KKShopVipTip").gameObject, m_VipPage + 1);
            }
        }
    }

    // 初始化数据
    void InitDate()
    {
        // Removes whatever tab was present before choosing the first one.
        ClearDictionaryDate();

        // Each flag is cleared as it is used. When mall data is requested, nothing is drawn yet:
        // the 7100 reply draws the tab, and it reads m_isTopDiamond and m_isTopMonthCards, which
        // stay set until CloseUI clears them.
        if (KKUISystem.Instance.m_bShowShopDate)
        {
            MallInfoCS msg = new MallInfoCS();
            HttpMgr.HttpCmdRequest<MallInfoCS>(ProtocolId.E_RECHARGE_SHOPDATE_MSG_7100, msg, true);
            KKUISystem.Instance.m_bShowShopDate = false;
        }
        else if (KKUISystem.Instance.m_isTopDiamond)
        {
            m_KKShop.m_DiamondToggle.value = true;
            SetDiamond();
            KKUISystem.Instance.m_isTopDiamond = false;
        }
        else if (KKUISystem.Instance.m_isTopGlod)
        {
            // The gold flag turns the gold toggle on but builds the VIP gift-pack list through
            // VipPackages.
            m_KKShop.m_DiamondToggle.value = false;
            m_KKShop.m_GlodToggle.value = true;
            VipPackages();
            KKUISystem.Instance.m_isTopGlod = false;
        }
        else if (KKUISystem.Instance.m_isTopMonthCards)
        {
            m_KKShop.m_DiamondToggle.value = false;
            m_KKShop.m_MonthCardsToggle.value = true;
            SetOther();
            KKUISystem.Instance.m_isTopMonthCards = false;
        }
        else
        {
            SetDiamond();
        }
        // The VIP info request is sent on every path. Its reply fills the VIP header and may open
        // the VIP overlay through m_bEnterShopVip.
        SetResp(15);
    }

    /// <summary>
    /// Builds the diamond tab from the ShopShowDate entries with displayPage 2. This builder stores
    /// key 0 with the indexer, so it overwrites an existing scroll-view entry rather than throwing.
    /// </summary>
    void SetDiamond()
    {
        // 钻石
        GameObject UIObj = Resources.Load("Windows/KKShopSubkey") as GameObject;
        GameObject ScrollView = Resources.Load("Windows/KKScrollViewHorizontal") as GameObject;
        GameObject ScrollViewObj = KKUISystem.Instance.InstantiateObject(ScrollView, KKUISystem.Instance.parentTran.Find("KKShop").transform);
        ScrollViewObj.name = "Scroll View";
        ScrollViewObj.transform.localPosition = new Vector3(-25f, -108f, 0f);
        ScrollViewObj.transform.GetComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 904f, 500f);
        ScrollViewObj.transform.GetComponent<UIPanel>().depth = 121;
        m_ScrollViewObj[0] = ScrollViewObj;
        // Slots 6 and 8 are shown for diamonds and slots 7 and 9 for gold; SetGold flips the same
        // four slots.
        m_KKShop.m_ShopObj[6].SetActive(true);
        m_KKShop.m_ShopObj[7].SetActive(false);
        m_KKShop.m_ShopObj[8].SetActive(true);
        m_KKShop.m_ShopObj[9].SetActive(false);

        // num is the card's 1-based position, and Tip is its sprite suffix: 1 to 3 for the first
        // three cards, 4 for cards 4 to 6, and 5 after that. Card 5 gets diamond_4 and card 8 gets
        // diamond_5.
        int num = 0;
        int Tip = 0;
        int Diamondnum = 0;
        if (UIObj != null)
        {
            // Card order follows the dictionary's key iteration order.
            foreach (int g in KKUISystem.Instance.m_ShopShowDate.Keys)
            {
                if (KKUISystem.Instance.m_ShopShowDate[g].displayPage == 2)
                {
                    num++;
                    Tip = num;

                    if (num >= 4 && num <= 6)
                    {
                        Tip = 4;
                    }
                    else if (num > 6)
                    {
                        Tip = 5;
                    }

                    GameObject objIcon = KKUISystem.Instance.InstantiateObject(UIObj, m_ScrollViewObj[0].transform.Find("Grid").transform).gameObject;
                    objIcon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    KKShopSubdate kkss = objIcon.GetComponent<KKShopSubdate>();
                    // Cards step 260 units from x = -314, so the third card sits at 206.
                    objIcon.transform.localPosition = new Vector3(-314f + ((num - 1) * 260), 15f, 0f);

                    // 设置数据
                    // 无展开状态
                    UILabel mark = objIcon.transform.Find("Move/NoUnfold/BuyButton/Mark").GetComponent<UILabel>();
                    // The Mark label holds the ShopShowDate key, which OnClickBuyDianmondButton
                    // reads back to find the entry.
                    mark.text = g.ToString();

                    GameObject BuyButton = objIcon.transform.Find("Move/NoUnfold/BuyButton").gameObject;
                    UIEventListener.Get(BuyButton).onClick = OnClickBuyDianmondButton;

                    KKLocalItemDrop kk = new KKLocalItemDrop();
                    // The new instance is replaced at once by the GetDropInfo result.
                    kk = KKItemDataMgr.SharedInstance().GetDropInfo(KKUISystem.Instance.m_ShopShowDate[g].dropId);

                    // Each drop entry overwrites the title, so the last entry wins. Diamondnum is
                    // declared outside the card loop, so if a card's drop list is empty it keeps
                    // the previous card's amount.
                    for (int f = 0; f < kk.m_dropInfoList.Count; f++)
                    {
                        objIcon.transform.Find("Move/NoUnfold/Title/Num").GetComponent<UILabel>().text = "[ffea35]" + kk.m_dropInfoList[f].m_amount.ToString()
                            + "[-]" + Localization.Get("SHOP_TITLE_13");
                        Diamondnum = kk.m_dropInfoList[f].m_amount;
                    }
                    objIcon.transform.Find("Move/NoUnfold/BuyButton/Icon").gameObject.SetActive(false);
                    objIcon.transform.Find("Move/NoUnfold/BuyButton/Icon1").gameObject.SetActive(true);

                    objIcon.transform.Find("Move/NoUnfold/BuyButton/Name").GetComponent<UILabel>().text = KKUISystem.Instance.m_ShopShowDate[g].costCount.ToString();
                    objIcon.transform.Find("Move/NoUnfold/Explanation/Bg").gameObject.SetActive(false);
                    objIcon.transform.Find("Move/NoUnfold/Explanation/Name").GetComponent<UILabel>().text = Localization.Get("SHOP_TITLE_13")
                        + "[8ceb6e]" + Diamondnum.ToString() + "[-]" + Localization.Get("SHOP_TITLE_14");

                    // Double offer: shows the Two badge, hides the explanation and copies its text
                    // into Name1. The 7101 reply reverses this by hiding Two and showing Name1.
                    if (KKUISystem.Instance.m_ShopShowDate[g].isdouble)
                    {
                        objIcon.transform.Find("Move/NoUnfold/BuyButton/Two").gameObject.SetActive(true);
                        objIcon.transform.Find("Move/NoUnfold/Explanation/Name").gameObject.SetActive(false);
                        objIcon.transform.Find("Move/NoUnfold/BuyButton/Name1").GetComponent<UILabel>().text =
                            objIcon.transform.Find("Move/NoUnfold/Explanation/Name").GetComponent<UILabel>().text;
                    }

                    m_DicCardIcon[num] = objIcon;
                    // Cards 1 to 6 use decoration slots 0 to 5, and card 7 onward uses slot num +
                    // 3, so card 7 uses slot 10. m_ShopSprint and m_TextCamera are indexed with
                    // num - 1 in both branches, so they must cover every card.
                    if (num <= 6)
                    {
                        m_KKShop.m_ShopObj[num - 1].SetActive(true);
                        m_KKShop.m_ShopObj[num - 1].transform.Find("Diamond").gameObject.SetActive(true);
                        m_KKShop.m_ShopObj[num - 1].transform.Find("Gold").gameObject.SetActive(false);
                        m_KKShop.m_ShopSprint[num - 1].spriteName = "diamond_" + Tip.ToString();
                        m_KKShop.m_ShopSprint[num - 1].MakePixelPerfect();

                        // Renders the slot's camera into the card's texture at 250×344.
                        KKUISystem.Instance.m_KKActivityMgr.DelayShowTex(objIcon.transform.Find("Texture").GetComponent<UITexture>(), m_KKShop.m_TextCamera[num - 1], 250, 344);
                    }
                    else
                    {
                        m_KKShop.m_ShopObj[num + 3].SetActive(true);
                        m_KKShop.m_ShopObj[num + 3].transform.Find("Diamond").gameObject.SetActive(true);
                        m_KKShop.m_ShopObj[num + 3].transform.Find("Gold").gameObject.SetActive(false);
                        m_KKShop.m_ShopSprint[num - 1].spriteName = "diamond_" + Tip.ToString();
                        m_KKShop.m_ShopSprint[num - 1].MakePixelPerfect();

                        KKUISystem.Instance.m_KKActivityMgr.DelayShowTex(objIcon.transform.Find("Texture").GetComponent<UITexture>(), m_KKShop.m_TextCamera[num - 1], 250, 344);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the gold tab from entries with displayPage 3. It uses Dictionary.Add for the scroll
    /// view and the cards, so both dictionaries must be empty first.
    /// </summary>
    void SetGold()
    {
        m_KKShop.m_ShopObj[6].SetActive(false);
        m_KKShop.m_ShopObj[7].SetActive(true);
        m_KKShop.m_ShopObj[8].SetActive(false);
        m_KKShop.m_ShopObj[9].SetActive(true);

        GameObject UIObj = Resources.Load("Windows/KKShopSubkey") as GameObject;
        GameObject ScrollView = Resources.Load("Windows/KKScrollViewHorizontal") as GameObject;
        GameObject ScrollViewObj = KKUISystem.Instance.InstantiateObject(ScrollView, KKUISystem.Instance.parentTran.Find("KKShop").transform);
        ScrollViewObj.name = "Scroll View";
        ScrollViewObj.transform.localPosition = new Vector3(-25f, -108f, 0f);
        ScrollViewObj.transform.GetComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 920f, 500f);
        ScrollViewObj.transform.GetComponent<UIPanel>().depth = 121;
        m_ScrollViewObj.Add(0, ScrollViewObj);

        int num = 0;
        int Tip = 0;
        int Goldnum = 0;
        if (UIObj != null)
        {
            foreach (int g in KKUISystem.Instance.m_ShopShowDate.Keys)
            {
                if (KKUISystem.Instance.m_ShopShowDate[g].displayPage == 3)
                {
                    num++;
                    // Tip caps at 5, and only Tip 1 to 4 sets a sprite. Cards 5 and 6 keep
                    // whatever sprite their slot already had, and cards beyond 6 get no decoration
                    // slot.
                    Tip++;

                    if (Tip >= 5)
                    {
                        Tip = 5;
                    }

                    GameObject objIcon = KKUISystem.Instance.InstantiateObject(UIObj, m_ScrollViewObj[0].transform.Find("Grid").transform).gameObject;
                    KKShopSubdate kkss = objIcon.GetComponent<KKShopSubdate>();
                    // Cards step 260 units from x = -324.
                    objIcon.transform.localPosition = new Vector3(-324f + ((num - 1) * 260), 15f, 0f);

                    // 设置数据
                    // 无展开状态
                    UILabel mark = objIcon.transform.Find("Move/NoUnfold/BuyButton/Mark").GetComponent<UILabel>();
                    mark.text = g.ToString();

                    GameObject BuyButton = objIcon.transform.Find("Move/NoUnfold/BuyButton").gameObject;
                    UIEventListener.Get(BuyButton).onClick = OnClickBuyGoldButton;

                    KKLocalItemDrop kk = new KKLocalItemDrop();
                    kk = KKItemDataMgr.SharedInstance().GetDropInfo(KKUISystem.Instance.m_ShopShowDate[g].dropId);

                    // As on the diamond tab, the last drop entry sets the title and Goldnum.
                    for (int f = 0; f < kk.m_dropInfoList.Count; f++)
                    {
                        objIcon.transform.Find("Move/NoUnfold/Title/Num").GetComponent<UILabel>().text = "[ffea35]" + kk.m_dropInfoList[f].m_amount.ToString()
                            + "[-]" + Localization.Get("SHOP_TITLE_9");
                        Goldnum = kk.m_dropInfoList[f].m_amount;
                    }
                    objIcon.transform.Find("Move/NoUnfold/BuyButton/Name").GetComponent<UILabel>().text = KKUISystem.Instance.m_ShopShowDate[g].costCount.ToString();
                    objIcon.transform.Find("Move/NoUnfold/Explanation/Bg").gameObject.SetActive(false);
                    objIcon.transform.Find("Move/NoUnfold/Explanation/Name").GetComponent<UILabel>().text = Localization.Get("SHOP_TITLE_9")
                        + "[8ceb6e]" + Goldnum.ToString() + "[-]" + Localization.Get("SHOP_TITLE_14");

                    m_DicCardIcon.Add(num, objIcon);
                    if (num <= 6)
                    {
                        m_KKShop.m_ShopObj[num - 1].SetActive(true);
                        m_KKShop.m_ShopObj[num - 1].transform.Find("Diamond").gameObject.SetActive(false);
                        m_KKShop.m_ShopObj[num - 1].transform.Find("Gold").gameObject.SetActive(true);

                        if (Tip < 5)
                        {
                            m_KKShop.m_ShopSprint[num - 1].spriteName = "gold_" + Tip.ToString();
                            m_KKShop.m_ShopSprint[num - 1].MakePixelPerfect();
                        }

                        KKUISystem.Instance.m_KKActivityMgr.DelayShowTex(objIcon.transform.Find("Texture").GetComponent<UITexture>(), m_KKShop.m_TextCamera[num - 1], 250, 344);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the VIP gift-pack list in a vertical scroll view. A gift is taken only if its
    /// vipGiftOrder equals num + 1 when it is reached in iteration. If the orders come as 1, 3, 2,
    /// then 1 is taken, 3 is skipped because 2 is expected, 2 is taken, and 3 never appears.
    /// </summary>
    void SetVIPPackage()
    {
        // VIP礼包
        GameObject UIObj = Resources.Load("Windows/KKShopSubkeyNew") as GameObject;
        GameObject ScrollView = Resources.Load("Windows/KKScrollViewVertical") as GameObject;
        GameObject UIItemIconSet = Resources.Load("Windows/KKItemIcon") as GameObject;

        GameObject ScrollViewObj = KKUISystem.Instance.InstantiateObject(ScrollView, KKUISystem.Instance.parentTran.Find("KKShop").transform);
        ScrollViewObj.name = "Scroll View";
        ScrollViewObj.transform.localPosition = new Vector3(-25, -115f, 0f);
        ScrollViewObj.transform.GetComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 920f, 390f);
        ScrollViewObj.transform.GetComponent<UIPanel>().depth = 121;
        m_ScrollViewObj.Add(0, ScrollViewObj);

        int num = 0;
        int Tip = 0;
        if (UIObj != null)
        {
            foreach (int mcvgm in KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel.Keys)
            {
                if (num + 1 == KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mcvgm].vipGiftOrder)
                {
                    num++;

                    // Only gifts with lastBuyTimes above 0 get a card. Tip counts the shown cards
                    // for y = 90 - 195·(Tip - 1), so the third card sits at -300.
                    if (KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mcvgm].lastBuyTimes > 0)
                    {
                        Tip++;
                        GameObject objIcon = KKUISystem.Instance.InstantiateObject(UIObj, m_ScrollViewObj[0].transform.Find("Grid").transform).gameObject;
                        objIcon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                        KKShopSubdate kkss = objIcon.GetComponent<KKShopSubdate>();
                        objIcon.transform.localPosition = new Vector3(19f, 90f - ((Tip - 1) * 195), 0f);

                        // 设置数据
                        // 无展开状态
                        GameObject Title = objIcon.transform.Find("Move/NoUnfold/Title").gameObject;
                        GameObject BuyButton = objIcon.transform.Find("Move/NoUnfold/BuyButton").gameObject;

                        // SHOP_TITLE_25 is formatted with giftBuyTimes and appended to the gift
                        // name.
                        Title.transform.Find("Name").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mcvgm].vipGiftName + string.Format(Localization.Get("SHOP_TITLE_25"), KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mcvgm].giftBuyTimes);
                        Title.transform.Find("Num1").GetComponent<UILabel>().text = "X" + KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mcvgm].giftBeforePrice.ToString();
                        Title.transform.Find("Num2").GetComponent<UILabel>().text = "X" + KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mcvgm].giftAfterPrice.ToString();
                        Title.transform.Find("Tip1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_37");
                        Title.transform.Find("Tip2").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_38");

                        BuyButton.transform.Find("Bg/Name").GetComponent<UILabel>().text = Localization.Get("BUY");

                        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mcvgm].dropItems.rewardItems.Count; i++)
                        {
                            GameObject ItemIcon = KKUISystem.Instance.InstantiateObject(UIItemIconSet, Title.transform.Find("Pos").transform);
                            ItemIcon.transform.localScale = new Vector3(1f, 1f, 1f);
                            // Reward icons step 100 units to the right inside Title/Pos.
                            ItemIcon.transform.localPosition = new Vector3(0f + (i * 100), 0f, 0f);

                            KKRegnRun kk = ItemIcon.transform.GetComponent<KKRegnRun>();
                            kk.Create(KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mcvgm].dropItems.rewardItems[i].itemId);

                            ItemIcon.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mcvgm].dropItems.rewardItems[i].itemCount.ToString();
                        }

                        // Gifts above the player's VIP level get a grey button and no handler, so
                        // clicking them does nothing.
                        if (KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mcvgm].vipLvRequire > KKUISystem.Instance.m_Vip.vipLv)
                        {
                            BuyButton.transform.Find("Bg").GetComponent<UISprite>().SetGray();
                            BuyButton.transform.Find("Bg/Sprite").GetComponent<UISprite>().SetGray();
                        }
                        else
                        {
                            // Encodes "order+price" in the button name, for example "3+120", which
                            // OnClickBuyPackageButton splits back apart.
                            BuyButton.name = KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mcvgm].vipGiftOrder.ToString() + "+" + KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mcvgm].giftAfterPrice;
                            UIEventListener.Get(BuyButton).onClick = OnClickBuyPackageButton;
                        }
                        // Keyed by the gift order num, not by the shown-card count Tip.
                        m_DicCardIcon.Add(num, objIcon);

                    }
                }
            }
        }
    }

    /// <summary>
    /// Only buttons renamed in SetVIPPackage carry this handler, so the name has the order+price
    /// form. The first part is the gift order, and the second is the price, which falls back to 1
    /// when missing. int.Parse throws on text that is not a number.
    /// </summary>
    void OnClickBuyPackageButton(GameObject obj)
    {
        string GetName = obj.name;

        if (GetName != string.Empty)
        {
            string[] answers = GetName.Split('+');
            string diamondNum = answers[0];
            string PackageNum = answers.Length >= 2 ? answers[1] : "1";
            int Num = int.Parse(PackageNum);

            m_VIPpackAgeId = int.Parse(diamondNum);
            // Passes the price and a formatted prompt to GetBuyDiamond, and stores BuyPackage as
            // the callback in m_BuyGetMoneyBack.
            KKUISystem.Instance.GetBuyDiamond(Num, string.Format(Localization.Get("SHOP_TITLE_27"), Num));
            KKUISystem.Instance.m_BuyGetMoneyBack = BuyPackage;
        }
    }

    /// <summary>
    /// Sends the stored gift order. The 7402 reply lowers that gift's lastBuyTimes and rebuilds the
    /// list.
    /// </summary>
    public void BuyPackage()
    {
        BuyVipGiftCS msg = new BuyVipGiftCS();
        msg.giftId = m_VIPpackAgeId;
        HttpMgr.HttpCmdRequest<BuyVipGiftCS>(ProtocolId.E_SHOP_VIP_BUYPACKAGE_7402, msg, true);
    }

    /// <summary>
    /// Builds the month-card tab from entries with displayPage 5. For the three known goods ids,
    /// the Mark label is overwritten with a card code ("0", "1" or "2"), replacing the key written
    /// earlier. Any other goods keep their key as Mark.
    /// </summary>
    void SetOther()
    {
        // 月卡
        GameObject UIObj = Resources.Load("Windows/KKShopSubkey") as GameObject;
        GameObject ScrollView = Resources.Load("Windows/KKScrollViewHorizontal") as GameObject;
        GameObject ScrollViewObj = KKUISystem.Instance.InstantiateObject(ScrollView, KKUISystem.Instance.parentTran.Find("KKShop").transform);
        ScrollViewObj.name = "Scroll View";
        ScrollViewObj.transform.localPosition = new Vector3(-20f, -108f, 0f);
        ScrollViewObj.transform.GetComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 920f, 500f);
        ScrollViewObj.transform.GetComponent<UIPanel>().depth = 121;
        m_ScrollViewObj.Add(0, ScrollViewObj);
        int num = 0;

        if (UIObj != null)
        {
            foreach (int g in KKUISystem.Instance.m_ShopShowDate.Keys)
            {
                if (KKUISystem.Instance.m_ShopShowDate[g].displayPage == 5)
                {
                    num++;

                    GameObject objIcon = KKUISystem.Instance.InstantiateObject(UIObj, m_ScrollViewObj[0].transform.Find("Grid").transform).gameObject;
                    objIcon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    KKShopSubdate kkss = objIcon.GetComponent<KKShopSubdate>();
                    objIcon.transform.localPosition = new Vector3(-324f + ((num - 1) * 260), 15f, 0f);

                    // 设置数据
                    // 无展开状态
                    UILabel mark = objIcon.transform.Find("Move/NoUnfold/BuyButton/Mark").GetComponent<UILabel>();
                    mark.text = g.ToString();

                    GameObject BuyButton = objIcon.transform.Find("Move/NoUnfold/BuyButton").gameObject;
                    UIEventListener.Get(BuyButton).onClick = OnClickBuyMonthCradsButton;
                    objIcon.transform.Find("Move/NoUnfold/BuyButton/Icon").gameObject.SetActive(false);
                    objIcon.transform.Find("Move/NoUnfold/BuyButton/Icon1").gameObject.SetActive(true);

                    KKLocalItemDrop kk = new KKLocalItemDrop();
                    kk = KKItemDataMgr.SharedInstance().GetDropInfo(KKUISystem.Instance.m_ShopShowDate[g].dropId);

                    objIcon.transform.Find("Move/NoUnfold/Title/Num").GetComponent<UILabel>().text = KKUISystem.Instance.m_ShopShowDate[g].titleContent;
                    GameObject MarkAppear = objIcon.transform.Find("Move/NoUnfold/BuyButton/Name").gameObject;
                    GameObject MarkTip = objIcon.transform.Find("Move/NoUnfold/BuyButton/Tip").gameObject;
                    MarkAppear.GetComponent<UILabel>().text = KKUISystem.Instance.m_ShopShowDate[g].costCount.ToString();

                    UITexture UITexture = objIcon.transform.Find("ShopBg").GetComponent<UITexture>();

                    int MouthDayNum = 0;

                    // m_MouthDay picks the button text. For 1 it is SHOP_TITLE_16, for 2 to 34 it
                    // is SHOP_TITLE_15 with the day count, and above 500 it is SHOP_TITLE_17. In
                    // each of these cases the price and icon are hidden. Values of 0 or below, and
                    // 35 to 500, leave the price showing.
                    if (KKUISystem.Instance.m_ShopShowDate[g].mallGoodsId == CST_NORMAL_MONTH_CARD)
                    {
                        MouthDayNum = KKUISystem.Instance.m_MouthDayNum;
                        objIcon.transform.Find("Move/NoUnfold/BuyButton/Mark").GetComponent<UILabel>().text = "0";
                        objIcon.transform.Find("ShopBg").gameObject.SetActive(true);

                        // The background texture is loaded by name from Texture/Activity/.
                        KKUISystem.Instance.SetTexture(UITexture, "Texture/Activity/", "8001");

                        UITexture.MakePixelPerfect();

                        if (KKUISystem.Instance.m_MouthDay == 1)
                        {
                            objIcon.transform.Find("Move/NoUnfold/BuyButton/Icon1").gameObject.SetActive(false);
                            MarkAppear.SetActive(false);
                            MarkTip.SetActive(true);
                            MarkTip.GetComponent<UILabel>().text = Localization.Get("SHOP_TITLE_16");
                        }
                        else if (KKUISystem.Instance.m_MouthDay > 1 && KKUISystem.Instance.m_MouthDay < 35)
                        {
                            objIcon.transform.Find("Move/NoUnfold/BuyButton/Icon1").gameObject.SetActive(false);
                            MarkAppear.SetActive(false);
                            MarkTip.SetActive(true);
                            MarkTip.GetComponent<UILabel>().text = string.Format(Localization.Get("SHOP_TITLE_15"), KKUISystem.Instance.m_MouthDay);
                        }
                        else if (KKUISystem.Instance.m_MouthDay > 500)
                        {
                            objIcon.transform.Find("Move/NoUnfold/BuyButton/Icon1").gameObject.SetActive(false);
                            MarkAppear.SetActive(false);
                            MarkTip.SetActive(true);
                            MarkTip.GetComponent<UILabel>().text = Localization.Get("SHOP_TITLE_17");
                        }

                        objIcon.transform.Find("Move/NoUnfold/Explanation/Name1").GetComponent<UILabel>().text = string.Format(Localization.Get("SHOP_TITLE_24"), MouthDayNum);
                    }
                    else if (KKUISystem.Instance.m_ShopShowDate[g].mallGoodsId == CST_LIFE_MONTH_CARD)
                    {
                        MouthDayNum = KKUISystem.Instance.m_MouthDayNum;
                        objIcon.transform.Find("Move/NoUnfold/BuyButton/Mark").GetComponent<UILabel>().text = "1";
                        objIcon.transform.Find("ShopBg").gameObject.SetActive(true);

                        KKUISystem.Instance.SetTexture(objIcon.transform.Find("ShopBg").GetComponent<UITexture>(), "Texture/Activity/", "8002");
                        UITexture.MakePixelPerfect();

                        // This card checks only the above-500 case.
                        if (KKUISystem.Instance.m_MouthDay > 500)
                        {
                            objIcon.transform.Find("Move/NoUnfold/BuyButton/Icon1").gameObject.SetActive(false);
                            MarkAppear.SetActive(false);
                            MarkTip.SetActive(true);
                            MarkTip.GetComponent<UILabel>().text = Localization.Get("SHOP_TITLE_17");
                        }

                        objIcon.transform.Find("Move/NoUnfold/Explanation/Name1").GetComponent<UILabel>().text = string.Format(Localization.Get("SHOP_TITLE_24"), MouthDayNum);
                    }
                    else if (KKUISystem.Instance.m_ShopShowDate[g].mallGoodsId == CST_VIP_MONTH_CARD)
                    {
                        // The VIP month card reads its own counters, m_VipMouthDayNum and
                        // m_VipMouthDay, and has no above-500 case.
                        MouthDayNum = KKUISystem.Instance.m_VipMouthDayNum;
                        objIcon.transform.Find("Move/NoUnfold/BuyButton/Mark").GetComponent<UILabel>().text = "2";
                        objIcon.transform.Find("ShopBg").gameObject.SetActive(true);

                        KKUISystem.Instance.SetTexture(UITexture, "Texture/Activity/", "8003");
                        UITexture.MakePixelPerfect();

                        if (KKUISystem.Instance.m_VipMouthDay == 1)
                        {
                            objIcon.transform.Find("Move/NoUnfold/BuyButton/Icon1").gameObject.SetActive(false);
                            MarkAppear.SetActive(false);
                            MarkTip.SetActive(true);
                            MarkTip.GetComponent<UILabel>().text = Localization.Get("SHOP_TITLE_16");
                        }
                        else if (KKUISystem.Instance.m_VipMouthDay > 1 && KKUISystem.Instance.m_VipMouthDay < 35)
                        {
                            objIcon.transform.Find("Move/NoUnfold/BuyButton/Icon1").gameObject.SetActive(false);
                            MarkAppear.SetActive(false);
                            MarkTip.SetActive(true);
                            MarkTip.GetComponent<UILabel>().text = string.Format(Localization.Get("SHOP_TITLE_15"), KKUISystem.Instance.m_VipMouthDay);
                        }
                        objIcon.transform.Find("Move/NoUnfold/Explanation/Name1").GetComponent<UILabel>().text = string.Format(Localization.Get("SHOP_TITLE_24"), MouthDayNum);
                    }

                    // Bg1 is shown on every card of this tab.
                    objIcon.transform.Find("Bg1").gameObject.SetActive(true);

                    m_DicCardIcon.Add(num, objIcon);
                }
            }
        }
    }

    /// <summary>
    /// Reads the price from Name and the card code from Mark. An empty Name leaves the price at 0.
    /// A Mark that still holds a raw key is not "2", so it takes the first branch and matches
    /// neither "0" nor "1".
    /// </summary>
    void OnClickBuyMonthCradsButton(GameObject obj)
    {
        m_MouhtsCards = 0;
        int GetGiftId = 0;
        int MouthDay = 0;
        string GetIndexText = obj.transform.Find("Name").GetComponent<UILabel>().text;
        string GetName1 = obj.transform.Find("Mark").GetComponent<UILabel>().text;
        if (GetIndexText != string.Empty)
        {
            // int.Parse throws if the label is not a number, but SetOther fills it from costCount.
            MouthDay = int.Parse(GetIndexText);
            m_MouhtsCards = MouthDay;
        }

        // 永久月卡不可购买
        if (GetName1 != "2")
        {
            // While m_MouthDay is above 500, both the normal card and code "1" show the
            // SHOP_TITLE_18 popup instead of ordering.
            if (KKUISystem.Instance.m_MouthDay > 500)
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("SHOP_TITLE_18"));
                return;
            }

            // 普通30天月卡
            if (GetName1 == "0")
            {
                // The normal card is ordered only when m_MouthDay is 0 or less. Code "1" orders
                // with no such day check.
                if (KKUISystem.Instance.m_MouthDay <= 0)
                {
                    GetOrderId(CST_NORMAL_MONTH_CARD, MouthDay);
                }
                else
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("SHOP_TITLE_18"));
                }
            }
            else if (GetName1 == "1")
            {
                GoToAllDayMonthCrads();
            }
        }
        else
        {
            // The VIP month card is ordered only when m_VipMouthDay is 0 or less.
            if (KKUISystem.Instance.m_VipMouthDay <= 0)
            {
                GetOrderId(CST_VIP_MONTH_CARD, MouthDay);
            }
            else
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("SHOP_TITLE_18"));
            }
        }
    }

    // 获取永久月卡
    void GoToAllDayMonthCrads()
    {
        // Uses the price that OnClickBuyMonthCradsButton stored just before calling here.
        GetOrderId(CST_LIFE_MONTH_CARD, m_MouhtsCards);
    }

    void OnClickBuyButton(GameObject obj)
    {
        string Index = obj.transform.Find("Mark").GetComponent<UILabel>().text;
        int NumIndex = int.Parse(Index);
        // The Mark value plus 6 selects the SetResp case, so Mark "3" gives case 9, a single hero
        // summon in mode 3.
        LotteryStyle = NumIndex + 6;
        SetResp(LotteryStyle);
    }

    /// <summary>
    /// Stores the key and the button for the 7101 reply before ordering. Indexing m_ShopShowDate
    /// throws if the key is missing.
    /// </summary>
    void OnClickBuyDianmondButton(GameObject obj)
    {
        string Index = obj.transform.Find("Mark").GetComponent<UILabel>().text;
        int NumIndex = int.Parse(Index);
        m_DiamondNum = NumIndex;
        m_DiamondObj = obj;
        GetOrderId(KKUISystem.Instance.m_ShopShowDate[NumIndex].mallGoodsId, KKUISystem.Instance.m_ShopShowDate[NumIndex].costCount);
    }

    void OnClickBuyGoldButton(GameObject obj)
    {
        string Index = obj.transform.Find("Mark").GetComponent<UILabel>().text;
        int NumIndex = int.Parse(Index);
        // The loop only checks that the key exists. OpenRechargeDiamond receives the cost, and the
        // gold request is sent only when it returns true.
        foreach (int g in KKUISystem.Instance.m_ShopShowDate.Keys)
        {
            if (g == NumIndex)
            {
                if (KKUISystem.Instance.OpenRechargeDiamond(KKUISystem.Instance.m_ShopShowDate[NumIndex].costCount))
                {
                    BuyMoneyCS msg = new BuyMoneyCS();
                    msg.goodsId = KKUISystem.Instance.m_ShopShowDate[NumIndex].mallGoodsId;
                    HttpMgr.HttpCmdRequest<BuyMoneyCS>(ProtocolId.E_RECHARGE_GOLD_MSG_7102, msg, true);
                }
                break;
            }
        }
    }

    void OnClickBuyEquipmentButton(GameObject obj)
    {
        // Case 14 is a single item lottery in mode 3.
        LotteryStyle = 14;
        SetResp(LotteryStyle);
    }

    // 清除容器数据
    void ClearDictionaryDate()
    {
        // Object.Destroy takes effect after the current frame's update, so destroyed objects can
        // still be found until then.
        foreach (int GetT in m_ScrollViewObj.Keys)
        {
            if (m_ScrollViewObj[GetT] != null)
            {
                UnityEngine.Object.Destroy(m_ScrollViewObj[GetT]);
            }
        }
        m_ScrollViewObj.Clear();

        foreach (int n in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[n] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardIcon[n]);
            }
        }
        m_DicCardIcon.Clear();

        // Also destroys the VIP overlay and resets m_VipPage, so every tab switch closes the
        // overlay's objects.
        ClearVipDate();
    }

    // Vip
    void ClearVipDate()
    {
        // Destroying the overlay also destroys its reward icons in m_VIPGetItems, which
        // SetVipPackage then skips through Unity's null check.
        foreach (int GetT in m_VipTip.Keys)
        {
            if (m_VipTip[GetT] != null)
            {
                UnityEngine.Object.Destroy(m_VipTip[GetT]);
            }
        }

        foreach (int WT in m_VipTipSub.Keys)
        {
            if (m_VipTipSub[WT] != null)
            {
                UnityEngine.Object.Destroy(m_VipTipSub[WT]);
            }
        }

        m_VipTip.Clear();
        m_VipTipSub.Clear();
        m_VipPage = 0;
    }

    void SetVipDate()
    {
        // Shown values come from the KKUISystem copy that the 7401 reply fills.
        m_KKShop.m_VipLv.text = KKUISystem.Instance.m_Vip.vipLv.ToString();
        m_KKShop.m_VipProgress.value = KKUISystem.Instance.m_Vip.vipRate;

        // The check uses KKPlayer's level. At 15 or above, KKDRAGONCORRIDOR_TITLE_44 replaces the
        // "next level" cost text.
        if (KKPlayer.sharedInstance().GetVipLv() >= 15)
        {
            m_KKShop.m_NextVip.text = Localization.Get("KKDRAGONCORRIDOR_TITLE_44");
        }
        else
        {
            m_KKShop.m_NextVip.text = Localization.Get("SHOP_TITLE_12") + KKUISystem.Instance.m_Vip.vipNeedCrystal.ToString() + Localization.Get("SHOP_DIAMOND");
        }

        // Forces m_bVipUI to false so OcClickVipBtn takes its open branch, then clears the request
        // flag.
        if (KKUISystem.Instance.m_bEnterShopVip)
        {
            m_bVipUI = false;
            OcClickVipBtn();
            KKUISystem.Instance.m_bEnterShopVip = false;
        }
    }

    // 抽卡物品
    public void SetResp(int id)
    {
        // Single hero summon uses cases 1, 3 and 9 to 13 (modes 2, 1, 3 to 7), and ten summons use
        // cases 2 and 4 (modes 2, 1). Single item lottery uses cases 5, 7 and 14 (modes 2, 1, 3),
        // and ten-item lottery uses 6 and 8 (modes 2, 1). Case 15 asks for VIP info, and cases 16
        // and 17 send month-card types 0 and 1. Any other id sends nothing.
        switch (id)
        {
            case 1:
                SummonHeroCS msg1 = new SummonHeroCS();
                msg1.mode = 2;
                HttpMgr.HttpCmdRequest<SummonHeroCS>(ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, msg1, true);
                break;
            case 2:
                SummonHeroTenCS msg2 = new SummonHeroTenCS();
                msg2.mode = 2;
                HttpMgr.HttpCmdRequest<SummonHeroTenCS>(ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, msg2, true);
                break;
            case 3:
                SummonHeroCS msg3 = new SummonHeroCS();
                msg3.mode = 1;
                HttpMgr.HttpCmdRequest<SummonHeroCS>(ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, msg3, true);
                break;
            case 4:
                SummonHeroTenCS msg4 = new SummonHeroTenCS();
                msg4.mode = 1;
                HttpMgr.HttpCmdRequest<SummonHeroTenCS>(ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, msg4, true);
                break;
            case 5:
                ItemLotteryCS msg5 = new ItemLotteryCS();
                msg5.mode = 2;
                HttpMgr.HttpCmdRequest<ItemLotteryCS>(ProtocolId.E_RECHARGE_GOOD_ONE_MSG_7301, msg5, true);
                break;
            case 6:
                ItemLotteryTenCS msg6 = new ItemLotteryTenCS();
                msg6.mode = 2;
                HttpMgr.HttpCmdRequest<ItemLotteryTenCS>(ProtocolId.E_RECHARGE_GOOD_TEN_MSG_7302, msg6, true);
                break;
            case 7:
                ItemLotteryCS msg7 = new ItemLotteryCS();
                msg7.mode = 1;
                HttpMgr.HttpCmdRequest<ItemLotteryCS>(ProtocolId.E_RECHARGE_GOOD_ONE_MSG_7301, msg7, true);
                break;
            case 8:
                ItemLotteryTenCS msg8 = new ItemLotteryTenCS();
                msg8.mode = 1;
                HttpMgr.HttpCmdRequest<ItemLotteryTenCS>(ProtocolId.E_RECHARGE_GOOD_TEN_MSG_7302, msg8, true);
                break;
            case 9:
                SummonHeroCS msg9 = new SummonHeroCS();
                msg9.mode = 3;
                HttpMgr.HttpCmdRequest<SummonHeroCS>(ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, msg9, true);
                break;
            case 10:
                SummonHeroCS msg10 = new SummonHeroCS();
                msg10.mode = 4;
                HttpMgr.HttpCmdRequest<SummonHeroCS>(ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, msg10, true);
                break;
            case 11:
                SummonHeroCS msg11 = new SummonHeroCS();
                msg11.mode = 5;
                HttpMgr.HttpCmdRequest<SummonHeroCS>(ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, msg11, true);
                break;
            case 12:
                SummonHeroCS msg12 = new SummonHeroCS();
                msg12.mode = 6;
                HttpMgr.HttpCmdRequest<SummonHeroCS>(ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, msg12, true);
                break;
            case 13:
                SummonHeroCS msg13 = new SummonHeroCS();
                msg13.mode = 7;
                HttpMgr.HttpCmdRequest<SummonHeroCS>(ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, msg13, true);
                break;
            case 14:
                ItemLotteryCS msg14 = new ItemLotteryCS();
                msg14.mode = 3;
                HttpMgr.HttpCmdRequest<ItemLotteryCS>(ProtocolId.E_RECHARGE_GOOD_ONE_MSG_7301, msg14, true);
                break;
            case 15:
                GetVipInfoCS msg15 = new GetVipInfoCS();
                HttpMgr.HttpCmdRequest<GetVipInfoCS>(ProtocolId.E_RECHARGE_Vip_MSG_7401, msg15, true);
                break;
            case 16:
                BugMonthCardCS msg16 = new BugMonthCardCS();
                msg16.type = 0;
                HttpMgr.HttpCmdRequest<BugMonthCardCS>(ProtocolId.E_RECHARGE_MONTHCARD_MSG_7105, msg16, true);
                break;
            case 17:
                BugMonthCardCS msg17 = new BugMonthCardCS();
                msg17.type = 1;
                HttpMgr.HttpCmdRequest<BugMonthCardCS>(ProtocolId.E_RECHARGE_MONTHCARD_MSG_7105, msg17, true);
                break;
        }
    }

    void OnDiamondResp(KKProtocol.RspMsgCntx msgCntx)
    {
        // Every network reply on the channel arrives here. Nothing is handled while m_bResp is
        // false.
        if (!KKUISystem.Instance.m_bResp)
        {
            return;
        }

        // Every case shows the server's ErrSC text when the reply code is not 0.
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_RECHARGE_SHOPDATE_MSG_7100:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    // Only the first successful mall-data reply draws. InitDate already cleared
                    // the tabs and drew nothing on this path. Of the start flags, only m_isTopGlod
                    // is cleared here.
                    if (m_bUpData)
                    {
                        MallInfoSC msg = new MallInfoSC();
                        KKProtocol.PBDeserialize<MallInfoSC>(msg, msgCntx.cmd);

                        // These counters drive the month-card texts and buy checks in SetOther and
                        // OnClickBuyMonthCradsButton.
                        KKUISystem.Instance.m_MouthDay = msg.monthcard;
                        KKUISystem.Instance.m_VipMouthDay = msg.vipmonthcard;
                        KKUISystem.Instance.m_MouthDayNum = msg.monthcardnum;
                        KKUISystem.Instance.m_VipMouthDayNum = msg.vipmonthcardnum;
                        m_ServerTime = msg.serverTime;
                        if (KKUISystem.Instance.m_isTopDiamond)
                        {
                            m_KKShop.m_DiamondToggle.value = true;
                            SetDiamond();
                        }
                        else if (KKUISystem.Instance.m_isTopGlod)
                        {
                            m_KKShop.m_DiamondToggle.value = false;
                            m_KKShop.m_GlodToggle.value = true;
                            VipPackages();
                            KKUISystem.Instance.m_isTopGlod = false;
                        }
                        else if (KKUISystem.Instance.m_isTopMonthCards)
                        {
                            m_KKShop.m_DiamondToggle.value = false;
                            m_KKShop.m_MonthCardsToggle.value = true;
                            SetOther();
                        }
                        else
                        {
                            SetDiamond();
                        }
                        m_bUpData = false;
                    }
                }
                break;
            case ProtocolId.E_RECHARGE_DIAMOND_MSG_7101:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    PrepaidSC msg = new PrepaidSC();

                    KKProtocol.PBDeserialize<PrepaidSC>(msg, msgCntx.cmd);
                    // Finds the entry that the last diamond click stored. If it was a double
                    // offer, the flag is cleared in the shared data and the badge is flipped on
                    // the stored button.
                    foreach (int g in KKUISystem.Instance.m_ShopShowDate.Keys)
                    {
                        if (m_DiamondNum == g)
                        {
                            if (KKUISystem.Instance.m_ShopShowDate[g].displayPage == 2 && KKUISystem.Instance.m_ShopShowDate[g].isdouble)
                            {
                                KKUISystem.Instance.m_ShopShowDate[g].isdouble = false;
                                if (m_DiamondObj != null)
                                {
                                    m_DiamondObj.transform.Find("Two").gameObject.SetActive(false);
                                    m_DiamondObj.transform.Find("Name1").gameObject.SetActive(true);
                                }
                            }
                        }
                    }

                    // Tells the activity manager about the purchase, and refreshes the activity or
                    // star-level windows when they are open.
                    KKUISystem.Instance.m_KKActivityIngMgr.SetResp(2, 0, 0);
                    if (KKUISystem.Instance.parentTran.Find("KKActivity") != null)
                    {
                        KKUISystem.Instance.m_KKActivityMgr.InitVipData();
                        KKUISystem.Instance.m_KKActivityMgr.InitDateHttp();
                    }

                    if (KKUISystem.Instance.parentTran.Find("KKStarLv") != null)
                    {
                        KKUISystem.Instance.m_KKActivityMgr.InitVipData();
                        KKUISystem.Instance.m_KKActivityMgr.InitStarDate();
                    }
                }
                // Runs on both the error path and the success path, so the VIP header is always
                // refreshed after a diamond reply.
                SetResp(15);
                break;
            case ProtocolId.E_RECHARGE_GOLD_MSG_7102:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    // The gold reply is only deserialized; no UI changes here.
                    BuyMoneySC msg = new BuyMoneySC();
                    KKProtocol.PBDeserialize<BuyMoneySC>(msg, msgCntx.cmd);
                }
                break;
            case ProtocolId.E_RECHARGE_Vip_MSG_7401:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    GetVipInfoSC msg = new GetVipInfoSC();
                    KKProtocol.PBDeserialize<GetVipInfoSC>(msg, msgCntx.cmd);
                    // Stores the VIP values before SetVipDate reads them.
                    KKUISystem.Instance.m_Vip.vipLv = msg.vipLv;
                    KKUISystem.Instance.m_Vip.vipRate = msg.vipRate;
                    KKUISystem.Instance.m_Vip.vipNeedCrystal = msg.vipNeedCrystal;

                    SetVipDate();
                }
                break;
            case ProtocolId.E_RECHARGE_MONTHCARD_MSG_7105:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    BugMonthCardSC msg = new BugMonthCardSC();
                    KKProtocol.PBDeserialize<BugMonthCardSC>(msg, msgCntx.cmd);

                    // Type 2 updates the VIP-card days, and any other type updates the normal-card
                    // days.
                    if (msg.monthCardType != 2)
                        KKUISystem.Instance.m_MouthDay = msg.monthCardDay;
                    else
                        KKUISystem.Instance.m_VipMouthDay = msg.monthCardDay;

                    // The month-card tab is rebuilt only when the returned days are above 0.
                    if (msg.monthCardDay > 0)
                    {
                        ClearDictionaryDate();
                        SetOther();
                    }
                }
                break;
            case ProtocolId.E_SHOP_VIP_PACKAGE_6304:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    VipGetAwardSC msg = new VipGetAwardSC();
                    KKProtocol.PBDeserialize<VipGetAwardSC>(msg, msgCntx.cmd);

                    // If the overlay is open, the claim button switches to the Bg look, which
                    // OnClickVipPackage treats as not claimable.
                    if ((bool)KKUISystem.Instance.parentTran.Find("KKShop/KKShopVipTip"))
                    {
                        KKUISystem.Instance.parentTran.Find("KKShop/KKShopVipTip/Bg/Get/BuyButton/Bg").gameObject.SetActive(true);
                        KKUISystem.Instance.parentTran.Find("KKShop/KKShopVipTip/Bg/Get/BuyButton/Bg1").gameObject.SetActive(false);
                    }

                    // Marks the claimed level as state 1, so SetVipPackage will show it as not
                    // claimable.
                    foreach (int mv in KKSingleton<KKUIDataMgr>.Instance.m_VipReward.Keys)
                    {
                        if (m_GetNowVipLv == KKSingleton<KKUIDataMgr>.Instance.m_VipReward[mv].vipId)
                        {
                            KKSingleton<KKUIDataMgr>.Instance.m_VipReward[mv].state = 1;
                        }
                    }

                    bool ActivityVipState = false;
                    int num = 0;

                    // ActivityVipState becomes true if any unclaimed reward at or below the
                    // player's current level is left.
                    foreach (int mv in KKSingleton<KKUIDataMgr>.Instance.m_VipReward.Keys)
                    {
                        if (KKSingleton<KKUIDataMgr>.Instance.m_VipReward[mv].state == 0)
                        {
                            if (KKSingleton<KKUIDataMgr>.Instance.m_VipReward[mv].vipId <= KKUISystem.Instance.m_Vip.vipLv)
                                ActivityVipState = true;
                        }
                    }

                    // When none are left, the red-tip entry under key 180000051 is destroyed and
                    // removed. If no red tips remain, the activity red flag is cleared, and the
                    // city red point is cleared too when CityUIRoot exists.
                    if (!ActivityVipState)
                    {
                        if (KKUISystem.Instance.m_KKActivityIngMgr.m_DicCardRedTipList.ContainsKey(180000051))
                        {
                            UnityEngine.Object.Destroy(KKUISystem.Instance.m_KKActivityIngMgr.m_DicCardRedTipList[180000051]);
                            KKUISystem.Instance.m_KKActivityIngMgr.m_DicCardRedTipList.Remove(180000051);
                        }

                        // Counts the remaining red tips, the same value as Count.
                        foreach (int mv in KKUISystem.Instance.m_KKActivityIngMgr.m_DicCardRedTipList.Keys)
                        { num++; }

                        if (num == 0)
                        {
                            KKUISystem.Instance.m_isRedActivity_1 = false;
                            if (GameObject.Find("CityUIRoot"))
                            {
                                KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING_1);
                            }
                        }
                    }
                }
                break;
            case ProtocolId.E_SHOP_VIP_BUYPACKAGE_7402:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    BuyVipGiftSC msg = new BuyVipGiftSC();
                    KKProtocol.PBDeserialize<BuyVipGiftSC>(msg, msgCntx.cmd);
                    // Lowers lastBuyTimes for the gift whose order was bought. VipPackages then
                    // rebuilds the list, which drops a gift once its count reaches 0.
                    foreach (int mv in KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel.Keys)
                    {
                        if (KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mv].vipGiftOrder == m_VIPpackAgeId)
                        {
                            KKSingleton<KKUIDataMgr>.Instance.m_MallVipGiftModel[mv].lastBuyTimes--;
                        }
                    }
                    VipPackages();
                }
                break;
        }
    }

    /// <summary>
    /// Hands the goods id and price to KKAndroidSdkMgr. The diamond click stores m_DiamondNum and
    /// m_DiamondObj before calling here.
    /// </summary>
    void GetOrderId(int goodId, int price)
    {
        KKAndroidSdkMgr.GetOrderId(goodId, price);
    }
}
