/*
 * ProtoBuf contract carrying one notice string under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SetAllianceNoticeCS
    {
        [ProtoMember(1)]
        public string notice;
    }
}
