/*
 * Carries two ints, followingPetId and playerId, as fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ChangeFollowingPetSC
    {
        [ProtoMember(1)]
        public int followingPetId;
        [ProtoMember(2)]
        public int playerId;
    }
}
