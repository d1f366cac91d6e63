/*
 * Protobuf message carrying one int mode under tag 1, like SummonHeroCS.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class SummonHeroTenCS
    {
        [ProtoMember(1)]
        public int mode;
    }
}
