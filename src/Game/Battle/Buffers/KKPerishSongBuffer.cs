// 灭亡之歌：持续回合结束时濒死
public class KKPerishSongBuffer : KKCharacterBuffer
{
    public override void DoBufferActionRoundEnd(int currentround)
    {
        // Fires only once m_turnCount reaches m_durationTurn; 1f is the whole fraction.
        if (m_turnCount >= m_durationTurn && !m_owner.IsDead())
        {
            m_owner.BeHitByThorns(1f);
        }
    }
}
