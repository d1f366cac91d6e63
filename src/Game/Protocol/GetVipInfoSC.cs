/*
 * ProtoBuf contract with a VIP level, the crystal amount needed and a float rate.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class GetVipInfoSC
    {
        [ProtoMember(1)]
        public int vipLv;
        [ProtoMember(2)]
        public int vipNeedCrystal;
        [ProtoMember(3)]
        public float vipRate;
    }
}
