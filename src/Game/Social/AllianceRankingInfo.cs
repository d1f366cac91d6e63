/*
 * Protobuf message whose getType and scope accompany a list of nested RankingItem records, each
 * with eight area, name, icon, level and score fields. The list starts empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

// 公会排行榜的一页（按排行类型和范围区分）
[ProtoContract]
public class AllianceRankingInfo
{
    // 排行里的一个公会
    [ProtoContract]
    public class RankingItem
    {
        [ProtoMember(1)]
        public int areaId;
        [ProtoMember(2)]
        public int currnetPop;
        [ProtoMember(3)]
        public string handName;
        [ProtoMember(4)]
        public int iconId;
        [ProtoMember(5)]
        public int level;
        [ProtoMember(6)]
        public string name;
        [ProtoMember(7)]
        public int rankScore;
        [ProtoMember(8)]
        public int sort;
    }

    [ProtoMember(1)]
    public int getType;
    [ProtoMember(2)]
    public List<RankingItem> rankings = new List<RankingItem>();
    [ProtoMember(3)]
    public int scope;
}
