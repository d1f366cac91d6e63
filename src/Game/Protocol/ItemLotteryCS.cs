/*
 * ProtoBuf contract carrying an int mode under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ItemLotteryCS
    {
        [ProtoMember(1)]
        public int mode;
    }
}
