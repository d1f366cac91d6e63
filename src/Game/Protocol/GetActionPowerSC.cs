/*
 * Carries three ints, countTime, maxPower and power, as protobuf fields 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetActionPowerSC
    {
        [ProtoMember(1)]
        public int countTime;
        [ProtoMember(2)]
        public int maxPower;
        [ProtoMember(3)]
        public int power;
    }
}
