/*
 * Protobuf contract for a buff group: an id plus BuffItem entries, each embedding a whole
 * KKLocalBuffInfo with its trigger rate and type.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 技能附带的buff组
    [ProtoContract]
    public class KKLocalBuffContext
    {
        [ProtoMember(1)]
        public int m_contextId;
        [ProtoMember(2)]
        public List<BuffItem> m_buffList = new List<BuffItem>();

        [ProtoContract]
        public class BuffItem
        {
            /// <summary>
            /// Null when an entry omits tag 1.
            /// </summary>
            [ProtoMember(1)]
            public KKLocalBuffInfo m_info;
            [ProtoMember(2)]
            public float m_trigRate;
            [ProtoMember(3)]
            public int m_trigType;
        }
    }
}
