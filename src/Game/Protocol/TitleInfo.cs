/*
 * Protobuf record pairing an int titleId with a long titleTimeLimit.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class TitleInfo
    {
        [ProtoMember(1)]
        public int titleId;
        [ProtoMember(2)]
        public long titleTimeLimit;
    }
}
