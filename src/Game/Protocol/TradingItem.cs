/*
 * Protobuf record with four ints, id, itemId, remainTime and tradingPostLevel, under tags 1 to 4.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class TradingItem
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int itemId;
        [ProtoMember(3)]
        public int remainTime;
        [ProtoMember(4)]
        public int tradingPostLevel;
    }
}
