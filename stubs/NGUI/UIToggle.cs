// Stand-in for NGUI's UIToggle: an on/off state with onChange callbacks; in a group, turning one on turns the others off.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    private static readonly List<UIToggle> m_staList = new List<UIToggle>();

    // 同组（非 0）的开关互斥
    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool m_isActive = true;
    private bool m_started;

    // Start 之前读写的是 startsActive；组内的开关不能直接关掉
    public bool value
    {
        get { return m_started ? m_isActive : startsActive; }
        set
        {
            if (!m_started)
            {
                startsActive = value;
            }
            else if (group == 0 || value)
            {
                // NGUI also lets a grouped toggle switch off when its optionCanBeNone is set; the
                // stub has no such option.
                Set(value);
            }
        }
    }

    public bool isChecked
    {
        get { return value; }
        set { this.value = value; }
    }

    void OnEnable()
    {
        m_staList.Add(this);
    }

    void OnDisable()
    {
        m_staList.Remove(this);
    }

    void Start()
    {
        if (m_started)
        {
            return;
        }
        m_isActive = !startsActive;
        m_started = true;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }

    public void Set(bool state)
    {
        if (!m_started)
        {
            m_isActive = state;
            startsActive = state;
            return;
        }
        if (m_isActive == state)
        {
            return;
        }
        if (group != 0 && state)
        {
            foreach (UIToggle other in m_staList.ToArray())
            {
                if (other != this && other.group == group)
                {
                    other.Set(false);
                }
            }
        }
        // Only the flag changes; NGUI also shows or hides its active sprite here.
        m_isActive = state;
        if (current == null)
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}
