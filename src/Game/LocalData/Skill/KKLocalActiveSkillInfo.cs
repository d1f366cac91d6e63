/*
 * Protobuf contract for one active skill row in KKLocalSkillList.m_activeSkillList. Flat ints,
 * floats and strings describe the skill, two lists hold int modes and float arguments, and a
 * nested KKLocalBuffContext carries its buffs.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 主动技能
    [ProtoContract]
    public class KKLocalActiveSkillInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public string m_name;
        [ProtoMember(3)]
        public string m_desc;
        [ProtoMember(4)]
        public int m_classType;
        [ProtoMember(5)]
        public int m_elementType;
        [ProtoMember(6)]
        public int m_power;
        [ProtoMember(7)]
        public float m_hitRate;
        [ProtoMember(8)]
        public int m_ppVal;
        [ProtoMember(9)]
        public int m_priority;
        [ProtoMember(10)]
        public int m_skillPriority;
        [ProtoMember(11)]
        public int m_skillEffType;
        [ProtoMember(12)]
        public int m_targetType;
        [ProtoMember(13)]
        public int m_targetAmount;
        [ProtoMember(14)]
        public float m_value;
        [ProtoMember(15)]
        public int m_hpFeedback;
        [ProtoMember(16)]
        public float m_hpPercent;
        [ProtoMember(17)]
        public float m_scaleCoefficient;
        [ProtoMember(18)]
        public string m_preAnimName;
        [ProtoMember(19)]
        public string m_animName;
        [ProtoMember(20)]
        public int m_studyMachine;
        [ProtoMember(21)]
        public int m_skillUpgradeId;
        /// <summary>
        /// The two lists are separate members; nothing in this contract keeps their lengths equal.
        /// </summary>
        [ProtoMember(22)]
        public List<int> m_modeList = new List<int>();
        [ProtoMember(23)]
        public List<float> m_modeArgsList = new List<float>();
        /// <summary>
        /// Null when the row has no tag 24; otherwise each skill embeds its own buff context, a
        /// distinct object from the contexts in KKLocalSkillList.m_buffListIdContextList.
        /// </summary>
        [ProtoMember(24)]
        public KKLocalBuffContext m_buffContext;
    }
}
