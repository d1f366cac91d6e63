/*
 * Equipment improve condition: an id and one LvInfo per level. Each LvInfo gives gold, ore and
 * crystal costs and a success rate.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 装备强化条件
    [ProtoContract]
    public class KKEquipmentImproveCond
    {
        [ProtoMember(1)]
        public int m_improveCondId;
        /// <summary>
        /// Entries carry no level number, so each level is identified by its index in this list.
        /// </summary>
        [ProtoMember(2)]
        public List<LvInfo> m_lvInfoList = new List<LvInfo>();

        [ProtoContract]
        public class LvInfo
        {
            [ProtoMember(1)]
            public int m_goldCost;
            [ProtoMember(2)]
            public int m_oreCost;
            [ProtoMember(3)]
            public int m_crystalCost;
            [ProtoMember(4)]
            public float m_successfulRate;   // 成功率 0~1 (界面乘 100 显示)
        }
    }
}
