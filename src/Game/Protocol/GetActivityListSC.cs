/*
 * Holds an activityList of ActivityInfo entries as field 1; it starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetActivityListSC
    {
        [ProtoMember(1)]
        public List<ActivityInfo> activityList = new List<ActivityInfo>();
    }
}
