/*
 * Carries two ints, code and error, as protobuf fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetMailExtSC
    {
        [ProtoMember(1)]
        public int code;
        [ProtoMember(2)]
        public int error;
    }
}
