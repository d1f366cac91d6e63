/*
 * Carries one int playerId as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetMainCityCS
    {
        [ProtoMember(1)]
        public int playerId;
    }
}
