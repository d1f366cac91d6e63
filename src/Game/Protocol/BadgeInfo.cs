/*
 * Protobuf-net message pairing a badgeId with its progress value.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BadgeInfo
    {
        [ProtoMember(1)]
        public int badgeId;
        [ProtoMember(2)]
        public int progress;
    }
}
