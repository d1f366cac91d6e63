/*
 * One character skill loaded from protobuf data, and the hub for the other battle types: sounds,
 * healing, bullets, buffs and effects are nested inside it. Skill, effect and attack kinds are
 * plain integers, so the meaning of each code lives in the code that reads them. Nested messages
 * stay null when absent, while each of the five lists starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 角色技能
    [ProtoContract]
    public class KKCharacterProfSkillInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public string m_name;
        [ProtoMember(3)]
        public int m_eSkillType;
        [ProtoMember(4)]
        public int m_eEffectType;
        [ProtoMember(5)]
        public int m_eAttackType;
        [ProtoMember(6)]
        public int m_classType;
        [ProtoMember(7)]
        public int m_elementType;
        [ProtoMember(8)]
        public float m_skillPower;
        [ProtoMember(9)]
        public float m_hitRate;
        [ProtoMember(10)]
        public int m_maxPPVal;
        [ProtoMember(11)]
        public int m_skillPriority;
        [ProtoMember(12)]
        public int m_attackPriority;
        [ProtoMember(13)]
        public float m_damagePercent;
        [ProtoMember(14)]
        public int m_extraDamage;
        [ProtoMember(15)]
        public float m_furyPercent;
        [ProtoMember(16)]
        public float m_targetOffset;
        [ProtoMember(17)]
        public int m_csCharacterIndex;
        [ProtoMember(18)]
        public float m_trigRate;
        [ProtoMember(19)]
        public int m_maxBuffTarget;
        [ProtoMember(20)]
        public bool m_isPhysicalAtk;
        [ProtoMember(21)]
        public float m_useLifeToBuff;
        [ProtoMember(22)]
        public float m_scaleCoefficient;
        [ProtoMember(23)]
        public string m_prefabName;
        [ProtoMember(24)]
        public string m_qteAnim;
        [ProtoMember(25)]
        public string m_preAnimName;
        [ProtoMember(26)]
        public string m_animName;
        [ProtoMember(27)]
        public string m_cskillIllustrationInfo;
        /// <summary>
        /// The sound before the action and the sound during it are separate
        /// KKCharacterProfSoundInfo blocks, and either may be null.
        /// </summary>
        [ProtoMember(28)]
        public KKCharacterProfSoundInfo m_preActionSoundInfo;
        [ProtoMember(29)]
        public KKCharacterProfSoundInfo m_inActionSoundInfo;
        /// <summary>
        /// Null for skills whose data has no healing block.
        /// </summary>
        [ProtoMember(30)]
        public KKCharacterProfHealingInfo m_healing;
        /// <summary>
        /// m_modeList and m_modeArgsList are separate lists. Nothing in this type ties their
        /// lengths together, so reading them by a shared index relies on the data keeping them
        /// aligned.
        /// </summary>
        [ProtoMember(31)]
        public List<int> m_modeList = new List<int>();
        [ProtoMember(32)]
        public List<float> m_modeArgsList = new List<float>();
        [ProtoMember(33)]
        public List<KKCharacterProfBulletInfo> m_bulletList = new List<KKCharacterProfBulletInfo>();
        /// <summary>
        /// Buffs applied by the skill itself. Each bullet in m_bulletList also carries its own buff
        /// list.
        /// </summary>
        [ProtoMember(34)]
        public List<KKCharacterProfBuffInfo> m_buffInfoList = new List<KKCharacterProfBuffInfo>();
        [ProtoMember(35)]
        public List<KKCharacterProfEffectInfo> m_effectInfoList = new List<KKCharacterProfEffectInfo>();
    }
}
