/*
 * ProtoBuf contract carrying one areaReceivedRewards string, a field SceneSC also has at tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ReceiveAreaRewardSC
    {
        [ProtoMember(1)]
        public string areaReceivedRewards;
    }
}
