/*
 * Protobuf message carrying one int pushState under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    // 好友红点推送
    [ProtoContract]
    public class FriendPush
    {
        [ProtoMember(1)]
        public int pushState;
    }
}
