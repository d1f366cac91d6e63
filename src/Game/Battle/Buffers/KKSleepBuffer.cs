// 睡眠：持续回合内无法行动，只能使用梦话、打鼾
public class KKSleepBuffer : KKCharacterBuffer
{
    public override bool DoBufferActionBeforeSkill(int skillid, ref string tips)
    {
        // These two skill ids pass; all others are blocked with a tip, and this check never ends
        // the buffer.
        if (skillid == (int)KKSkillInfo.SkillId.E_SleepTalk || skillid == (int)KKSkillInfo.SkillId.E_Confusion)
        {
            return true;
        }
        tips = string.Format(Localization.Get("BATTLE_DLG_10008"), m_owner.m_characterName);
        return false;
    }
}
