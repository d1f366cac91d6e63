using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ActSwitchInfo
    {
        [ProtoMember(1)]
        public bool isOpen;
        [ProtoMember(2)]
        public int type;
    }
}
