/*
 * One level in a chapter: its chapter id, text, action point cost, next level id, and drop and
 * extra reward drop ids. It also gives the default fury for super, combine and enemy super skills,
 * and its list of waves.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 关卡
    [ProtoContract]
    public class KKLocalLevelInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public int m_chapterId;
        [ProtoMember(3)]
        public string m_name;
        [ProtoMember(4)]
        public string m_desc;
        [ProtoMember(5)]
        public int m_apCost;
        /// <summary>
        /// The next level is given by id, not by its position in the chapter's m_levelInfoList.
        /// </summary>
        [ProtoMember(6)]
        public int m_nextLevelId;
        [ProtoMember(7)]
        public int m_dropReference;
        [ProtoMember(8)]
        public int m_extendRewardDropId;
        [ProtoMember(9)]
        public int m_superSkillDefaultFury;
        [ProtoMember(10)]
        public int m_combineSkillDefaultFury;
        [ProtoMember(11)]
        public int m_enemySuperSkillDefaultFury;
        [ProtoMember(12)]
        public List<KKLocalWaveInfo> m_waveList = new List<KKLocalWaveInfo>();
    }
}
