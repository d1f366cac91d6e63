/*
 * Request message carrying the single index of the accpay award.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class AccPayGetAwardCS
    {
        [ProtoMember(1)]
        public int index;
    }
}
