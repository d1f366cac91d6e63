/*
 * Reply message with monthCardDay and monthCardType for the month card.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BugMonthCardSC
    {
        [ProtoMember(1)]
        public int monthCardDay;
        [ProtoMember(2)]
        public int monthCardType;
    }
}
