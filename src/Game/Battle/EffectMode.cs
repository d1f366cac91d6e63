// 子弹命中后的附加效果（m_modeList 的取值，同 KKSkillInfo.MoveMode 编号）
public enum EffectMode
{
    E_EM_THORNS = 14,   // 反伤
    E_EM_BUFF = 19,     // 造成伤害后给自己加buff
}
