/*
 * Carries two ints, friendId and msgId, as protobuf fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ConfirmFriendMsgCS
    {
        [ProtoMember(1)]
        public int friendId;
        [ProtoMember(2)]
        public int msgId;
    }
}
