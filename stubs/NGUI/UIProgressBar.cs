// Stand-in for NGUI's UIProgressBar: a 0..1 value with onChange callbacks (and its foreground and thumb objects).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public Transform thumb;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private float m_value = 1f;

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
