/*
 * Reply message carrying the list of AllianceRankingInfo items, empty by default.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AllianceRankingSC
    {
        [ProtoMember(1)]
        public List<AllianceRankingInfo> items = new List<AllianceRankingInfo>();
    }
}
