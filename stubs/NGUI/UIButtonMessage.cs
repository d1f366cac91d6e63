// Stand-in for NGUI's UIButtonMessage: a button that, when clicked, sends a method name to a target object (a call wired in the prefab, not in code).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    // 点击时把方法名连同按钮自己发给目标 (没有目标时发给自己)
    void OnClick()
    {
        if (enabled && !string.IsNullOrEmpty(functionName))
        {
            (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
