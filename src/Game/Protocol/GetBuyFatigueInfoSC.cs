/*
 * Carries three ints, addFatigue, needCrystal and remainingBuyTimes, as protobuf fields 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetBuyFatigueInfoSC
    {
        [ProtoMember(1)]
        public int addFatigue;
        [ProtoMember(2)]
        public int needCrystal;
        [ProtoMember(3)]
        public int remainingBuyTimes;
    }
}
