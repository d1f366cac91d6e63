/*
 * Protobuf contract of three int gold purchase settings, each 0 when absent.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 点金
    [ProtoContract]
    public class KKLocalGoldToPriceData
    {
        [ProtoMember(1)]
        public int m_goldBuyTimes;
        [ProtoMember(2)]
        public int m_costCount;
        [ProtoMember(3)]
        public int m_goldGetCount;
    }
}
