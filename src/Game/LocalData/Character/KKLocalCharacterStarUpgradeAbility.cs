/*
 * Star ability bonus keyed by id, with one float rate each for hp, physical and magical attack and
 * defence, and speed.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 升星属性加成
    [ProtoContract]
    public class KKLocalCharacterStarUpgradeAbility
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public float m_hpRate;
        [ProtoMember(3)]
        public float m_physicalAtkRate;
        [ProtoMember(4)]
        public float m_physicalDefRate;
        [ProtoMember(5)]
        public float m_magicalAtkRate;
        [ProtoMember(6)]
        public float m_magicalDefRate;
        [ProtoMember(7)]
        public float m_speedRate;
    }
}
