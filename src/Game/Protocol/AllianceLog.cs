using ProtoBuf;

namespace protocol
{
    // 公会日志 (AllianceLogListSC 里的一项), logTime 为 1970 年起的秒数
    [ProtoContract]
    public class AllianceLog
    {
        [ProtoMember(1)]
        public string content;
        [ProtoMember(2)]
        public long logTime;
    }
}
