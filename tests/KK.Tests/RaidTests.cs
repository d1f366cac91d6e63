using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// 战斗活动: 掠夺战 (主城右侧按钮, 对手与宝箱, 掠夺战斗与结算), 四天王, 冠军之路
/// </summary>
public class RaidTests
{
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    private const string CST_PLUNDER = CST_UI + "PlunderWarWindow(Clone)/";
    private const string CST_BATTLE = "KKBattleManager/m_root(Clone)/";
    private const string CST_PANEL = CST_BATTLE + "BattleUIRoot/Camera/BattlePanel/";
    private const string CST_RESULT = CST_BATTLE + "BattleUIRoot/m_battleResultPanel/";
    private const string CST_ILLUSTRATION = CST_BATTLE + "BattleEntityManager/m_npcIlluCS/";
    private const string CST_GOLD = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel";

    [Fact]
    public void PlunderBattleIsWonForTheTargetsGoldAndOre()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenPlunder(game);
            Assert.Equal("5/5", GameSession.Text(CST_PLUNDER + "m_plunderNumLabel"));
            Assert.Equal("800", GameSession.Text(CST_PLUNDER + "m_goldRewardLabel"));
            Assert.Equal("Lv.5", GameSession.Text(CST_PLUNDER + "TargetTeam/slot0/UICharacterIconSet(Clone)/m_lvLabel"));

            game.Run("click " + CST_PLUNDER + "m_attackBtn");
            game.Run("click " + CST_UI + "InstanceDescWindow(Clone)/m_formationMgrPanel/m_startBattleBtn");
            Until(() => Active(CST_BATTLE.TrimEnd('/')), "the plunder battle");
            Fight(game, CST_RESULT + "m_plunderPanel");

            Assert.True(Active(CST_RESULT + "m_plunderPanel/m_winPanel"));
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "12800", "the plundered gold");
            Assert.Equal(340, KKPlayer.sharedInstance().GetCityOre());
            game.Run("click " + CST_RESULT + "m_plunderPanel/m_backBtn");
            game.WaitFor(() => GameSession.Text(CST_PLUNDER + "m_plunderNumLabel") == "4/5", "the plunders left");
            Assert.True(Active(CST_PLUNDER + "m_plunderTargetNode/PlunderTarget(Clone)/m_winedSprite"));
        }
    }

    // 主城右侧的掠夺战按钮, 等对手到了
    private static void OpenPlunder(GameSession game)
    {
        game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_cityRightBtns/PlunderBtn");
        game.WaitFor(() => GameSession.Text(CST_PLUNDER + "m_cityLevelLabel") == "Lv2", "the plunder targets");
    }

    // 打到出现结算面板: 点开场与结束的对话, 换下倒下的精灵, 每次问到 "要做什么" 时用第一个技能 (只点一次)
    private static void Fight(GameSession game, string resultPanel)
    {
        int prompts = 0;
        int answered = 0;
        Callback<string> onDialog = text => prompts += text.EndsWith("要做什么？") ? 1 : 0;
        Messenger.AddListener(KKMacro.CST_BATTLE_UPDATE_DIALOG, onDialog);
        try
        {
            Until(() =>
            {
                if (!Active(resultPanel) && !Click(game, CST_ILLUSTRATION + "m_arrowGo") && !Click(game, "CharacterChangeWindow_UIRoot(Clone)/m_closeBtn")
                    && prompts > answered && Active(CST_PANEL + "BottomRightBar/m_root"))
                {
                    answered = prompts;
                    Click(game, CST_PANEL + "BottomRightBar/m_skillPanel/m_gridCS/skillBtn00");
                }
                return Active(resultPanel);
            }, "the battle result");
        }
        finally
        {
            Messenger.RemoveListener(KKMacro.CST_BATTLE_UPDATE_DIALOG, onDialog);
        }
    }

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

    private static bool Active(string path)
    {
        GameObject go = GameSession.Existing(path);
        return go != null && go.activeInHierarchy;
    }

    [Fact]
    public void Explore()
    {
        StringWriter log = new StringWriter();
        TextWriter oldErr = Console.Error, oldOut = Console.Out;
        Console.SetError(log);
        Console.SetOut(log);
        try
        {
            using (GameSession game = new GameSession())
            {
                game.EnterCity();
                log.WriteLine("=== CITY ENTERED");
                foreach (string line in File.ReadAllLines("/tmp/pvp2/cmds.txt"))
                {
                    if (line == "plunder")
                    {
                        KKPlunderWindow.Create();
                        continue;
                    }
                    if (line.StartsWith("step "))
                    {
                        game.Step(float.Parse(line.Substring(5)));
                        continue;
                    }
                    log.WriteLine("> " + line);
                    log.WriteLine(game.Run(line));
                }
            }
        }
        finally
        {
            Console.SetError(oldErr);
            Console.SetOut(oldOut);
            File.WriteAllText("/tmp/pvp2/log.txt", log.ToString());
        }
    }
}
