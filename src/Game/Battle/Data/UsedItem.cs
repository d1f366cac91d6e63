/*
 * A protobuf-net record of item id, count and target card id, tags 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    // 战斗中使用的道具
    [ProtoContract]
    public class UsedItem
    {
        [ProtoMember(1)]
        public int itemId;
        [ProtoMember(2)]
        public int num;
        [ProtoMember(3)]
        public long cardId;
    }
}
