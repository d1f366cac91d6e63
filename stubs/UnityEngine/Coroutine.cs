// Stand-in for the Unity engine: what a coroutine is and what it can wait for (Coroutine, WaitForSeconds, AsyncOperation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // 一个运行中的协程；嵌套的 IEnumerator 压在栈上
    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_waitFrame;
        internal float m_waitUntil;
        internal bool m_done;
    }

    public sealed class WaitForSeconds
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    // 异步加载场景的进度
    public class AsyncOperation
    {
        internal float m_progress;

        public float progress
        {
            get { return m_progress; }
        }

        public bool isDone
        {
            get { return m_progress >= 1f; }
        }
    }
}
