/*
 * Drives the game client through xunit facts for the hunt activity, forging a beast contract,
 * healing in the pet center, fishing at the lake and opening the mythical animals window. Each
 * fact owns a GameSession inside a using block. EnterTown, OpenHunt and EnterHuntArea have to run
 * in that order, because each one waits for the scene or window that the next one clicks into.
 * Input is sent with game.Run click and drag commands on scene-graph paths built from the
 * constants. Results are read back from UI labels and from client singletons such as
 * KKBattleDataMgr, KKSceneDataMgr and KKItemDataMgr.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// 野外的活动: 活动大厅的狩猎界面 (2021 可探测的精灵) 进入狩猎场 (110001099), 探测器探出精灵 (2023/2012), 走过去开战 (2022);
/// 异兽探测 (背包里的契约) 与异兽淬炼 (碎片锻造契约 1141); 精灵中心的治疗; 湖边钓鱼 (2041); 限时神兽窗口 (7130)
/// </summary>
public class HuntTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    /// <summary>
    /// The path ends with a slash so child names can be appended to it; TrimEnd('/') turns it back
    /// into the path of the window object itself.
    /// </summary>
    private const string CST_HUNT = CST_UI + "KKHunt/";
    private const string CST_PANEL = "HuntUIRoot/HuntPanel/";
    private const string CST_POPUP = "PopupWindow_UI Root(Clone)/m_contentLabel";
    /// <summary>
    /// Compared with SceneManager's active scene name, so it has to match the loaded scene's name
    /// exactly as a string.
    /// </summary>
    private const string CST_HUNT_AREA = "110001099";
    private const string CST_JOYSTICK = CST_HUD + "Anchor-BottomLeft/JoystickPanel/NguiJoystick";
    private const string CST_FISHING_BTN = "CityUIRoot/ChildRoot/SelfInteraction/IntercationBtn2";

    //活动大厅 -> 狩猎: 各类探测器能探到的精灵; 进狩猎场用一个初级探测器, 探到的精灵出现, 点捕捉走过去就开战, 它离开场地
    [Fact]
    public void DetectorFindsAPetThatIsFoughtByWalkingToIt()
    {
        using (GameSession game = new GameSession())
        {
            OpenHunt(game);
            // The counts are checked against the detector use below: 2 primary detectors minus the
            // one used leaves the label at X1.
            Assert.Equal("初级探测器X2", GameSession.Text(CST_HUNT + "CanDetectHang/ComDetectItem0/HaveNum/Num"));
            Assert.Equal("中级探测器X0", GameSession.Text(CST_HUNT + "CanDetectHang/ComDetectItem1/HaveNum/Num"));
            // Expects two entries under the DetectHang of grid item 1, one for each pet this
            // detector tier can find.
            Assert.Equal(2, GameHost.Find(CST_HUNT + "CanDetectHang/ComDetectItem0/CanDetectItems/ScrollGrid/1/DetectHang").transform.childCount);

            EnterHuntArea(game);
            game.Run("click " + CST_PANEL + "ChildRoot/PrimaryBtn");
            game.WaitFor(() => GameSession.Text(CST_PANEL + "ChildRoot/PrimaryBtn/LbNum") == "X1", "the detector used");
            // The detected pet counts as present once its model becomes a child of ModelHang.
            game.WaitFor(() => HuntPanel.Instance.ModelHang.childCount > 0, "the detected pet");

            game.Run("click " + CST_PANEL + "CatchBtn");
            // Until is used instead of WaitFor because the player has to walk to the pet, and
            // frames are advanced here explicitly.
            Until(() => KKBattleDataMgr.SharedInstance().m_currInstanceInfo != null, "the hunting battle");
            // The wild pet is the first enemy; its card id must be one of the three listed, and
            // its level must be 5.
            protocol.Card wild = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_enemyList[0];
            Assert.Contains(wild.cardId, new[] { 170100002, 170100001, 170100004 });
            Assert.Equal(5, wild.level);
            Until(() => HuntPanel.Instance.ModelHang.childCount == 0, "the pet leaving the hunt area");
        }
    }

    //探到的精灵在走过去时已经离开 (服务器拒绝 2022): 只提示, 闪屏结束后也不开战
    [Fact]
    public void PetThatLeftBeforeTheHuntingBattleIsNotFought()
    {
        using (GameSession game = new GameSession())
        {
            OpenHunt(game);
            EnterHuntArea(game);
            game.Run("click " + CST_PANEL + "ChildRoot/PrimaryBtn");
            game.WaitFor(() => HuntPanel.Instance.ModelHang.childCount > 0, "the detected pet");
            // Empties the enemies list of the SceneEnemyUpdateSC message keyed by 10001, so the
            // catch below is expected to be refused with the "left" popup.
            game.SetPaid<protocol.SceneEnemyUpdateSC>(10001, scene => scene.enemies.Clear());

            game.Run("click " + CST_PANEL + "CatchBtn");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "精灵已经离开了", "the refused hunting battle");
            // Three seconds of game time covers the flash screen; after it no battle instance may
            // exist.
            game.Step(3f);
            Assert.Null(KKBattleDataMgr.SharedInstance().m_currInstanceInfo);
        }
    }

    //狩猎场里: 还没探到精灵时捕捉只提示; 没有的探测器用不了; 这里的狩猎界面只能看; 带着探到的精灵离开要先确认, 离开后回到进来前的镇上
    [Fact]
    public void HuntAreaRefusesEmptyCatchAndMissingDetectorAndAsksBeforeLeavingAFoundPet()
    {
        using (GameSession game = new GameSession())
        {
            OpenHunt(game);
            EnterHuntArea(game);
            game.Run("click " + CST_PANEL + "CatchBtn");
            // Asserted without waiting, so the empty-catch refusal is checked on the client before
            // any reply.
            Assert.Equal(Localization.Get("FUN_NULL_CATCH_BEAST"), GameSession.Text(CST_POPUP));

            game.Run("click " + CST_PANEL + "ChildRoot/MiddleBtn");
            // The middle detector count is 0 here; the refusal is awaited, unlike the empty catch
            // above.
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "道具不足", "the refused detector");

            //在狩猎场里看可探测的精灵: 只有确定, 没有进入狩猎场
            game.Run("click " + CST_PANEL + "IdentifyBtn");
            game.WaitFor(() => GameSession.Existing(CST_HUNT + "CanDetectHang/ComDetectItem1") != null, "the hunt preview");
            // Inside the hunt area the preview hides EnterHuntBtn, so it can only be viewed.
            Assert.False(GameHost.Find(CST_HUNT + "EnterHuntBtn").activeSelf);
            game.Run("click " + CST_HUNT + "QueDingBtn");
            // Closing with QueDingBtn destroys the whole KKHunt window, not just hides it.
            Assert.Null(GameSession.Existing(CST_HUNT.TrimEnd('/')));

            game.Run("click " + CST_PANEL + "ChildRoot/PrimaryBtn");
            game.WaitFor(() => HuntPanel.Instance.ModelHang.childCount > 0, "the detected pet");
            game.Run("click " + CST_PANEL + "ExitSceneBtn");
            // With a pet detected, exiting first opens the query window; the scene stays the hunt
            // area until the player confirms.
            Assert.Equal(Localization.Get("DETECT_EXIT_CONTENT"), GameSession.Text("QueryWindow_UI Root(Clone)/m_content"));
            Assert.Equal(CST_HUNT_AREA, SceneManager.GetActiveScene().name);
            game.Step(1f);
            // The path is quoted because the window name contains a space.
            game.Run("click \"QueryWindow_UI Root(Clone)/m_twoBtnRightGo\"");
            // After the confirmation the active scene must become 110000002 and a KKSceneMgr must
            // exist.
            game.WaitFor(() => SceneManager.GetActiveScene().name == "110000002" && KKSceneMgr.Instance != null, "the town");
        }
    }

    //异兽探测: 没有契约; 去淬炼用 3 个电光鼠碎片和 1000 金币炼出契约, 碎片不够时炼不了;
    //回到探测里用这份契约, 召出的电光鼠首次发现弹出提示, 从提示里捕捉即开战
    [Fact]
    public void ContractForgedFromPiecesCallsItsPetIntoTheHuntArea()
    {
        using (GameSession game = new GameSession())
        {
            OpenHunt(game);
            EnterHuntArea(game);
            game.Run("click " + CST_PANEL + "BeastDetectBtn");
            // With no contract in the backpack, the detect window shows NullContractPanel.
            Assert.True(GameHost.Find(CST_UI + "KKBeastDetect/NullContractPanel").activeSelf);

            game.Run("click " + CST_UI + "KKBeastDetect/GoCompoundBtn");
            string compound = CST_UI + "KKBeastCompound/";
            Assert.Equal("电光鼠契约", GameSession.Text(compound + "BeastItemCompound/LbName"));
            // The label reads held/needed: 4 pieces against 3 needed, so one forge leaves 4 - 3 =
            // 1, shown as "1/3".
            Assert.Equal("4/3", GameSession.Text(compound + "ChipItems/Chip0/LbNum"));
            game.Run("click " + compound + "CompoundBtn");
            game.WaitFor(() => GameSession.Text(compound + "ChipItems/Chip0/LbNum") == "1/3", "the forged contract");
            // Starting gold is 12000, so the 1000 forging cost leaves 11000.
            Assert.Equal(11000, KKPlayer.sharedInstance().GetGold());
            game.Run("click " + compound + "CompoundBtn");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "材料不足", "the refused forging");
            // The refused second forge added nothing: exactly one contract item 100910002 is held.
            Assert.Equal(1, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(100910002));

            game.Run("click " + compound + "CloseBtn");
            Assert.Equal("电光鼠契约", GameSession.Text(CST_UI + "KKBeastDetect/BeastGrid/BeastItem0/LbName"));
            game.Run("click " + CST_UI + "KKBeastDetect/BeastGrid/BeastItem0/UseBtn");
            game.WaitFor(() => GameHost.Find(CST_PANEL + "FindBeastWin").activeSelf, "the first-find notice");
            Assert.Equal(Localization.Get("HUNT_FIND_BEAST_NOTICE1"), GameSession.Text(CST_PANEL + "FindBeastWin/LbNotice1"));
            // Using the contract consumes it, so its count goes from 1 to 0.
            Assert.Equal(0, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(100910002));

            game.Run("click " + CST_PANEL + "FindBeastWin/CatchBtn");
            Until(() => KKBattleDataMgr.SharedInstance().m_currInstanceInfo != null, "the hunting battle");
            // The enemy is the pet bound to the forged contract, 170100002.
            Assert.Equal(170100002, KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_enemyList[0].cardId);
        }
    }

    //镇东的精灵中心: 从西墙的门走进屋里, 走到治疗师面前; 她把队伍的三只精灵放上架子 (精灵球逐个亮起) 治好;
    //再来一次时精灵都满状态, 她只说不需要治疗
    [Fact]
    public void NurseInThePetCenterHealsTheTeamOnce()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            // The joystick is dragged by the offset (80, -40) for 1.5 seconds to walk the player
            // into the pet center building.
            game.Run("drag " + CST_JOYSTICK + " 80 -40 1.5");
            game.WaitFor(() => KKSceneDataMgr.m_BuildingCategory == KKSceneDataMgr.BuildingCategory.PmCenter
                && KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Normal, "the player in the pet center");
            // Precondition: the team is not at full state, so the healing has something to show.
            Assert.False(KKCharacterDataMgr.SharedInstance().IsPveStateMax());

            game.Run("drag " + CST_JOYSTICK + " 0 80 1");
            // Reaching the nurse switches the player state to Healing at once, without waiting.
            Assert.Equal(KKSceneDataMgr.PlayerState.Healing, KKSceneDataMgr.playerState);
            int lit = 0;
            List<string> lines = new List<string>();
            // Samples every frame, because the lit balls and the start and middle dialog lines
            // only last part of the healing.
            Until(() =>
            {
                // GetComponentsInChildren includes PokeBall's own Transform, so 1 is subtracted to
                // count only the lit balls.
                lit = Math.Max(lit, GameHost.Find("PmCenter/PokeBall").GetComponentsInChildren<Transform>().Length - 1);
                lines.Add(DialogLine());
                return KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Normal;
            }, "the healing");
            // Three lit balls, one for each team pet.
            Assert.Equal(3, lit);
            Assert.Contains(Localization.Get("Dialog_HealingStart"), lines);
            Assert.Contains(Localization.Get("Dialog_HealingMiddle"), lines);
            Assert.Equal(Localization.Get("Dialog_HealingEnd"), DialogLine());
            Assert.True(KKCharacterDataMgr.SharedInstance().IsPveStateMax());
            // Pet 20001 is back at its maximum of 225 hp, the same maximum the backpack potion
            // test shows as 127/225.
            Assert.Equal(225, KKCharacterDataMgr.SharedInstance().GetPbCharacterList().Find(c => c.id == 20001).hp);

            // The player steps back and walks in again; with the team already full, the nurse only
            // gives the no-healing line.
            game.Run("drag " + CST_JOYSTICK + " 0 -80 0.5");
            game.Run("drag " + CST_JOYSTICK + " 0 80 0.5");
            Until(() => DialogLine() == Localization.Get("Dialog_Not_Healing"), "the nurse's answer");
        }
    }

    //青叶湖畔 (一号道路东边): 走上钓鱼台出现钓鱼按钮; 一直钓到精灵上钩, 进入水边的钓鱼战斗 (不回满状态)
    [Fact]
    public void FishingAtTheLakeHooksAWaterPetIntoAFishingBattle()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            // West and then north leads to scene 110000003, and east from there to scene
            // 110000004; each wait checks the scene name and that its controllers exist.
            game.Run("drag " + CST_JOYSTICK + " -80 0 2");
            game.Run("drag " + CST_JOYSTICK + " 0 80 4");
            game.WaitFor(() => SceneManager.GetActiveScene().name == "110000003" && KKSceneMgr.Instance != null && KKSceneMgr.Instance.NpcDict.Count > 0, "the route");
            game.Step(0.5f);
            game.Run("drag " + CST_JOYSTICK + " 80 0 3");
            game.WaitFor(() => SceneManager.GetActiveScene().name == "110000004" && KKPlayerControllerEntity.SharedInstance() != null, "the lake");
            game.Step(0.5f);
            game.Run("drag " + CST_JOYSTICK + " 0 80 1");
            // The fishing button shows the fishing_bg sprite once the player stands on the fishing
            // platform.
            Assert.Equal("fishing_bg", GameHost.Find(CST_FISHING_BTN).GetComponent<UISprite>().spriteName);

            // The button is clicked again whenever the state is FishingReady or Normal, so a new
            // cast starts after each cast that hooks nothing; the loop ends when a battle instance
            // exists.
            Until(() =>
            {
                if (KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.FishingReady || KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.Normal)
                {
                    game.Run("click " + CST_FISHING_BTN);
                }
                return KKBattleDataMgr.SharedInstance().m_currInstanceInfo != null;
            }, "a pet on the hook");
            KKInstanceItem.Info battle = KKBattleDataMgr.SharedInstance().m_currInstanceInfo;
            Assert.Equal(170100007, battle.m_enemyList[0].cardId);
            // A fishing battle does not start with full hp and state.
            Assert.False(battle.m_isFullHpAndState);
            Assert.Equal("Effects/Common/PM_Eff_CommonEff_WaterSceneTransform", battle.m_fieldAppearEffPath);
        }
    }

    //主城的限时神兽按钮 (活动开关开着): 取活动信息 (7130) 后打开神兽窗口, 关闭即销毁
    [Fact]
    public void MythicalAnimalsButtonOpensItsWindow()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            // The button is active in the hierarchy only while the activity switch is on.
            Assert.True(GameHost.Find(CST_HUD + "m_godBtn").activeInHierarchy);
            game.Run("click " + CST_HUD + "m_godBtn");
            game.WaitFor(() => GameSession.Existing("MythicalAnimalsWindow_UI Root(Clone)") != null, "the mythical animals window");
            game.Run("click \"MythicalAnimalsWindow_UI Root(Clone)/Body/CloseButton\"");
            game.Step(0.2f);
            // Existing must return null, so closing destroys the window rather than hiding it.
            Assert.Null(GameSession.Existing("MythicalAnimalsWindow_UI Root(Clone)"));
        }
    }

    /// <summary>
    /// Waits for the player controller and at least one NPC, so that joystick drags have a player
    /// to move in a loaded town.
    /// </summary>
    private static void EnterTown(GameSession game)
    {
        game.EnterCity();
        game.WaitFor(() => KKPlayerControllerEntity.SharedInstance() != null && KKSceneMgr.Instance.NpcDict.Count > 0, "the player in town");
        game.Step(0.5f);
    }

    private static string DialogLine()
    {
        return GameSession.Text("CityUIRoot/ChildRoot/TopDialog/TopDialog/DialogLabel");
    }

    //活动大厅 -> 狩猎界面 (等可探测的精灵列出)
    private static void OpenHunt(GameSession game)
    {
        EnterTown(game);
        game.Run("click " + CST_HUD + "m_foldBtn");
        game.Run("click " + CST_HUD + "m_foldBtnNode/PvpButton(Clone)");
        game.Run("click " + CST_UI + "KKActivity/Body/KKScrollViewX(Clone)/Grid/1");
        game.WaitFor(() => GameSession.Existing(CST_HUNT + "CanDetectHang/ComDetectItem1") != null, "the hunt preview");
    }

    //进狩猎场: 地图载入后主角站在场地入口
    private static void EnterHuntArea(GameSession game)
    {
        game.Run("click " + CST_HUNT + "EnterHuntBtn");
        // Unity's Vector3 == compares approximately, so the player must stand at the entrance
        // spawn point (-5.5, 0.3, -17) within float tolerance.
        game.WaitFor(() => SceneManager.GetActiveScene().name == CST_HUNT_AREA && HuntPanel.Instance != null
            && KKPlayerControllerEntity.SharedInstance().transform.position == new Vector3(-5.5f, 0.3f, -17f), "the hunt area");
    }

    //逐帧跑游戏时间 (走路, 闪屏), 网络回包在后台到达
    private static void Until(Func<bool> done, string what)
    {
        // Runs at most 30 * 300 = 9000 frames, each advancing one CST_FRAME_TIME step; the 1 ms
        // sleep yields to background work between frames.
        for (int i = 0; i < 30 * 300 && !done(); i++)
        {
            Thread.Sleep(1);
            EngineHost.Frame(GameHost.CST_FRAME_TIME);
        }
        // done is evaluated once more so that a timeout fails with the name of what was awaited.
        Assert.True(done(), "timed out waiting for " + what);
    }
}
