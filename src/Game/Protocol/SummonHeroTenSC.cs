/*
 * Protobuf message holding a list of LotteryMsg entries, starting empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SummonHeroTenSC
    {
        [ProtoMember(1)]
        public List<LotteryMsg> lotterys = new List<LotteryMsg>();
    }
}
