/*
 * ProtoBuf contract with a float buildingRepairSpeed, an int lightId and an int remainTime.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetTowerInfoSC
    {
        [ProtoMember(1)]
        public float buildingRepairSpeed;
        [ProtoMember(2)]
        public int lightId;
        [ProtoMember(3)]
        public int remainTime;
    }
}
