/*
 * Carries three ints, indexId, replyType and targetId, as protobuf fields 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FriendFightReplyCS
    {
        [ProtoMember(1)]
        public int indexId;
        [ProtoMember(2)]
        public int replyType;
        [ProtoMember(3)]
        public int targetId;
    }
}
