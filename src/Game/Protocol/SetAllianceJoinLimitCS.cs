/*
 * ProtoBuf contract carrying one int joinLevel under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SetAllianceJoinLimitCS
    {
        [ProtoMember(1)]
        public int joinLevel;
    }
}
