/*
 * Drives the city screen end to end through a GameSession: each test enters the city, acts by
 * clicking scene paths or calling button handlers, moves time on with Step, and polls with WaitFor
 * until a server reply shows up in a data manager or a label. Every path is built from one of the
 * root prefixes below, so renaming a UI node breaks each test that goes through it. Each test
 * opens its own session in a using block. The expected numbers assume the same fresh starting
 * account in every test, with 12000 gold, 300 ore and 300 crystals, as the spend assertions show.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// 主城: 建筑地图与建筑升级, 各建筑的窗口, 系统设置
/// </summary>
public class CityTests
{
    /// <summary>
    /// Root of the main city HUD, which holds the fatigue and power labels, the fold buttons and
    /// the portrait button.
    /// </summary>
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_SETTING = "SystemSetting_Root(Clone)/";
    /// <summary>
    /// Each building item under this node has the children m_buildLogolabel, m_buildLvLabel and
    /// BuildingCollider, which the tests address by name.
    /// </summary>
    private const string CST_SET = "CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    /// <summary>
    /// The currency bar, which holds the gold, ore, crystal and AP labels and their + buttons.
    /// </summary>
    private const string CST_RICHES = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/";

    [Fact]
    public void AllNineBuildingsShowTheirNameAndLevel()
    {
        // The using block disposes the session even when an assertion throws partway through the
        // test.
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            Assert.Equal("据点", GameSession.Text(CST_SET + "BastionItem/m_buildLogolabel"));
            // The bastion starts at level 2, and the upgrade test relies on that: 4000 gold takes
            // it to level 3.
            Assert.Equal("Lv.2", GameSession.Text(CST_SET + "BastionItem/m_buildLvLabel"));
            Assert.Equal("商店", GameSession.Text(CST_SET + "RiskShopItem/m_buildLogolabel"));
            // The seven other buildings are checked only for a non-empty name, not for exact text.
            foreach (string item in new string[] { "MineItem", "BlackSmithItem", "TrainingSchoolItem", "ArenaItem", "LightTowerItem", "LightTempleItem", "TradePostItem" })
            {
                Assert.NotEqual(string.Empty, GameSession.Text(CST_SET + item + "/m_buildLogolabel"));
            }
        }
    }

    //建筑菜单 (返回/升级/进入) 的按钮由建筑建好但没有显示它们的代码: 直接按下据点菜单的升级按钮
    private static void PressUpgrade(GameSession game, string buildingId)
    {
        // The button is found by its name alone, "BottomRightButton_" + id + "_1"; for id 10000000
        // that gives BottomRightButton_10000000_1.
        GameObject button = GameHost.Find("BottomRightButton_" + buildingId + "_1");
        // The clicked GameObject is passed as the delegate's argument, as NGUI's UIEventListener
        // expects; if no handler is set, onClick is null and this call throws.
        UIEventListener.Get(button).onClick(button);
        // The short step lets the upgrade panel build before the caller reads its cost labels.
        game.Step(0.2f);
    }

    [Fact]
    public void UpgradingSpendsGoldAndOreAndTooLittleGoldIsRefused()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            // 10000000 is the id this test pairs with BastionItem: the level check below reads
            // both this id and the bastion's label.
            PressUpgrade(game, "10000000");
            Assert.Equal("4000", GameSession.Text(CST_UI + "BuildingUpdatePanel(Clone)/m_expendGoldNum"));
            Assert.Equal("100", GameSession.Text(CST_UI + "BuildingUpdatePanel(Clone)/m_expendOreNum"));

            game.Run("click " + CST_UI + "BuildingUpdatePanel(Clone)/m_confirmUpdateBtn");
            // The data manager and the map label are awaited separately, because a level change in
            // data alone does not show that the label has redrawn.
            game.WaitFor(() => KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000000) == 3, "the bastion at level 3");
            game.WaitFor(() => GameSession.Text(CST_SET + "BastionItem/m_buildLvLabel") == "Lv.3", "the bastion's level label");
            // 12000 − 4000 = 8000 gold and 300 − 100 = 200 ore.
            Assert.Equal(8000, KKPlayer.sharedInstance().GetGold());
            Assert.Equal(200, KKPlayer.sharedInstance().GetCityOre());

            //升到 4 级要 9000 金币: 只有 8000, 不发请求
            PressUpgrade(game, "10000000");
            // 9000 is more than the 8000 held, so the confirm below is expected to stop on the
            // client with a popup.
            Assert.Equal("9000", GameSession.Text(CST_UI + "BuildingUpdatePanel(Clone)/m_expendGoldNum"));
            game.Run("click " + CST_UI + "BuildingUpdatePanel(Clone)/m_confirmUpdateBtn");
            Assert.Equal("金币不足", GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
            // The one-second wait gives any reply time to arrive before the test confirms that the
            // level is still 3 and the gold still 8000.
            game.Step(1.0f);
            Assert.Equal(3, KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000000));
            Assert.Equal(8000, KKPlayer.sharedInstance().GetGold());
        }
    }

    /// <summary>
    /// The path is wrapped in quotes because CST_SET contains a space, in "Scroll View"; paths
    /// without spaces are passed to Run bare.
    /// </summary>
    private static void OpenBuilding(GameSession game, string item)
    {
        game.Run("click \"" + CST_SET + item + "/BuildingCollider\"");
        // Half a second lets the building's window open before the caller clicks inside it.
        game.Step(0.5f);
    }

    //询问窗口出现的动画放完后点确认
    private static void Confirm(GameSession game)
    {
        game.Step(1f);
        // Quoted because "UI Root" contains a space; m_twoBtnRightGo is the query window's confirm
        // button.
        game.Run("click \"QueryWindow_UI Root(Clone)/m_twoBtnRightGo\"");
    }

    [Fact]
    public void TradePostSendsGoodsAwayAndRefusesWhenEveryPostIsBusy()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenBuilding(game, "TradePostItem");
            string window = CST_UI + "TradePostWindow(Clone)/";
            // slot000 picks the first tradeable goods; the start button then sends them to the
            // single trade slot.
            game.Run("click " + window + "m_tradeItemGrid/slot000");
            game.Run("click " + window + "m_startTradeBtn");
            // The goods leave the backpack when the trade starts, so the count of item 160200001
            // falling to 3 marks the server's acceptance.
            game.WaitFor(() => KKItemDataMgr.SharedInstance().GetBackpackItemAmount(160200001) == 3, "the goods on their way");
            Assert.Equal("青叶蜂蜜", GameSession.Text(window + "m_startTradeGrid/Trading(Clone)/m_tradingNameLabel"));
            Assert.Equal(3, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(160200001));

            //1 级交易所只有一个交易位: 再运一批被拒
            game.Run("click " + window + "m_tradeItemGrid/slot000");
            game.Run("click " + window + "m_startTradeBtn");
            // The refusal comes back as popup text, so the test waits for the text itself and not
            // for a count.
            game.WaitFor(() => GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel") == "没有空的交易位", "the refusal");
            // An unchanged count of 3 shows that the refused trade took no goods.
            Assert.Equal(3, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(160200001));
        }
    }

    //运着的货花钻石加速 (1173) 即刻运完, 收取 (1175) 得到金币; 关了再开, 交易位空着
    [Fact]
    public void TradeSpeedUpCostsCrystalsAndCollectingPaysGold()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenBuilding(game, "TradePostItem");
            string window = CST_UI + "TradePostWindow(Clone)/";
            // The row of the running trade; its speed-up button, remaining-time label and finish
            // button are reached through it.
            string trading = window + "m_startTradeGrid/Trading(Clone)/";
            game.Run("click " + window + "m_tradeItemGrid/slot000");
            game.Run("click " + window + "m_startTradeBtn");
            game.WaitFor(() => GameSession.Text(trading + "m_tradingNameLabel") == "青叶蜂蜜", "the goods on their way");

            game.Run("click " + trading + "m_tradingSpeedBtn");
            Confirm(game);
            // The remaining-time label reading "0" is the sign that the speed-up has landed.
            game.WaitFor(() => GameSession.Text(trading + "m_remainTimeLabel") == "0", "the speed-up");
            // 300 − 290 = 10 crystals for this speed-up.
            Assert.Equal("290", GameSession.Text(CST_RICHES + "m_crystalLabel"));

            // Half a second passes after the speed-up before the finish button is pressed.
            game.Step(0.5f);
            game.Run("click " + trading + "m_finishTradeBtn");
            // 12088 is the starting 12000 plus 88 gold paid by this trade.
            game.WaitFor(() => GameSession.Text(CST_RICHES + "m_goldLabel") == "12088", "the trade's gold");
            game.Run("click " + window + "m_closeTradePostPannelBtn");
            OpenBuilding(game, "TradePostItem");
            // Closing and reopening makes the window rebuild, so an active m_waitTradeUI shows
            // that the slot stays free after collecting.
            game.WaitFor(() => GameHost.Find(trading + "m_waitTradeUI").activeSelf, "an empty trade post");
        }
    }

    //货币栏的矿石 +: 询问窗口给出买矿石表 (buyOre.rc2) 的价格, 确认后花钻石买到矿石 (1163); VIP 0 一天只能买一次
    [Fact]
    public void OreIsBoughtForCrystals()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_RICHES + "m_addOreBtn");
            // The query window's title and content are read right after the click, with no wait,
            // so the price text must already be set at that point.
            Assert.Equal("购买矿石", GameSession.Text("QueryWindow_UI Root(Clone)/m_title"));
            Assert.Equal("花费20钻石购买100矿石？（今日还可购买1次）", GameSession.Text("QueryWindow_UI Root(Clone)/m_content"));
            Confirm(game);
            // Ore goes from 300 to 400, and crystals from 300 to 280 (see the next line).
            game.WaitFor(() => GameSession.Text(CST_RICHES + "m_oreLabel") == "400", "the ore");
            Assert.Equal("280", GameSession.Text(CST_RICHES + "m_crystalLabel"));

            game.Run("click " + CST_RICHES + "m_addOreBtn");
            // StartsWith is used because only the opening words of the used-up message are fixed
            // here.
            Assert.StartsWith("今日购买次数已用完", GameSession.Text("QueryWindow_UI Root(Clone)/m_content"));
        }
    }

    //货币栏的体力 +: 询问窗口给出价格 (7104), 确认后花钻石加体力 (7103), 下一次的价格翻倍
    [Fact]
    public void ApIsBoughtForCrystals()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            // The test waits for the starting 52/74 before pressing +, so the bought amount can be
            // checked as a known sum.
            game.WaitFor(() => GameSession.Text(CST_RICHES + "m_apLabel") == "52/74", "the AP");
            game.Run("click " + CST_RICHES + "m_addApBtn");
            Assert.StartsWith("花费20钻石购买20点体力", GameSession.Text("QueryWindow_UI Root(Clone)/m_content"));
            Confirm(game);
            // 52 + 20 = 72 AP, and 300 − 20 = 280 crystals.
            game.WaitFor(() => GameSession.Text(CST_RICHES + "m_apLabel") == "72/74", "the bought AP");
            Assert.Equal("280", GameSession.Text(CST_RICHES + "m_crystalLabel"));

            game.Run("click " + CST_RICHES + "m_addApBtn");
            // The second purchase costs 40, double the first purchase's 20.
            Assert.StartsWith("花费40钻石", GameSession.Text("QueryWindow_UI Root(Clone)/m_content"));
        }
    }

    //疲劳条旁的 + (KKAddTiredBtn): 取购买信息 (9103), 确认后花钻石加疲劳 (9104)
    [Fact]
    public void FatigueIsBoughtFromTheHud()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            // Fatigue starts at 60/100, so buying is allowed and the result can be checked as a
            // sum.
            Assert.Equal("60/100", GameSession.Text(CST_HUD + "m_tiredLabel"));
            game.Run("click " + CST_HUD + "AddTiredBtn");
            // The query window appears only after the price reply arrives, so the test waits for
            // it to exist before confirming.
            game.WaitFor(() => GameSession.Existing("QueryWindow_UI Root(Clone)") != null, "the price");
            Confirm(game);
            // 60 + 20 = 80 fatigue; crystals go 300 → 290, a cost of 10.
            game.WaitFor(() => GameSession.Text(CST_HUD + "m_tiredLabel") == "80/100", "the fatigue");
            Assert.Equal("290", GameSession.Text(CST_RICHES + "m_crystalLabel"));
        }
    }

    //疲劳不满时主界面倒数下一点的恢复 (登录时 9102 给出); 倒数完发 9102, 疲劳加一, 开始下一次倒数
    [Fact]
    public void FatigueRecoversWhenTheCountdownEnds()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Step(0.5f);
            // Right after entering, the countdown is expected within its last ten seconds: the
            // pattern accepts 00:00 to 00:09.
            Assert.Matches("^00:0[0-9]$", GameSession.Text(CST_HUD + "m_remainTiredLabel"));
            game.WaitFor(() => GameSession.Text(CST_HUD + "m_tiredLabel") == "61/100", "a fatigue point");
            game.Step(0.5f);
            // After the point is gained a new countdown starts; the pattern accepts 05:00 through
            // 06:59.
            Assert.Matches("^0[56]:[0-5][0-9]$", GameSession.Text(CST_HUD + "m_remainTiredLabel"));
        }
    }

    //左下的折叠按钮展开礼包按钮, 点它打开收集窗口
    [Fact]
    public void LeftFoldShowsTheGiftBagButton()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            // The gift bag button is inactive until the left fold button is pressed.
            Assert.False(GameHost.Find(CST_HUD + "m_giftBagBtn").activeSelf);
            game.Run("click " + CST_HUD + "m_leftFoldbtn");
            Assert.True(GameHost.Find(CST_HUD + "m_giftBagBtn").activeSelf);
            game.Run("click " + CST_HUD + "m_giftBagBtn");
            game.Step(0.5f);
            // Existing returning a non-null object shows that the collect window was instantiated
            // under KKUISystem.
            Assert.NotNull(GameSession.Existing(CST_UI + "KKFunCollect(Clone)"));
        }
    }

    //训练营: 选一只精灵开始训练 (1132), 推送的训练列表 (1131) 里它在第一个训练位倒计时; 训练中的精灵不能再训练
    [Fact]
    public void TrainingSchoolOpensFromItsBuildingAndStartsATraining()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenBuilding(game, "TrainingSchoolItem");
            string window = CST_UI + "TrainingSchoolWindow(Clone)/";
            // The window opens with level "2" and a one-hour training time; slot000 is the first
            // pet in the list.
            Assert.Equal("2", GameSession.Text(window + "m_trainingSchoolLvLabel"));
            Assert.Equal("01:00:00", GameSession.Text(window + "m_trainingNeedTimeLabel"));
            Assert.Equal("小火", GameSession.Text(window + "m_heroesGrid/slot000/UICharacterIconSet(Clone)/m_nameLabel"));

            // slot001 selects the second pet in the list; starting it should put the PM_025 icon
            // into the first training slot.
            game.Run("click " + window + "m_heroesGrid/slot001");
            game.Run("click " + window + "m_StartTrainingBtn");
            game.WaitFor(() => KKTrainingSchoolBuildingDataMgr.ShareInstance().GetPbTrainingList().Count == 1, "the training list");
            game.Step(0.5f);
            string item = window + "m_trainingItemGrid/TrainingItem00/";
            // The icon's sprite name identifies which pet sits in training slot 00.
            Assert.Equal("PM_025", GameHost.Find(item + "m_characterSlot/UICharacterIconSet(Clone)/m_iconSprite").GetComponent<UISprite>().spriteName);
            // Only the prefix is checked, because a few seconds of the one-hour countdown have
            // already passed.
            Assert.StartsWith("00:59:", GameSession.Text(item + "m_startTrainingTimeLabel"));

            // The same pet is still selected, so pressing start again asks to train a pet that is
            // already training.
            game.Run("click " + window + "m_StartTrainingBtn");
            game.WaitFor(() => GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel") == "不能训练这只精灵", "the refusal");
            // Assert.Single shows the refused start added no second entry to the training list.
            Assert.Single(KKTrainingSchoolBuildingDataMgr.ShareInstance().GetPbTrainingList());
        }
    }

    //矿场攒下的矿 (登录时推送 1164) 显示在矿场上; 点矿场收矿 (1162), 矿进矿石数, 矿场清零
    [Fact]
    public void MineShowsTheMinedOreAndTappingItCollectsIt()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            // The mine's stored 120 ore shows on its building while the currency bar still reads
            // 300.
            game.WaitFor(() => GameSession.Text(CST_SET + "MineItem/m_showCollectNum") == "120", "the mined ore");
            Assert.Equal("300", GameSession.Text(CST_RICHES + "m_oreLabel"));
            OpenBuilding(game, "MineItem");
            // Opening the mine collects its ore: 300 + 120 = 420.
            game.WaitFor(() => KKPlayer.sharedInstance().GetCityOre() == 420, "the ore collected");
            // Both labels are checked in one condition, so the test waits until the currency bar
            // and the mine counter have both redrawn.
            game.WaitFor(() => GameSession.Text(CST_RICHES + "m_oreLabel") == "420" && GameSession.Text(CST_SET + "MineItem/m_showCollectNum") == "0", "the ore count and the empty mine");
        }
    }

    [Fact]
    public void BlacksmithShowsThePetChosenForImproving()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenBuilding(game, "BlackSmithItem");
            string panel = CST_UI + "BlacksmithlWindow(Clone)/m_equipmentImprovePanel/";
            // slot001 is the second pet in the blacksmith's list; choosing it fills and shows the
            // improve panel.
            game.Run("click " + panel + "m_characterListGrid/slot001");
            Assert.Equal("电光鼠", GameSession.Text(panel + "m_characterImprovePanel/CharacterShowPanel(Clone)/m_nameLabel"));
            Assert.True(GameHost.Find(panel + "m_characterImprovePanel").activeSelf);
        }
    }

    [Fact]
    public void LightTowerLightsTheChosenLightThenCoolsDown()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            string window = CST_UI + "KKLightTower/";
            OpenBuilding(game, "LightTowerItem");
            // Before anything is lit, Label2 is empty.
            Assert.Equal("", GameSession.Text(window + "Light/Show/Label2"));
            game.Run("click " + window + "Light/PutButton");
            game.Step(0.5f);
            game.Run("click " + window + "CloseButton");

            //再打开: 服务器记着点亮的光, 冷却中不能再换
            OpenBuilding(game, "LightTowerItem");
            // After reopening, the lit light's name comes back from the server, along with a
            // one-hour cooldown on the next line.
            game.WaitFor(() => GameSession.Text(window + "Light/Show/Label2") == "守护之光", "the lit light");
            Assert.Equal("01:00:00", GameSession.Text(window + "LightEffect/Time/Num"));
            Assert.False(KKSingleton<KKUISystem>.Instance.m_isClickLightTower);
        }
    }

    //点亮后窗口马上显示点亮的光 (1182 的回复), 不必关了再开
    [Fact]
    public void LightTowerShowsTheLitLightAtOnce()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            string window = CST_UI + "KKLightTower/";
            OpenBuilding(game, "LightTowerItem");
            game.Run("click " + window + "Light/PutButton");
            // No close and reopen here: the label must change while this same window stays open.
            game.WaitFor(() => GameSession.Text(window + "Light/Show/Label2") == "守护之光", "the lit light");
        }
    }

    [Fact]
    public void LightTempleExtractIsFreeOnceThenCostsGold()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenBuilding(game, "LightTempleItem");
            string window = CST_UI + "ExtractequipmentWindow(Clone)/";
            // The first extract is shown as free.
            Assert.Equal("免费", GameSession.Text(window + "m_needGoldNumLabel"));

            game.Run("click " + window + "m_goldOnceExtractBtn");
            game.WaitFor(() => GameSession.Text(window + "m_itemNameLabel") == "[50ff48]进化石碎片[-]", "the free extract");
            // The free extract leaves gold at 12000, and the next extract is priced at 1000.
            Assert.Equal(12000, KKPlayer.sharedInstance().GetGold());
            Assert.Equal("1000", GameSession.Text(window + "m_needGoldNumLabel"));

            //免费次数在冷却: 这次付 1000 金币
            game.Run("click " + window + "m_goldOnceExtractBtn");
            // 12000 − 1000 = 11000 marks the paid extract.
            game.WaitFor(() => KKPlayer.sharedInstance().GetGold() == 11000, "the paid extract");
            Assert.Equal(1, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(130100002));
        }
    }

    [Fact]
    public void BastionTeamChangeIsSavedWhenTheWindowCloses()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            // The team's power before the change is 1413.
            Assert.Equal("1413", GameSession.Text(CST_HUD + "m_powerLabel"));
            OpenBuilding(game, "BastionItem");
            string window = CST_UI + "TeamsWindow(Clone)/";
            Assert.Equal("水泡龟", GameSession.Text(window + "m_heroesGrid/slot002/UICharacterIconSet(Clone)/m_nameLabel"));

            //水泡龟下阵, 关窗时保存阵容 (1502)
            game.Run("click " + window + "m_heroesGrid/slot002");
            game.Run("click " + window + "m_closeBtn");
            // With the pet in slot002 removed, power drops from 1413 to 988, a fall of 425, once
            // the team is saved on close.
            game.WaitFor(() => GameSession.Text(CST_HUD + "m_powerLabel") == "988", "the saved team");
            // The team shown on the city map now has two members.
            Assert.Equal(2, GameHost.Find("CityUIRoot/ChildRoot/CityMapPanel/m_teamHeroesRoot").transform.childCount);
        }
    }

    [Fact]
    public void SettingsMusicAndSoundSwitchesAreKeptInPrefs()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_portraitBtn");
            Assert.Equal("小智", GameSession.Text(CST_SETTING + "m_accountName"));

            game.Run("click " + CST_SETTING + "m_musicBtn");
            // After one click the music pref holds 1 while its toggle reads false, so in these
            // prefs 1 goes with a switched-off toggle; sound is untouched at 0.
            Assert.Equal(1, PlayerPrefs.GetInt("m_musicOpenOrClose"));
            Assert.False(GameHost.Find(CST_SETTING + "m_musicBtn").GetComponent<UIToggle>().value);
            Assert.Equal(0, PlayerPrefs.GetInt("m_soundOpenOrClose"));

            game.Run("click " + CST_SETTING + "m_soundBtn");
            game.Run("click " + CST_SETTING + "m_musicBtn");
            // Clicking sound sets its pref to 1, and clicking music again sets music back to 0.
            Assert.Equal(0, PlayerPrefs.GetInt("m_musicOpenOrClose"));
            Assert.Equal(1, PlayerPrefs.GetInt("m_soundOpenOrClose"));
        }
    }
}
