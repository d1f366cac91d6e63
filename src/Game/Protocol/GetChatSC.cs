/*
 * Holds three ChatMsg lists, guidChatList, playerChatList and worldChatList, as fields 1 to 3.
 * Each starts empty and is decoded separately.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetChatSC
    {
        [ProtoMember(1)]
        public List<ChatMsg> guidChatList = new List<ChatMsg>();
        [ProtoMember(2)]
        public List<ChatMsg> playerChatList = new List<ChatMsg>();
        [ProtoMember(3)]
        public List<ChatMsg> worldChatList = new List<ChatMsg>();
    }
}
