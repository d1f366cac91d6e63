/*
 * Request message carrying the allianceId of the alliance applied to.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ApplyForAllianceCS
    {
        [ProtoMember(1)]
        public int allianceId;
    }
}
