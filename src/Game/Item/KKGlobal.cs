// 全局类型定义
public static class KKGlobal
{
    // 道具类型（与道具表 m_type 一致）
    public enum ItemType
    {
        E_QUESTBOX_ITEM = 1200,     // 动态宝箱
    }

    // 区域类型（与区域表 m_areaType 一致）
    public enum PlaceType
    {
        CHAMPION_PlACE = 5,         // 冠军赛场
    }
}
