/*
 * Protobuf contract of three float fury gains, held once as
 * KKLocalSkillList.m_superKillFuryGenInfo.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 怒气获取
    [ProtoContract]
    public class KKLocalFuryGenInfo
    {
        [ProtoMember(1)]
        public float m_normalAtkAdd;
        [ProtoMember(2)]
        public float m_normalSkillAdd;
        [ProtoMember(3)]
        public float m_combineSkillAdd;
    }
}
