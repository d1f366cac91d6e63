/*
 * Evolution condition: an id, a required level, and items to spend, each given as an item id with
 * an amount.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 精灵进化条件
    [ProtoContract]
    public class KKLocalCharacterEvolutionCond
    {
        [ProtoMember(1)]
        public int m_evolutionCondId;
        [ProtoMember(2)]
        public int m_needLv;
        /// <summary>
        /// Empty rather than null when the condition lists no items.
        /// </summary>
        [ProtoMember(3)]
        public List<ExpendItem> m_expendItemList = new List<ExpendItem>();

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
