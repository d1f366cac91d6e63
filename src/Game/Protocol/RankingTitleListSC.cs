/*
 * ProtoBuf contract wrapping a list of RankingTitle entries as titles.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class RankingTitleListSC
    {
        [ProtoMember(1)]
        public List<RankingTitle> titles = new List<RankingTitle>();
    }
}
