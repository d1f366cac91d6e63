/*
 * Protobuf message with the same single Formation field as UpdateMyChampionFormationCS.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class UpdateMyChampionFormationSC
    {
        [ProtoMember(1)]
        public Formation formation;
    }
}
