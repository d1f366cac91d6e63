/*
 * Carries one int targetId as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FriendFightCS
    {
        [ProtoMember(1)]
        public int targetId;
    }
}
