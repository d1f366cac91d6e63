/*
 * Protobuf contract of six int daily quest settings, held as rows in KKLocalQuestCntx.m_dailyList.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 每日任务配置
    [ProtoContract]
    public class KKLocalDailyQuestInfo
    {
        [ProtoMember(1)]
        public int dailyQuestRefreshTime;
        [ProtoMember(2)]
        public int dailyQuestRefreshNum;
        [ProtoMember(3)]
        public int dailyQuestTotalCount;
        /// <summary>
        /// Three numbered drop members under tags 4 to 6, not a list; adding a fourth needs a new
        /// tag.
        /// </summary>
        [ProtoMember(4)]
        public int dailyQuestSpeDrop_1;
        [ProtoMember(5)]
        public int dailyQuestSpeDrop_2;
        [ProtoMember(6)]
        public int dailyQuestSpeDrop_3;
    }
}
