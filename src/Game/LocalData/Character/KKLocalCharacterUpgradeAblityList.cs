/*
 * Quality bonus: a quality level with float values for hp, physical and special damage and
 * defence, and speed.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 品质属性加成
    [ProtoContract]
    public class KKLocalCharacterUpgradeAblityList
    {
        [ProtoMember(1)]
        public int m_qualityLv;
        [ProtoMember(2)]
        public float m_hp;
        [ProtoMember(3)]
        public float m_phyDmg;
        [ProtoMember(4)]
        public float m_phyDef;
        [ProtoMember(5)]
        public float m_specialDmg;
        [ProtoMember(6)]
        public float m_specialDef;
        [ProtoMember(7)]
        public float m_speed;
    }
}
