/*
 * Settings for one bullet fired by a skill, kept in KKCharacterProfSkillInfo.m_bulletList. It
 * covers power, element, hit, buff-hit and critical rates, and timing for generation, hit and
 * destruction. It also holds prefab and hit-effect resources, flags for how the bullet moves and
 * where it spawns, camera shake, a hit sound and the buffs it carries. Offsets, sizes and shake
 * positions are kept as strings rather than vectors, so their format is set by whatever code reads
 * them.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 子弹
    [ProtoContract]
    public class KKCharacterProfBulletInfo
    {
        [ProtoMember(1)]
        public int m_skillId;
        [ProtoMember(2)]
        public float m_skillPower;
        [ProtoMember(3)]
        public int m_elementType;
        [ProtoMember(4)]
        public bool m_isPhysical;
        [ProtoMember(5)]
        public float m_speed;
        [ProtoMember(6)]
        public float m_damage;
        [ProtoMember(7)]
        public float m_hitRate;
        [ProtoMember(8)]
        public float m_buffHitRate;
        [ProtoMember(9)]
        public float m_criticalRate;
        [ProtoMember(10)]
        public bool m_ingoreDodgeChance;
        [ProtoMember(11)]
        public float m_delay;
        [ProtoMember(12)]
        public float m_generateTime;
        [ProtoMember(13)]
        public float m_hitDelay;
        /// <summary>
        /// A single offset string. The m_offsetPosList below holds KKCharacterEffectPositionInfo
        /// entries and starts empty rather than null.
        /// </summary>
        [ProtoMember(14)]
        public string m_offsetPos;
        [ProtoMember(15)]
        public List<KKCharacterEffectPositionInfo> m_offsetPosList = new List<KKCharacterEffectPositionInfo>();
        [ProtoMember(16)]
        public string m_colliderSize;
        [ProtoMember(17)]
        public string m_prefabPath;
        [ProtoMember(18)]
        public int m_prefabFlipType;
        [ProtoMember(19)]
        public float m_prefabOffsetX;
        [ProtoMember(20)]
        public float m_prefabDelayDestroy;
        [ProtoMember(21)]
        public string m_hitEffPath;
        [ProtoMember(22)]
        public string m_hitEffOffset;
        [ProtoMember(23)]
        public bool m_hitEffNeedFlip;
        [ProtoMember(24)]
        public float m_hitEffDelayDestroy;
        [ProtoMember(25)]
        public bool m_isHitFoot;
        [ProtoMember(26)]
        public bool m_isEffectOnly;
        [ProtoMember(27)]
        public bool m_isParabolaMove;
        [ProtoMember(28)]
        public bool m_isGenAtTarget;
        [ProtoMember(29)]
        public bool m_isLookAtTarget;
        [ProtoMember(30)]
        public bool m_isMeeleeAtk;
        [ProtoMember(31)]
        public bool m_isShake;
        [ProtoMember(32)]
        public float m_shakeDelay;
        [ProtoMember(33)]
        public float m_shakeTime;
        [ProtoMember(34)]
        public string m_shakePos;
        /// <summary>
        /// No initializer, so this stays null when a bullet has no hit sound.
        /// </summary>
        [ProtoMember(35)]
        public KKCharacterProfSoundInfo m_hitSoundInfo;
        /// <summary>
        /// Buffs this bullet carries. They use the same type as the skill's own m_buffInfoList, and
        /// the list is empty when none are listed.
        /// </summary>
        [ProtoMember(36)]
        public List<KKCharacterProfBuffInfo> m_buffInfoList = new List<KKCharacterProfBuffInfo>();
    }
}
