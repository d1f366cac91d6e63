/*
 * Protobuf contract for one bond skill: ids, a name, float thresholds and fury gains, and two
 * lists of CharacterInfo wrappers around an int id.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 羁绊技能
    [ProtoContract]
    public class KKLocalCombineSkillInfo
    {
        [ProtoMember(1)]
        public int m_groupId;
        [ProtoMember(2)]
        public int m_skillId;
        [ProtoMember(3)]
        public string m_name;
        [ProtoMember(4)]
        public float m_combineValueNeed;
        [ProtoMember(5)]
        public float m_normalAtkAddFury;
        [ProtoMember(6)]
        public float m_superSkillAddFury;
        [ProtoMember(7)]
        public float m_killAddFury;
        /// <summary>
        /// Ids are wrapped in CharacterInfo messages rather than a List&lt;int&gt;, so on the wire
        /// each id sits in its own length-delimited sub-message.
        /// </summary>
        [ProtoMember(8)]
        public List<CharacterInfo> m_firstCharacterInfoList = new List<CharacterInfo>();
        [ProtoMember(9)]
        public List<CharacterInfo> m_secondCharacterInfoList = new List<CharacterInfo>();

        [ProtoContract]
        public class CharacterInfo
        {
            [ProtoMember(1)]
            public int m_id;
        }
    }
}
