/*
 * Reset cost for a given reset count. It holds items spent to reset and a separate lock item list,
 * both using the nested ResetItem pair of item id and amount.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 精灵重置消耗
    [ProtoContract]
    public class KKLocalCharacterResetInfo
    {
        [ProtoMember(1)]
        public int m_resetTimes;
        [ProtoMember(2)]
        public List<ResetItem> m_resetItemList = new List<ResetItem>();
        /// <summary>
        /// Same ResetItem shape as m_resetItemList, kept as its own list and empty when absent.
        /// </summary>
        [ProtoMember(3)]
        public List<ResetItem> m_lockItemList = new List<ResetItem>();

        [ProtoContract]
        public class ResetItem
        {
            [ProtoMember(1)]
            public int m_itemId;
            [ProtoMember(2)]
            public int m_itemAmount;
        }
    }
}
