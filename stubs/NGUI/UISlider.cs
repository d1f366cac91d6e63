// Stand-in for NGUI's UISlider: a progress bar the player can drag (sliderValue is the old name of value).
using UnityEngine;

public class UISlider : UIProgressBar
{
    public float sliderValue
    {
        get { return value; }
        set { this.value = value; }
    }

    // 拖动: 值随拖过的距离按条的长度 (前景的宽度, 没有前景时为 NGUI 控件的默认宽度 100) 变化, 同 NGUI 把拇指拖到手指下
    void OnDrag(Vector2 delta)
    {
        if (enabled)
        {
            value += delta.x / (foregroundWidget != null ? foregroundWidget.width : 100f);
        }
    }
}
