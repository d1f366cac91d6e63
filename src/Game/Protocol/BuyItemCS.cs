/*
 * Request message carrying the item id and the num to buy.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BuyItemCS
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int num;
    }
}
