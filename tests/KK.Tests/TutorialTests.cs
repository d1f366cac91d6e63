using UnityEngine;
using Xunit;

/// <summary>
/// 新手引导与剧情: 新账号进主城遇到强制引导 (剧情对白逐句显示, 遮罩上的控件副本与箭头, 点高亮处即点到所指的按钮),
/// 服务器记下完成的引导 (6604) 与关键步骤 (6605), 再登录时据此跳过; 强制引导之后的弱引导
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
            Assert.Equal("欢迎来到青叶镇！先来看看你的精灵吧。", NextLine(game));
            Assert.Equal("精灵都在菜单里，点开看看。", NextLine(game));

            //对白说完才出遮罩: 遮罩上是所指按钮的副本, 箭头写着这一步
            Highlighted(game, CST_TUTORIAL, "点这里展开菜单");
            Assert.False(GameHost.Find("StoryWindow_UI Root(Clone)").activeSelf);
            Assert.True(GameHost.Find(CST_TUTORIAL + "m_maskRoot/m_foldBtn(Clone)").activeInHierarchy);

            //点高亮处即点到按钮
            game.Run("click \"" + CST_TUTORIAL + "m_hilitedCollider\"");
            Highlighted(game, CST_TUTORIAL, "查看你的精灵");
            Assert.True(KKCityMainUICtrl.GetInstance().FoldBtnIsOn);
            game.Run("click \"" + CST_TUTORIAL + "m_hilitedCollider\"");
            Highlighted(game, CST_TUTORIAL, "看完了就关闭吧");
            Assert.NotNull(GameHost.Find(CST_UI + "CharacterWindow(Clone)"));
            game.Run("click \"" + CST_TUTORIAL + "m_hilitedCollider\"");

            Assert.Equal("很好！要好好培养它哦。", NextLine(game));
            Assert.Null(GameHost.Find(CST_UI + "CharacterWindow(Clone)"));
            Assert.Equal("任务会告诉你接下来该做什么。", NextLine(game));
            Highlighted(game, CST_TUTORIAL, "打开任务");
            game.Run("click \"" + CST_TUTORIAL + "m_hilitedCollider\"");
            Highlighted(game, CST_TUTORIAL, "关闭任务");
            game.Run("click \"" + CST_TUTORIAL + "m_hilitedCollider\"");
            Assert.Equal("对了，我给你寄了见面礼，记得看看邮件。", NextLine(game));
            game.WaitFor(() => !GameHost.Find("Tutorial UI Root(Clone)").activeSelf, "the end of the guide");
            Assert.Null(GameHost.Find(CST_UI + "TaskWindow(Clone)"));

            //弱引导不加遮罩, 点它同样点到邮件按钮
            Highlighted(game, CST_WEAK, "有新邮件");
            game.Run("click \"" + CST_WEAK + "m_hilitedCollider\"");
            game.WaitFor(() => GameHost.Find(CST_UI + "KKMailbox") != null, "the mailbox");
            Assert.False(GameHost.Find("Tutorial UI Root(Weak)(Clone)").activeSelf);
        }
    }

    //新账号: 开场对话, 创建角色, 选初始精灵, 进主城
    private static void NewPlayerInCity(GameSession game, string account)
    {
        game.Login(account, "pw1");
        game.WaitFor(() =>
        {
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
        string line = GameSession.Text(CST_TALK + "m_talkLabel").Trim('　');
        game.Run("click \"" + CST_TALK.TrimEnd('/') + "\"");
        game.Step(0.1f);
        return line;
    }

    //引导这一步: 高亮处已就位, 箭头上写着 desc
    private static void Highlighted(GameSession game, string root, string desc)
    {
        game.WaitFor(() => GameHost.Find(root + "m_hilitedCollider") != null && GameHost.Find(root + "m_hilitedCollider").activeInHierarchy
            && System.Array.Exists(GameHost.Find(root.TrimEnd('/')).GetComponentsInChildren<UILabel>(), l => l.text == desc), "the step " + desc);
    }
}
