/*
 * ProtoBuf contract carrying one bugStr string under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SendBugMsgCS
    {
        [ProtoMember(1)]
        public string bugStr;
    }
}
