/*
 * Holds a noticeMsgs list of NoticeMsg entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetNoticeSC
    {
        [ProtoMember(1)]
        public List<NoticeMsg> noticeMsgs = new List<NoticeMsg>();
    }
}
