/*
 * Request message asking for one page of joinable alliances by reqPage.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AllianceJoinListCS
    {
        [ProtoMember(1)]
        public int reqPage;
    }
}
