/*
 * Holds two ints, friendId and msgId, a nested PlayerInfo and a ulong msgTime, as fields 1 to 4.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FriendMsg
    {
        [ProtoMember(1)]
        public int friendId;
        [ProtoMember(2)]
        public PlayerInfo friendInfo;
        [ProtoMember(3)]
        public int msgId;
        [ProtoMember(4)]
        public ulong msgTime;
    }
}
