/*
 * Holds a mailList of MailMsg entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetMailSC
    {
        [ProtoMember(1)]
        public List<MailMsg> mailList = new List<MailMsg>();
    }
}
