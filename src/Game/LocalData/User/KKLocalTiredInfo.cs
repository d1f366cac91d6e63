/*
 * Protobuf contract of three int fatigue settings, held as rows in
 * KKLocalUserData.m_tiredInfoList.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 疲劳
    [ProtoContract]
    public class KKLocalTiredInfo
    {
        [ProtoMember(1)]
        public int m_caughtPointCount;
        [ProtoMember(2)]
        public int m_encountersCost;
        [ProtoMember(3)]
        public int m_battleCompleteCost;
    }
}
