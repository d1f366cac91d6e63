/*
 * Root contract for the personality table; one deserialized stream fills its six row lists, each
 * under its own tag.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 个性表(Personality.pb)
    [ProtoContract]
    public class KKPersonalityInfo
    {
        [ProtoMember(1)]
        public List<KKBadgeInfo> m_badgeInfoList = new List<KKBadgeInfo>();
        /// <summary>
        /// The member keeps the spelling m_badgeConditonList; the data file matches its tag, 2, not
        /// its name.
        /// </summary>
        [ProtoMember(2)]
        public List<KKBadgeConditionInfo> m_badgeConditonList = new List<KKBadgeConditionInfo>();
        [ProtoMember(3)]
        public List<KKTitleInfo> m_TitleList = new List<KKTitleInfo>();
        [ProtoMember(4)]
        public List<KKMountInfo> m_MountList = new List<KKMountInfo>();
        [ProtoMember(5)]
        public List<KKMountConditionInfo> m_MountConditionList = new List<KKMountConditionInfo>();
        [ProtoMember(6)]
        public List<KKChampionChestInfo> m_championChestList = new List<KKChampionChestInfo>();
    }
}
