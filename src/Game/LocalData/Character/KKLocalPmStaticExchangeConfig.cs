/*
 * Exchange settings: a maximum energy value and a refresh cost number.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 精灵兑换花费
    [ProtoContract]
    public class KKLocalPmStaticExchangeConfig
    {
        [ProtoMember(1)]
        public int m_maxEnergy;
        [ProtoMember(2)]
        public int m_refreshCostNum;
    }
}
