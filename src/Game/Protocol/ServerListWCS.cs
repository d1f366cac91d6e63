using ProtoBuf;

namespace protocol
{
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
