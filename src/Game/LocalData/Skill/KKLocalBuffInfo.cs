/*
 * Protobuf contract for one buff, listed in KKLocalSkillList.m_buffInfoList and embedded in each
 * KKLocalBuffContext.BuffItem.
 */
using ProtoBuf;

namespace LocalDataProto
{
    // 状态(buff)
    [ProtoContract]
    public class KKLocalBuffInfo
    {
        [ProtoMember(1)]
        public int m_id;
        [ProtoMember(2)]
        public int m_buffType;
        [ProtoMember(3)]
        public int m_buffEffectType;
        [ProtoMember(4)]
        public int m_propertyType;
        [ProtoMember(5)]
        public float m_propertyValue;
        [ProtoMember(6)]
        public float m_specialArgs;
        [ProtoMember(7)]
        public int m_time;
        [ProtoMember(8)]
        public int m_maxTime;
        /// <summary>
        /// A bool written as varint 0 or 1, read as false when absent.
        /// </summary>
        [ProtoMember(9)]
        public bool m_isAutoClearAfterBattle;
    }
}
