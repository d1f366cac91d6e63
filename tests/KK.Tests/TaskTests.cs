using Xunit;

/// <summary>
/// 任务: 任务窗口 (KKTaskWindow) 的列表来自服务器, 提交完成的任务 (8002) 领奖
/// </summary>
public class TaskTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_TASKS = "UIWindowRoot/Camera/ChildRoot/KKUISystem/TaskWindow(Clone)/";
    private const string CST_GOLD = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel";

    [Fact]
    public void SubmittingFinishedDailyTaskGivesRewardOnce()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.WaitFor(() => TorvoNia.Singleton<KKTaskController>.GetInstance().getCurrentMainTesk() != null, "the task list");
            game.Run("click " + CST_HUD + "m_taskbutton");
            game.Run("click " + CST_TASKS + "m_taskBtn");
            string item = CST_TASKS + "m_taskList/m_cellGrid/taskItem_200001/";
            Assert.Equal("进行 3 次探险。 (3 / 3)（已完成）", GameSession.Text(item + "m_taskText"));
            Assert.Equal("1/5", GameSession.Text(CST_TASKS + "m_taskPanel/m_tastAwardCount"));

            game.Run("click " + item + "m_taskBtn");
            game.WaitFor(() => GameHost.Find("TaskRewardWindow_UI Root(Clone)") != null, "the task reward");
            Assert.Equal("12050", GameSession.Text(CST_GOLD));
            Assert.Equal("[ffffff]金币[-]", GameSession.Text("TaskRewardWindow_UI Root(Clone)/m_itemNode/m_rewardItem(Clone)/m_MateralNameLabel"));
            Assert.Equal("2/5", GameSession.Text(CST_TASKS + "m_taskPanel/m_tastAwardCount"));

            //已提交的任务没有领取按钮了
            Assert.False(GameHost.Find(item + "m_taskBtn").activeInHierarchy);
        }
    }
}
