/*
 * Carries one int skinId as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ChangeSkinIdCS
    {
        [ProtoMember(1)]
        public int skinId;
    }
}
