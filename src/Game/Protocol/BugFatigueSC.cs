/*
 * Reply message carrying a single remainingBuyTimes count as an int.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BugFatigueSC
    {
        [ProtoMember(1)]
        public int remainingBuyTimes;
    }
}
