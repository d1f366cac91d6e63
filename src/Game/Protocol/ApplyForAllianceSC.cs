/*
 * Reply message with the changed AllianceJoinItem and the hasApply count.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ApplyForAllianceSC
    {
        [ProtoMember(1)]
        public AllianceJoinItem changeItem;
        [ProtoMember(2)]
        public int hasApply;
    }
}
