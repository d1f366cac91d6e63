using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class Equipment
    {
        [ProtoMember(1)]
        public int itemId;
        [ProtoMember(2)]
        public int pos;
        [ProtoMember(3)]
        public int strengthenLevel;
    }
}
