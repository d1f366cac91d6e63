/*
 * Carries one int id as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CancelTradingCS
    {
        [ProtoMember(1)]
        public int id;
    }
}
