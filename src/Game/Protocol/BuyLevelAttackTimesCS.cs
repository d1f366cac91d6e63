/*
 * Request message carrying the levelId whose attack times are bought.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BuyLevelAttackTimesCS
    {
        [ProtoMember(1)]
        public int levelId;
    }
}
