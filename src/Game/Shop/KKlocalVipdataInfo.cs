/*
 * Protobuf container for three lists of local VIP tables, under tags 1 to 3; each starts empty, so
 * a missing tag gives an empty list rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // VIP 特权表（vipPrivilege.pb）
    [ProtoContract]
    public class KKlocalVipdataInfo
    {
        [ProtoMember(1)]
        public List<KKLocalVipPrivilegeData> m_vipPrivilegeList = new List<KKLocalVipPrivilegeData>();
        [ProtoMember(2)]
        public List<KKLocalVipTimeToPriceData> m_vipTimeToPriceList = new List<KKLocalVipTimeToPriceData>();
        [ProtoMember(3)]
        public List<KKLocalGoldToPriceData> m_goldToPriceList = new List<KKLocalGoldToPriceData>();
    }
}
