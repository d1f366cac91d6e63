/*
 * A protobuf-net message pairing an ability type with its value.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class Ability
    {
        [ProtoMember(1)]
        public int type;
        [ProtoMember(2)]
        public int value;
    }
}
