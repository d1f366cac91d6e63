/*
 * Holds an askMsg list of FriendFightMsg records as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FriendFightStatusSC
    {
        [ProtoMember(1)]
        public List<FriendFightMsg> askMsg = new List<FriendFightMsg>();
    }
}
