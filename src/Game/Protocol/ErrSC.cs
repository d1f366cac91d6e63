using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ErrSC
    {
        [ProtoMember(1)]
        public string msg;
    }
}
