// 中毒：每回合结束损失1/8最大生命；剧毒时从1/16起每回合递增1/16
public class KKPoisonBuffer : KKCharacterBuffer
{
    private const float CST_POISON_PERCENT = 1f / 8f;
    private const float CST_TOXIC_STEP = 1f / 16f;

    /// <summary>
    /// Set only when the buffer came from the Toxic skill.
    /// </summary>
    public bool m_isToxic = false;
    /// <summary>
    /// Grows by 1/16 each round end while toxic.
    /// </summary>
    public float m_toxicRatio = 0f;

    public override void DoBufferStartAction()
    {
        // Decided once at start from the info's skill id, which also resets the ratio.
        if (GetInfo().m_skillId == (int)KKSkillInfo.SkillId.Toxic)
        {
            m_isToxic = true;
            m_toxicRatio = 0f;
        }
    }

    public override void DoBufferActionRoundEnd(int currentround)
    {
        if (m_owner.IsDead())
        {
            return;
        }
        float percent = CST_POISON_PERCENT;
        if (m_isToxic)
        {
            // Incremented before the hit: round one deals 1/16, round two 2/16, round three 3/16,
            // while plain poison stays at 1/8.
            m_toxicRatio += CST_TOXIC_STEP;
            percent = m_toxicRatio;
        }
        m_owner.BeHitByThorns(percent);
    }
}
