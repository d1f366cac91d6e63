/*
 * Holds a FriendData list and two int counters, vitGainCount and vitGiveCount, as fields 1 to 3.
 * The list starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetFriendListSC
    {
        [ProtoMember(1)]
        public List<FriendData> friendList = new List<FriendData>();
        [ProtoMember(2)]
        public int vitGainCount;
        [ProtoMember(3)]
        public int vitGiveCount;
    }
}
