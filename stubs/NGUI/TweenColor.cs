// Stand-in for NGUI's TweenColor: animates the colour of the widget on the same object.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget widget = NGUITools.FindComponent<UIWidget>(gameObject);
        if (widget != null)
        {
            widget.color = Color.Lerp(from, to, factor);
        }
    }
}
