// Stand-in for NGUI's TweenScale: animates the local scale.
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }

    // 从 from 缩放到 to，用时 duration
    public static TweenScale Begin(GameObject go, float duration, Vector3 from, Vector3 to, Method method)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = from;
        comp.to = to;
        comp.method = method;
        return comp;
    }
}
