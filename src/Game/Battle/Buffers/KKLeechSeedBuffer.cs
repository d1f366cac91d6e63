// 寄生种子：每回合结束被吸取1/8最大生命，回复给种下者
public class KKLeechSeedBuffer : KKCharacterBuffer
{
    private const float CST_DRAIN_PERCENT = 1f / 8f;

    public override void DoBufferActionRoundEnd(int currentround)
    {
        if (m_owner.IsDead())
        {
            return;
        }
        // Computed from GetDefaultHp before the hit and truncated: 100 max HP gives 12.5, stored
        // as 12.
        int drain = (int)(m_owner.GetDefaultHp() * CST_DRAIN_PERCENT);
        m_owner.BeHitByThorns(CST_DRAIN_PERCENT);
        // The owner loses HP even when the creator is gone or dead; only the healing is skipped.
        if (m_creator != null && !m_creator.IsDead())
        {
            m_creator.AddCurrHp(drain);
        }
    }
}
