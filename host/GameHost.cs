/*
 * Runs the game without the Unity player. Boot resets the engine host, registers the scene and
 * prefab tables, loads the first scene and runs one zero-length frame. Execute then handles one
 * text command at a time, clicking, typing, dragging, listing visible widgets or waiting, and
 * advances the engine after each input so its effects appear. Objects are named by slash paths
 * that start at a root object's name and are resolved by Find and FindChild without creating
 * anything. RunUntil and wait advance frames against wall-clock time, giving background network
 * replies time to arrive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 启动程序: 代替Unity做它的那部分工作 (第一个场景, 各场景的根组件, 逐帧运行, 输入命令)
/// </summary>
public static class GameHost
{
    public const string CST_FIRST_SCENE = "Start";
    /// <summary>
    /// One frame is a thirtieth of a second of game time, used both for single steps and for
    /// RunUntil's sleep.
    /// </summary>
    public const float CST_FRAME_TIME = 1.0f / 30.0f;

    //启动游戏: 数据目录, 场景表, 第一个场景 (KKAppManager.Awake 会载入 LoginWindow)
    public static void Boot(string dataPath)
    {
        // DataPath and both tables are set up before LoadScene, so the first scene loads against
        // the new data folder.
        EngineHost.Reset();
        EngineHost.DataPath = dataPath;
        SceneTable.Register();
        PrefabTable.Register();
        SceneManager.LoadScene(CST_FIRST_SCENE);
        EngineHost.Frame(0.0f);
    }

    //数据目录: 参数, 否则从程序所在目录向上找 data/
    public static string FindDataPath(string[] args)
    {
        if (args.Length > 0)
        {
            // An explicit argument wins and is made absolute against the current directory.
            return Path.GetFullPath(args[0]);
        }

        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        // Climbs from the program's folder until one holds data/StreamingAssets.
        while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "data", "StreamingAssets")))
        {
            dir = dir.Parent;
        }

        // If no ancestor qualifies, falls back to data under the current directory.
        return dir == null ? Path.GetFullPath("data") : Path.Combine(dir.FullName, "data");
    }

    //执行一条命令, 返回要显示的文字; quit 返回 null
    public static string Execute(string line)
    {
        List<string> words = Split(line);
        if (words.Count == 0)
        {
            // Blank or space-only input yields an empty string, so null stays reserved for quit.
            return string.Empty;
        }

        switch (words[0])
        {
            case "click":
            {
                GameObject go = FindPath(words, 1);
                if (go == null)
                {
                    return "not found: " + Arg(words, 1);
                }
                NGUIHost.Click(go);
                // One frame after the click lets handlers that react on the next update run before
                // the reply.
                EngineHost.Frame(CST_FRAME_TIME);
                return "clicked " + Arg(words, 1);
            }
            case "type":
            {
                GameObject go = FindPath(words, 1);
                if (go == null)
                {
                    return "not found: " + Arg(words, 1);
                }
                // Everything after the path is joined with single spaces, e.g. type Input hello
                // world types "hello world"; quoted words keep their inner spaces.
                NGUIHost.Type(go, string.Join(" ", words.GetRange(2, Math.Max(0, words.Count - 2))));
                EngineHost.Frame(CST_FRAME_TIME);
                return "typed into " + Arg(words, 1);
            }
            case "drag":
            {
                GameObject go = FindPath(words, 1);
                // Exactly three words with a found object select drag-onto, e.g. drag Item Slot;
                // any other count falls through to the numeric joystick form.
                if (go != null && words.Count == 3)
                {
                    return DragOnto(go, words[1], words[2]);
                }
                //按住, 拖动 (dx, dy), 保持 seconds 秒 (游戏时间), 松开: 如虚拟摇杆
                float dx, dy, seconds;
                // Numeric form, e.g. drag Joystick 0 50 1.5 holds a drag of (0, 50) for 1.5
                // seconds of game time.
                if (go == null || !TryFloat(Arg(words, 2), out dx) || !TryFloat(Arg(words, 3), out dy) || !TryFloat(Arg(words, 4), out seconds))
                {
                    return go == null ? "not found: " + Arg(words, 1) : "usage: drag <path> <dx> <dy> <seconds>";
                }
                go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                go.SendMessage("OnDrag", new Vector2(dx, dy), SendMessageOptions.DontRequireReceiver);
                EngineHost.Run(seconds);
                go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                EngineHost.Frame(CST_FRAME_TIME);
                return "dragged " + Arg(words, 1);
            }
            case "show":
                // With a path that is not found, Show answers "not found"; with no path it lists
                // every root.
                return Show(words.Count > 1 ? FindPath(words, 1) : null, words.Count > 1);
            case "wait":
            {
                float seconds;
                if (!TryFloat(Arg(words, 1), out seconds))
                {
                    return "usage: wait <seconds>";
                }
                // The condition is never true, so wait always runs the full number of real
                // seconds.
                RunUntil(() => false, seconds);
                return string.Empty;
            }
            case "quit":
                return null;
            default:
                return "commands: click <path>, type <path> <text>, drag <path> <dx> <dy> <seconds>, drag <path> <targetPath>, show [path], wait <seconds>, quit";
        }
    }

    //拖到另一个对象上松开, 如 NGUI: 按下, 开始拖动, 指针移到目标中心稍过一点 (拖动物占目标的位置), 目标为指针下的对象时松开
    private static string DragOnto(GameObject go, string path, string targetPath)
    {
        GameObject target = Find(targetPath);
        if (target == null)
        {
            return "not found: " + targetPath;
        }
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
        // Converts the target's world position into the dragged object's parent space, the space
        // its localPosition uses.
        Vector3 to = go.transform.parent != null ? go.transform.parent.InverseTransformPoint(target.transform.position) : target.transform.position;
        Vector2 delta = new Vector2(to.x - go.transform.localPosition.x, to.y - go.transform.localPosition.y);
        if (delta.magnitude > 0f)
        {
            // Adds one unit along the drag direction. From local (0, 0) to a target at (30, 40):
            // length 50, so (0.6, 0.8) is added, giving a drag of (30.6, 40.8).
            delta += delta / delta.magnitude;
        }
        go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
        EngineHost.Frame(CST_FRAME_TIME);
        // The target is marked as hovered during OnDragEnd and OnDrop so handlers asking what lies
        // under the pointer see it; it is cleared before the next frame.
        UICamera.hoveredObject = target;
        go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnDrop", go, SendMessageOptions.DontRequireReceiver);
        UICamera.hoveredObject = null;
        EngineHost.Frame(CST_FRAME_TIME);
        return "dragged " + path + " onto " + targetPath;
    }

    //按真实时间逐帧运行, 直到条件成立或过了 seconds 秒 (网络回复在后台到达)
    public static bool RunUntil(Func<bool> done, float seconds)
    {
        // Uses wall-clock time. A condition already true returns true with no frame run, and a
        // timeout returns false.
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.Now >= end)
            {
                return false;
            }
            // The (int) cast sleeps 33 ms per frame while the engine is told 1/30 s passed.
            System.Threading.Thread.Sleep((int)(CST_FRAME_TIME * 1000));
            EngineHost.Frame(CST_FRAME_TIME);
        }
        return true;
    }

    /// <summary>
    /// A root whose name equals the whole path wins. Otherwise the rest of the path is tried under
    /// each root whose name is its prefix, so when several roots share a name, the first one that
    /// contains the path is returned.
    /// </summary>
    public static GameObject Find(string path)
    {
        foreach (GameObject root in EngineHost.RootObjects())
        {
            // Destroyed roots can appear as null and are skipped.
            if (root == null)
            {
                continue;
            }
            if (root.name == path)
            {
                return root;
            }
            if (path.StartsWith(root.name + "/", StringComparison.Ordinal))
            {
                Transform child = FindChild(root.transform, path.Substring(root.name.Length + 1));
                if (child != null)
                {
                    return child.gameObject;
                }
            }
        }
        return null;
    }

    //按路径找已有的子对象 (不像占位对象的 Transform.Find 那样补出缺的节点, 查看不改变画面)
    //Name[n] 为同名子对象中的第 n 个 (从 1 数, 按父对象的子对象顺序), Name 即第一个
    private static Transform FindChild(Transform t, string path)
    {
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int n = 1;
            int open = part.LastIndexOf('[');
            // The bracket must not be the first character. "Item[2]" gives name Item and n = 2.
            // "Item[0]" or "Item[x]" stays a plain name, with n reset to 1, because TryParse
            // leaves n at 0 on failure.
            if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out n) && n >= 1)
            {
                name = part.Substring(0, open);
            }
            else
            {
                n = 1;
            }
            Transform next = null;
            for (int i = 0; i < t.childCount && next == null; i++)
            {
                // n is decremented only when the name matches, so it counts same-named siblings
                // until the n-th.
                if (t.GetChild(i).name == name && --n == 0)
                {
                    next = t.GetChild(i);
                }
            }
            // One missing segment fails the whole path instead of creating the node.
            if (next == null)
            {
                return null;
            }
            t = next;
        }
        return t;
    }

    //列出路径下(或全部)激活的控件及其文字
    public static string Show(GameObject under, bool hadPath)
    {
        // Separates a path that was given but not found from no path at all.
        if (hadPath && under == null)
        {
            return "not found";
        }

        StringBuilder sb = new StringBuilder();
        if (under != null)
        {
            ShowTree(under.transform, PathOf(under.transform), sb);
        }
        else
        {
            foreach (GameObject root in EngineHost.RootObjects())
            {
                if (root != null)
                {
                    ShowTree(root.transform, root.name, sb);
                }
            }
        }
        // Only the trailing newline is removed; nothing shown yields an empty string.
        return sb.ToString().TrimEnd('\n');
    }

    private static void ShowTree(Transform t, string path, StringBuilder sb)
    {
        // An inactive object hides its whole subtree, even children that are active themselves.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }

        string desc = NGUIHost.Describe(t.gameObject);
        // Objects with no description print nothing but are still descended into.
        if (!string.IsNullOrEmpty(desc))
        {
            sb.Append(path).Append("  ").Append(desc).Append('\n');
        }

        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            ShowTree(child, path + "/" + child.name, sb);
        }
    }

    private static string PathOf(Transform t)
    {
        // Builds the full path from the root, in the same form Find accepts.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    private static GameObject FindPath(List<string> words, int index)
    {
        return words.Count > index ? Find(words[index]) : null;
    }

    private static bool TryFloat(string text, out float value)
    {
        // Invariant culture, so "1.5" parses the same whatever the machine's locale.
        return float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
    }

    private static string Arg(List<string> words, int index)
    {
        // Missing arguments read as empty strings, which then fail Find or TryFloat.
        return words.Count > index ? words[index] : string.Empty;
    }

    //按空格分词, 双引号内的空格保留 (路径里常有 "_UI Root")
    private static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = new StringBuilder();
        bool quoted = false;
        bool has = false;
        foreach (char c in line.Trim())
        {
            if (c == '"')
            {
                quoted = !quoted;
                has = true;
            }
            else if (c == ' ' && !quoted)
            {
                if (has)
                {
                    words.Add(word.ToString());
                    word.Length = 0;
                    has = false;
                }
            }
            else
            {
                word.Append(c);
                has = true;
            }
        }
        if (has)
        {
            words.Add(word.ToString());
        }
        return words;
    }
}
