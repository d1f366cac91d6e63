/*
 * ProtoBuf contract carrying one int buildingId under tag 1.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class RecoverBuildingCS
    {
        [ProtoMember(1)]
        public int buildingId;
    }
}
