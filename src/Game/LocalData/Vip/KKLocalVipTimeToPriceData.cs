/*
 * Holds one row of price data selected by an action count, with paired shop or challenge ids next
 * to some prices. It is a protobuf-net contract, so every field is read and written by its
 * numbered tag.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 按次数的价格
    [ProtoContract]
    public class KKLocalVipTimeToPriceData
    {
        /// <summary>
        /// Tags must keep their numbers, because stored data is matched by tag and not by name, and
        /// renumbering one would misread existing rows.
        /// </summary>
        [ProtoMember(1)]
        public int m_actionTimes;
        [ProtoMember(2)]
        public int m_fastfFinishStarPrice;
        [ProtoMember(3)]
        public int m_hardNpcPrice;
        [ProtoMember(4)]
        public int m_pmExtendRecoveryPrice;
        [ProtoMember(5)]
        public int m_arenaResetPrice;
        [ProtoMember(6)]
        public int m_arenaShopId;
        [ProtoMember(7)]
        public int m_arenaShopPrice;
        [ProtoMember(8)]
        public int m_riskerShopId;
        [ProtoMember(9)]
        public int m_riskerShopPrice;
        [ProtoMember(10)]
        public int m_zodiacShopId;
        [ProtoMember(11)]
        public int m_zodiacShopPrice;
        [ProtoMember(12)]
        public int m_vipShopPrice;
        [ProtoMember(13)]
        public int m_eliteFourRaidId;
        [ProtoMember(14)]
        public int m_eliteFourRaidPrice;
        [ProtoMember(15)]
        public int m_realTimeArenaChallengeId;
        [ProtoMember(16)]
        public int m_realTimeArenaChallengePrice;
        [ProtoMember(17)]
        public int m_rewardQuestPrice;
    }
}
