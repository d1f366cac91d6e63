/*
 * Holds a msgList of FriendMsg entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetFriendMsgSC
    {
        [ProtoMember(1)]
        public List<FriendMsg> msgList = new List<FriendMsg>();
    }
}
