/*
 * Carries one int titleId as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class ChooseTitleIdCS
    {
        [ProtoMember(1)]
        public int titleId;
    }
}
