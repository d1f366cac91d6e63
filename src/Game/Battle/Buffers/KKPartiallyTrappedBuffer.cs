// 受困（紧束、火焰旋涡等）：持续回合内每回合结束损失1/16最大生命
public class KKPartiallyTrappedBuffer : KKCharacterBuffer
{
    private const float CST_DAMAGE_PERCENT = 1f / 16f;

    public override void DoBufferActionRoundEnd(int currentround)
    {
        // Each round end costs 1/16 (0.0625) while the buffer lasts; dead owners are skipped.
        if (!m_owner.IsDead())
        {
            m_owner.BeHitByThorns(CST_DAMAGE_PERCENT);
        }
    }
}
