// Stand-in for NGUI's EventDelegate: a callback kept in a widget's list (onChange, onFinished...) and fired by it.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback m_callback;

    public EventDelegate(Callback call)
    {
        m_callback = call;
    }

    public void Execute()
    {
        if (m_callback != null)
        {
            m_callback();
        }
    }

    // 加入列表（同一回调只加一次）
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate del in list)
        {
            if (del.m_callback == callback)
            {
                return del;
            }
        }
        EventDelegate added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    // 列表只留这一个回调
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        return Add(list, callback);
    }

    /// <summary>
    /// NGUI's Execute also removes one-shot delegates after firing them; this stub has no one-shot
    /// flag, so every entry stays in the list.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            del.Execute();
        }
    }
}
