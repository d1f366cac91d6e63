/*
 * Protobuf record for one NPC placed in a map, matched by m_npcId when placement or stop direction
 * is looked up.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 地图里一个 NPC 的摆放：变换、碰撞盒（坐标为 "x,y,z" 文本）和回退朝向
    [ProtoContract]
    public class PmMapNpcInfo
    {
        [ProtoMember(1)]
        public int m_npcId;
        [ProtoMember(2)]
        public string m_localPosition;
        [ProtoMember(3)]
        public string m_localScale;
        [ProtoMember(4)]
        public string m_localEulerAngle;
        [ProtoMember(5)]
        public string m_colliderCenter;
        [ProtoMember(6)]
        public string m_colliderSize;
        [ProtoMember(7)]
        public string m_subColliderCenter;
        [ProtoMember(8)]
        public string m_subColliderSize;
        /// <summary>
        /// Integer form of EditorNPCDir; PmMapDataMgr casts it directly, so 0 means NONE.
        /// </summary>
        [ProtoMember(9)]
        public int m_stopDir;
    }
}
