/*
 * Loads the skill, buff and combine-skill tables once through LoadLocalData and serves lookups
 * from them through a lazily created shared instance. Most getters scan a list linearly and return
 * the first match, or null when nothing matches. The static description builders fill numbered
 * placeholders in a skill's text with its base value and a level-scaled bonus taken from the
 * upgrade tables. The static fury getters read the shared instance's fury table directly, so
 * SharedInstance and then LoadLocalData must both have run before any lookup or fury call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using protocol;
using LocalDataProto;
using LitJson;

public class KKSkillDataMgr
{
    /// <summary>
    /// Raw fury gains from the table are divided by this to get a fraction of the bar, so a gain of
    /// 50 becomes 0.05.
    /// </summary>
    public const float CST_MAX_SUPER_SKILL_FURY = 1000f;
    public const int CST_MAX_USABLE_SKILL_AMOUNT = 4;
    /// <summary>
    /// Created on the first SharedInstance call; the static fury getters read it directly and would
    /// dereference null before that call.
    /// </summary>
    private static KKSkillDataMgr m_self;

    private List<KKLocalActiveSkillInfo> m_activeSkillList;
    private List<KKLocalPassiveSkillInfo> m_passiveSkillList;
    private List<KKLocalCombineSkillInfo> m_combineSkillInfoList;
    private List<KKLocalCombineSkillUpgradeInfo> m_combineSkillUpgradeList;
    private List<KKLocalBuffInfo> m_buffInfoList;
    private List<KKLocalBuffContext> m_buffContextList;
    private KKLocalFuryGenInfo m_superSkillFuryGenInfo;
    private List<KKLocalSkillUpgradeCondInfo> m_skillUpgradeCondList;
    private List<KKLocalSkillUpgradeValue> m_skillUpgradeValueList;

    private KKBattleWaveInfo.Property m_skillProperty;

    /// <summary>
    /// Rows read from a CSV file; only the first column of each row is compared, against a skill id
    /// written as text.
    /// </summary>
    private List<string[]> m_notSupportSkillList = new List<string[]>();

    public KKSkillDataMgr()
    {

    }

    public static KKSkillDataMgr SharedInstance()
    {
        if (m_self == null)
        {
            m_self = new KKSkillDataMgr();
        }

        return m_self;
    }

    /// <summary>
    /// Replaces every table reference with the freshly read file contents, so lists handed out
    /// earlier keep pointing at the old data. All list lookups below throw on a null list if this
    /// has not run.
    /// </summary>
    public void LoadLocalData()
    {
        KKLocalSkillList skillInfoList = new KKLocalSkillList();
        KKFileUtils.ReadPbFile<KKLocalSkillList>("/Xml/RC2/skill.pb", skillInfoList);

        m_activeSkillList = skillInfoList.m_activeSkillList;
        m_passiveSkillList = skillInfoList.m_passiveSkillList;
        m_combineSkillInfoList = skillInfoList.m_combineSkillList;
        m_combineSkillUpgradeList = skillInfoList.m_combineSkillUpgradeList;
        m_superSkillFuryGenInfo = skillInfoList.m_superKillFuryGenInfo;
        m_buffInfoList = skillInfoList.m_buffInfoList;
        m_buffContextList = skillInfoList.m_buffListIdContextList;
        m_skillUpgradeCondList = skillInfoList.m_skillUpgradeCondList;
        m_skillUpgradeValueList = skillInfoList.m_skillUpgradeValueList;

        // The shared monster property file supplies the protocol-side skill list used by
        // GetProfSkillInfo and the emoji list.
        m_skillProperty = KKBattleWaveInfo.Property.CreateFromFile("PM_Monster_Common");

        KKFileUtils.ReadCSVFile(m_notSupportSkillList, "/Xml/Characters/Data/NotSupportSkills.txt");
    }

    /// <summary>
    /// Returns the first entry whose id matches, or null. The description builders dereference the
    /// result without a null check, so every skill's upgrade id must be present in this table.
    /// </summary>
    public KKLocalSkillUpgradeValue GetSkillUpgradeValue(int upgradeId)
    {
        for (int i = 0; i < m_skillUpgradeValueList.Count; ++i)
        {
            if (m_skillUpgradeValueList[i].m_id == upgradeId)
            {
                return m_skillUpgradeValueList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The table is indexed by level, starting at level 1. Levels of 1 or below clamp to entry 0,
    /// so both 0 and -5 return the first entry. A level past the table end logs an error and
    /// returns null, so with 10 entries level 11 gives null.
    /// </summary>
    public KKLocalSkillUpgradeCondInfo GetSkillUpgradeCondInfo(int skillLv)
    {
        int index = skillLv - 1;
        if (index < 0)
        {
            index = 0;
        }

        if (index >= 0 && index < m_skillUpgradeCondList.Count)
        {
            return m_skillUpgradeCondList[index];
        }

        Debug.LogError("GetSkillUpgradeCondInfo, out of range....skillLv=" + skillLv);
        return null;
    }

    public KKLocalActiveSkillInfo GetActiveSkillInfo(int skillId)
    {
        for (int i = 0; i < m_activeSkillList.Count; ++i)
        {
            if (skillId == m_activeSkillList[i].m_id)
            {
                return m_activeSkillList[i];
            }
        }

        return null;
    }

    public KKLocalPassiveSkillInfo GetPassiveSkillInfo(int skillId)
    {
        for (int i = 0; i < m_passiveSkillList.Count; ++i)
        {
            if (skillId == m_passiveSkillList[i].m_id)
            {
                return m_passiveSkillList[i];
            }
        }

        return null;
    }

    //根据集合技等级获取升级加成的信息
    public KKLocalCombineSkillUpgradeInfo GetCombineSkillUpgradeInfo(int level)
    {
        if (level <= 0)
            return null;

        if (level - 1 < m_combineSkillUpgradeList.Count)
            return m_combineSkillUpgradeList[level - 1];
        else
            return null;
    }

    //根据集合技等级获取buff增加值
    public float GetCombineSkillBuffUpgradeValue(int level)
    {
        if (level > 0)
        {
            return m_combineSkillUpgradeList[level - 1].m_buffValueBonus;
        }

        Debug.LogError("GetCombineSkillBuffUpgradeValue, level <= 0");
        return 0.0f;
    }

    //根据集合技等级，获得集合技伤害增加值
    public int GetCombineSkillDmgUpgradeValue(int level)
    {
        if (level > 0)
        {
            return m_combineSkillUpgradeList[level - 1].m_damageBonus;
        }

        Debug.LogError("GetCombineSkillDmgUpgradeValue, level <= 0");
        return 0;
    }

    //传入id
    public int GetCombineSkillDmgUpgradeValueById(int id)
    {
        int combineLevel = 1;

        List<CombineSkillInfo> list = KKCharacterDataMgr.SharedInstance().GetFetterIntimacyList();
        for (int i = 0; i < list.Count; ++i)
        {
            if (id == list[i].groupId)
            {
                combineLevel = list[i].level;
                break;
            }
        }

        return GetCombineSkillDmgUpgradeValue(combineLevel);
    }

    /// <summary>
    /// Each table row is one level, so the row count is the highest level.
    /// </summary>
    public int GetMaxCombineSkillLevel()
    {
        return m_combineSkillUpgradeList.Count;
    }

    public List<KKLocalCombineSkillInfo> GetCombineSkillInfoList()
    {
        return m_combineSkillInfoList;
    }

    public int GetCombineSkillGroupId(int cardId)
    {
        // do nothing
        return 0;
    }

    /// <summary>
    /// The card's own combination reference only gates the search and is not used to pick the
    /// group. Within each group, the first-character list is checked before the second, and the
    /// first group that contains the card wins. Returns null for an unknown card or one whose
    /// reference is 0 or less.
    /// </summary>
    public KKLocalCombineSkillInfo GetCombineSkillInfo(int cardId)
    {
        KKLocalCharacterInfo localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardId);

        if (localCharacter == null)
        {
            return null;
        }

        if (localCharacter.m_combinationSkillReference > 0)
        {
            // do not use groupId
            for (int i = 0; i < m_combineSkillInfoList.Count; ++i)
            {
                for (int j = 0; j < m_combineSkillInfoList[i].m_firstCharacterInfoList.Count; ++j)
                {
                    if (cardId == m_combineSkillInfoList[i].m_firstCharacterInfoList[j].m_id)
                    {
                        return m_combineSkillInfoList[i];
                    }
                }

                for (int j = 0; j < m_combineSkillInfoList[i].m_secondCharacterInfoList.Count; ++j)
                {
                    if (cardId == m_combineSkillInfoList[i].m_secondCharacterInfoList[j].m_id)
                    {
                        return m_combineSkillInfoList[i];
                    }
                }
            }
        }

        return null;
    }

    public KKLocalCombineSkillInfo GetCombineSkillInfoByGroupId(int groupId)
    {
        for (int i = 0; i < m_combineSkillInfoList.Count; ++i)
        {
            if (m_combineSkillInfoList[i].m_groupId == groupId)
                return m_combineSkillInfoList[i];
        }

        return null;
    }

    /// <summary>
    /// Resolves the card id to its local character first. The overload below dereferences that
    /// character, so an unknown card id throws there instead of returning null.
    /// </summary>
    public KKLocalActiveSkillInfo GetCsActiveSkillInfo(int cardId)
    {
        KKLocalCharacterInfo localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardId);
        return GetCsActiveSkillInfo(localCharacter);
    }

    public KKLocalActiveSkillInfo GetCsActiveSkillInfo(KKLocalCharacterInfo localCharacter)
    {
        // Only characters with a positive combination reference have a combine skill. The group's
        // skill id is then resolved in the active skill table, which may itself give null.
        if (localCharacter.m_combinationSkillReference > 0)
        {
            KKLocalCombineSkillInfo combineSkillInfo = GetCombineSkillInfo(localCharacter.m_id);
            if (combineSkillInfo != null)
            {
                return GetActiveSkillInfo(combineSkillInfo.m_skillId);
            }
        }

        return null;
    }

    public KKLocalBuffInfo GetBuffInfo(int id)
    {
        for (int i = 0; i < m_buffInfoList.Count; ++i)
        {
            if (m_buffInfoList[i].m_id == id)
            {
                return m_buffInfoList[i];
            }
        }

        return null;
    }

    //通过buff列表id，获取buff id列表
    public List<KKLocalBuffInfo> GetBuffInfoList(int buffListId)
    {
        List<KKLocalBuffInfo> list = new List<KKLocalBuffInfo>();

        for (int i = 0; i < m_buffContextList.Count; ++i)
        {
            if (m_buffContextList[i].m_contextId == buffListId)
            {
                for (int j = 0; j < m_buffContextList[i].m_buffList.Count; ++j)
                {
                    if (m_buffContextList[i].m_buffList[j].m_info != null)
                    {
                        list.Add(m_buffContextList[i].m_buffList[j].m_info);
                    }
                }
                
                break;
            }
        }

        return list;
    }

    public static bool CheckIsSkillUpgraded(KKLocalActiveSkillInfo skillInfo, int newStarLv)
    {
        // do nothing
        return false;
    }

    public static bool CheckIsSkillUpgraded(KKLocalPassiveSkillInfo skillInfo, int newStarLv)
    {
        // do nothing
        return false;
    }

    /// <summary>
    /// Clamps to 0, so levels 0 and 1 both show no bonus and level 3 scales the per-level increment
    /// by 2.
    /// </summary>
    public static string GetSkillDesc(KKLocalActiveSkillInfo skillInfo, int skillLv)
    {
        StringBuilder skillDesc = new StringBuilder(skillInfo.m_desc);

        int changeLv = skillLv - 1;
        if (changeLv < 0)
        {
            changeLv = 0;
        }

        // Result is used without a null check, so the skill's upgrade id must exist in the upgrade
        // value table.
        KKLocalSkillUpgradeValue upgradeValue = SharedInstance().GetSkillUpgradeValue(skillInfo.m_skillUpgradeId);

        float value = skillInfo.m_value;
        // Example: m_extraValue 5 at level 3 gives 10, shown as "+10" after rounding.
        float extraValue = upgradeValue.m_extraValue * changeLv;

        if (extraValue > 0)
        {
            // When the text has "{0}%", the bonus is placed after the percent sign, e.g.
            // "30%([00ff00]+10[-])" for a value of 0.3. The base value is always shown multiplied
            // by 100, and the bonus is wrapped in a green [00ff00]…[-] colour tag.
            if (skillInfo.m_desc.Contains("{0}%"))
            {
                skillDesc.Replace("{0}%", string.Format("{0}%([00ff00]+{1:#0.#}[-])", value * 100, Mathf.RoundToInt(extraValue)));
            }
            else
            {
                skillDesc.Replace("{0}", string.Format("{0}([00ff00]+{1:#0.#}[-])", value * 100, Mathf.RoundToInt(extraValue)));
            }
        }
        else
        {
            // With no bonus only the bare "{0}" is replaced, so a following "%" in the text stays
            // as written.
            skillDesc.Replace("{0}", string.Format("{0}", value * 100));
        }

        //替换buff值
        if (skillInfo.m_buffContext != null)
        {
            //buff1
            if (skillInfo.m_buffContext.m_buffList[0].m_info != null && skillInfo.m_buffContext.m_buffList[0].m_info.m_id > 0)
            {
                value = skillInfo.m_buffContext.m_buffList[0].m_info.m_propertyValue;
                // Buff bonuses are stored as fractions and shown times 100: 0.02 per level at
                // level 4 gives 0.06, shown as "+6".
                extraValue = upgradeValue.m_buffValueList[0].m_value * changeLv;
                if (extraValue > 0)
                {
                    skillDesc.Replace("{1}", string.Format("{0}([00ff00]+{1:#0.#}[-])", value * 100, extraValue * 100));
                }
                else
                {
                    skillDesc.Replace("{1}", string.Format("{0}", value * 100));
                }
            }

            //buff2
            if (skillInfo.m_buffContext.m_buffList[1].m_info != null && skillInfo.m_buffContext.m_buffList[1].m_info.m_id > 0)
            {
                value = skillInfo.m_buffContext.m_buffList[1].m_info.m_propertyValue;
                extraValue = upgradeValue.m_buffValueList[1].m_value * changeLv;
                if (extraValue > 0)
                {
                    skillDesc.Replace("{2}", string.Format("{0}([00ff00]+{1}[-])", value * 100, extraValue * 100));
                }
                else
                {
                    skillDesc.Replace("{2}", string.Format("{0}", value * 100));
                }
            }

            //buff3
            if (skillInfo.m_buffContext.m_buffList[2].m_info != null && skillInfo.m_buffContext.m_buffList[2].m_info.m_id > 0)
            {
                value = skillInfo.m_buffContext.m_buffList[2].m_info.m_propertyValue;
                extraValue = upgradeValue.m_buffValueList[2].m_value * changeLv;
                if (extraValue > 0)
                {
                    skillDesc.Replace("{3}", string.Format("{0}([00ff00]+{1:#0.#}[-])", value * 100, extraValue * 100));
                }
                else
                {
                    skillDesc.Replace("{3}", string.Format("{0}", value * 100));
                }
            }

            //buff4
            if (skillInfo.m_buffContext.m_buffList[3].m_info != null && skillInfo.m_buffContext.m_buffList[3].m_info.m_id > 0)
            {
                value = skillInfo.m_buffContext.m_buffList[3].m_info.m_propertyValue;
                extraValue = upgradeValue.m_buffValueList[3].m_value * changeLv;
                if (extraValue > 0)
                {
                    skillDesc.Replace("{4}", string.Format("{0}([00ff00]+{1:#0.#}[-])", value * 100, extraValue * 100));
                }
                else
                {
                    skillDesc.Replace("{4}", string.Format("{0}", value * 100));
                }
            }
        }

        return skillDesc.ToString();
    }

    /// <summary>
    /// Passive skills take their base value from the first ability entry, so that list must not be
    /// empty. The level clamp and upgrade lookup follow the same rules as the active overload.
    /// </summary>
    public static string GetSkillDesc(KKLocalPassiveSkillInfo skillInfo, int skillLv)
    {
        StringBuilder skillDesc = new StringBuilder(skillInfo.m_desc);

        int changeLv = skillLv - 1;
        if (changeLv < 0)
        {
            changeLv = 0;
        }

        KKLocalSkillUpgradeValue upgradeValue = SharedInstance().GetSkillUpgradeValue(skillInfo.m_skillUpgradeId);

        float value = skillInfo.m_abilityList[0].m_value;
        float extraValue = upgradeValue.m_extraValue * changeLv;
        if (extraValue > 0)
        {
            if (skillInfo.m_desc.Contains("{0}%"))
            {
                skillDesc.Replace("{0}%", string.Format("{0}%([00ff00]+{1:#0.#}[-])", value * 100, extraValue * 100));
            }
            else
            {
                skillDesc.Replace("{0}", string.Format("{0}([00ff00]+{1:#0.#}[-])", value * 100, extraValue * 100));
            }
        }
        else
        {
            //buff增加描述
            extraValue = upgradeValue.m_buffValueList[0].m_value * changeLv;

            if (extraValue > 0)
            {
                if (skillInfo.m_desc.Contains("{0}%"))
                {
                    skillDesc.Replace("{0}%", string.Format("{0}([00ff00]+{1:#0.#}[-]%)", value * 100, extraValue * 100));
                }
                else
                {
                    skillDesc.Replace("{0}", string.Format("{0}([00ff00]+{1:#0.#}[-])", value * 100, extraValue * 100));
                }
            }
            else
            {
                skillDesc.Replace("{0}", string.Format("{0}", value * 100));
            }
        }

        return skillDesc.ToString();
    }

    /// <summary>
    /// Combine skills take their bonuses from the combine upgrade table by group level, not from
    /// the per-skill upgrade value. Because of the bounds rule in the two getters, skillLevel must
    /// lie between 1 and GetMaxCombineSkillLevel.
    /// </summary>
    public static string GetCombineSkillDesc(KKLocalActiveSkillInfo skillInfo, int skillLevel)
    {
        StringBuilder skillDesc = new StringBuilder(skillInfo.m_desc);

        //skill info
        float value = skillInfo.m_value;
        //upgrade level
        float extraValue = SharedInstance().GetCombineSkillBuffUpgradeValue(skillLevel);
        //skill dmg bonus
        int extraDmgValue = SharedInstance().GetCombineSkillDmgUpgradeValue(skillLevel);

        if (extraDmgValue > 0)
        {
            // The damage bonus is appended after "{0}%" as a localized string formatted with the
            // bonus, so only text that contains "{0}%" gets this replacement.
            skillDesc.Replace("{0}%", string.Format("{0}%{1}", value * 100, string.Format(Localization.Get("COMBINE_SKILL_DMG_BONUS"), extraDmgValue)));
        }
        else
        {
            skillDesc.Replace("{0}", string.Format("{0}", value * 100));
        }

        //替换buff值
        if (skillInfo.m_buffContext != null)
        {
            //buff1
            if (skillInfo.m_buffContext.m_buffList[0].m_info != null && skillInfo.m_buffContext.m_buffList[0].m_info.m_id > 0)
            {
                value = skillInfo.m_buffContext.m_buffList[0].m_info.m_propertyValue;

                // The same level-wide buff bonus applies to every buff slot, rounded to a whole
                // percent: 0.045 becomes 4.5 and is shown as "+4".
                if (extraValue > 0)
                {
                    skillDesc.Replace("{1}", string.Format("{0}([00ff00]+{1}[-])", value * 100, Mathf.RoundToInt(extraValue * 100)));
                }
                else
                {
                    skillDesc.Replace("{1}", string.Format("{0}", value * 100));
                }
            }

            //buff2
            if (skillInfo.m_buffContext.m_buffList[1].m_info != null && skillInfo.m_buffContext.m_buffList[1].m_info.m_id > 0)
            {
                value = skillInfo.m_buffContext.m_buffList[1].m_info.m_propertyValue;

                if (extraValue > 0)
                {
                    skillDesc.Replace("{2}", string.Format("{0}([00ff00]+{1}[-])", value * 100, Mathf.RoundToInt(extraValue * 100)));
                }
                else
                {
                    skillDesc.Replace("{2}", string.Format("{0}", value * 100));
                }
            }

            //buff3
            if (skillInfo.m_buffContext.m_buffList[2].m_info != null && skillInfo.m_buffContext.m_buffList[2].m_info.m_id > 0)
            {
                value = skillInfo.m_buffContext.m_buffList[2].m_info.m_propertyValue;

                if (extraValue > 0)
                {
                    skillDesc.Replace("{3}", string.Format("{0}([00ff00]+{1}[-])", value * 100, Mathf.RoundToInt(extraValue * 100)));
                }
                else
                {
                    skillDesc.Replace("{3}", string.Format("{0}", value * 100));
                }
            }

            //buff4
            if (skillInfo.m_buffContext.m_buffList[3].m_info != null && skillInfo.m_buffContext.m_buffList[3].m_info.m_id > 0)
            {
                value = skillInfo.m_buffContext.m_buffList[3].m_info.m_propertyValue;

                if (extraValue > 0)
                {
                    skillDesc.Replace("{4}", string.Format("{0}([00ff00]+{1}[-])", value * 100, Mathf.RoundToInt(extraValue * 100)));
                }
                else
                {
                    skillDesc.Replace("{4}", string.Format("{0}", value * 100));
                }
            }
        }

        return skillDesc.ToString();
    }

    /// <summary>
    /// All fury getters read the table through the static field, so they need SharedInstance and
    /// LoadLocalData to have run first.
    /// </summary>
    public static float GetNormalAttackFury()
    {
        return (float)m_self.m_superSkillFuryGenInfo.m_normalAtkAdd / CST_MAX_SUPER_SKILL_FURY;
    }

    public static float GetCriticalAttackFury()
    {
        return (float)m_self.m_superSkillFuryGenInfo.m_normalAtkAdd / CST_MAX_SUPER_SKILL_FURY;
    }

    public static float GetNormalSkillFury()
    {
        return (float)m_self.m_superSkillFuryGenInfo.m_normalSkillAdd / CST_MAX_SUPER_SKILL_FURY;
    }

    public static float GetKillFury()
    {
        return (float)m_self.m_superSkillFuryGenInfo.m_normalSkillAdd / CST_MAX_SUPER_SKILL_FURY;
    }

    public static float GetCombineSkillFury()
    {
        return (float)m_self.m_superSkillFuryGenInfo.m_combineSkillAdd / CST_MAX_SUPER_SKILL_FURY;
    }

    /// <summary>
    /// Gives damage as a fraction of the given HP, e.g. 250 damage against 1000 HP gives 0.25. The
    /// division is in double, so an HP of 0 yields infinity or NaN rather than an exception.
    /// </summary>
    public static float GetBeHitedFury(float damage, long defaultHp)
    {
        return (float)(damage / (double)defaultHp);
    }

    /// <summary>
    /// Group ids are paired so that the icon number is (groupId + 1) / 2: group 7 gives "4" and 30
    /// gives "15". Ids outside 1 to 30 give an empty string.
    /// </summary>
    public static string GetCombinationSkillIcon(int groupId)
    {
        string iconName = string.Empty;
        switch (groupId)
        {
            case 1:
            case 2:
                iconName = "1";
                break;
            case 3:
            case 4:
                iconName = "2";
                break;
            case 5:
            case 6:
                iconName = "3";
                break;
            case 7:
            case 8:
                iconName = "4";
                break;
            case 9:
            case 10:
                iconName = "5";
                break;
            case 11:
            case 12:
                iconName = "6";
                break;
            case 13:
            case 14:
                iconName = "7";
                break;
            case 15:
            case 16:
                iconName = "8";
                break;
            case 17:
            case 18:
                iconName = "9";
                break;
            case 19:
            case 20:
                iconName = "10";
                break;
            case 21:
            case 22:
                iconName = "11";
                break;
            case 23:
            case 24:
                iconName = "12";
                break;
            case 25:
            case 26:
                iconName = "13";
                break;
            case 27:
            case 28:
                iconName = "14";
                break;
            case 29:
            case 30:
                iconName = "15";
                break;
            default:
                break;
        }

        return iconName;
    }

    /// <summary>
    /// Returns the level of the first card skill whose id matches, or 0 when the card does not have
    /// that skill.
    /// </summary>
    public static int GetSkillLv(int skillId, protocol.Card cardInfo)
    {
        for (int i = 0; i < cardInfo.skills.Count; ++i)
        {
            if (cardInfo.skills[i].skillId == skillId)
            {
                return cardInfo.skills[i].level;
            }
        }

        return 0;
    }

    //新增方法，通过技能id, 获取技能对应的数据(配置在协议中)
    public KKCharacterProfSkillInfo GetProfSkillInfo(int skillId)
    {
        for (int i = 0; i < m_skillProperty.m_skillInfoList.Count; ++i)
        {
            if (m_skillProperty.m_skillInfoList[i].m_id == skillId)
            {
                return m_skillProperty.m_skillInfoList[i];
            }
        }

        return null;
    }

    //新增方法，通过技能id，返回播放所需的所有数据(配置在本地)
    //通过技能id, 获取技能对应的数据(配置在协议中)
    //通过技能id，获取技能的id，效果，机制配置(配置在服务器的lua文件中)
    public KKSkillInfo CreateSkillInfo(int skillId)
    {
        KKCharacterProfSkillInfo skillInfoTemp = GetProfSkillInfo(skillId);

        if (skillInfoTemp != null)
        {
            KKSkillInfo skillInfo = KKSkillInfo.Create(skillInfoTemp);

            KKLocalActiveSkillInfo localSkillInfo = GetActiveSkillInfo(skillId);
            KKSkillInfo.SetDataInfo(skillInfo, localSkillInfo, 1);

            return skillInfo;
        }

        return null;
    }

    public KKBattleWaveInfo.Property GetSkillProperty()
    {
        return m_skillProperty;
    }

    public List<KKCharacterEmojiInfo> GetEmojiInfoList()
    {
        return m_skillProperty.emojiList;
    }

    /// <summary>
    /// Compares exact text, so skill 1001 matches a first column of "1001" but not "01001" or "
    /// 1001". Rows with an empty first column are skipped, and every row must have at least one
    /// column.
    /// </summary>
    public bool IsSkillNotSupportInRealPvp(int skillId)
    {
        for (int i = 0; i < m_notSupportSkillList.Count; ++i)
        {
            if (!string.IsNullOrEmpty(m_notSupportSkillList[i][0]) && m_notSupportSkillList[i][0].Equals(skillId.ToString()))
            {
                return true;
            }
        }

        return false;
    }
}

/// <summary>
/// Plain data record with public fields and no behaviour of its own.
/// </summary>
public class KKSoundInfo
{
    public int m_id;
    public string m_path;
    public float m_delay;
    public bool m_isPreAction;
}
