/*
 * Reply message holding the black shop's ShopItem list in itmes.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BlackShopSC
    {
        [ProtoMember(1)]
        public List<ShopItem> itmes = new List<ShopItem>();
    }
}
