/*
 * Root contract for the item table: one deserialized stream fills all seven of its row lists, each
 * under its own tag from 1 to 7.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 道具表(items.pb)
    [ProtoContract]
    public class KKLocalItemList
    {
        /// <summary>
        /// Every list starts empty and protobuf-net adds the rows it reads, so a section missing
        /// from the file stays an empty list.
        /// </summary>
        [ProtoMember(1)]
        public List<KKLocalItemInfo> m_itemList = new List<KKLocalItemInfo>();
        [ProtoMember(2)]
        public List<KKLocalItemDrop> m_dropList = new List<KKLocalItemDrop>();
        [ProtoMember(3)]
        public List<KKLocalEquipmentForging> m_forgingList = new List<KKLocalEquipmentForging>();
        [ProtoMember(4)]
        public List<KKEquipmentImproveCond> m_equipmentImproveCondList = new List<KKEquipmentImproveCond>();
        [ProtoMember(5)]
        public List<KKBlackSmithImproveInfo> m_blackSmithImproveInfoList = new List<KKBlackSmithImproveInfo>();
        [ProtoMember(6)]
        public List<KKItemLotteryInfo> m_itemLotteryList = new List<KKItemLotteryInfo>();
        [ProtoMember(7)]
        public List<KKEquipmentImproveLimit> m_equipmentImproveLimitList = new List<KKEquipmentImproveLimit>();
    }
}
