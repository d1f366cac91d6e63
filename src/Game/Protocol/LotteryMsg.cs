/*
 * ProtoBuf contract with cardId, count, itemId and a 64-bit petId.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class LotteryMsg
    {
        [ProtoMember(1)]
        public int cardId;
        [ProtoMember(2)]
        public int count;
        [ProtoMember(3)]
        public int itemId;
        [ProtoMember(4)]
        public long petId;
    }
}
