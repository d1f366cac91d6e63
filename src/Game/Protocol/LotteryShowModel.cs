/*
 * ProtoBuf contract pairing an int lotteryId with a showPicRes string.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class LotteryShowModel
    {
        [ProtoMember(1)]
        public int lotteryId;
        [ProtoMember(2)]
        public string showPicRes;
    }
}
