/*
 * Protobuf contract for one skill upgrade value row: an id, an int extra value and a list of
 * BuffValue wrappers that each hold one float.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 技能升级数值
    [ProtoContract]
    public class KKLocalSkillUpgradeValue
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public int m_extraValue;
        [ProtoMember(3)]
        public List<BuffValue> m_buffValueList = new List<BuffValue>();

        [ProtoContract]
        public class BuffValue
        {
            [ProtoMember(1)]
            public float m_value;
        }
    }
}
