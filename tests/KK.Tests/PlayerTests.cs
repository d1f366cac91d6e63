/*
 * Covers the player-facing screens around the city: visiting another player's city from the friend
 * panel, a friend's info card, titles over heads, the badge page and login notices. It also covers
 * the player info window with rename, portrait, frame, feedback and settings. Helpers open the
 * friend panel or the info window from the city. Tap steps a little game time before clicking and
 * asserts that the click landed, and Active treats a missing object the same as an inactive one.
 * One frame test logs out and logs in as a second account, so the first account's stored card can
 * be read back through search.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// 玩家: 参观别人的主城, 别的玩家的信息, 称号, 徽章, 登录公告, 玩家信息窗口 (改名, 头像, 问题反馈)
/// </summary>
public class PlayerTests
{
    /// <summary>
    /// Path prefixes built on one another. CST_APPLICANT is the first pending-request row in the
    /// add-friend panel. CST_OTHER is the visited city, which sits at the scene root rather than
    /// under the window root. CST_POPUP is the label where refusal and success messages appear.
    /// </summary>
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    private const string CST_FRIENDS = CST_UI + "FriendPanel(Clone)/";
    private const string CST_APPLICANT = CST_FRIENDS + "AddFriendPanel/m_waitReceivePanel/m_waiReceiveFriendGrid/WaitReceiveItem(Clone)/";
    private const string CST_OTHER = "KKOtherPlayerCity/";
    private const string CST_INFO = CST_UI + "KKArenaRoleDetailed(Clone)/Bg2/";
    private const string CST_COLLECT = CST_UI + "KKFunCollect(Clone)/";
    private const string CST_BADGES = CST_COLLECT + "FuntionRoot/BadagePanel(Clone)/";
    private const string CST_NOTICE = "NoticeWindow_UI Root(Clone)/m_noticesNode/m_noticeItem(Clone)/";
    private const string CST_SETTING = "SystemSetting_Root(Clone)/";
    private const string CST_POPUP = "PopupWindow_UI Root(Clone)/m_contentLabel";

    // 好友界面里申请人的"查看", 再"参观主城": 看到他的名字, 等级, 战斗力与他的 PVE 队伍; 退出回到自己的主城
    [Fact]
    public void VisitedCityShowsTheirTeamAndQuitLeadsHome()
    {
        using (GameSession game = new GameSession())
        {
            OpenFriends(game);
            game.Run("click " + CST_FRIENDS + "m_addFriendBtn");
            // Pending rows load only after the add-friend tab opens, so the check button is
            // awaited before Tap.
            game.WaitFor(() => GameHost.Find(CST_APPLICANT + "m_checkBtn") != null, "the applicant");
            Tap(game, CST_APPLICANT + "m_checkBtn");
            game.Run("click " + CST_FRIENDS + "m_checkCityBuildingBtn");
            game.WaitFor(() => GameSession.Text(CST_OTHER + "m_playerName") == "小刚", "his city");

            Assert.Equal("16", GameSession.Text(CST_OTHER + "m_accountLv"));
            Assert.Equal("760", GameSession.Text(CST_OTHER + "m_playerFightNum"));
            Transform team = GameHost.Find(CST_OTHER + "m_childRoot/CityMapPanel(Clone)/m_teamHeroesRoot").transform;
            // The visited team's avatars appear after the city itself, so their count is awaited.
            // The single pet is identified by the card id in its avatar's character slot.
            game.WaitFor(() => team.childCount == 1, "his team");
            Assert.Equal(170100001, team.GetChild(0).GetComponent<KKAvatar>().m_characterSlot.m_itemData.m_pbCharacter.cardId);
            // The ore-collecting object is hidden in a visited city.
            Assert.False(GameHost.Find(CST_OTHER + "m_childRoot/CityMapPanel(Clone)/CollectOre").activeSelf);

            game.Run("click " + CST_OTHER + "m_quitBtn");
            game.WaitFor(() => GameSession.Text(CST_HUD + "m_nameLabel") == "小智", "my city");
            // Back home, the own team shows 3 heroes, against the single one in the visited city.
            Assert.Equal(3, GameHost.Find("CityUIRoot/ChildRoot/CityMapPanel/m_teamHeroesRoot").transform.childCount);
        }
    }

    // 点好友的头像: 他的信息与防守阵容 (不是 PVE 阵容) 的精灵, 排名与积分不显示; 点一下关掉
    [Fact]
    public void FriendsInfoShowsTheirDefenceTeam()
    {
        using (GameSession game = new GameSession())
        {
            OpenFriends(game);
            Tap(game, CST_FRIENDS + "m_wrapContent/FriendItem(Clone)/m_headIcon");
            game.WaitFor(() => GameSession.Text(CST_INFO + "Name/Name") == "小霞", "her info");
            game.Step(0.1f);

            Assert.Equal("10", GameSession.Text(CST_INFO + "Lv/Label"));
            Assert.Equal("1", GameSession.Text(CST_INFO + "Vip/Label"));
            Assert.Equal("820", GameSession.Text(CST_INFO + "Fighting/Num"));
            Assert.Equal("Lv.10", GameSession.Text(CST_INFO + "PetIcon/Pos1/UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)/LvLabel"));
            Assert.Equal("Lv.9", GameSession.Text(CST_INFO + "PetIcon/Pos2/UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)/LvLabel"));
            // The ranking block is hidden on a friend's card. Active would also return false if it
            // did not exist.
            Assert.False(Active(CST_INFO + "Ranking"));

            // Tapping the window root closes it, and 0.2 s of game time later it is gone.
            Tap(game, CST_UI + "KKArenaRoleDetailed(Clone)");
            game.Step(0.2f);
            Assert.Null(GameHost.Find(CST_UI + "KKArenaRoleDetailed(Clone)"));
        }
    }

    // 服务器的称号名单上的玩家头顶显示称号图, NPC 没有
    [Fact]
    public void TitleOnServerListShowsAbovePlayersHead()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            // PlayerInfo children are named by id. 10001 is the own account, the same id the info
            // window shows, and 119900001's title stays inactive. The 96-pixel width checks that
            // the title image was actually loaded, not just that the object is on.
            game.WaitFor(() => Active("CityUIRoot/ChildRoot/PlayerInfo/10001/TitleTexture"), "my title");
            Assert.Equal(96, GameHost.Find("CityUIRoot/ChildRoot/PlayerInfo/10001/TitleTexture").GetComponent<UITexture>().mainTexture.width);
            Assert.False(Active("CityUIRoot/ChildRoot/PlayerInfo/119900001/TitleTexture"));
        }
    }

    // 收集窗口的徽章页: 按类型分页, 已得的排在前面; 进度与条件来自徽章表
    [Fact]
    public void BadgePanelListsEarnedBadgesFirstWithTheirConditions()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_foldBtn");
            game.Run("click \"" + CST_HUD + "m_foldBtnNode/MainHeroButton(Clone)\"");
            game.Run("click " + CST_COLLECT + "FunTypeBtnGrid/FUNCOLLECT_TYPE_BADGE");
            game.Step(0.2f);

            // 2/3 matches the rows checked below: of the three badges across both pages, the first
            // row and the battle-page row are earned and the second row is not.
            Assert.Equal("已收集：2/3", GameSession.Text(CST_BADGES + "m_collectLabel"));
            Transform rows = GameHost.Find(CST_BADGES + "m_badgeItemNode").transform;
            Assert.Equal(2, rows.childCount);
            // Label reads the UILabel on or under the named child, so for m_finishBtn it returns
            // the button's caption.
            Assert.Equal("伙伴徽章", Label(rows.GetChild(0), "m_nameLabel"));
            // A progress above the target, 3 of 2, still shows as earned.
            Assert.Equal("进度：3/2", Label(rows.GetChild(0), "m_progressLabel"));
            Assert.Equal("已获得", Label(rows.GetChild(0), "m_finishBtn"));
            Assert.Equal("收集者徽章", Label(rows.GetChild(1), "m_nameLabel"));
            Assert.Equal("3/4", Label(rows.GetChild(1), "m_progressLabel"));
            Assert.Equal("未完成", Label(rows.GetChild(1), "m_finishBtn"));

            game.Run("click " + CST_BADGES + "m_battleBtn");
            game.Step(0.2f);
            // rows is the same node as before; switching to the battle page refills it with a
            // single row.
            Assert.Equal(1, rows.childCount);
            Assert.Equal("灰色徽章", Label(rows.GetChild(0), "m_nameLabel"));
            Assert.Equal("已获得", Label(rows.GetChild(0), "m_finishBtn"));
        }
    }

    // 登录进主城时的公告: 图片公告一张张看, 看完窗口关掉; 商城公告不在其中; 跑马灯公告
    [Fact]
    public void LoginNoticesShowOneByOneThenClose()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.WaitFor(() => Active(CST_NOTICE + "m_noticeTexture"), "the first notice");
            // The two image notices are told apart by texture height: 300 for the first and 320
            // for the second.
            Assert.Equal(300, Notice().height);
            game.WaitFor(() => GameSession.Text("MarqueeWindow_UI Root(Clone)/m_marqueeNode/m_marqueeItem(Clone)") == "欢迎来到青叶镇！", "the marquee");

            Tap(game, CST_NOTICE + "m_noticeBtn");
            Assert.Equal(320, Notice().height);
            // A tap on the last notice closes the whole window instead of moving on.
            Tap(game, CST_NOTICE + "m_noticeBtn");
            game.Step(0.2f);
            Assert.Null(GameHost.Find("NoticeWindow_UI Root(Clone)"));
        }
    }

    // 点主城头像打开玩家信息: 改名 (别人用着的名字与空名字不行), 头顶的名字跟着变
    [Fact]
    public void RenameChangesHudAndHeadNameButNotToUsedOrEmptyName()
    {
        using (GameSession game = new GameSession())
        {
            OpenSetting(game);
            Assert.Equal("ID：10001", GameSession.Text(CST_SETTING + "m_accountId"));
            game.Run("click " + CST_SETTING + "m_renameBtn");
            // type takes the input's path and then the text to enter. This name is already used by
            // another player, so it is refused.
            game.Run("type " + CST_SETTING + "m_renameInput 小霞");
            game.Run("click " + CST_SETTING + "m_confirmRenameBtn");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "名字已被使用", "the refusal");
            // Nothing follows the path, so the input is emptied. The empty-name message is
            // asserted right after the click, with no wait.
            game.Run("type " + CST_SETTING + "m_renameInput ");
            game.Run("click " + CST_SETTING + "m_confirmRenameBtn");
            Assert.Equal("请输入新名字", GameSession.Text(CST_POPUP));
            // After both refusals the HUD still shows the old name.
            Assert.Equal("小智", GameSession.Text(CST_HUD + "m_nameLabel"));

            game.Run("type " + CST_SETTING + "m_renameInput 赤红");
            game.Run("click " + CST_SETTING + "m_confirmRenameBtn");
            game.WaitFor(() => GameSession.Text(CST_HUD + "m_nameLabel") == "赤红", "the new name");
            Assert.Equal("赤红", GameSession.Text(CST_SETTING + "m_accountName"));
            // A successful rename reaches the HUD, the account name in the window and the name
            // label above the own head. It also closes the rename panel.
            Assert.Equal("赤红", GameSession.Text("CityUIRoot/ChildRoot/PlayerInfo/10001/nameLabel"));
            Assert.False(Active(CST_SETTING + "m_renamePannel"));
        }
    }

    // 换头像: 选一个, 确认后主城头像换上
    [Fact]
    public void ChosenPortraitShowsOnHud()
    {
        using (GameSession game = new GameSession())
        {
            OpenSetting(game);
            game.Run("click " + CST_SETTING + "m_modifyPortraitBtn");
            // The portrait node holds 30 choices. Tapping the child named 4 ends with both the HUD
            // sprite and the stored portrait at "5".
            Assert.Equal(30, GameHost.Find(CST_SETTING + "m_portraitNode").transform.childCount);
            Tap(game, CST_SETTING + "m_portraitNode/4");
            game.Step(1.0f);
            // The choice applies only after the confirmation window's right button. That window's
            // name holds a space, so the path is quoted.
            game.Run("click \"QueryWindow_UI Root(Clone)/m_twoBtnRightGo\"");
            game.WaitFor(() => GameHost.Find(CST_HUD + "m_portrait").GetComponent<UISprite>().spriteName == "5", "the new portrait");
            Assert.Equal("5", KKPlayer.sharedInstance().GetPortrait());
        }
    }

    // 换头像框: 点第二个, 提示修改成功; 服务器记在小智的名片上, 小刚搜到小智时名片带着这个头像框
    [Fact]
    public void ChosenFrameIsKeptOnThePlayersCard()
    {
        using (GameSession game = new GameSession())
        {
            OpenSetting(game);
            game.Run("click " + CST_SETTING + "m_modifyFrameBtn");
            // The [2] suffix picks the second of the same-named frame entries, the one the test's
            // comment describes.
            Tap(game, CST_SETTING + "m_frameNode/HeroPortrait(Clone)[2]");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "头像框修改成功", "the changed frame");

            // The stored frame is checked from the other account. After logging in as that player
            // and searching for the first player's name, the search returns a card that carries
            // the frame.
            game.BackToLogin();
            game.Login("xiaogang", "123456");
            game.WaitFor(() => GameSession.Text(CST_HUD + "m_nameLabel") == "小刚", "his city");
            game.Run("click " + CST_HUD + "m_foldBtn");
            game.Run("click \"" + CST_HUD + "m_foldBtnNode/SocialButton(Clone)\"");
            game.WaitFor(() => Active(CST_FRIENDS + "m_addFriendBtn"), "the friend panel");
            game.Run("click " + CST_FRIENDS + "m_addFriendBtn");
            game.Run("type " + CST_FRIENDS + "AddFriendPanel/m_searchInput 小智");
            game.Run("click " + CST_FRIENDS + "AddFriendPanel/m_searchBtn");
            game.WaitFor(() => GameHost.Find(CST_FRIENDS + "AddFriendPanel/m_searchFriendGrid/RecommendItem(Clone)") != null, "小智's card");
            // Frame 2 is the one chosen before logging out.
            Assert.Equal(2, GameHost.Find(CST_FRIENDS + "AddFriendPanel/m_searchFriendGrid/RecommendItem(Clone)").GetComponent<KKRecommendItem>().m_iconFrame);
        }
    }

    // 设置里的问题反馈: 空的不发, 写了的提交成功
    [Fact]
    public void BugReportIsSentButEmptyReportIsNot()
    {
        using (GameSession game = new GameSession())
        {
            OpenSetting(game);
            game.Run("click " + CST_SETTING + "m_bugFeedbackBtn");
            Assert.True(Active(CST_SETTING + "m_bugFeedPannel"));
            game.Run("click " + CST_SETTING + "m_submitBtn");
            // The empty-report message is read straight after the click, with no wait.
            Assert.Equal("请输入要反馈的问题", GameSession.Text(CST_POPUP));

            game.Run("type " + CST_SETTING + "m_bugFeedbackInput 精灵中心打不开");
            game.Run("click " + CST_SETTING + "m_submitBtn");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "提交成功，感谢你的反馈！", "the thanks");
            // A successful submission clears the input.
            Assert.Equal(string.Empty, GameHost.Find(CST_SETTING + "m_bugFeedbackInput").GetComponent<UIInput>().value);
        }
    }

    // 设置页的音乐, 音效, 连携动画与活动推送开关: 点一下就显示关
    [Fact]
    public void SettingSwitchesShowOffOnceTurnedOff()
    {
        using (GameSession game = new GameSession())
        {
            OpenSetting(game);
            game.Run("click " + CST_SETTING + "m_settingBtn");
            // Each switch starts on and reads off after one click.
            foreach (string button in new[] { "m_musicBtn", "m_soundBtn", "m_haemalSwtichBtn", "m_activityPushBtn" })
            {
                Assert.True(GameHost.Find(CST_SETTING + button).GetComponent<UIToggle>().value);
                game.Run("click " + CST_SETTING + button);
                Assert.False(GameHost.Find(CST_SETTING + button).GetComponent<UIToggle>().value);
            }
            // With music and activity pushes turned off, both fields read 1.
            Assert.Equal(1, KKAppManager.m_musicSwitch);
            Assert.Equal(1, KKAppManager.m_actPushNum);
        }
    }

    // 设置页的滑动条: 音乐音量向左拖到头 (最小 0.01), 同屏人数拖到 0
    [Fact]
    public void DraggedSlidersSetMusicVolumeAndPlayerCount()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_OTHER_SET = CST_SETTING + "Anchor-Center/SettingPanel/Scroll View/BaseSettingPanel/OtherSet/";
            OpenSetting(game);
            game.Run("click " + CST_SETTING + "m_settingBtn");
            // The drag moves the volume slider by -100 horizontally, past its left end. The volume
            // stops at 0.01, not at 0.
            game.Run("drag " + CST_SETTING + "m_musicRegulation -100 0 0.5");
            Assert.Equal(0.01f, KKAppManager.m_musicVolumeSize);

            game.Run("drag \"" + CST_OTHER_SET + "Slider\" -100 0 0.5");
            Assert.Equal("同屏人数：0", GameSession.Text(CST_OTHER_SET + "PlayerAmountLabel"));
            // The player-count slider has no such floor: both the label and KKSceneDataMgr reach
            // 0.
            Assert.Equal(0, KKSceneDataMgr.playerDisplayCount);
        }
    }

    // 设置的其他页的客服按钮: 显示账号登录时服务器给的客服信息
    [Fact]
    public void CustomerServiceShowsTheTextFromTheLogin()
    {
        using (GameSession game = new GameSession())
        {
            OpenSetting(game);
            game.Run("click " + CST_SETTING + "m_otherBtn");
            game.Run("click " + CST_SETTING + "m_serviceBtn");
            // The text is read right after the click, from the query window's content label.
            Assert.Equal("客服 QQ：800012345（每天 9:00-21:00）", GameSession.Text("QueryWindow_UI Root(Clone)/m_content"));
        }
    }

    /// <summary>
    /// Enters the city and opens the social panel from the fold menu. It returns once at least one
    /// friend row exists, so callers can tap a row at once.
    /// </summary>
    private static void OpenFriends(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "m_foldBtn");
        game.Run("click \"" + CST_HUD + "m_foldBtnNode/SocialButton(Clone)\"");
        game.WaitFor(() => GameHost.Find(CST_FRIENDS + "m_wrapContent/FriendItem(Clone)") != null, "the friend list");
    }

    /// <summary>
    /// Enters the city and opens the player info window from the HUD portrait. It steps 0.2 s of
    /// game time before callers click inside the window.
    /// </summary>
    private static void OpenSetting(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "m_portraitBtn");
        game.Step(0.2f);
    }

    /// <summary>
    /// Returns the texture of the notice currently shown; its height is what tells the notices
    /// apart.
    /// </summary>
    private static Texture Notice()
    {
        return GameHost.Find(CST_NOTICE + "m_noticeTexture").GetComponent<UITexture>().mainTexture;
    }

    /// <summary>
    /// Finds path under the given row and returns the text of the first UILabel on that child or
    /// below it.
    /// </summary>
    private static string Label(Transform row, string path)
    {
        return row.Find(path).GetComponentInChildren<UILabel>().text;
    }

    /// <summary>
    /// Uses activeInHierarchy, so an object under a hidden parent counts as inactive. A missing
    /// object gives false instead of throwing.
    /// </summary>
    private static bool Active(string path)
    {
        GameObject go = GameHost.Find(path);
        return go != null && go.activeInHierarchy;
    }

    //新建的行在下一帧 (Start) 才接上按钮
    private static void Tap(GameSession game, string path)
    {
        game.Step(0.1f);
        // Run's reply must start with "clicked", so a tap on a button that is not yet wired fails
        // here instead of passing silently.
        Assert.StartsWith("clicked", game.Run("click \"" + path + "\""));
    }
}
