// 着迷：施加者在场时，出招有一半几率无法行动
public class KKInfatuatedBuffer : KKCharacterBuffer
{
    private const float CST_CANT_MOVE_RATE = 0.5f;

    public override bool DoBufferActionBeforeSkill(int skillid, ref string tips)
    {
        // Ends and lets the skill through when the creator is null, dead or inactive in the
        // hierarchy.
        if (m_creator == null || m_creator.IsDead() || !m_creator.gameObject.activeInHierarchy)
        {
            Finished();
            return true;
        }
        // While the creator stays, each attempt has a 50% chance to be blocked with a tip; the
        // buffer itself stays.
        if (KKGameUtils.ProbabilityHappend(CST_CANT_MOVE_RATE))
        {
            KKSkillInfo skill = m_owner.GetCurrUseSkillInfo();
            tips = string.Format(Localization.Get("BATTLE_TIP_009"), m_owner.m_characterName, skill != null ? skill.m_name : string.Empty);
            return false;
        }
        return true;
    }
}
