/*
 * Carries one int friendId as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FriendVitGiveCS
    {
        [ProtoMember(1)]
        public int friendId;
    }
}
