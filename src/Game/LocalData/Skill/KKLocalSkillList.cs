/*
 * Root contract for the skill table; one deserialized stream fills its skill, buff and upgrade
 * lists plus a single fury settings object.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 技能表(skill.pb)
    [ProtoContract]
    public class KKLocalSkillList
    {
        [ProtoMember(1)]
        public List<KKLocalActiveSkillInfo> m_activeSkillList = new List<KKLocalActiveSkillInfo>();
        [ProtoMember(2)]
        public List<KKLocalPassiveSkillInfo> m_passiveSkillList = new List<KKLocalPassiveSkillInfo>();
        [ProtoMember(3)]
        public List<KKLocalCombineSkillInfo> m_combineSkillList = new List<KKLocalCombineSkillInfo>();
        [ProtoMember(4)]
        public List<KKLocalCombineSkillUpgradeInfo> m_combineSkillUpgradeList = new List<KKLocalCombineSkillUpgradeInfo>();
        /// <summary>
        /// Unlike the list members, this one has no initializer, so it is null when the file has no
        /// tag 5.
        /// </summary>
        [ProtoMember(5)]
        public KKLocalFuryGenInfo m_superKillFuryGenInfo;
        [ProtoMember(6)]
        public List<KKLocalBuffInfo> m_buffInfoList = new List<KKLocalBuffInfo>();
        /// <summary>
        /// Buff contexts appear here as standalone rows and again inside each active skill's
        /// m_buffContext; after reading, the two are distinct objects.
        /// </summary>
        [ProtoMember(7)]
        public List<KKLocalBuffContext> m_buffListIdContextList = new List<KKLocalBuffContext>();
        [ProtoMember(8)]
        public List<KKLocalSkillUpgradeCondInfo> m_skillUpgradeCondList = new List<KKLocalSkillUpgradeCondInfo>();
        [ProtoMember(9)]
        public List<KKLocalSkillUpgradeValue> m_skillUpgradeValueList = new List<KKLocalSkillUpgradeValue>();
    }
}
