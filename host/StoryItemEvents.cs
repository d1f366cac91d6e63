using UnityEngine;

/// <summary>
/// 剧情对白条文字上的打字效果, 代替预制体里设好的事件: onFinished 交给 KKStoryItem.ShowArrow (一句打完显示翻页箭头)
/// </summary>
public class StoryItemEvents : MonoBehaviour
{
    void Awake()
    {
        EventDelegate.Add(GetComponent<TypewriterEffect>().onFinished, GetComponentInParent<KKStoryItem>().ShowArrow);
    }
}
