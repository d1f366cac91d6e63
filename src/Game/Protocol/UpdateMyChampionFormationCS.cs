/*
 * Protobuf message wrapping one Formation under tag 1, null when absent.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class UpdateMyChampionFormationCS
    {
        [ProtoMember(1)]
        public Formation formation;
    }
}
