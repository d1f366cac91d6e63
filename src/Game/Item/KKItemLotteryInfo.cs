/*
 * Config row from items.pb: an item of a given lottery type, limited to players whose level lies
 * between the two bounds.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 铁匠铺抽取配方的道具表（items.pb）
    [ProtoContract]
    public class KKItemLotteryInfo
    {
        [ProtoMember(1)]
        public int m_itemId;
        [ProtoMember(2)]
        public int m_lotteryType;       // 抽取类型
        [ProtoMember(3)]
        public int m_accountLvMin;      // 玩家等级下限
        [ProtoMember(4)]
        public int m_accountLvMax;      // 玩家等级上限
    }
}
