/*
 * Root message of the character table. It bundles rows for characters, enemies, level exp,
 * upgrade, improve, star, lottery, evolution, reset, skill unlocks, personalities and exchange
 * into one protobuf object, so a single deserialize call yields every list. Each list starts
 * empty, so a missing section reads as empty rather than null. Rows refer to each other only by
 * integer id, so any lookup by id is built outside this type.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace LocalDataProto
{
    // 精灵表(pets.pb)
    [ProtoContract]
    public class KKLocalCharacterList
    {
        /// <summary>
        /// Tags 1 to 17 fix each list's place in the stored data. Give new lists unused numbers and
        /// keep the existing ones as they are.
        /// </summary>
        [ProtoMember(1)]
        public List<KKLocalCharacterInfo> m_characterList = new List<KKLocalCharacterInfo>();
        [ProtoMember(2)]
        public List<KKLocalEnemyInfo> m_enemyList = new List<KKLocalEnemyInfo>();
        /// <summary>
        /// Nothing here sorts these rows by m_lv; their order is whatever the data holds.
        /// </summary>
        [ProtoMember(3)]
        public List<KKLocalCharacterLvExp> m_lvExpList = new List<KKLocalCharacterLvExp>();
        [ProtoMember(4)]
        public List<KKLocalCharacterUpgradeCond> m_upgradeCondList = new List<KKLocalCharacterUpgradeCond>();
        [ProtoMember(5)]
        public List<KKLocalCharacterImproveCond> m_improveCondList = new List<KKLocalCharacterImproveCond>();
        [ProtoMember(6)]
        public List<KKLocalCharacterStarCond> m_starCondList = new List<KKLocalCharacterStarCond>();
        [ProtoMember(7)]
        public List<KKLocalCharacterLotteryInfo> m_lotteryList = new List<KKLocalCharacterLotteryInfo>();
        [ProtoMember(8)]
        public List<KKLocalCharacterStarUpgradeCntx> m_starUpgradeCntxList = new List<KKLocalCharacterStarUpgradeCntx>();
        [ProtoMember(9)]
        public List<KKLocalCharacterStarUpgradeAbility> m_starUpgradeAbilityList = new List<KKLocalCharacterStarUpgradeAbility>();
        [ProtoMember(10)]
        public List<KKLocalPersonality> m_personalityList = new List<KKLocalPersonality>();
        [ProtoMember(11)]
        public List<KKLocalCharacterEvolutionCond> m_characterEvolutionList = new List<KKLocalCharacterEvolutionCond>();
        [ProtoMember(12)]
        public List<KKLocalCharacterUpgradeAblityList> m_upgradeAblityList = new List<KKLocalCharacterUpgradeAblityList>();
        [ProtoMember(13)]
        public List<KKLocalCharacterResetInfo> m_characterResetList = new List<KKLocalCharacterResetInfo>();
        [ProtoMember(14)]
        public List<KKLocalCharacterGrowSkillInfo> m_characterGrowSkillList = new List<KKLocalCharacterGrowSkillInfo>();
        [ProtoMember(15)]
        public List<KKLocalCharacterStudySkillInfo> m_characterStudySkillList = new List<KKLocalCharacterStudySkillInfo>();
        [ProtoMember(16)]
        public List<KKLocalPmStaticExchangeConfig> m_staticExchangeConfigList = new List<KKLocalPmStaticExchangeConfig>();
        [ProtoMember(17)]
        public List<KKLocalPmStaticExchange> m_staticExchangeList = new List<KKLocalPmStaticExchange>();
    }
}
