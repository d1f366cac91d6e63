/*
 * Upgrade condition: the quality level it is tied to, the required level and improve level,
 * equipment entries of id and level, and items to spend of id and amount. Both lists start empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 精灵进阶条件
    [ProtoContract]
    public class KKLocalCharacterUpgradeCond
    {
        [ProtoMember(1)]
        public int m_conditionId;
        [ProtoMember(2)]
        public int m_qualityLv;
        [ProtoMember(3)]
        public int m_needLv;
        [ProtoMember(4)]
        public int m_needImproveLv;
        [ProtoMember(5)]
        public List<Equipment> m_equipmentList = new List<Equipment>();
        /// <summary>
        /// This ExpendItem is nested here and is a separate type from
        /// KKLocalCharacterEvolutionCond.ExpendItem, though both hold an item id and amount.
        /// </summary>
        [ProtoMember(6)]
        public List<ExpendItem> m_itemList = new List<ExpendItem>();

        [ProtoContract]
        public class Equipment
        {
            [ProtoMember(1)]
            public int m_id;
            [ProtoMember(2)]
            public int m_level;
        }

        [ProtoContract]
        public class ExpendItem
        {
            [ProtoMember(1)]
            public int m_itemId;
            [ProtoMember(2)]
            public int m_itemAmount;
        }
    }
}
