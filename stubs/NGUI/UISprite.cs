// Stand-in for NGUI's UISprite: a sprite widget's state (atlas, sprite name, grey look).
public class UISprite : UIBasicSprite
{
    public string spriteName = "";

    internal bool m_isGray;
    private UIAtlas m_atlas;
    private UIAtlas m_originAtlas;

    // 图集是别处的资源，不是本对象的子节点（属性：占位对象不为它补子节点）
    public UIAtlas atlas
    {
        get { return m_atlas; }
        set { m_atlas = value; }
    }

    // 置灰（记下原图集）
    public void SetGray()
    {
        if (!m_isGray)
        {
            m_isGray = true;
            m_originAtlas = atlas;
        }
    }

    // 取消置灰，换回原图集
    public void ResetOriginAtlas()
    {
        if (m_isGray)
        {
            m_isGray = false;
            atlas = m_originAtlas;
        }
    }

    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(spriteName) : null;
    }

    // 尺寸取图集里精灵的大小
    public override void MakePixelPerfect()
    {
        // Unlike NGUI, ignores padding and sprite type and always takes the bare sprite size.
        UISpriteData data = GetAtlasSprite();
        if (data != null)
        {
            SetDimensions(data.width, data.height);
        }
        base.MakePixelPerfect();
    }
}
