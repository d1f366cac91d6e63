/*
 * Request message answering one applicant: the accept flag plus targetId.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ApplyForAllianceRetCS
    {
        [ProtoMember(1)]
        public bool accept;
        [ProtoMember(2)]
        public int targetId;
    }
}
