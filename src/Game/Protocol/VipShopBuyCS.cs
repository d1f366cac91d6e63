/*
 * Protobuf message carrying one int id under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class VipShopBuyCS
    {
        [ProtoMember(1)]
        public int id;
    }
}
