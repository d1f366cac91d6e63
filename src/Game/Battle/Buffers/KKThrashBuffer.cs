// 连续技（大闹一番、花瓣舞、逆鳞、滚动）：持续回合内只能使用该技能，大闹类结束后自身混乱
public class KKThrashBuffer : KKCharacterBuffer
{
    private const int CST_MIN_CONFUSED_TURN = 1;
    private const int CST_MAX_CONFUSED_TURN = 4;

    public override void DoBufferDestroyAction()
    {
        // No confusion for Rollout, a dead owner, or when the buffer ends before reaching
        // m_durationTurn.
        if (GetInfo().m_skillId == (int)KKSkillInfo.SkillId.Rollout || m_owner.IsDead() || m_turnCount < m_durationTurn)
        {
            return;
        }
        // The confusion length comes from KKGameUtils.RandomRange with 1 and 4.
        m_owner.AddBufferDynamic((int)BuffType.Confused, KKGameUtils.RandomRange(CST_MIN_CONFUSED_TURN, CST_MAX_CONFUSED_TURN), m_owner);
    }
}
