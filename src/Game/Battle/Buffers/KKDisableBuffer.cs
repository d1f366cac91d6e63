// 定身法：封住对方最后使用的技能
public class KKDisableBuffer : KKCharacterBuffer
{
    /// <summary>
    /// Stays 0 until the start action finds a used skill.
    /// </summary>
    public int LastSkillId { get; private set; }

    public override void DoBufferStartAction()
    {
        if (m_owner.UsedSkillList.Count == 0)
        {
            // With no skill used yet there is nothing to lock, so the buffer ends at once.
            Finished();
            return;
        }
        // The last list entry is the most recent skill.
        LastSkillId = m_owner.UsedSkillList[m_owner.UsedSkillList.Count - 1].UseSkillId;
    }

    public override bool DoBufferActionBeforeSkill(int skillid, ref string tips)
    {
        // Only the locked id is blocked; any other skill passes.
        if (skillid == LastSkillId)
        {
            KKSkillInfo skill = m_owner.GetCurrUseSkillInfo();
            // The skill name is empty when there is no current skill info.
            tips = string.Format(Localization.Get("BATTLE_TIP_009"), m_owner.m_characterName, skill != null ? skill.m_name : string.Empty);
            return false;
        }
        return true;
    }
}
