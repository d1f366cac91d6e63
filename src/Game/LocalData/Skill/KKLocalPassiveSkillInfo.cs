/*
 * Protobuf contract for one passive skill: an id, name, description and upgrade id, and a list of
 * Ability rows that pair a type code with a float value.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 被动技能
    [ProtoContract]
    public class KKLocalPassiveSkillInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public string m_name;
        [ProtoMember(3)]
        public string m_desc;
        [ProtoMember(4)]
        public int m_skillUpgradeId;
        [ProtoMember(5)]
        public List<Ability> m_abilityList = new List<Ability>();

        [ProtoContract]
        public class Ability
        {
            [ProtoMember(1)]
            public int m_type;
            [ProtoMember(2)]
            public float m_value;
        }
    }
}
