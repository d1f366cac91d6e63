/*
 * Protobuf contract holding only a single int quest id under tag 1.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 剧情任务(quest.pb)
    [ProtoContract]
    public class KKLocalQusetInfo
    {
        [ProtoMember(1)]
        public int m_QuestId;
    }
}
