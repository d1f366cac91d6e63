using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// 引擎替身与游戏的单例都是静态的: 测试一个接一个跑
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 测试用的一局游戏: 进程内的游戏服务器替身 (空闲端口), 指向它的数据目录副本, 宿主启动的第一个场景
/// </summary>
public sealed class GameSession : IDisposable
{
    public const float CST_WAIT = 20.0f;

    // 进程里只建一次: 游戏的单例 (平台配置里的账号服务器地址, 数据目录) 跨局保留, 之后每局的服务器替身沿用这些端口与数据目录副本
    private static int[] m_staPorts = { 0, 0, 0 };
    private static string m_staDir;

    private readonly GameServerHost m_server = new GameServerHost();

    public GameSession()
    {
        string repo = RepoRoot();
        m_server.m_accountPort = m_staPorts[0];
        m_server.m_gamePort = m_staPorts[1];
        m_server.m_pvpPort = m_staPorts[2];
        m_staPorts = m_server.Start(Path.Combine(repo, "stubs", "GameServer", "state.json"));

        //数据目录副本, 平台配置的账号服务器指向这个替身
        if (m_staDir == null)
        {
            m_staDir = Path.Combine(Path.GetTempPath(), "kk-test-" + Guid.NewGuid().ToString("N"));
            CopyDir(Path.Combine(repo, "data"), Path.Combine(m_staDir, "data"));
            string platform = Path.Combine(m_staDir, "data", "StreamingAssets", "KKPlatform.xml");
            File.WriteAllText(platform, Regex.Replace(File.ReadAllText(platform), @"domain = http://127\.0\.0\.1:\d+", "domain = http://127.0.0.1:" + m_staPorts[0]));
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(m_staDir, true);
        }

        EngineHost.PrefsFile = Path.Combine(m_staDir, "prefs.json");
        GameHost.Boot(Path.Combine(m_staDir, "data"));
        Step(1.0f);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        m_server.Stop();
        File.Delete(Path.Combine(m_staDir, "prefs.json"));
    }

    //按真实时间跑帧, 直到条件成立 (网络回包在后台到达)
    public void WaitFor(Func<bool> done, string what)
    {
        Assert.True(GameHost.RunUntil(done, CST_WAIT), "timed out waiting for " + what);
    }

    public void Step(float seconds)
    {
        GameHost.RunUntil(() => false, seconds);
    }

    public string Run(string command)
    {
        return GameHost.Execute(command);
    }

    public static string Text(string path)
    {
        GameObject go = GameHost.Find(path);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    //登录账号服务器, 选服, 进游戏
    public void Login(string account, string password)
    {
        //上一局选过的区服是静态的
        KKLoginWindow.m_currSelectedServerInfo = null;
        Run("type KKLoginWindow/m_loginUserNameInput " + account);
        Run("type KKLoginWindow/m_loginPasswordInput " + password);
        Run("click KKLoginWindow/m_loginConfirmBtn");
        WaitFor(() => KKLoginWindow.m_currSelectedServerInfo != null, "the server list");
        Run("click KKLoginWindow/m_startGameBtn");
    }

    //已有账号登录, 一直走到主城
    public void EnterCity()
    {
        Login("tester", "123456");
        WaitFor(() => !string.IsNullOrEmpty(Text("CityUIRoot/ChildRoot/CityMainUIController/m_nameLabel")), "the city");
    }

    private static string RepoRoot()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "KK.sln")))
        {
            dir = dir.Parent;
        }
        return dir.FullName;
    }

    private static void CopyDir(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
        {
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        }
        foreach (string dir in Directory.GetDirectories(from))
        {
            string name = Path.GetFileName(dir);
            if (name != "src" && name != "gen")
            {
                CopyDir(dir, Path.Combine(to, name));
            }
        }
    }
}
