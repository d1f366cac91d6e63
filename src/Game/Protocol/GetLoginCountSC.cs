/*
 * Carries two ints, getState and loginCount, as protobuf fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetLoginCountSC
    {
        [ProtoMember(1)]
        public int getState;
        [ProtoMember(2)]
        public int loginCount;
    }
}
