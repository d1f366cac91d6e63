using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class RankingTypeItem
    {
        [ProtoMember(1)]
        public List<RankingItem> rankingItems = new List<RankingItem>();
        [ProtoMember(2)]
        public int type;
    }
}
