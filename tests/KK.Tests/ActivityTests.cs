using Xunit;

/// <summary>
/// 主城的活动: 签到 (KKRegn), 活动窗口, 幸运转盘, 抽取结果
/// </summary>
public class ActivityTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    private const string CST_GOLD = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel";

    [Fact]
    public void SignInGivesTodaysRewardOnce()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_attendanceBtn");
            string today = CST_UI + "KKRegn/KKScrollViewY(Clone)/Grid/0+1";
            game.WaitFor(() => GameHost.Find(today) != null, "today's sign-in cell");

            game.Run("click \"" + today + "\"");
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "13000", "the sign-in gold");
            Assert.Equal("金币", GameSession.Text(CST_UI + "KKRegn/Tips/Body/Tips1/Name"));
            Assert.Equal("1000", GameSession.Text(CST_UI + "KKRegn/Tips/Body/Tips1/Num"));

            //今天已签过: 再点不再领
            game.Run("click \"" + today + "\"");
            game.Step(1.0f);
            Assert.Equal("13000", GameSession.Text(CST_GOLD));
        }
    }
}
