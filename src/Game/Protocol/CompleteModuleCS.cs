/*
 * Carries one int moduleId as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CompleteModuleCS
    {
        [ProtoMember(1)]
        public int moduleId;
    }
}
