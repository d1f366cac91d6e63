/*
 * ProtoBuf contract with an int itemCount at tag 1 and an int itemId at tag 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SellItemCS
    {
        [ProtoMember(1)]
        public int itemCount;
        [ProtoMember(2)]
        public int itemId;
    }
}
