/*
 * Carries one float increasePercent as field 1, encoded as a fixed 32-bit value.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FinishTradingSC
    {
        [ProtoMember(1)]
        public float increasePercent;
    }
}
