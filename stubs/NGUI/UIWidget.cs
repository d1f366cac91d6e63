// Stand-in for NGUI's UIWidget: a drawable rectangle's state (colour, alpha, depth, size, pivot, texture).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        Center,
        Right,
    }

    public Pivot pivot = Pivot.Center;
    public int depth;

    private Color m_color = Color.white;
    private int m_width = 100;
    private int m_height = 100;
    private Texture m_mainTexture;

    public Color color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    public float alpha
    {
        get { return m_color.a; }
        set { m_color.a = Mathf.Clamp01(value); }
    }

    public int width
    {
        get { return m_width; }
        set { m_width = Mathf.Max(2, value); }
    }

    public int height
    {
        get { return m_height; }
        set { m_height = Mathf.Max(2, value); }
    }

    public Vector2 localSize
    {
        get { return new Vector2(m_width, m_height); }
    }

    public Texture mainTexture
    {
        get { return m_mainTexture; }
        set { m_mainTexture = value; }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    // 替身不生成网格，改动即时生效，没有要重建的几何数据
    public void MarkAsChanged()
    {
    }

    // 位置对齐到整像素
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        // NGUI also rounds z and resets the local scale to plus or minus one; the stub only rounds
        // x and y.
        transform.localPosition = pos;
    }
}
