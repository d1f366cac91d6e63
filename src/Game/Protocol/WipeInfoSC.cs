/*
 * Protobuf message with two ints, remainingWipeCDTime and wipeTimes, under tags 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class WipeInfoSC
    {
        [ProtoMember(1)]
        public int remainingWipeCDTime;
        [ProtoMember(2)]
        public int wipeTimes;
    }
}
