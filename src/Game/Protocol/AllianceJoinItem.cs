/*
 * Protobuf-net message for one joinable alliance: id, name, level, icon, notice and handName,
 * population against applyLimit, and the applyed flag. Tags follow the field order as written, so
 * keep them fixed.
 */
using ProtoBuf;

namespace protocol
{
    // 可申请加入的公会 (AllianceJoinListSC 里的一项)
    [ProtoContract]
    public class AllianceJoinItem
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public bool applyed;
        [ProtoMember(3)]
        public int applyLimit;
        [ProtoMember(4)]
        public int currnetPop;
        [ProtoMember(5)]
        public string handName;
        [ProtoMember(6)]
        public int iconId;
        [ProtoMember(7)]
        public int level;
        [ProtoMember(8)]
        public string name;
        [ProtoMember(9)]
        public string notice;
    }
}
