/*
 * Protobuf pair of a potion item id and how many were used.
 */
using ProtoBuf;

namespace protocol
{
    // 使用的经验药水及数量
    [ProtoContract]
    public class CardUpgradeUsingItem
    {
        [ProtoMember(1)]
        public int itemId;
        [ProtoMember(2)]
        public int num;
    }
}
