/*
 * Protobuf contract for one area unlock condition made of three ints, each 0 when absent.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 区域解锁条件
    [ProtoContract]
    public class KKLocalUnLockCondition
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public int m_lvCondition;
        [ProtoMember(3)]
        public int m_taskId;
    }
}
