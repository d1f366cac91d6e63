/*
 * Root contract for the quest table; one deserialized stream fills task, daily and achievement
 * lists and a single nested reward config.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 任务表(allQuest.pb)
    [ProtoContract]
    public class KKLocalQuestCntx
    {
        [ProtoMember(1)]
        public List<KKLocalTaskInfo> m_taskList = new List<KKLocalTaskInfo>();
        [ProtoMember(2)]
        public List<KKLocalDailyQuestInfo> m_dailyList = new List<KKLocalDailyQuestInfo>();
        [ProtoMember(3)]
        public List<KKLocalAchievementInfo> m_achievementList = new List<KKLocalAchievementInfo>();
        /// <summary>
        /// Has no initializer, so it is null when the file has no tag 4.
        /// </summary>
        [ProtoMember(4)]
        public RewardConfig m_rewardConfig;

        // 派遣任务配置
        [ProtoContract]
        public class RewardConfig
        {
            [ProtoMember(1)]
            public int m_rewardFinishNum;
        }
    }
}
