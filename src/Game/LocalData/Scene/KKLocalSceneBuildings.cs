/*
 * Protobuf contract for one area building, held in KKLocalPMAreaInfo.m_BuildingsList, with a
 * nested Position and four camera offsets.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 区域建筑
    [ProtoContract]
    public class KKLocalSceneBuildings
    {
        [ProtoMember(1)]
        public string m_buildingsName;
        [ProtoMember(2)]
        public int m_buildingType;
        /// <summary>
        /// Has no initializer, so this is null when the row has no tag 3; a Position that is
        /// present but empty gives 0, 0, 0.
        /// </summary>
        [ProtoMember(3)]
        public Position m_buildingPos;
        [ProtoMember(4)]
        public string m_entranceName;
        [ProtoMember(5)]
        public string m_exitName;
        [ProtoMember(6)]
        public float m_cameraOffSetLeft;
        [ProtoMember(7)]
        public float m_cameraOffSetRight;
        [ProtoMember(8)]
        public float m_cameraOffSetTop;
        [ProtoMember(9)]
        public float m_cameraOffSetBottom;

        [ProtoContract]
        public class Position
        {
            [ProtoMember(1)]
            public float x;
            [ProtoMember(2)]
            public float y;
            [ProtoMember(3)]
            public float z;
        }
    }
}
