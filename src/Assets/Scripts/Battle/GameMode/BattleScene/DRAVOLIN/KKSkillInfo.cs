/*
 * Holds one battle skill's runtime state and the rules that read or change it. Create and
 * SkillRealClone build a KKSkillInfo from skill data, with the current PP set to the maximum. The
 * SetDataInfo overloads and SetCsDataInfo copy table rows (active, passive and combine-skill data)
 * into a KKCharacterProfSkillInfo, including its buff slots and those of its bullets. During a
 * battle, the instance methods track PP, adjust m_skillPower against a target, and clear an
 * unfinished continuous-skill buffer from m_owner. The static predicates sort SkillId values into
 * the sets that copy or repeat effects must exclude.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LocalDataProto;

//技能基类
public class KKSkillInfo: KKCharacterProfSkillInfo {
    /// <summary>
    /// In the code below, no method reads this limit. The number of self buffs actually written
    /// depends on how many slots m_buffInfoList already holds.
    /// </summary>
    public const int CST_MAX_SELF_BUFF_AMOUNT = 2;//技能加自己的buff数量限制

    /// <summary>
    /// HandleContinusSkillFaild reads the owner's buffers through this reference, so it must be set
    /// before that method is called. Create and SkillRealClone leave it null.
    /// </summary>
    public KKCharacterEntity m_owner;//该技能的拥有者
    /// <summary>
    /// Create and SkillRealClone set this to m_maxPPVal, so every new copy starts at full PP.
    /// ConsumePP lowers it one step at a time and stops at 0. IsCanBeUsed reports false once it
    /// reaches 0.
    /// </summary>
    public int m_currPPVal;//当前PP值
    /// <summary>
    /// Create and SkillRealClone do not copy this flag, so a fresh copy always starts with it
    /// false.
    /// </summary>
    private bool m_isCopyByMetronome;
    /// <summary>
    /// ConsumePP and IsCanBeUsed below do not read this flag. It only takes effect where other code
    /// reads it.
    /// </summary>
    private bool m_noComsumePPValue = false;//不消耗pp值
    /// <summary>
    /// The copy methods do not carry this public flag over, so a cloned skill starts with it false.
    /// </summary>
    public bool StartByOtherSKill = false;

    public KKSkillInfo()
    {
    }

    public bool CopyByMetronome { get { return m_isCopyByMetronome; } set { m_isCopyByMetronome = value; } }

    public bool NoComsumePPValue { get { return m_noComsumePPValue; } set { m_noComsumePPValue = value; } }

    /// <summary>
    /// The values are stored as plain ints in m_modeList. IsHitVitalpartSkill and
    /// HandleContinusSkillFaild search that list for E_EASY_HIT_HEART and E_TURN_BY_TURN_ATK.
    /// </summary>
    public enum MoveMode
    {
        E_NORMAL = 0,//普通攻击
        E_COMBO_ATK = 1,//连续攻击
        E_STATIC_DMG_ATK = 2,//定额伤害
        E_ONE_HIT_KILL = 3,//一击必杀
        E_TURN_BY_TURN_ATK = 4,//延时攻击 持续
        E_MEELEE_ATK = 5,//近程攻击
        E_FOCUS_ENERGY_ATK = 6,//积攒攻击
        E_STAY_STRAIT = 7,//保持直线
        E_ABSORB = 8,//吸收
        E_MOVE_FIRST = 9,//先攻
        E_SOUND = 10,//声音技能
        E_ENTER_DMG = 11,//入场伤害
        E_EASY_HIT_HEART = 12,//易切中要害
        E_COMBINE = 13,//融合技能
        E_THORNS = 14,//必中反击
        E_SPIRIT = 15,//精神
        E_FORCE_ESCAPE = 16,//强制脱离
        E_MUST_HIT = 17,//必中
    }

    /// <summary>
    /// SetDataInfo compares localInfo.m_classType against the int values of E_PHYSICAL and
    /// E_SPECIAL to choose an effect type. A row with any other class value keeps its previous
    /// effect type.
    /// </summary>
    public enum ClassType
    {
        E_PHYSICAL = 1,//物理攻击
        E_SPECIAL = 2,//特殊攻击
        E_STATUS = 3,//辅助
        E_MAX = 4,
        /// <summary>
        /// The aliases share values with the E_ names, so Physic == E_PHYSICAL and both cast to 1.
        /// </summary>
        Physic = E_PHYSICAL,
        Magic = E_SPECIAL,
        Effect = E_STATUS,
    }
    //皮肤属性
    public enum AttackType
    {
        /// <summary>
        /// Skills store this value as an int in m_eAttackType. Of this file's code, only
        /// SetCsDataInfo assigns a value, and only E_RANGE_RAND_ONE_BY_ONE, for priority 12.
        /// </summary>
        E_MEELEE_FRONT = 1,//近战 前排                        甩尾
        E_MEELEE_MIDDLE = 2,//近战 中间排                      水泡
        E_MEELEE_BACK = 3,//近战 后排                          无屈挠
        E_RANGE_FRONT = 4,//远战 前排                          火花
        E_HEALING_ONE = 5,//治愈 单体                          新月之舞
        E_HEALING_ALL = 6,//治愈  群体BUFF                     斗魂
        E_HEALING_ONE_FOR_ALL = 7,//先治疗自身，再向全队施放BUFF，并对原地技能目标给予伤害       报恩
        E_RANGE_RAND_ONE_BY_ONE = 8,//随机对敌方发动攻击                                  众怒
        E_MEELEE_FRONT_NEED_PRE = 9,//前进发动近战]                                      踩踏
        E_MAX = 10
    }

    /// <summary>
    /// The setters store these as ints in m_eEffectType. SetDataInfo only picks E_PYSICAL_ATTACK or
    /// E_MAGICAL_ATTACK. SetCsDataInfo can also pick E_HEALING, E_BUFF or E_DEBUFF.
    /// </summary>
    public enum EffectType
    {
        E_PYSICAL_ATTACK = 1,//物理攻击
        E_PYSICAL_BUFF_ATTACK = 2,//物理Buff攻击
        E_PYSICAL_DEBUFF_ATTACK = 3,//物理Debuff攻击
        E_MAGICAL_ATTACK = 4,//魔法攻击
        E_MAGICAL_BUFF_ATTACK = 5,//魔法Buff攻击
        E_MAGICAL_DEBUFF_ATTACK = 6,//魔法Debuff攻击
        E_BUFF = 7,//增益
        E_DEBUFF = 8,//负面
        E_HEALING = 9,//治疗,
        E_MAX = 10,
    }

    //技能类型
    public enum SkillType
    {
        /// <summary>
        /// Several names share a value: ACTIVE_SKILL equals E_ACTIVE_SKILL (0) and Passive equals
        /// E_PASSIVE_SKILL (6). E_NONE_SKILL is negative and lies outside the 0 to E_MAX range.
        /// </summary>
        E_ACTIVE_SKILL = 0,
        E_NORMAL_ATTACK = 1,//普攻
        E_CRITICAL_ATTACK = 2,//暴击
        E_NORMAL_SKILL = 3,//技能攻击
        E_SUPER_SKILL = 4,//必杀技
        E_COMBINATION_SKILL = 5,//组合技能
        E_PASSIVE_SKILL = 6,
        E_FOR_DEFAULT_EFFECT_ONLY = 999,//for effect only
        E_NONE_SKILL = -1,
        ACTIVE_SKILL = E_ACTIVE_SKILL,
        Passive = E_PASSIVE_SKILL,
        E_MAX = 1000
    }

    //技能特效翻转方式
    public enum BoxTrailFlipType
    {
        FLIP_ALL = 1,//整体翻转，否则只翻转刀光
    }

    //技能机制（m_modeList）
    public enum SkillMode
    {
        FRIEND_MODE = 20,//以同伴为目标
    }

    //技能目标
    public enum TargetType
    {
        E_PLAYER = 0,
        E_ENEMY = 1,
        E_MAX = 2
    }

    /// <summary>
    /// The copy comes from Create, so it shares the bullet, buff and effect entries of this skill
    /// and starts at full PP, not at this skill's current PP.
    /// </summary>
    public KKSkillInfo Clone()
    {
        return Create(this);
    }

	// 真实拷贝一份不包含类对象的
	public KKSkillInfo SkillRealClone() {
        KKSkillInfo newSkill = new KKSkillInfo ();
        List<KKCharacterProfBuffInfo> buffInfoArray = new List<KKCharacterProfBuffInfo>();
        List<KKCharacterProfBulletInfo> bulletArray = new List<KKCharacterProfBulletInfo>();


        // The scalar fields copied here match those in Create. A field added to one copy method
        // needs adding to the other as well.
        newSkill.m_id = this.m_id;
        newSkill.m_name = this.m_name;
        newSkill.m_eSkillType = this.m_eSkillType;
        newSkill.m_eEffectType = this.m_eEffectType;
        newSkill.m_eAttackType = this.m_eAttackType;
        newSkill.m_damagePercent = this.m_damagePercent;
        newSkill.m_extraDamage = this.m_extraDamage;
        newSkill.m_healing = this.m_healing;
        newSkill.m_furyPercent = this.m_furyPercent;
        newSkill.m_targetOffset = this.m_targetOffset;
        newSkill.m_csCharacterIndex = this.m_csCharacterIndex;
        newSkill.m_trigRate = this.m_trigRate;
        newSkill.m_maxBuffTarget = this.m_maxBuffTarget;
        newSkill.m_prefabName = this.m_prefabName;
        newSkill.m_attackPriority = this.m_attackPriority;
        newSkill.m_qteAnim = this.m_qteAnim;
        newSkill.m_elementType = this.m_elementType;
        newSkill.m_classType = this.m_classType;
        //Bullet
        for (int i = 0; i < this.m_bulletList.Count; ++i)
        {
            // Each cloned bullet goes into a local list first and is appended in one AddRange
            // afterwards. The order of m_bulletList is kept, so a slot index means the same bullet
            // in both skills.
            KKCharacterProfBulletInfo profBulletInfo = KKGameUtils.BulletClone(this.m_bulletList[i]);
            bulletArray.Add(profBulletInfo);
        }
        newSkill.m_bulletList.AddRange(bulletArray);

        //Buff info
        for (int i = 0; i < this.m_buffInfoList.Count; ++i)
        {
            // m_buffInfoList entries are objects whose fields the setters assign in place. Cloning
            // them here lets SetDataInfo change this copy's buffs without touching the source
            // skill's.
            KKCharacterProfBuffInfo profBuffInfo = KKGameUtils.BufferClone(this.m_buffInfoList[i]);
            buffInfoArray.Add(profBuffInfo);
        }

        newSkill.m_buffInfoList.AddRange(buffInfoArray);

        for (int i = 0; i < this.m_effectInfoList.Count; ++i)
        {
            // Effect entries are added directly, not through a clone helper.
            newSkill.m_effectInfoList.Add(this.m_effectInfoList[i]);
        }

        newSkill.m_isPhysicalAtk = this.m_isPhysicalAtk;
        newSkill.m_useLifeToBuff = this.m_useLifeToBuff;


        newSkill.m_preActionSoundInfo = this.m_preActionSoundInfo;
        newSkill.m_inActionSoundInfo = this.m_inActionSoundInfo;
        newSkill.m_cskillIllustrationInfo = this.m_cskillIllustrationInfo;


        newSkill.m_maxPPVal = this.m_maxPPVal;
        // PP starts full rather than copying this skill's current count. A source with 3 of 10 PP
        // left yields a clone with 10.
        newSkill.m_currPPVal = this.m_maxPPVal;

        newSkill.m_animName = this.m_animName;
        newSkill.m_preAnimName = this.m_preAnimName;
        newSkill.m_skillPower = this.m_skillPower;
        newSkill.m_hitRate = this.m_hitRate;
        newSkill.m_skillPriority = this.m_skillPriority;
        newSkill.m_scaleCoefficient = this.m_scaleCoefficient;

        // The mode list and its argument list are copied separately, each keeping its source
        // order, so parallel indices still match.
        for (int i = 0, length = this.m_modeList.Count; i < length; ++i) {
            newSkill.m_modeList.Add (this.m_modeList[i]);
        }

        for (int i = 0, length = this.m_modeArgsList.Count; i < length; ++i)
        {
            newSkill.m_modeArgsList.Add(this.m_modeArgsList[i]);
        }
        

         
        return newSkill;
    }

    /// <summary>
    /// Builds a new KKSkillInfo from any KKCharacterProfSkillInfo, so plain profile data can become
    /// a battle skill. Clone also uses it. The list elements are added as they are, so the new
    /// skill's buff entries are the same objects as the source's, and writing to one shows in both.
    /// Current PP starts at the maximum.
    /// </summary>
    public static KKSkillInfo Create(KKCharacterProfSkillInfo data)
    {
        KKSkillInfo skillInfo = new KKSkillInfo();

        skillInfo.m_id = data.m_id;
        skillInfo.m_name = data.m_name;
        skillInfo.m_eSkillType = data.m_eSkillType;
        skillInfo.m_eEffectType = data.m_eEffectType;
        skillInfo.m_eAttackType = data.m_eAttackType;
        skillInfo.m_damagePercent = data.m_damagePercent;
        skillInfo.m_extraDamage = data.m_extraDamage;
        skillInfo.m_healing = data.m_healing;
        skillInfo.m_furyPercent = data.m_furyPercent;
        skillInfo.m_targetOffset = data.m_targetOffset;
        skillInfo.m_csCharacterIndex = data.m_csCharacterIndex;
        skillInfo.m_trigRate = data.m_trigRate;
        skillInfo.m_maxBuffTarget = data.m_maxBuffTarget;
        skillInfo.m_prefabName = data.m_prefabName;
        skillInfo.m_attackPriority = data.m_attackPriority;
        skillInfo.m_qteAnim = data.m_qteAnim;
        skillInfo.m_elementType = data.m_elementType;
        skillInfo.m_classType = data.m_classType;
        //Bullet
        for (int i = 0; i < data.m_bulletList.Count; ++i)
        {
            // These are the source's own bullet entries, not clones.
            skillInfo.m_bulletList.Add(data.m_bulletList[i]);
        }

        //Buff info
        for (int i = 0; i < data.m_buffInfoList.Count; ++i)
        {
            skillInfo.m_buffInfoList.Add(data.m_buffInfoList[i]);
        }

        for (int i = 0; i < data.m_effectInfoList.Count; ++i)
        {
            skillInfo.m_effectInfoList.Add(data.m_effectInfoList[i]);
        }

        skillInfo.m_isPhysicalAtk = data.m_isPhysicalAtk;
        skillInfo.m_useLifeToBuff = data.m_useLifeToBuff;


        skillInfo.m_preActionSoundInfo = data.m_preActionSoundInfo;
        skillInfo.m_inActionSoundInfo = data.m_inActionSoundInfo;
        skillInfo.m_cskillIllustrationInfo = data.m_cskillIllustrationInfo;


        skillInfo.m_maxPPVal = data.m_maxPPVal;
        // Current PP starts equal to the maximum, just as in SkillRealClone.
        skillInfo.m_currPPVal = data.m_maxPPVal;

        skillInfo.m_animName = data.m_animName;
        skillInfo.m_preAnimName = data.m_preAnimName;
        skillInfo.m_skillPower = data.m_skillPower;
        skillInfo.m_hitRate = data.m_hitRate;
        skillInfo.m_skillPriority = data.m_skillPriority;
        skillInfo.m_scaleCoefficient = data.m_scaleCoefficient;


        for (int i = 0, length = data.m_modeList.Count; i < length; ++i) {
            skillInfo.m_modeList.Add (data.m_modeList[i]);
        }

        for (int i = 0, length = data.m_modeArgsList.Count; i < length; ++i) {
            skillInfo.m_modeArgsList.Add (data.m_modeArgsList[i]);
        }


        return skillInfo;
    }

    /// <summary>
    /// Fills profSkill from an active-skill table row. It overwrites the identity, stats,
    /// animations and mode lists, then writes the row's buffs into buff slots that already exist on
    /// the skill and its bullets. It never adds or removes slots, so the slot counts on profSkill
    /// limit how many buffs are written. skillLv is not read here.
    /// </summary>
    public static void SetDataInfo(KKCharacterProfSkillInfo profSkill, KKLocalActiveSkillInfo localInfo, int skillLv)
    {
        //设置List数据信息
        profSkill.m_id = localInfo.m_id;
        profSkill.m_name = localInfo.m_name;

        // Only physical and special rows set the effect type. For a status row (3), m_eEffectType
        // keeps whatever value it had before.
        switch (localInfo.m_classType)
        {
            case (int)KKSkillInfo.ClassType.E_PHYSICAL:
                profSkill.m_eEffectType = (int)KKSkillInfo.EffectType.E_PYSICAL_ATTACK;
                break;
            case (int)KKSkillInfo.ClassType.E_SPECIAL:
                profSkill.m_eEffectType = (int)KKSkillInfo.EffectType.E_MAGICAL_ATTACK;
                break;
            default:
                break;
        }

        profSkill.m_elementType = localInfo.m_elementType;
        profSkill.m_skillPower = localInfo.m_power;
        profSkill.m_hitRate = localInfo.m_hitRate;
        profSkill.m_skillPriority = localInfo.m_skillPriority;
        profSkill.m_maxPPVal = localInfo.m_ppVal;
        profSkill.m_scaleCoefficient = localInfo.m_scaleCoefficient;

        // The mode lists are cleared before refilling, so calling this twice on the same skill
        // leaves one copy of the row's modes, not two.
        profSkill.m_modeList.Clear ();
        for (int i = 0; i < localInfo.m_modeList.Count; ++i) {
            profSkill.m_modeList.Add (localInfo.m_modeList[i]);
        }

        profSkill.m_modeArgsList.Clear ();
        for (int i = 0; i < localInfo.m_modeArgsList.Count; ++i)
        {
            profSkill.m_modeArgsList.Add(localInfo.m_modeArgsList[i]);
        }


        profSkill.m_classType = localInfo.m_classType;

        profSkill.m_preAnimName = localInfo.m_preAnimName;
        profSkill.m_animName = localInfo.m_animName;

        // The buff block is skipped when the row has no buff context or an empty buff list. In
        // that case every buff slot keeps its earlier values.
        if (localInfo.m_buffContext != null && localInfo.m_buffContext.m_buffList.Count > 0)
        {
            int Amount = 0;
            // Self buffs are only written when the skill already has buff slots. With no slots,
            // this loop is skipped and the bullet pass below still runs.
            if (profSkill.m_buffInfoList.Count > 0)
            {
                for (int j = 0; j < localInfo.m_buffContext.m_buffList.Count; j++)
                {
                    // Entries with a null info or an id of 0 or less are skipped. Entries whose
                    // m_buffEffectType is 2 or 4 are left for the bullet pass. All others fill the
                    // skill's slots in order. For example, with effect types [1, 2, 3], the first
                    // and third entries go to slots 0 and 1, and the second goes to the bullets.
                    if (localInfo.m_buffContext.m_buffList[j].m_info != null && localInfo.m_buffContext.m_buffList[j].m_info.m_id > 0
                        && localInfo.m_buffContext.m_buffList[j].m_info.m_buffEffectType != 2 && localInfo.m_buffContext.m_buffList[j].m_info.m_buffEffectType != 4)
                    {
                        // If more entries qualify than there are slots, an error is logged and the
                        // rest are dropped. Slots already filled stay as written.
                        if (Amount >= profSkill.m_buffInfoList.Count)
                        {
                            Debug.LogError("Wrong buff count, profSkill.name=" + profSkill.m_name + ", id=" + profSkill.m_id + ", count=" + Amount);
                            break;
                        }
                        profSkill.m_buffInfoList[Amount].m_buffType = localInfo.m_buffContext.m_buffList[j].m_info.m_buffType;
                        profSkill.m_buffInfoList[Amount].m_buffValue = localInfo.m_buffContext.m_buffList[j].m_info.m_propertyValue;
                        profSkill.m_buffInfoList[Amount].m_hitRate = localInfo.m_buffContext.m_buffList[j].m_trigRate;
                        profSkill.m_buffInfoList[Amount].m_durationTurn = localInfo.m_buffContext.m_buffList[j].m_info.m_time;
                        profSkill.m_buffInfoList[Amount].m_maxDurationTurn = localInfo.m_buffContext.m_buffList[j].m_info.m_maxTime;
                        // The physical flag is true only when the property type equals 1. Every
                        // other property value gives false.
                        profSkill.m_buffInfoList[Amount].m_isPhysical = localInfo.m_buffContext.m_buffList[j].m_info.m_propertyType == 1 ? true : false;
                        // Self-buff slots always get target type 1 here. The trigger type is
                        // copied from the row into m_addType.
                        profSkill.m_buffInfoList[Amount].m_targetType = 1;
                        profSkill.m_buffInfoList[Amount].m_addType = localInfo.m_buffContext.m_buffList[j].m_trigType;
                        profSkill.m_buffInfoList[Amount].m_buffProperty = localInfo.m_buffContext.m_buffList[j].m_info.m_propertyType;
                        profSkill.m_buffInfoList[Amount].m_specialArgs = (float)localInfo.m_buffContext.m_buffList[j].m_info.m_specialArgs;
                        profSkill.m_buffInfoList[Amount].m_isAutoClearAfterBattle = localInfo.m_buffContext.m_buffList[j].m_info.m_isAutoClearAfterBattle;
                        Amount++;
                    }

                }
            }

            //Set bullet
            for (int i = 0; i < profSkill.m_bulletList.Count; ++i)
            {
                // Bullets without buff slots are passed over. Each bullet that has slots restarts
                // at slot 0, so every such bullet receives the same buffs.
                if (profSkill.m_bulletList[i].m_buffInfoList.Count > 0)
                {
                    Amount = 0;
                    for (int j = 0; j < localInfo.m_buffContext.m_buffList.Count; j++)
                    {
                        if (localInfo.m_buffContext.m_buffList[j].m_info != null && localInfo.m_buffContext.m_buffList[j].m_info.m_id > 0)
                        {
                            // This is the complement of the self-buff filter: only entries with
                            // effect type 2 or 4 land on bullets.
                            if (localInfo.m_buffContext.m_buffList[j].m_info.m_buffEffectType == 2 || localInfo.m_buffContext.m_buffList[j].m_info.m_buffEffectType == 4)
                            {
                                // Unlike the self-buff pass, running out of bullet slots stops
                                // quietly, with no log.
                                if (Amount >= profSkill.m_bulletList[i].m_buffInfoList.Count) break;
                                profSkill.m_bulletList[i].m_buffInfoList[Amount].m_buffType = localInfo.m_buffContext.m_buffList[j].m_info.m_buffType;
                                profSkill.m_bulletList[i].m_buffInfoList[Amount].m_buffValue = localInfo.m_buffContext.m_buffList[j].m_info.m_propertyValue;
                                profSkill.m_bulletList[i].m_buffInfoList[Amount].m_hitRate = localInfo.m_buffContext.m_buffList[j].m_trigRate;
                                profSkill.m_bulletList[i].m_buffInfoList[Amount].m_durationTurn = localInfo.m_buffContext.m_buffList[j].m_info.m_time;
                                profSkill.m_bulletList[i].m_buffInfoList[Amount].m_maxDurationTurn = localInfo.m_buffContext.m_buffList[j].m_info.m_maxTime;
                                profSkill.m_bulletList[i].m_buffInfoList[Amount].m_isPhysical = localInfo.m_buffContext.m_buffList[j].m_info.m_propertyType == 1 ? true : false;
                                // Bullet buffs use fixed values, target type 2 and add type 3,
                                // instead of the row's trigger type.
                                profSkill.m_bulletList[i].m_buffInfoList[Amount].m_targetType = 2;
                                profSkill.m_bulletList[i].m_buffInfoList[Amount].m_addType = 3;
                                profSkill.m_bulletList[i].m_buffInfoList[Amount].m_buffProperty = localInfo.m_buffContext.m_buffList[j].m_info.m_propertyType;
                                profSkill.m_bulletList[i].m_buffInfoList[Amount].m_specialArgs = (float)localInfo.m_buffContext.m_buffList[j].m_info.m_specialArgs;
                                profSkill.m_bulletList[i].m_buffInfoList[Amount].m_isAutoClearAfterBattle = localInfo.m_buffContext.m_buffList[j].m_info.m_isAutoClearAfterBattle;
                                Amount++;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills passive buffs from a table row. A null row empties the buff list. Otherwise each
    /// existing slot i takes ability i's mapped buff type and value, plus any upgrade bonus for
    /// level skillrLv. The slot count drives the loop, so m_abilityList, and m_buffValueList when
    /// an upgrade exists, must have at least as many entries as m_buffInfoList.
    /// </summary>
    public static void SetDataInfo(KKCharacterProfSkillInfo profSkill, KKLocalPassiveSkillInfo skillInfo, int skillrLv)
    {
        // A null row clears the list entirely, so later reads of m_buffInfoList see zero buffs.
        if (skillInfo == null)
        {
            profSkill.m_buffInfoList.Clear();
        }
        else
        {
            // The upgrade entry may be missing. In that case, values fall back to the plain
            // ability values below.
            KKLocalSkillUpgradeValue upgradeValue = KKSkillDataMgr.SharedInstance().GetSkillUpgradeValue(skillInfo.m_skillUpgradeId);
            if (profSkill.m_buffInfoList.Count > 0)
            {
                int abilityIndex = 0;
                // abilityIndex always equals i here, so slot i pairs with ability i and upgrade
                // step i.
                for (int i = 0; i < profSkill.m_buffInfoList.Count; ++i)
                {
                    KKCharacterProfBuffInfo profBuff = profSkill.m_buffInfoList[i];
                    profBuff.m_buffType = (int)KKCharacterBuffer.GetPassiveBuffType(skillInfo.m_abilityList[abilityIndex].m_type);
                    if (upgradeValue != null)
                    {
                        // The value grows linearly with level. For example, an ability value of 10
                        // with a step of 2 at level 3 gives 10 + 2 * 3 = 16.
                        profBuff.m_buffValue = skillInfo.m_abilityList[abilityIndex].m_value + upgradeValue.m_buffValueList[i].m_value * skillrLv;
                    }
                    else
                    {
                        profBuff.m_buffValue = skillInfo.m_abilityList[abilityIndex].m_value;
                    }
                    // Passive buffs always hit, with target type 1.
                    profBuff.m_hitRate = 1f;
                    profBuff.m_targetType = 1;
                    abilityIndex++;
                }
            }
        }
    }

    /// <summary>
    /// Fills profSkill from a combine-skill row. Effect type, damage, healing and attack priority
    /// are derived from the row's codes, then the row's buffs fill the skill's and its bullets'
    /// existing slots. A per-level upgrade entry, when found, adds flat bonuses to damage, healing,
    /// buff value and hit rate.
    /// </summary>
    public static void SetCsDataInfo(KKCharacterProfSkillInfo profSkill, KKLocalActiveSkillInfo localInfo, int skillLv)
    {
        profSkill.m_id = localInfo.m_id;
        profSkill.m_name = localInfo.m_name;
        // The upgrade lookup is by skill level only. A null result means every bonus below is
        // skipped.
        KKLocalCombineSkillUpgradeInfo upgradeInfo = KKSkillDataMgr.SharedInstance().GetCombineSkillUpgradeInfo(skillLv);

        // This first guess at the effect type is overridden below whenever m_hpFeedback is 0, 2,
        // or 1 with priority 13.
        switch (localInfo.m_skillEffType)
        {
            case 1:
                profSkill.m_eEffectType = (int)KKSkillInfo.EffectType.E_PYSICAL_ATTACK;
                break;
            case 2:
                profSkill.m_eEffectType = (int)KKSkillInfo.EffectType.E_MAGICAL_ATTACK;
                break;
            default:
                break;
        }

        // Healing rows (feedback 2) always switch the effect type to healing, but the healing
        // fields are only written when an m_healing object is already present.
        if (localInfo.m_hpFeedback == 2)
        {
            profSkill.m_eEffectType = (int)KKSkillInfo.EffectType.E_HEALING;
            if (profSkill.m_healing != null)
            {
                profSkill.m_healing.m_healingPercent = localInfo.m_value;
                if (upgradeInfo != null)
                {
                    profSkill.m_healing.m_extraHealingHp = upgradeInfo.m_damageBonus;
                }
                // A row with effect type 6 leaves m_isMagicalAtkPercent unchanged. Other rows set
                // it to true and never reset it to false.
                if (localInfo.m_skillEffType != 6)
                {
                    profSkill.m_healing.m_isMagicalAtkPercent = true;
                }
            }
        }
        else if (localInfo.m_hpFeedback == 1 && localInfo.m_priority == 13)
        {
            // The row's HP percent is stored in m_useLifeToBuff, and the skill is treated as a
            // buff.
            profSkill.m_useLifeToBuff = localInfo.m_hpPercent;
            profSkill.m_eEffectType = (int)KKSkillInfo.EffectType.E_BUFF;
        }
        else if (localInfo.m_hpFeedback == 0)
        {
            // A target type of 0 gives a buff. Any other target type gives a debuff.
            if (localInfo.m_targetType == 0)
            {
                profSkill.m_eEffectType = (int)KKSkillInfo.EffectType.E_BUFF;
            }
            else
            {
                profSkill.m_eEffectType = (int)KKSkillInfo.EffectType.E_DEBUFF;
            }
        }

        // The damage percent is set from m_value for every row, healing rows included. The
        // upgrade's damage bonus doubles as the flat extra damage here and as the extra healing
        // above.
        profSkill.m_damagePercent = localInfo.m_value;
        if (upgradeInfo != null)
        {
            profSkill.m_extraDamage = upgradeInfo.m_damageBonus;
        }

        // Maps the row's priority code, sometimes with its target count, to m_attackPriority. For
        // example, priority 5 or 11 with 2 targets gives 8. Codes or target counts with no
        // matching branch, such as priority 3 with 2 targets, leave the earlier value unchanged.
        switch (localInfo.m_priority)
        {
            case 1:
                profSkill.m_attackPriority = 1;
                break;
            case 2:
                profSkill.m_attackPriority = 5;
                break;
            case 3:
                if (localInfo.m_targetAmount == 1)
                {
                    profSkill.m_attackPriority = 2;
                }
                else if (localInfo.m_targetAmount == 3)
                {
                    profSkill.m_attackPriority = 3;
                }
                break;
            case 4:
                if (localInfo.m_targetAmount == 1)
                {
                    profSkill.m_attackPriority = 5;
                }
                else
                {
                    profSkill.m_attackPriority = 6;
                }
                break;
            case 5:
            case 11:
                if (localInfo.m_targetAmount == 1)
                {
                    profSkill.m_attackPriority = 7;
                }
                else if (localInfo.m_targetAmount == 2)
                {
                    profSkill.m_attackPriority = 8;
                }
                else if (localInfo.m_targetAmount == 3)
                {
                    profSkill.m_attackPriority = 9;
                }
                break;
            case 6:
                profSkill.m_attackPriority = 13;
                break;
            case 7:
                profSkill.m_attackPriority = 14;
                break;
            case 8:
                profSkill.m_attackPriority = 11;
                break;
            case 9:
                profSkill.m_attackPriority = 3;
                break;
            case 10:
                profSkill.m_attackPriority = 6;
                break;
            // Priority 12 also changes the attack type. It is the only branch with a fallback for
            // other target counts: 4 targets gives 11.
            case 12:
                profSkill.m_eAttackType = (int)KKSkillInfo.AttackType.E_RANGE_RAND_ONE_BY_ONE;
                if (localInfo.m_targetAmount == 1)
                {
                    profSkill.m_attackPriority = 7;
                }
                else if (localInfo.m_targetAmount == 2)
                {
                    profSkill.m_attackPriority = 8;
                }
                else if (localInfo.m_targetAmount == 3)
                {
                    profSkill.m_attackPriority = 9;
                }
                else
                {
                    profSkill.m_attackPriority = 11;
                }
                break;
            case 13:
                profSkill.m_attackPriority = 12;
                break;
            default:
                break;
        }

        // With no buff context or an empty list, every buff slot keeps its previous contents, and
        // so do the bullets' slots.
        if (localInfo.m_buffContext != null && localInfo.m_buffContext.m_buffList.Count > 0)
        {
            var buffList = localInfo.m_buffContext.m_buffList;
            int amount = 0;
            if (profSkill.m_buffInfoList.Count > 0)
            {
                // The first two buff entries are read by index, so the list must hold at least two
                // entries whenever this block runs. Each valid entry takes the next self slot, so
                // those slots must number at least as many as the valid entries among the two.
                for (int i = 0; i < 2; ++i)
                {
                    var buff = buffList[i];
                    if (buff.m_info != null && buff.m_info.m_id > 0)
                    {
                        KKCharacterProfBuffInfo profBuff = profSkill.m_buffInfoList[amount];
                        profBuff.m_buffType = buff.m_info.m_buffType;
                        if (upgradeInfo != null)
                        {
                            // Upgrade bonuses are added flat. For example, a property value of 10
                            // with a buff value bonus of 5 gives 15.
                            profBuff.m_buffValue = buff.m_info.m_propertyValue + upgradeInfo.m_buffValueBonus;
                            profBuff.m_hitRate = buff.m_trigRate + upgradeInfo.m_buffHitRateBonus;
                        }
                        else
                        {
                            profBuff.m_buffValue = buff.m_info.m_propertyValue;
                            profBuff.m_hitRate = buff.m_trigRate;
                        }
                        profBuff.m_durationTurn = buff.m_info.m_time;
                        profBuff.m_isPhysical = buff.m_info.m_propertyType == 1;
                        // Buffs from the first two entries get target type 1. Unlike SetDataInfo,
                        // this path leaves m_maxDurationTurn and m_isAutoClearAfterBattle as they
                        // were.
                        profBuff.m_targetType = 1;
                        profBuff.m_addType = buff.m_trigType;
                        profBuff.m_buffProperty = buff.m_info.m_propertyType;
                        profBuff.m_specialArgs = (float)buff.m_info.m_specialArgs;
                        amount++;
                    }
                }

                // Entries from index 2 onward only fill the slots the first two entries left free,
                // and they stop once every slot is used.
                if (amount < profSkill.m_buffInfoList.Count)
                {
                    for (int i = 2; i < buffList.Count; ++i)
                    {
                        if (amount >= profSkill.m_buffInfoList.Count) break;
                        var buff = buffList[i];
                        if (buff.m_info != null && buff.m_info.m_id > 0)
                        {
                            KKCharacterProfBuffInfo profBuff = profSkill.m_buffInfoList[amount];
                            profBuff.m_buffType = buff.m_info.m_buffType;
                            if (upgradeInfo != null)
                            {
                                profBuff.m_buffValue = buff.m_info.m_propertyValue + upgradeInfo.m_buffValueBonus;
                                profBuff.m_hitRate = buff.m_trigRate + upgradeInfo.m_buffHitRateBonus;
                            }
                            else
                            {
                                profBuff.m_buffValue = buff.m_info.m_propertyValue;
                                profBuff.m_hitRate = buff.m_trigRate;
                            }
                            profBuff.m_durationTurn = buff.m_info.m_time;
                            profBuff.m_isPhysical = buff.m_info.m_propertyType == 1;
                            // Buffs from index 2 onward get target type 3 instead of 1. This is
                            // the only difference from the first loop's writes.
                            profBuff.m_targetType = 3;
                            profBuff.m_addType = buff.m_trigType;
                            profBuff.m_buffProperty = buff.m_info.m_propertyType;
                            profBuff.m_specialArgs = (float)buff.m_info.m_specialArgs;
                            amount++;
                        }
                    }
                }
            }

            //Set bullet
            for (int i = 0; i < profSkill.m_bulletList.Count; ++i)
            {
                // Each bullet with slots is filled on its own, starting again at slot 0, so all
                // such bullets receive the same buffs.
                var bulletBuffList = profSkill.m_bulletList[i].m_buffInfoList;
                if (bulletBuffList.Count > 0)
                {
                    amount = 0;
                    for (int j = 0; j < 2; ++j)
                    {
                        var buff = buffList[j];
                        // Among the first two entries, only a valid one with this exact buff type
                        // goes to the bullet, and the break means at most one does. If neither
                        // matches, bullet slot 0 is filled from index 2 onward instead.
                        if (buff.m_info != null && buff.m_info.m_id > 0 && buff.m_info.m_buffType == 114005)
                        {
                            var bulletBuff = bulletBuffList[amount];
                            bulletBuff.m_buffType = buff.m_info.m_buffType;
                            if (upgradeInfo != null)
                            {
                                bulletBuff.m_buffValue = buff.m_info.m_propertyValue + upgradeInfo.m_buffValueBonus;
                                bulletBuff.m_hitRate = buff.m_trigRate + upgradeInfo.m_buffHitRateBonus;
                            }
                            else
                            {
                                bulletBuff.m_buffValue = buff.m_info.m_propertyValue;
                                bulletBuff.m_hitRate = buff.m_trigRate;
                            }
                            bulletBuff.m_durationTurn = buff.m_info.m_time;
                            bulletBuff.m_isPhysical = buff.m_info.m_propertyType == 1;
                            bulletBuff.m_targetType = 2;
                            bulletBuff.m_addType = 3;
                            bulletBuff.m_buffProperty = buff.m_info.m_propertyType;
                            bulletBuff.m_specialArgs = (float)buff.m_info.m_specialArgs;
                            amount++;
                            break;
                        }
                    }

                    // Entries from index 2 onward then fill the bullet's remaining slots, with the
                    // same fixed target type 2 and add type 3. So an entry there can land both on
                    // the skill and on its bullets.
                    for (int j = 2; j < buffList.Count; ++j)
                    {
                        if (amount >= bulletBuffList.Count) break;
                        var buff = buffList[j];
                        if (buff.m_info != null && buff.m_info.m_id > 0)
                        {
                            var bulletBuff = bulletBuffList[amount];
                            bulletBuff.m_buffType = buff.m_info.m_buffType;
                            if (upgradeInfo != null)
                            {
                                bulletBuff.m_buffValue = buff.m_info.m_propertyValue + upgradeInfo.m_buffValueBonus;
                                bulletBuff.m_hitRate = buff.m_trigRate + upgradeInfo.m_buffHitRateBonus;
                            }
                            else
                            {
                                bulletBuff.m_buffValue = buff.m_info.m_propertyValue;
                                bulletBuff.m_hitRate = buff.m_trigRate;
                            }
                            bulletBuff.m_durationTurn = buff.m_info.m_time;
                            bulletBuff.m_isPhysical = buff.m_info.m_propertyType == 1;
                            bulletBuff.m_targetType = 2;
                            bulletBuff.m_addType = 3;
                            bulletBuff.m_buffProperty = buff.m_info.m_propertyType;
                            bulletBuff.m_specialArgs = (float)buff.m_info.m_specialArgs;
                            amount++;
                        }
                    }
                }
            }
        }
    }

    //技能id

    public enum SkillId
    {
        /// <summary>
        /// Values count up from E_StandardBegin, one per skill. Entries with E_ names used in
        /// battle logic either alias an existing id or take new values after BeatUp.
        /// </summary>
        ThunderShock = 400100001,
        Charm = 400100002,
        TailWhip = 400100003,
        ThunderWave = 400100004,
        SweetKiss = 400100005,
        Growl = 400100006,
        QuickAttack = 400100007,
        DoubleTeam = 400100008,
        Slam = 400100009,
        Thunderbolt = 400100010,
        Agility = 400100011,
        Thunder = 400100012,
        LightScreen = 400100013,
        Scratch = 400100014,
        Roar = 400100015,
        Ember = 400100016,
        SmokeScreen = 400100017,
        Rage = 400100018,
        ScaryFace = 400100019,
        Flamethrower = 400100020,
        Slash = 400100021,
        WingAttack = 400100022,
        DragonRage = 400100023,
        FireSpin = 400100024,
        Bubble = 400100025,
        Withdraw = 400100026,
        WaterGun = 400100027,
        Bite = 400100028,
        RapidSpin = 400100029,
        Protect = 400100030,
        RainDance = 400100031,
        SkullBash = 400100032,
        HydroPump = 400100033,
        LeechSeed = 400100034,
        VineWhip = 400100035,
        PoisonPowder = 400100036,
        SleepPowder = 400100037,
        RazorLeaf = 400100038,
        SweetScent = 400100039,
        Growth = 400100040,
        Synthesis = 400100041,
        SolarBeam = 400100042,
        SandAttack = 400100043,
        Gust = 400100044,
        Whirlwind = 400100045,
        MirrorMove = 400100046,
        StringShot = 400100047,
        Harden = 400100048,
        Confusion = 400100049,
        StunSpore = 400100050,
        Supersonic = 400100051,
        Psybeam = 400100052,
        Safeguard = 400100053,
        PoisonSting = 400100054,
        FuryAttack = 400100055,
        FocusEnergy = 400100056,
        Twineedle = 400100057,
        Pursuit = 400100058,
        PinMissile = 400100059,
        DoubleKick = 400100060,
        FurySwipes = 400100061,
        BodySlam = 400100062,
        Leer = 400100063,
        HornAttack = 400100064,
        HornDrill = 400100065,
        Thrash = 400100066,
        Wrap = 400100067,
        Acid = 400100068,
        Tackle = 400100069,
        Cut = 400100070,
        Pound = 400100071,
        KarateChop = 400100072,
        DoubleSlap = 400100073,
        CometPunch = 400100074,
        MegaPunch = 400100075,
        PayDay = 400100076,
        FirePunch = 400100077,
        IcePunch = 400100078,
        ThunderPunch = 400100079,
        ViceGrip = 400100080,
        Guillotine = 400100081,
        RazorWind = 400100082,
        SwordsDance = 400100083,
        Fly = 400100084,
        Stomp = 400100085,
        MegaKick = 400100086,
        JumpKick = 400100087,
        RollingKick = 400100088,
        Headbutt = 400100089,
        TakeDown = 400100090,
        DoubleEdge = 400100091,
        Sing = 400100092,
        SonicBoom = 400100093,
        Disable = 400100094,
        Mist = 400100095,
        Surf = 400100096,
        IceBeam = 400100097,
        Blizzard = 400100098,
        BubbleBeam = 400100099,
        AuroraBeam = 400100100,
        HyperBeam = 400100101,
        Peck = 400100102,
        DrillPeck = 400100103,
        Submission = 400100104,
        LowKick = 400100105,
        Counter = 400100106,
        SeismicToss = 400100107,
        Strength = 400100108,
        Absorb = 400100109,
        MegaDrain = 400100110,
        PetalDance = 400100111,
        RockThrow = 400100112,
        Earthquake = 400100113,
        Fissure = 400100114,
        Dig = 400100115,
        Toxic = 400100116,
        Psychic = 400100117,
        Hypnosis = 400100118,
        Meditate = 400100119,
        Teleport = 400100120,
        NightShade = 400100121,
        Mimic = 400100122,
        Screech = 400100123,
        Recover = 400100124,
        Minimize = 400100125,
        ConfuseRay = 400100126,
        DefenseCurl = 400100127,
        Barrier = 400100128,
        Haze = 400100129,
        Reflect = 400100130,
        Bide = 400100131,
        Metronome = 400100132,
        SelfDestruct = 400100133,
        EggBomb = 400100134,
        Lick = 400100135,
        Smog = 400100136,
        Sludge = 400100137,
        BoneClub = 400100138,
        FireBlast = 400100139,
        Waterfall = 400100140,
        Clamp = 400100141,
        Swift = 400100142,
        SpikeCannon = 400100143,
        Constrict = 400100144,
        Amnesia = 400100145,
        Kinesis = 400100146,
        SoftBoiled = 400100147,
        HighJumpKick = 400100148,
        Glare = 400100149,
        DreamEater = 400100150,
        PoisonGas = 400100151,
        Barrage = 400100152,
        LeechLife = 400100153,
        LovelyKiss = 400100154,
        SkyAttack = 400100155,
        Transform = 400100156,
        DizzyPunch = 400100157,
        Spore = 400100158,
        Flash = 400100159,
        Psywave = 400100160,
        Splash = 400100161,
        AcidArmor = 400100162,
        Crabhammer = 400100163,
        Explosion = 400100164,
        Bonemerang = 400100165,
        Rest = 400100166,
        RockSlide = 400100167,
        HyperFang = 400100168,
        Sharpen = 400100169,
        Conversion = 400100170,
        TriAttack = 400100171,
        SuperFang = 400100172,
        Substitute = 400100173,

        /// <summary>
        /// 挣扎
        /// </summary>
        Struggle = 400100174,
        /// <summary>
        /// 无属性技能
        /// </summary>
        NoPropertySkill = 400100175,
        FalseSwipe = 400100176,
        TripleKick = 400100177,
        MindReader = 400100178,
        Nightmare = 400100179,
        FlameWheel = 400100180,

        /// <summary>
        /// 打鼾
        /// </summary>
        Snore = 400100181,
        Curse = 400100182,
        Flail = 400100183,
        Conversion2 = 400100184,
        Aeroblast = 400100185,
        CottonSpore = 400100186,
        Reversal = 400100187,
        Spite = 400100188,


        PowderSnow = 400100189,
        MachPunch = 400100190,
        FeintAttack = 400100191,
        BellyDrum = 400100192,
        SludgeBomb = 400100193,
        MudSlap = 400100194,
        Octazooka = 400100195,
        Spikes = 400100196,
        ZapCannon = 400100197,
        Foresight = 400100198,


        DestinyBond = 400100199,
        PerishSong = 400100200,
        IcyWind = 400100201,
        Detect = 400100202,
        BoneRush = 400100203,
        LockOn = 400100204,
        Outrage = 400100205,
        Sandstorm = 400100206,
        GigaDrain = 400100207,
        Endure = 400100208,
        Rollout = 400100209,
        Swagger = 400100210,
        MilkDrink = 400100211,
        Spark = 400100212,
        FuryCutter = 400100213,
        SteelWing = 400100214,
        Attract = 400100215,


        /// <summary>
        /// 自言自语
        /// </summary>
        SleepTalk = 400100216,
        HealBell = 400100217,

        PainSplit = 400100218,
        SacredFire = 400100219,
        Magnitude = 400100220,
        DynamicPunch = 400100221,
        Megahorn = 400100222,
        DragonBreath = 400100223,
        BatonPass = 400100224,
        Encore = 400100225,
        IronTail = 400100226,
        MetalClaw = 400100227,
        VitalThrow = 400100228,
        MorningSun = 400100229,
        Moonlight = 400100230,
        HiddenPower = 400100231,
        CrossChop = 400100232,
        Twister = 400100233,
        SunnyDay = 400100234,
        Crunch = 400100235,
        MirrorCoat = 400100236,
        PsychUp = 400100237,
        ExtremeSpeed = 400100238,
        AncientPower = 400100239,
        ShadowBall = 400100240,
        FutureSight = 400100241,
        RockSmash = 400100242,
        Whirlpool = 400100243,
        BeatUp = 400100244,

        //战斗逻辑中使用的技能（已有技能取其id，表中新增技能接在BeatUp之后）
        E_StandardBegin = 400100000,//技能id起点
        /// <summary>
        /// The E_ aliases share values with the table names, so switching on both an alias and its
        /// target in one switch would be a duplicate case.
        /// </summary>
        E_Hit = NoPropertySkill,//混乱时攻击自己
        E_Struggle = Struggle,
        E_Copycat = 400100245,
        E_MirrorMove = MirrorMove,
        E_Roar = Roar,
        E_Whirlwind = Whirlwind,
        E_Payback = 400100246,
        E_Nightmare = Nightmare,
        E_PartingGrudge = PerishSong,
        E_Metronome = Metronome,
        E_SwordsDance = SwordsDance,
        E_BatonPass = BatonPass,
        E_Mimic = Mimic,
        E_Recover = Recover,
        E_DreamEater = DreamEater,
        E_HealOrder = 400100247,
        E_Heal = 400100248,
        E_Rest = Rest,
        E_Aquals = 400100249,
        E_DrumBeat = 400100250,
        E_Conbustion = 400100251,
        E_ProtectDedicated = Protect,
        E_Shavelings = Detect,
        E_LastDefend = Endure,
        E_WishMiragle = 400100252,
        E_Surprise = Conversion2,
        E_Imprison = 400100253,
        E_TackleRoller = Rollout,
        E_Retribution = BellyDrum,
        E_RuleDetectContinue = Foresight,
        E_SunshineSynthetic = MorningSun,
        E_MoonlightSynthetic = Moonlight,
        E_SleepTalk = SleepTalk,
        E_Stoloa = 400100254,
        E_YawningYawn = Encore,
        E_Confusion = Snore,

    }

    /// <summary>
    /// Returns the stored flag that the copy methods carry over. It is not derived from m_classType
    /// or m_eEffectType.
    /// </summary>
    public bool IsPhysicalAttack()
    {
        return this.m_isPhysicalAtk;
    }

    /// <summary>
    /// A skill id of 0 marks the normal attack. Every SkillId value is far above 0, so no table
    /// skill counts as one.
    /// </summary>
    public bool IsNormalAttack()
    {
        if (m_id == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only current PP is checked. NoComsumePPValue and the other flags play no part here.
    /// </summary>
    public bool IsCanBeUsed()
    {
        if (m_currPPVal > 0)
        {
            return true;
        }

        return false;
    }

	/// <summary>
	/// True as soon as any entry in m_modeList equals E_EASY_HIT_HEART (12). An empty mode list
	/// gives false.
	/// </summary>
	public bool IsHitVitalpartSkill()
	{
		for (int i = 0; i < this.m_modeList.Count; i++)
        {
			if (this.m_modeList[i] == (int)MoveMode.E_EASY_HIT_HEART)
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// At 0 PP nothing changes and no message is sent, so the count never goes negative. The
    /// broadcast uses the id of the entity passed in, not m_owner.
    /// </summary>
    public void ConsumePP(KKCharacterEntity entity)
    {
        if (m_currPPVal > 0)
        {
            m_currPPVal--;
            // Each successful use sends one update message keyed by the entity's id.
            Messenger.Broadcast<long>(KKMacro.CST_BATTLE_UPDATE_PP, entity.GetId());
        }
    }

    /// <summary>
    /// Only BodySlam and Stomp count. TargetAffectSkill doubles their power against a target with
    /// the Minimize buffer.
    /// </summary>
    public bool IsCrushSkill()
    {
        switch (m_id)
        {
            case (int)SkillId.BodySlam:
            case (int)SkillId.Stomp:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Adjusts this skill's own m_skillPower for one target before damage is worked out, since the
    /// method returns nothing. LowKick gets a base power chosen by the target's weight. Crush
    /// skills against Minimize, and Earthquake against Dig, then double the current power.
    /// </summary>
    public void TargetAffectSkill(KKCharacterEntity target)
    {
        if (m_id == (int)SkillId.LowKick)
        {
            // Weight picks a power band. For example, weight 30 falls in 25 to 49.9 and gives 60.
            // Any weight outside the listed ranges, such as 0, lands in the final branch and gives
            // 20.
            float percent = target.Weight;
            if (0.1 <= percent && percent <= 9.9f)
            {
                m_skillPower = 20;
            }
            else if (10 <= percent && percent <= 24.9f)
            {
                m_skillPower = 40;
            }
            else if (25 <= percent && percent <= 49.9f)
            {
                m_skillPower = 60;
            }
            else if (50 <= percent && percent <= 99.9f)
            {
                m_skillPower = 80;
            }
            else if (100 <= percent && percent <= 199.9f)
            {
                m_skillPower = 100;
            }
            else if (percent > 200)
            {
                m_skillPower = 120;
            }
            else
            {
                m_skillPower = 20;
            }
        }

        // The doubling applies to whatever power is set now, after any LowKick change above.
        if (target.FindBuffer(KKCharacterBuffer.BuffType.Minimize) && IsCrushSkill())
        {
            m_skillPower *= 2;
        }
		// Earthquake's power is doubled only while the target has the Dig buffer.
		if (target.FindBuffer(KKCharacterBuffer.BuffType.Dig) && m_id == (int)SkillId.Earthquake)
        {
            m_skillPower *= 2;
        }
    }

    /// <summary>
    /// True only for these four healing ids. Every other id, including 0, gives false.
    /// </summary>
    public static bool IsAddHpTypeSkill(int skillid)
    {
        switch (skillid)
        {
            case (int)SkillId.Synthesis:
            case (int)SkillId.Recover:
            case (int)SkillId.SoftBoiled:
            case (int)SkillId.Rest:
                return true;

            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// Returns true for Haze and Transform. The name implies Protect-style skills do not block
    /// these two, but that depends on the callers.
    /// </summary>
    public static bool IsNotProtectByProtectSkill(int skillid)
    {
        switch (skillid)
        {
            case (int)SkillId.Haze:
            case (int)SkillId.Transform:
                return true;

            default:
                break;
        }

        return false;

    }

	/// <summary>
	/// Ids that a Metronome-style random pick must skip. Metronome itself is in the list, so the
	/// pick cannot choose it again.
	/// </summary>
	public static bool IsNotCopyByMetronome(int skillId) {
		switch (skillId)
		{
			case (int)SkillId.DestinyBond:
			case (int)SkillId.Detect:
			case (int)SkillId.Struggle:
			case (int)SkillId.NoPropertySkill:
			case (int)SkillId.Protect:
			case (int)SkillId.MirrorMove:
			case (int)SkillId.Counter:
			case (int)SkillId.Mimic:
			case (int)SkillId.Metronome:
			case (int)SkillId.Snore:
			case (int)SkillId.Endure:
			case (int)SkillId.SleepTalk:
			case (int)SkillId.MirrorCoat:

				return true;

			default:
				break;
		}

		return false;
	}

    /// <summary>
    /// Ids that MirrorMove will not repeat. The list differs from the Metronome one, for example by
    /// including Bide, DreamEater and Transform, so the two checks cannot be swapped.
    /// </summary>
    public static bool SkillNotUseByMirrorMove(int skillid)
    {
        switch (skillid)
        {
            case (int)SkillId.MirrorCoat:
            case (int)SkillId.PsychUp:
            case (int)SkillId.FutureSight:
            case (int)SkillId.Bide:
            case (int)SkillId.Metronome:
            case (int)SkillId.Struggle:
            case (int)SkillId.NoPropertySkill:
            case (int)SkillId.Counter:
            case (int)SkillId.Mimic:
            case (int)SkillId.DreamEater:
            case (int)SkillId.Transform:
            case (int)SkillId.Conversion2:
            case (int)SkillId.SleepTalk:

                return true;
        }

        return false;
    }

    /// <summary>
    /// Only four ids are excluded from Mimic. Every other id gives false.
    /// </summary>
    public static bool SkillNotUseByMimic(int skillid)
    {
        switch (skillid)
        {
            case (int)SkillId.Struggle:
            case (int)SkillId.NoPropertySkill:
            case (int)SkillId.Mimic:
            case (int)SkillId.Metronome:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Ids SleepTalk must not pick. Most are multi-turn or charging moves, plus the copy skills and
    /// SleepTalk itself.
    /// </summary>
    public static bool IsNotCopyBySleepTalk(int skillid)
    {
		switch (skillid)
		{
			case (int)SkillId.RazorWind:
			case (int)SkillId.Fly:
			case (int)SkillId.Bide:
			case (int)SkillId.Metronome:
			case (int)SkillId.SkullBash:
			case (int)SkillId.SolarBeam:
			case (int)SkillId.MirrorMove:
			case (int)SkillId.Thrash:
			case (int)SkillId.PetalDance:
			case (int)SkillId.Dig:
			case (int)SkillId.SkyAttack:
			case (int)SkillId.Rest:
			case (int)SkillId.NoPropertySkill:
			case (int)SkillId.Outrage:
			case (int)SkillId.Rollout:
			case (int)SkillId.SleepTalk:
			case (int)SkillId.Encore:
				return true;

			default:
				break;
		}

		return false;
    }
	/// <summary>
	/// A matching id gives true, and any other id gives false. This list includes Substitute and
	/// Transform, which the SleepTalk list lacks.
	/// </summary>
	public static bool SkillLoseBySkillEncore(int skillid)
	{
        switch (skillid)
        {
            case (int)SkillId.Substitute:
            case (int)SkillId.Struggle:
            case (int)SkillId.NoPropertySkill:
            case (int)SkillId.SkyAttack:
            case (int)SkillId.Transform:
            case (int)SkillId.SolarBeam:
            case (int)SkillId.MirrorMove:
            case (int)SkillId.Thrash:
            case (int)SkillId.Fly:
            case (int)SkillId.PetalDance:
            case (int)SkillId.Dig:
            case (int)SkillId.Mimic:
            case (int)SkillId.Metronome:
            case (int)SkillId.Outrage:
            case (int)SkillId.Rollout:
            case (int)SkillId.SleepTalk:
            case (int)SkillId.Encore:
                return true;
        }

        return false;
	}

	/// <summary>
	/// Runs only for skills whose modes include E_TURN_BY_TURN_ATK, and it needs m_owner to be set.
	/// When the owner's continuous-skill buffer belongs to a skill other than Rollout and has turns
	/// left, the buffer is removed.
	/// </summary>
	public void HandleContinusSkillFaild()
	{
		if (m_modeList.Contains((int)MoveMode.E_TURN_BY_TURN_ATK))
		{
			// The explicit cast throws InvalidCastException if the ContinuousSkill buffer is some
			// other type. If no buffer is found, the null check below covers it.
			KKThrashBuffer entity = (KKThrashBuffer) m_owner.FindBuffer(KKCharacterBuffer.BuffType.ContinuousSkill);
			if (entity != null && entity.GetInfo().m_skillId != (int)SkillId.Rollout)
			{
				// Only a sequence cut short is removed. For example, turn count 1 of 3 removes the
				// buffer, while 3 of 3 leaves it in place.
				if (entity.m_turnCount < entity.m_durationTurn)
				{
					m_owner.RemoveBuffer(KKCharacterBuffer.BuffType.ContinuousSkill);
				}
			}
		}
	}


}
