/*
 * Chapter star chests. Each reward pairs the number of stars needed with a reward id, and the list
 * is empty when a chapter has none.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 章节星级宝箱
    [ProtoContract]
    public class KKLocalChapterRewardInfo
    {
        [ProtoMember(1)]
        public List<Reward> m_rewardList = new List<Reward>();

        [ProtoContract]
        public class Reward
        {
            [ProtoMember(1)]
            public int m_needStars;
            [ProtoMember(2)]
            public int m_rewardId;
        }
    }
}
