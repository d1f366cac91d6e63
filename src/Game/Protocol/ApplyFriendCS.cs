/*
 * Request message carrying the friendId of the player applied to.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ApplyFriendCS
    {
        [ProtoMember(1)]
        public int friendId;
    }
}
