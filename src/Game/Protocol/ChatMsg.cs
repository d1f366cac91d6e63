/*
 * Holds one chat entry: a string chatStr, a ulong chatTime, a nested PlayerInfo, and the ints
 * recvID and sendID, as fields 1 to 5.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ChatMsg
    {
        [ProtoMember(1)]
        public string chatStr;
        [ProtoMember(2)]
        public ulong chatTime;
        [ProtoMember(3)]
        public PlayerInfo playerInfo;
        [ProtoMember(4)]
        public int recvID;
        [ProtoMember(5)]
        public int sendID;
    }
}
