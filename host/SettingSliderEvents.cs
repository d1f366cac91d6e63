using UnityEngine;

/// <summary>
/// 设置窗口的滑动条, 代替预制体里设好的事件: onChange 交给 KKSystemSettingWindow 的
/// MusicSide (音乐音量), SoundSide (音效音量), PlayerAmountSlider (同屏人数)
/// </summary>
public class SettingSliderEvents : MonoBehaviour
{
    void Awake()
    {
        KKSystemSettingWindow window = GetComponentInParent<KKSystemSettingWindow>();
        EventDelegate.Callback change = name == "m_musicRegulation" ? window.MusicSide : name == "m_soundRegulation" ? window.SoundSide : window.PlayerAmountSlider;
        EventDelegate.Add(GetComponent<UISlider>().onChange, change);
    }
}
