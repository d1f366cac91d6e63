// 畏缩：本回合无法行动
public class KKFlinchBuffer : KKCharacterBuffer
{
    public override bool DoBufferActionBeforeSkill(int skillid, ref string tips)
    {
        KKSkillInfo skill = m_owner.GetCurrUseSkillInfo();
        tips = string.Format(Localization.Get("BATTLE_TIP_009"), m_owner.m_characterName, skill != null ? skill.m_name : string.Empty);
        // Finishes on its first check, so the flinch blocks exactly one skill attempt.
        Finished();
        return false;
    }
}
