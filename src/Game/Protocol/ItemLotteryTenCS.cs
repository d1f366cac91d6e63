/*
 * Has the same single int mode field as ItemLotteryCS, but is a separate contract type.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ItemLotteryTenCS
    {
        [ProtoMember(1)]
        public int mode;
    }
}
