/*
 * Protobuf contract for one item row inside KKLocalItemList.m_itemList. Plain members hold the
 * row's values, three nested contracts hold equipment, carried-effect and medicine data, and four
 * int lists hold related ids.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 道具表(items.pb)的一行
    [ProtoContract]
    public class KKLocalItemInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public string m_name;
        [ProtoMember(3)]
        public string m_desc;
        [ProtoMember(4)]
        public int m_type;
        [ProtoMember(5)]
        public int m_qulity;
        [ProtoMember(6)]
        public int m_iconName;
        [ProtoMember(7)]
        public int m_bookType;
        [ProtoMember(8)]
        public int m_characterId;
        [ProtoMember(9)]
        public int m_requireLv;
        [ProtoMember(10)]
        public int m_sellPrice;
        [ProtoMember(11)]
        public int m_packageReference;
        [ProtoMember(12)]
        public int m_useType;
        [ProtoMember(13)]
        public bool m_isPiece;
        /// <summary>
        /// Null when the row carries no tag 14; check it before reading.
        /// </summary>
        [ProtoMember(14)]
        public KKLocalEquipmentInfo m_equipmentProperty;
        [ProtoMember(15)]
        public KKLocalItemEquipEffect m_equipEffectInfo;
        /// <summary>
        /// Pre-created, so reading an item without tag 16 still yields a MedicineEffect whose ints
        /// are all 0.
        /// </summary>
        [ProtoMember(16)]
        public MedicineEffect m_medicineEffectInfo = new MedicineEffect();
        /// <summary>
        /// Tags 16 to 20 need a two-byte key on the wire; for example, tag 17 as a length-delimited
        /// field is 17&lt;&lt;3|2 = 138, past the one-byte limit of 127.
        /// </summary>
        [ProtoMember(17)]
        public List<int> m_compoundItemList = new List<int>();
        [ProtoMember(18)]
        public List<int> m_droppingAreaList = new List<int>();
        [ProtoMember(19)]
        public List<int> m_droppingLevelList = new List<int>();
        [ProtoMember(20)]
        public List<int> m_equipableCharacterList = new List<int>();

        // 药品效果
        [ProtoContract]
        public class MedicineEffect
        {
            [ProtoMember(1)]
            public int m_effectId;
            [ProtoMember(2)]
            public int m_hpCoverType;
            [ProtoMember(3)]
            public int m_hpCoverVal;
            [ProtoMember(4)]
            public int m_ppCoverType;
            [ProtoMember(5)]
            public int m_ppCoverVal;
            [ProtoMember(6)]
            public int m_statusRecover;
        }
    }
}
