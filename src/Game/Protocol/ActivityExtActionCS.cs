/*
 * Request message carrying only the activity id for ActivityExtAction.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ActivityExtActionCS
    {
        [ProtoMember(1)]
        public int activityId;
    }
}
