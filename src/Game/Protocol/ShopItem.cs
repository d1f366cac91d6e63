/*
 * Protobuf record of one shop item: eight int fields under tags 1 to 8, covering id, item, count,
 * two prices, pay type, and arena and VIP requirements.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ShopItem
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int discountPrice;
        [ProtoMember(3)]
        public int itemId;
        [ProtoMember(4)]
        public int needArenaLevel;
        [ProtoMember(5)]
        public int num;
        [ProtoMember(6)]
        public int payType;
        [ProtoMember(7)]
        public int price;
        [ProtoMember(8)]
        public int vipLevelRequire;
    }
}
