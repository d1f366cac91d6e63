/*
 * Carries one int id as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FinishTradingCS
    {
        [ProtoMember(1)]
        public int id;
    }
}
