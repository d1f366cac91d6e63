/*
 * Request message carrying the goodsId chosen for BuyMoney.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BuyMoneyCS
    {
        [ProtoMember(1)]
        public int goodsId;
    }
}
