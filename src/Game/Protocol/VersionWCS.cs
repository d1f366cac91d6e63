using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class VersionWCS
    {
        [ProtoMember(1)]
        public string platform;
        [ProtoMember(2)]
        public string resplatform;
        [ProtoMember(3)]
        public string resversion;
        [ProtoMember(4)]
        public string version;
    }
}
