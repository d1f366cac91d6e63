/*
 * Protobuf contract for one real-time PvP rank: a level, name, score bounds, a required level and
 * two drop ids.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 实时对战段位
    [ProtoContract]
    public class KKLocalRealPvpDataInfo
    {
        [ProtoMember(1)]
        public int m_lv;
        [ProtoMember(2)]
        public string m_name;
        [ProtoMember(3)]
        public int m_minScore;
        [ProtoMember(4)]
        public int m_maxScore;
        [ProtoMember(5)]
        public int m_rankNeedLv;
        [ProtoMember(6)]
        public int m_dailyDropId;
        [ProtoMember(7)]
        public int m_monthDropId;
    }
}
