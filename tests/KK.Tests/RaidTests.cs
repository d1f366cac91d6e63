/*
 * Plays battle activities end to end: the plunder war from the city's right button, the four kings
 * and the champion road from the activity hall, and the sweep of a chapter level. Each test opens
 * its window, starts a battle and waits with Until until the battle root exists. It then hands the
 * fight to BattleTests.Fight with the result panel the fight should end on, and afterwards checks
 * the result panel, the currency label and the player data. Until advances frames itself and is
 * the wait used wherever a battle or a walk has to play out.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// 战斗活动: 掠夺战 (主城右侧按钮, 对手, 掠夺战斗与结算), 活动大厅的四天王 (每天的次数与门票) 与冠军之路, 章节关卡的扫荡
/// </summary>
public class RaidTests
{
    /// <summary>
    /// CST_BATTLE is the battle scene root, outside the window tree, and the panel and result
    /// prefixes sit under its battle UI root. All prefixes end in a slash for concatenation, so
    /// checks on the battle root itself trim it.
    /// </summary>
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    private const string CST_PLUNDER = CST_UI + "PlunderWarWindow(Clone)/";
    private const string CST_BATTLE = "KKBattleManager/m_root(Clone)/";
    private const string CST_PANEL = CST_BATTLE + "BattleUIRoot/Camera/BattlePanel/";
    private const string CST_RESULT = CST_BATTLE + "BattleUIRoot/m_battleResultPanel/";
    private const string CST_GOLD = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel";
    private const string CST_JOYSTICK = "CityUIRoot/ChildRoot/CityMainUIController/Anchor-BottomLeft/JoystickPanel/NguiJoystick";

    [Fact]
    public void PlunderBattleIsWonForTheTargetsGoldAndOre()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenPlunder(game);
            // A fresh city has 5 of 5 plunders, and the target's reward reads 800.
            Assert.Equal("5/5", GameSession.Text(CST_PLUNDER + "m_plunderNumLabel"));
            Assert.Equal("800", GameSession.Text(CST_PLUNDER + "m_goldRewardLabel"));
            Assert.Equal("Lv.5", GameSession.Text(CST_PLUNDER + "TargetTeam/slot0/UICharacterIconSet(Clone)/LvLabel"));

            game.Run("click " + CST_PLUNDER + "m_attackBtn");
            Assert.Equal("1413", GameSession.Text(CST_UI + "InstanceDescWindow(Clone)/m_formationMgrPanel/m_combatPowerLabel"));
            StartPlunder(game);
            BattleTests.Fight(game, CST_RESULT + "m_plunderPanel");

            Assert.True(Active(CST_RESULT + "m_plunderPanel/m_winPanel"));
            // 12800 is the 12000 seen after a lost plunder in the next test, plus the 800 reward
            // shown on the target.
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "12800", "the plundered gold");
            Assert.Equal(340, KKPlayer.sharedInstance().GetCityOre());
            game.Run("click " + CST_RESULT + "m_plunderPanel/m_backBtn");
            // Returning from the result spends one plunder (4/5) and marks the target as beaten.
            game.WaitFor(() => GameSession.Text(CST_PLUNDER + "m_plunderNumLabel") == "4/5", "the plunders left");
            Assert.True(Active(CST_PLUNDER + "m_plunderTargetNode/PlunderTarget(Clone)/m_winedSprite"));

            //掠夺过的城堡不能再打
            game.Run("click " + CST_PLUNDER + "m_attackBtn");
            // The refusal is read at once, with no wait.
            Assert.Equal("这座城堡已经掠夺过了", GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
        }
    }

    // 掠夺战里逃跑不是认输: 可能逃不掉 (按速度), 每逃一次更容易逃掉; 逃掉算输
    [Fact]
    public void EscapingFromAPlunderUsesATimeWithoutLootAndEndsTheWinStreak()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenPlunder(game);
            game.Run("click " + CST_PLUNDER + "m_plunderResultBtn");
            game.WaitFor(() => GameSession.Text(CST_PLUNDER + "m_winLabel") == "1连胜", "the win streak");
            game.Run("click " + CST_PLUNDER + "m_attackBtn");
            StartPlunder(game);
            // Each frame, while no result panel is up and the bottom-right bar is active, the
            // pause button is clicked. This test uses that click as the escape attempt and repeats
            // it because an attempt can fail. The loop ends when the plunder result panel shows.
            Until(() =>
            {
                if (!Active(CST_RESULT + "m_plunderPanel") && Active(CST_PANEL + "BottomRightBar/m_root"))
                {
                    game.Run("click " + CST_BATTLE + "BattleUIRoot/m_pauseBtnGO");
                }
                return Active(CST_RESULT + "m_plunderPanel");
            }, "the escape");
            Assert.True(Active(CST_RESULT + "m_plunderPanel/m_losePanel"));
            game.Run("click " + CST_RESULT + "m_plunderPanel/m_backBtn");

            // The escape still costs a plunder, but it resets the streak, adds no gold and leaves
            // the target unmarked.
            game.WaitFor(() => GameSession.Text(CST_PLUNDER + "m_plunderNumLabel") == "4/5", "the plunders left");
            game.Run("click " + CST_PLUNDER + "m_plunderResultBtn");
            Assert.Equal("0连胜", GameSession.Text(CST_PLUNDER + "m_winLabel"));
            Assert.Equal("12000", GameSession.Text(CST_GOLD));
            Assert.False(Active(CST_PLUNDER + "m_plunderTargetNode/PlunderTarget(Clone)/m_winedSprite"));
        }
    }

    // 攻打选中的对手 (阵容窗口已打开): 阵容窗口里开战
    private static void StartPlunder(GameSession game)
    {
        game.Run("click " + CST_UI + "InstanceDescWindow(Clone)/m_formationMgrPanel/m_startBattleBtn");
        // TrimEnd drops the trailing slash so Active checks the battle root object itself.
        Until(() => Active(CST_BATTLE.TrimEnd('/')), "the plunder battle");
    }

    [Fact]
    public void EliteFourKingIsChallengedForTheDaysDiamondTicket()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenActivity(game, "2");
            string kings = CST_UI + "KKFourkings/Body/";
            Assert.Equal("岩石天王", GameSession.Text(kings + "FourKings/One/Title/Label"));
            // The third king's data reads 0, and that king refuses challenges in the next test.
            Assert.Equal("0", GameSession.Text(kings + "FourKings/Three/data"));

            game.Run("click " + kings + "FourKings/One");
            Confirm(game);
            Until(() => Active(CST_BATTLE.TrimEnd('/')), "the king's battle");
            BattleTests.Fight(game, CST_RESULT + "m_pvePanel");

            Assert.True(Active(CST_RESULT + "m_pvePanel/m_winPanel"));
            // Winning pays the day's diamond ticket, leaving the crystal balance at 270.
            Assert.Equal(270, KKPlayer.sharedInstance().GetCrystal());
            game.Run("click " + CST_RESULT + "m_pvePanel/m_backBtn");
            game.WaitFor(() => GameSession.Text(kings + "Up/UpTimes/Tip") == "剩余次数：  0", "the challenges left");

            //VIP 0 一天只能挑战一次: 再点只询问去充值提升 VIP
            game.Run("click " + kings + "FourKings/Two");
            // With the daily challenge used, a second king only opens a query about VIP, and the
            // balance stays 270.
            Assert.Equal("今天的挑战次数已用完，提升VIP等级可以挑战更多次。", GameSession.Text("QueryWindow_UI Root(Clone)/m_content"));
            Assert.Equal(270, KKPlayer.sharedInstance().GetCrystal());
        }
    }

    [Fact]
    public void KingsClosedTodayAndDifficultiesAboveTheTrainersLevelRefuseTheChallenge()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenActivity(game, "2");
            string kings = CST_UI + "KKFourkings/Body/";
            Assert.Equal("剩余次数：  1", GameSession.Text(kings + "Up/UpTimes/Tip"));

            game.Run("click " + kings + "FourKings/Three");
            Assert.Equal("冰雪天王今天不接受挑战", GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
            game.Run("click " + kings + "Up/Lv/LvBtn");
            // Difficulty 2 is refused below trainer level 10, so the selected difficulty stays
            // FOURKINGS_ONE. Both refusals are popups, so no query window opens.
            game.Run("click " + kings + "Lv/2");
            Assert.Equal("训练家10级开放这个难度", GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
            Assert.Equal(FourKingsLvStyle.FOURKINGS_ONE, KKSingleton<KKUIDataMgr>.Instance.m_FourKingsLvStyle);
            Assert.Null(GameSession.Existing("QueryWindow_UI Root(Clone)"));
        }
    }

    [Fact]
    public void ChapterLevelIsSweptOnlyAfterItIsPassed()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            string levels = CST_UI + "InstancePrepareWindow(Clone)/";
            // The minimap's list button opens the chapter list, and entering the first chapter
            // item opens the level window.
            game.Run("click CityUIRoot/ChildRoot/MiniMap/npcListBtn");
            game.Run("click \"" + CST_UI + "PvePrepareWindow(Clone)/m_preparePanel/m_chapter_01Node/m_chapterItem(Clone)/m_enterBtn\"");
            // An AP cost text appears once a level is selected.
            game.WaitFor(() => GameSession.Text(levels + "m_expendApLabel") != "", "the youngster selected");
            game.Run("click " + levels + "m_sweepBtn");
            game.WaitFor(() => GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel") == "通关后才能扫荡", "the refused sweep");

            game.Run("click " + levels + "m_challengeNpcBtn");
            Until(() => Active(CST_BATTLE.TrimEnd('/')), "the battle");
            BattleTests.Fight(game, CST_RESULT + "m_pvePanel");
            game.Run("click " + CST_RESULT + "m_pvePanel/m_backBtn");
            game.Run("click " + levels + "m_sweepBtn");

            game.WaitFor(() => GameSession.Text(CST_GOLD) == "12400", "the sweep's gold");
            Assert.True(Active(levels + "Sweep(Clone)"));
            // After one battle and one sweep, the level shows 2 challenges and AP reads 42.
            Assert.Equal(42, KKPlayer.sharedInstance().GetAp());
            Assert.Equal(2, KKInstanceDataMgr.SharedInstance().GetlevelChallengeNum(120000002));
        }
    }

    [Fact]
    public void ChampionRoadChallengerBlocksThePathAndIsBeatenForTheNextOne()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenActivity(game, "5");
            // The champion road opens at stage 1 with one reset left today.
            game.WaitFor(() => GameSession.Text("ChampionUIRoot/LbCurGuan") == "1", "the champion road");
            Assert.Equal("Lv.12", GameSession.Text("ChampionUIRoot/PetItemGrid/item0/m_petSlot/UICharacterIconSet(Clone)/LvLabel"));
            Assert.Equal("今天还能重置1次", GameSession.Text("ChampionUIRoot/LbCurResetTime"));

            // The joystick drag moves the city character, and Until runs frames until the
            // challenger's line shows. Two more seconds of engine time pass before the dialog
            // background is clicked, which starts the fight.
            game.Run("drag " + CST_JOYSTICK + " 0 80 1");
            Until(() => GameSession.Text("CityUIRoot/ChildRoot/TopDialog/TopDialog/DialogLabel") == "喂！你也是训练家吧？和我比试一下！", "the challenger's words");
            EngineHost.Run(2f);
            game.Run("click Main/DilogTouchScreenUIRoot/m_bgCollider");
            Until(() => Active(CST_BATTLE.TrimEnd('/')), "the champion battle");
            BattleTests.Fight(game, CST_RESULT + "m_pvePanel");

            Assert.True(Active(CST_RESULT + "m_pvePanel/m_winPanel"));
            game.Run("click " + CST_RESULT + "m_pvePanel/m_backBtn");
            // The win moves the stage to 2 and sets the next target.
            game.WaitFor(() => GameSession.Text("ChampionUIRoot/LbCurGuan") == "2", "the next challenger");
            Assert.Equal("挑战者小茂", KKChampionLoadMgr.instance.mChampionTarget.name);
        }
    }

    // 等询问窗口的出现动画播完, 点确定
    private static void Confirm(GameSession game)
    {
        EngineHost.Run(1f);
        game.Run("click \"QueryWindow_UI Root(Clone)/m_twoBtnRightGo\"");
    }

    // 主城折叠按钮里的活动大厅, 点第 n 项
    private static void OpenActivity(GameSession game, string item)
    {
        // Opens the fold menu and the activity hall, waits for the grid child named by item, then
        // clicks it. Callers pass "2" for the four kings and "5" for the champion road.
        game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_foldBtn");
        game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_foldBtnNode/PvpButton(Clone)");
        string grid = CST_UI + "KKActivity/Body/KKScrollViewX(Clone)/Grid/";
        game.WaitFor(() => GameSession.Existing(grid + item) != null, "the activity hall");
        game.Run("click " + grid + item);
    }

    // 主城右侧的掠夺战按钮, 等对手到了
    private static void OpenPlunder(GameSession game)
    {
        game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_cityRightBtns/PlunderBtn");
        // The targets count as loaded once the city level label reads Lv2.
        game.WaitFor(() => GameSession.Text(CST_PLUNDER + "m_cityLevelLabel") == "Lv2", "the plunder targets");
    }

    // 逐帧跑游戏时间 (不按真实时间等待), 网络回包在后台到达
    private static void Until(Func<bool> done, string what)
    {
        // Runs at most 30 * 300 = 9000 frames. Each pass sleeps 1 ms, which leaves the background
        // thread time, and then advances one frame of GameHost.CST_FRAME_TIME.
        for (int i = 0; i < 30 * 300 && !done(); i++)
        {
            Thread.Sleep(1);
            EngineHost.Frame(GameHost.CST_FRAME_TIME);
        }
        // done is checked once more, so success on the final frame still passes; otherwise the
        // message names what was awaited.
        Assert.True(done(), "timed out waiting for " + what);
    }

    /// <summary>
    /// Works like the active check in PlayerTests, but looks the object up through
    /// GameSession.Existing.
    /// </summary>
    private static bool Active(string path)
    {
        GameObject go = GameSession.Existing(path);
        return go != null && go.activeInHierarchy;
    }
}
