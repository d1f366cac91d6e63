using System;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// 战斗: 章节界面挑战 NPC (1202 开始, 回合, 1203 结算, 星级与奖励)
/// </summary>
public class BattleTests
{
    private const string CST_CHAPTERS = "UIWindowRoot/Camera/ChildRoot/KKUISystem/PvePrepareWindow(Clone)/";
    private const string CST_LEVELS = "UIWindowRoot/Camera/ChildRoot/KKUISystem/InstancePrepareWindow(Clone)/";
    private const string CST_BATTLE = "KKBattleManager/m_root(Clone)/";
    private const string CST_PANEL = CST_BATTLE + "BattleUIRoot/Camera/BattlePanel/";
    private const string CST_RESULT = CST_BATTLE + "BattleUIRoot/m_battleResultPanel/";
    private const string CST_ILLUSTRATION = CST_BATTLE + "BattleEntityManager/m_npcIlluCS/";

    [Fact]
    public void NpcBattleFromChapterScreenIsWonWithStarsAndRewards()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            ChallengeYoungster(game);

            Fight(game, CST_RESULT + "m_pvePanel");

            Assert.True(Active(CST_RESULT + "m_pvePanel/m_winPanel"));
            int stars = KKInstanceDataMgr.SharedInstance().GetLevelStarNum(120000002);
            Assert.InRange(stars, 1, 3);
            Assert.Equal(stars, Lit(CST_RESULT + "m_pvePanel/m_starGrid"));
            Assert.Equal("[ffffff]金币[-]\n200G", GameSession.Text(CST_RESULT + "m_pvePanel/m_rewardGrid/UIItemRewardSlot(Clone)/m_nameLabel"));
            Assert.Equal("12200", GameSession.Text("CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel"));

            game.Run("click " + CST_RESULT + "m_pvePanel/m_backBtn");
            Assert.Null(Existing(CST_BATTLE.TrimEnd('/')));
        }
    }

    [Fact]
    public void GivingUpAnNpcBattleLosesItWithoutStarsOrRewards()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            ChallengeYoungster(game);
            Until(() => Click(game, CST_ILLUSTRATION + "m_arrowGo") ? false : Active(CST_PANEL + "BottomRightBar/m_root"), "the skill panel");

            game.Run("click " + CST_BATTLE + "BattleUIRoot/m_pauseBtnGO");
            Fight(game, CST_RESULT + "m_pvePanel");

            Assert.True(Active(CST_RESULT + "m_pvePanel/m_losePanel"));
            Assert.Equal(0, Lit(CST_RESULT + "m_pvePanel/m_starGrid"));
            Assert.Null(Existing(CST_RESULT + "m_pvePanel/m_rewardGrid/UIItemRewardSlot(Clone)"));
            Assert.Equal(0, KKInstanceDataMgr.SharedInstance().GetLevelStarNum(120000002));
            Assert.Equal("12000", GameSession.Text("CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel"));
        }
    }

    // 主城小地图的关卡按钮 -> 章节 (一号道路) -> 短裤小子 -> 挑战
    private static void ChallengeYoungster(GameSession game)
    {
        game.Run("click CityUIRoot/ChildRoot/MiniMap/npcListBtn");
        game.Run("click \"" + CST_CHAPTERS + "m_preparePanel/m_chapter_01Node/m_chapterItem(Clone)/m_enterBtn\"");
        game.WaitFor(() => Sprite(CST_LEVELS + "m_npcPortrait") == "PM_Npc_Youngster", "the youngster selected");
        game.Run("click \"" + CST_LEVELS + "m_challengeNpcBtn\"");
        Until(() => Active(CST_BATTLE.TrimEnd('/')), "the battle scene");
    }

    // 打到出现结算面板: 点开场与结束的对话, 轮到自己时用第一个技能
    private static void Fight(GameSession game, string resultPanel)
    {
        Until(() =>
        {
            if (!Active(resultPanel) && !Click(game, CST_ILLUSTRATION + "m_arrowGo") && !Click(game, "CharacterChangeWindow_UIRoot(Clone)/m_closeBtn")
                && Active(CST_PANEL + "BottomRightBar/m_root"))
            {
                Click(game, CST_PANEL + "BottomRightBar/m_skillPanel/m_gridCS/skillBtn00");
            }
            return Active(resultPanel);
        }, "the battle result");
    }

    // 对象在显示时点它
    private static bool Click(GameSession game, string path)
    {
        if (!Active(path))
        {
            return false;
        }
        game.Run("click " + path);
        return true;
    }

    // 逐帧跑游戏时间 (不按真实时间等待), 网络回包在后台到达
    private static void Until(Func<bool> done, string what)
    {
        for (int i = 0; i < 30 * 300 && !done(); i++)
        {
            Thread.Sleep(1);
            EngineHost.Frame(GameHost.CST_FRAME_TIME);
        }
        Assert.True(done(), "timed out waiting for " + what);
    }

    // 按路径找已有的对象 (GameHost.Find 在占位对象下会补出缺的子对象)
    private static GameObject Existing(string path)
    {
        string[] names = path.Split('/');
        GameObject root = EngineHost.RootObjects().Find(go => go.name == names[0]);
        Transform t = root == null ? null : root.transform;
        for (int i = 1; i < names.Length && t != null; i++)
        {
            Transform found = null;
            for (int c = 0; c < t.childCount && found == null; c++)
            {
                found = t.GetChild(c).name == names[i] ? t.GetChild(c) : null;
            }
            t = found;
        }
        return t == null ? null : t.gameObject;
    }

    private static bool Active(string path)
    {
        GameObject go = Existing(path);
        return go != null && go.activeInHierarchy;
    }

    private static string Sprite(string path)
    {
        GameObject go = Existing(path);
        return go == null ? null : go.GetComponent<UISprite>().spriteName;
    }

    // 亮起的星星数
    private static int Lit(string grid)
    {
        int lit = 0;
        foreach (UISprite star in GameHost.Find(grid).GetComponentsInChildren<UISprite>())
        {
            lit += star.spriteName == "star_01" ? 1 : 0;
        }
        return lit;
    }
}
