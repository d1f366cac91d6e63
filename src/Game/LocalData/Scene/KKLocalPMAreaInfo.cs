/*
 * Protobuf contract for one field area row in KKLocalSceneInfo.m_PMAreaInfoList, combining display
 * strings, numeric settings and two nested lists of portals and buildings.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 野外区域
    [ProtoContract]
    public class KKLocalPMAreaInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public int m_worldId;
        [ProtoMember(3)]
        public string m_areaName;
        [ProtoMember(4)]
        public string m_areaDescription;
        [ProtoMember(5)]
        public string m_areaIcon;
        [ProtoMember(6)]
        public int m_areaType;
        [ProtoMember(7)]
        public int m_uiOrder;
        [ProtoMember(8)]
        public int m_areaTagRotation;
        [ProtoMember(9)]
        public int m_areaSpePokemon;
        /// <summary>
        /// A float, stored as a 4-byte fixed32 value rather than a varint.
        /// </summary>
        [ProtoMember(10)]
        public float m_appearRate;
        [ProtoMember(11)]
        public int m_autoReturnAreaId;
        [ProtoMember(12)]
        public int m_AreaRewardId;
        [ProtoMember(13)]
        public int m_AtlasRewardId;
        [ProtoMember(14)]
        public string m_bgmRes;
        [ProtoMember(15)]
        public string m_battleMap;
        [ProtoMember(16)]
        public string m_battleSkyBox;
        /// <summary>
        /// Tags 17 and 18 are past 15, so each list element carries a two-byte field key.
        /// </summary>
        [ProtoMember(17)]
        public List<KKLocalAreaPortal.AreaPortal> m_AreaPortalList = new List<KKLocalAreaPortal.AreaPortal>();
        /// <summary>
        /// Each building entry may hold a null m_buildingPos; see KKLocalSceneBuildings.
        /// </summary>
        [ProtoMember(18)]
        public List<KKLocalSceneBuildings> m_BuildingsList = new List<KKLocalSceneBuildings>();
    }
}
