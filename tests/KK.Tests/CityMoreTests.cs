/*
 * Plays the main-task chain in the city: it visits the professor, then beats or loses to the
 * youngster. It checks the task bar, the task states, the rewards, the level-up and building
 * upgrade signs, the task window, the marquee and an item's drop-source jump. Most tests begin
 * with EnterTown and then call VisitProfessor and MeetYoungster in that order, because each main
 * task is offered only after the one before it is submitted. NextLine is the one way dialogue
 * moves forward: it waits a fixed time, then clicks the dialog collider.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// 主城的主线任务栏 (首次登录就有): 点任务栏自动走到目标 NPC, 拜访 (2010) 或打赢它的战斗即达成, 提交 (8002) 领奖接下一个主线;
/// 任务窗口的主线页
/// </summary>
public class CityMoreTests
{
    private const string CST_BAR = "CityTaskWindow_UI Root(Clone)/m_mainTaskItem/";
    private const string CST_DIALOG = "CityUIRoot/ChildRoot/TopDialog/TopDialog/DialogLabel";
    private const string CST_REWARD = "TaskRewardWindow_UI Root(Clone)";
    private const string CST_UPGRADE = "TeamUpgrade_UI Root(Clone)";
    private const string CST_BATTLE_RESULT = "KKBattleManager/m_root(Clone)/BattleUIRoot/m_battleResultPanel/m_pvePanel";
    private const string CST_SET = "CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/";
    private const string CST_SIGN = "BuildingUpgradeSign(Clone)";
    private const string CST_UPDATE_PANEL = "UIWindowRoot/Camera/ChildRoot/KKUISystem/BuildingUpdatePanel(Clone)/";

    //任务栏 -> 走到博士跟前, 对话时拜访记下 -> 说完提交领奖 -> 任务栏换成下一个主线: 打败一号道路的短裤小子
    //-> 任务栏带着走进一号道路, 小子拦住挑战 -> 打赢回来即提交, 主线做完任务栏收起
    [Fact]
    public void MainTasksAreDoneAtTheirNpcsFromTheTaskBar()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            Assert.Equal("到镇上的研究所和青木博士谈谈。 (0 / 1)", GameSession.Text(CST_BAR + "m_taskText"));
            VisitProfessor(game);
            // The gold balance after the first task's reward is expected to be exactly 12500.
            Assert.Equal(12500, KKPlayer.sharedInstance().GetGold());

            MeetYoungster(game);
            // Meeting the youngster through the task bar loads the scene named 110000003 before
            // the fight.
            Assert.Equal("110000003", SceneManager.GetActiveScene().name);
            BattleTests.Fight(game, CST_BATTLE_RESULT);
            game.Run("click " + CST_BATTLE_RESULT + "/m_backBtn");
            game.WaitFor(() => GameSession.Existing(CST_REWARD) != null, "the second task reward");
            Assert.True(KKTaskController.GetInstance().isCompleted(100002));
            // Once task 100002 is completed, the task bar object is gone altogether rather than
            // showing a next task.
            Assert.Null(GameSession.Existing(CST_BAR.TrimEnd('/')));
        }
    }

    //第二个主线的奖励里有训练家经验: 关掉奖励窗口后弹出升级窗口 (8 级升到 9 级), 点背景关掉;
    //升级后能升级的建筑头上出现升级标志 (矿场有, 据点要 10 级没有): 点矿场的标志打开升级窗口, 升到 2 级后标志收起
    [Fact]
    public void TaskRewardExpLevelsTheTrainerUpAndBuildingsShowUpgradeSigns()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            // Before any reward there is no upgrade sign on the mine, so the sign checked later
            // comes from the level-up.
            Assert.Null(GameSession.Existing(CST_SET + "MineItem/" + CST_SIGN));
            VisitProfessor(game);
            MeetYoungster(game);
            BattleTests.Fight(game, CST_BATTLE_RESULT);
            game.Run("click " + CST_BATTLE_RESULT + "/m_backBtn");
            game.WaitFor(() => GameSession.Existing(CST_REWARD) != null, "the second task reward");
            // The reward window is given time before its background is clicked to close it.
            game.Step(0.5f);
            game.Run("click \"" + CST_REWARD + "/m_coverBackg\"");
            game.WaitFor(() => GameSession.Existing(CST_UPGRADE) != null, "the level-up window");
            Assert.Equal(9, KKPlayer.sharedInstance().GetLv());
            Assert.Equal("训练家升到9级", GameSession.Text(CST_UPGRADE + "/m_titleLabel"));
            Assert.Equal("8", GameSession.Text(CST_UPGRADE + "/m_oldCharacterLvLabel"));
            Assert.Equal("74", GameSession.Text(CST_UPGRADE + "/m_oldMaxApLabel"));
            Assert.Equal("76", GameSession.Text(CST_UPGRADE + "/m_newMaxApLabel"));
            Assert.Equal("10级开放", GameSession.Text(CST_UPGRADE + "/m_nextUnLockLabel"));
            game.Run("click \"" + CST_UPGRADE + "/m_bgCollider\"");
            game.Step(0.5f);
            Assert.Null(GameSession.Existing(CST_UPGRADE));
            // After the level-up window is closed, KKAccountUpgradeData must no longer report it
            // as active.
            Assert.False(KKAccountUpgradeData.GetInstance().IsAccountUpgradeActive());

            Assert.NotNull(GameSession.Existing(CST_SET + "MineItem/" + CST_SIGN));
            // The bastion has no sign because it needs level 10 (see m_nextUnLockLabel) and the
            // trainer is at 9.
            Assert.Null(GameSession.Existing(CST_SET + "BastionItem/" + CST_SIGN));
            game.Run("click \"" + CST_SET + "MineItem/" + CST_SIGN + "\"");
            game.Step(0.5f);
            Assert.Equal("把矿场从1级升到2级？", GameSession.Text(CST_UPDATE_PANEL + "m_updateBuildingLabel"));
            game.Run("click " + CST_UPDATE_PANEL + "m_confirmUpdateBtn");
            game.WaitFor(() => GameSession.Text(CST_SET + "MineItem/m_buildLvLabel") == "Lv.2", "the mine at level 2");
            // The sign may vanish a little after the level label updates, so the test waits for
            // each separately.
            game.WaitFor(() => GameSession.Existing(CST_SET + "MineItem/" + CST_SIGN) == null, "the mine's sign gone");
        }
    }

    //不跟任务栏, 自己走到博士跟前点对话: 拜访同样记下, 说完提交
    [Fact]
    public void WalkingUpToTheTaskNpcAndTalkingAlsoDoesTheVisit()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            game.Run("drag CityUIRoot/ChildRoot/CityMainUIController/Anchor-BottomLeft/JoystickPanel/NguiJoystick -80 60 1.5");
            // Moving by joystick leaves the player in Normal state, unlike the task-bar route,
            // which sets TaskPathfinding.
            Assert.Equal(KKSceneDataMgr.PlayerState.Normal, KKSceneDataMgr.playerState);
            game.Run("click CityUIRoot/ChildRoot/Interaction/IntercationBtn2");
            game.WaitFor(() => GameSession.Text(CST_DIALOG) == "欢迎来到精灵的世界！我是青木博士。", "the professor");
            // The visit counts as done (IsCompleteTask) as soon as the dialogue starts, before the
            // reward; isCompleted is checked only once the reward window exists.
            game.WaitFor(() => KKTaskController.GetInstance().IsCompleteTask(100001), "the visit");
            //点完对话 (慢机器上一句可能要多点一次), 等任务奖励
            game.WaitFor(() =>
            {
                // A further line is clicked only while no reward has appeared and the dialog
                // collider is still active; otherwise the lambda just polls.
                if (GameSession.Existing(CST_REWARD) == null && GameHost.Find("Main/DilogTouchScreenUIRoot/m_bgCollider").activeInHierarchy)
                {
                    NextLine(game);
                }
                return GameSession.Existing(CST_REWARD) != null;
            }, "the task reward");
            Assert.True(KKTaskController.GetInstance().isCompleted(100001));
        }
    }

    //任务窗口的主线页: 主线任务与它的奖励; 点它的按钮关窗, 主角往目标 NPC 走
    [Fact]
    public void TaskWindowMainPageLeadsToTheTaskNpc()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            string window = "UIWindowRoot/Camera/ChildRoot/KKUISystem/TaskWindow(Clone)/";
            string item = window + "m_mainTaskList/m_cellGrid/taskItem_100001/";
            game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_taskbutton");
            game.Run("click " + window + "m_mainTaskBtn");
            Assert.Equal("到镇上的研究所和青木博士谈谈。 (0 / 1)", GameSession.Text(item + "m_taskText"));
            game.Step(0.2f);
            // The short step lets the reward items of task 100001 be filled in; there are two.
            Assert.Equal(2, GameHost.Find(item + "m_rewardItemNode").transform.childCount);

            game.Run("click " + item + "m_taskBtn");
            game.Step(0.5f);
            Assert.Null(GameSession.Existing(window.TrimEnd('/')));
            // Clicking the task button closes the window and starts pathfinding, not a scene
            // change.
            Assert.Equal(KKSceneDataMgr.PlayerState.TaskPathfinding, KKSceneDataMgr.playerState);
        }
    }

    //输给短裤小子: 任务没有达成也不提交, 主角退回 (Backing)
    [Fact]
    public void LosingToTheTaskNpcLeavesTheTaskUndone()
    {
        using (GameSession game = new GameSession())
        {
            EnterTown(game);
            VisitProfessor(game);
            MeetYoungster(game);
            BattleTests.UntilMyTurn(game);
            // The only difference from the winning path in
            // MainTasksAreDoneAtTheirNpcsFromTheTaskBar is this click on m_pauseBtnGO after
            // UntilMyTurn; the assertions below expect the loss outcome.
            game.Run("click KKBattleManager/m_root(Clone)/BattleUIRoot/m_pauseBtnGO");
            BattleTests.Fight(game, CST_BATTLE_RESULT);
            game.Run("click " + CST_BATTLE_RESULT + "/m_backBtn");
            game.Step(1f);

            // After a loss the player is in Backing state, the bar still shows 0 / 1, and no
            // reward window opens.
            Assert.Equal(KKSceneDataMgr.PlayerState.Backing, KKSceneDataMgr.playerState);
            Assert.Equal("打败一号道路上的短裤小子。 (0 / 1)", GameSession.Text(CST_BAR + "m_taskText"));
            Assert.False(KKTaskController.GetInstance().IsCompleteTask(100002));
            Assert.Null(GameSession.Existing(CST_REWARD));
        }
    }

    //跑马灯公告从右向左滚过, 滚出去后没有下一条, 跑马灯的底条收起
    [Fact]
    public void MarqueeScrollsAcrossAndHides()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_MARQUEE = "MarqueeWindow_UI Root(Clone)/";
            game.EnterCity();
            game.WaitFor(() => GameSession.Text(CST_MARQUEE + "m_marqueeNode/m_marqueeItem(Clone)") == "欢迎来到青叶镇！", "the marquee");
            // The item's x position is saved so the next check can show it has moved left.
            float x = GameHost.Find(CST_MARQUEE + "m_marqueeNode/m_marqueeItem(Clone)").transform.localPosition.x;
            game.Step(0.5f);
            Assert.True(GameHost.Find(CST_MARQUEE + "m_marqueeNode/m_marqueeItem(Clone)").transform.localPosition.x < x);
            Assert.True(GameHost.Find(CST_MARQUEE + "m_marqueeBackGround").activeSelf);

            // The item is destroyed once it scrolls out, and the background is hidden a moment
            // later because no other item follows.
            game.WaitFor(() => GameSession.Existing(CST_MARQUEE + "m_marqueeNode/m_marqueeItem(Clone)") == null, "the marquee to scroll out");
            game.Step(0.2f);
            Assert.False(GameHost.Find(CST_MARQUEE + "m_marqueeBackGround").activeSelf);
        }
    }

    //背包里选进化石碎片, 点 "获取途径": 道具信息窗口列出掉落它的关卡 (一号道路的短裤小子), 点它打开这一关的关卡窗口
    [Fact]
    public void ItemWayLeadsToTheLevelThatDropsIt()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_BAG = "UIWindowRoot/Camera/ChildRoot/KKUISystem/BackpackWindow(Clone)/";
            const string CST_WAY = "ShowItemInfoWindow_UI Root(Clone)/EquipmentCompoundWindow_UI Root(Clone)/m_gotWayGrid/CompoundStageShortcutItem(Clone)/";
            game.EnterCity();
            game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_foldBtn");
            game.Run("click \"CityUIRoot/ChildRoot/CityMainUIController/m_rightBtnNode/BagButton(Clone)\"");
            game.Step(0.2f);
            game.Run("click " + CST_BAG + "m_materialToggle");
            game.Step(0.2f);
            // The slot is found by item id, not by position, and slots without item data are
            // skipped; it is then clicked directly through NGUIHost.
            KKUIBackpackSlot stone = System.Array.Find(GameHost.Find(CST_BAG + "m_allItemsGrid").GetComponentsInChildren<KKUIBackpackSlot>(), s => s.m_itemData != null && s.m_itemData.m_id == 130100001);
            NGUIHost.Click(stone.gameObject);
            game.Step(0.1f);
            Assert.Equal("获取途径", GameSession.Text(CST_BAG + "m_showAttrPanel/m_detailBtn"));

            game.Run("click " + CST_BAG + "m_showAttrPanel/m_detailBtn");
            game.Step(0.2f);
            Assert.Equal("一号道路 :", GameSession.Text(CST_WAY + "m_areaNameLabel"));
            Assert.Equal("短裤小子", GameSession.Text(CST_WAY + "m_npcNameLabel"));
            // Clicking the shortcut item itself opens the level window for the youngster's stage.
            game.Run("click \"" + CST_WAY.TrimEnd('/') + "\"");
            game.Step(0.5f);
            Assert.Equal("短裤小子", GameSession.Text("UIWindowRoot/Camera/ChildRoot/KKUISystem/InstancePrepareWindow(Clone)/m_npcItemNode/m_enemySlot(Clone)/m_nameLabel"));
        }
    }

    //点任务栏走到博士跟前 (寻路提示的点依次亮起), 说完对话领了奖, 任务栏换成下一个主线
    private static void VisitProfessor(GameSession game)
    {
        game.Run("click \"" + CST_BAR + "m_taskBtn\"");
        game.Step(1.2f);
        // After 1.2 seconds of walking, the second point of the navigation tip is lit.
        Assert.True(GameHost.Find("CityUIRoot/ChildRoot/NavMeshTip/NavPanel/Point2").activeSelf);
        game.WaitFor(() => GameSession.Text(CST_DIALOG) == "欢迎来到精灵的世界！我是青木博士。", "the professor");
        NextLine(game);
        NextLine(game);
        // Two NextLine calls end the professor's dialogue; the bar already shows the next main
        // task when the reward window appears.
        game.WaitFor(() => GameSession.Existing(CST_REWARD) != null, "the task reward");
        Assert.Equal("打败一号道路上的短裤小子。 (0 / 1)", GameSession.Text(CST_BAR + "m_taskText"));
        game.Step(0.5f);
        // Closing the reward window leaves the city ready for MeetYoungster's task-bar click.
        game.Run("click \"" + CST_REWARD + "/m_coverBackg\"");
    }

    //点任务栏走进一号道路, 短裤小子拦住挑战, 说完开打
    private static void MeetYoungster(GameSession game)
    {
        game.Run("click \"" + CST_BAR + "m_taskBtn\"");
        game.WaitFor(() => GameSession.Text(CST_DIALOG) == "喂！你也是训练家吧？和我比试一下！", "the youngster's challenge");
        NextLine(game);
    }

    //进主城, 等主角与 NPC 进场
    private static void EnterTown(GameSession game)
    {
        game.EnterCity();
        // The town counts as ready only when the player controller exists, at least one NPC is
        // registered and the task bar exists.
        game.WaitFor(() => KKPlayerControllerEntity.SharedInstance() != null && KKSceneMgr.Instance.NpcDict.Count > 0 && GameSession.Existing(CST_BAR.TrimEnd('/')) != null, "the player in town");
        game.Step(0.5f);
    }

    //字打完后点屏幕翻下一句
    private static void NextLine(GameSession game)
    {
        // The fixed 2-second step is NextLine's only wait; callers that may need an extra click
        // repeat it inside WaitFor.
        game.Step(2f);
        game.Run("click Main/DilogTouchScreenUIRoot/m_bgCollider");
    }
}
