/*
 * Reply message carrying the list of ApplyForAllianceItem applicants, empty when none are sent.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ApplyForAllianceListSC
    {
        [ProtoMember(1)]
        public List<ApplyForAllianceItem> items = new List<ApplyForAllianceItem>();
    }
}
