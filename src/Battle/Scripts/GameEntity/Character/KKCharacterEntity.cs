/*
 * Answers battle questions for one character (whether it can act or be attacked, whether a skill
 * is ready, where to place text, effects and projectiles, how fast to move) and manages the buff
 * components attached to its game object. Most checks read the shared m_battleState, and fury
 * lives in m_currFuryPercent, clamped to 0..1, with each change broadcast through Messenger so
 * panels can refresh. Buffs enter through AddBuffer or AddBufferInner, are tracked in m_buffList,
 * and are taken out by the various Remove and Clear methods, which pair list removal with
 * GameObject.Destroy on the component. Target searches store their result in the shared
 * m_targetList field as well as returning it.
 */
using LocalDataProto;
using MyStateMachine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class KKCharacterEntity : BaseGameEntity
{
    /// <summary>
    /// state is active ?
    /// </summary>
    protected bool CheckIfStateActive()
    {
        // Starts true so that any state not listed (idle, attacking, running and so on) counts as
        // active; only the control states, the hit reaction and death make the entity inactive.
        var result = true;
        switch (m_battleState)
        {
            case KKEntityBattleState.E_STUN:
            case KKEntityBattleState.E_SLEEP:
            case KKEntityBattleState.E_STONE:
            case KKEntityBattleState.E_FROZEN:
            case KKEntityBattleState.E_NUMB:
			case KKEntityBattleState.E_BE_HITTED:
            case KKEntityBattleState.E_DEAD:
                result = false;
                break;
            default:
                break;
        }
        return result;
    }
    /// <summary>
    /// 是否可以进行攻击
    /// </summary>
    protected bool CheckIfCanAttack()
    {
        // Attack permission currently depends only on the active-state check above, so any change
        // to that list also changes who may attack.
        if (CheckIfStateActive())
            return true;
        return false;
    }

    /// <summary>
    /// 自己是否能被攻击
    /// 1. 跑去攻击目标时不能被攻击
    /// 2. 攻击回来时不能被攻击
    /// 3. 被攻击时不能被攻击
    /// 4. 正常攻击是不能被攻击
    /// </summary>
    public bool CheckIfCanBeAttacked()
    {
        // Returns false while the entity is mid-attack, running to or back from a target, or dead;
        // E_BE_HITTED is not in this list, so an entity already reacting to a hit can still be
        // chosen as a target.
        var result = true;
        switch (m_battleState)
        {
            case KKEntityBattleState.E_NORMAL_ATTACK:
            case KKEntityBattleState.E_CRITICAL_ATTACK:
            case KKEntityBattleState.E_NORMAL_SKILL_ATTACK:
            case KKEntityBattleState.E_SUPER_SKILL_ATTACK:
            case KKEntityBattleState.E_COMBINATION_SKILL_ATTACK:
            case KKEntityBattleState.E_RUNNING_TO_TARGET:
            case KKEntityBattleState.E_RUNNING_BACK:
            case KKEntityBattleState.E_DEAD:
                result = false;
                break;
            default:
                break;
        }
        return result;
    }
    /// <summary>
    /// attacking
    /// </summary>
    public bool IsAttacking()
    {
        // Counts only the five attack states; running to or back from the target is not treated as
        // attacking here.
        var result = false;
        switch (m_battleState)
        {
            case KKEntityBattleState.E_NORMAL_ATTACK:
            case KKEntityBattleState.E_CRITICAL_ATTACK:
            case KKEntityBattleState.E_NORMAL_SKILL_ATTACK:
            case KKEntityBattleState.E_SUPER_SKILL_ATTACK:
            case KKEntityBattleState.E_COMBINATION_SKILL_ATTACK:
                result = true;
                break;
            default:
                break;
        }
        return result;
    }

    public bool IsNormalSkillReady()
    {
        // Entities without a normal skill are never ready, whatever the turn count.
        if (m_normalSkillInfo == null)
        {
            return false;
        }

        // Non-player camps count turns within the current wave, while the player camp uses the
        // battle-wide turn count, so player cooldowns carry across waves.
        int turncount = KKBattleTurnMgr.m_staCurrWaveTurnCount;
        if(m_eCamp==CampType.E_PLAYER)
        {
            turncount=KKBattleTurnMgr.m_staTurnCount;
        }

        // A last-attack turn of 0 means the skill has not been used yet, so the initial cooldown
        // applies instead; with m_normalSkillPreTurnCD 2, the skill becomes ready on turn 3.
        if (m_normalSkillLastAtkTurn == 0)
        {
            if (turncount > m_normalSkillPreTurnCD)
            {
                return true;
            }
        }
        else if (turncount > m_normalSkillLastAtkTurn + m_normalSkillTurnCD)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 超杀准备好了
    /// </summary>
    public bool IsSuperSkillReady()
    {
        // Fury is clamped to at most 1 by UpdateFury, so this is true only when the gauge is
        // exactly full.
        return GetFuryPercent() >= 1 ? true : false;
    }

    /// <summary>
    /// 关联技的准备
    /// </summary>
    public bool IsCombinationSkillReady()
    {
        return m_isCombineSkillReady;
    }

    public bool IsPrepareToAttack()
    {
        return m_battleState == KKEntityBattleState.E_PREPARE_TO_ATTACK ? true : false;
    }

    public bool IsDead()
    {
        // Only an HP of exactly 0 counts as dead; the battle state is not consulted.
        return GetCurrHp() == 0 ? true : false;
    }

    public bool IsInAbnormal()
    {
        // Covers stun, sleep, stone and frozen; numb, although it blocks action in
        // CheckIfStateActive, is not reported as abnormal here.
        var result = false;
        switch (m_battleState)
        {
            case KKEntityBattleState.E_STUN:
            case KKEntityBattleState.E_SLEEP:
            case KKEntityBattleState.E_STONE:
            case KKEntityBattleState.E_FROZEN:
                result = true;
                break;
            default:
                break;
        }
        return result;
    }

    public void ShowAbnormalText()
    {
        // Numb and silence have their own text even though IsInAbnormal does not include them; any
        // other state, frozen among them, falls to the default message.
        switch (m_battleState)
        {
            case KKEntityBattleState.E_STUN:
                KKFloatingText.CreateFloatingText(transform.root, "In Stun", GetFloatingTextPos(), 1.5f);
                break;
            case KKEntityBattleState.E_NUMB:
                KKFloatingText.CreateFloatingText(transform.root, "In Numbing", GetFloatingTextPos(), 1.5f);
                break;
            case KKEntityBattleState.E_SLEEP:
                KKFloatingText.CreateFloatingText(transform.root, "In Sleep", GetFloatingTextPos(), 1.5f);
                break;
            case KKEntityBattleState.E_STONE:
                KKFloatingText.CreateFloatingText(transform.root, "In Stone", GetFloatingTextPos(), 1.5f);
                break;
            case KKEntityBattleState.E_SILENCE:
                KKFloatingText.CreateFloatingText(transform.root, "In Silence", GetFloatingTextPos(), 1.5f);
                break;
            default:
                KKFloatingText.CreateFloatingText(transform.root, "In error abnormal....", GetFloatingTextPos(), 1.5f);
                break;
        }
    }

    public KKBattleActiveTime GetNormalAttackActiveTime()
    {
        return m_normalAttackAT;
    }

    public KKBattleActiveTime GetSuperSkillActiveTime()
    {
        return m_superSkillAttackAT;
    }

    #region animation
    protected bool AnimationIsPlaying(string name)
    {
        return KKGameEntityUtils.AnimationIsPlaying(m_animation, name);
    }
    protected void PlayAnimation(string name, float crossFadeTime, bool loop)
    {
        KKGameEntityUtils.PlayAnimation(m_animation, name, crossFadeTime, loop);
    }
    #endregion

    #region bullet attack
    protected float GetBulletSpeed()
    {
        // Projectile speed by stand position: positions 1 to 5 each get a fixed value, and any
        // other position, 0 included, keeps the 40 default.
        var result = 40.0f;
        switch (m_standPos)
        {
            case 1:
                result = 18.0f;
                break;
            case 2:
                result = 16.0f;
                break;
            case 3:
                result = 28.0f;
                break;
            case 4:
                result = 22.0f;
                break;
            case 5:
                result = 32.0f;
                break;
            default:
                break;
        }
        return result;
    }
    #endregion

    #region 获取浮动文字位置

    /// <summary>
    /// Offsets the text 2.2 units up and 2 units along negative z from the entity's local position.
    /// </summary>
    public Vector3 GetFloatingTextPos() { return transform.localPosition + new Vector3(0, 2.2f, -2.0f); }

    #endregion

    #region 获取每个普通攻击的速率
    /// <summary>
    /// 获取每个普通攻击的速率
    /// </summary>
    /// <param name="src"></param>
    /// <param name="dest"></param>
    /// <returns></returns>
    protected float GetRunningSpeed(Vector3 src, Vector3 dest)
    {
        // Picks a speed band from the straight-line distance; a distance of 5 gives 14 and 12
        // gives 20. The bands use strict comparisons, so distances of exactly 6, 10 or 15 fall
        // through to the default 12, as does anything up to 4.
        float distance = Vector3.Distance(src, dest);
        var result = 12.0f;
        if (distance > 4 && distance < 6)
        {
            result = 14.0f;
        }
        else if (distance > 6 && distance < 10)
        {
            result = 16.0f;
        }
        else if (distance > 10 && distance < 15)
        {
            result = 20.0f;
        }
        else if (distance > 15)
        {
            result = 24.0f;
        }
        return result;
    }

    /// <summary>
    /// 获取每个弹道的飞行速度
    /// </summary>
    /// <param name="src"></param>
    /// <param name="dest"></param>
    /// <returns></returns>
    protected float GetBulletSpeed(Vector3 src, Vector3 dest)
    {
        // Same banding as GetRunningSpeed with different values; distance 8 gives 20 and 20 gives
        // 30. Distances of 4 or less, and exactly 6, 10 or 15, keep the default 25.
        float distance = Vector3.Distance(src, dest);
        var result = 25.0f;
        if (distance > 4 && distance < 6)
        {
            result = 14.0f;
        }
        else if (distance > 6 && distance < 10)
        {
            result = 20.0f;
        }
        else if (distance > 10 && distance < 15)
        {
            result = 25.0f;
        }
        else if (distance > 15)
        {
            result = 30.0f;
        }
        return result;
    }
    #endregion

    /// <summary>
    /// get hit point
    /// 获取角色受伤时bool点/或技能放置点
    /// </summary>
    public Vector3 GetHitPoint()
    {
        // Aims at mid-height plus 0.2; an entity with m_height 2 is hit 1.2 units above its local
        // position.
        return transform.localPosition + new Vector3(0, m_height / 2 + 0.2f, 0);
    }

    /// <summary>
    /// 获取角色受伤时特效点
    /// </summary>
    /// <returns></returns>
    public Vector3 GetHitEffPoint()
    {
        return transform.localPosition + new Vector3(0, m_height / 2 + 0.2f, 0);
    }

    /// <summary>
    /// 获取头顶buff特效的高度
    /// </summary>
    /// <returns></returns>
    public float GetHeadBuffEffHeight()
    {
        // Places head effects half a unit above the top of the character.
        return m_height + 0.5f;
    }
    #region fury

    /// <summary>
    /// update fury
    /// </summary>
    public void UpdateFury(float percent)
    {
        // update fury
        float fAdd = m_currFuryPercent + percent;
        // Clamps the sum to 0..1; with fury at 0.8, adding 0.5 stores 1.0, and adding -0.3 to 0.2
        // stores 0.
        if (fAdd > 1f)
        {
            fAdd = 1f;
        }
        else if (fAdd < 0f)
        {
            fAdd = 0f;
        }
        m_currFuryPercent = fAdd;

        // update info panel
        Messenger.Broadcast<long>(KKMacro.CST_UPDATE_FURY, GetId());
        Messenger.Broadcast<KKCharacterEntity>(KKMacro.CST_ATB_ITEM_UPDATE_EFF_STATE, this);
    }

    /// <summary>
    /// 更新关联技能减少的fury
    /// </summary>
    /// <param name="type">Add fury type.</param>
    public void UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType type)
    {
        // update info panel
        Messenger.Broadcast<long,KKBattleCombineGroupItem.AddFuryType>(KKMacro.CST_UPDATE_COMBINE_SKILL_FURY, GetId(),type);
        Messenger.Broadcast<KKCharacterEntity>(KKMacro.CST_ATB_ITEM_UPDATE_EFF_STATE, this);
    }

    /// <summary>
    /// reset fury
    /// </summary>
    public void ResetFury()
    {
        // Any fury in 0..1 plus -1 clamps to 0, so this always empties the gauge and also triggers
        // the update broadcasts.
        UpdateFury(-1);
    }

    public float GetFuryPercent()
    {
        return m_currFuryPercent;
    }

    public bool SuperSkillIsReady()
    {
        // Same test as IsSuperSkillReady; both read the clamped fury value.
        if (GetFuryPercent() >= 1)
        {
            return true;
        }
        return false;
    }

    #endregion
    #region buffer
    /// <summary>
    /// 判断当前buff类型是否为不可移动类型Buff：当且仅当DOT与眩晕类型时
    /// </summary>
    /// <returns><c>true</c>, if movable debuff was ised, <c>false</c> otherwise.</returns>
    /// <param name="buffType">Buff type.</param>
    private bool IsUnmovableDebuff(KKCharacterBuffer.BuffType buffType)
    {
        // E_HOT is grouped with the four control types here, and RemoveUnmovableDebuff and
        // SpecialBuffFinishedProc use the same five types.
        var result = false;
        switch (buffType)
        {
            case KKCharacterBuffer.BuffType.E_HOT:
            case KKCharacterBuffer.BuffType.E_IN_NUMB:
            case KKCharacterBuffer.BuffType.E_IN_STONE:
            case KKCharacterBuffer.BuffType.E_IN_SLEEP:
            case KKCharacterBuffer.BuffType.E_IN_STUN:
                result = true;
                break;
            default:
                break;
        }
        return result;
    }

    /// <summary>
    /// 对于当前处于死亡边缘的决定性技能，需要移除所有不可移动的Debuff
    /// </summary>
    /// <param name="buffType">Buff type.</param>
    private void RemoveUnmovableDebuff(KKCharacterBuffer.BuffType buffType)
    {
        // Does nothing unless the incoming type is one of the five grouped types; in that case
        // every buff in the list of any of those types is removed, not only those matching the
        // argument.
        switch (buffType)
        {
            case KKCharacterBuffer.BuffType.E_HOT:
            case KKCharacterBuffer.BuffType.E_IN_NUMB:
            case KKCharacterBuffer.BuffType.E_IN_STONE:
            case KKCharacterBuffer.BuffType.E_IN_SLEEP:
            case KKCharacterBuffer.BuffType.E_IN_STUN:
                // Matches are collected and removed after the loop, because removing from
                // m_buffList inside the foreach would invalidate its enumerator.
                var removeList = new List<KKCharacterBuffer>();
                foreach (KKCharacterBuffer buffer in m_buffList)
                {
                    if (IsUnmovableDebuff((KKCharacterBuffer.BuffType)buffer.GetInfo().m_buffType))
                    {
                        // The finish handler receives the type passed into this method, not the
                        // type of the buff being removed.
                        SpecialBuffFinishedProc(buffType);
                        buffer.RemoveBuffEffects();
                        GameObject.Destroy(buffer);
                        removeList.Add(buffer);
                    }
                }
                for (int i = 0; i < removeList.Count; i++)
                {
                    m_buffList.Remove(removeList[i]);
                }
                break;
            default:
                break;
        }
    }

    //淨化所有我方Debuff
    private void RemoveAllDebuff()
    {
        var removeList = new List<KKCharacterBuffer>();
        foreach (KKCharacterBuffer buffer in m_buffList)
        {
            // For each debuff, the finish handler runs first so flags and state are reset, then
            // its effects are removed, and the component is destroyed before the list entry goes.
            if (KKCharacterBuffer.IsDebuff(buffer.GetInfo().m_buffType))
            {
                SpecialBuffFinishedProc(buffer.GetInfo().m_buffType);
                buffer.RemoveBuffEffects();
                GameObject.Destroy(buffer);
                removeList.Add(buffer);

                // Only exception-type debuffs send the clear broadcast, naming the type that was
                // cleared.
                if (KKCharacterBuffer.IsExceptionBuffer(buffer.GetInfo().m_buffType))
                {
                    Messenger.Broadcast<KKCharacterEntity, KKCharacterBuffer.BuffType>(KKMacro.CST_BATTLE_CLEAR_SPE_EXC_DEBUFF, this, (KKCharacterBuffer.BuffType)buffer.GetInfo().m_buffType);
                }
            }
        }
        for (int i = 0; i < removeList.Count; i++)
        {
            m_buffList.Remove(removeList[i]);
        }
    }
    
    //淨化所有異常狀態彈框的Debuff
    private void RemoveAllExceptionDebuff()
    {
        var removeList = new List<KKCharacterBuffer>();
        foreach (KKCharacterBuffer buffer in m_buffList)
        {
            // Unlike RemoveAllDebuff, no finish handler runs and no broadcast is sent; only
            // effects are removed, then the list entry and component.
            if (KKCharacterBuffer.IsExceptionBuffer((KKCharacterBuffer.BuffType)buffer.GetInfo().m_buffType))
            {
                buffer.RemoveBuffEffects();
                removeList.Add(buffer);
            }
        }
        for (int i = 0; i < removeList.Count; i++)
        {
            m_buffList.Remove(removeList[i]);
            GameObject.Destroy(removeList[i]);
        }
    }

    private void RemovePhysicalAbsorbsShieldBuff()
    {
        // Removes only the first matching shield; the break right after m_buffList.Remove is what
        // keeps the foreach from continuing over a modified list.
        foreach (KKCharacterBuffer buffer in m_buffList)
        {
            if (buffer.IsPhysicalAtkAbsorbsShieldBuff())
            {
                SpecialBuffFinishedProc(buffer.GetInfo().m_buffType);
                buffer.RemoveBuffEffects();
                GameObject.Destroy(buffer);
                m_buffList.Remove(buffer);
                break;
            }
        }
    }

    private void RemoveMagicalAbsorbsShieldBuff()
    {
        // Same single-removal pattern as the physical shield: the first match is finished,
        // destroyed and removed, then the loop exits.
        foreach (KKCharacterBuffer buffer in m_buffList)
        {
            if (buffer.IsMagicalAtkAbsorbsShieldBuff())
            {
                SpecialBuffFinishedProc(buffer.GetInfo().m_buffType);
                buffer.RemoveBuffEffects();
                GameObject.Destroy(buffer);
                m_buffList.Remove(buffer);
                break;
            }
        }
    }

    private void RemoveHpAbsorbsShieldBuff()
    {
        // Same single-removal pattern for the HP-limit shield; any further matches stay in the
        // list.
        foreach (KKCharacterBuffer buffer in m_buffList)
        {
            if (buffer.IsHpLimitAbsorbsShieldBuff())
            {
                SpecialBuffFinishedProc(buffer.GetInfo().m_buffType);
                buffer.RemoveBuffEffects();
                GameObject.Destroy(buffer);
                m_buffList.Remove(buffer);
                break;
            }
        }
    }

    public void RemoveAllLimitBuffers()
    {
        var removeList = new List<KKCharacterBuffer>();
        foreach (KKCharacterBuffer buffer in m_buffList)
        {
            // Removes every buff that is not an exception buff, while exception buffs stay
            // attached.
            if (!KKCharacterBuffer.IsExceptionBuffer((KKCharacterBuffer.BuffType)buffer.GetInfo().m_buffType))
            {
                buffer.RemoveBuffEffects();
                removeList.Add(buffer);
            }

            // This reset runs for every entry with that type code, whether or not the entry is
            // removed above.
            if (buffer.GetInfo().m_buffType == 3004) //中毒
            {
                KKPoisonBuffer poisoner = (KKPoisonBuffer)buffer;
                poisoner.m_isToxic = false;
                poisoner.m_toxicRatio = 0;
            }
        }
        for (int i = 0; i < removeList.Count; i++)
        {
            m_buffList.Remove(removeList[i]);
            GameObject.Destroy(removeList[i]);
        }

    }

    //添加buff,  rate为命中几率， value为附带的附加值
    public void AddBufferDynamic(int bufftype, int durationturn, KKCharacterEntity creater, float rate = 1, int value = 0)
    {
        // Builds a one-off info from the arguments; the rate is stored in it and also used for the
        // hit roll below, and a miss adds nothing.
        var info = new KKCharacterProfBuffInfo();
        info.m_hitRate = rate;
        info.m_durationTurn = durationturn;
        info.m_buffType = bufftype;
        info.m_buffValue = value;

        var hit = KKGameUtils.ProbabilityHappend(rate);
        if (hit)
        {
            // skillpower is left at 0 here, so an immune target always shows the immunity dialog.
            AddBuffer(info, creater);
        }
    }

    //外部使用的添加效果方式
    public KKCharacterBuffer AddBuffer(KKCharacterProfBuffInfo info, KKCharacterEntity creator, int skillpower = 0)
    {
        // Converts the profile info to a runtime Info and passes the skill power through
        // unchanged.
        return AddBufferInner(KKCharacterBuffer.Info.Create(info), creator, skillpower);
    }

    public KKCharacterBuffer AddBufferInner(KKCharacterBuffer.Info info, KKCharacterEntity creator, int skillpower = 0)
    {
        if (info != null)
        {
            // Checks run in a fixed order and each one that applies ends the call with null: field
            // handling first, then type immunity, then exception handling, then berries, which are
            // consumed when they block the buff.
            if (HandleFieldBuffer(info, creator))
                return null;

            if (TypeImmuneBuffer(info.m_buffType))
            {
                // The immunity dialog appears only when no skill power was given; calls with a
                // nonzero skillpower fail without it.
                if(skillpower==0)
                    Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_030"));
                return null;
            }
            if (ExceptionBuffHandle(info.m_buffType))
            {
                return null;
            }
            if (BerriesCanStopBuffer(info.m_buffType))
            {
                ConsumeBerries();
                return null;
            }

            // A buff already present with the same type and id is restarted instead of duplicated,
            // and that existing component is returned.
            var findBuff = FindBuffer(info.m_buffType,info.m_id);
            if (findBuff != null)
            {
                findBuff.RestartBuff(info, creator);
                return findBuff;
            }
            else
            {
                // Shared buff and debuff visuals are checked before the new component exists.
                CheckAndCreateCommonBuffEff((KKCharacterBuffer.BuffType)info.m_buffType);
                CheckAndCreateCommonDebuffEff((KKCharacterBuffer.BuffType)info.m_buffType);

                KKCharacterBuffer.BuffType type=(KKCharacterBuffer.BuffType)info.m_buffType;
                KKCharacterBuffer newBuffer = null;

                // Each listed type gets its own component subclass on this game object, and any
                // unlisted type gets the base KKCharacterBuffer.
                switch (type)
                {
                    case KKCharacterBuffer.BuffType.Burn:
                        newBuffer = gameObject.AddComponent<KKBurnBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.Paralysis:
                        newBuffer = gameObject.AddComponent<KKParalysisBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.Freeze:
                        newBuffer = gameObject.AddComponent<KKFreezeBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.Poison:
                        newBuffer = gameObject.AddComponent<KKPoisonBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.EnergyCharge:
                        newBuffer = gameObject.AddComponent<KKEnergyChargeBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.Sleep:
                        newBuffer = gameObject.AddComponent<KKSleepBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.Flinch:
                        newBuffer = gameObject.AddComponent<KKFlinchBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.LeechSeed:
                        newBuffer = gameObject.AddComponent<KKLeechSeedBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.PartiallyTrapped:
                        newBuffer = gameObject.AddComponent<KKPartiallyTrappedBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.ContinuousSkill:
                        newBuffer = gameObject.AddComponent<KKThrashBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.Rage:
                        newBuffer = gameObject.AddComponent<KKRageBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.Confused:
                        newBuffer = gameObject.AddComponent<KKConfusedBuffer>();
                        break;
					case KKCharacterBuffer.BuffType.Reflect:
					case KKCharacterBuffer.BuffType.LightScreen:
					case KKCharacterBuffer.BuffType.Safeguard:
					case KKCharacterBuffer.BuffType.Mist:
					case KKCharacterBuffer.BuffType.Spikes:
						// Field types are handed to the field buffer manager for the creator's
						// camp and the current battle turn; newBuffer stays null, so nothing joins
						// m_buffList and the caller gets null.
						KKFieldBufferMgr.Instance.CreateFieldBuffer(creator.m_eCamp, (int)type, info.m_durationTurn, KKBattleTurnMgr.m_staTurnCount,creator);
						break;
                    case KKCharacterBuffer.BuffType.Disable:
                        newBuffer = gameObject.AddComponent<KKDisableBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.Curse:
                        newBuffer = gameObject.AddComponent<KKCurseBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.Infatuated:
                        newBuffer = gameObject.AddComponent<KKInfatuatedBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.BadDreams:
                        newBuffer = gameObject.AddComponent<KKNightmareBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.Encore:
                        newBuffer = gameObject.AddComponent<KKEncoreBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.PerishSong:
                        newBuffer = gameObject.AddComponent<KKPerishSongBuffer>();
                        break;
                    case KKCharacterBuffer.BuffType.Attract:
                        newBuffer = gameObject.AddComponent<KKAttractBuffer>();
                        break;
                    default:
                        newBuffer = gameObject.AddComponent<KKCharacterBuffer>();
                        break;
                }
                if (newBuffer != null)
                {
                    // SetInfo binds the component to this owner and its creator before the
                    // component joins m_buffList.
                    newBuffer.SetInfo(this, info, creator);
                    m_buffList.Add(newBuffer);
                }
                return newBuffer;
            }
        }
        return null;
    }

    /// <summary>
    /// 添加一个buffer列表
    /// </summary>
    /// <param name="buffList"></param>
    public void AddBufferList(List<KKCharacterProfBuffInfo> buffList, KKCharacterEntity creator, int skillpower = 0)
    {
        // Runs as a coroutine so that entries can be spaced out in time; the call returns at once,
        // before any buff is applied.
        StartCoroutine(AddBuffListNow(buffList, creator, skillpower));
    }

    IEnumerator AddBuffListNow(List<KKCharacterProfBuffInfo> buffList, KKCharacterEntity creator, int skillpower = 0)
    {
        for (var i = 0; i < buffList.Count; i++)
        {
            // Each entry is rolled on its own; a roll of 30 gives 0.30 and passes when m_hitRate
            // is at least 0.3.
            var rate = KKGameUtils.RandomRange(1, 100) * 0.01f;
            if (rate <= buffList[i].m_hitRate)
            {
                // Only hits wait: first the entry's own delay, if any, then a fixed 0.4 seconds
                // after the buff is added, while misses move straight to the next entry.
                if (buffList[i].m_delay > 0)
                {
                    yield return new WaitForSeconds(buffList[i].m_delay);
                }
                AddBuffer(buffList[i], creator, skillpower);
                yield return new WaitForSeconds(0.4f);
            }
        }
    }

    public void AddPassiveBuff(KKCharacterBuffer.Info info)
    {
        if (info != null)
        {
            // Passive buffs skip every check in AddBufferInner and go into m_passiveBuffList, not
            // m_buffList, so the remove and clear methods here do not touch them.
            var newBuffer = gameObject.AddComponent<KKCharacterBuffer>();
            //原力场 无法指定
            newBuffer.SetInfo(this, info, this);
            m_passiveBuffList.Add(newBuffer);
        }
    }

    //判断是否已经有相同的buff
    private bool IsContainBuffer(int type,int id)
    {
        // The int overload casts the code to the enum and matches on both type and id.
        return IsContainBuffer((KKCharacterBuffer.BuffType)type,id);
    }

    private bool IsContainBuffer(KKCharacterBuffer.BuffType type,int id)
    {
        if (FindBuffer(type,id) != null)
        {
            return true;
        }
        return false;
    }

    //查找buff
    private KKCharacterBuffer FindBuffer(int  type,int id)
    {
        return FindBuffer((KKCharacterBuffer.BuffType)type,id);
    }

    private KKCharacterBuffer FindBuffer(KKCharacterBuffer.BuffType type,int id)
    {
        for (var i = 0; i < m_buffList.Count; i++)
        {
            
            // Both type and id must match; FindBuffer(type) below ignores the id and returns the
            // first buff of that type.
            if (m_buffList[i].GetInfo().m_buffType == (int)type && m_buffList[i].GetInfo().m_id == id)
            {
                return m_buffList[i];
            }
        }
        return null;
    }

    public KKCharacterBuffer FindBuffer(KKCharacterBuffer.BuffType type)
    {
        for (var i = 0; i < m_buffList.Count; i++)
        {
            if (m_buffList[i].GetInfo().m_buffType == (int)type)
            {
                return m_buffList[i];
            }
        }
        return null;
    }

    private KKCharacterBuffer FindPhysicalAbsorbsShieldBuffer()
    {
        // Returns the first physical shield in list order, or null if none; the removal method
        // above takes out the first match the same way.
        for (var i = 0; i < m_buffList.Count; i++)
        {
            if (m_buffList[i].IsPhysicalAtkAbsorbsShieldBuff())
            {
                return m_buffList[i];
            }
        }
        return null;
    }

    private KKCharacterBuffer FindMagicalAbsorbsShieldBuffer()
    {
        for (var i = 0; i < m_buffList.Count; i++)
        {
            if (m_buffList[i].IsMagicalAtkAbsorbsShieldBuff())
            {
                return m_buffList[i];
            }
        }
        return null;
    }

    private KKCharacterBuffer FindHpLimitAbsorbsShieldBuffer()
    {
        for (var i = 0; i < m_buffList.Count; i++)
        {
            if (m_buffList[i].IsHpLimitAbsorbsShieldBuff())
            {
                return m_buffList[i];
            }
        }
        return null;
    }

    //结束buff效果
    public void RemoveBuffer(KKCharacterBuffer.BuffType type)
    {
        // Does nothing once the entity is dead, and removes only the first buff of the given type.
        if (m_battleState == KKEntityBattleState.E_DEAD)
        {
            return;
        }
        for (var i = 0; i < m_buffList.Count; i++)
        {
            if (m_buffList[i].GetInfo().m_buffType == (int)type)
            {
                if (KKCharacterBuffer.IsExceptionBuffer(type))
                {
                    Messenger.Broadcast<KKCharacterEntity, KKCharacterBuffer.BuffType>(KKMacro.CST_BATTLE_CLEAR_SPE_EXC_DEBUFF, this, (KKCharacterBuffer.BuffType)m_buffList[i].GetInfo().m_buffType);
                }
                // Effects are removed before the component is destroyed and the entry removed by
                // index; the break follows at once, so the shifted indices are never reused.
                m_buffList[i].RemoveBuffEffects();
                GameObject.Destroy(m_buffList[i]);
                m_buffList.RemoveAt(i);
                break;
            }
        }
    }
    public void RemoveBuffer(KKCharacterBuffer buffer)
    {
        // Dead entities and buffers not in m_buffList are ignored, so a second call for the same
        // buffer does nothing.
        if (m_battleState == KKEntityBattleState.E_DEAD)
        {
            return;
        }
        var i = m_buffList.IndexOf(buffer);
        if (i < 0)
        {
            return;
        }
        var type = (KKCharacterBuffer.BuffType)buffer.GetInfo().m_buffType;
        if (KKCharacterBuffer.IsExceptionBuffer(type))
        {
            Messenger.Broadcast<KKCharacterEntity, KKCharacterBuffer.BuffType>(KKMacro.CST_BATTLE_CLEAR_SPE_EXC_DEBUFF, this, type);
        }
        buffer.RemoveBuffEffects();
        GameObject.Destroy(buffer);
        m_buffList.RemoveAt(i);
    }

    private void RemoveBuffer(KKCharacterBuffer.BuffType type,int id)
    {
        // Matches both type and id and removes only the first match; it destroys the component
        // without calling RemoveBuffEffects or the dead-state check used by the public overloads.
        for (var i = 0; i < m_buffList.Count; i++)
        {
            if (m_buffList[i].GetInfo().m_buffType == (int)type && m_buffList[i].GetInfo().m_id == id)
            {
                GameObject.Destroy(m_buffList[i]);
                m_buffList.RemoveAt(i);
                break;
            }
        }
    }

    public void RemoveBufferItemOnly(KKCharacterBuffer buffer)
    {
        // Only drops the list entry; the component and its effects are left for the caller to
        // remove or destroy.
        m_buffList.Remove(buffer);
    }

    public void BuffProc(KKCharacterBuffer.Info info)
    {
        var type=(KKCharacterBuffer.BuffType)info.m_buffType;

        //当wave/battle已经结束时，取消广播效果
        if (KKBattleEntityManager.BattleIsFinished())
        {
            return;
        }

        switch (type)
        {
            //烧伤 显示伤害数字
            case KKCharacterBuffer.BuffType.E_FIRE_BURN:
                // Burn only shows its value as floating damage text, truncated to an int.
                KKFloatingText.CreateNormalAttackText(transform.root, string.Format("-{0}", (int)info.m_buffValue), GetFloatingTextPos(), 1.2f);
                break;
            //恢復
            case KKCharacterBuffer.BuffType.E_HOT:
                float addHP = 0f;
                //回复生命值以最后伤害为单位
                if (info.m_buffProperty == 1)
                {
                    addHP = GetCurrDamage(true) * info.m_buffValue;
                }
                else if (info.m_buffProperty == 2)
                {
                    addHP = GetCurrDamage(false) * info.m_buffValue;
                }
                //回复生命值以最大生命值为单位
                else
                {
                    addHP = GetDefaultHp() * info.m_buffValue;
                }

                AddCurrHp(addHP);
                break;
            //概率秒杀?
            case KKCharacterBuffer.BuffType.E_DIE_NOW:
                // Rolls in 0.001..1 and triggers when the roll is at or below m_specialArgs; a
                // value of 0.2 triggers on about one roll in five.
                var rate = UnityEngine.Random.Range(0.001f, 1f);
                if (rate <= info.m_specialArgs)
                {
                    // The effect never kills: HP is set to 1 and the text shows the amount lost,
                    // so 500 HP displays "-499", while an entity already at 1 HP shows no text.
                    var currHp = GetCurrHp();
                    if (currHp > 1L)
                        KKFloatingText.CreateNormalAttackText(transform.root, string.Format("-{0}", (currHp - 1L)), GetFloatingTextPos(), 1.2f);
                    SetCurrHp(1, false);
                }
                break;
        }
    }


    private void SpecialBuffFinishedProc(int type)
    {
        SpecialBuffFinishedProc((KKCharacterBuffer.BuffType)type);
    }
    //Buff结束效果
    private void SpecialBuffFinishedProc(KKCharacterBuffer.BuffType type)
    {
        // Skipped when dead, so no flags are reset and no state change is made on a dead entity.
        if (m_battleState == KKEntityBattleState.E_DEAD)
        {
            return;
        }
        switch (type)
        {
            //嘲讽效果
            case KKCharacterBuffer.BuffType.E_IN_TAUNT:
                m_isInTaunt = false;
                break;
            //混乱效果
            case KKCharacterBuffer.BuffType.E_IN_CHAOS:
                m_isInChaos = false;
                break;
            //不可攻击
			case KKCharacterBuffer.BuffType.E_INVINSIBLE:
                m_isInvinsible = false;
                break;




            // debuff, and continue
            case KKCharacterBuffer.BuffType.E_HOT:
			case KKCharacterBuffer.BuffType.E_IN_NUMB:
			case KKCharacterBuffer.BuffType.E_IN_STONE:
			case KKCharacterBuffer.BuffType.E_IN_SLEEP:
			case KKCharacterBuffer.BuffType.E_IN_STUN:
                // Ending any of these five types returns the entity to the idle state, which
                // clears the blocking battle state.
                m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
                break;

		case KKCharacterBuffer.BuffType.E_INCREASE_HP:
			// Both HP-limit buffs recompute the limit with a change of 0 once they end.
			UpdateHpLimit (0);
			break;
		case KKCharacterBuffer.BuffType.E_REDUCE_HP:
			UpdateHpLimit (0);
			break;

            default:
                break;
        }
    }
    public void BuffFinished(int type, int id)
    {
        BuffFinished((KKCharacterBuffer.BuffType)type,id);
    }

    public void BuffFinished(KKCharacterBuffer.BuffType type,int id)
    {
        //1. handle special buff finished
        SpecialBuffFinishedProc(type);
        //2. remove buffer
        RemoveBuffer(type,id);
        CheckAndDestroyBuffEff();
        CheckAndDestroyDebuffEff();
    }

    //移除角色身上的所有效果
    private void ClearAllBuffers()
    {
        // Every buff gets its finish handler, effect removal and destroy; the list is cleared once
        // after the loop instead of inside it.
        foreach (KKCharacterBuffer buffer in m_buffList)
        {
            SpecialBuffFinishedProc(buffer.GetInfo().m_buffType);
            buffer.RemoveBuffEffects();
            GameObject.Destroy(buffer);
        }
        m_buffList.Clear();
        //移除公共的buff特效
        KKUtils.DestroyGo(m_commonBuffEff);
        KKUtils.DestroyGo(m_commonDebuffEff);
    }
    #endregion

    public override void Update()
    {
        // All per-frame behaviour runs through the state machine.
        m_stateMachine.SMUpdate();
    }

    public override bool HandleMessage(Telegram telegram)
    {
        // Telegrams go straight to the state machine, and its result is returned unchanged.
        return m_stateMachine.HandleMessage(telegram);
    }

    protected List<KKCharacterEntity> FindEnemies(int priority)
    {
        return FindEnemies((KKBattlePriority.AttackPriority)priority);
    }

    /// <summary>
    /// find enemies with priority
    /// </summary>
    protected List<KKCharacterEntity> FindEnemies(KKBattlePriority.AttackPriority priority)
    {
		// Reset first so a failed search never leaves a previous result in the shared field.
		m_targetList = null;
        if (IsInChaos())
        {
            // While in chaos the entity looks in its own camp with random priority, ignoring the
            // requested priority.
            m_targetList = KKBattleEntityManager.FindCharacterList(m_standPos, m_eCamp, KKBattlePriority.AttackPriority.E_ALL_RAND,false, false);
        }
        else if (m_eCamp == CampType.E_PLAYER)
        {
            m_targetList = KKBattleEntityManager.FindCharacterList(m_standPos, CampType.E_ENEMY, priority, true);
        }
        else
        {
            m_targetList = KKBattleEntityManager.FindCharacterList(m_standPos, CampType.E_PLAYER, priority, true);
        }

        // In skill review mode, when review enemies exist, the normal search is replaced by a
        // search among the review enemies that are still alive.
        if (KKBattleDataMgr.SharedInstance().m_isInSkillReview)
        {
            if (KKSkillActionReviewMgr.m_staEnemyEntityList.Count > 0)
            {
                List<KKCharacterEntity> temp = new List<KKCharacterEntity>();
                for (int i = 0; i < KKSkillActionReviewMgr.m_staEnemyEntityList.Count; i++)
                {
                    if (!KKSkillActionReviewMgr.m_staEnemyEntityList[i].IsDead())
                    {
                        temp.Add(KKSkillActionReviewMgr.m_staEnemyEntityList[i]);
                    }
                }
                m_targetList = KKBattleEntityManager.FindCharacterListByPriority(temp,1,priority,false,false);
            }

        }
        return m_targetList;
    }

    protected List<KKCharacterEntity> FindPartners(int priority)
    {
        return FindPartners((KKBattlePriority.AttackPriority)priority);
    }

    protected List<KKCharacterEntity> FindPartners(KKBattlePriority.AttackPriority priority)
    {
        m_targetList = null;
		// Self targeting skips every camp search and returns a new list holding only this entity.
		if (priority == KKBattlePriority.AttackPriority.E_SELF) 
		{
			m_targetList = new List<KKCharacterEntity> ();
			m_targetList.Add (this);
			return m_targetList;
		}
        if (IsInChaos())
        {
            // In chaos, partners are taken from the opposite camp.
            if (m_eCamp == CampType.E_PLAYER)
            {
                m_targetList = KKBattleEntityManager.FindCharacterList(m_standPos, CampType.E_ENEMY, priority,false);
            }
            else
            {
                m_targetList = KKBattleEntityManager.FindCharacterList(m_standPos, CampType.E_PLAYER, priority,false);
            }
        }
        else
        {
            m_targetList = KKBattleEntityManager.FindCharacterList(m_standPos, m_eCamp, priority,true,false);
        }

        // In skill review mode any computed list is replaced with one holding only this entity.
        if (KKBattleDataMgr.SharedInstance().m_isInSkillReview)
        {
            m_targetList = new List<KKCharacterEntity>();
            m_targetList.Add(this);
        }
        return m_targetList;
    }

    protected void ActiveSkillEffectList(List<KKEffectProperty> effectList)
    {
        // Players normally fire effects from the left and enemies from the right; chaos swaps the
        // sides.
        if (IsInChaos())
        {
            if (m_eCamp == CampType.E_PLAYER)
            {
                KKEffectProperty.ActiveEffListRight(effectList, true);
            }
            else
            {
                KKEffectProperty.ActiveEffListLeft(effectList, true);
            }
        }
        else
        {
            if (m_eCamp == CampType.E_PLAYER)
            {
                KKEffectProperty.ActiveEffListLeft(effectList, true);
            }
            else
            {
                KKEffectProperty.ActiveEffListRight(effectList, true);
            }
        }
    }

    /// <summary>
    /// update normal attack active time speed
    /// </summary>
    /// <param name="speed"></param>
    public void UpdateNormalAttackAT(int speed)
    {
        // Base time 1.5 is divided by 1 + speed × 0.002, so speed 0 keeps 1.5 and speed 100 gives
        // 1.5 / 1.2 = 1.25.
        m_normalAttackAT.SetDefaultActiveTime(1.5f/ (speed*0.002f+1.0f));
    }
}
