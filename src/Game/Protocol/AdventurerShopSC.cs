/*
 * Reply message holding the shop's ShopItem list in the field itmes.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AdventurerShopSC
    {
        [ProtoMember(1)]
        public List<ShopItem> itmes = new List<ShopItem>();
    }
}
