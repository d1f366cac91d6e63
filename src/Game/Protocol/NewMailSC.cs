/*
 * ProtoBuf contract wrapping one MailMsg, which is null if tag 1 is absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class NewMailSC
    {
        [ProtoMember(1)]
        public MailMsg mail;
    }
}
