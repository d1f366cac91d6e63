/*
 * One character row: id and text, integer classification codes, size and scale, base stats, and
 * integer references into the other tables in KKLocalCharacterList. Fields named Reference or Cond
 * hold integer ids rather than nested objects. Resolving them is left to code that reads those
 * lists. Only m_abilityInfo is a nested message, and it is null when absent.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 精灵表(pets.pb)的一行
    [ProtoContract]
    public class KKLocalCharacterInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public int m_cid;
        [ProtoMember(3)]
        public string m_name;
        [ProtoMember(4)]
        public string m_desc;
        [ProtoMember(5)]
        public string m_modelName;
        /// <summary>
        /// Stored as int rather than bool, like m_isInPokeindex, so the data can hold values other
        /// than 0 and 1.
        /// </summary>
        [ProtoMember(6)]
        public int m_isFlash;
        [ProtoMember(7)]
        public int m_pokeIndexId;
        [ProtoMember(8)]
        public int m_isInPokeindex;
        [ProtoMember(9)]
        public int m_type;
        [ProtoMember(10)]
        public int m_rare;
        [ProtoMember(11)]
        public int m_quality;
        [ProtoMember(12)]
        public int m_mainAttrType;
        [ProtoMember(13)]
        public int m_elementType1;
        [ProtoMember(14)]
        public int m_elementType2;
        [ProtoMember(15)]
        public float m_height;
        [ProtoMember(16)]
        public float m_weight;
        [ProtoMember(17)]
        public float m_cityModelScale;
        [ProtoMember(18)]
        public int m_battleCameraMode;
        /// <summary>
        /// Null when the row has no ability block.
        /// </summary>
        [ProtoMember(19)]
        public KKLocalAbilityInfo m_abilityInfo;
        [ProtoMember(20)]
        public int m_normalSkillReference;
        [ProtoMember(21)]
        public int m_superSkillReference;
        [ProtoMember(22)]
        public int m_combinationSkillReference;
        [ProtoMember(23)]
        public int m_growSkillReference;
        [ProtoMember(24)]
        public int m_studySkillReference;
        /// <summary>
        /// Ids of passive skills. The list is empty when the row names none.
        /// </summary>
        [ProtoMember(25)]
        public List<int> m_passiveSkillList = new List<int>();
        [ProtoMember(26)]
        public List<int> m_provideExpList = new List<int>();
        [ProtoMember(27)]
        public int m_upgradeCond;
        [ProtoMember(28)]
        public int m_improvementCond;
        [ProtoMember(29)]
        public int m_starCond;
        [ProtoMember(30)]
        public int m_starUpgradeId;
        [ProtoMember(31)]
        public int m_evolutionCond;
        [ProtoMember(32)]
        public int m_superiorId;
        [ProtoMember(33)]
        public int m_summonItemId;
        [ProtoMember(34)]
        public int m_summonItemCount;
        [ProtoMember(35)]
        public int m_summonStar;
        [ProtoMember(36)]
        public int m_salvageDropId;
        /// <summary>
        /// Renaming this or any field keeps stored data readable, because protobuf-net matches by
        /// tag number; changing the number does not.
        /// </summary>
        [ProtoMember(37)]
        public int m_ReleaseDropId;
        [ProtoMember(38)]
        public string m_activityGetWay;
        [ProtoMember(39)]
        public List<int> m_AttributeAreaIdList = new List<int>();
    }
}
