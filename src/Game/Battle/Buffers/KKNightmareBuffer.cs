// 恶梦：睡眠中每回合结束损失1/4最大生命，醒来即解除
public class KKNightmareBuffer : KKCharacterBuffer
{
    private const float CST_DAMAGE_PERCENT = 0.25f;

    public override void DoBufferActionRoundEnd(int currentround)
    {
        // Sleep is checked first, so once awake the buffer ends at round end with no damage that
        // round.
        if (m_owner.FindBuffer(BuffType.Sleep) == null)
        {
            Finished();
            return;
        }
        if (!m_owner.IsDead())
        {
            m_owner.BeHitByThorns(CST_DAMAGE_PERCENT);
        }
    }
}
