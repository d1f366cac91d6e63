// Stand-in for NGUI's UILabel: a text widget's state (text, font size, effect, overflow).
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Outline,
    }

    public enum Overflow
    {
        ShrinkContent,
        ResizeFreely,
    }

    public int fontSize = 16;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Overflow overflowMethod = Overflow.ShrinkContent;

    private string m_text = "";

    public string text
    {
        get { return m_text; }
        set { m_text = value ?? ""; }
    }
}
