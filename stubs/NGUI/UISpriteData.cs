// Stand-in for NGUI's UISpriteData: one sprite's rectangle in its atlas.
public class UISpriteData
{
    public string name = "";
    public int x;
    public int y;
    public int width;
    public int height;
}
