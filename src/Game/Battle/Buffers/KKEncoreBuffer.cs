// 再来一次：持续回合内只能使用最后使用的技能（技能锁定见KKCharacterEntity.SelectSkillByBuff）
public class KKEncoreBuffer : KKCharacterBuffer
{
    public int SkillId { get; private set; }

    public override void DoBufferStartAction()
    {
        if (m_owner.UsedSkillList.Count == 0)
        {
            // With no skill used yet there is nothing to repeat, so the buffer ends immediately.
            Finished();
            return;
        }
        SkillId = m_owner.UsedSkillList[m_owner.UsedSkillList.Count - 1].UseSkillId;
        // Also written into the buffer info, so readers of m_skillId see the locked skill.
        GetInfo().m_skillId = SkillId;
    }
}
