/*
 * Carries one int msgId as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CloseMsgCS
    {
        [ProtoMember(1)]
        public int msgId;
    }
}
