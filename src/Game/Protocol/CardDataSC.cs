/*
 * Holds two int counters, boughtGoldTimes and resumeTimes, as fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CardDataSC
    {
        [ProtoMember(1)]
        public int boughtGoldTimes;
        [ProtoMember(2)]
        public int resumeTimes;
    }
}
