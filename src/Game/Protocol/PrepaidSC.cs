/*
 * ProtoBuf contract with crystal plus the same three VIP fields as GetVipInfoSC, but at tags 2 to
 * 4 instead of 1 to 3.
 */
using ProtoBuf;

namespace protocol
{
    [ProtoContract]
    public class PrepaidSC
    {
        [ProtoMember(1)]
        public int crystal;
        [ProtoMember(2)]
        public int vipLv;
        [ProtoMember(3)]
        public int vipNeedCrystal;
        [ProtoMember(4)]
        public float vipRate;
    }
}
