/*
 * Root contract for the scene table; a single deserialized stream fills its eight row lists, each
 * under its own tag.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 场景表(scene.pb)
    [ProtoContract]
    public class KKLocalSceneInfo
    {
        [ProtoMember(1)]
        public List<KKLocalPMWorldInfo> m_PMWorldInfoList = new List<KKLocalPMWorldInfo>();
        /// <summary>
        /// Area rows hold their own nested portal and building lists, so this one tag carries most
        /// of the table's nesting.
        /// </summary>
        [ProtoMember(2)]
        public List<KKLocalPMAreaInfo> m_PMAreaInfoList = new List<KKLocalPMAreaInfo>();
        [ProtoMember(3)]
        public List<KKLocalPMAreaRewardInfo> m_areaRewardList = new List<KKLocalPMAreaRewardInfo>();
        [ProtoMember(4)]
        public List<KKLocalNpc> m_NpcList = new List<KKLocalNpc>();
        [ProtoMember(5)]
        public List<KKLocalNpcPet> m_NpcPetList = new List<KKLocalNpcPet>();
        [ProtoMember(6)]
        public List<KKLocalAppearPet> m_AppearPetList = new List<KKLocalAppearPet>();
        [ProtoMember(7)]
        public List<KKLocalPokeHunterInfo> m_PokeHuntersList = new List<KKLocalPokeHunterInfo>();
        /// <summary>
        /// The tags end at 8; a new list must take a fresh tag and not reuse one.
        /// </summary>
        [ProtoMember(8)]
        public List<KKLocalUnLockCondition> m_UnLockConditionList = new List<KKLocalUnLockCondition>();
    }
}
