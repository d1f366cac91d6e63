/*
 * Holds an activityState list of ActivityState entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetActivityStateSC
    {
        [ProtoMember(1)]
        public List<ActivityState> activityState = new List<ActivityState>();
    }
}
