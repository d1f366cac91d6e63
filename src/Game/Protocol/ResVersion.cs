using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ResVersion
    {
        [ProtoMember(1)]
        public string url;
        [ProtoMember(2)]
        public string version;
    }
}
