/*
 * ProtoBuf contract wrapping a list of PVPAction entries.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PVPRoundActionsSC
    {
        [ProtoMember(1)]
        public List<PVPAction> actions = new List<PVPAction>();
    }
}
