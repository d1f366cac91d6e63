/*
 * Carries a string ext and a long orderId as fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CreateOrderSC
    {
        [ProtoMember(1)]
        public string ext;
        [ProtoMember(2)]
        public long orderId;
    }
}
