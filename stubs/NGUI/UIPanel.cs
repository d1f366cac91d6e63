// Stand-in for NGUI's UIPanel: a panel's alpha, depth and clipping rectangle (region + offset).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth;
    // 裁剪区域：x、y 中心，z、w 宽高（z 为 0 时不裁剪）
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;

    private float m_alpha = 1f;

    public float alpha
    {
        get { return m_alpha; }
        set { m_alpha = Mathf.Clamp01(value); }
    }

    // 旧接口：带偏移的裁剪区域
    public Vector4 clipRange
    {
        get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
        set { baseClipRegion = new Vector4(value.x - clipOffset.x, value.y - clipOffset.y, value.z, value.w); }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    // 可见区域大小：裁剪时为裁剪区域，否则为屏幕
    public Vector2 GetViewSize()
    {
        if (baseClipRegion.z > 0f)
        {
            return new Vector2(baseClipRegion.z, baseClipRegion.w);
        }
        return new Vector2(Screen.width, Screen.height);
    }
}
