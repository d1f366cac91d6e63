/*
 * Protobuf message with two ints, difficultyLevel and levelId, under tags 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class StartLevelCS
    {
        [ProtoMember(1)]
        public int difficultyLevel;
        [ProtoMember(2)]
        public int levelId;
    }
}
