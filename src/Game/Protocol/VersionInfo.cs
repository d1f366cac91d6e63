using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class VersionInfo
    {
        [ProtoMember(1)]
        public string notice;
        [ProtoMember(2)]
        public string url;
        [ProtoMember(3)]
        public string version;
    }
}
