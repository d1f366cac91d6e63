// 副本（战斗）类型
public enum KKInstanceType
{
    E_TYPE_NORMAL,          // 普通关卡
    E_TYPE_NPC,             // NPC对战
    E_TYPE_DRAGON_CORRIDOR, // 龙之回廊
    E_STAR_PALACE,          // 星宫
    E_PVP,                  // 竞技场
    E_REAL_PVP,             // 实时PVP
    E_PLUNDER,              // 掠夺
    E_PLUNDER_FIGHT_BACK,   // 掠夺反击
    E_CHAMPION,             // 冠军之路
    E_FIRST_BATTLE,         // 新手第一场战斗
    E_TYPEY_GUIDE,          // 引导战斗
    E_FIELD = E_TYPE_NORMAL,  // 野外遇敌 (GoBattle 记作普通关卡；结算与普通关卡相同)
    E_MAIN = E_TYPE_NORMAL,   // 主线关卡，同普通关卡
    E_NORMAL = E_TYPE_NORMAL, // 同普通关卡
}
