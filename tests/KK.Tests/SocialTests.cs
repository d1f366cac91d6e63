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
    private const string CST_MAIL = "UIWindowRoot/Camera/ChildRoot/KKUISystem/KKMailbox/";
    private const string CST_MAIL_ROWS = CST_MAIL + "KKScrollViewVertical/Grid";

    [Fact]
    public void MailboxListsMailsAndClaimingPutsAttachmentsInBackpack()
    {
        using (GameSession game = new GameSession())
        {
            OpenMailbox(game);
            Assert.Equal("竞技场周奖励", GameSession.Text(CST_MAIL_ROWS + "/KKMailboxSubkey(Clone)/Tip/Name"));

            Click(Row(CST_MAIL_ROWS, 0).transform.Find("GetButton").gameObject);
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "13500", "the claimed gold");

            Assert.Equal("320", GameSession.Text(CST_CRYSTAL));
            game.WaitFor(() => ChildCount(CST_MAIL_ROWS) == 2, "the claimed mail to go");
            Assert.Equal("小霞送你的伤药", GameSession.Text(CST_MAIL_ROWS + "/KKMailboxSubkey(Clone)/Tip/Name"));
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
            game.WaitFor(() => ChildCount(CST_MAIL_ROWS) == 1, "the claimed mails to go");
            Assert.Equal("13500", GameSession.Text(CST_GOLD));
            Assert.Equal("新年活动奖励", GameSession.Text(CST_MAIL_ROWS + "/KKMailboxSubkey(Clone)/Tip/Name"));

            Click(Row(CST_MAIL_ROWS, 0).transform.Find("GetButton").gameObject);
            game.WaitFor(() => Active("QueryWindow_UI Root(Clone)"), "the expired-mail query");
            Assert.Equal("320", GameSession.Text(CST_CRYSTAL));
            Confirm(game);

            game.WaitFor(() => ChildCount(CST_MAIL_ROWS) == 0, "the deleted mail to go");
            Assert.True(Active(CST_MAIL + "Title/Sprite"));
            Assert.Equal("320", GameSession.Text(CST_CRYSTAL));
        }
    }

    private static void OpenMailbox(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "m_MailboxBtn");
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
        return GameHost.Find(grid).transform.GetChild(index).gameObject;
    }

    //列表还没有行时网格也还没有
    private static int ChildCount(string path)
    {
        GameObject go = GameHost.Find(path);
        return go == null ? 0 : go.transform.childCount;
    }

    private static bool Active(string path)
    {
        GameObject go = GameHost.Find(path);
        return go != null && go.activeInHierarchy;
    }

    private static void Click(GameObject go)
    {
        NGUIHost.Click(go);
        EngineHost.Frame(GameHost.CST_FRAME_TIME);
    }
}
