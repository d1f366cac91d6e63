/*
 * Request message carrying the buildingId of the building to upgrade.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BuildingUpgradeCS
    {
        [ProtoMember(1)]
        public int buildingId;
    }
}
