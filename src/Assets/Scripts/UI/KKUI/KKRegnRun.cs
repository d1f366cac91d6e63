/// <summary>
/// Reward-icon slot used by the sign-in window; clicks do nothing, and its background sprite can be
/// resized to a given width and height.
/// </summary>
public class KKRegnRun : KKUIItemBaseSlot
{
    /// <summary>
    /// 设置图片背景的大小
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void SetItemIconSize(int x, int y)
    {
        UISprite bgesprite = transform.Find("BgSprite").GetComponent<UISprite>();
        bgesprite.width = x;
        bgesprite.height = y;
    }

    public override void ClickHandler()
    {
    }
}
