/*
 * Protobuf pair naming a server section; section matches ServerItem.section.
 */
using ProtoBuf;

namespace protocol
{
    // 服务器分区（选服界面左侧的区页签）
    [ProtoContract]
    public class ServerSection
    {
        [ProtoMember(1)]
        public string name;
        [ProtoMember(2)]
        public int section;
    }
}
