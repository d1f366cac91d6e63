/*
 * ProtoBuf contract with a message string, its int msgType and a loopCount.
 */
using ProtoBuf;

namespace protocol
{
    // 跑马灯公告 (GetNoticeSC 里的一项)
    [ProtoContract]
    public class NoticeMsg
    {
        [ProtoMember(1)]
        public int loopCount;
        [ProtoMember(2)]
        public string msg;
        [ProtoMember(3)]
        public int msgType;
    }
}
