// Stand-in for NGUI's SpringPanel: moves a clipped panel to a target position over frames, keeping the clip area in place.
using System;
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    void Awake()
    {
        target = transform.localPosition;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        // Steps with scaled Time.deltaTime, so it stalls at a zero time scale; NGUI's SpringPanel
        // uses unscaled real time and keeps moving while paused.
        Vector3 after = before + (target - before) * (1f - MathF.Exp(-strength * Time.deltaTime));
        bool arrived = Vector3.Distance(after, target) < 0.1f;
        if (arrived)
        {
            after = target;
        }
        transform.localPosition = after;
        UIPanel panel = NGUITools.FindComponent<UIPanel>(gameObject);
        if (panel != null)
        {
            panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));
        }
        if (arrived)
        {
            enabled = false;
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    internal static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = NGUITools.FindComponent<SpringPanel>(go);
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}
