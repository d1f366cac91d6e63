/*
 * Reply message with one page of AllianceJoinItem entries, curPage and maxPage for paging, and
 * hasApply as an int.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AllianceJoinListSC
    {
        [ProtoMember(1)]
        public List<AllianceJoinItem> alliances = new List<AllianceJoinItem>();
        [ProtoMember(2)]
        public int curPage;
        [ProtoMember(3)]
        public int hasApply;
        [ProtoMember(4)]
        public int maxPage;
    }
}
