/*
 * ProtoBuf contract with a 64-bit accountId and platform and version strings.
 */
using ProtoBuf;

namespace protocol
{
    // 向账号服务器取服务器列表
    [ProtoContract]
    public class ServerListWCS
    {
        [ProtoMember(1)]
        public long accountId;
        [ProtoMember(2)]
        public string platform;
        [ProtoMember(3)]
        public string version;
    }
}
