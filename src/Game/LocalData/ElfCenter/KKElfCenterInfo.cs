/*
 * Root message of the elf center table. It holds five independent lists of nested row types:
 * skins, skin conditions, reset prices, guild founding rows and guild grades. Each list starts
 * empty. The nested types hold only ints, floats and strings, so none of their fields can be a
 * null nested object.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 精灵中心表(ElfCenter.pb)
    [ProtoContract]
    public class KKElfCenterInfo
    {
        [ProtoMember(1)]
        public List<CharacterSkin> m_CharacterSkinList = new List<CharacterSkin>();
        [ProtoMember(2)]
        public List<SkinCondition> m_SkinConditionList = new List<SkinCondition>();
        [ProtoMember(3)]
        public List<PmReset> m_ResetList = new List<PmReset>();
        [ProtoMember(4)]
        public List<EstablishGuild> m_EstablishGuildist = new List<EstablishGuild>();
        [ProtoMember(5)]
        public List<Guild> m_Guildist = new List<Guild>();

        /// <summary>
        /// One skin row: id, display order, name, type code, a resource string and an unlock
        /// condition id.
        /// </summary>
        [ProtoContract]
        public class CharacterSkin
        {
            [ProtoMember(1)]
            public int m_SkinId;
            [ProtoMember(2)]
            public int m_SkinOrder;
            [ProtoMember(3)]
            public string m_SkinName;
            [ProtoMember(4)]
            public int m_SkinType;
            [ProtoMember(5)]
            public string m_SkinResource;
            [ProtoMember(6)]
            public int m_SkinUnlockCodition;
        }

        /// <summary>
        /// Holds an action count, a recovery id with its price, and a refresh price.
        /// </summary>
        [ProtoContract]
        public class SkinCondition
        {
            [ProtoMember(1)]
            public int m_actionTimes;
            [ProtoMember(2)]
            public int m_pmExtendRecoveryId;
            [ProtoMember(3)]
            public int m_pmExtendRecoveryPrice;
            [ProtoMember(4)]
            public int m_aceTrainerRefreshPrice;
        }

        /// <summary>
        /// Reset price row keyed by an order number, with a float return value beside the int
        /// price.
        /// </summary>
        [ProtoContract]
        public class PmReset
        {
            [ProtoMember(1)]
            public int m_PmResetOrder;
            [ProtoMember(2)]
            public int m_PmResetPrice;
            [ProtoMember(3)]
            public float m_PmResetReturn;
        }

        /// <summary>
        /// Guild founding row: player level, a cost number and an m_applyGuild value.
        /// </summary>
        [ProtoContract]
        public class EstablishGuild
        {
            [ProtoMember(1)]
            public int m_playerLv;
            [ProtoMember(2)]
            public int m_costNumber;
            [ProtoMember(3)]
            public int m_applyGuild;
        }

        /// <summary>
        /// Guild grade row: the grade, a member count, a vice president count, and the level needed
        /// for the next grade.
        /// </summary>
        [ProtoContract]
        public class Guild
        {
            [ProtoMember(1)]
            public int m_guildGrade;
            [ProtoMember(2)]
            public int m_guildNumber;
            [ProtoMember(3)]
            public int m_vicePresidentNumber;
            [ProtoMember(4)]
            public int m_nextGradeLv;
        }
    }
}
