/*
 * Nests one FriendData message as field 1; it stays null when absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ConfirmFriendMsgSC
    {
        [ProtoMember(1)]
        public FriendData friendData;
    }
}
