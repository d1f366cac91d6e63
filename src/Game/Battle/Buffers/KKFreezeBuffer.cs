// 冰冻：无法行动，每次出招时有1/5几率解冻
public class KKFreezeBuffer : KKCharacterBuffer
{
    private const float CST_THAW_RATE = 0.2f;

    public override bool DoBufferActionBeforeSkill(int skillid, ref string tips)
    {
        // A 20% roll each attempt: on a thaw the buffer ends and this skill goes ahead; otherwise
        // it is blocked with a tip.
        if (KKGameUtils.ProbabilityHappend(CST_THAW_RATE))
        {
            Finished();
            return true;
        }
        tips = string.Format(Localization.Get("BATTLE_DLG_10011"), m_owner.m_characterName);
        return false;
    }
}
