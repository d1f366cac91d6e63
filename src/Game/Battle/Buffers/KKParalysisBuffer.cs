// 麻痹：出招时有1/4几率无法行动
public class KKParalysisBuffer : KKCharacterBuffer
{
    private const float CST_CANT_MOVE_RATE = 0.25f;

    public override bool DoBufferActionBeforeSkill(int skillid, ref string tips)
    {
        // A 25% roll on every attempt; the buffer does not end here, so each later skill rolls
        // again.
        if (KKGameUtils.ProbabilityHappend(CST_CANT_MOVE_RATE))
        {
            tips = string.Format(Localization.Get("BATTLE_DLG_10001"), m_owner.m_characterName);
            return false;
        }
        return true;
    }
}
