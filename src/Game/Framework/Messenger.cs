/*
 * Static event hub keyed by message name. Every AddListener overload appends its delegate to one
 * shared list per name. Each Broadcast overload copies that list and calls only the delegates
 * whose type exactly matches its own parameters, skipping the others without error. RemoveListener
 * drops one matching registration.
 */
using System;
using System.Collections.Generic;

// 消息中心: 按消息名登记监听, 广播时调用签名相同的监听者
// 无监听者的广播什么也不做, 移除不存在的监听也不报错
public static class Messenger
{
    /// <summary>
    /// One list per name can mix delegates of different argument counts. Duplicates are kept, so a
    /// handler added twice runs twice per broadcast.
    /// </summary>
    private static Dictionary<string, List<Delegate>> m_staEventTable = new Dictionary<string, List<Delegate>>();

    // 常驻消息 (不随场景清理)
    private static HashSet<string> m_staPermanentMessages = new HashSet<string>();

    public static void MarkAsPermanent(string eventType)
    {
        // Because this is a set, marking the same name twice has no further effect.
        m_staPermanentMessages.Add(eventType);
    }

    public static void AddListener(string eventType, Callback handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Callback<T> handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void AddListener<T, U>(string eventType, Callback<T, U> handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        OnListenerRemoving(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Callback<T> handler)
    {
        OnListenerRemoving(eventType, handler);
    }

    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler)
    {
        OnListenerRemoving(eventType, handler);
    }

    public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler)
    {
        OnListenerRemoving(eventType, handler);
    }

    public static void Broadcast(string eventType)
    {
        foreach (Delegate d in GetListeners(eventType))
        {
            // The as cast filters by exact delegate type: a Callback<int> registered under the
            // same name is skipped by this zero-argument broadcast.
            Callback callback = d as Callback;
            if (callback != null)
            {
                callback();
            }
        }
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        foreach (Delegate d in GetListeners(eventType))
        {
            // T must match the registered type exactly. Callback<T> has no variance, so a
            // Callback<object> is not called by Broadcast<string>.
            Callback<T> callback = d as Callback<T>;
            if (callback != null)
            {
                callback(arg1);
            }
        }
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        foreach (Delegate d in GetListeners(eventType))
        {
            Callback<T, U> callback = d as Callback<T, U>;
            if (callback != null)
            {
                callback(arg1, arg2);
            }
        }
    }

    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        foreach (Delegate d in GetListeners(eventType))
        {
            Callback<T, U, V> callback = d as Callback<T, U, V>;
            if (callback != null)
            {
                callback(arg1, arg2, arg3);
            }
        }
    }

    private static void OnListenerAdding(string eventType, Delegate handler)
    {
        List<Delegate> list;
        // The list is created on the first add and kept even after it becomes empty.
        if (!m_staEventTable.TryGetValue(eventType, out list))
        {
            list = new List<Delegate>();
            m_staEventTable.Add(eventType, list);
        }
        list.Add(handler);
    }

    private static void OnListenerRemoving(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (m_staEventTable.TryGetValue(eventType, out list))
        {
            // LastIndexOf uses delegate equality (same target and method), so only the most recent
            // matching registration is removed; a handler added twice needs two removals. Unknown
            // names and handlers are ignored.
            int index = list.LastIndexOf(handler);
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }
    }

    // 取监听者快照, 回调中增删监听不影响本次广播
    private static Delegate[] GetListeners(string eventType)
    {
        List<Delegate> list;
        if (m_staEventTable.TryGetValue(eventType, out list))
        {
            return list.ToArray();
        }
        // An unknown name returns an empty array, so the Broadcast loops need no null check.
        return new Delegate[0];
    }
}
