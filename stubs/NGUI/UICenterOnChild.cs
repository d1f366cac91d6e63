// Stand-in for NGUI's UICenterOnChild: scrolls its panel so that a chosen child sits in the middle of the clip area.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;
    public SpringPanel.OnFinished onFinished;

    private GameObject m_centeredObject;

    public GameObject centeredObject
    {
        get { return m_centeredObject; }
    }

    /// <summary>
    /// Recenters only at Start; NGUI's UICenterOnChild also recenters when enabled and whenever a
    /// drag of its scroll view ends.
    /// </summary>
    void Start()
    {
        Recenter();
    }

    // 居中离裁剪区中心最近的子节点
    private void Recenter()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel == null)
        {
            return;
        }
        Vector3 center = ClipCenter(panel);
        Transform closest = null;
        float best = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeInHierarchy)
            {
                continue;
            }
            float dist = Vector3.Distance(panel.transform.InverseTransformPoint(t.position), center);
            if (dist < best)
            {
                best = dist;
                closest = t;
            }
        }
        if (closest != null)
        {
            CenterOn(closest);
        }
    }

    public void CenterOn(Transform target)
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel == null || target == null)
        {
            return;
        }
        Transform panelTrans = panel.transform;
        Vector3 offset = panelTrans.InverseTransformPoint(target.position) - ClipCenter(panel);
        offset.z = 0f;
        m_centeredObject = target.gameObject;
        // Strength is fixed at 8; NGUI takes it from springStrength.
        SpringPanel.Begin(panel.gameObject, panelTrans.localPosition - offset, 8f).onFinished = onFinished;
        if (onCenter != null)
        {
            onCenter(m_centeredObject);
        }
    }

    private static Vector3 ClipCenter(UIPanel panel)
    {
        return new Vector3(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y, 0f);
    }
}
