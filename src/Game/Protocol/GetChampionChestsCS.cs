/*
 * Carries one int chestId as protobuf field 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetChampionChestsCS
    {
        [ProtoMember(1)]
        public int chestId;
    }
}
