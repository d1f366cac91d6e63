/*
 * ProtoBuf contract with an openings string and a list of RankingTypeItem entries.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class RankingsSC
    {
        [ProtoMember(1)]
        public string openings;
        [ProtoMember(2)]
        public List<RankingTypeItem> typeItems = new List<RankingTypeItem>();
    }
}
