/*
 * Protobuf message carrying one int mode under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SummonHeroCS
    {
        [ProtoMember(1)]
        public int mode;
    }
}
