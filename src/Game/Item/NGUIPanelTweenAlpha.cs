/*
 * Fades a UIPanel's alpha from its value at Start to m_toAlpha over m_time seconds, then removes
 * itself and calls the callback. AlphaTo is the entry point: it removes any fade already on the
 * object, adds a new one and sets its fields before Start runs.
 */
using UnityEngine;

// 把 UIPanel 的透明度在 m_time 秒内渐变到 m_toAlpha，结束后回调并移除自身
public class NGUIPanelTweenAlpha : MonoBehaviour
{
    public UIPanel m_uiPanelCS;
    public float m_toAlpha = 0f;
    public float m_time = 1f;
    public Callback m_finishedCallback;

    private float m_fromAlpha;
    private float m_elapsed;

    void Start()
    {
        if (m_uiPanelCS == null)
        {
            m_uiPanelCS = GetComponent<UIPanel>();
        }
        // Taking the start alpha in Start, not in AlphaTo, makes the fade begin from whatever
        // alpha the panel has on its first frame.
        m_fromAlpha = m_uiPanelCS.alpha;
    }

    void Update()
    {
        m_elapsed += Time.deltaTime;
        // A zero or negative duration jumps to the end on the first Update; for example m_time 2
        // with 0.5 seconds elapsed gives t = 0.25.
        float t = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
        m_uiPanelCS.alpha = Mathf.Lerp(m_fromAlpha, m_toAlpha, t);
        if (t >= 1f)
        {
            // Destroy takes effect only at the end of the frame, so the component is still
            // attached while the callback below runs.
            Destroy(this);
            if (m_finishedCallback != null)
            {
                m_finishedCallback();
            }
        }
    }

    public static NGUIPanelTweenAlpha AlphaTo(GameObject go, float toAlpha, float time, Callback finishedCallback = null)
    {
        DestroyTweenAlpha(go);
        NGUIPanelTweenAlpha tween = go.AddComponent<NGUIPanelTweenAlpha>();
        tween.m_uiPanelCS = go.GetComponent<UIPanel>();
        tween.m_toAlpha = toAlpha;
        tween.m_time = time;
        tween.m_finishedCallback = finishedCallback;
        return tween;
    }

    public static void DestroyTweenAlpha(GameObject go)
    {
        NGUIPanelTweenAlpha tween = go.GetComponent<NGUIPanelTweenAlpha>();
        if (tween != null)
        {
            Destroy(tween);
        }
    }
}
