/*
 * Protobuf contract for one VIP privilege row: an id followed by fifteen int settings.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // VIP特权次数
    [ProtoContract]
    public class KKLocalVipPrivilegeData
    {
        /// <summary>
        /// Tags run from 1 to 16 without gaps; tag 16 is the first that needs a two-byte key.
        /// </summary>
        [ProtoMember(1)]
        public int m_privilegeId;
        [ProtoMember(2)]
        public int m_apBuyTimes;
        [ProtoMember(3)]
        public int m_pmGoldBuyTimes;
        [ProtoMember(4)]
        public int m_pmRecoveryTimes;
        [ProtoMember(5)]
        public int m_pmExtraRecoveryTimes;
        [ProtoMember(6)]
        public int m_pmHardNpcTimes;
        [ProtoMember(7)]
        public int m_wipeTimes;
        [ProtoMember(8)]
        public int m_arenaResetTimes;
        [ProtoMember(9)]
        public int m_arenaExtendChallenge;
        /// <summary>
        /// Member names keep their spelling, such as m_arenaShopRefrsshTimes; renaming one changes
        /// code references but not the wire format, which uses tags.
        /// </summary>
        [ProtoMember(10)]
        public int m_arenaShopRefrsshTimes;
        [ProtoMember(11)]
        public int m_allianceShopRefreshTimes;
        [ProtoMember(12)]
        public int m_riskerShopRefreshTimes;
        [ProtoMember(13)]
        public int m_zodiacShopRefreshTimes;
        [ProtoMember(14)]
        public int m_vipShopTimes;
        [ProtoMember(15)]
        public int m_eliteFourRaidTimes;
        [ProtoMember(16)]
        public int m_victoryRoadTimes;
    }
}
