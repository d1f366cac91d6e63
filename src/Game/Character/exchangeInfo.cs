/*
 * Protobuf message with the remaining shining training count and the exchange items for three
 * kinds of reset; member numbers 1–4 fix the wire layout.
 */
using ProtoBuf;

namespace protocol
{
    // 精灵交换信息
    [ProtoContract]
    public class exchangeInfo
    {
        [ProtoMember(1)]
        public int shiningLeftTimes;                // 剩余闪光培育次数
        [ProtoMember(2)]
        public staticExchangeItem cardType1Items;   // 闪光重置
        [ProtoMember(3)]
        public staticExchangeItem cardType2Items;   // 中级重置
        [ProtoMember(4)]
        public staticExchangeItem cardType3Items;   // 高级重置
    }
}
