/*
 * Carries a string ext and an int goodsId as fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class CreateOrderCS
    {
        [ProtoMember(1)]
        public string ext;
        [ProtoMember(2)]
        public int goodsId;
    }
}
