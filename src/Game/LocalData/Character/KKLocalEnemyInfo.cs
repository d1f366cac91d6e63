/*
 * Enemy row: an id, an m_petId, name and model strings, type, level, star, quality, a float exp
 * value, its skill ids, and an ability block.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 敌人表的一行
    [ProtoContract]
    public class KKLocalEnemyInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public int m_petId;
        [ProtoMember(3)]
        public string m_name;
        [ProtoMember(4)]
        public string m_modelName;
        [ProtoMember(5)]
        public int m_type;
        [ProtoMember(6)]
        public int m_lv;
        [ProtoMember(7)]
        public int m_starLv;
        [ProtoMember(8)]
        public int m_quality;
        [ProtoMember(9)]
        public float m_exp;
        /// <summary>
        /// Skill ids used by this enemy, empty when none are listed.
        /// </summary>
        [ProtoMember(10)]
        public List<int> m_skillIdList = new List<int>();
        /// <summary>
        /// Null when absent.
        /// </summary>
        [ProtoMember(11)]
        public KKLocalAbilityInfo m_abilityInfo;
    }
}
