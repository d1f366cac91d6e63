/*
 * Request message carrying the itemId to buy from the arena shop.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ArenaShopBuyItemCS
    {
        [ProtoMember(1)]
        public int itemId;
    }
}
