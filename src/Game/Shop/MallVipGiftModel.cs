/*
 * Protobuf record of one gift: drop items, before and after prices, two buy-count fields, a name,
 * an order and a VIP level requirement. dropItems has no initializer, so it stays null when tag 1
 * is absent.
 */
using ProtoBuf;

namespace protocol
{
    // 商城 VIP 特惠礼包
    [ProtoContract]
    public class MallVipGiftModel
    {
        [ProtoMember(1)]
        public DropItems dropItems;
        [ProtoMember(2)]
        public int giftAfterPrice;
        [ProtoMember(3)]
        public int giftBeforePrice;
        [ProtoMember(4)]
        public int giftBuyTimes;
        [ProtoMember(5)]
        public int lastBuyTimes;
        [ProtoMember(6)]
        public string vipGiftName;
        [ProtoMember(7)]
        public int vipGiftOrder;
        [ProtoMember(8)]
        public int vipLvRequire;
    }
}
