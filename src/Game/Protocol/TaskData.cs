/*
 * Protobuf record of one task with eight int fields under tags 1 to 8; KKRewardTaskPanel compares
 * state with KKTaskItem.taskState_run and looks models up by taskId.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class TaskData
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int progress;
        [ProtoMember(3)]
        public int state;
        [ProtoMember(4)]
        public int target;
        [ProtoMember(5)]
        public int targetId;
        [ProtoMember(6)]
        public int taskId;
        [ProtoMember(7)]
        public int type;
        [ProtoMember(8)]
        public int typeId;
    }
}
