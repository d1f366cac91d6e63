// 需特殊处理的技能id
public enum KKSpecialSkillType
{
    CycloneNunu = 400100015,    // 吼叫：强制换精灵
    Cyclone5101 = 400100045,    // 吹飞：强制换精灵
    PursuitAttack = 400100058,  // 追打：对方换精灵时先出手
    Cannel920001 = 920001,      // 不触发换精灵
}
