/*
 * Protobuf message wrapping one TradingItem under tag 1, null when absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class StartTradingSC
    {
        [ProtoMember(1)]
        public TradingItem tradingItem;
    }
}
