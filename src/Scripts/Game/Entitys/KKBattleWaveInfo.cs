/*
 * Describes one battle wave as an id, an index and a list of character entries, each entry
 * extending a character profile with stand position, display data, card data and computed
 * abilities. An entry is first built from a profile, either read from a protobuf file by name or
 * taken from the skill manager's shared profile and trimmed by a local character's skill lists.
 * SetAbilityInfo then fills abilities, name, elements and skill data from a card plus enemy or
 * character table data. GetSkillInfoList hands out new skill objects of one type.
 */
using System.Collections.Generic;
using LocalDataProto;
using protocol;
using UnityEngine;

public class KKBattleWaveInfo
{
    public int  m_id;
    public int  m_index;
    public List<Property> m_characterList = new List<Property>();

    public class Property : KKCharacterProfile
    {
        public int                       m_standPos;
        public string                    m_prefabName;
        public string                    m_characterName;
        public string                    m_iconName;
        public long                      m_hp;
        public int                       m_physicalDamage;
        public int                       m_magicalDamage;
        public float                     m_criticalRate;
        public float                     m_criticalDamage;
        public KKCharacterEntity.ClassType  m_classType;
        public KKCharacterEntity.HeroCombatType m_combatType;
        public Vector2                   m_bodyHeight; 
        public Card                      m_cardInfo;
        public KKLocalCharacterInfo      m_localCharacter;
        /// <summary>
        /// Starts as a fresh object so it is non-null before SetAbilityInfo replaces it with the
        /// computed abilities.
        /// </summary>
        public KKCharacterAbility        m_ability = new KKCharacterAbility();

        /// <summary>
        /// Removes only the first skill whose stored type number equals the given type; the break
        /// also avoids skipping an index after Remove shifts the list.
        /// </summary>
        private void RemoveSkillByType(KKSkillInfo.SkillType type)
        {
            for (int i = 0; i < m_skillInfoList.Count; i++)
            {
                if ((int)type == m_skillInfoList[i].m_eSkillType)
                {
                    m_skillInfoList.Remove(m_skillInfoList[i]);

                    break;
                }
            }
        }

        /// <summary>
        /// Enemy variant: the name comes from the enemy entry and the elements from the character
        /// row for its pet id, while the prefab name is left as it was. Every listed skill is
        /// refreshed from the active skill table at level 1.
        /// </summary>
        public void SetAbilityInfo(Card card, KKLocalEnemyInfo enemyInfo)
        {
            m_ability = KKCharacterDataMgr.GetCharacterAbility(card, enemyInfo);

            m_cardInfo  = card;

            // Writes the computed hp back into the passed card, so the card and m_ability report
            // the same hp.
            m_cardInfo.hp = m_ability.m_hp;

            m_characterName = enemyInfo.m_name;

            KKLocalCharacterInfo localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(enemyInfo.m_petId);
            m_element1 = localCharacter.m_elementType1.ToString();
            m_element2 = localCharacter.m_elementType2.ToString();

            for (int i = 0; i < m_skillInfoList.Count; i++)
            {
                KKLocalActiveSkillInfo skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(m_skillInfoList[i].m_id);

                if (skillInfo != null)
                {
                    KKSkillInfo.SetDataInfo(m_skillInfoList[i], skillInfo, 1);
                }
                else
                {
                    // A missing table row is only logged; that skill keeps its earlier data and
                    // the loop goes on.
                    Debug.LogError("Skill id not found, Id=" + m_skillInfoList[i].m_id);
                }
            }
        }

        /// <summary>
        /// Character variant of the same flow, which also takes the prefab name from the character
        /// row.
        /// </summary>
        public void SetAbilityInfo(Card card, KKLocalCharacterInfo localCharacter)
        {
            m_ability = KKCharacterDataMgr.GetCharacterAbility(card, localCharacter);

            m_prefabName    = localCharacter.m_modelName;
            m_cardInfo      = card;

            // A non-empty card name wins over the table name; an unnamed card shows the character
            // row's m_name.
            if (!string.IsNullOrEmpty(m_cardInfo.name))
            {
                m_characterName = m_cardInfo.name;
            }
            else
            {
                m_characterName = localCharacter.m_name;
            }
            m_element1 = localCharacter.m_elementType1.ToString();
            m_element2 = localCharacter.m_elementType2.ToString();

            for (int i = 0; i < m_skillInfoList.Count; i++)
            {
                KKLocalActiveSkillInfo skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(m_skillInfoList[i].m_id);

                if (skillInfo != null)
                {
                    KKSkillInfo.SetDataInfo(m_skillInfoList[i], skillInfo, 1);
                }
                else
                {
                    Debug.LogError("Skill id not found, Id=" + m_skillInfoList[i].m_id);
                }
            }
        }


        /// <summary>
        /// Applies table data and level to the first listed skill with the same id, matching by id
        /// alone; a null skillInfo changes nothing.
        /// </summary>
        void SetActiveSkillInfo(KKSkillInfo.SkillType skillType, KKLocalActiveSkillInfo skillInfo, int skillLv)
        {
            if (skillInfo != null)
            {
                for (int i = 0; i < m_skillInfoList.Count; i++)
                {
                    if (m_skillInfoList[i].m_id == skillInfo.m_id)
                    {
                        KKSkillInfo.SetDataInfo(m_skillInfoList[i], skillInfo, skillLv);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Pairs passive entries with ids in order: the first passive entry gets passiveSkillId[0],
        /// the next [1], each at the level KKSkillDataMgr reports for the card, or level 0 without
        /// a table row. With an empty id list every passive entry gets null info at level 0; once
        /// all ids are used, later passive entries stay as they are.
        /// </summary>
        void SetPassiveSkillInfo(List<int> passiveSkillId, Card card)
        {
            int j = 0;
            for (int i = 0; i < m_skillInfoList.Count; i++)
            {
                if (m_skillInfoList[i].m_eSkillType == (int)KKSkillInfo.SkillType.Passive)
                {
                    if (passiveSkillId.Count == 0 || j > passiveSkillId.Count)
                    {
                        KKLocalPassiveSkillInfo skillInfo = null;
                        KKSkillInfo.SetDataInfo(m_skillInfoList[i], skillInfo, 0);
                    }
                    else if (j < passiveSkillId.Count)
                    {
                        KKLocalPassiveSkillInfo skillInfo = KKSkillDataMgr.SharedInstance().GetPassiveSkillInfo(passiveSkillId[j]);
                        if (skillInfo != null)
                        {
                            int skillLv = KKSkillDataMgr.GetSkillLv(skillInfo.m_id, card);
                            KKSkillInfo.SetDataInfo(m_skillInfoList[i], skillInfo, skillLv);
                        }
                        else
                        {
                            KKSkillInfo.SetDataInfo(m_skillInfoList[i], skillInfo, 0);
                        }

                        j++;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list on each call from KKSkillInfo.Create results for the matching type; no
        /// match gives an empty list.
        /// </summary>
        public List<KKSkillInfo> GetSkillInfoList(KKSkillInfo.SkillType skillType)
        {
            List<KKSkillInfo> skillInfoList = new List<KKSkillInfo>();

            for (int i = 0; i < m_skillInfoList.Count; i++)
            {
                if (m_skillInfoList[i].m_eSkillType == (int)skillType)
                {
                    skillInfoList.Add(KKSkillInfo.Create(m_skillInfoList[i]));
                }
            }

            return skillInfoList;
        }

        /// <summary>
        /// Keeps only profile skills named by the character's grow list, then its study list, in
        /// those lists' order; an id named in both lists is added twice and an id missing from the
        /// profile is skipped.
        /// </summary>
        public void SetInfo(KKCharacterProfile profile, KKLocalCharacterInfo localCharacter)
        {
            m_scriptName        = profile.m_scriptName;
            m_name              = localCharacter.m_name;

            m_localCharacter    = localCharacter;

            m_bodyHeight        = KKUtils.ParseVector2(profile.m_height);

            // The x value comes from the profile string and y from the character row: if the
            // string parses to (0.5, 2) and m_height is 3, the result is (0.5, 3).
            m_bodyHeight.y = localCharacter.m_height;

            List<KKLocalCharacterGrowSkillInfo> growSkillProfile = KKCharacterDataMgr.SharedInstance().GetGrowSkillList(localCharacter.m_growSkillReference);
            List<KKLocalCharacterStudySkillInfo> studySkillProfile = KKCharacterDataMgr.SharedInstance().GetStudySkillList(localCharacter.m_studySkillReference);

            for (int i = 0; i < growSkillProfile.Count; i++)
            {
                for (int j = 0; j < profile.m_skillInfoList.Count; j++)
                {
                    if (growSkillProfile[i].m_skillId == profile.m_skillInfoList[j].m_id)
                    {
                        m_skillInfoList.Add(profile.m_skillInfoList[j]);
                        break;
                    }
                }
            }

            for (int i = 0; i < studySkillProfile.Count; i++)
            {
                for (int j = 0; j < profile.m_skillInfoList.Count; j++)
                {
                    if (studySkillProfile[i].m_skillId == profile.m_skillInfoList[j].m_id)
                    {
                        m_skillInfoList.Add(profile.m_skillInfoList[j]);
                        break;
                    }
                }
            }

            for (int i = 0; i < profile.emojiList.Count; i++)
            {
                emojiList.Add(profile.emojiList[i]);
            }
        }

        /// <summary>
        /// Copies the profile's identity, elements, hit rate and attack timing values, then appends
        /// all its skills, effects and emojis to this entry's lists, so a second call adds them
        /// again.
        /// </summary>
        public void SetInfo(KKCharacterProfile profile)
        {
            m_scriptName = profile.m_scriptName;
            m_name = profile.m_name;
            m_element1 = profile.m_element1;
            m_element2 = profile.m_element2;
            m_id = profile.m_id;
            m_hitRate = profile.m_hitRate;
            m_normalAttackAT = profile.m_normalAttackAT;
            m_normalSkillPreAT = profile.m_normalSkillPreAT;
            m_normalSkillAT = profile.m_normalSkillAT;
            m_superSkillPreAT = profile.m_superSkillPreAT;
            m_superSkillAT = profile.m_superSkillAT;
            m_combinationSkillPreAT = profile.m_combinationSkillPreAT;
            m_combinationSkillAT = profile.m_combinationSkillAT;
            m_bodyHeight = KKUtils.ParseVector2(profile.m_height);

            for (int i = 0; i < profile.m_skillInfoList.Count; i++)
            {
                m_skillInfoList.Add(profile.m_skillInfoList[i]);
            }

            for (int i = 0; i < profile.m_effectInfoList.Count; i++)
            {
                m_effectInfoList.Add(profile.m_effectInfoList[i]);
            }


            for (int i = 0; i < profile.emojiList.Count; i++)
            {
                emojiList.Add(profile.emojiList[i]);
            }
        }

        public static Property CreateFromFile(string name)
        {
            // For name "hero01" this reads "/Xml/Characters/ProfilesPb/hero01.pb".
            string strPath = string.Format("/Xml/Characters/ProfilesPb/{0}.pb", name);

            KKCharacterProfile characterProfile = new KKCharacterProfile();
            Property property = new Property();

            // Fills the fresh profile in place; SetInfo then copies its fields and lists into the
            // new entry.
            KKFileUtils.ReadPbFile<KKCharacterProfile>(strPath, characterProfile);

            property.SetInfo(characterProfile);

            return property;
        }

        public static Property CreateFromMem(KKLocalCharacterInfo localCharacter)
        {
            Property property = new Property();

            // Entries built this way start from the skill manager's shared profile, trimmed to the
            // skills this character can grow or study.
            property.SetInfo(KKSkillDataMgr.SharedInstance().GetSkillProperty(), localCharacter);

            return property;
        }
    }
}
