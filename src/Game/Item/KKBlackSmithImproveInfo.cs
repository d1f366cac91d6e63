/*
 * Config row from items.pb that links a blacksmith level to its improvement cap and to condition
 * ids by quality; for example quality 2 reads m_condIdList[1].
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 铁匠铺等级对应的装备强化信息（items.pb）
    [ProtoContract]
    public class KKBlackSmithImproveInfo
    {
        [ProtoMember(1)]
        public int m_buidingLv;                                     // 铁匠铺等级
        [ProtoMember(2)]
        public int m_maxImproveLv;                                  // 装备可强化的最高等级
        [ProtoMember(3)]
        public List<int> m_condIdList = new List<int>();            // 各品质对应的强化条件 id（下标 = 品质 - 1）
    }
}
