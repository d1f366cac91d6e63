/*
 * Protobuf layout of one area's map data. Member numbers 1–3 fix the wire format, and both lists
 * start empty, so Find lookups work on maps with no NPCs or portals.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 一张场景地图的编辑数据（/Xml/RC2/PmMap/<地区id>.pb）：出生点、NPC 摆放、传送点落点
    [ProtoContract]
    public class PmMapInfo
    {
        // 传送点到达本图时的落点
        [ProtoContract]
        public class Portal
        {
            [ProtoMember(1)]
            public string m_portalName;
            /// <summary>
            /// Text form of the arrival point for the portal named m_portalName, read by
            /// PmMapDataMgr.GetPortalSubPoint.
            /// </summary>
            [ProtoMember(2)]
            public string m_subPoint;
        }

        [ProtoMember(1)]
        public string m_bornPoint;
        [ProtoMember(2)]
        public List<PmMapNpcInfo> m_mapNpcList = new List<PmMapNpcInfo>();
        [ProtoMember(3)]
        public List<Portal> m_portalList = new List<Portal>();
    }
}
