// Stand-in for NGUI's UIEventListener: per-object click/press/drag callbacks, fired by the messages the host sends.
using UnityEngine;

/// <summary>
/// Unlike NGUI's UIEventListener, which also relays hover, select, drop, scroll and key messages,
/// this stub handles only click, double-click, press and drag.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    // 点击音效（在 onClick 之前调用）
    public VoidDelegate onClickPlaySound;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    void OnClick()
    {
        if (onClickPlaySound != null)
        {
            onClickPlaySound(gameObject);
        }
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    void OnDoubleClick()
    {
        if (onDoubleClick != null)
        {
            onDoubleClick(gameObject);
        }
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null)
        {
            onDrag(gameObject, delta);
        }
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = NGUITools.FindComponent<UIEventListener>(go);
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}
