/*
 * Config row from items.pb giving the highest improvement level for one equipment quality.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 装备品质对应的强化上限（items.pb）
    [ProtoContract]
    public class KKEquipmentImproveLimit
    {
        [ProtoMember(1)]
        public int m_quality;
        [ProtoMember(2)]
        public int m_MaxLv;
    }
}
