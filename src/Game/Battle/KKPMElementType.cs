// 精灵属性（与表中 m_elementType 的取值一致）
public enum KKPMElementType
{
    E_NONE = 0,
    E_NORMAL = 1,   // 一般
    E_FIGHTING,     // 格斗
    E_FLYING,       // 飞行
    E_POISON,       // 毒
    E_GROUND,       // 地面
    E_ROCK,         // 岩石
    E_BUG,          // 虫
    E_GHOST,        // 幽灵
    E_STEEL,        // 钢
    E_FIRE,         // 火
    E_WATER,        // 水
    E_GRASS,        // 草
    E_ELECTRIC,     // 电
    E_PSYCHIC,      // 超能力
    E_ICE,          // 冰
    E_DRAGON,       // 龙
    E_DARK,         // 恶
    E_FAIRY,        // 妖精
}
