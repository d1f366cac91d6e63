/*
 * Reply message carrying the upgraded Building in its building field.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class BuildingUpgradeSC
    {
        [ProtoMember(1)]
        public Building building;
    }
}
