// 诅咒：每回合结束损失1/4最大生命
public class KKCurseBuffer : KKCharacterBuffer
{
    private const float CST_DAMAGE_PERCENT = 0.25f;

    public override void DoBufferActionRoundEnd(int currentround)
    {
        // Dead owners take no round-end damage; the 0.25 passed is a quarter.
        if (!m_owner.IsDead())
        {
            m_owner.BeHitByThorns(CST_DAMAGE_PERCENT);
        }
    }
}
