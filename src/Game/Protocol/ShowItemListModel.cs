/*
 * Protobuf record with three ints, itemId, lotteryType and order, under tags 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ShowItemListModel
    {
        [ProtoMember(1)]
        public int itemId;
        [ProtoMember(2)]
        public int lotteryType;
        [ProtoMember(3)]
        public int order;
    }
}
