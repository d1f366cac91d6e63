/*
 * Carries two ints, achCount and achIndex, as protobuf fields 1 and 2.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetAchTotalAwardSC
    {
        [ProtoMember(1)]
        public int achCount;
        [ProtoMember(2)]
        public int achIndex;
    }
}
