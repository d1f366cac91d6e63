/*
 * Drives the running game through GameSession to check the shops, the mall, the welfare growth
 * fund and the first recharge window. Each test enters the city and opens a window by clicking
 * scene paths built from the constants below. It waits until the server-filled rows exist, then
 * buys through Click or Confirm. Finally it compares currency-bar label text and KKItemDataMgr
 * backpack counts. The asserts assume a starting balance of 12000 gold, 300 crystal and 500 honor.
 * The private helpers at the end keep one order: open, wait for rows, step the clock, then click.
 * Confirm adds the query window's yes button to that order.
 */
using protocol;
using UnityEngine;
using Xunit;

/// <summary>
/// 商店与充值: 冒险家商店, 神秘商店, VIP商店, 荣誉商店, 商城 (KKShop), 首充; 货架来自服务器, 买下的东西进背包, 花费显示在货币栏
/// </summary>
public class ShopTests
{
    /// <summary>
    /// HUD prefix ending in a slash, so button names are appended directly. Renaming an object in
    /// the scene breaks every path built on that prefix.
    /// </summary>
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    /// <summary>
    /// This path contains spaces and parentheses, so the click command that uses it wraps it in
    /// escaped quotes.
    /// </summary>
    private const string CST_SHOP_BUILDING = "CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/RiskShopItem/BuildingCollider";
    /// <summary>
    /// The currency labels are read as text, so asserts compare strings such as "11900", not
    /// numbers.
    /// </summary>
    private const string CST_GOLD = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel";
    private const string CST_CRYSTAL = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_crystalLabel";
    private const string CST_PVP_BOOK = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_pvpBookNumLabel";
    private const string CST_WINDOWS = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    /// <summary>
    /// Window paths end in "(Clone)/" because the windows are instantiated prefabs. TrimEnd('/') is
    /// used wherever the window object itself must be found.
    /// </summary>
    private const string CST_RISKER = CST_WINDOWS + "RiskerShopWindow(Clone)/";
    private const string CST_RISKER_ROWS = CST_RISKER + "m_riskerShopPanel/ItemGrid/";
    /// <summary>
    /// The honor, mystical and VIP pages end in the node "0". Its children are the shelf rows, and
    /// Row picks them by position.
    /// </summary>
    private const string CST_HONOR_PAGE = CST_RISKER + "m_arenaShopPanel/m_itemNode/0";
    private const string CST_MYSTICAL_PAGE = CST_WINDOWS + "MysticalShopPanel(Clone)/m_itemNode/0";
    private const string CST_VIP_PAGE = CST_WINDOWS + "VipShopPanel(Clone)/m_itemNode/0";
    private const string CST_MALL = CST_WINDOWS + "KKShop/";
    private const string CST_MALL_ROWS = CST_MALL + "Scroll View/Grid";
    /// <summary>
    /// The popup, query and first recharge windows are looked up from their own root names, not
    /// under CST_WINDOWS.
    /// </summary>
    private const string CST_POPUP = "PopupWindow_UI Root(Clone)/m_contentLabel";
    private const string CST_QUERY = "QueryWindow_UI Root(Clone)/";
    private const string CST_FIRST_RECHARGE = "FirstRechargeWindow_UI Root(Clone)/";

    /// <summary>
    /// Backpack item id of the potion, bought from the first risker row and the first honor row.
    /// </summary>
    private const int CST_POTION = 100300001;
    /// <summary>
    /// Player id given to SetPaid to raise this player to VIP 1.
    /// </summary>
    private const int CST_TESTER = 10001;

    [Fact]
    public void RiskerShopListsServerRowsAndBuyingSpendsGold()
    {
        // The using block disposes the session even when an assert throws.
        using (GameSession game = new GameSession())
        {
            // 主城的商店建筑
            game.EnterCity();
            // The building path has spaces, so the click command needs the quoted form.
            game.Run("click \"" + CST_SHOP_BUILDING + "\"");
            WaitForRiskerRows(game);

            // item0 is the potion priced at 100. item2 is priced in crystal, which the test
            // detects from its icon's sprite name.
            Assert.Equal("伤药", GameSession.Text(CST_RISKER_ROWS + "item0/LbName"));
            Assert.Equal("100", GameSession.Text(CST_RISKER_ROWS + "item0/LbTotalPrice"));
            Assert.Equal("common_icon_crystal", GameHost.Find(CST_RISKER_ROWS + "item2/SpIcon").GetComponent<UISprite>().spriteName);

            game.Run("click " + CST_RISKER_ROWS + "item0/BuyBtn");
            // 12000 minus the 100 price gives 11900. WaitFor polls because the server reply lands
            // later.
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "11900", "the gold spent");
            Assert.Equal(6, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(CST_POTION));
        }
    }

    [Fact]
    public void RiskerShopRefusesTooLittleGoldAndSoldOutRows()
    {
        using (GameSession game = new GameSession())
        {
            OpenRiskerShop(game);

            // 学习机 20000 金币, 只有 12000
            game.Run("click " + CST_RISKER_ROWS + "item4/BuyBtn");
            // The refusal only shows in the popup. The unchanged 12000 then proves no gold was
            // taken.
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "金币不足", "the gold error");
            Assert.Equal("12000", GameSession.Text(CST_GOLD));

            // 进化石碎片只剩 1 个: 第一次买到, 第二次售完
            game.Run("click " + CST_RISKER_ROWS + "item5/BuyBtn");
            // The shard costs 500: 12000 − 500 = 11500.
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "11500", "the first buy");
            game.Run("click " + CST_RISKER_ROWS + "item5/BuyBtn");
            // The second click on the same row must not charge, so gold still reads 11500
            // afterwards.
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "商品已售完", "the sold-out error");
            Assert.Equal("11500", GameSession.Text(CST_GOLD));
            // 130100001 is the shard's item id. The test expects 7 after the single successful
            // buy.
            Assert.Equal(7, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(130100001));
        }
    }

    [Fact]
    public void MysticalShopSellsWholeRowAtDiscountThenShowsItSoldOut()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            // The mystical shop opens from its own HUD button, not from the risker window.
            game.Run("click " + CST_HUD + "m_mysticalShopBtn");
            // Waiting for index 7 means the whole eight-row shelf is built, not just its first
            // row.
            game.WaitFor(() => Row(CST_MYSTICAL_PAGE, 7) != null, "the mystical shop rows");
            Assert.Equal("火尾蜥碎片", Label(Row(CST_MYSTICAL_PAGE, 0), "m_itemNameLabel"));

            // This shop asks before buying, so Confirm clicks the row and then "yes".
            Confirm(game, Row(CST_MYSTICAL_PAGE, 0));
            // Crystal drops from 300 to 220, so the row costs 80.
            game.WaitFor(() => GameSession.Text(CST_CRYSTAL) == "220", "the crystal spent");
            Assert.Equal(5, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(110100004));

            // 服务器推送的新货架上这一行已售完, 再点只提示
            game.WaitFor(() => Row(CST_MYSTICAL_PAGE, 0) != null && Label(Row(CST_MYSTICAL_PAGE, 0), "m_itemAmountLabel") == "0", "the refreshed rows");
            // A sold-out row only raises a popup and no query window, so a plain Click is enough.
            Click(game, Row(CST_MYSTICAL_PAGE, 0));
            Assert.Equal("已售罄", GameSession.Text(CST_POPUP));
        }
    }

    // VIP 商店的行都要 VIP: 测试自己把小智设为 VIP 1 (付费状态, 替身从不确认付款)
    [Fact]
    public void VipShopOpensFromRiskerShopBuysAndClosesBackToIt()
    {
        using (GameSession game = new GameSession())
        {
            // Runs before the shop opens, so the VIP level is already 1 when the rows are built.
            game.SetPaid<GetVipInfoSC>(CST_TESTER, vip => vip.vipLv = 1);
            OpenRiskerShop(game);
            // The VIP shop is entered from a button inside the risker window.
            game.Run("click " + CST_RISKER + "m_vipEnterBtn");
            game.WaitFor(() => Row(CST_VIP_PAGE, 7) != null, "the vip shop rows");

            Confirm(game, Row(CST_VIP_PAGE, 0));
            // 300 − 260 = 40 crystal for row 0.
            game.WaitFor(() => GameSession.Text(CST_CRYSTAL) == "260", "the crystal spent");
            // The bought row is re-read through Row and now shows amount 0.
            Assert.Equal("0", Label(Row(CST_VIP_PAGE, 0), "m_itemAmountLabel"));

            game.Run("click " + CST_WINDOWS + "VipShopPanel(Clone)/m_closeBtn");
            // Steps 0.2 s so the close has run before the Null check.
            game.Step(0.2f);
            Assert.Null(GameHost.Find(CST_WINDOWS + "VipShopPanel(Clone)"));
            // The risker window must still be active underneath the closed VIP panel.
            Assert.True(GameHost.Find(CST_RISKER.TrimEnd('/')).activeInHierarchy);
        }
    }

    [Fact]
    public void VipShopRowAboveThePlayersVipLevelOffersRechargeInstead()
    {
        using (GameSession game = new GameSession())
        {
            OpenRiskerShop(game);
            game.Run("click " + CST_RISKER + "m_vipEnterBtn");
            game.WaitFor(() => Row(CST_VIP_PAGE, 7) != null, "the vip shop rows");

            // 最后一行要 VIP5, 玩家 VIP0: 询问去充值, 确认后打开商城
            Confirm(game, Row(CST_VIP_PAGE, 7));
            // Confirming the recharge query opens the mall instead of buying the row.
            game.WaitFor(() => GameHost.Find(CST_MALL.TrimEnd('/')) != null, "the mall");
            // Crystal stays at 300 and item 160100004 stays at 0 in the backpack, so nothing was
            // bought.
            Assert.Equal("300", GameSession.Text(CST_CRYSTAL));
            Assert.Equal(0, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(160100004));
        }
    }

    [Fact]
    public void HonorShopSpendsArenaHonorAndRefusesASoldOutRow()
    {
        using (GameSession game = new GameSession())
        {
            OpenRiskerShop(game);
            // The honor page is part of the risker window. Waiting for row 7 ensures all eight
            // rows are there.
            game.WaitFor(() => Row(CST_HONOR_PAGE, 7) != null, "the honor shop rows");
            // Honor is shown by the pvp book label, starting at 500.
            Assert.Equal("500", GameSession.Text(CST_PVP_BOOK));

            Confirm(game, Row(CST_HONOR_PAGE, 0));
            // Row 0 costs 50 honor: 500 → 450.
            game.WaitFor(() => GameSession.Text(CST_PVP_BOOK) == "450", "the honor spent");
            Assert.Equal(10, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(CST_POTION));

            // After one purchase the row is sold out, so a second click only raises the popup.
            Click(game, Row(CST_HONOR_PAGE, 0));
            Assert.Equal("已售罄", GameSession.Text(CST_POPUP));
        }
    }

    // 荣誉商店刷新: VIP 0 一天能刷新 2 次, 第一次花 10 荣誉; 新货架上买完的一行又补满
    [Fact]
    public void HonorShopRefreshSpendsHonorAndRestocksTheShelf()
    {
        using (GameSession game = new GameSession())
        {
            OpenRiskerShop(game);
            game.WaitFor(() => Row(CST_HONOR_PAGE, 7) != null, "the honor shop rows");
            Assert.Equal("今日还可刷新2次", GameSession.Text(CST_RISKER + "m_arenaShopPanel/m_refreshTimesLabel"));
            Confirm(game, Row(CST_HONOR_PAGE, 0));
            game.WaitFor(() => GameSession.Text(CST_PVP_BOOK) == "450", "the honor spent");

            // The refresh button also goes through the query window, hence Confirm.
            Confirm(game, GameHost.Find(CST_RISKER + "m_arenaShopPanel/m_refreshBtn"));
            // The first refresh costs 10: 450 → 440.
            game.WaitFor(() => GameSession.Text(CST_PVP_BOOK) == "440", "the refresh paid");
            // Row 0 was bought down to 0 and shows 5 again on the new shelf.
            game.WaitFor(() => Row(CST_HONOR_PAGE, 0) != null && Label(Row(CST_HONOR_PAGE, 0), "m_itemAmountLabel") == "5", "the restocked shelf");
            Assert.Equal("今日还可刷新1次", GameSession.Text(CST_RISKER + "m_arenaShopPanel/m_refreshTimesLabel"));
        }
    }

    // VIP 商店刷新: VIP 0 一天能刷新 1 次 (10 钻石); 用完后再点询问去充值, 确认后打开商城
    [Fact]
    public void VipShopRefreshesOnceAtVipZeroThenOffersRecharge()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_VIP_SHOP = CST_WINDOWS + "VipShopPanel(Clone)/";
            OpenRiskerShop(game);
            game.Run("click " + CST_RISKER + "m_vipEnterBtn");
            game.WaitFor(() => Row(CST_VIP_PAGE, 7) != null, "the vip shop rows");
            Assert.Equal("今日还可刷新1次", GameSession.Text(CST_VIP_SHOP + "m_refreshTimesLabel"));

            Confirm(game, GameHost.Find(CST_VIP_SHOP + "m_updateBtn"));
            // The refresh costs 10 crystal: 300 → 290.
            game.WaitFor(() => GameSession.Text(CST_CRYSTAL) == "290", "the refresh paid");
            // The count reaching 0 shows the refresh reply has been applied.
            game.WaitFor(() => GameSession.Text(CST_VIP_SHOP + "m_refreshTimesLabel") == "今日还可刷新0次", "the refreshed shelf");

            // With no refreshes left, the same confirm leads to the mall instead of charging.
            Confirm(game, GameHost.Find(CST_VIP_SHOP + "m_updateBtn"));
            game.WaitFor(() => GameHost.Find(CST_MALL.TrimEnd('/')) != null, "the mall");
            // Crystal is still 290, so the second confirm took nothing.
            Assert.Equal("290", GameSession.Text(CST_CRYSTAL));
        }
    }

    // 商城的 VIP 礼包页: 三个礼包都要 VIP, VIP 0 的购买按钮是灰的, 点了不买; 服务器也不卖
    [Fact]
    public void MallVipGiftsAreListedButNotSoldAtVipZero()
    {
        using (GameSession game = new GameSession())
        {
            OpenMall(game);
            // The VipPackage tab switches the mall grid to the gift rows. Index 2 must exist for
            // the three gifts.
            game.Run("click " + CST_MALL + "VipPackage");
            game.WaitFor(() => Row(CST_MALL_ROWS, 2) != null, "the vip gifts");
            // StartsWith is used because the name label holds more text after the level.
            Assert.StartsWith("VIP1礼包", Label(Row(CST_MALL_ROWS, 0), "Move/NoUnfold/Title/Name"));
            Assert.Equal("X100", Label(Row(CST_MALL_ROWS, 0), "Move/NoUnfold/Title/Num2"));

            // Clicking the grey button must not open the query window, which Existing returning
            // null confirms.
            Click(game, Row(CST_MALL_ROWS, 0).transform.Find("Move/NoUnfold/BuyButton").gameObject);
            Assert.Null(GameSession.Existing(CST_QUERY.TrimEnd('/')));
            // Sends the gift 1 purchase straight through HttpMgr, skipping the UI. This exercises
            // the server's own VIP check.
            BuyVipGiftCS cs = new BuyVipGiftCS();
            cs.giftId = 1;
            HttpMgr.HttpCmdRequest<BuyVipGiftCS>(KKNetworkProtocol.ProtocolId.E_SHOP_VIP_BUYPACKAGE_7402, cs, true);
            // The server's refusal arrives as popup text, and crystal stays at 300.
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "VIP等级不足", "the refusal");
            Assert.Equal("300", GameSession.Text(CST_CRYSTAL));
        }
    }

    // 商城的 VIP 特权页: VIP 1 到 15 各一页, 礼包先是玩家自己的 VIP 0, 向右翻到 VIP2
    [Fact]
    public void VipPrivilegePagesListVipOneToFifteen()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_TIP = CST_MALL + "KKShopVipTip/";
            OpenMall(game);
            game.Run("click " + CST_MALL + "Vip/VipPrivilegeButton");
            // One page per VIP level from 1 to 15, so the grid has 15 children.
            Assert.Equal(15, GameHost.Find(CST_TIP + "KKScrollViewHorizontal/Grid").transform.childCount);
            Assert.Equal("VIP0", GameSession.Text(CST_TIP + "Bg/Name"));
            Assert.Equal("每日多 2 次体力购买", GameSession.Text(CST_TIP + "KKScrollViewHorizontal/Grid/0/Name"));

            game.Run("click " + CST_TIP + "RightButton");
            Assert.Equal("VIP2", GameSession.Text(CST_TIP + "Bg/Name"));
        }
    }

    // 商城的 VIP 特权页再点一次回到商城: 金币页按钮又出现, 能买金币
    [Fact]
    public void MallGoldTabComesBackAfterLeavingTheVipPages()
    {
        using (GameSession game = new GameSession())
        {
            OpenMall(game);
            game.Run("click " + CST_MALL + "Vip/VipPrivilegeButton");
            // The gold tab button is hidden while the privilege pages show. A second click on the
            // same button brings it back.
            Assert.False(GameHost.Find(CST_MALL + "Gold Button").activeSelf);
            game.Run("click " + CST_MALL + "Vip/VipPrivilegeButton");
            Assert.True(GameHost.Find(CST_MALL + "Gold Button").activeSelf);
        }
    }

    // 商城的月卡页: 月卡每天的钻石与福利里的月卡福利一样是 60
    [Fact]
    public void MonthCardRowShowsSixtyDiamondsADay()
    {
        using (GameSession game = new GameSession())
        {
            OpenMall(game);
            // OtherButton switches the grid to the month card row.
            game.Run("click " + CST_MALL + "OtherButton");
            game.WaitFor(() => Row(CST_MALL_ROWS, 0) != null, "the month card");
            // m_MouthDayNum on KKUISystem holds the card's daily diamonds, expected to be 60.
            Assert.Equal(60, KKUISystem.Instance.m_MouthDayNum);
            // The row text must equal the localized SHOP_TITLE_24 format filled with 60, so it
            // follows the localization table.
            Assert.Equal(string.Format(Localization.Get("SHOP_TITLE_24"), 60), Label(Row(CST_MALL_ROWS, 0), "Move/NoUnfold/Explanation/Name1"));
        }
    }

    // 福利的成长基金: 1000 钻石买, 钻石不够时询问去充值; 服务器还要 VIP 2, 直接买被拒
    [Fact]
    public void GrowthFundIsShownButNotSoldUnpaid()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_FUND = CST_WINDOWS + "KKActivityIng/ActivityShow/KKScrollViewVertical/Grid/KKActivityIngShow(Clone)/";
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_wealBtn");
            // Welfare list rows are named by activity id. 180000004 is the growth fund, as the
            // asserts below show.
            string item = CST_WINDOWS + "KKActivityIng/ActivityList/KKScrollViewVertical/Grid/180000004";
            game.WaitFor(() => GameSession.Existing(item) != null, "the welfare list");
            game.Run("click " + item);
            Assert.Equal("成长基金", GameSession.Text(CST_FUND + "Name"));
            // The 1000 price is read from Tip5/Num. Tip5 is also the object that Confirm clicks
            // below.
            Assert.Equal("1000", GameSession.Text(CST_FUND + "Tip5/Num"));
            Assert.Equal("训练家达到10级", GameSession.Text(CST_FUND + "0/Tip"));

            // 300 crystal is below the 1000 price, so the query asks to recharge instead of
            // buying.
            Confirm(game, GameHost.Find(CST_FUND + "Tip5"));
            game.WaitFor(() => GameSession.Text(CST_QUERY + "m_content") == "钻石不足，是否前往充值？", "the recharge query");
            // Sends the fund action for activity 180000004 directly, so the server's VIP
            // requirement is checked too.
            ActivityExtActionCS cs = new ActivityExtActionCS();
            cs.activityId = 180000004;
            HttpMgr.HttpCmdRequest<ActivityExtActionCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6509, cs, true);
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "VIP等级不足", "the refusal");
            Assert.Equal("300", GameSession.Text(CST_CRYSTAL));
        }
    }

    [Fact]
    public void MallListsDiamondRowsAndBuysGoldWithDiamonds()
    {
        using (GameSession game = new GameSession())
        {
            OpenMall(game);
            // Row 0 of the default diamond tab shows 60 diamonds in colour markup and 6 on its buy
            // button.
            Assert.Equal("[ffea35]60[-]钻石", Label(Row(CST_MALL_ROWS, 0), "Move/NoUnfold/Title/Num"));
            Assert.Equal("6", Label(Row(CST_MALL_ROWS, 0), "Move/NoUnfold/BuyButton/Name"));

            game.Run("click \"" + CST_MALL + "Gold Button\"");
            Click(game, Row(CST_MALL_ROWS, 0).transform.Find("Move/NoUnfold/BuyButton").gameObject);
            // The first gold row gives 10000 gold for 50 crystal: 12000 → 22000 and 300 → 250.
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "22000", "the gold bought");
            Assert.Equal("250", GameSession.Text(CST_CRYSTAL));
        }
    }

    [Fact]
    public void MallPurchasesThatCannotBePaidChangeNothing()
    {
        using (GameSession game = new GameSession())
        {
            OpenMall(game);

            // 钻石要付人民币: 下了订单, 计费替身从不确认付款
            Click(game, Row(CST_MALL_ROWS, 0).transform.Find("Move/NoUnfold/BuyButton").gameObject);
            // No reply is expected, so a fixed one-second step replaces WaitFor before checking
            // nothing changed.
            game.Step(1.0f);
            Assert.Equal("300", GameSession.Text(CST_CRYSTAL));

            // 120000 金币要 500 钻石, 只有 300: 询问去充值, 不发请求
            game.Run("click \"" + CST_MALL + "Gold Button\"");
            // Gold-tab row 1 needs 500 crystal against the 300 held.
            Click(game, Row(CST_MALL_ROWS, 1).transform.Find("Move/NoUnfold/BuyButton").gameObject);
            game.WaitFor(() => GameSession.Text(CST_QUERY + "m_content") == "钻石不足，是否前往充值？", "the recharge query");
            // An extra second passes before the balances are checked, so a late reply would have
            // shown up.
            game.Step(1.0f);
            Assert.Equal("12000", GameSession.Text(CST_GOLD));
            Assert.Equal("300", GameSession.Text(CST_CRYSTAL));
        }
    }

    [Fact]
    public void FirstRechargeShowsTheTiersAndPayingLeadsToTheMall()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_rechargeBtn");
            // The first tier's label shows the 6 still needed.
            game.WaitFor(() => GameSession.Text(CST_FIRST_RECHARGE + "m_firstPanel/m_rechargeLabel") == "再充值6元即可领取", "the first tier");

            game.Run("click \"" + CST_FIRST_RECHARGE + "m_thirdBtn\"");
            Assert.Equal("再充值168元即可领取", GameSession.Text(CST_FIRST_RECHARGE + "m_thirdPanel/m_rechargeLabel"));
            // Switching to the third tier hides the first panel.
            Assert.False(GameHost.Find(CST_FIRST_RECHARGE + "m_firstPanel").activeSelf);

            // The tier's recharge button leaves the window for the mall.
            game.Run("click \"" + CST_FIRST_RECHARGE + "m_thirdPanel/m_rechargeBtn\"");
            game.WaitFor(() => Row(CST_MALL_ROWS, 0) != null, "the mall's diamond rows");
            Assert.Null(GameHost.Find("FirstRechargeWindow_UI Root(Clone)"));
            // The mall opens on the crystal tab, whose toggle is set.
            Assert.True(GameHost.Find(CST_MALL + "CrystalButton").GetComponent<UIToggle>().value);
        }
    }

    // 主城右侧的商店按钮 (先展开按钮栏)
    private static void OpenRiskerShop(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "m_foldBtn");
        // The shop button is a clone under the right node, reachable once the bar is unfolded.
        game.Run("click " + CST_HUD + "m_rightBtnNode/ShopButton(Clone)");
        WaitForRiskerRows(game);
    }

    private static void WaitForRiskerRows(GameSession game)
    {
        // item5 is the sixth row. Once it exists, rows 0, 2, 4 and 5 used by the tests are there.
        game.WaitFor(() => GameHost.Find(CST_RISKER_ROWS + "item5") != null, "the risker shop rows");
        // 行上的按钮在行的 Start 里接上
        game.Step(0.1f);
    }

    private static void OpenMall(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "m_shopMallBtn");
        // Row 1 is waited for because the tests use rows 0 and 1.
        game.WaitFor(() => Row(CST_MALL_ROWS, 1) != null, "the mall rows");
    }

    // 同名的货架行: 按位置取第 index 个 (未销毁的)
    private static GameObject Row(string parent, int index)
    {
        GameObject go = GameHost.Find(parent);
        // Returns null instead of throwing when the parent is missing or too short, so WaitFor
        // lambdas can poll it.
        return go != null && go.transform.childCount > index ? go.transform.GetChild(index).gameObject : null;
    }

    private static string Label(GameObject row, string path)
    {
        // Throws if the child path or its UILabel is missing, so callers wait for the row first.
        return row.transform.Find(path).GetComponent<UILabel>().text;
    }

    private static void Click(GameSession game, GameObject go)
    {
        // Clicks an object held by reference instead of by path, then steps 0.1 s so its handlers
        // run.
        NGUIHost.Click(go);
        game.Step(0.1f);
    }

    // 点一行, 在询问窗口里点"是" (窗口弹出动画结束后才能点)
    private static void Confirm(GameSession game, GameObject row)
    {
        Click(game, row);
        // The yes button's existence marks the query window as open.
        game.WaitFor(() => GameHost.Find(CST_QUERY + "m_twoBtnRightGo") != null, "the query window");
        game.Step(0.5f);
        // The path has a space, so it is quoted.
        game.Run("click \"" + CST_QUERY + "m_twoBtnRightGo\"");
    }
}
