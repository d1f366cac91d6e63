/*
 * ProtoBuf contract carrying one int msgId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class RejectFriendMsgCS
    {
        [ProtoMember(1)]
        public int msgId;
    }
}
