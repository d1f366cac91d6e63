// Stand-in for the Unity engine: Animation, AnimationState, AnimationClip, Animator (no clip data: any clip exists and lasts 1 s).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        private string m_playing;
        private float m_playStart;

        public WrapMode wrapMode = WrapMode.Default;
        public AnimationCullingType cullingType = AnimationCullingType.AlwaysAnimate;
        public bool playAutomatically = true;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_states.TryGetValue(name, out state))
                {
                    state = new AnimationState(name, new AnimationClip { name = name });
                    m_states[name] = state;
                }
                return state;
            }
        }

        // 没有动画资源：任何名字的片段都当作存在
        public AnimationClip GetClip(string name)
        {
            return this[name].m_clip;
        }

        public bool Play(string animation)
        {
            CrossFade(animation, 0f);
            return true;
        }

        public bool isPlaying
        {
            get { return IsPlaying(m_playing); }
        }

        public void CrossFade(string animation)
        {
            CrossFade(animation, 0.3f);
        }

        /// <summary>
        /// fadeLength is ignored and the clip takes over at once, where Unity blends the old clip
        /// out over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            this[animation].m_wrapMode = wrapMode;
            m_playing = animation;
            m_playStart = Time.time;
        }

        public void Stop()
        {
            m_playing = null;
        }

        // 循环的一直在播；其余的在片段时长（按速度）之后停下；速度为 0（暂停）时算在播
        public bool IsPlaying(string name)
        {
            if (m_playing != name || name == null)
            {
                return false;
            }
            AnimationState state = this[name];
            WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : state.m_wrapMode;
            if (mode == WrapMode.Loop || state.speed <= 0f)
            {
                return true;
            }
            return Time.time - m_playStart < state.length / state.speed;
        }

        /// <summary>
        /// Yields only the states already reached through the indexer, in dictionary order, where
        /// Unity yields a state for every clip added to the component.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(m_states.Values).GetEnumerator();
        }
    }

    public class AnimationState
    {
        internal readonly AnimationClip m_clip;
        internal WrapMode m_wrapMode;

        public string name;
        public float speed = 1f;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            m_clip = clip;
        }

        public float length
        {
            get { return m_clip.m_length; }
        }
    }

    public class AnimationClip : Object
    {
        internal float m_length = 1f;
    }

    public class Animator : Behaviour
    {
    }

    // 取值与 Unity 相同
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0
    }
}
