// 混乱：出招时有1/3几率攻击自己（由实体的混乱标记选择攻击目标与技能）
public class KKConfusedBuffer : KKCharacterBuffer
{
    private const float CST_HIT_SELF_RATE = 1f / 3f;

    public override bool DoBufferActionBeforeSkill(int skillid, ref string tips)
    {
        // Rolled anew before every skill, so Chaos holds only for that one move.
        m_owner.Chaos = KKGameUtils.ProbabilityHappend(CST_HIT_SELF_RATE);
        return true;
    }

    public override void DoBufferDestroyAction()
    {
        // Clears the flag when the buffer ends.
        m_owner.Chaos = false;
    }
}
