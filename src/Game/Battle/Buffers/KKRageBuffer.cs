// 愤怒：使用愤怒以外的技能后解除
public class KKRageBuffer : KKCharacterBuffer
{
    public override bool DoBufferActionBeforeSkill(int skillid, ref string tips)
    {
        // Any other skill ends the rage, but that skill still goes ahead.
        if (skillid != (int)KKSkillInfo.SkillId.Rage)
        {
            Finished();
        }
        return true;
    }
}
