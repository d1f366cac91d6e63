using Xunit;

/// <summary>
/// 启动: KKAppManager -> 登录窗口 -> 账号服务器 -> 选服 -> 游戏服务器 -> 主城
/// </summary>
public class LoginTests
{
    private const string CST_CITY = "CityUIRoot/ChildRoot/CityMainUIController/";

    [Fact]
    public void ExistingAccountReachesCityFilledFromServer()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();

            Assert.Equal("小智", GameSession.Text(CST_CITY + "m_nameLabel"));
            Assert.Equal("8", GameSession.Text(CST_CITY + "m_lvLabel"));
            Assert.Equal("12000", GameSession.Text("CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel"));
            Assert.Equal("300", GameSession.Text("CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_crystalLabel"));
        }
    }
}
