/*
 * Protobuf message with two counts, a nested LotteryMsg, an operationId and a long prevTime under
 * tags 1 to 5; lottery stays null if absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SummonHeroSC
    {
        [ProtoMember(1)]
        public int freeCount;
        [ProtoMember(2)]
        public int lastCount;
        [ProtoMember(3)]
        public LotteryMsg lottery;
        [ProtoMember(4)]
        public int operationId;
        [ProtoMember(5)]
        public long prevTime;
    }
}
