/*
 * Holds a friendList of FriendData entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FindFriendSC
    {
        [ProtoMember(1)]
        public List<FriendData> friendList = new List<FriendData>();
    }
}
