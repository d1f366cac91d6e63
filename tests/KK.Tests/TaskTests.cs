/*
 * Checks the task window against server task data. Each test enters the city and waits until
 * KKTaskController holds a current main task. It then opens the window on one tab and clicks
 * submit, chest, achievement or bounty buttons. Asserts read the gold label, the crystal count and
 * the tab counters. CloseReward dismisses the reward window that appears after each claim before
 * the next click.
 */
using Xunit;

/// <summary>
/// 任务: 任务窗口 (KKTaskWindow) 的列表来自服务器, 提交完成的任务 (8002) 领奖; 每日宝箱 (8004), 成就点奖励 (8005),
/// 悬赏任务的领奖 (8007) 与快速完成 (8009)
/// </summary>
public class TaskTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    /// <summary>
    /// Task window path. Tab buttons, lists and panels are appended to it.
    /// </summary>
    private const string CST_TASKS = "UIWindowRoot/Camera/ChildRoot/KKUISystem/TaskWindow(Clone)/";
    private const string CST_GOLD = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel";

    [Fact]
    public void SubmittingFinishedDailyTaskGivesRewardOnce()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            // The window is opened only after the controller holds task data.
            game.WaitFor(() => TorvoNia.Singleton<KKTaskController>.GetInstance().getCurrentMainTesk() != null, "the task list");
            game.Run("click " + CST_HUD + "m_taskbutton");
            game.Run("click " + CST_TASKS + "m_taskBtn");
            string item = CST_TASKS + "m_taskList/m_cellGrid/taskItem_200001/";
            // Task 200001 is already complete (3/3), and the daily counter reads 1/5 before
            // submitting.
            Assert.Equal("进行 3 次探险。 (3 / 3)（已完成）", GameSession.Text(item + "m_taskText"));
            Assert.Equal("1/5", GameSession.Text(CST_TASKS + "m_taskPanel/m_tastAwardCount"));

            game.Run("click " + item + "m_taskBtn");
            game.WaitFor(() => GameHost.Find("TaskRewardWindow_UI Root(Clone)") != null, "the task reward");
            // The task pays 50 gold: 12000 → 12050.
            Assert.Equal("12050", GameSession.Text(CST_GOLD));
            Assert.Equal("[ffffff]金币[-]", GameSession.Text("TaskRewardWindow_UI Root(Clone)/m_itemNode/m_rewardItem(Clone)/m_MateralNameLabel"));
            // Submitting raises the daily counter from 1/5 to 2/5.
            Assert.Equal("2/5", GameSession.Text(CST_TASKS + "m_taskPanel/m_tastAwardCount"));

            //已提交的任务没有领取按钮了
            Assert.False(GameHost.Find(item + "m_taskBtn").activeInHierarchy);
        }
    }

    //每日任务页: 把做完的四个都交了, 今天满 5 个, 领每日宝箱 (第二个宝箱的奖励), 计数从头开始
    [Fact]
    public void FiveDailyTasksOpenTheDailyChest()
    {
        using (GameSession game = new GameSession())
        {
            OpenTasks(game, "m_taskBtn");
            // Four tasks at 50 each give 12000 + 4 × 50 = 12200, and the counter goes from 1/5 to
            // 5/5.
            foreach (int taskId in new int[] { 200001, 200002, 200003, 200004 })
            {
                game.Run("click " + CST_TASKS + "m_taskList/m_cellGrid/taskItem_" + taskId + "/m_taskBtn");
                // The reward window has to be closed before the next task's button is clicked.
                CloseReward(game);
            }
            Assert.Equal("5/5", GameSession.Text(CST_TASKS + "m_taskPanel/m_tastAwardCount"));
            Assert.Equal("12200", GameSession.Text(CST_GOLD));

            // The chest adds 50 more (12250) and resets the counter to 0/5.
            game.Run("click " + CST_TASKS + "m_taskPanel/m_getAwardBtn");
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "12250", "the chest's gold");
            Assert.Equal(Localization.Get("TASK_TIP_01"), GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
            Assert.Equal("0/5", GameSession.Text(CST_TASKS + "m_taskPanel/m_tastAwardCount"));
        }
    }

    //成就页: 列出成就 (4/10); 攒够 10 成就点领第一档奖励 (8005), 下一档要 30 点
    [Fact]
    public void AchievementPointsRewardIsClaimedWhenThePointsAreEnough()
    {
        using (GameSession game = new GameSession())
        {
            OpenTasks(game, "m_achBtn");
            Assert.Equal("打败怪物 10 次。 (4 / 10)", GameSession.Text(CST_TASKS + "m_achList/m_cellGrid/taskItem_300001/m_taskText"));
            // The label shows the points needed for the next step. It is 10 before claiming and 30
            // after.
            Assert.Equal("10", GameSession.Text(CST_TASKS + "m_achPanel/m_needCountLabel"));

            game.Run("click " + CST_TASKS + "m_achPanel/m_getAwardBtn");
            game.WaitFor(() => GameSession.Text(CST_TASKS + "m_achPanel/m_needCountLabel") == "30", "the next step");
            Assert.Equal("12050", GameSession.Text(CST_GOLD));
            // The button is disabled because the points fall short of 30.
            Assert.False(GameHost.Find(CST_TASKS + "m_achPanel/m_getAwardBtn").GetComponent<UIButton>().isEnabled);
        }
    }

    //悬赏页: 做完的一个领奖 (8007); 进行中的另一个花钻石快速完成 (8009), 两个都交掉后列表空了
    [Fact]
    public void BountyTasksAreClaimedOrQuickFinished()
    {
        using (GameSession game = new GameSession())
        {
            OpenTasks(game, "m_rewardBtn");
            string list = CST_TASKS + "m_rewardList/m_cellGrid/";
            Assert.Equal("帮商队打败拦路的野生精灵 5 次。 (1 / 5)", GameSession.Text(list + "taskItem_400002/m_taskText"));
            Assert.Equal("在野外打败野生精灵 3 次。", GameSession.Text(CST_TASKS + "m_rewardPanel/m_textLabel"));

            // Claiming the finished bounty 400001 gives 50 gold and removes its row.
            game.Run("click " + CST_TASKS + "m_rewardPanel/m_getAwardBtn");
            CloseReward(game);
            Assert.Equal("12050", GameSession.Text(CST_GOLD));
            Assert.Null(GameSession.Existing(list + "taskItem_400001"));

            // Selecting 400002 makes the panel's quick-finish button act on it.
            game.Run("click " + list + "taskItem_400002/m_selfBtn");
            game.Run("click " + CST_TASKS + "m_rewardPanel/m_quickFinishBtn");
            CloseReward(game);
            // Quick finish costs 20 crystal (300 → 280) and pays 200 gold (12050 → 12250).
            Assert.Equal(280, KKPlayer.sharedInstance().GetCrystal());
            Assert.Equal("12250", GameSession.Text(CST_GOLD));
            Assert.Null(GameSession.Existing(list + "taskItem_400002"));
        }
    }

    private static void OpenTasks(GameSession game, string tab)
    {
        game.EnterCity();
        // Same wait as above, so the tab is filled when clicked.
        game.WaitFor(() => TorvoNia.Singleton<KKTaskController>.GetInstance().getCurrentMainTesk() != null, "the task list");
        game.Run("click " + CST_HUD + "m_taskbutton");
        game.Run("click " + CST_TASKS + tab);
    }

    //奖励窗口出来后点掉
    private static void CloseReward(GameSession game)
    {
        game.WaitFor(() => GameSession.Existing("TaskRewardWindow_UI Root(Clone)") != null, "the task reward");
        // Steps half a second before clicking the cover, then half a second after so the window is
        // gone before the next click.
        game.Step(0.5f);
        game.Run("click \"TaskRewardWindow_UI Root(Clone)/m_coverBackg\"");
        game.Step(0.5f);
    }
}
