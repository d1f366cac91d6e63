/*
 * Protobuf contract for a server-sent chest: its display data, price and chest type, and the pool
 * dropItem from which itemNum items are drawn or chosen.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 服务器下发的动态宝箱（ChestListSC.chest）
    [ProtoContract]
    public class Chest2
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public string description;
        [ProtoMember(4)]
        public int icon;
        [ProtoMember(5)]
        public int chestQuality;
        [ProtoMember(6)]
        public int chestPrice;
        [ProtoMember(7)]
        public int chestType;           // ChestType：静态随机、动态随机、可选择
        [ProtoMember(8)]
        public int itemNum;             // 抽取/选择的道具个数
        /// <summary>
        /// Starts as an empty list, so a chest with no drops gives an empty pool rather than null.
        /// </summary>
        [ProtoMember(9)]
        public List<ItemMsg> dropItem = new List<ItemMsg>();
    }
}
