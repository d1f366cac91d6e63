/*
 * ProtoBuf contract with a chat string, an int chatType and an int toplayerId.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SendChatCS
    {
        [ProtoMember(1)]
        public string chatStr;
        [ProtoMember(2)]
        public int chatType;
        [ProtoMember(3)]
        public int toplayerId;
    }
}
