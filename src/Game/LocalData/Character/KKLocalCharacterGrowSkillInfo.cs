/*
 * Links a grow skill id to a skill id and the level that skill requires.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 成长技能
    [ProtoContract]
    public class KKLocalCharacterGrowSkillInfo
    {
        [ProtoMember(1)]
        public int m_growSkillId;
        [ProtoMember(2)]
        public int m_skillId;
        [ProtoMember(3)]
        public int m_demandLevel;
    }
}
