/*
 * Drives a game session through the temple and blacksmith draws and the ongoing-activity window by
 * sending click commands with full hierarchy paths. It then checks label texts, open windows and
 * the player and backpack data singletons. Every test creates its own GameSession in a using block
 * and enters the city first. The temple is reached through the HUD fold button and then a
 * right-side button, and the extraction window by clicking a building collider on the city map.
 * Results that arrive later are awaited with WaitFor before anything is asserted, and a refused
 * second draw is checked against an unchanged balance.
 */
using Xunit;

/// <summary>
/// 抽取: 神殿与铁匠铺的十连, 抽取结果窗口, 进行中的活动
/// </summary>
public class LotteryTests
{
    /// <summary>
    /// Path prefixes for the city HUD, the building set on the city map and the root below which
    /// windows are created. The building set path holds a space in its "Scroll View(Layer1)"
    /// segment, so clicks under it wrap the whole path in quotes.
    /// </summary>
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_SET = "CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";

    /// <summary>
    /// Ten-draw from the temple's left button. With the gold left afterwards, the 9000-gold
    /// again-draw cannot be paid.
    /// </summary>
    [Fact]
    public void LightTempleTenDrawShowsTenPrizesAndAgainNeedsTheGold()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_foldBtn");
            game.Run("click " + CST_HUD + "m_rightBtnNode/EgeButton(Clone)");
            game.Step(1.0f);

            game.Run("click " + CST_UI + "KKLightTemple/Body/Left/TenBtn");
            string result = CST_UI + "KKLotteryResult/Body/ShowLotteryTen/Pos/";
            //十个道具一个个亮出后, 再来一次的按钮是金币十连
            game.WaitFor(() => GameSession.Text(CST_UI + "KKLotteryResult/Body/AgainrButton/Num") == "9000", "the again button");
            // These labels are read only after the wait. The again button's data label reads 2,
            // and the Pos2 item shows an amount of 1.
            Assert.Equal("2", GameSession.Text(CST_UI + "KKLotteryResult/Body/AgainrButton/data"));
            Assert.Equal("1", GameSession.Text(result + "Pos2/KKItemIcon(Clone)/UIItemIconSet(Clone)/AmountLabel"));
            // 3000 gold is below the 9000 shown on the again button, which is why the next click
            // opens the buy-gold window instead of drawing.
            Assert.Equal(3000, KKPlayer.sharedInstance().GetGold());
            Assert.Equal(9, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(130100001));

            //再来十连: 金币不够, 不抽而打开点金
            game.Run("click " + CST_UI + "KKLotteryResult/Body/AgainrButton");
            // Both windows exist at once: the buy-gold window opens while the result window stays.
            Assert.NotNull(GameSession.Existing("BuyGoldWindow_UI Root(Clone)"));
            Assert.NotNull(GameSession.Existing(CST_UI + "KKLotteryResult"));
        }
    }

    [Fact]
    public void BlacksmithTenExtractShowsTenItemsAndNeedsTheGold()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click \"" + CST_SET + "LightTempleItem/BuildingCollider\"");
            game.Step(0.5f);
            string window = CST_UI + "ExtractequipmentWindow(Clone)/";
            game.Run("click " + window + "m_goldTenExtractBtn");
            string last = window + "m_tenItemNode/UIMateralForgingSlot(Clone)";
            // All slots share one cloned name, so Existing(last) finds one of them. The check
            // climbs to the parent and takes child index 9, the tenth slot, and all ten are shown
            // only when that slot is active. The null check comes first so the predicate never
            // touches a slot that is not built yet.
            game.WaitFor(() => GameSession.Existing(last) != null && GameSession.Existing(last).transform.parent.GetChild(9).gameObject.activeSelf, "the ten items");
            // Item names carry NGUI color markup, [rrggbb] before the text and [-] after it, so
            // the expected strings include the tags.
            Assert.Equal("[50ff48]精铁[-]", GameSession.Text(last + "/m_MateralNameLabel"));
            Assert.Equal("9000", GameSession.Text(window + "m_tenNeedNumAgainLabel"));
            Assert.Equal(16, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(100200001));

            //再来十连: 只剩 3000 金币, 服务器不给抽
            game.Step(2.0f);
            game.Run("click " + window + "m_goldTenAgainExtractBtn");
            game.WaitFor(() => GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel") == "金币不足", "the refusal");
            // The refused draw leaves the balance at 3000.
            Assert.Equal(3000, KKPlayer.sharedInstance().GetGold());
        }
    }

    //神殿右栏的 VIP 抽取 (mode 3): 要 VIP 1 (测试自己设的付费状态); 付 200 钻石, 抽到的精灵显示在结果里
    [Fact]
    public void VipDrawPaysItsDiamonds()
    {
        using (GameSession game = new GameSession())
        {
            // The VIP level is set before EnterCity, so the city is entered already at VIP 1,
            // which the right-column draw needs.
            game.SetPaid<protocol.GetVipInfoSC>(10001, vip => vip.vipLv = 1);
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_foldBtn");
            game.Run("click " + CST_HUD + "m_rightBtnNode/EgeButton(Clone)");
            game.Step(1.0f);

            game.Run("click " + CST_UI + "KKLightTemple/Body/Right/OneBtn");
            // 100 is the crystal balance after the 200-diamond cost, so the draw starts from 300.
            game.WaitFor(() => KKPlayer.sharedInstance().GetCrystal() == 100, "the VIP draw");
            // A single draw shows its prize in ShowLotteryOne as a character review slot, not
            // among the item icons of ShowLotteryTen.
            game.WaitFor(() => GameSession.Existing(CST_UI + "KKLotteryResult/Body/ShowLotteryOne/Pos/UICharacterReviewSlot(Clone)") != null, "the result");
        }
    }

    //钻石池的预览: 钻石能抽到的 (得到精灵的卡牌, 宝箱, 学习机) 都在其他页
    [Fact]
    public void BlacksmithPreviewListsWhatCrystalCanExtract()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click \"" + CST_SET + "LightTempleItem/BuildingCollider\"");
            game.Step(0.5f);
            string window = CST_UI + "ExtractequipmentWindow(Clone)/";
            game.Run("click " + window + "m_crystalPreviewBtn");
            game.Run("click " + window + "m_otherBtn");
            // Slots are named with a three-digit index, so slot002 is the third entry of the other
            // page.
            Assert.Equal("[41d7fe]电光鼠[-]", GameSession.Text(window + "m_otherGrid/slot000/m_MateralNameLabel"));
            Assert.Equal("[50ff48]新手宝箱[-]", GameSession.Text(window + "m_otherGrid/slot002/m_MateralNameLabel"));
        }
    }

    //碎片抽取: 付 10 个物理型英雄碎片抽到力量头带; 魔法型碎片只有 5 个, 服务器不给抽
    [Fact]
    public void FragmentExtractPaysTheFragmentsAndIsRefusedWithoutThem()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click \"" + CST_SET + "LightTempleItem/BuildingCollider\"");
            game.Step(0.5f);
            string window = CST_UI + "ExtractequipmentWindow(Clone)/";
            game.Run("click " + window + "m_friendOnceExtractBtn");
            game.Run("click " + window + "m_pdBtn");
            game.WaitFor(() => GameSession.Text(window + "m_itemNameLabel") == "[50ff48]力量头带[-]", "the extracted item");
            // The count drops to 0 after paying 10 fragments, so the test starts with exactly 10
            // of them.
            Assert.Equal(0, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(110000015));

            game.Run("click " + window + "m_mdBtn");
            game.WaitFor(() => GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel") == "碎片不足", "the refusal");
            // The refusal keeps all 5 fragments of the second kind.
            Assert.Equal(5, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(110000016));
        }
    }

    //神殿免费的钻石抽一次抽到精灵: 精灵加到玩家的精灵里 (1401), 弹出得到精灵的窗口
    [Fact]
    public void APetPrizeJoinsThePetsAndShowsTheGetPetWindow()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_foldBtn");
            game.Run("click " + CST_HUD + "m_rightBtnNode/EgeButton(Clone)");
            game.Step(1.0f);

            game.Run("click " + CST_UI + "KKLightTemple/Body/Between/OneBtn");
            game.WaitFor(() => GameSession.Existing("GetPetWindow_UI Root(Clone)") != null, "the get-pet window");
            Assert.Equal("电光鼠", GameSession.Text("GetPetWindow_UI Root(Clone)/m_nameLabel"));
            // The character list holds 4 entries once the prize has joined.
            Assert.Equal(4, KKCharacterDataMgr.SharedInstance().GetPbCharacterList().Count);
        }
    }

    /// <summary>
    /// Month-card welfare entry in the activity window. It shows a reward amount of 60, and with no
    /// card owned its button leads to the shop.
    /// </summary>
    [Fact]
    public void WealMonthCardGoesToTheShopWithoutACard()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_wealBtn");
            string show = CST_UI + "KKActivityIng/ActivityShow/KKScrollViewVertical/Grid/KKActivityIngShow(Clone)/";
            game.WaitFor(() => GameSession.Existing(show + "Name") != null, "the weal");
            Assert.Equal("月卡福利", GameSession.Text(show + "Name"));
            string button = show + "ActivityStyle/Activity2/GetButton";
            Assert.Equal("60", GameSession.Text(button + "/Pos/KKItemIcon(Clone)/UIItemIconSet(Clone)/AmountLabel"));

            //还没有月卡: 按钮去商城的月卡页
            game.Run("click " + button);
            game.Step(0.5f);
            // The shop is open with its OtherButton toggle on, and the activity window has been
            // closed.
            Assert.True(GameHost.Find(CST_UI + "KKShop/OtherButton").GetComponent<UIToggle>().value);
            Assert.Null(GameSession.Existing(CST_UI + "KKActivityIng"));
        }
    }

    [Fact]
    public void BlacksmithPreviewListsWhatGoldCanExtract()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click \"" + CST_SET + "LightTempleItem/BuildingCollider\"");
            game.Step(0.5f);
            string window = CST_UI + "ExtractequipmentWindow(Clone)/";
            game.Run("click " + window + "m_goldPreviewBtn");
            Assert.Equal("[50ff48]精铁[-]", GameSession.Text(window + "m_forgematerialGrid/slot000/m_MateralNameLabel"));

            //其他页: 不是材料也不是图纸的
            game.Run("click " + window + "m_otherBtn");
            // After the switch, the forge-material grid's first slot no longer exists.
            Assert.Null(GameSession.Existing(window + "m_forgematerialGrid/slot000"));
            Assert.Equal("[50ff48]力量头带[-]", GameSession.Text(window + "m_otherGrid/slot000/m_MateralNameLabel"));
        }
    }
}
