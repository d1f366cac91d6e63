/*
 * Carries one int friendId as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FriendGiveCS
    {
        [ProtoMember(1)]
        public int friendId;
    }
}
