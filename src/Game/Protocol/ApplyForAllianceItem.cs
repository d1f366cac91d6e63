/*
 * Protobuf-net message for one applicant: playerId, playerName, level, dan and fightingCapacity,
 * with tags in alphabetical field order.
 */
using ProtoBuf;

namespace protocol
{
    // 申请入会的玩家 (ApplyForAllianceListSC 里的一项)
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
