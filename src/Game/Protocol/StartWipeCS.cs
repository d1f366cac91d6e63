/*
 * Protobuf message with two ints, levelId and n, under tags 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class StartWipeCS
    {
        [ProtoMember(1)]
        public int levelId;
        [ProtoMember(2)]
        public int n;
    }
}
