/*
 * Protobuf contract for one badge unlock condition: an id and one int argument.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 徽章解锁条件
    [ProtoContract]
    public class KKBadgeConditionInfo
    {
        [ProtoMember(1)]
        public int m_unLockId;
        [ProtoMember(2)]
        public int m_unLockArges_1;
    }
}
