/*
 * Pairs an exchange change type code with a target pet id.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 精灵兑换配置
    [ProtoContract]
    public class KKLocalPmStaticExchange
    {
        [ProtoMember(1)]
        public int m_changeType;
        [ProtoMember(2)]
        public int m_targetPetId;
    }
}
