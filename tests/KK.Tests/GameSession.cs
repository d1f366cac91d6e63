/*
 * Each instance starts a GameServerHost on OS-chosen ports and copies the repository's data into a
 * new temp folder. The platform config's domain is rewritten there to point at the account port.
 * The game's static fields are reset to their first-seen values before GameHost boots on the copy.
 * Tests then drive the game through Run, WaitFor and Step, and Login, EnterCity and BackToLogin
 * wrap the login flow. Dispose resets the engine, stops the server and deletes the copy; because
 * all of this is process-wide, the assembly attribute turns off parallel runs.
 */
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
    /// <summary>
    /// Seconds of real time WaitFor allows before failing.
    /// </summary>
    public const float CST_WAIT = 20.0f;

    private readonly GameServerHost m_server = new GameServerHost();
    private readonly string m_dir;

    public GameSession()
    {
        string repo = RepoRoot();
        // Port 0 lets the OS choose; Start returns the bound ports, and ports[0] goes into the
        // platform config.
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
        // Statics are reset before boot, so the game starts from the values it had at first load.
        ResetGameStatics();
        GameHost.Boot(Path.Combine(m_dir, "data"));
        Step(1.0f);
    }

    public void Dispose()
    {
        // The engine is reset before the server stops. If deleting the copy throws an IOException,
        // the folder is left behind.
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

    //测试自己设的付费状态 (替身从不确认付款): 改进程内服务器上玩家的一节, 如小智的 GetVipInfoSC; 在登录之前设
    public void SetPaid<T>(int playerId, Action<T> pay) where T : new()
    {
        m_server.SetPaid(playerId, pay);
    }

    //按真实时间跑帧, 直到条件成立 (网络回包在后台到达)
    public void WaitFor(Func<bool> done, string what)
    {
        // RunUntil returns false when CST_WAIT runs out, and the failure names what was awaited.
        Assert.True(GameHost.RunUntil(done, CST_WAIT), "timed out waiting for " + what);
    }

    //等所有请求都回来 (等待窗口遮住界面时玩家点不了); 几个请求同时发出时回包的先后不定
    public void WaitForReplies()
    {
        // Passes when the window was never built or is hidden; Existing is used so that the lookup
        // cannot create it.
        WaitFor(() => Existing("WaitingWindow_UI Root(Clone)") == null || !Existing("WaitingWindow_UI Root(Clone)").activeSelf, "the replies");
    }

    public void Step(float seconds)
    {
        // The condition is never true, so frames run for the full time.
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

    //按路径找已有的对象, 没有时为 null: 占位对象下的 Find 会建出缺的子对象, 等还没出现的对象时用这个
    public static GameObject Existing(string path)
    {
        string[] names = path.Split('/');
        foreach (GameObject root in EngineHost.RootObjects())
        {
            Transform t = root != null && root.name == names[0] ? root.transform : null;
            // Each segment must match a child name exactly. At each level the first matching child
            // is taken and later siblings with the same name are never tried. The first root whose
            // full path resolves wins.
            for (int i = 1; i < names.Length && t != null; i++)
            {
                Transform next = null;
                for (int c = 0; c < t.childCount && next == null; c++)
                {
                    next = t.GetChild(c).name == names[i] ? t.GetChild(c) : null;
                }
                t = next;
            }
            if (t != null)
            {
                return t.gameObject;
            }
        }
        return null;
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

    //退回登录窗口 (同一进程里的第二次登录), 再选服务器
    public void BackToLogin()
    {
        KKAppManager.GobackToLoginWindow();
        WaitFor(() => GameHost.Find("KKLoginWindow") != null && GameHost.Find("CityUIRoot") == null, "the login window");
        // Cleared so that the next Login waits for a fresh server list instead of passing at once
        // on the old selection.
        KKLoginWindow.m_currSelectedServerInfo = null;
    }

    //已有账号登录, 一直走到主城
    public void EnterCity()
    {
        Login("tester", "123456");
        WaitFor(() => !string.IsNullOrEmpty(Text("CityUIRoot/ChildRoot/CityMainUIController/m_nameLabel")), "the city");
    }

    //游戏各类的静态字段在进程里第一局开始前的值 (集合连同其内容), 之后每局开始前还原: 单例, 缓存, 消息表从头开始
    private static List<KeyValuePair<FieldInfo, object>> m_staStatics;
    /// <summary>
    /// Keyed by reference, so collections that compare equal keep separate snapshots.
    /// </summary>
    private static Dictionary<object, List<object>> m_staContents;

    private static void ResetGameStatics()
    {
        if (m_staStatics == null)
        {
            m_staStatics = new List<KeyValuePair<FieldInfo, object>>();
            m_staContents = new Dictionary<object, List<object>>(ReferenceEqualityComparer.Instance);
            HashSet<Type> seen = new HashSet<Type>();
            foreach (Type type in typeof(KKAppManager).Assembly.GetTypes())
            {
                //泛型单例的静态字段在其构造出的基类上
                for (Type t = type; t != null && t.Assembly == type.Assembly; t = t.BaseType)
                {
                    // Open generic types have no readable statics, and seen stops a shared base
                    // from being recorded twice.
                    if (t.ContainsGenericParameters || !seen.Add(t))
                    {
                        continue;
                    }
                    // The static constructor runs first, so the snapshot holds initialized values
                    // rather than defaults.
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsLiteral)
                        {
                            continue;
                        }
                        object value = field.GetValue(null);
                        m_staStatics.Add(new KeyValuePair<FieldInfo, object>(field, value));
                        // Anything enumerable, other than a string, that has a parameterless Clear
                        // has its items copied.
                        if (value is System.Collections.IEnumerable items && !(value is string) && value.GetType().GetMethod("Clear", Type.EmptyTypes) != null)
                        {
                            List<object> copy = new List<object>();
                            foreach (object item in items)
                            {
                                copy.Add(item);
                            }
                            m_staContents[value] = copy;
                        }
                    }
                }
            }
        }

        foreach (KeyValuePair<FieldInfo, object> pair in m_staStatics)
        {
            // Readonly fields can't be reassigned, but the collection they hold is still cleared
            // and refilled below.
            if (!pair.Key.IsInitOnly)
            {
                pair.Key.SetValue(null, pair.Value);
            }
            List<object> copy;
            if (pair.Value != null && m_staContents.TryGetValue(pair.Value, out copy))
            {
                // The collection is refilled in the order it was enumerated. The items are the
                // same objects as in the snapshot, so only membership is restored.
                pair.Value.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(pair.Value, null);
                foreach (object item in copy)
                {
                    Refill(pair.Value, item);
                }
            }
        }
    }

    private static void Refill(object collection, object item)
    {
        if (collection is System.Collections.IDictionary dict)
        {
            System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)item;
            dict.Add(entry.Key, entry.Value);
            return;
        }
        Type kv = item == null ? null : item.GetType();
        // A KeyValuePair item goes through a two-argument Add typed by the pair's key and value.
        if (kv != null && kv.IsGenericType && kv.GetGenericTypeDefinition() == typeof(KeyValuePair<,>) && collection.GetType().GetMethod("Add", kv.GetGenericArguments()) != null)
        {
            collection.GetType().GetMethod("Add", kv.GetGenericArguments()).Invoke(collection, new object[] { kv.GetProperty("Key").GetValue(item), kv.GetProperty("Value").GetValue(item) });
            return;
        }
        // Otherwise the first public one-parameter Add, Enqueue or Push, tried in that order,
        // takes the item.
        foreach (string name in new string[] { "Add", "Enqueue", "Push" })
        {
            MethodInfo add = Array.Find(collection.GetType().GetMethods(), m => m.Name == name && m.GetParameters().Length == 1);
            if (add != null)
            {
                add.Invoke(collection, new object[] { item });
                return;
            }
        }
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
            // Subfolders named src or gen are skipped at every level.
            if (name != "src" && name != "gen")
            {
                CopyDir(dir, Path.Combine(to, name));
            }
        }
    }
}
