/*
 * Carries three ints, addPower, buyCount and needCrystal, as protobuf fields 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetBugPowerInfoSC
    {
        [ProtoMember(1)]
        public int addPower;
        [ProtoMember(2)]
        public int buyCount;
        [ProtoMember(3)]
        public int needCrystal;
    }
}
