/*
 * Protobuf message holding a list of VipReward records, starting empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class VipAwardSC
    {
        [ProtoMember(1)]
        public List<VipReward> vipReward = new List<VipReward>();
    }
}
