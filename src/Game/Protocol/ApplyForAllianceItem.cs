using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ApplyForAllianceItem
    {
        [ProtoMember(1)]
        public int dan;
        [ProtoMember(2)]
        public int fightingCapacity;
        [ProtoMember(3)]
        public int level;
        [ProtoMember(4)]
        public int playerId;
        [ProtoMember(5)]
        public string playerName;
    }
}
