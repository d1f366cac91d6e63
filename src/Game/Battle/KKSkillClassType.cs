// 技能分类（同 KKSkillInfo.ClassType）
public enum KKSkillClassType
{
    SKILL_CLASS_TYPE_SUPPORT = 3, // 辅助
}
