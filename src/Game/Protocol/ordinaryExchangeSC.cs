/*
 * Protobuf message with a long getPetId and an int shiningLeftTimes.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ordinaryExchangeSC
    {
        [ProtoMember(1)]
        public long getPetId;
        [ProtoMember(2)]
        public int shiningLeftTimes;
    }
}
