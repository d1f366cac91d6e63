/*
 * Drives the city's activity features end to end through a GameSession. Each test enters the city,
 * or, in one case, a new level-1 player made by TutorialTests.NewPlayerInCity. It clicks HUD
 * buttons by their object paths and waits for a window or a label to appear. It then checks label
 * text and player data: gold, crystals, backpack counts and the UI system's list of opening
 * windows. Each test opens its own session and disposes it in a using block.
 */
using Xunit;

/// <summary>
/// 主城的活动: 签到 (KKRegn), 活动窗口, 幸运转盘, 抽取结果
/// </summary>
public class ActivityTests
{
    /// <summary>
    /// Paths of the city HUD, of the window root that holds the KKUISystem windows, and of the gold
    /// label in the top currency bar. The tests append object names to them.
    /// </summary>
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    /// <summary>
    /// Gold is read as label text, so amounts are compared as strings. After EnterCity it reads
    /// 12000, as the lost battle in BattleTests shows, and the tests here move it from that number.
    /// </summary>
    private const string CST_GOLD = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel";

    [Fact]
    public void SignInGivesTodaysRewardOnce()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_attendanceBtn");
            string today = CST_UI + "KKRegn/KKScrollViewY(Clone)/Grid/0+1";
            // Waits until today's cell in the sign-in grid exists before anything is clicked. The
            // cell is named 0+1.
            game.WaitFor(() => GameSession.Existing(today) != null, "today's sign-in cell");
            //主城开始时也取了签到数据: 等它的回包也到了 (回包会重建格子)
            game.Step(1.0f);

            // The claim: 12000 gold plus the 1000 shown in the reward tips gives the 13000 that
            // the gold label is polled for.
            game.Run("click \"" + today + "\"");
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "13000", "the sign-in gold");
            Assert.Equal("金币", GameSession.Text(CST_UI + "KKRegn/Tips/Body/Tips1/Name"));
            Assert.Equal("1000", GameSession.Text(CST_UI + "KKRegn/Tips/Body/Tips1/Num"));

            //今天已签过: 再点不再领
            game.Run("click \"" + today + "\"");
            // A second of game time lets any late reply land. Gold still reads 13000, so the
            // second click paid nothing.
            game.Step(1.0f);
            Assert.Equal("13000", GameSession.Text(CST_GOLD));
        }
    }

    [Fact]
    public void LightTempleDrawShowsItsLotteryResult()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_foldBtn");
            game.Run("click " + CST_HUD + "m_rightBtnNode/EgeButton(Clone)");
            game.Step(1.0f);
            // Before any draw, the counter label ends with 5/5.
            Assert.EndsWith("5/5", GameSession.Text(CST_UI + "KKLightTemple/Body/Left/Bg/Tip2"));

            // One draw. The test waits for the result window's single item icon, then checks its
            // name, the tip text and a backpack count of 7 for item 130100001.
            game.Run("click " + CST_UI + "KKLightTemple/Body/Left/OneBtn");
            string result = CST_UI + "KKLotteryResult/Body/ShowLotteryOne/";
            game.WaitFor(() => GameSession.Existing(result + "Pos/KKItemIcon(Clone)/Name") != null, "the lottery result");
            Assert.EndsWith("进阶、升星和锻造用的材料。", GameSession.Text(result + "Tip"));
            Assert.Equal("进化石碎片", GameSession.Text(result + "Pos/KKItemIcon(Clone)/Name"));
            Assert.Equal(7, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(130100001));
        }
    }
    [Fact]
    public void ActivityRewardIsClaimedOnceAndLaterTiersWait()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_activityBtn");
            string show = CST_UI + "KKActivityIng/ActivityShow/KKScrollViewVertical/Grid/KKActivityIngShow(Clone)/";
            // The activity list loads before its first entry, 累计登录, exists. Tier 0's button label
            // reads 1 before the claim.
            game.WaitFor(() => GameSession.Existing(show + "Name") != null, "the activity");
            Assert.Equal("累计登录", GameSession.Text(show + "Name"));
            Assert.Equal("1", GameSession.Text(show + "0/GetButton/Stare"));

            game.Run("click " + show + "0/GetButton");
            // Tier 0 pays gold, 12000 to 12800, and its button label turns from 1 to 2.
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "12800", "the first tier's gold");
            Assert.Equal("2", GameSession.Text(show + "0/GetButton/Stare"));

            //领过的不再领; 第二档 (累计 3 天) 还没达成
            game.Run("click " + show + "0/GetButton");
            // Both refusals use the same popup label, so each one is asserted right after its own
            // click, before the next click replaces the text.
            Assert.Equal("奖励已领取", GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
            game.Run("click " + show + "1/GetButton");
            Assert.Equal("还没有达成领取条件", GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
            game.Step(1.0f);
            Assert.Equal("12800", GameSession.Text(CST_GOLD));
            // Crystals stay at 300, the same amount the luck wheel test starts from before its
            // 50-crystal spin.
            Assert.Equal(300, KKPlayer.sharedInstance().GetCrystal());
        }
    }

    [Fact]
    public void ActivityHallOpensTheChosenActivity()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_foldBtn");
            game.Run("click " + CST_HUD + "m_foldBtnNode/PvpButton(Clone)");
            string grid = CST_UI + "KKActivity/Body/KKScrollViewX(Clone)/Grid/";
            // Hall cell 1 carries data 1. Clicking it puts KKHunt in the UI system's openingUI
            // list, checked right after the click.
            Assert.Equal("1", GameSession.Text(grid + "1/data"));

            game.Run("click " + grid + "1");
            Assert.Contains("KKHunt", KKSingleton<KKUISystem>.Instance.openingUI);
        }
    }
    //活动大厅按 systemActive 的开启等级上锁: 1 级的新训练家点四天王, 弹出开启等级, 不打开四天王
    [Fact]
    public void LockedHallActivityTellsItsOpeningLevel()
    {
        using (GameSession game = new GameSession())
        {
            // The new player comes from TutorialTests.NewPlayerInCity, not EnterCity. The expected
            // popup is the localized ACTIVITY_TITLE_221 format with 5 filled in, so the check
            // follows the localization table.
            TutorialTests.NewPlayerInCity(game, "gate1");
            game.Run("click " + CST_HUD + "m_foldBtn");
            game.Run("click " + CST_HUD + "m_foldBtnNode/PvpButton(Clone)");
            string grid = CST_UI + "KKActivity/Body/KKScrollViewX(Clone)/Grid/";
            Assert.Equal("四天王", GameSession.Text(grid + "2/TitleName"));

            game.Run("click " + grid + "2");
            Assert.Equal(string.Format(Localization.Get("ACTIVITY_TITLE_221"), 5), GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
            Assert.DoesNotContain("KKFourkings", KKSingleton<KKUISystem>.Instance.openingUI);
        }
    }

    [Fact]
    public void LuckWheelSpinCostsCrystalAndGivesThePrize()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_luckyBtn");
            string body = CST_UI + "KKluckWheel/Body/";
            // The wheel counts as open once Label5 shows the price 50. Obj12's first prize shows
            // 2000.
            game.WaitFor(() => GameSession.Text(body + "Label5") == "50", "the wheel's price");
            Assert.Equal("2000", GameSession.Text(body + "Obj12/Item1/Pos1/KKItemIcon(Clone)/UIItemIconSet(Clone)/AmountLabel"));

            // Clicking Obj0 spins the wheel. Crystals go from 300 to 250, gold from 12000 to 14000
            // (the 2000 shown on Obj12), and countSurplus is left at 2.
            game.Run("click " + body + "Obj0");
            game.WaitFor(() => KKPlayer.sharedInstance().GetCrystal() == 250, "the spin");
            Assert.Equal(14000, KKPlayer.sharedInstance().GetGold());
            Assert.Equal(2, KKSingleton<KKUIDataMgr>.Instance.m_TurntableSC.countSurplus);
        }
    }
}
