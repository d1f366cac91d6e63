/*
 * Protobuf contract for one skill upgrade cost: only a list of CostItem rows, each an item id with
 * a count, and no id of its own.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 技能升级消耗
    [ProtoContract]
    public class KKLocalSkillUpgradeCondInfo
    {
        [ProtoMember(1)]
        public List<CostItem> m_costItemList = new List<CostItem>();

        [ProtoContract]
        public class CostItem
        {
            [ProtoMember(1)]
            public int m_itemId;
            [ProtoMember(2)]
            public int m_itemCount;
        }
    }
}
