/*
 * Carries one int remaining as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetBlackMarketStateSC
    {
        [ProtoMember(1)]
        public int remaining;
    }
}
