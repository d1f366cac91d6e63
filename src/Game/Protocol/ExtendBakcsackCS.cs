/*
 * Carries two ints, costType and type, as protobuf fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ExtendBakcsackCS
    {
        [ProtoMember(1)]
        public int costType;
        [ProtoMember(2)]
        public int type;
    }
}
