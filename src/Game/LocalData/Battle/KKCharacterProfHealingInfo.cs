/*
 * Healing block that KKCharacterProfSkillInfo.m_healing points to. It holds an effect path, a
 * healing percentage, a flat extra amount and a base heal amount, and delays for the effect's
 * start, its destruction, the number display and the return to idle.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 治疗
    [ProtoContract]
    public class KKCharacterProfHealingInfo
    {
        [ProtoMember(1)]
        public string m_effectPath;
        [ProtoMember(2)]
        public float m_healingPercent;
        [ProtoMember(3)]
        public int m_extraHealingHp;
        [ProtoMember(4)]
        public float m_healingHp;
        [ProtoMember(5)]
        public float m_delay;
        [ProtoMember(6)]
        public float m_delayToDestroy;
        [ProtoMember(7)]
        public float m_delayToShowText;
        [ProtoMember(8)]
        public float m_delayToIdle;
        [ProtoMember(9)]
        public bool m_isMagicalAtkPercent;
    }
}
