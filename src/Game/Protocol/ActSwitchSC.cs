/*
 * Reply message carrying the ActSwitchInfo list, empty when none are sent.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ActSwitchSC
    {
        [ProtoMember(1)]
        public List<ActSwitchInfo> actSwitchInfo = new List<ActSwitchInfo>();
    }
}
