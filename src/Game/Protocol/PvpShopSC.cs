/*
 * ProtoBuf contract with a list of ShopItem entries named itmes and two refresh ints.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PvpShopSC
    {
        [ProtoMember(1)]
        public List<ShopItem> itmes = new List<ShopItem>();
        [ProtoMember(2)]
        public int refreshTimes;
        [ProtoMember(3)]
        public int remainingRefreshTime;
    }
}
