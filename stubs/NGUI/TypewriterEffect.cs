// Stand-in for NGUI's TypewriterEffect: reveals its label's text a few characters per second, then fires onFinished.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private UILabel m_label;
    private string m_fullText = "";
    private float m_shown;
    private bool m_reset = true;
    private bool m_active;

    void OnEnable()
    {
        m_reset = true;
        m_active = true;
    }

    // 重新开始：下一帧取标签当前的文字从头显示
    public void ResetToBeginning()
    {
        m_reset = true;
        m_active = true;
    }

    // 清掉上一段文字的进度
    public void Clear()
    {
        m_fullText = "";
        m_shown = 0f;
        m_reset = true;
    }

    // 立即显示全部文字
    public void Finish()
    {
        if (m_active)
        {
            if (m_reset)
            {
                Capture();
            }
            Done();
        }
    }

    void Update()
    {
        if (!m_active)
        {
            return;
        }
        if (m_reset)
        {
            Capture();
        }
        m_shown += Mathf.Max(1, charsPerSecond) * Time.deltaTime;
        if (m_shown >= m_fullText.Length)
        {
            Done();
        }
        else
        {
            // Cuts the text by raw characters, so colour or symbol markup can show half-typed;
            // NGUI's TypewriterEffect skips over such markup when the label supports encoding.
            m_label.text = m_fullText.Substring(0, (int)m_shown);
        }
    }

    private void Capture()
    {
        m_reset = false;
        m_label = GetComponent<UILabel>();
        m_fullText = m_label.text;
        m_shown = 0f;
        m_label.text = "";
    }

    private void Done()
    {
        m_active = false;
        m_label.text = m_fullText;
        EventDelegate.Execute(onFinished);
    }
}
