using UnityEngine;
using Xunit;

/// <summary>
/// 好友切磋: 好友列表里邀请在线的好友, 等待回应, 对方接受后进入切磋准备窗口, 准备完毕后经实时 PVP 服务器对战
/// </summary>
public class PvpTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    private const string CST_FRIEND_ROWS = CST_UI + "FriendPanel(Clone)/m_wrapContent";
    private const string CST_WAITING = "FriendFightWaittingWindow_UI Root(Clone)/";
    private const string CST_PRIVATE = CST_UI + "PrivatePvpWindow(Clone)/";
    private const string CST_BATTLE = "KKBattleManager/m_root(Clone)";
    private const string CST_RESULT = CST_BATTLE + "/BattleUIRoot/m_battleResultPanel/m_realPvpPanel";

    // 邀请小霞切磋: 等待窗口倒数, 她接受 (随下一次心跳推送) 后打开切磋窗口; 准备完毕即和她的防守阵容对战, 战后回到切磋窗口
    [Fact]
    public void FriendAcceptsInvitationAndTheyFightOverRealTimePvp()
    {
        using (GameSession game = new GameSession())
        {
            InviteFriend(game);
            game.WaitFor(() => GameSession.Text(CST_WAITING + "m_content") == "已发出切磋邀请，等待对方回应（59秒）", "the waiting window");

            game.WaitFor(() => GameSession.Existing(CST_PRIVATE + "m_opponentNameLabel") != null, "the accepted invitation");
            game.WaitFor(() => GameSession.Existing(CST_WAITING.TrimEnd('/')) == null, "the waiting window to close");
            Assert.Equal("小霞", GameSession.Text(CST_PRIVATE + "m_opponentNameLabel"));
            Assert.Equal("青叶一区\n积分：900\n排名：0\n连胜：0", GameSession.Text(CST_PRIVATE + "m_opponentInfoLabel"));

            game.Run("click " + CST_PRIVATE + "m_prepareBtn");
            game.WaitFor(() => GameSession.Existing(CST_BATTLE) != null, "the battle");
            BattleTests.Fight(game, CST_RESULT);
            Assert.True(GameHost.Find(CST_RESULT + "/m_winPanel").activeInHierarchy);
            game.Run("click " + CST_RESULT + "/m_backBtn");
            Assert.Null(GameSession.Existing(CST_BATTLE));
            Assert.True(GameHost.Find(CST_PRIVATE + "m_prepareBtn").activeInHierarchy);

            game.Run("click " + CST_PRIVATE + "m_closeBtn");
            game.Step(0.1f);
            Assert.Null(GameSession.Existing(CST_PRIVATE.TrimEnd('/')));
        }
    }

    // 主城 -> 好友 -> 小霞那一行的切磋按钮
    private static void InviteFriend(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "m_foldBtn");
        game.Run("click \"" + CST_HUD + "m_foldBtnNode/SocialButton(Clone)\"");
        game.WaitFor(() => GameSession.Existing(CST_FRIEND_ROWS + "/FriendItem(Clone)") != null, "the friend list");
        game.Step(0.1f);
        game.Run("click \"" + CST_FRIEND_ROWS + "/FriendItem(Clone)/m_privateFightBtn\"");
    }
}
