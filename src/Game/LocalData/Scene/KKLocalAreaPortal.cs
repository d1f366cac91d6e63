/*
 * The outer type has no members; its nested AreaPortal is the row type that
 * KKLocalPMAreaInfo.m_AreaPortalList stores.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 区域传送点
    [ProtoContract]
    public class KKLocalAreaPortal
    {

        [ProtoContract]
        public class AreaPortal
        {
            [ProtoMember(1)]
            public string m_portalName;
            [ProtoMember(2)]
            public int m_areaId;
            [ProtoMember(3)]
            public string m_targetPortalName;
        }
    }
}
