/*
 * A visual effect tied to a skill through m_belongSkillId and listed in
 * KKCharacterProfSkillInfo.m_effectInfoList. It gives a resource path, a bone name, and a position
 * as either a string or a list, plus flags for parenting, pre-effects, flipping and default
 * rotation.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 技能特效
    [ProtoContract]
    public class KKCharacterProfEffectInfo
    {
        [ProtoMember(1)]
        public int m_belongSkillId;
        [ProtoMember(2)]
        public int m_skillType;
        [ProtoMember(3)]
        public string m_path;
        [ProtoMember(4)]
        public string m_boneName;
        [ProtoMember(5)]
        public string m_position;
        [ProtoMember(6)]
        public List<KKCharacterEffectPositionInfo> m_positionList = new List<KKCharacterEffectPositionInfo>();
        [ProtoMember(7)]
        public bool m_noParent;
        [ProtoMember(8)]
        public bool m_isPreEffect;
        [ProtoMember(9)]
        public bool m_needFlip;
        [ProtoMember(10)]
        public int m_flipType;
        [ProtoMember(11)]
        public bool m_useDefaultRotate;
    }
}
