/*
 * Generic red-dot tree singleton. Register stores each dot's parent and its own flag. IsEnabled
 * reports a dot as lit if its own flag is true or if any registered dot naming it as parent is
 * lit, checked recursively down the tree.
 */
using System.Collections.Generic;

// 红点树：每个红点登记自己的父红点；自己或任一子红点亮着，就算亮
public class KKRedPointManager<T> : TorvoNia.Singleton<KKRedPointManager<T>>
{
    private Dictionary<T, T> m_parentDict = new Dictionary<T, T>();
    private Dictionary<T, bool> m_enableDict = new Dictionary<T, bool>();

    // 登记（或更新）红点
    public bool Register(T id, T parent, bool enable)
    {
        // Null ids are rejected; registering an id again overwrites its parent and flag.
        if (id == null)
        {
            return false;
        }
        m_parentDict[id] = parent;
        m_enableDict[id] = enable;
        return true;
    }

    public bool Unregister(T id)
    {
        m_parentDict.Remove(id);
        return m_enableDict.Remove(id);
    }

    public bool IsEnabled(T id)
    {
        bool enable;
        if (m_enableDict.TryGetValue(id, out enable) && enable)
        {
            return true;
        }
        foreach (KeyValuePair<T, T> pair in m_parentDict)
        {
            // The key-not-equal check skips a dot that lists itself as its own parent.
            if (EqualityComparer<T>.Default.Equals(pair.Value, id) && !EqualityComparer<T>.Default.Equals(pair.Key, id) && IsEnabled(pair.Key))
            {
                return true;
            }
        }
        return false;
    }
}
