/*
 * Message carrying a noticeType code and the targetId it concerns.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AllianceNoticeSC
    {
        [ProtoMember(1)]
        public int noticeType;
        [ProtoMember(2)]
        public int targetId;
    }
}
