/*
 * Request message carrying the id of the black shop item bought.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BlackShopBuyItemCS
    {
        [ProtoMember(1)]
        public int id;
    }
}
