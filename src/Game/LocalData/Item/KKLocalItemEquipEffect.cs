/*
 * Protobuf contract for one carried-item effect row, embedded in KKLocalItemInfo as
 * m_equipEffectInfo, mixing int codes, float coefficients and a list of required ids.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 携带道具效果
    [ProtoContract]
    public class KKLocalItemEquipEffect
    {
        [ProtoMember(1)]
        public int m_equipmentType;
        [ProtoMember(2)]
        public int m_elementType;
        [ProtoMember(3)]
        public List<int> m_requirePokemonIdList = new List<int>();
        /// <summary>
        /// Float members are written as 4-byte fixed32 values rather than varints.
        /// </summary>
        [ProtoMember(4)]
        public float m_skillIncreaseCoe;
        [ProtoMember(5)]
        public int m_abilityIncType;
        [ProtoMember(6)]
        public float m_abilityIncLv;
        [ProtoMember(7)]
        public float m_abilityIncPercent;
        [ProtoMember(8)]
        public int m_buffId;
        [ProtoMember(9)]
        public float m_buffHitRate;
    }
}
