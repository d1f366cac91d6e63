// 蓄力（日光束、火箭头锤等）：蓄力回合后释放锁定的技能（技能锁定见KKCharacterEntity.SelectSkillById）
public class KKEnergyChargeBuffer : KKCharacterBuffer
{
    public override bool DoBufferActionSkilling(int skillid)
    {
        // Ends only when the info's skill is used after m_turnCount exceeds 1; it never blocks a
        // skill.
        if (skillid == GetInfo().m_skillId && m_turnCount > 1)
        {
            Finished();
        }
        return true;
    }
}
