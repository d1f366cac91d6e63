/*
 * Reply message with the buyCount so far and the nowPower value.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BugPowerSC
    {
        [ProtoMember(1)]
        public int buyCount;
        [ProtoMember(2)]
        public int nowPower;
    }
}
