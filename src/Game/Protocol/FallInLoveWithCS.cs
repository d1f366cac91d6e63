/*
 * Carries two ints, playerId and rankType, as protobuf fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FallInLoveWithCS
    {
        [ProtoMember(1)]
        public int playerId;
        [ProtoMember(2)]
        public int rankType;
    }
}
