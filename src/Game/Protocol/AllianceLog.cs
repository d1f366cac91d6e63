using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AllianceLog
    {
        [ProtoMember(1)]
        public string content;
        [ProtoMember(2)]
        public long logTime;
    }
}
