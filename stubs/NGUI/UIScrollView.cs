// Stand-in for NGUI's UIScrollView: a scrolled panel that can go back to where its content started.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    private Vector3 m_startPos;
    private Vector2 m_startOffset;

    void Awake()
    {
        m_startPos = transform.localPosition;
        UIPanel panel = NGUITools.FindComponent<UIPanel>(gameObject);
        if (panel != null)
        {
            m_startOffset = panel.clipOffset;
        }
    }

    // 停止回弹，内容回到起始位置
    public void ResetPosition()
    {
        SpringPanel spring = NGUITools.FindComponent<SpringPanel>(gameObject);
        if (spring != null)
        {
            spring.enabled = false;
        }
        // This stub only restores the position and clip offset saved in Awake, unlike NGUI, which
        // resets through drag amounts on the content bounds.
        transform.localPosition = m_startPos;
        UIPanel panel = NGUITools.FindComponent<UIPanel>(gameObject);
        if (panel != null)
        {
            panel.clipOffset = m_startOffset;
        }
    }
}
