/*
 * Protobuf-net message describing one activity: ids and type codes, display texts, an icon, start
 * and end dates sent as strings, and requirement and reward lists. Tags 1 to 19 follow the
 * alphabetical order of the field names, so a new field needs a fresh tag rather than an insertion
 * that shifts the others.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    // 活动配置 (GetActivityListSC 里的一项)
    [ProtoContract]
    public class ActivityInfo
    {
        [ProtoMember(1)]
        public int activityClass;
        [ProtoMember(2)]
        public int activityCondition;
        [ProtoMember(3)]
        public string activityDateDescription;
        [ProtoMember(4)]
        public string activityEndDate;
        [ProtoMember(5)]
        public string activityIcon;
        [ProtoMember(6)]
        public int activityId;
        [ProtoMember(7)]
        public string activityIntro;
        [ProtoMember(8)]
        public string activityName;
        [ProtoMember(9)]
        public int activitySpeArgs;
        [ProtoMember(10)]
        public string activityStartDate;
        [ProtoMember(11)]
        public string activityTips;
        [ProtoMember(12)]
        public int activityType;
        /// <summary>
        /// The four lists start empty, never null, when the server omits them.
        /// </summary>
        [ProtoMember(13)]
        public List<string> requireStr = new List<string>();
        [ProtoMember(14)]
        public List<string> requireText = new List<string>();
        [ProtoMember(15)]
        public List<DropItems> rewardDrops = new List<DropItems>();
        [ProtoMember(16)]
        public List<int> rewardRequire = new List<int>();
        /// <summary>
        /// The three timeInDay strings are separate tags 17 to 19 rather than a repeated field, so
        /// a fourth one would need tag 20.
        /// </summary>
        [ProtoMember(17)]
        public string timeInDay_1;
        [ProtoMember(18)]
        public string timeInDay_2;
        [ProtoMember(19)]
        public string timeInDay_3;
    }
}
