/*
 * ProtoBuf contract carrying one int remainingRecoverTime under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class RecoverFatigueSC
    {
        [ProtoMember(1)]
        public int remainingRecoverTime;
    }
}
