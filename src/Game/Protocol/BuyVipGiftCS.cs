/*
 * Request message carrying the giftId of the vip gift bought.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BuyVipGiftCS
    {
        [ProtoMember(1)]
        public int giftId;
    }
}
