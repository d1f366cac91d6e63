/*
 * Carries one int maxCount as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetChatCS
    {
        [ProtoMember(1)]
        public int maxCount;
    }
}
