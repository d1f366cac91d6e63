/*
 * ProtoBuf contract pairing an int diffLv with an int zodiacId.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ReceiveDiffLvRewardCS
    {
        [ProtoMember(1)]
        public int diffLv;
        [ProtoMember(2)]
        public int zodiacId;
    }
}
