// Stand-in for NGUI's UIButton: a button's enabled state, colour and sprite (a disabled button takes no clicks).
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public Color defaultColor = Color.white;
    // 可用状态变化时不改颜色
    public bool dontAutoChangeColor;

    private bool m_isEnabled = true;
    private UISprite m_sprite;
    private string m_normalSprite;

    // 按钮的精灵
    public UISprite mSprite
    {
        get
        {
            if (m_sprite == null)
            {
                m_sprite = GetComponent<UISprite>();
            }
            return m_sprite;
        }
    }

    public string normalSprite
    {
        get { return m_normalSprite ?? (mSprite != null ? mSprite.spriteName : null); }
        set
        {
            m_normalSprite = value;
            if (mSprite != null)
            {
                mSprite.spriteName = value;
            }
        }
    }

    // 可用时才能点击；同时开关对象上的碰撞体
    public bool isEnabled
    {
        // NGUI reads this back from the collider and sets the disabled colour; the stub keeps its
        // own flag and changes no colour.
        get { return enabled && m_isEnabled; }
        set
        {
            m_isEnabled = value;
            Collider col = NGUITools.FindComponent<Collider>(gameObject);
            if (col != null)
            {
                col.enabled = value;
            }
        }
    }

    public static void SetUIButtonUsable(GameObject go, bool usable)
    {
        UIButton button = go.GetComponent<UIButton>();
        if (button != null)
        {
            button.isEnabled = usable;
        }
    }
}
