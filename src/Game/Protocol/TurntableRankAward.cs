/*
 * Protobuf record of a rank range, rankStart to rankEnd, with its DropItems, which is null when
 * absent.
 */
using ProtoBuf;

namespace protocol
{
    // 转盘排名奖励 (TurntableInfoSC)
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
