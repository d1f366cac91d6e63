/*
 * Carries one int areaId as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetPetIllustrationsCS
    {
        [ProtoMember(1)]
        public int areaId;
    }
}
