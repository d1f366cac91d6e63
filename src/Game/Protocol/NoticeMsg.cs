using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class NoticeMsg
    {
        [ProtoMember(1)]
        public int loopCount;
        [ProtoMember(2)]
        public string msg;
        [ProtoMember(3)]
        public int msgType;
    }
}
