/*
 * ProtoBuf contract with task and achievement counters, an Int64 serverTime and a list of TaskData
 * entries.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetTaskListSC
    {
        [ProtoMember(1)]
        public int achCount;
        [ProtoMember(2)]
        public int achIndex;
        [ProtoMember(3)]
        public int optionalCount;
        [ProtoMember(4)]
        public int optionalRefreshCount;
        /// <summary>
        /// This type does not fix the unit of the 64-bit value.
        /// </summary>
        [ProtoMember(5)]
        public long serverTime;
        [ProtoMember(6)]
        public int taskCount;
        [ProtoMember(7)]
        public int taskIndex;
        /// <summary>
        /// The list starts empty, so a message without tag 8 entries gives an empty list, not null.
        /// </summary>
        [ProtoMember(8)]
        public List<TaskData> taskList = new List<TaskData>();
    }
}
