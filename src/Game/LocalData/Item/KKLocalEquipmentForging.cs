/*
 * Forging recipe for one equipment id: its type, the smithy level that unlocks it, gold and ore
 * costs, and material items with amounts.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 装备锻造
    [ProtoContract]
    public class KKLocalEquipmentForging
    {
        [ProtoMember(1)]
        public int m_equipmentId;
        [ProtoMember(2)]
        public int m_equipmentType;
        [ProtoMember(3)]
        public int m_smithyUnlockLv;
        [ProtoMember(4)]
        public int m_forgingNeedGold;
        [ProtoMember(5)]
        public int m_forgingNeedOrc;
        /// <summary>
        /// Empty rather than null when a recipe lists no materials.
        /// </summary>
        [ProtoMember(6)]
        public List<MatItem> m_matItemList = new List<MatItem>();

        [ProtoContract]
        public class MatItem
        {
            [ProtoMember(1)]
            public int m_id;
            [ProtoMember(2)]
            public int m_amount;
        }
    }
}
