/*
 * ProtoBuf contract pairing an int chapterId with an int step.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ReceiveChapterRewardCS
    {
        [ProtoMember(1)]
        public int chapterId;
        [ProtoMember(2)]
        public int step;
    }
}
