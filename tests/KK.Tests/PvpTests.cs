/*
 * Drives a headless game session through text commands such as "click" and "type" aimed at scene
 * object paths, then waits on or asserts the resulting UI state, for friend PVP invitations and
 * the new-fetter popup. The path constants build absolute paths from the HUD and UI roots, while
 * the waiting, setting and fetter windows are addressed by bare window names. Each test owns a
 * GameSession in a using block, so it is disposed when the test ends. InviteFriend is the shared
 * prelude for the invite tests: city, first heartbeat, friend list, then the fight button on the
 * row.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// 好友切磋: 好友列表里邀请在线的好友, 等待回应, 对方接受后进入切磋准备窗口, 准备完毕后经实时 PVP 服务器对战;
/// 好友的邀请在主界面的切磋提示与邀请列表里接受; 以及得到精灵后出现的新羁绊
/// </summary>
public class PvpTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    private const string CST_TIPS = CST_HUD + "m_friendFight/";
    private const string CST_FRIEND_ROWS = CST_UI + "FriendPanel(Clone)/m_wrapContent";
    /// <summary>
    /// The trailing slash lets child names be appended directly; TrimEnd('/') turns it back into
    /// the window's own name for existence checks.
    /// </summary>
    private const string CST_WAITING = "FriendFightWaittingWindow_UI Root(Clone)/";
    private const string CST_PRIVATE = CST_UI + "PrivatePvpWindow(Clone)/";
    private const string CST_INVITATION = CST_UI + "FriendFightWindow(Clone)/friendFightGrid/FriendFightItem(Clone)/";
    private const string CST_SETTING = "SystemSetting_Root(Clone)/";
    private const string CST_FETTER = "NewFetterWindow_UI Root(Clone)/";
    /// <summary>
    /// No trailing slash here, so CST_RESULT and its child paths add their own "/".
    /// </summary>
    private const string CST_BATTLE = "KKBattleManager/m_root(Clone)";
    private const string CST_RESULT = CST_BATTLE + "/BattleUIRoot/m_battleResultPanel/m_realPvpPanel";

    // 邀请小霞切磋: 等待窗口倒数, 她接受 (随下一次心跳推送) 后打开切磋窗口; 准备完毕即和她的防守阵容对战, 战后回到切磋窗口
    [Fact]
    public void FriendAcceptsInvitationAndTheyFightOverRealTimePvp()
    {
        using (GameSession game = new GameSession())
        {
            InviteFriend(game);
            // The expected text includes the countdown value, so this wait succeeds only while the
            // window reads 59 seconds.
            game.WaitFor(() => GameSession.Text(CST_WAITING + "m_content") == "已发出切磋邀请，等待对方回应（59秒）", "the waiting window");

            game.WaitFor(() => GameSession.Existing(CST_PRIVATE + "m_opponentNameLabel") != null, "the accepted invitation");
            // Both waits are needed: the private window appearing does not by itself prove the
            // waiting window has gone.
            game.WaitFor(() => GameSession.Existing(CST_WAITING.TrimEnd('/')) == null, "the waiting window to close");
            Assert.Equal("小霞", GameSession.Text(CST_PRIVATE + "m_opponentNameLabel"));
            Assert.Equal("青叶一区\n积分：900\n排名：0\n连胜：0", GameSession.Text(CST_PRIVATE + "m_opponentInfoLabel"));

            game.Run("click " + CST_PRIVATE + "m_prepareBtn");
            game.WaitFor(() => GameSession.Existing(CST_BATTLE) != null, "the battle");
            // Fights until the real-time PVP result panel at CST_RESULT appears; the win panel is
            // then checked to be active.
            BattleTests.Fight(game, CST_RESULT);
            Assert.True(GameHost.Find(CST_RESULT + "/m_winPanel").activeInHierarchy);
            game.Run("click " + CST_RESULT + "/m_backBtn");
            // Going back removes the whole battle root and returns to the private window, where
            // the prepare button is shown again.
            Assert.Null(GameSession.Existing(CST_BATTLE));
            Assert.True(GameHost.Find(CST_PRIVATE + "m_prepareBtn").activeInHierarchy);

            game.Run("click " + CST_PRIVATE + "m_closeBtn");
            // A short step lets the close take effect before the window's absence is asserted.
            game.Step(0.1f);
            Assert.Null(GameSession.Existing(CST_PRIVATE.TrimEnd('/')));
        }
    }

    // 她的水泡龟倒下后, 玩家不回答换不换精灵的询问而直接用技能: 她照样换上电光鼠 (不等询问超时)
    [Fact]
    public void FriendReplacesAFaintedPetWhateverThePlayerDoesThatRound()
    {
        const string CST_BARS = CST_BATTLE + "/BattleUIRoot/Camera/BattlePanel/";
        using (GameSession game = new GameSession())
        {
            InviteFriend(game);
            game.WaitFor(() => GameSession.Existing(CST_PRIVATE + "m_opponentNameLabel") != null, "the accepted invitation");
            game.Run("click " + CST_PRIVATE + "m_prepareBtn");
            game.WaitFor(() => GameSession.Existing(CST_BATTLE) != null, "the battle");
            // Keeps using skillBtn00 until the enemy HP label reads 0/204, which is the moment her
            // first pet faints.
            BattleTests.Fight(game, () => GameSession.Text(CST_BARS + "EnemyHpBar/m_hpLabel") == "0/204", "skillBtn00");

            // The question window must be up before the skill click, so the click is a deliberate
            // non-answer rather than an ordinary turn.
            game.WaitFor(() => GameSession.Existing("QueryWindow_UI Root(Clone)") != null, "the change question");
            game.Run("click " + CST_BARS + "BottomRightBar/m_skillPanel/m_gridCS/skillBtn00");
            // RunUntil returns false if the name label has not changed within 6 seconds, which
            // fails with "her next pet".
            Assert.True(GameHost.RunUntil(() => GameSession.Text(CST_BARS + "EnemyHpBar/m_nameLabel") == "电光鼠", 6f), "her next pet");
        }
    }

    // 对方回应前取消邀请: 等待窗口关闭, 下一次心跳 (10 秒一次) 时她不再接受, 不进入切磋
    [Fact]
    public void CancelledInvitationIsNotAccepted()
    {
        using (GameSession game = new GameSession())
        {
            InviteFriend(game);
            game.WaitFor(() => GameSession.Existing(CST_WAITING + "m_twoBtnLeftGo") != null, "the waiting window");
            // The command's reply is checked to begin with "clicked", so a missing or unclickable
            // cancel button fails here rather than at a later wait.
            Assert.StartsWith("clicked", game.Run("click \"" + CST_WAITING + "m_twoBtnLeftGo\""));
            game.WaitFor(() => GameSession.Existing(CST_WAITING.TrimEnd('/')) == null, "the waiting window to close");

            // Eleven seconds is longer than one 10-second heartbeat, so at least one heartbeat
            // passes after the cancel.
            game.Step(11f);
            Assert.Null(GameSession.Existing(CST_PRIVATE.TrimEnd('/')));
        }
    }

    // 她接受后等待窗口关闭: 不再发出取消 (回应 5232), 已开始的切磋不被取消
    [Fact]
    public void WaitingWindowClosedByHerAcceptanceSendsNoCancel()
    {
        using (GameSession game = new GameSession())
        {
            int replies = 0;
            // Counts only replies whose type is 5232; every other network command adds 0.
            Callback<KKNetworkProtocol.KKProtocol.RspMsgCntx> onReply = msg => replies += msg.msgType == KKNetworkProtocol.ProtocolId.E_FRIEND_FIGHT_REPLY_5232 ? 1 : 0;
            InviteFriend(game);
            // Registered after InviteFriend, so only traffic from the acceptance onward is
            // counted.
            Messenger.AddListener(KKMacro.CST_NETWORK_CMD, onReply);
            try
            {
                game.WaitFor(() => GameSession.Existing(CST_PRIVATE + "m_opponentNameLabel") != null, "the accepted invitation");
                game.WaitFor(() => GameSession.Existing(CST_WAITING.TrimEnd('/')) == null, "the waiting window to close");
                game.Step(1f);
                // Pending replies are drained before counting, so a cancel sent during the extra
                // step would still be seen.
                game.WaitForReplies();
                Assert.Equal(0, replies);
            }
            finally
            {
                // The listener is removed in finally, so a failed assertion does not leave it
                // attached to the Messenger for later tests.
                Messenger.RemoveListener(KKMacro.CST_NETWORK_CMD, onReply);
            }
        }
    }

    // 小霞的邀请随心跳到达: 主界面的切磋提示摇动, 点开邀请列表, 接受后进入和她的切磋窗口
    [Fact]
    public void FriendsInvitationShakesTipsAndAcceptingOpensPrivatePvp()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            // The enabled TweenRotation on the left tip is what makes the tip shake, so it shows
            // the invitation has arrived.
            game.WaitFor(() => GameHost.Find(CST_TIPS + "m_leftRotation").GetComponent<TweenRotation>().enabled, "the invitation");
            game.Run("click " + CST_TIPS + "checkBtn");
            // Opening the list stops the shake.
            Assert.False(GameHost.Find(CST_TIPS + "m_leftRotation").GetComponent<TweenRotation>().enabled);
            Assert.Equal("小霞", GameSession.Text(CST_INVITATION + "nameLabel"));
            Assert.Equal("邀请你切磋（60秒）", GameSession.Text(CST_INVITATION + "desLabel"));
            Assert.True(GameHost.Find(CST_INVITATION + "btnGroupGo/State_0").activeSelf);

            game.Run("click " + CST_INVITATION + "acceptBtn");
            game.WaitFor(() => GameSession.Existing(CST_PRIVATE + "m_opponentNameLabel") != null, "the private PVP window");
            Assert.Equal("小霞", GameSession.Text(CST_PRIVATE + "m_opponentNameLabel"));
            Assert.Null(GameSession.Existing(CST_UI + "FriendFightWindow(Clone)"));
        }
    }

    // 兑换码得到叶芽兽, 和已有的火尾蜥成了羁绊: 关掉下一个窗口 (背包) 后弹出新羁绊, 查看它进精灵窗口的羁绊页
    [Fact]
    public void NewFetterPopsUpAfterTheLastWindowClosesAndLeadsToTheFetterPage()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_portraitBtn");
            game.Step(0.2f);
            game.Run("click \"" + CST_SETTING + "m_exchangeCDkeyBtn\"");
            game.Run("type \"" + CST_SETTING + "m_CDkeyInput\" PIKAPIKA");
            game.Run("click \"" + CST_SETTING + "m_confirmExchangeBtn\"");
            // The fetter is queued in m_newFetterComingList, but its window is not shown while the
            // settings flow is still open.
            game.WaitFor(() => KKCharacterDataMgr.SharedInstance().m_newFetterComingList.Count == 1, "the new fetter");
            Assert.Null(GameSession.Existing(CST_FETTER.TrimEnd('/')));

            game.Run("click " + CST_HUD + "m_foldBtn");
            game.Run("click " + CST_HUD + "m_rightBtnNode/BagButton(Clone)");
            game.Step(0.2f);
            game.Run("click " + CST_UI + "BackpackWindow(Clone)/m_closeBtn");
            // The queued fetter pops up only once the backpack window is closed.
            game.WaitFor(() => GameSession.Existing(CST_FETTER.TrimEnd('/')) != null, "the new fetter window");
            Assert.Equal("叶芽兽", GameSession.Text(CST_FETTER + "m_slotsRoot/slot00/UICharacterIconSet(Clone)/m_nameLabel"));
            Assert.Equal("火尾蜥", GameSession.Text(CST_FETTER + "m_slotsRoot/slot01/UICharacterIconSet(Clone)/m_nameLabel"));
            Assert.True(GameHost.Find(CST_FETTER + "m_viewBtn").activeSelf);
            // With a single queued fetter, only the view button is shown and the next button stays
            // hidden.
            Assert.False(GameHost.Find(CST_FETTER + "m_nextBtn").activeSelf);

            game.Step(0.1f);
            game.Run("click \"" + CST_FETTER + "m_viewBtn\"");
            game.Step(0.2f);
            Assert.Null(GameSession.Existing(CST_FETTER.TrimEnd('/')));
            // The toggle's value being true means the heroes window opened on its fetter page.
            Assert.True(GameHost.Find(CST_UI + "HeroesWindow(Clone)").GetComponent<KKHeroesWindow>().m_fetterToggle.value);
        }
    }

    // 主城 -> 好友 -> 小霞那一行的切磋按钮; 在一次心跳 (带来她的邀请) 之后邀请, 她的回应在下一次心跳
    private static void InviteFriend(GameSession game)
    {
        game.EnterCity();
        // HaveNewInvite() returning 1 marks the first heartbeat, so the invitation is sent after
        // it and her answer comes with the next one.
        game.WaitFor(() => KKInteractionDataMgr.SharedInstance().HaveNewInvite() == 1, "a heartbeat");
        game.Run("click " + CST_HUD + "m_foldBtn");
        game.Run("click \"" + CST_HUD + "m_foldBtnNode/SocialButton(Clone)\"");
        game.WaitFor(() => GameSession.Existing(CST_FRIEND_ROWS + "/FriendItem(Clone)") != null, "the friend list");
        // A short step after the row appears, before its fight button is clicked.
        game.Step(0.1f);
        game.Run("click \"" + CST_FRIEND_ROWS + "/FriendItem(Clone)/m_privateFightBtn\"");
    }
}
