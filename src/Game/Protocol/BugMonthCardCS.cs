/*
 * Request message carrying the month card type as an int.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BugMonthCardCS
    {
        [ProtoMember(1)]
        public int type;
    }
}
