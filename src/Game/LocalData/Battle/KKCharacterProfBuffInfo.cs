/*
 * A buff that a skill applies, stored as a protobuf message. It holds rates, delays and turn
 * counts as numbers, and integer codes for the buff type, target, add, action and property. It
 * also holds three slots for visual effects: start, in and out. KKCharacterProfSkillInfo and
 * KKCharacterProfBulletInfo each keep a list of these, so the same shape covers buffs a skill
 * applies directly and buffs its bullets carry.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 技能附带的buff
    [ProtoContract]
    public class KKCharacterProfBuffInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public int m_skillId;
        [ProtoMember(3)]
        public int m_buffType;
        [ProtoMember(4)]
        public float m_buffValue;
        [ProtoMember(5)]
        public float m_hitRate;
        [ProtoMember(6)]
        public float m_delay;
        [ProtoMember(7)]
        public float m_rate;
        [ProtoMember(8)]
        public int m_durationTurn;
        [ProtoMember(9)]
        public int m_maxDurationTurn;
        [ProtoMember(10)]
        public bool m_isPhysical;
        [ProtoMember(11)]
        public bool m_isPassive;
        [ProtoMember(12)]
        public bool m_isAutoClearAfterBattle;
        [ProtoMember(13)]
        public int m_targetType;
        [ProtoMember(14)]
        public int m_addType;
        [ProtoMember(15)]
        public int m_actionType;
        [ProtoMember(16)]
        public int m_buffProperty;
        [ProtoMember(17)]
        public float m_specialArgs;
        /// <summary>
        /// Unlike m_effectInList, this field has no initializer, so it stays null when the data
        /// leaves it out. Check it before use.
        /// </summary>
        [ProtoMember(18)]
        public EffectInfo m_effectStart;
        /// <summary>
        /// Created empty, so a buff with no in-effects reads as an empty list rather than null.
        /// </summary>
        [ProtoMember(19)]
        public List<EffectInfo> m_effectInList = new List<EffectInfo>();
        /// <summary>
        /// Null when absent, like m_effectStart.
        /// </summary>
        [ProtoMember(20)]
        public EffectInfo m_effectOut;

        // buff特效
        [ProtoContract]
        public class EffectInfo
        {
            [ProtoMember(1)]
            public string m_path;
            [ProtoMember(2)]
            public string m_boneName;
            [ProtoMember(3)]
            public bool m_useDefaultRotate;
            [ProtoMember(4)]
            public int m_anchor;
            [ProtoMember(5)]
            public string m_anchorOffset;
            [ProtoMember(6)]
            public bool m_isMat;
            [ProtoMember(7)]
            public float m_delay;
        }
    }
}
