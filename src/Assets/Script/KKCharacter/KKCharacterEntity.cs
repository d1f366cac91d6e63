/*
 * Sets up a battle character from a wave's property block and its saved card, then handles skill
 * choice, buff visuals and fixed-value damage during combat. SetProperty fills HP, stats,
 * elements, the active, special and passive skill lists, and restored or equipment buffs, and
 * calls Init only as its last step. The active skill list, kept in the card's sorted skill order,
 * is the shared state that every selection method reads. The player paths pick by index or id,
 * while SelectSkillByBuff and SelectSkillByAuto let buffs force a skill, else choose one by
 * element or in turn, store it in m_currUseSkillInfo and report it to m_playerEntity as a battle
 * command. Shared buff and debuff effects are created the first time a matching buff type appears
 * and destroyed once no such buff remains in m_buffList.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MyStateMachine;
using LocalDataProto;
using protocol;

/// <summary>
/// 卡片战斗实体类，主要用于管理角色卡片在战斗中的表现逻辑
/// </summary>
public partial class KKCharacterEntity : BaseGameEntity
{
    /// <summary>
    /// 设置属性
    /// </summary>
    /// <param name="property">卡片属性</param>
    /// <param name="campType">阵营类型</param>
    public void SetProperty(KKBattleWaveInfo.Property property, CampType campType)
    {
        // Passive skills inherit this flag. It turns false only when the ability's magical damage
        // is strictly greater than its physical damage, so a tie stays physical.
        bool physicalAtkFlag = true;

        // Cleared when HP comes from the saved card. Active skills then take their PP from the
        // card instead of the template's own value.
        bool useCurrHp = true; //是否使用当前血量

        // Set only in champion instances, where it stops the saved card buffs from being restored
        // further down.
        bool keepHp = false; //保持血量
       
        // The camp must be set first, because the facing direction, the HP branch and bullet
        // flipping below all read m_eCamp.
        SetCampType(campType);
        m_cardInfo = property.m_cardInfo;
        this.m_localCharacter = property.m_localCharacter;
        m_autoUseBerries = KKCharacterDataMgr.GetCardTakeExpendItemInfo(m_cardInfo);
        SetEquipmentItemInfo(KKCharacterDataMgr.GetCharacterEquipmentItemInfo(m_cardInfo));
        m_characterName = property.m_localCharacter.m_name;
        m_emojiList = property.emojiList;
        // Injury and skill history are cleared so that records from an earlier SetProperty call do
        // not feed the counter-damage cases in SpecStaticDamage.
        m_injuryList.Clear();
        m_historySkillList.Clear();
        m_LastProtectBufferRate = 1;

        ResetAblityLv();

        // A negative element index means the character has no such element. The current element
        // and its default then keep whatever values they had before.
        if (property.m_localCharacter.m_elementType1 >= 0)
        {
            m_element1 = (KKPMElementType)property.m_localCharacter.m_elementType1;
            m_defaultElement1 = m_element1;
        }
        if (property.m_localCharacter.m_elementType2 >= 0)
        {
            m_element2 = (KKPMElementType)property.m_localCharacter.m_elementType2;
            m_defaultElement2 = m_element2;
        }

        //生成需要记录的角色卡片信息
        if (m_cardInfo != null)
        {
            // A separate Card object is built, so this snapshot keeps the pre-battle id, exp,
            // level and strengthen values even if m_cardInfo changes during the fight.
            Card tmpOldCardInfo = new Card();
            tmpOldCardInfo.cardId = m_cardInfo.cardId;
            tmpOldCardInfo.id = m_cardInfo.id;
            tmpOldCardInfo.exp = m_cardInfo.exp;
            tmpOldCardInfo.level = m_cardInfo.level;
            tmpOldCardInfo.strengthenLevel = m_cardInfo.strengthenLevel;
            tmpOldCardInfo.strengthenExp = m_cardInfo.strengthenExp;

            m_oldCardInfo = tmpOldCardInfo;
        }

        //设置默认命中率
        SetHitRate(100);

        //设置角色方向
        if (m_eCamp == CampType.E_PLAYER)
        {
            m_eDirection = Direction.E_RIGHT;
        }
        else
        {
            m_eDirection = Direction.E_LEFT;
        }

        // The maximum HP always comes from the wave ability. The current HP below may instead come
        // from the saved card, so a PVE player card can start below full.
        SetDefaultHp(property.m_ability.m_hp);

        // In a PVE instance that does not restore full HP and state, only player-side cards resume
        // their saved HP and PP. A champion instance resumes saved HP for both camps and also
        // skips restoring buffs. Every other case starts at full ability HP.
        if (KKBattleDataMgr.SharedInstance().IsPveCurrInstance() && !KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_isFullHpAndState)
        {
            if (m_eCamp == CampType.E_PLAYER)
            {
                SetCurrHp(m_cardInfo.hp);

                useCurrHp = false;
            }
        }
        else if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_CHAMPION)
        {
            SetCurrHp(m_cardInfo.hp);
            useCurrHp = false;
            keepHp = true;
        }
        else
        {
            SetCurrHp(property.m_ability.m_hp);
        }

        SetDodge(property.m_ability.m_dodge);
        SetBlock(property.m_ability.m_block);
        SetWeaknessAtkRate(property.m_ability.m_weaknessAtkRate);
        SetPenetration(property.m_ability.m_penetration);
        SetDefaultPhysicalDefend(property.m_ability.m_physicalDef);
        SetDefaultMagicalDefend(property.m_ability.m_magicalDef);
        SetLv(property.m_ability.m_lv);
        SetDefaultPhysicalDamage(property.m_ability.m_physicalDmg);
        SetDefaultMagicalDamage(property.m_ability.m_magicalDmg);
        SetCriticalChance(property.m_ability.m_criticalRate);
        SetDafaultSpeed(property.m_ability.m_speed);
        // The ability value is added on top of a 1.5 base. For example, an m_criticalDmg of 0.2
        // gives a critical multiplier of 1.7.
        SetCriticalDamage(property.m_ability.m_criticalDmg + 1.5f);

        if (property.m_ability.m_physicalDmg < property.m_ability.m_magicalDmg)
        {
            physicalAtkFlag = false;
        }

        SetHitRate(1f);

        // This is the starting HP ratio. For example, saved HP 300 against a default of 400 gives
        // 0.75. With a default HP of 0 the float division gives NaN or infinity rather than
        // throwing.
        m_hpLeftPercent = (float)GetCurrHp() / (float)GetDefaultHp();
        if (property.m_bodyHeight != Vector2.zero)
        {
            m_width = property.m_bodyHeight.x;
            m_height = property.m_bodyHeight.y;
        }
        // Body height is capped at 3, whether it came from the property or was already set on the
        // entity.
        if (m_height > 3f)
        {
            m_height = 3f;
        }

        //设置各种技能
        List<KKSkillInfo> skillInfoList = KKSkillDataMgr.SharedInstance().GetSkillProperty().GetSkillInfoList(KKSkillInfo.SkillType.E_ACTIVE_SKILL);

        // The outer loop follows the sorted card order, so the active list and its indexes keep
        // that order. The inner loop finds the first template with the same id, and only skills
        // the card has marked in use are accepted.
        List<protocol.Skill> sortedSkillInfoList = KKCharacterDataMgr.SortSkill(m_cardInfo.skills);

        for (int i = 0; i < sortedSkillInfoList.Count; i++)
        {
            for (int j = 0; j < skillInfoList.Count; j++)
            {
                if (skillInfoList[j].m_id == sortedSkillInfoList[i].skillId && sortedSkillInfoList[i].@using == true)
                {
                    // Each skill is cloned so that PP and flags changed in battle do not touch the
                    // shared template from the skill data manager.
                    KKSkillInfo skillInfo = skillInfoList[j].Clone() as KKSkillInfo;
                    skillInfo.m_isPhysicalAtk = true;
                    // When HP was resumed from the card, PP is resumed too. Otherwise the clone
                    // keeps its template PP.
                    if (!useCurrHp) //pve 副本关卡数据
                    {
                        skillInfo.m_currPPVal = sortedSkillInfoList[i].pp;
                    }
                    m_activeSkillInfoList.Add(skillInfo);

                    for (int n = 0; n < skillInfo.m_effectInfoList.Count; n++)
                    {
                        m_effectInfoList.Add(skillInfo.m_effectInfoList[n]);
                    }
                    break;
                }
            }
        }

        // This holds the same skill objects as the active list, but as a separate list, so later
        // changes to the active list's membership leave it untouched.
        m_defaultSkillInfoList.Clear();
        m_defaultSkillInfoList.AddRange(m_activeSkillInfoList);

        // The wait and escape skills start at 0 PP and live only in the special list. Index
        // selection and the auto rotation never pick them; they are reached only through
        // FindSpecialSkillInfo by id, and HandleNoPropertySkill accepts both ids.
        KKSkillInfo waitSkillInfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo(400100174);
        waitSkillInfo.m_isPhysicalAtk = true;
        waitSkillInfo.m_currPPVal = 0;
        waitSkillInfo.m_elementType = 999999;
        m_specialSkillInfoList.Add(waitSkillInfo);

        KKSkillInfo escapeSkillInfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo(400100175);
        escapeSkillInfo.m_isPhysicalAtk = true;
        escapeSkillInfo.m_currPPVal = 0;
        m_specialSkillInfoList.Add(escapeSkillInfo);
        escapeSkillInfo.m_elementType = 999999;

        //设置被动技能
        List<KKSkillInfo> passiveSkillInfoList = property.GetSkillInfoList(KKSkillInfo.SkillType.E_PASSIVE_SKILL);
        // Passive skills come from the wave property, not the card. Every buff on each clone is
        // marked passive, and the clone's attack type follows physicalAtkFlag.
        for (int i = 0; i < passiveSkillInfoList.Count; i++)
        {
            KKSkillInfo skillInfo = passiveSkillInfoList[i].Clone() as KKSkillInfo;
            skillInfo.m_isPhysicalAtk = physicalAtkFlag;
            for (int j = 0; j < skillInfo.m_buffInfoList.Count; j++)
            {
                skillInfo.m_buffInfoList[j].m_isPassive = true;
            }
            m_passiveSkillInfoList.Add(skillInfo);
        }

        //角色默认effect
        CreateDefaultEffects(m_localCharacter.m_modelName);

        // Saved card buffs are restored only when the instance does not reset HP and state and the
        // champion branch did not set keepHp. Entries with an id of 0 or less are skipped, and
        // each restored buff gets a duration of 99999999.
        if (!KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_isFullHpAndState && !keepHp)
        {
            for (int i = 0; i < m_cardInfo.buff.Count; i++)
            {
                if (m_cardInfo.buff[i].buffId > 0)
                {
                    AddBufferDynamic(m_cardInfo.buff[i].buffId, 99999999, null, 1f, 0);
                }
            }
        }

        if (GetEquipmentType() == KKItem.EquipmentType.E_CONFUSED)
        {
            // The integer overload of Random.Range excludes its upper bound, so this buff lasts 1
            // to 4.
            AddBufferDynamic(4001, UnityEngine.Random.Range(1, 5), null, 1f, 0);
            m_attackLevelValue = 1;
        }

        KKLocalBuffInfo localBuffInfo = GetEquipmentBuffInfo();
        // Only equipment buffs with effect type 1 apply here. They roll the equipment's hit rate,
        // and on success add a buff from this entity with a duration between m_time and m_maxTime.
        if (localBuffInfo != null && localBuffInfo.m_buffEffectType == 1)
        {
            bool hitSkillFlag = KKGameUtils.ProbabilityHappend(m_equipmentItemInfo.m_equipEffectInfo.m_buffHitRate);

            if (hitSkillFlag)
            {
                AddBufferDynamic(localBuffInfo.m_buffType, KKGameUtils.RandomRange(localBuffInfo.m_time, localBuffInfo.m_maxTime), this, 1f, 0);
            }
        }

        // Init runs after every stat, skill and buff is in place, so it sees the fully configured
        // entity.
        Init();
    }

    /// <summary>
    /// 创建子弹
    /// </summary>
    /// <param name="bulletInfo">子弹的信息</param>
    /// <returns>创建好的预设实体</returns>
    protected GameObject CreateBulletPrefab(KKCharacterProfBulletInfo bulletInfo)
    {
        // The bullet is loaded from the prefab path. Only enemy-side bullets are mirrored, since
        // enemies face left: flip type 1 flips the whole transform, and any other type flips only
        // the weapon trail.
        GameObject clone = Instantiate(Resources.Load(bulletInfo.m_prefabPath)) as GameObject;
        if (m_eCamp == CampType.E_ENEMY)
        {
            if (bulletInfo.m_prefabFlipType == 1)
            {
                KKGameEntityUtils.Flip(clone.transform);
            }
            else
            {
                KKGameEntityUtils.FlipWeaponTrail(clone.transform);
            }
        }
        return clone;
    }

    /// <summary>
    /// 隐藏角色
    /// </summary>
    /// <param name="hide">是否隐藏</param>
    public void Hide(bool hide)
    {
        // Hiding turns off the effect roots, the skinned renderers, the optional m_boot object,
        // the shadow and the default effects together; showing restores all of them.
        m_effectRoot.gameObject.SetActive(!hide);
        m_buffEffectRoot.gameObject.SetActive(!hide);
        for (int i = 0; i < m_SMRendererArr.Length; i++)
        {
            m_SMRendererArr[i].enabled = !hide;
        }
        if (m_boot != null)
        {
            m_boot.gameObject.SetActive(!hide);
        }
        m_shadow.gameObject.SetActive(!hide);
        KKUtils.ActiveGameObjects(m_defaultEffectList, !hide);
    }

    /// <summary>
    /// 转换速度到时间
    /// </summary>
    /// <param name="speed"></param>
    /// <returns></returns>
    private static float ConvertSpeedToActiveTime(int speed)
    {
        // This maps speed to a time in bands, with larger speeds giving shorter times. For
        // example, 1500 gives 0.4 + 100/1500 ≈ 0.467, exactly 3000 falls into the band above 2000
        // and gives 0.35 + 200/3000 ≈ 0.417, and 50 gives 0.6 + 10/50 = 0.8. A speed of 10 or
        // less, including 0 or a negative value, returns 0.7 with no division.
        if (speed > 3000)
        {
            return 0.3f + 300f / speed;
        }
        if (speed > 2000)
        {
            return 0.35f + 200f / speed;
        }
        if (speed > 1000)
        {
            return 0.4f + 100f / speed;
        }
        if (speed > 100)
        {
            return 0.5f + 10f / speed;
        }
        if (speed > 10)
        {
            return 0.6f + 10f / speed;
        }
        return 0.7f;
    }

    /// <summary>
    /// This coroutine must be started with StartCoroutine. A null sound info ends it at once;
    /// otherwise it waits the configured delay before playing the sound.
    /// </summary>
    protected IEnumerator DelayToPlaySound(KKCharacterProfSoundInfo soundInfo)
    {
        if (soundInfo == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(soundInfo.m_delay);

        KKSoundMgr.PlaySeByAb(soundInfo.m_path);
    }

    /// <summary>
    /// 检测并创建commonbuff
    /// </summary>
    /// <param name="type"></param>
    private void CheckAndCreateCommonBuffEff(KKCharacterBuffer.BuffType type)
    {
        // The shared buff effect is created only once, the first time a common buff type arrives,
        // and it is parented to m_effectRoot at zero offset and unit scale. Later common buffs
        // reuse it.
        if (m_commonBuffEff == null && KKCharacterBuffer.IsCommonBuff(type))
        {
            m_commonBuffEff = Instantiate(Resources.Load("Effects/Common/SH_Eff_General_Buff_IncreaseBuff")) as GameObject;
            m_commonBuffEff.transform.parent = m_effectRoot;
            m_commonBuffEff.transform.localPosition = Vector3.zero;
            m_commonBuffEff.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 检测并移除commonbuff
    /// </summary>
    private void CheckAndDestroyBuffEff()
    {
        // The effect is destroyed only when no buff left in m_buffList is a common buff. This
        // check therefore has to run after the removed buff has left the list, or it returns early
        // and keeps the effect.
        if (m_commonBuffEff != null)
        {
            for (int i = 0; i < m_buffList.Count; i++)
            {
                if (KKCharacterBuffer.IsCommonBuff((KKCharacterBuffer.BuffType)m_buffList[i].GetInfo().m_buffType))
                {
                    return;
                }
            }
            Destroy(m_commonBuffEff);
            m_commonBuffEff = null;
        }
    }

    /// <summary>
    /// 检测并创建Debuff特效
    /// </summary>
    /// <param name="type"></param>
    private void CheckAndCreateCommonDebuffEff(KKCharacterBuffer.BuffType type)
    {
        // This mirrors the common buff effect, using a separate object so that buff and debuff
        // effects can show at the same time.
        if (m_commonDebuffEff == null && KKCharacterBuffer.IsCommonDebuff(type))
        {
            m_commonDebuffEff = Instantiate(Resources.Load("Effects/Common/SH_Eff_General_Buff_DecreaseBuff")) as GameObject;
            m_commonDebuffEff.transform.parent = m_effectRoot;
            m_commonDebuffEff.transform.localPosition = Vector3.zero;
            m_commonDebuffEff.transform.localScale = Vector3.one;
        }
    }
    /// <summary>
    /// 检测并移除Debuff特效
    /// </summary>
    private void CheckAndDestroyDebuffEff()
    {
        // The debuff effect stays while any remaining buff is a common debuff, and is destroyed
        // once the last one is gone.
        if (m_commonDebuffEff != null)
        {
            for (int i = 0; i < m_buffList.Count; i++)
            {
                if (KKCharacterBuffer.IsCommonDebuff((KKCharacterBuffer.BuffType)m_buffList[i].GetInfo().m_buffType))
                {
                    return;
                }
            }
            Destroy(m_commonDebuffEff);
            m_commonDebuffEff = null;
        }
    }

    /// <summary>
    /// 根据技能的位置选择技能
    /// </summary>
    /// <param name="index">技能位置</param>
    public void DoSkillEvent(int index)
    {
        // The skill is stored even when the state does not change. Only a player-side entity that
        // holds the current turn order moves to the active skill state, and an index outside the
        // list throws.
        m_currUseSkillInfo = m_activeSkillInfoList[index];
        if (m_isInOrder && m_eCamp == CampType.E_PLAYER)
        {
            m_stateMachine.ChangeState(new KKCharacterEntity_ActiveSkillState());
        }
    }

    public KKSkillInfo GetSkillInfoByIndex(int index)
    {
        // Only the upper bound is checked; an index at or beyond the count returns null.
        if (index < m_activeSkillInfoList.Count)
        {
            return m_activeSkillInfoList[index];
        }
        return null;
    }

    /// <summary>
    /// 根据技能id返回技能信息
    /// </summary>
    /// <param name="id">技能id</param>
    /// <returns></returns>
    public KKSkillInfo GetSkillInfoById(int id)
    {
        for (int i = 0; i < m_activeSkillInfoList.Count; i++)
        {
            if (m_activeSkillInfoList[i].m_id == id)
            {
                return m_activeSkillInfoList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 执行出场
    /// </summary>
    public void DoAppear()
    {
        gameObject.SetActive(true);
        m_stateMachine.ChangeState(new KKCharacterEntity_AppearState());
    }

    public void DoFieldAppear()
    {
        gameObject.SetActive(true);
        m_stateMachine.ChangeState(new KKCharacterEntity_FieldAppearState());
    }

    /// <summary>
    /// 按技能id查找index
    /// </summary>
    /// <param name="skillid"></param>
    /// <returns></returns>
    public int GetSkillIndexById(int skillid)
    {
        // The search is linear in list order. When no skill matches it falls back to 0, so callers
        // get the first slot instead of an error.
        for (int i = 0, count = m_activeSkillInfoList.Count; i < count; i++)
        {
            KKSkillInfo info = m_activeSkillInfoList[i];
            if (info.m_id == skillid)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// 显式设置当前要使用的技能
    /// </summary>
    /// <param name="info"></param>
    public void SetCurrUseSkillInfo(KKSkillInfo info)
    {
        m_currUseSkillInfo = info;
    }

    public KKSkillInfo GetCurrUseSkillInfo()
    {
        return m_currUseSkillInfo;
    }

    /// <summary>
    /// 根据位置设置技能信息
    /// </summary>
    /// <param name="index">位置</param>
    public bool SelectSkillByIndex(int index)
    {
        // A pick is accepted only while no skill has been chosen yet. If one is already chosen,
        // the method returns false without a popup, and a skill with no PP left shows the tip and
        // is refused.
        if (m_currUseSkillInfo == null)
        {
            if (m_activeSkillInfoList[index].m_currPPVal > 0)
            {
                m_currUseSkillInfo = m_activeSkillInfoList[index];
                return true;
            }
            else
            {
                //如果PP<=0,选取的技能无法使用
                KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_013"));
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// 根据技能位置id设置技能信息
    /// </summary>
    /// <param name="id">技能id</param>
    public bool SelectSkillById(int id)
    {
        // The order of precedence is energy charge, then continuous skill, then bide. The first of
        // these buffs found replaces the requested id with the skill stored in the buff, and that
        // skill is taken from the active list or, if missing, created fresh from skill data.
        bool isExist = false;
        if (HaveEnegryChargeBuffer())
        {
            KKEnergyChargeBuffer buffer = gameObject.GetComponent<KKEnergyChargeBuffer>();
            m_currUseSkillInfo = m_activeSkillInfoList.Find(p => p.m_id == buffer.GetInfo().m_skillId);
            if (m_currUseSkillInfo == null)
            {
                m_currUseSkillInfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo(buffer.GetInfo().m_skillId);
            }
            isExist = true;
        }
        else if (IsExistBuffer(KKCharacterBuffer.BuffType.ContinuousSkill))
        {
            KKThrashBuffer buffer = gameObject.GetComponent<KKThrashBuffer>();
            m_currUseSkillInfo = m_activeSkillInfoList.Find(p => p.m_id == buffer.GetInfo().m_skillId);
            if (m_currUseSkillInfo == null)
            {
                m_currUseSkillInfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo(buffer.GetInfo().m_skillId);
            }

            // A continuous skill that has run out of PP drops its buff. The method then falls
            // through to the special-skill lookup with the requested id.
            if (m_currUseSkillInfo.m_currPPVal <= 0)
            {
                m_currUseSkillInfo = null;
                RemoveBuffer(KKCharacterBuffer.BuffType.ContinuousSkill);
                isExist = false;
            }
            else
            {
                isExist = true;
            }
        }
        else if (IsExistBuffer(KKCharacterBuffer.BuffType.Bide))
        {
            KKCharacterBuffer buffer = FindBuffer(KKCharacterBuffer.BuffType.Bide);
            m_currUseSkillInfo = m_activeSkillInfoList.Find(p => p.m_id == buffer.GetInfo().m_skillId);
            if (m_currUseSkillInfo == null)
            {
                m_currUseSkillInfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo(buffer.GetInfo().m_skillId);
            }
            isExist = true;
        }
        else
        {
            // With no forcing buff, only an active skill with exactly this id is taken, whatever
            // its PP.
            for (int i = 0; i < m_activeSkillInfoList.Count; i++)
            {
                if (m_activeSkillInfoList[i].m_id == id)
                {
                    m_currUseSkillInfo = m_activeSkillInfoList[i];
                    isExist = true;
                    break;
                }
            }
        }

        if (!isExist)
        {
            // Ids that match no active skill, such as the wait and escape skills added in
            // SetProperty, are looked up in the special list. If that also fails,
            // m_currUseSkillInfo ends up null and the method returns false.
            m_currUseSkillInfo = FindSpecialSkillInfo(id);

            if (m_currUseSkillInfo != null)
            {
                isExist = true;
            }
        }
        return isExist;
    }

    public bool SelectSkillByBuff()
    {
        bool isExist = false;
        // This is set to USE_SKILL in advance and reset to DO_NOTHING at the end if no buff forces
        // a skill.
        m_battleActionType = KKBattleActionType.USE_SKILL;
        if (HaveEnegryChargeBuffer())
        {
            KKEnergyChargeBuffer buffer = gameObject.GetComponent<KKEnergyChargeBuffer>();
            m_currUseSkillInfo = m_activeSkillInfoList.Find(p => p.m_id == buffer.GetInfo().m_skillId);

            if (m_currUseSkillInfo == null)
            {
                m_currUseSkillInfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo(buffer.GetInfo().m_skillId);
            }
            isExist = true;
        }
        else if (IsExistBuffer(KKCharacterBuffer.BuffType.ContinuousSkill))
        {
            KKThrashBuffer buffer = gameObject.GetComponent<KKThrashBuffer>();
            m_currUseSkillInfo = m_activeSkillInfoList.Find(p => p.m_id == buffer.GetInfo().m_skillId);

            if (m_currUseSkillInfo == null)
            {
                m_currUseSkillInfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo(buffer.GetInfo().m_skillId);
            }
            // Skills forced by the continuous and bide buffs are marked so that using them costs
            // no PP. Energy-charge and encore skills keep their normal PP cost.
            m_currUseSkillInfo.NoComsumePPValue = true;
            isExist = true;
        }
        else if (IsExistBuffer(KKCharacterBuffer.BuffType.Bide))
        {
            KKCharacterBuffer buffer = FindBuffer(KKCharacterBuffer.BuffType.Bide);
            m_currUseSkillInfo = m_activeSkillInfoList.Find(p => p.m_id == buffer.GetInfo().m_skillId);

            if (m_currUseSkillInfo == null)
            {
                m_currUseSkillInfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo(buffer.GetInfo().m_skillId);
            }
            m_currUseSkillInfo.NoComsumePPValue = true;
            isExist = true;
        }
        else if (IsExistBuffer(KKCharacterBuffer.BuffType.Encore))
        {
            KKEncoreBuffer buffer = (KKEncoreBuffer)FindBuffer(KKCharacterBuffer.BuffType.Encore);
            // The active list is searched by the encore buffer's SkillId, but a fallback skill is
            // created from the buff info's skill id. The encore pick stands only while the skill
            // still has PP.
            m_currUseSkillInfo = m_activeSkillInfoList.Find(p => p.m_id == buffer.SkillId);
            if (m_currUseSkillInfo == null)
            {
                m_currUseSkillInfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo(buffer.GetInfo().m_skillId);
            }
            if (m_currUseSkillInfo.m_currPPVal > 0)
            {
                isExist = true;
            }
            else
            {
                isExist = false;
                m_currUseSkillInfo = null;
            }

        }

        if (isExist)
        {
            // Only a successful buff-forced choice is sent to the player entity as a battle
            // command.
            m_playerEntity.SetBattleCmdInfo(
                KKBattleActionType.USE_SKILL, m_currUseSkillInfo.m_id, this);
         }
        else
        {
            m_battleActionType = KKBattleActionType.DO_NOTHING;
        }

        return isExist;
    }

    public void SelectSkillByAuto(KKCharacterEntity target)
    {
        // Buff-forced skills win outright and have already sent their command.
        if (SelectSkillByBuff())
        {
            return;
        }

        m_battleActionType = KKBattleActionType.USE_SKILL;
        //attack
        if (target != null)
        {
            // The first pass takes, in list order, the first skill that has PP, is not of class
            // type 3, is super effective (element factor above 1) against the target, and passes
            // both the choose check and the AI check. In real PVP, skills marked unsupported are
            // skipped.
            for (int i = 0; i < m_activeSkillInfoList.Count; i++)
            {
                if (KKBattleDataMgr.SharedInstance().IsRealPvp()
                    && KKSkillDataMgr.SharedInstance().IsSkillNotSupportInRealPvp(m_activeSkillInfoList[i].m_id))
                {
                    continue;
                }
                if (m_activeSkillInfoList[i].m_currPPVal > 0 && m_activeSkillInfoList[i].m_classType != 3)
                {
                    float elementFactor = KKPMElementCntx.GetElementFactor(
                        (KKPMElementType)m_activeSkillInfoList[i].m_elementType, target.GetElement1(), target.GetElement2(), target.IsExistBuffer(KKCharacterBuffer.BuffType.Foresight));
                    if (elementFactor > 1f)
                    {
                        if (ChooseSkillIsOk(m_activeSkillInfoList[i].m_id) == true)
                        {
                            if (this.AiChooseSkillOk(m_activeSkillInfoList[i], target) == true)
                            {
                                m_currUseSkillInfo = m_activeSkillInfoList[i];
                                break;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
        }

        // The fallback runs only while m_currUseSkillInfo is still null, so a skill left over from
        // before this call is kept.
        if (m_currUseSkillInfo == null)
        {
            List<KKSkillInfo> actSkillInfoList = new List<KKSkillInfo>();
            for (int i = 0; i < m_activeSkillInfoList.Count; i++)
            {
                if (KKBattleDataMgr.SharedInstance().IsRealPvp()
                    && KKSkillDataMgr.SharedInstance().IsSkillNotSupportInRealPvp(m_activeSkillInfoList[i].m_id))
                {
                    continue;
                }
                if (m_activeSkillInfoList[i].m_currPPVal > 0 && ChooseSkillIsOk(m_activeSkillInfoList[i].m_id) == true)
                {
                    actSkillInfoList.Add(m_activeSkillInfoList[i]);
                }
            }
            if (actSkillInfoList.Count > 0)
            {
                // The rotation index is reset when it runs past the current eligible list, which
                // can shrink as PP runs out. For example, with 3 eligible skills and an index of
                // 2, slot 2 is used and the index becomes 3; the next call resets it to 0.
                if (m_currAutoUseSkillIndex >= actSkillInfoList.Count)
                {
                    m_currAutoUseSkillIndex = 0;
                }
                m_currUseSkillInfo = actSkillInfoList[m_currAutoUseSkillIndex++];
            }
            else
            {
                //搜索挣扎技能（心灵术）
                m_currUseSkillInfo = FindSpecialSkillInfo(400100174);
            }
        }

        // Whichever path chose the skill, its id is sent as the battle command.
        m_playerEntity.SetBattleCmdInfo(KKBattleActionType.USE_SKILL, m_currUseSkillInfo.m_id, this);
    }

    public KKSkillInfo GetSelectedSkillInfo()
    {
        return m_currUseSkillInfo;
    }

    /// <summary>
    /// 显式设置表情
    /// </summary>
    /// <param name="type">表情类型</param>
    public void SetEmoji(KKCharacterDataMgr.EmojiType type)
    {
        // The emoji is applied to this entity's skinned mesh renderers.
        KKCharacterDataMgr.SetEmoji(m_SMRendererArr, type);
    }

    /// <summary>
    /// 获得元素1
    /// </summary>
    /// <returns></returns>
    public KKPMElementType GetElement1()
    {
        return m_element1;
    }

    /// <summary>
    /// 设置元素1
    /// </summary>
    /// <param name="type"></param>
    public void SetElement1(KKPMElementType type)
    {
        m_element1 = type;
    }

    /// <summary>
    /// 获得元素2
    /// </summary>
    /// <returns></returns>
    public KKPMElementType GetElement2()
    {
        return m_element2;
    }

    /// <summary>
    /// 查找角色是否拥有该buff
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool IsExistBuffer(KKCharacterBuffer.BuffType type)
    {
        // Presence is decided only by whether FindBuffer returns a buff of this type.
        KKCharacterBuffer buff = FindBuffer(type);
        if (buff == null)
        {
            return false; 
        }
        return true;
    }

    /// <summary>
    /// 标记哪种类型的buff不能在回合结束的时候减少展示的回合数
    /// </summary>
    /// <param name="skip"></param>
    public void SetSkipThisTurn(bool skip)
    {
        m_isSkipThisTurn = skip;
    }

    /// <summary>
    /// 判断当前buff是否在这个回合结束的时候处理
    /// </summary>
    /// <returns></returns>
    public bool IsSkipThisTurn()
    {
        return m_isSkipThisTurn;
    }

    public void ChangeToDeadState()
    {
        m_stateMachine.ChangeState(new KKCharacterEntity_DeadState());
    }

    public void ChangeToBeCatchedState(CatchPetSC instance, KKItem.PokeBallId ballId)
    {
        // The catch result and ball id are stored before the state change, so the be-catched state
        // and IsBeCatched can read them.
        m_catchPmInfo = instance;
        m_currCatchBallId = ballId;
        m_stateMachine.ChangeState(new KKCharacterEntity_BeCatchedState());
    }

    /// <summary>
    /// 技能造成一定值的伤害后，触发某些技能的效果
    /// 比如虫死奏要虫系命中对方的时候
    /// </summary>
    /// <param name="skillid"></param>
    /// <param name="damagevalue"></param>
    public void SkillDamageToEnemy(int skillid, int damagevalue)
    {
        // Only skill 400100029 has an effect here. When it deals positive damage, it removes the
        // first buff on this entity whose info id is 4002 and the first whose id is 4014; zero
        // damage changes nothing.
        switch (skillid)
        {
            case 400100029:
                if (damagevalue > 0)
                {
                    KKCharacterBuffer buff = m_buffList.Find(b => b.GetInfo().m_id == 4002);
                    if (buff != null)
                    {
                        RemoveBuffer(buff);
                    }
                    buff = m_buffList.Find(b => b.GetInfo().m_id == 4014);
                    if (buff != null)
                    {
                        RemoveBuffer(buff);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 根据skillid寻找角色身上的技能信息
    /// </summary>
    /// <param name="skillid"></param>
    /// <returns></returns>
    public KKSkillInfo GetSkillInfoBySkillId(int skillid)
    {
        return m_activeSkillInfoList.Find(s => s.m_id == skillid);
    }

    /// <summary>
    /// 判断是否拥有充能技能
    /// </summary>
    /// <returns></returns>
    public bool HaveEnegryChargeBuffer()
    {
        return IsExistBuffer(KKCharacterBuffer.BuffType.EnergyCharge);
    }

    public KKCharacterBuffer FindExpceptionDebuffer()
    {
        // The first buff in list order that counts as an exception status is returned, so when
        // several are present the earliest added one is reported.
        for (int i = 0; i < m_buffList.Count; i++)
        {
            if (KKCharacterBuffer.IsExceptionBuffer((KKCharacterBuffer.BuffType)m_buffList[i].GetInfo().m_buffType))
            {
                return m_buffList[i];
            }
        }
        return null;
    }

    public int FindExpceptionDebufferType()
    {
        KKCharacterBuffer debuff = FindExpceptionDebuffer();
        if (debuff != null)
        {
            return debuff.GetInfo().m_buffType;
        }
        // A type of 0 is returned when no exception buff exists.
        return 0;
    }

    /// <summary>
    /// 判断是否拥有异常状态，有返回异常状态buff
    /// </summary>
    /// <returns></returns>
    public KKCharacterBuffer HaveExceptionBuffer()
    {
        KKCharacterBuffer buffer = FindExpceptionDebuffer();
        return buffer;
    }

    /// <summary>
    /// 判断是否被捕捉
    /// </summary>
    /// <returns></returns>
    public bool IsBeCatched()
    {
        // This is true only after a catch response has been stored and that response reports
        // success.
        if (m_catchPmInfo != null && m_catchPmInfo.catchRs)
        {
            return true;
        }
        return false;
    }

    public bool HandleNoPropertySkill(int skillid)
    {
        bool handled = false;

        // Exactly the two special skills created in SetProperty are reported as handled. Every
        // other id returns false.
        switch (skillid)
        {
            case 400100175:
                {
                    handled = true;
                    break;
                }
            case 400100174:
                {
                    handled = true;
                    break;
                }
        }
        return handled;
    }

    /// <summary>
    /// This always returns false, so weather never changes whether a skill hits.
    /// </summary>
    public bool WeatherAffectHit(int skillid)
    {
        return false;
    }

    public float WeatherAffectHitProbability(KKBullet bullet)
    {
        // The bullet's own hit rate is returned unchanged.
        float percent = bullet.GetInfo().m_hitRate;
        return percent;
    }

    public bool IsExistUsableSkill()
    {
        // Only the active list is checked, so the 0-PP special skills never count as usable.
        for (int i = 0; i < m_activeSkillInfoList.Count; i++)
        {
            if (m_activeSkillInfoList[i].m_currPPVal > 0)
            {
                return true;
            }
        }
        return false;
    }

    public KKSkillInfo FindSpecialSkillInfo(int skillId)
    {
        for (int i = 0; i < m_specialSkillInfoList.Count; i++)
        {
            if (m_specialSkillInfoList[i].m_id == skillId)
            {
                return m_specialSkillInfoList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 已经执行过追击用来解决连中被追击的概率问题
    /// </summary>
    /// <param name="yes"></param>
    public void SetIsPursuited(bool yes)
    {
        m_isPursuited = yes;
    }

    /// <summary>
    /// 获得是否执行过追击
    /// </summary>
    /// <returns></returns>
    public bool GetIsPursuited()
    {
        return m_isPursuited;
    }

    public void ReloadSkillData()
    {
    }

    /// <summary>
    /// 检测是否能逃离
    /// </summary>
    /// <returns></returns>
    public bool CanLeaveBattle()
    {
        bool canLeave = true;

        // Any PartiallyTrapped buff blocks escape. The break there leaves only the switch, so the
        // loop keeps scanning, but the result is already false.
        for (int i = 0, j = m_buffList.Count; i < j; i++)
        {
            KKCharacterBuffer buff = m_buffList[i];
            KKCharacterBuffer.BuffType buffType = (KKCharacterBuffer.BuffType)buff.GetInfo().m_buffType;
            switch (buffType)
            {
                case KKCharacterBuffer.BuffType.PartiallyTrapped:
                    {
                        canLeave = false;
                        break;
                    }
                default:
                    {
                        continue;
                    }
            }
        }

        return canLeave;
    }

    protected void ResetEmoji()
    {
        // A sad face shows while any exception status remains, and a normal face shows otherwise.
        if (HaveExceptionBuffer() != null)
        {
            SetEmoji(KKCharacterDataMgr.EmojiType.E_SAD);
        }
        else
        {
            SetEmoji(KKCharacterDataMgr.EmojiType.E_NORMAL);
        }
    }

    public void BeHitByThorns(float percent)
    {
        // Thorns damage is a percentage of HP, passed on together with the true flag.
        DecCurrHpByPercent(percent, true);
    }

    public int SpecStaticDamage(KKSkillInfo skill)
    {
        // The element factor is taken against this entity, the target, so a factor of 0 means it
        // is immune to the skill's element.
        float elementFactor = KKPMElementCntx.GetElementFactor((KKPMElementType)(skill.m_elementType)
            , GetElement1(), GetElement2(), IsExistBuffer(KKCharacterBuffer.BuffType.Foresight));

        switch (skill.m_id)
        {
            case 400100023:
            case 400100093://伤害跟随
                {
                    // These two skills deal the first mode argument as damage, truncated to int,
                    // and skip the immunity check.
                    int damage = (int)skill.m_modeArgsList[0];
                    return damage;
                }
            case 400100107:
            case 400100121://造成等同于等级的伤害
                {
                    if (elementFactor == 0f)
                    {
                        return 0;
                    }
                    // Damage is the attacker card's level times the skill's scale coefficient. For
                    // example, level 50 with a coefficient of 1 gives 50.
                    int damage = (int)(skill.m_owner.m_cardInfo.level * skill.m_scaleCoefficient);
                    return damage;
                }
            case 400100160://投掷
                {
                    if (elementFactor == 0)
                    {
                        return 0;
                    }
                    // This multiplies the level by a random factor from 0.5 to 1.5, within
                    // RandomRange's bounds. For example, level 40, a roll of 12 (giving 1.2) and a
                    // coefficient of 1 give 48.
                    float num = KKGameUtils.RandomRange(5, 15) / 10f;
                    float damage = skill.m_owner.m_cardInfo.level * num * skill.m_scaleCoefficient;
                    return (int)damage;
                }
            case 400100172:
                {
                    // The cast applies before the division, so this is integer halving of the
                    // target's current HP: 75 gives 37. HP 1 returns 1 explicitly, so the target
                    // still takes damage.
                    if (GetCurrHp() == 1)
                    {
                        return 1;
                    }
                    return (int)GetCurrHp() / 2;
                }
            case 400100106://双倍反击物理伤害
                {
                    int damage = 0;
                    KKCharacterEntity owner = skill.m_owner;
                    // Only the attacker's most recent injury counts. It must be physical (type 1)
                    // and dealt by this target's card; it is then doubled, so 30 becomes 60.
                    // Otherwise the damage is 0.
                    Injury injury = owner.InjuryList.Count > 0 ? owner.InjuryList[owner.InjuryList.Count - 1] : null;
                    if (elementFactor == 0)
                    {
                        return 0;
                    }
                    if (injury != null && injury.Type == 1 && injury.CardId == m_cardInfo.id)
                    {
                        damage = (int)injury.InjuryValue;
                        damage = damage * 2;
                    }
                    return damage;
                }
            case 400100236://双倍反击魔法伤害
                {
                    int damage = 0;
                    KKCharacterEntity owner = skill.m_owner;
                    Injury injury = owner.InjuryList.Count > 0 ? owner.InjuryList[owner.InjuryList.Count - 1] : null;
                    if (elementFactor == 0)
                    {
                        return 0;
                    }
                    // This is the same as the physical case, but it requires the last injury to be
                    // magical (type 2).
                    if (injury != null && injury.Type == 2 && injury.CardId == m_cardInfo.id)
                    {
                        damage = (int)injury.InjuryValue;
                        damage = damage * 2;
                    }
                    return damage;
                }
        }
        return 0;
    }

    /// <summary>
    /// 重置角色基本副盘能力数值
    /// </summary>
    public void ResetAbility()
    {
        // All eight stage values are set back to 0.
        m_accuracyLevelValue = 0;
        m_evasionLevelValue = 0;
        m_attackLevelValue = 0;
        m_defenseLevelValue = 0;
        m_speAttackLevelValue = 0;
        m_speDefenseLevelValue = 0;
        m_vitalLevelValue = 0;
        m_speedLevelValue = 0;
    }

    /// <summary>
    /// player robot处理技能，伤害值自行处理
    /// </summary>
    /// <param name="bullet"></param>
    /// <param name="damage"></param>
    private bool HandleSpeSkillHit(KKBullet bullet, out int damage)
    {
        // Skills whose mode list contains 2 use fixed damage from SpecStaticDamage on this entity,
        // the target, instead of the normal damage flow.
        KKSkillInfo info = bullet.GetInfo().m_bulletSkillInfo;
        if (info.m_modeList.Contains(2))
        {
            damage = SpecStaticDamage(info);
            return true;
        }
        switch (info.m_id)
        {
            case 400100131://双倍反击
                {
                    //Note:不走通常的流程
                    KKCharacterEntity owner = bullet.GetInfo().m_owner;
                    KKCharacterBuffer buffer = owner.FindBuffer(KKCharacterBuffer.BuffType.Bide);
                    // The two injuries are looked up by the round the attacker's bide buff began
                    // and the round after it, then summed and doubled. For example, 20 in round 3
                    // plus 15 in round 4 gives 70.
                    int round = buffer.m_oldTurn;
                    Injury injury = owner.InjuryList.Find(p => p.Round == round);
                    round++;//目标受到第二次伤害
                    damage = 0;
                    if (injury != null) damage = (int)injury.InjuryValue;
                    injury = owner.InjuryList.Find(p => p.Round == round);
                    if (injury != null) damage += (int)injury.InjuryValue;
                    damage = damage * 2;
                    return true;
                }
            default:
                {
                    // Returning false with 0 damage tells the caller to use the normal damage
                    // calculation.
                    damage = 0;
                    return false;
                }
        }
    }
}
