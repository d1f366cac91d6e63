/*
 * Protobuf contract for a wild pet appearance: two ids plus appearance times kept as strings.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 野外出现的精灵
    [ProtoContract]
    public class KKLocalAppearPet
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public int m_areaId;
        [ProtoMember(3)]
        public List<string> m_appearTime = new List<string>();
    }
}
