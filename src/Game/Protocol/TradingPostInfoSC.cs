/*
 * Protobuf message with a float increasePercent, two ints and a list of TradingItem records; the
 * list starts empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class TradingPostInfoSC
    {
        [ProtoMember(1)]
        public float increasePercent;
        [ProtoMember(2)]
        public int remainTime;
        [ProtoMember(3)]
        public int tradeNum;
        [ProtoMember(4)]
        public List<TradingItem> trades = new List<TradingItem>();
    }
}
