/*
 * ProtoBuf contract with a chatStr and an unsigned 64-bit chatTime.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SendChatSC
    {
        [ProtoMember(1)]
        public string chatStr;
        [ProtoMember(2)]
        public ulong chatTime;
    }
}
