/*
 * ProtoBuf contract wrapping one FriendMsg, which is null if tag 1 is absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class RecvFriendMsgSC
    {
        [ProtoMember(1)]
        public FriendMsg friendMsg;
    }
}
