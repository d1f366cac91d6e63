/*
 * Table row linking an unlock condition id to the item that satisfies it.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 坐骑解锁条件：需要合成的道具（Personality.pb）
    [ProtoContract]
    public class KKMountConditionInfo
    {
        [ProtoMember(1)]
        public int m_unlockConditionId;     // 对应 KKMountInfo.m_mountCondition
        [ProtoMember(2)]
        public int m_itemId;                // 解锁道具，由碎片锻造合成
    }
}
