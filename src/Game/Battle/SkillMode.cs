// 技能机制（m_modeList 的取值，同 KKSkillInfo.MoveMode 编号）
public enum SkillMode
{
    Mode_NetAttack = 3,         // 一击必杀：按等级差命中
    E_MODE_SHUT_DOWN_HP = 8,    // 吸收回复类，回复封锁时不能使用
    E_MODE_NO_MISS = 17,        // 必中
    E_MODE_NO_BUFF_ADD = 18,    // 不给自己加buff
}
