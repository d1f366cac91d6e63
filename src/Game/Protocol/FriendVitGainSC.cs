/*
 * Carries three ints, friendId, friendSurplusCount and surplusCount, as protobuf fields 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FriendVitGainSC
    {
        [ProtoMember(1)]
        public int friendId;
        [ProtoMember(2)]
        public int friendSurplusCount;
        [ProtoMember(3)]
        public int surplusCount;
    }
}
