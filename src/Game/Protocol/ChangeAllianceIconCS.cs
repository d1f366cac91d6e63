/*
 * Carries one int iconIndex as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ChangeAllianceIconCS
    {
        [ProtoMember(1)]
        public int iconIndex;
    }
}
