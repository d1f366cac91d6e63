/*
 * Carries one int index as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class FristPayGetAwardCS
    {
        [ProtoMember(1)]
        public int index;
    }
}
