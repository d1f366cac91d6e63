/*
 * Links a study skill id to a skill id and the level that skill requires.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 学习技能
    [ProtoContract]
    public class KKLocalCharacterStudySkillInfo
    {
        [ProtoMember(1)]
        public int m_studySkillId;
        [ProtoMember(2)]
        public int m_skillId;
        [ProtoMember(3)]
        public int m_demandLevel;
    }
}
