/*
 * A protobuf-net contract for one character profile, tags 1 to 17. The fields hold id and names,
 * two element strings, a height pair, a hit rate, attack timings and lists of skill, effect and
 * emoji entries. The three lists start empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 角色配置(/Xml/Characters/ProfilesPb/*.pb)：技能、特效与出手时间
    [ProtoContract]
    public class KKCharacterProfile
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public string m_name;
        [ProtoMember(3)]
        public string m_scriptName;
        [ProtoMember(4)]
        public string m_element1;
        [ProtoMember(5)]
        public string m_element2;
        [ProtoMember(6)]
        public string m_height;     // "x,y"
        [ProtoMember(7)]
        public float m_hitRate;
        [ProtoMember(8)]
        public float m_normalAttackAT;
        /// <summary>
        /// Timings come in pairs per skill kind: a Pre value and an AT value for normal, super and
        /// combination skills, while the normal attack has only AT.
        /// </summary>
        [ProtoMember(9)]
        public float m_normalSkillPreAT;
        [ProtoMember(10)]
        public float m_normalSkillAT;
        [ProtoMember(11)]
        public float m_superSkillPreAT;
        [ProtoMember(12)]
        public float m_superSkillAT;
        [ProtoMember(13)]
        public float m_combinationSkillPreAT;
        [ProtoMember(14)]
        public float m_combinationSkillAT;
        [ProtoMember(15)]
        public List<KKCharacterProfSkillInfo> m_skillInfoList = new List<KKCharacterProfSkillInfo>();
        [ProtoMember(16)]
        public List<KKCharacterProfEffectInfo> m_effectInfoList = new List<KKCharacterProfEffectInfo>();
        [ProtoMember(17)]
        public List<KKCharacterEmojiInfo> emojiList = new List<KKCharacterEmojiInfo>();
    }
}
