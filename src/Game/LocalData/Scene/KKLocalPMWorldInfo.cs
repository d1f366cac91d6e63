/*
 * Protobuf contract for one world row: an int id and a name string.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 世界
    [ProtoContract]
    public class KKLocalPMWorldInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public string m_worldName;
    }
}
