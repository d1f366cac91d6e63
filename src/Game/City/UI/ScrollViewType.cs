// KKUISystem.AddScrollView 的滚动面板样式（1 纵向, 2 横向）
public static class ScrollViewType
{
    public const int Horizontal = 2;
}
