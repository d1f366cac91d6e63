/*
 * Carries one long cardId as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ChangeFollowingPetCS
    {
        [ProtoMember(1)]
        public long cardId;
    }
}
