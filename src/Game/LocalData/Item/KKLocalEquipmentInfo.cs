/*
 * Equipment stat block. It holds flat int values for hp, damage, defence, speed and five
 * attributes, and float values for hit, critical, critical damage, dodge, block, penetration and
 * weakness attack. It also holds a float upgrade rate for each of twelve stats.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 装备属性
    [ProtoContract]
    public class KKLocalEquipmentInfo
    {
        [ProtoMember(1)]
        public int m_hp;
        [ProtoMember(2)]
        public int m_physicalDamage;
        [ProtoMember(3)]
        public int m_magicalDamage;
        [ProtoMember(4)]
        public int m_physicalDefence;
        [ProtoMember(5)]
        public int m_magicalDefence;
        [ProtoMember(6)]
        public int m_speed;
        /// <summary>
        /// Strength, agility, dexterity, intelligence and vitality are not part of
        /// KKLocalAbilityInfo.
        /// </summary>
        [ProtoMember(7)]
        public int m_strength;
        [ProtoMember(8)]
        public int m_agility;
        [ProtoMember(9)]
        public int m_dexterity;
        [ProtoMember(10)]
        public int m_intelligence;
        [ProtoMember(11)]
        public int m_vitality;
        /// <summary>
        /// From hit rate on, the base values are floats, unlike the int stats above.
        /// </summary>
        [ProtoMember(12)]
        public float m_hitRate;
        [ProtoMember(13)]
        public float m_criticalRate;
        [ProtoMember(14)]
        public float m_criticalDamage;
        [ProtoMember(15)]
        public float m_dodge;
        [ProtoMember(16)]
        public float m_blockRate;
        [ProtoMember(17)]
        public float m_penetrationRate;
        [ProtoMember(18)]
        public float m_weaknessAtkRate;
        /// <summary>
        /// The upgrade rates run from hp through weakness attack in the same order as the base
        /// stats above, leaving out the five attributes and hit rate.
        /// </summary>
        [ProtoMember(19)]
        public float m_hpUpgradeRate;
        [ProtoMember(20)]
        public float m_physicalDmgUpgradeRate;
        [ProtoMember(21)]
        public float m_magicalDmgUpgradeRate;
        [ProtoMember(22)]
        public float m_physicalDefUpgradeRate;
        [ProtoMember(23)]
        public float m_magicalDefUpgradeRate;
        [ProtoMember(24)]
        public float m_speedUpgradeRate;
        [ProtoMember(25)]
        public float m_criticalUpgradeRate;
        [ProtoMember(26)]
        public float m_criticalDmgUpgradeRate;
        [ProtoMember(27)]
        public float m_dodgeUpgradeRate;
        [ProtoMember(28)]
        public float m_blockUpgradeRate;
        [ProtoMember(29)]
        public float m_penetrationUpgradeRate;
        [ProtoMember(30)]
        public float m_weaknessAtkUpgradeRate;
    }
}
