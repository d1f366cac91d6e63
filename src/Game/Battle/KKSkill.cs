public static class KKSkill
{
    // 场地类特殊技能（同 KKCharacterBuffer.BuffType）
    public enum SpecialSkillType
    {
        Spikes6013 = 6013,  // 撒菱
    }
}
