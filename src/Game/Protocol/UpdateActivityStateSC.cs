/*
 * Protobuf message wrapping one ActivityState under tag 1, null when absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class UpdateActivityStateSC
    {
        [ProtoMember(1)]
        public ActivityState activityState;
    }
}
