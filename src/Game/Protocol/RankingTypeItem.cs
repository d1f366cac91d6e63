/*
 * ProtoBuf contract with a RankingItem list at tag 1 and an int type at tag 2.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 一种排行榜及其名次 (RankingsSC.typeItems)
    [ProtoContract]
    public class RankingTypeItem
    {
        [ProtoMember(1)]
        public List<RankingItem> rankingItems = new List<RankingItem>();
        [ProtoMember(2)]
        public int type;
    }
}
