/*
 * Carries one long cardId as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CardEvolutionCS
    {
        [ProtoMember(1)]
        public long cardId;
    }
}
