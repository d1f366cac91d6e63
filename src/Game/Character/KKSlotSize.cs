// 各类格子的尺寸
public static class KKSlotSize
{
    /// <summary>
    /// Not const or readonly, so it can be reassigned at runtime.
    /// </summary>
    public static int m_backpackEquipSmallItemWidth = 60;   // 背包装备小图标宽度
}
