/*
 * Protobuf contract for one quest row in KKLocalQuestCntx.m_taskList, using unprefixed member
 * names unlike most other tables. Apart from three strings and one bool, every member is an int
 * that reads 0 when absent.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 任务
    [ProtoContract]
    public class KKLocalTaskInfo
    {
        [ProtoMember(1)]
        public int questId;
        [ProtoMember(2)]
        public string questName;
        [ProtoMember(3)]
        public string questDescription;
        [ProtoMember(4)]
        public int questType;
        [ProtoMember(5)]
        public int questQuality;
        [ProtoMember(6)]
        public int questNeedLv;
        [ProtoMember(7)]
        public int preQuestId;
        [ProtoMember(8)]
        public int nextQuestId;
        /// <summary>
        /// The condition type is text, not an int code, so any comparison against it is a string
        /// comparison.
        /// </summary>
        [ProtoMember(9)]
        public string conditionType;
        [ProtoMember(10)]
        public int conditionArgs;
        [ProtoMember(11)]
        public int conditionArgs2;
        [ProtoMember(12)]
        public int conditionArgsNum;
        [ProtoMember(13)]
        public int completeNpc;
        [ProtoMember(14)]
        public bool isAutoComplete;
        /// <summary>
        /// From tag 16 on, each field key takes two bytes.
        /// </summary>
        [ProtoMember(15)]
        public int questDrop;
        [ProtoMember(16)]
        public int questAchivementPoint;
        [ProtoMember(17)]
        public int questTips;
        [ProtoMember(18)]
        public int questDialogBefore;
        [ProtoMember(19)]
        public int questDialogMiddle;
        [ProtoMember(20)]
        public int questDialogAfter;
    }
}
