// 战斗行动类型（实时PVP中与服务器PVPActionCS.type一致）
public enum KKBattleActionType
{
    DO_NOTHING = 0,     // 未决定
    USE_SKILL = 1,      // 使用技能
    CHANGE_PM = 2,      // 更换精灵
    USE_ITEM = 3,       // 使用道具
    TURN_END = 4,       // 回合结束
    E_NORMAL_ATTACK = 5,// 普通攻击
}
