/*
 * Base stats for a character or enemy. Most stats are paired with a float Inc field for growth.
 * Hp, damage, defence and speed bases are ints, while the rate-style stats are floats.
 * KKLocalCharacterInfo and KKLocalEnemyInfo each embed one, and a wave's EnemyInfo can carry a
 * second as m_personalAbility.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 精灵/敌人基础属性及成长
    [ProtoContract]
    public class KKLocalAbilityInfo
    {
        [ProtoMember(1)]
        public int m_hp;
        [ProtoMember(2)]
        public float m_hpInc;
        [ProtoMember(3)]
        public int m_physicalDmg;
        [ProtoMember(4)]
        public float m_physicalDmgInc;
        [ProtoMember(5)]
        public int m_magicalDmg;
        [ProtoMember(6)]
        public float m_magicalDmgInc;
        [ProtoMember(7)]
        public int m_physicalDef;
        [ProtoMember(8)]
        public float m_physicalDefInc;
        [ProtoMember(9)]
        public int m_magicalDef;
        [ProtoMember(10)]
        public float m_magicalDefInc;
        [ProtoMember(11)]
        public int m_speed;
        [ProtoMember(12)]
        public float m_speedInc;
        [ProtoMember(13)]
        public float m_criticalRate;
        [ProtoMember(14)]
        public float m_criticalRateInc;
        [ProtoMember(15)]
        public float m_criticalDmg;
        [ProtoMember(16)]
        public float m_criticalDmgInc;
        [ProtoMember(17)]
        public float m_dodge;
        [ProtoMember(18)]
        public float m_dodgeInc;
        [ProtoMember(19)]
        public float m_block;
        [ProtoMember(20)]
        public float m_blockInc;
        /// <summary>
        /// m_weaknessAtk has no Inc partner, unlike the stats around it.
        /// </summary>
        [ProtoMember(21)]
        public float m_weaknessAtk;
        [ProtoMember(22)]
        public float m_penetration;
        [ProtoMember(23)]
        public float m_penetrationInc;
    }
}
