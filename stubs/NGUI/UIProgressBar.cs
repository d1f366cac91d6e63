// Stand-in for NGUI's UIProgressBar: a 0..1 value with onChange callbacks (and its foreground and thumb objects).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    // 前景通常是一张精灵图
    [SerializeField]
    protected UISprite mFG;
    public Transform thumb;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private float m_value = 1f;

    public UIWidget foregroundWidget
    {
        get { return mFG; }
    }

    public float value
    {
        get { return m_value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (m_value == v)
            {
                return;
            }
            // Only the value is stored; NGUI also resizes the foreground and moves the thumb.
            m_value = v;
            if (current == null)
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }
}
