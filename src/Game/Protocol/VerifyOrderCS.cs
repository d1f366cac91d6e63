/*
 * Protobuf message with a string ext and a long orderId, under tags 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class VerifyOrderCS
    {
        [ProtoMember(1)]
        public string ext;
        [ProtoMember(2)]
        public long orderId;
    }
}
