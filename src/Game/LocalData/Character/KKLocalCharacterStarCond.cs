/*
 * Star condition: an id, plus for each entry in m_starItemList a gold cost and the items with
 * amounts it needs.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 精灵升星条件
    [ProtoContract]
    public class KKLocalCharacterStarCond
    {
        [ProtoMember(1)]
        public int m_conditionId;
        /// <summary>
        /// Costs nest two levels deep: each ItemList pairs m_needGold with a list of StarItem, and
        /// each StarItem holds an item id and amount.
        /// </summary>
        [ProtoMember(2)]
        public List<ItemList> m_starItemList = new List<ItemList>();

        [ProtoContract]
        public class ItemList
        {
            [ProtoMember(1)]
            public int m_needGold;
            [ProtoMember(2)]
            public List<StarItem> m_itemList = new List<StarItem>();
        }

        [ProtoContract]
        public class StarItem
        {
            [ProtoMember(1)]
            public int m_itemId;
            [ProtoMember(2)]
            public int m_amount;
        }
    }
}
