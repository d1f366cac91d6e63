// 道具类型（与道具表 m_type 一致）
public enum ItemType
{
    EQUIPMENT_FORGING = 12,     // 契约：由碎片锻造合成
}
