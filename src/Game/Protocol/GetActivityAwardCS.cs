/*
 * Carries two ints, activityId and awardIndex, as protobuf fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetActivityAwardCS
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int awardIndex;
    }
}
