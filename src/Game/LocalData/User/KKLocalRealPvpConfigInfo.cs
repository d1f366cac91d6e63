/*
 * Protobuf contract holding one time-of-day string, kept unparsed as text.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 实时对战开放时间
    [ProtoContract]
    public class KKLocalRealPvpConfigInfo
    {
        [ProtoMember(1)]
        public string m_timeInDay;
    }
}
