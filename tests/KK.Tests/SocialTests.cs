using System;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// 社交: 邮箱, 好友, 聊天, 公会 (都从主城界面的按钮打开)
/// </summary>
public class SocialTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_GOLD = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel";
    private const string CST_CRYSTAL = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_crystalLabel";
    private const string CST_AP = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_apLabel";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    private const string CST_MAIL = CST_UI + "KKMailbox/";
    private const string CST_MAIL_ROWS = CST_MAIL + "KKScrollViewVertical/Grid";
    private const string CST_FRIENDS = CST_UI + "FriendPanel(Clone)/";
    private const string CST_FRIEND_ROWS = CST_FRIENDS + "m_wrapContent";
    private const string CST_ADD_FRIEND = CST_FRIENDS + "AddFriendPanel/";
    private const string CST_RECEIVE_ROWS = CST_ADD_FRIEND + "m_waitReceivePanel/m_waiReceiveFriendGrid";
    private const string CST_CHAT = CST_UI + "ChatPanel(Clone)/";
    private const string CST_GUILD = CST_UI + "KKGuild/Body/";
    private const string CST_MEMBER_ROWS = CST_GUILD + "YesGuild/KKScrollViewY(Clone)/Grid";
    private const string CST_JOIN_ROWS = CST_GUILD + "NoGuild/KKScrollViewX(Clone)/Grid/1";
    private const string CST_APPLY_ROWS = CST_UI + "KKGuildApplication/Body/NoGuild/KKScrollViewY(Clone)/Grid";
    private const string CST_RANK = CST_UI + "KKGuildRank/Body/NoGuild/";

    [Fact]
    public void MailboxListsMailsAndClaimingPutsAttachmentsInBackpack()
    {
        using (GameSession game = new GameSession())
        {
            OpenMailbox(game);
            Assert.Equal("竞技场周奖励", GameSession.Text(CST_MAIL_ROWS + "/KKMailboxSubkey(Clone)/Tip/Name"));

            Tap(game, CST_MAIL_ROWS + "/KKMailboxSubkey(Clone)/GetButton");
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "13500", "the claimed gold");

            Assert.Equal("320", GameSession.Text(CST_CRYSTAL));
            // The list goes from 3 rows to 2 once the claimed mail is removed.
            game.WaitFor(() => ChildCount(CST_MAIL_ROWS) == 2, "the claimed mail to go");
            Assert.Equal("小霞送你的伤药", GameSession.Text(CST_MAIL_ROWS + "/KKMailboxSubkey(Clone)/Tip/Name"));
            // The mail count is shown as held/capacity.
            Assert.Equal("邮件 2/50", GameSession.Text(CST_MAIL + "Num"));
        }
    }

    // 一键领取跳过过期邮件; 过期邮件领取时服务器拒绝, 确认后删除
    [Fact]
    public void ClaimAllSkipsExpiredMailWhichCanOnlyBeDeleted()
    {
        using (GameSession game = new GameSession())
        {
            OpenMailbox(game);
            game.Run("click " + CST_MAIL + "AllGetButton");
            // Claim-all leaves only the expired mail: 3 rows become 1.
            game.WaitFor(() => ChildCount(CST_MAIL_ROWS) == 1, "the claimed mails to go");
            Assert.Equal("13500", GameSession.Text(CST_GOLD));
            Assert.Equal("新年活动奖励", GameSession.Text(CST_MAIL_ROWS + "/KKMailboxSubkey(Clone)/Tip/Name"));

            Tap(game, CST_MAIL_ROWS + "/KKMailboxSubkey(Clone)/GetButton");
            game.WaitFor(() => Active("QueryWindow_UI Root(Clone)"), "the expired-mail query");
            // Once the expired-mail query is open, the diamonds are still unchanged.
            Assert.Equal("320", GameSession.Text(CST_CRYSTAL));
            Confirm(game);

            game.WaitFor(() => ChildCount(CST_MAIL_ROWS) == 0, "the deleted mail to go");
            // With the list empty, Title/Sprite is expected to be active.
            Assert.True(Active(CST_MAIL + "Title/Sprite"));
            // Deleting the expired mail gives nothing.
            Assert.Equal("320", GameSession.Text(CST_CRYSTAL));
        }
    }

    [Fact]
    public void FriendListShownAndAcceptedApplicantBecomesFriend()
    {
        using (GameSession game = new GameSession())
        {
            OpenFriends(game);
            Assert.Equal("小霞", GameSession.Text(CST_FRIEND_ROWS + "/FriendItem(Clone)/m_friendNameLabel"));

            game.Run("click " + CST_FRIENDS + "m_addFriendBtn");
            game.WaitFor(() => ChildCount(CST_RECEIVE_ROWS) == 1, "the pending application");
            Assert.Equal("小刚", GameSession.Text(CST_RECEIVE_ROWS + "/WaitReceiveItem(Clone)/m_nameLabel"));
            Tap(game, CST_RECEIVE_ROWS + "/WaitReceiveItem(Clone)/m_receiveBtn");
            game.WaitFor(() => ChildCount(CST_RECEIVE_ROWS) == 0, "the accepted application to go");

            game.Run("click " + CST_FRIENDS + "m_friendListBtn");
            game.WaitFor(() => ChildCount(CST_FRIEND_ROWS) == 2, "the new friend");
            // Every row has the name FriendItem(Clone), so the second friend is reached by child
            // index. Row indexes start at 0.
            Assert.Equal("小刚", Label(Row(CST_FRIEND_ROWS, 1), "m_friendNameLabel"));
        }
    }

    // 拒绝的申请消失, 申请人不成为好友; 搜索不到的名字报错, 搜到的玩家可以申请 (进已发申请)
    [Fact]
    public void RefusedApplicantIsGoneAndPlayerFoundByNameCanBeAsked()
    {
        using (GameSession game = new GameSession())
        {
            OpenFriends(game);
            game.Run("click " + CST_FRIENDS + "m_addFriendBtn");
            game.WaitFor(() => ChildCount(CST_RECEIVE_ROWS) == 1, "the pending application");
            Tap(game, CST_RECEIVE_ROWS + "/WaitReceiveItem(Clone)/m_refuseBtn");
            game.WaitFor(() => ChildCount(CST_RECEIVE_ROWS) == 0, "the refused application to go");

            game.Run("type " + CST_ADD_FRIEND + "m_searchInput 小茂");
            game.Run("click " + CST_ADD_FRIEND + "m_searchBtn");
            game.WaitFor(() => Popup() == "没有找到这个玩家", "the not-found message");

            game.Run("type " + CST_ADD_FRIEND + "m_searchInput 小建");
            game.Run("click " + CST_ADD_FRIEND + "m_searchBtn");
            game.WaitFor(() => ChildCount(CST_ADD_FRIEND + "m_searchFriendGrid") == 1, "the player found");
            Tap(game, CST_ADD_FRIEND + "m_searchFriendGrid/RecommendItem(Clone)/m_friendAddBtn");
            // A successful request appears as a row in the sent-requests grid.
            game.WaitFor(() => ChildCount(CST_ADD_FRIEND + "m_waitRequestPanel/m_waitRequestFriendGrid") == 1, "the sent application");
            Assert.Equal("小建", GameSession.Text(CST_ADD_FRIEND + "m_waitRequestPanel/m_waitRequestFriendGrid/WaitRequestItem(Clone)/Name"));

            game.Run("click " + CST_FRIENDS + "m_friendListBtn");
            // The list is waited for before counting. ChildCount reports 0 for a missing grid,
            // which would not show whether the list loaded.
            game.WaitFor(() => Active(CST_FRIEND_ROWS), "the friend list");
            // Still one friend: neither the refused applicant nor the player asked counts as a
            // friend.
            Assert.Equal(1, ChildCount(CST_FRIEND_ROWS));
        }
    }

    // 领取好友送的体力: 体力加上, 今日次数减一, 这个好友的不能再领; 赠送体力后不能再送
    [Fact]
    public void FriendStaminaIsReceivedOnceAndGivenOnce()
    {
        using (GameSession game = new GameSession())
        {
            OpenFriends(game);
            game.Run("click " + CST_FRIENDS + "m_friendPhyBtn");
            Tap(game, CST_FRIEND_ROWS + "/FriendItem(Clone)/m_getPhyBtn");
            // The stamina text is current/maximum. Receiving from one friend moves it to 54.
            game.WaitFor(() => GameSession.Text(CST_AP) == "54/74", "the received stamina");
            Assert.Equal("今日还可领取2次", GameSession.Text(CST_FRIENDS + "m_leftPhyPowerLabel"));
            // The label shows that this friend's stamina is already received.
            Assert.Equal("已领取", GameSession.Text(CST_FRIEND_ROWS + "/FriendItem(Clone)/m_getPhyLabel"));
            // The button still takes the click. The check that matters is that stamina does not
            // change after a further second.
            Assert.StartsWith("clicked", game.Run("click " + CST_FRIEND_ROWS + "/FriendItem(Clone)/m_getPhyBtn"));
            game.Step(1.0f);
            Assert.Equal("54/74", GameSession.Text(CST_AP));

            Tap(game, CST_FRIEND_ROWS + "/FriendItem(Clone)/m_sendPhyBtn");
            game.WaitFor(() => GameSession.Text(CST_FRIEND_ROWS + "/FriendItem(Clone)/m_sendPhyLabel") == "已赠送", "the given stamina");
            Assert.False(GameHost.Find(CST_FRIEND_ROWS + "/FriendItem(Clone)/m_sendPhyBtn").GetComponent<UIButton>().isEnabled);
        }
    }

    // 撤回已发的好友申请: 确认后这一行消失, 服务器也忘了它 (可以再申请)
    [Fact]
    public void SentFriendApplicationIsWithdrawnAndCanBeSentAgain()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_SENT = CST_ADD_FRIEND + "m_waitRequestPanel/m_waitRequestFriendGrid";
            OpenFriends(game);
            game.Run("click " + CST_FRIENDS + "m_addFriendBtn");
            //先等推荐列表到 (它的回包晚到时会把搜索结果换成推荐的玩家)
            game.WaitFor(() => ChildCount(CST_ADD_FRIEND + "m_recommendFriendGrid") > 0, "the recommended players");
            AskXiaojian(game);
            game.WaitFor(() => ChildCount(CST_SENT) == 1, "the sent application");
            // The cancel button lives in the sent-requests panel, which this button shows.
            game.Run("click " + CST_ADD_FRIEND + "m_waitRequestBtn");
            Tap(game, CST_SENT + "/WaitRequestItem(Clone)/m_friendCancelBtn");
            game.WaitFor(() => Active("QueryWindow_UI Root(Clone)"), "the withdraw query");
            Assert.Equal("确定撤回这条好友申请吗？", GameSession.Text("QueryWindow_UI Root(Clone)/m_content"));
            Confirm(game);
            game.WaitFor(() => ChildCount(CST_SENT) == 0, "the withdrawn application to go");

            AskXiaojian(game);
            game.WaitFor(() => ChildCount(CST_SENT) == 1, "the application sent again");
            // The popup after the second request shows that the server took it as new rather than
            // as a duplicate.
            Assert.Equal("已发送好友申请", Popup());
        }
    }

    /// <summary>
    /// Searches for 小建 and asks him. The caller waits for the sent row to appear.
    /// </summary>
    private static void AskXiaojian(GameSession game)
    {
        game.Run("type " + CST_ADD_FRIEND + "m_searchInput 小建");
        game.Run("click " + CST_ADD_FRIEND + "m_searchBtn");
        game.WaitFor(() => ChildCount(CST_ADD_FRIEND + "m_searchFriendGrid") == 1, "the player found");
        Tap(game, CST_ADD_FRIEND + "m_searchFriendGrid/RecommendItem(Clone)/m_friendAddBtn");
    }

    // 设置窗口里的黑名单: 移出的人消失, 再打开黑名单时已经没有人
    [Fact]
    public void PlayerRemovedFromBlacklistIsGone()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_SETTING = "SystemSetting_Root(Clone)/";
            const string CST_ROW = CST_SETTING + "m_blackListNode/BlcakListItem(Clone)/";
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_portraitBtn");
            // Gives the settings window time to open before its blacklist button is clicked.
            game.Step(0.2f);
            game.Run("click " + CST_SETTING + "m_blackListBtn");
            game.WaitFor(() => ChildCount(CST_SETTING + "m_blackListNode") == 1, "the blacklist");
            // One more short step is taken after the row appears and before its labels are read.
            game.Step(0.1f);
            Assert.Equal("阿桔", GameSession.Text(CST_ROW + "m_blackListName"));
            Assert.Equal("LV.20", GameSession.Text(CST_ROW + "m_blackListLevel"));

            Tap(game, CST_ROW + "m_removeBtn");
            game.WaitFor(() => ChildCount(CST_SETTING + "m_blackListNode") == 0, "the removed player to go");
            // Clicking the cover closes the blacklist. With nobody left, reopening it shows a
            // popup instead of rows.
            game.Run("click " + CST_SETTING + "m_blackCoverBackground");
            game.Run("click " + CST_SETTING + "m_blackListBtn");
            game.WaitFor(() => Popup() == "黑名单里没有人", "the empty blacklist");
        }
    }

    [Fact]
    public void WorldMessageShowsInChatAndCityLastChatLine()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_chattingBtn");
            game.WaitFor(() => Active(CST_CHAT + "m_worldInput"), "the chat panel");
            game.Run("type " + CST_CHAT + "m_worldInput 大家好");
            game.Run("click " + CST_CHAT + "m_worldButtonSend");

            game.WaitFor(() => ChildCount(CST_CHAT + "m_grid") == 1, "the sent message");
            Assert.Equal("大家好", GameSession.Text(CST_CHAT + "m_grid/m_chatCell(Clone)/ContextLabel(Clone)"));
            // The HUD line wraps the sender's name in NGUI colour markup: [ffff00] turns the text
            // yellow and [-] ends it.
            Assert.Equal("[ffff00]小智[-]: 大家好", GameSession.Text(CST_HUD + "CityLastChat(Clone)/Label"));
        }
    }

    // 表情: 打开表情面板点一个, 它写进世界频道的输入框, 发出后在聊天里显示成表情图
    [Fact]
    public void ChosenFaceIsSentAndShownAsFace()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_chattingBtn");
            game.WaitFor(() => Active(CST_CHAT + "m_worldInput"), "the chat panel");
            game.Run("click " + CST_CHAT + "m_spriteBtn");
            // The face panel holds 32 faces.
            Assert.Equal(32, ChildCount(CST_CHAT + "m_spriteNode"));
            game.Run("click \"" + CST_CHAT + "m_spriteNode/{3}\"");
            // The expected text comes from Localization, so a changed face string does not break
            // the test.
            Assert.Equal(Localization.Get("FACE_3"), GameHost.Find(CST_CHAT + "m_worldInput").GetComponent<UIInput>().value);

            game.Run("click " + CST_CHAT + "m_worldButtonSend");
            game.WaitFor(() => ChildCount(CST_CHAT + "m_grid") == 1, "the sent message");
            // The sent message is drawn as a FaceSprite whose sprite name is that same FACE_3
            // text.
            Assert.Equal(Localization.Get("FACE_3"), GameHost.Find(CST_CHAT + "m_grid/m_chatCell(Clone)/FaceSprite(Clone)").GetComponent<UISprite>().spriteName);
        }
    }

    // 从好友列表私聊: 发出的话显示在私聊页; 空的话服务器不收
    [Fact]
    public void PrivateMessageToFriendShowsAndEmptyMessageIsRefused()
    {
        using (GameSession game = new GameSession())
        {
            OpenFriends(game);
            Tap(game, CST_FRIEND_ROWS + "/FriendItem(Clone)/m_privateTalkBtn");
            game.WaitFor(() => Active(CST_CHAT + "m_privateChat"), "the private chat");
            Assert.Equal("小霞", GameSession.Text(CST_CHAT + "m_privateLabel"));

            game.Run("type " + CST_CHAT + "m_privateInput 明天见");
            game.Run("click " + CST_CHAT + "m_privateButtonSend");
            game.WaitFor(() => ChildCount(CST_CHAT + "m_priGrid") == 1, "the sent message");
            Assert.Equal("明天见", GameSession.Text(CST_CHAT + "m_priGrid/m_chatCell(Clone)/ContextLabel(Clone)"));
            // Sending a private message keeps the world tab hidden.
            Assert.False(Active(CST_CHAT + "m_worldChat"));

            game.Run("click " + CST_CHAT + "m_worldButton");
            // The typed text is only whitespace, so the input reads as blank.
            game.Run("type " + CST_CHAT + "m_worldInput  ");
            game.Run("click " + CST_CHAT + "m_worldButtonSend");
            game.WaitFor(() => Popup() == "请输入聊天内容", "the refusal");
            // The world grid staying at zero shows that nothing was added for the blank message.
            Assert.Equal(0, ChildCount(CST_CHAT + "m_grid"));
        }
    }

    [Fact]
    public void GuildMemberSeesGuildAndAcceptsApplicantAsMember()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenGuild(game);
            game.WaitFor(() => ChildCount(CST_MEMBER_ROWS) == 2, "the members");
            Assert.Equal("公会: 青叶同盟", GameSession.Text(CST_GUILD + "YesGuild/Tip/Lable2"));
            // The member count is shown as members/capacity.
            Assert.Equal("人数: 2/30", GameSession.Text(CST_GUILD + "YesGuild/Tip/Lable4"));
            Assert.Equal("小霞", GameSession.Text(CST_MEMBER_ROWS + "/1/Name"));
            // A guild member sees only the YesGuild view.
            Assert.False(Active(CST_GUILD + "NoGuild"));

            game.Run("click " + CST_GUILD + "YesGuild/Button/GuildApplicationBtn");
            game.WaitFor(() => ChildCount(CST_APPLY_ROWS) == 1, "the applications");
            Assert.Equal("小建", GameSession.Text(CST_APPLY_ROWS + "/1/Name"));

            Tap(game, CST_APPLY_ROWS + "/1/YesBtn");
            game.WaitFor(() => ChildCount(CST_APPLY_ROWS) == 0, "the accepted application to go");
            // The member list is checked again after the application window is closed.
            game.Run("click " + CST_UI + "KKGuildApplication/Body/CloseButton");
            game.WaitFor(() => ChildCount(CST_MEMBER_ROWS) == 3, "the new member");
            Assert.Equal("小建", GameSession.Text(CST_MEMBER_ROWS + "/3/Name"));
            Assert.Equal("人数: 3/30", GameSession.Text(CST_GUILD + "YesGuild/Tip/Lable4"));
        }
    }

    // 公会日志按天分组, 每条前面是时刻
    [Fact]
    public void GuildLogsAreGroupedByDay()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_LOGS = CST_GUILD + "YesGuild/KKGuildLogs/Body/NoGuild/KKScrollViewY(Clone)/Grid/KKGuildIcon5(Clone)";
            // The custom formats below read ":" as the culture's time separator. Fixing the
            // culture keeps it a plain colon, so "HH:mm" matches the label. The setting is not
            // restored afterwards.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            game.EnterCity();
            OpenGuild(game);
            game.WaitFor(() => ChildCount(CST_MEMBER_ROWS) == 2, "the members");
            game.Run("click " + CST_GUILD + "YesGuild/Button/GuildDailyBtn");
            game.WaitFor(() => ChildCount(CST_LOGS) == 4, "the logs");
            //日志时间按本机时区显示 (state.json: 1735810200, 1735935300)
            DateTime created = DateTimeOffset.FromUnixTimeSeconds(1735810200).LocalDateTime;
            DateTime joined = DateTimeOffset.FromUnixTimeSeconds(1735935300).LocalDateTime;
            // Four rows means each entry has its own day header: a date row, then "time + three
            // spaces + text".
            string[] lines = { created.ToString("MM月dd日"), created.ToString("HH:mm") + "   小霞创建了公会", joined.ToString("MM月dd日"), joined.ToString("HH:mm") + "   小智加入了公会" };
            for (int i = 0; i < lines.Length; i++)
            {
                Assert.Equal(lines[i], Label(Row(CST_LOGS, i), "Label"));
            }
            Assert.False(Active(CST_GUILD + "YesGuild/KKGuildLogs/Body/NoGuild/Label"));
        }
    }

    // 公会排行按成员的对战积分或竞技场积分之和排
    [Fact]
    public void GuildRankingOrdersByChosenScore()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenGuild(game);
            game.WaitFor(() => ChildCount(CST_MEMBER_ROWS) == 2, "the members");
            game.Run("click " + CST_GUILD + "YesGuild/Button/GuildRingBtn");
            // First place sits outside the scroll grid (RANK + "1"). Later places are grid rows
            // named by rank.
            game.WaitFor(() => GameSession.Text(CST_RANK + "1/Name1") == "青叶同盟", "the ranking");
            Assert.Equal("1720", GameSession.Text(CST_RANK + "1/JiFen"));
            Assert.Equal("浅红毒气帮", GameSession.Text(CST_RANK + "KKScrollViewY(Clone)/Grid/2/Name1"));

            game.Run("click " + CST_RANK + "Button/PvpBtn");
            // The arena score reverses the order of the two guilds.
            game.WaitFor(() => GameSession.Text(CST_RANK + "1/Name1") == "浅红毒气帮", "the arena ranking");
            Assert.Equal("1500", GameSession.Text(CST_RANK + "1/JiFen"));
            Assert.Equal("青叶同盟", GameSession.Text(CST_RANK + "KKScrollViewY(Clone)/Grid/2/Name1"));
        }
    }

    // 没有公会的玩家: 公会列表, 等级够的公会可以申请, 不够的提示等级
    [Fact]
    public void GuildlessPlayerAppliesWhereLevelAllows()
    {
        using (GameSession game = new GameSession())
        {
            EnterCityAs(game, "xiaogang");
            OpenGuild(game);
            // The guild list rows sit under a child named "1" inside the horizontal grid.
            game.WaitFor(() => ChildCount(CST_JOIN_ROWS) == 2, "the guild list");
            Assert.Equal("青叶同盟", GameSession.Text(CST_JOIN_ROWS + "/1/Name1"));
            Assert.Equal("小霞", GameSession.Text(CST_JOIN_ROWS + "/1/Name2"));
            Assert.False(Active(CST_GUILD + "YesGuild"));

            game.Run("click " + CST_GUILD + "NoGuild/Button/GuildAddBtn");
            // IsAdd marks the row the player has applied to.
            game.WaitFor(() => Active(CST_JOIN_ROWS + "/1/IsAdd"), "the application");
            Assert.Equal("已申请：1", GameSession.Text(CST_GUILD + "NoGuild/Tip/Lable3"));
            // After applying, the button that withdraws the application is shown.
            Assert.True(Active(CST_GUILD + "NoGuild/Button/GuildNoAddBtn"));

            // The second guild is selected first, so the apply button acts on it.
            Tap(game, CST_JOIN_ROWS + "/2");
            game.Run("click " + CST_GUILD + "NoGuild/Button/GuildAddBtn");
            // The popup is read with no wait, so this refusal has to appear during the click
            // itself.
            Assert.Equal("20级才能申请加入", Popup());
        }
    }

    // 建公会: 重名的不行; 建成后花掉钻石, 再打开公会界面是自己的公会
    [Fact]
    public void GuildCreatedUnderNewNameCostsDiamonds()
    {
        using (GameSession game = new GameSession())
        {
            EnterCityAs(game, "xiaogang");
            OpenGuild(game);
            game.WaitFor(() => ChildCount(CST_JOIN_ROWS) == 2, "the guild list");
            game.Run("click " + CST_GUILD + "NoGuild/Button/GuildMakeBtn");
            game.Run("type " + CST_GUILD + "NoGuild/KKGuildMake/Body/NoGuild/Name 青叶同盟");
            game.Run("click " + CST_GUILD + "NoGuild/KKGuildMake/Body/NoGuild/Button/YesBtn");
            game.WaitFor(() => Popup() == "公会名字已被使用", "the refusal");
            // A refused name costs nothing, so the diamonds stay at 600.
            Assert.Equal("600", GameSession.Text(CST_CRYSTAL));

            game.Run("type " + CST_GUILD + "NoGuild/KKGuildMake/Body/NoGuild/Name 常磐道馆");
            game.Run("click " + CST_GUILD + "NoGuild/KKGuildMake/Body/NoGuild/Button/YesBtn");
            // Creating the guild takes 500 diamonds: 600 - 500 = 100.
            game.WaitFor(() => GameSession.Text(CST_CRYSTAL) == "100", "the diamonds paid");
            game.Run("click " + CST_GUILD + "CloseButton");
            // Half a second is allowed after closing before the window is opened again.
            game.Step(0.5f);
            OpenGuild(game);
            game.WaitFor(() => GameSession.Text(CST_GUILD + "YesGuild/Tip/Lable2") == "公会: 常磐道馆", "the new guild");
            game.WaitFor(() => ChildCount(CST_MEMBER_ROWS) == 1, "the members");
            Assert.Equal("小刚", GameSession.Text(CST_MEMBER_ROWS + "/1/Name"));
        }
    }

    // 会长换会徽: 会徽列表里选一个, 确认后公会界面的会徽换上
    [Fact]
    public void GuildHeadChangesTheGuildIcon()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_ICONS = CST_GUILD + "YesGuild/KKGuildHeadPortrait/Body/NoGuild/";
            CreateGuildAsXiaogang(game);

            game.Run("click " + CST_GUILD + "YesGuild/LDBtn/IconChangeBtn");
            Assert.Equal(3, ChildCount(CST_ICONS + "KKScrollViewY(Clone)/Grid"));
            Tap(game, CST_ICONS + "KKScrollViewY(Clone)/Grid/3");
            game.Run("click " + CST_ICONS + "Button/YesBtn");
            // The chosen row is named "3", and the guild icon's sprite name becomes that same
            // name.
            game.WaitFor(() => GameHost.Find(CST_GUILD + "YesGuild/Icon").GetComponent<UISprite>().spriteName == "3", "the new icon");
            // The icon window must be gone after the change, not just hidden.
            Assert.Null(GameSession.Existing(CST_GUILD + "YesGuild/KKGuildHeadPortrait"));
        }
    }

    // 不是会长不能换会徽
    [Fact]
    public void OnlyTheGuildHeadMayChangeTheIcon()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenGuild(game);
            game.WaitFor(() => ChildCount(CST_MEMBER_ROWS) == 2, "the members");
            game.Run("click " + CST_GUILD + "YesGuild/LDBtn/IconChangeBtn");
            // The refusal is read straight after the click, with no wait.
            Assert.Equal("没有权限", Popup());
            Assert.Null(GameSession.Existing(CST_GUILD + "YesGuild/KKGuildHeadPortrait"));
        }
    }

    // 副会长退出公会: 确认后是没有公会的界面, 关掉再打开仍是公会列表, 公会里只剩会长
    [Fact]
    public void MemberWhoLeavesTheGuildSeesTheGuildListOnReopening()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenGuild(game);
            game.WaitFor(() => ChildCount(CST_MEMBER_ROWS) == 2, "the members");
            game.Run("click " + CST_GUILD + "YesGuild/Button/GuildQuitBtn");
            Confirm(game);
            // After leaving, the no-guild view lists both guilds again, so the guild still exists.
            game.WaitFor(() => ChildCount(CST_JOIN_ROWS) == 2, "the guild list");
            game.Run("click " + CST_GUILD + "CloseButton");
            game.Step(0.5f);

            OpenGuild(game);
            game.WaitFor(() => ChildCount(CST_JOIN_ROWS) == 2, "the guild list again");
            Assert.False(Active(CST_GUILD + "YesGuild"));
            Assert.Equal("已申请：0", GameSession.Text(CST_GUILD + "NoGuild/Tip/Lable3"));
            // After leaving, the client's alliance id is back to 0.
            Assert.Equal(0, KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.allianceId);
        }
    }

    // 会长改公会公告: 空的不行; 改好的公告再打开公会界面还在
    [Fact]
    public void GuildHeadChangesTheNoticeButNotToAnEmptyOne()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_NOTICE = CST_GUILD + "YesGuild/KKGuildChangXY/Body/NoGuild/";
            CreateGuildAsXiaogang(game);

            game.Run("click " + CST_GUILD + "YesGuild/LDBtn/GGChangeBtn");
            game.Run("type " + CST_NOTICE + "Name  ");
            game.Run("click " + CST_NOTICE + "Button/YesBtn");
            // Any popup counts here. Popup returns null when the window is closed.
            Assert.NotNull(Popup());
            game.Run("type " + CST_NOTICE + "Name 欢迎常磐的训练家");
            game.Run("click " + CST_NOTICE + "Button/YesBtn");
            game.WaitFor(() => GameSession.Text(CST_GUILD + "YesGuild/Tip/Lable1") == "欢迎常磐的训练家", "the new notice");

            game.Run("click " + CST_GUILD + "CloseButton");
            game.Step(0.5f);
            // Clearing the cached announcement means the reopened window can only show the notice
            // if it arrives again from the server.
            KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.annoucement = string.Empty;
            OpenGuild(game);
            game.WaitFor(() => GameSession.Text(CST_GUILD + "YesGuild/Tip/Lable1") == "欢迎常磐的训练家", "the notice from the server");
        }
    }

    // 副会长开除成员: 收下小建后在成员窗口里开除他, 确认后人数 3 -> 2
    [Fact]
    public void ViceHeadExpelsAMember()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenGuild(game);
            game.WaitFor(() => ChildCount(CST_MEMBER_ROWS) == 2, "the members");
            game.Run("click " + CST_GUILD + "YesGuild/Button/GuildApplicationBtn");
            game.WaitFor(() => ChildCount(CST_APPLY_ROWS) == 1, "the applications");
            Tap(game, CST_APPLY_ROWS + "/1/YesBtn");
            game.WaitFor(() => ChildCount(CST_APPLY_ROWS) == 0, "the accepted application to go");
            game.Run("click " + CST_UI + "KKGuildApplication/Body/CloseButton");
            game.WaitFor(() => ChildCount(CST_MEMBER_ROWS) == 3, "the new member");

            // Tapping the third member opens the transfer window for that member.
            Tap(game, CST_MEMBER_ROWS + "/3");
            game.Run("click " + CST_GUILD + "YesGuild/KKGuildTransfer/Body/NoGuild/Button/OutBtnFu");
            Confirm(game);
            game.WaitFor(() => GameSession.Text(CST_GUILD + "YesGuild/Tip/Lable4") == "人数: 2/30", "the member expelled");
            // The first row is still the same member after the expel.
            Assert.Equal("小霞", GameSession.Text(CST_MEMBER_ROWS + "/1/Name"));
        }
    }

    //小刚 (没有公会) 建起常磐道馆, 重新打开公会界面, 他是唯一的成员 (会长)
    private static void CreateGuildAsXiaogang(GameSession game)
    {
        EnterCityAs(game, "xiaogang");
        OpenGuild(game);
        game.WaitFor(() => ChildCount(CST_JOIN_ROWS) == 2, "the guild list");
        game.Run("click " + CST_GUILD + "NoGuild/Button/GuildMakeBtn");
        game.Run("type " + CST_GUILD + "NoGuild/KKGuildMake/Body/NoGuild/Name 常磐道馆");
        game.Run("click " + CST_GUILD + "NoGuild/KKGuildMake/Body/NoGuild/Button/YesBtn");
        // The diamond drop to 100 is the sign that the guild exists.
        game.WaitFor(() => GameSession.Text(CST_CRYSTAL) == "100", "the new guild");
        game.Run("click " + CST_GUILD + "CloseButton");
        game.Step(0.5f);
        OpenGuild(game);
        // The new guild's only member is its creator.
        game.WaitFor(() => ChildCount(CST_MEMBER_ROWS) == 1, "the members");
    }

    private static void OpenGuild(GameSession game)
    {
        game.Run("click " + CST_HUD + "m_foldBtn");
        game.Run("click \"" + CST_HUD + "m_foldBtnNode/GuildButton(Clone)\"");
    }

    /// <summary>
    /// Every test account logs in with the same password.
    /// </summary>
    private static void EnterCityAs(GameSession game, string account)
    {
        game.Login(account, "123456");
        // A filled-in name label marks the city as loaded after login.
        game.WaitFor(() => !string.IsNullOrEmpty(GameSession.Text(CST_HUD + "m_nameLabel")), "the city");
    }

    private static void OpenFriends(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "m_foldBtn");
        game.Run("click \"" + CST_HUD + "m_foldBtnNode/SocialButton(Clone)\"");
        // The default friend list holds one friend.
        game.WaitFor(() => ChildCount(CST_FRIEND_ROWS) == 1, "the friend list");
    }

    private static string Popup()
    {
        // Returns null when no popup is open, so callers can wait on a given text or check for any
        // popup.
        return Active("PopupWindow_UI Root(Clone)") ? GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel") : null;
    }

    private static void OpenMailbox(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "m_MailboxBtn");
        // The default mailbox holds three mails.
        game.WaitFor(() => ChildCount(CST_MAIL_ROWS) == 3, "the mail list");
    }

    //确认窗口弹出动画结束后才能点
    private static void Confirm(GameSession game)
    {
        game.Step(1.0f);
        game.Run("click \"QueryWindow_UI Root(Clone)/m_twoBtnRightGo\"");
    }

    private static GameObject Row(string grid, int index)
    {
        // The grid must exist and hold more than index children, or this throws.
        return GameHost.Find(grid).transform.GetChild(index).gameObject;
    }

    private static string Label(GameObject row, string path)
    {
        // The path is relative to the row, not to the scene.
        return row.transform.Find(path).GetComponent<UILabel>().text;
    }

    //列表还没有行时网格也还没有
    private static int ChildCount(string path)
    {
        GameObject go = GameHost.Find(path);
        // A missing grid counts as 0, so waits for "== 0" also pass when the grid has been
        // destroyed.
        return go == null ? 0 : go.transform.childCount;
    }

    private static bool Active(string path)
    {
        GameObject go = GameHost.Find(path);
        // activeInHierarchy is false when any parent is inactive, not just the object itself.
        return go != null && go.activeInHierarchy;
    }

    //新建的行在下一帧 (Start) 才接上按钮
    private static void Tap(GameSession game, string path)
    {
        game.Step(0.1f);
        // Run's reply must start with "clicked", so a click on a missing or inactive object fails
        // at this point.
        Assert.StartsWith("clicked", game.Run("click \"" + path + "\""));
    }
}
