// Stand-in for NGUI's UIBasicSprite: what sprites and textures share (flip, fill amount).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Flip
    {
        Nothing,
        Horizontally,
        Vertically,
    }

    public Flip flip = Flip.Nothing;

    private float m_fillAmount = 1f;

    public float fillAmount
    {
        get { return m_fillAmount; }
        set { m_fillAmount = Mathf.Clamp01(value); }
    }
}
