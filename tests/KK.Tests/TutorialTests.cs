using UnityEngine;
using Xunit;

/// <summary>
/// 新手引导与剧情: 新账号进主城遇到强制引导 (剧情对白逐句显示, 遮罩上的控件副本与箭头, 点高亮处即点到所指的按钮),
/// 服务器记下完成的引导 (6604) 与关键步骤 (6605), 再登录时据此跳过; 强制引导之后的弱引导;
/// 升级开放系统 (6702) 与等它开放的弱引导
/// </summary>
public class TutorialTests
{
    private const string CST_CITY = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    private const string CST_TUTORIAL = "Tutorial UI Root(Clone)/";
    private const string CST_WEAK = "Tutorial UI Root(Weak)(Clone)/";
    private const string CST_TALK = "StoryWindow_UI Root(Clone)/m_talkNode/m_talkItem(Clone)/";

    //开场对白两句 -> 展开菜单 -> 精灵界面 -> 关闭 -> 对白 -> 任务界面 -> 关闭 -> 结束对白; 之后弱引导指向邮件
    [Fact]
    public void NewAccountIsLedThroughMaskedButtonsThenHintedToMail()
    {
        using (GameSession game = new GameSession())
        {
            NewPlayerInCity(game, "newbie");
            //字还在一个个打出时点对白: 先把这句打完, 不翻页
            game.WaitFor(() => GameHost.Find(CST_TALK + "m_talkLabel") != null && GameHost.Find(CST_TALK + "m_talkLabel").activeInHierarchy, "the story");
            // Quoted because the path has spaces; the trailing slash is dropped so the click hits
            // the talk item itself.
            game.Run("click \"" + CST_TALK.TrimEnd('/') + "\"");
            game.Step(0.1f);
            // The arrow shows the line is fully typed, yet the story stays on the first line, as
            // the next assert shows.
            Assert.True(GameHost.Find(CST_TALK + "m_arrowNode").activeSelf);
            Assert.Equal("欢迎来到青叶镇！先来看看你的精灵吧。", NextLine(game));
            Assert.Equal("精灵都在菜单里，点开看看。", NextLine(game));

            //对白说完才出遮罩: 遮罩上是所指按钮的副本, 箭头写着这一步
            Highlighted(game, CST_TUTORIAL, "点这里展开菜单");
            // While the mask is up, the story window is hidden.
            Assert.False(GameHost.Find("StoryWindow_UI Root(Clone)").activeSelf);
            // The fold button is copied onto the mask, not shown through it.
            Assert.True(GameHost.Find(CST_TUTORIAL + "m_maskRoot/m_foldBtn(Clone)").activeInHierarchy);

            //点高亮处即点到按钮
            ClickHighlight(game, CST_TUTORIAL);
            Highlighted(game, CST_TUTORIAL, "查看你的精灵");
            // The click reached the real fold button, so the menu is open.
            Assert.True(KKCityMainUICtrl.GetInstance().FoldBtnIsOn);
            ClickHighlight(game, CST_TUTORIAL);
            Highlighted(game, CST_TUTORIAL, "看完了就关闭吧");
            Assert.NotNull(GameHost.Find(CST_UI + "CharacterWindow(Clone)"));
            ClickHighlight(game, CST_TUTORIAL);

            Assert.Equal("很好！要好好培养它哦。", NextLine(game));
            // By the next line the character window has been closed.
            Assert.Null(GameHost.Find(CST_UI + "CharacterWindow(Clone)"));
            Assert.Equal("任务会告诉你接下来该做什么。", NextLine(game));
            Follow(game, "打开任务", "关闭任务");
            Assert.Equal("对了，我给你寄了见面礼，记得看看邮件。", NextLine(game));
            // The guide root stays in the scene when the guide ends and only goes inactive, so
            // this checks activeSelf.
            game.WaitFor(() => !GameHost.Find("Tutorial UI Root(Clone)").activeSelf, "the end of the guide");
            Assert.Null(GameHost.Find(CST_UI + "TaskWindow(Clone)"));

            //弱引导不加遮罩, 点它同样点到邮件按钮
            Highlighted(game, CST_WEAK, "有新邮件");
            ClickHighlight(game, CST_WEAK);
            game.WaitFor(() => GameHost.Find(CST_UI + "KKMailbox") != null, "the mailbox");
            // Clicking a weak hint hides its root.
            Assert.False(GameHost.Find("Tutorial UI Root(Weak)(Clone)").activeSelf);

            //见面礼里的经验升到 2 级开放好友: 先弹出功能开启的提示, 点掉它; 关了邮箱, 菜单里的好友按钮上出现下一个弱引导
            ClaimWelcomeGift(game);
            game.WaitFor(() => GameSession.Text("FunctionOpenRoot(Clone)/m_openNameLabel") == "好友", "the function-open notice");
            // The notice is dismissed before the mailbox is closed.
            game.Run("click FunctionOpenRoot(Clone)/m_coverBg");
            game.Run("click " + CST_UI + "KKMailbox/CloseButton");
            // The friend hint sits on a menu button, so the menu is unfolded first.
            game.Run("click " + CST_CITY + "m_foldBtn");
            Highlighted(game, CST_WEAK, "可以加好友了");
            ClickHighlight(game, CST_WEAK);
            game.WaitFor(() => GameHost.Find(CST_UI + "FriendPanel(Clone)") != null, "the friend window");
        }
    }

    //精灵三步看过即记下 (6605): 再登录从任务一步接着引导; 引导完成 (6604) 后再登录不再出现, 只有弱引导
    [Fact]
    public void RecordedStepsAndFinishedGuideAreSkippedAfterRelogin()
    {
        using (GameSession game = new GameSession())
        {
            NewPlayerInCity(game, "newbie");
            NextLine(game);
            NextLine(game);
            Follow(game, "点这里展开菜单", "查看你的精灵", "看完了就关闭吧");
            Assert.Equal("很好！要好好培养它哦。", NextLine(game));

            // The recorded steps (6605) make the relogin start at the line after the character
            // window.
            Relogin(game, "newbie");
            Assert.Equal("很好！要好好培养它哦。", NextLine(game));
            NextLine(game);
            Follow(game, "打开任务", "关闭任务");
            NextLine(game);

            // After the closing line the guide is recorded as finished (6604).
            Relogin(game, "newbie");
            Highlighted(game, CST_WEAK, "有新邮件");
            // Neither the mask root nor the story window is created any more.
            Assert.Null(GameHost.Find("Tutorial UI Root(Clone)"));
            Assert.Null(GameHost.Find("StoryWindow_UI Root(Clone)"));
        }
    }

    //跳过引导 (-1): 服务器记下 skipGuide, 再登录强制引导不再出现; 弱引导要的前一个引导也没完成
    [Fact]
    public void SkippedGuidesStaySkippedAfterRelogin()
    {
        using (GameSession game = new GameSession())
        {
            NewPlayerInCity(game, "newbie");
            NextLine(game);
            NextLine(game);
            Highlighted(game, CST_TUTORIAL, "点这里展开菜单");
            game.Run("click \"" + CST_TUTORIAL + "ExitTutorial\"");
            game.Step(0.5f);
            Assert.Null(GameHost.Find("Tutorial UI Root(Clone)"));

            Relogin(game, "newbie");
            // A one-second step gives a guide time to appear if it were going to, so the null
            // checks below mean something.
            game.Step(1f);
            Assert.True(KKTutorialDataMgr.SharedInstance().IsSkipTutorial);
            Assert.Null(GameHost.Find("Tutorial UI Root(Clone)"));
            // The weak hint needs the earlier guide completed, and skipping it does not count.
            Assert.Null(GameHost.Find("Tutorial UI Root(Weak)(Clone)"));
        }
    }

    //好友 2 级开放: 之前点好友按钮只提示开放等级; 领见面礼 (训练家经验) 升到 2 级, 服务器推送开放 (6702), 再点就打开好友界面
    [Fact]
    public void LevelUpFromWelcomeGiftOpensFriends()
    {
        using (GameSession game = new GameSession())
        {
            NewPlayerInCity(game, "newbie");
            NextLine(game);
            NextLine(game);
            Highlighted(game, CST_TUTORIAL, "点这里展开菜单");
            game.Run("click \"" + CST_TUTORIAL + "ExitTutorial\"");
            game.Run("click " + CST_CITY + "m_foldBtn");
            game.Run("click " + CST_CITY + "m_foldBtnNode/SocialButton(Clone)");
            // Below level 2 the social button only pops up the opening level.
            Assert.Equal("好友在训练家2级开放", GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));

            game.Run("click " + CST_CITY + "m_MailboxBtn");
            ClaimWelcomeGift(game);
            // Opening arrives as a server push (6702), so this waits on the function state rather
            // than on the level label.
            game.WaitFor(() => KKFunctionOpen.GetInstance().IsFunctionOpen(KKFunctionOpen.SystemType.E_PMFRIEND), "friends to open");
            game.Run("click " + CST_UI + "KKMailbox/CloseButton");
            game.Run("click " + CST_CITY + "m_foldBtnNode/SocialButton(Clone)");
            game.WaitFor(() => GameHost.Find(CST_UI + "FriendPanel(Clone)") != null, "the friend window");
        }
    }

    //邮箱里领见面礼, 其中的训练家经验升到 2 级
    private static void ClaimWelcomeGift(GameSession game)
    {
        const string CST_GIFT = CST_UI + "KKMailbox/KKScrollViewVertical/Grid/KKMailboxSubkey(Clone)/GetButton";
        game.WaitFor(() => GameHost.Find(CST_GIFT) != null, "the mail list");
        game.Step(0.1f);
        game.Run("click \"" + CST_GIFT + "\"");
        // The gift's trainer experience takes the player from level 1 to 2.
        game.WaitFor(() => GameSession.Text(CST_CITY + "m_lvLabel") == "2", "the level-up");
    }

    //回到登录窗口, 同一账号再进主城
    private static void Relogin(GameSession game, string account)
    {
        game.BackToLogin();
        game.Login(account, "pw1");
        // Waits for a level label of 1, so this fits only accounts still at level 1.
        game.WaitFor(() => GameSession.Text(CST_CITY + "m_lvLabel") == "1", "the city");
    }

    //新账号: 开场对话, 创建角色, 选初始精灵, 进主城
    internal static void NewPlayerInCity(GameSession game, string account)
    {
        game.Login(account, "pw1");
        game.WaitFor(() =>
        {
            // Every poll clicks the opening animation, skipping it until the creation panel is
            // active with its title.
            game.Run("click KKLoginWindow/m_OpenAnimationTake");
            return GameSession.Text("KKLoginWindow/m_playerCreatorPanel/Root/Title/Label") == Localization.Get("ACTIVITY_TITLE_174") && GameHost.Find("KKLoginWindow/m_playerCreatorPanel").activeInHierarchy;
        }, "the player creation panel");
        game.Run("click KKLoginWindow/m_playerCRandNameBtn");
        game.Run("click KKLoginWindow/m_MakePlayerOKBtn");
        game.WaitFor(() => GameSession.Text("KKLoginWindow/m_playerCreatorPanel/Root/Title/Label") == Localization.Get("ACTIVITY_TITLE_176"), "the starter choice");
        game.Run("click KKLoginWindow/m_MakePlayer/SelectPet/Pet1");
        game.Run("click KKLoginWindow/m_playerCConfirmBtn");
        game.WaitFor(() => GameSession.Text(CST_CITY + "m_lvLabel") == "1", "the city");
    }

    //剧情对白的当前一句: 打完字 (出翻页箭头) 后取下文字, 点对白翻到下一句
    private static string NextLine(GameSession game)
    {
        game.WaitFor(() => GameHost.Find(CST_TALK + "m_arrowNode") != null && GameHost.Find(CST_TALK + "m_arrowNode").activeInHierarchy, "a story line");
        // Trims ideographic spaces (U+3000) around the line so it compares equal to the expected
        // plain text.
        string line = GameSession.Text(CST_TALK + "m_talkLabel").Trim('　');
        // Clicking once the arrow shows turns to the next line.
        game.Run("click \"" + CST_TALK.TrimEnd('/') + "\"");
        game.Step(0.1f);
        return line;
    }

    //强制引导的这几步: 每步等高亮处与箭头就位后点高亮处
    private static void Follow(GameSession game, params string[] descs)
    {
        foreach (string desc in descs)
        {
            Highlighted(game, CST_TUTORIAL, desc);
            ClickHighlight(game, CST_TUTORIAL);
        }
    }

    //点遮罩上的高亮处 (引导把点击转给所指的控件)
    private static void ClickHighlight(GameSession game, string root)
    {
        // The mask passes a click on the highlight to the control it points at.
        game.Run("click \"" + root + "m_hilitedCollider\"");
    }

    //引导这一步: 高亮处已就位, 箭头上写着 desc
    private static void Highlighted(GameSession game, string root, string desc)
    {
        // Any label under the root counts, so the step text is matched wherever it sits in the
        // guide.
        game.WaitFor(() => GameHost.Find(root + "m_hilitedCollider") != null && GameHost.Find(root + "m_hilitedCollider").activeInHierarchy
            && System.Array.Exists(GameHost.Find(root.TrimEnd('/')).GetComponentsInChildren<UILabel>(), l => l.text == desc), "the step " + desc);
    }
}
