/*
 * Reply message carrying a single FriendMsg in the field sendMsg.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ApplyFriendSC
    {
        [ProtoMember(1)]
        public FriendMsg sendMsg;
    }
}
