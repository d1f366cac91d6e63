/*
 * Protobuf contract for one bond skill upgrade step: item, count and gold costs as ints, then
 * three bonuses, one int and two floats.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 羁绊技能升级
    [ProtoContract]
    public class KKLocalCombineSkillUpgradeInfo
    {
        [ProtoMember(1)]
        public int m_itemId;
        [ProtoMember(2)]
        public int m_itemCost;
        [ProtoMember(3)]
        public int m_goldCost;
        [ProtoMember(4)]
        public int m_damageBonus;
        [ProtoMember(5)]
        public float m_buffValueBonus;
        [ProtoMember(6)]
        public float m_buffHitRateBonus;
    }
}
