// Stand-in for NGUI's UITweener: a value animated from `from` to `to` over frames, then the onFinished callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseInOut,
    }

    public enum Style
    {
        Once,
        PingPong,
    }

    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    // 进度曲线（null 为直线）
    public Func<float, float> animationCurve;
    // 帧时间取 Time.deltaTime（替身的时间不缩放）
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    // 旧接口：结束时发给 eventReceiver 的消息名（源码不设 eventReceiver，只保存）
    public string callWhenFinished;

    private bool m_started;
    private float m_clock;
    private float m_startTime;
    private float m_factor;
    private bool m_forward = true;

    void Update()
    {
        float delta = Time.deltaTime;
        if (!m_started)
        {
            delta = 0f;
            m_started = true;
            m_startTime = m_clock + delay;
        }
        m_clock += delta;
        if (m_clock < m_startTime)
        {
            return;
        }
        float step = duration > 0f ? delta / duration : 1f;
        m_factor += m_forward ? step : -step;
        if (style == Style.PingPong)
        {
            if (m_factor > 1f)
            {
                m_factor = 1f - (m_factor - MathF.Floor(m_factor));
                m_forward = false;
            }
            else if (m_factor < 0f)
            {
                m_factor = -m_factor;
                m_factor -= MathF.Floor(m_factor);
                m_forward = true;
            }
        }
        if (style == Style.Once && (duration <= 0f || m_factor > 1f || m_factor < 0f))
        {
            m_factor = Mathf.Clamp01(m_factor);
            Sample(m_factor, true);
            enabled = false;
            Finish();
        }
        else
        {
            Sample(m_factor, false);
        }
    }

    private void Finish()
    {
        if (current == this)
        {
            return;
        }
        UITweener before = current;
        current = this;
        EventDelegate.Execute(onFinished);
        current = before;
    }

    private void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseInOut)
        {
            val = val - MathF.Sin(val * MathF.PI * 2f) / (MathF.PI * 2f);
        }
        if (animationCurve != null)
        {
            val = animationCurve(val);
        }
        OnUpdate(val, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward = true)
    {
        m_forward = forward;
        // NGUI restarts the delay when Play re-enables a stopped tweener; here m_started stays
        // set, so replays skip the delay.
        enabled = true;
        Update();
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    // 取得（或加上）对象上的补间并从头正向播放
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = NGUITools.FindComponent<T>(go);
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.m_started = false;
        comp.m_factor = 0f;
        comp.m_forward = true;
        comp.duration = duration;
        comp.style = Style.Once;
        // NGUI's Begin also clears onFinished and resets the curve; here earlier callbacks and
        // curve stay and run again.
        comp.enabled = true;
        return comp;
    }
}
