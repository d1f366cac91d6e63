/*
 * Chapter row: id, name, world and battle map names, a star reward block, and the levels in the
 * chapter. The reward block stays null when absent, while the level list starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 章节
    [ProtoContract]
    public class KKLocalChapterInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public string m_name;
        [ProtoMember(3)]
        public string m_worldMap;
        [ProtoMember(4)]
        public string m_battleMap;
        [ProtoMember(5)]
        public KKLocalChapterRewardInfo m_rewardInfo;
        [ProtoMember(6)]
        public List<KKLocalLevelInfo> m_levelInfoList = new List<KKLocalLevelInfo>();
    }
}
