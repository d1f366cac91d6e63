using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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

    private readonly GameServerHost m_server = new GameServerHost();
    private readonly string m_dir;

    public GameSession()
    {
        string repo = RepoRoot();
        m_server.m_accountPort = 0;
        m_server.m_gamePort = 0;
        m_server.m_pvpPort = 0;
        int[] ports = m_server.Start(Path.Combine(repo, "stubs", "GameServer", "state.json"));

        //数据目录副本, 平台配置的账号服务器指向这个替身
        m_dir = Path.Combine(Path.GetTempPath(), "kk-test-" + Guid.NewGuid().ToString("N"));
        CopyDir(Path.Combine(repo, "data"), Path.Combine(m_dir, "data"));
        string platform = Path.Combine(m_dir, "data", "StreamingAssets", "KKPlatform.xml");
        File.WriteAllText(platform, Regex.Replace(File.ReadAllText(platform), @"domain = http://127\.0\.0\.1:\d+", "domain = http://127.0.0.1:" + ports[0]));

        EngineHost.PrefsFile = Path.Combine(m_dir, "prefs.json");
        ResetGameStatics();
        GameHost.Boot(Path.Combine(m_dir, "data"));
        Step(1.0f);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        m_server.Stop();
        try
        {
            Directory.Delete(m_dir, true);
        }
        catch (IOException)
        {
        }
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

    //一局新游戏像新进程那样开始: 游戏程序集里各类型 (含用到的泛型基类) 的静态字段回到第一局之前记下的初值,
    //初值是对象的换一个新的 (集合带着原有的元素), 只读的集合清空后放回原有的元素
    private static void ResetGameStatics()
    {
        if (m_staStatics == null)
        {
            m_staStatics = new List<KeyValuePair<FieldInfo, object[]>>();
            Assembly game = typeof(KKAppManager).Assembly;
            HashSet<Type> types = new HashSet<Type>();
            foreach (Type type in game.GetTypes())
            {
                for (Type t = type; t != null && t.Assembly == game && !t.ContainsGenericParameters; t = t.BaseType)
                {
                    types.Add(t);
                }
            }
            foreach (Type t in types)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral)
                    {
                        object value = f.GetValue(null);
                        m_staStatics.Add(new KeyValuePair<FieldInfo, object[]>(f, new object[] { value, Items(value) }));
                    }
                }
            }
        }

        foreach (KeyValuePair<FieldInfo, object[]> pair in m_staStatics)
        {
            object value = pair.Value[0];
            System.Collections.IEnumerable items = (System.Collections.IEnumerable)pair.Value[1];
            if (pair.Key.IsInitOnly)
            {
                value = Refill(value, items);
            }
            else if (value != null && !(value is ValueType || value is string || value is Type || value is Delegate)
                && (value is Array || value.GetType().GetConstructor(Type.EmptyTypes) != null))
            {
                pair.Key.SetValue(null, Refill(value is Array ? ((Array)value).Clone() : Activator.CreateInstance(value.GetType()), items));
            }
            else
            {
                pair.Key.SetValue(null, value);
            }
        }
    }

    private static List<KeyValuePair<FieldInfo, object[]>> m_staStatics;

    private static object Items(object value)
    {
        List<object> items = new List<object>();
        if (value is System.Collections.IDictionary || value is System.Collections.IList)
        {
            foreach (object item in (System.Collections.IEnumerable)value)
            {
                items.Add(item);
            }
        }
        return items;
    }

    private static object Refill(object value, System.Collections.IEnumerable items)
    {
        if (value is Array array)
        {
            int i = 0;
            foreach (object item in items)
            {
                array.SetValue(item, i++);
            }
        }
        else if (value is System.Collections.IDictionary dict)
        {
            dict.Clear();
            foreach (System.Collections.DictionaryEntry item in items)
            {
                dict.Add(item.Key, item.Value);
            }
        }
        else if (value is System.Collections.IList list)
        {
            list.Clear();
            foreach (object item in items)
            {
                list.Add(item);
            }
        }
        return value;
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
