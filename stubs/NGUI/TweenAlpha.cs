// Stand-in for NGUI's TweenAlpha: animates the alpha of the panel or widget on the same object.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private float m_alpha = 1f;

    public float value
    {
        get
        {
            UIPanel panel = NGUITools.FindComponent<UIPanel>(gameObject);
            UIWidget widget = NGUITools.FindComponent<UIWidget>(gameObject);
            return panel != null ? panel.alpha : widget != null ? widget.alpha : m_alpha;
        }
        set
        {
            m_alpha = value;
            UIPanel panel = NGUITools.FindComponent<UIPanel>(gameObject);
            UIWidget widget = NGUITools.FindComponent<UIWidget>(gameObject);
            if (panel != null)
            {
                panel.alpha = value;
            }
            else if (widget != null)
            {
                widget.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}
