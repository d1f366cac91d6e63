/*
 * Protobuf contract of four int stamina settings, held as rows in KKLocalUserData.m_apInfoList.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 体力
    [ProtoContract]
    public class KKLocalApInfo
    {
        [ProtoMember(1)]
        public int m_maxMaxAp;
        [ProtoMember(2)]
        public int m_currLvMaxAp;
        [ProtoMember(3)]
        public int m_apPerLvAdd;
        [ProtoMember(4)]
        public int m_apRecoverTime;
    }
}
