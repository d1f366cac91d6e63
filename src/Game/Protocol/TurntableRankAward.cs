using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class TurntableRankAward
    {
        [ProtoMember(1)]
        public DropItems dropItemList;
        [ProtoMember(2)]
        public int rankEnd;
        [ProtoMember(3)]
        public int rankStart;
    }
}
