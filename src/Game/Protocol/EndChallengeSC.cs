/*
 * Carries three ints, glory, level and score, as protobuf fields 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class EndChallengeSC
    {
        [ProtoMember(1)]
        public int glory;
        [ProtoMember(2)]
        public int level;
        [ProtoMember(3)]
        public int score;
    }
}
