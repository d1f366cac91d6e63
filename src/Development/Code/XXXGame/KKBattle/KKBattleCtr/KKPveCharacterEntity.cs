/*
 * Battle-time skill handling for a character: picking targets, entering and leaving the normal,
 * active, super and combination skill states, and reacting to state-machine messages. An active
 * skill starts at PreEnterActiveSkillState. It runs buffer checks, records the use in
 * UsedSkillList, and fills m_targetList. HandleMetronome and PreHandleSpeSkill may then veto the
 * skill or swap m_currUseSkillInfo for another skill. The code then enters ActiveSkillStateEnter,
 * or reports failure and falls back to idle after a delay. The skill-state exits shown here remove
 * the character from the attacker queue and reset its action type to IDLE, and
 * ActiveSkillStateExit also schedules the end-of-turn check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyStateMachine;

public partial class KKCharacterEntity : BaseGameEntity
{
    /// <summary>
    /// Sets targets for skills whose targets depend on the last thing that happened, not on normal
    /// priority rules. Returns true for every skill id listed in the switch, even when no target
    /// was chosen; in that case m_targetList keeps whatever value it already had. Returns false for
    /// any other id.
    /// </summary>
    public bool HandleSpeFindTargt(KKSkillInfo skill)
    {
        // Copycat and Nightmare share the same test and differ only in the injury type they
        // accept: Copycat needs an INTYPE_ATK injury and Nightmare an INTYPE_SKILL one.
        switch (skill.m_id)
        {
            case (int)KKSkillInfo.SkillId.E_Copycat:
                // With no recorded injury there is no one to answer, so the id is reported as
                // handled with no target set.
                if (InjuryList.Count < 1)
                    return true;

                // Only the most recent injury counts, and its source must still be in the fighting
                // enemy list for this camp, matched by card id.
                Injury cp_inj = InjuryList[InjuryList.Count - 1];
                KKCharacterEntity cp_character = KKBattleEntityManager.GetFightingEnemyList(m_eCamp).Find(delegate(KKCharacterEntity p) { return p.m_cardInfo.id == cp_inj.CardId; });
                if (cp_character == null)
                    return true;

                // The injury is used only if it came from the attacker's latest skill, was of the
                // attack type, and happened in the current turn. For example, an injury from round
                // 3 is ignored when m_staTurnCount is 4.
                UsedSkill cp_usedskill = cp_character.UsedSkillList[cp_character.UsedSkillList.Count - 1];
                if (cp_usedskill.UseSkillId == cp_inj.SkillId && cp_inj.Type == (int)KKBattleTurnMgr.InTurnType.INTYPE_ATK && cp_inj.Round == KKBattleTurnMgr.m_staTurnCount)
                {
                    m_targetList = new List<KKCharacterEntity>();
                    m_targetList.Add(cp_character);
                }
                else
                    return true;
                return true;
            case (int)KKSkillInfo.SkillId.E_MirrorMove:
            case (int)KKSkillInfo.SkillId.E_Roar:
            case (int)KKSkillInfo.SkillId.E_Whirlwind:
                List<KKCharacterEntity> mm_list = KKBattleEntityManager.GetFightingEntityList();
                // These skills may target anyone fighting except the user itself.
                mm_list.Remove(this);
                m_targetList = mm_list;
                return true;
            case (int)KKSkillInfo.SkillId.E_Payback:
                List<KKCharacterEntity> pb_list = KKBattleEntityManager.GetFightingEntityList();
                pb_list.Remove(this);
                m_targetList = pb_list;
                return true;
            case (int)KKSkillInfo.SkillId.E_Nightmare:
                if (InjuryList.Count < 1)
                    return true;

                Injury n_inj = InjuryList[InjuryList.Count - 1];
                KKCharacterEntity ng_character = KKBattleEntityManager.GetFightingEnemyList(m_eCamp).Find(delegate(KKCharacterEntity p) { return p.m_cardInfo.id == n_inj.CardId; });
                if (ng_character == null)
                    return true;

                UsedSkill n_usedskill = ng_character.UsedSkillList[ng_character.UsedSkillList.Count - 1];
                if (n_usedskill.UseSkillId == n_inj.SkillId && n_inj.Type == (int)KKBattleTurnMgr.InTurnType.INTYPE_SKILL  && n_inj.Round == KKBattleTurnMgr.m_staTurnCount)
                {
                    m_targetList = new List<KKCharacterEntity>();
                    m_targetList.Add(ng_character);
                }
                else
                    return true;
                return true;
            case (int)KKSkillInfo.SkillId.E_PartingGrudge:
                // Unlike the cases above, this one keeps the user in the list.
                List<KKCharacterEntity> pg_targetlist = KKBattleEntityManager.GetFightingEntityList();
                m_targetList = pg_targetlist;
                return true;
        }
        return false;
    }

    public List<KKCharacterEntity> FindProbablyTargetList(KKSkillInfo skillInfo)
    {
	    // Effect types 7 and 9 search the user's side; every other effect type searches the
	    // opposing side.
	    if (skillInfo.m_eEffectType == 7 || skillInfo.m_eEffectType == 9)
	    {
		    return FindProbablyPartners(skillInfo.m_attackPriority);
	    }
	    else
	    {
		    return FindProbablyEnemies(skillInfo.m_attackPriority);
	    }
    }

    public List<KKCharacterEntity> FindProbablyEnemies(int priority)
    {
	    return FindProbablyEnemies((KKBattlePriority.AttackPriority)priority);
    }

    /// <summary>
    /// Confusion reverses the side. A confused character looks in its own camp, and only own-camp
    /// searches pass the extra true argument. Otherwise a player looks at enemies and any other
    /// camp looks at players.
    /// </summary>
    public List<KKCharacterEntity> FindProbablyEnemies(KKBattlePriority.AttackPriority priority)
    {
	    List<KKCharacterEntity> targetList = null;
	    if (IsInChaos())
	    {
		    targetList = KKBattleEntityManager.FindProbablyCharacterList(m_standPos, m_eCamp, priority, true);
	    }
	    else
	    {
            if (m_eCamp == CampType.E_PLAYER)
		    {
			    targetList = KKBattleEntityManager.FindProbablyCharacterList(m_standPos, CampType.E_ENEMY, priority);
		    }
            else
		    {
			    targetList = KKBattleEntityManager.FindProbablyCharacterList(m_standPos, CampType.E_PLAYER, priority);
		    }
	    }
	    return targetList;
    }

    public List<KKCharacterEntity> FindProbablyPartners(int priority)
    {
	    return FindProbablyPartners((KKBattlePriority.AttackPriority)priority);
    }
    /// <summary>
    /// E_SELF returns a one-element list holding only this character, before the chaos check.
    /// Otherwise the sides are the reverse of FindProbablyEnemies: a confused character looks at
    /// the opposing camp, and a normal one looks at its own camp with the extra true argument.
    /// </summary>
    public List<KKCharacterEntity> FindProbablyPartners(KKBattlePriority.AttackPriority priority)
    {
	    List<KKCharacterEntity> targetList = null;
	    if (priority == KKBattlePriority.AttackPriority.E_SELF)
	    {
		    targetList = new List<KKCharacterEntity>();
		    targetList.Add(this);
		    return targetList;
	    }
	    if (IsInChaos())
	    {
            if (m_eCamp == CampType.E_PLAYER)
		    {
			    targetList = KKBattleEntityManager.FindProbablyCharacterList(m_standPos, CampType.E_ENEMY, priority);
		    }
		    else
		    {
                targetList = KKBattleEntityManager.FindProbablyCharacterList(m_standPos, CampType.E_PLAYER, priority);
		    }
	    }
	    else
	    {
            targetList = KKBattleEntityManager.FindProbablyCharacterList(m_standPos, m_eCamp, priority, true);
	    }
	    return targetList;
	}

    /// <summary>
    /// Players log the last normal-skill turn against the global turn counter, while other camps
    /// use the current wave's counter. Any later readiness check must compare against the matching
    /// counter.
    /// </summary>
    public virtual void NormalSkillStateEnter()
    {
        ResetAT((int)KKBattleTurnMgr.AttackType.NORMAL_SKILL);
        if (m_eCamp == CampType.E_PLAYER)
        {
            m_normalSkillLastAtkTurn = KKBattleTurnMgr.m_staTurnCount;
        }
        else
        {
            m_normalSkillLastAtkTurn = KKBattleTurnMgr.m_staCurrWaveTurnCount;
        }
        // The list is cleared first, so targets from an earlier action cannot leak into this
        // search.
        m_targetList = null;
        FindTargetList(m_normalSkillInfo);

        SetBattleState(KKEntityBattleState.E_NORMAL_SKILL_ATTACK);
    }

    public virtual void NormalSkillStateExecute()
    {
    }

    public virtual void NormalSkillStateExit()
    {
        // Leaving the state takes the character out of the attacker queue before its action type
        // returns to IDLE.
        KKBattleEntityManager.RemoveAttackerQueueByEntity(this);

        ResetAT((int)KKBattleTurnMgr.AttackType.IDLE);
    }

    public virtual bool NormalSkillStateOnMessage(Telegram telegram)
    {
        return false;
    }

    /// <summary>
    /// Only the Metronome skill is handled here, and true is returned only for that id. Null or any
    /// other skill returns false and changes nothing.
    /// </summary>
    public bool HandleMetronome( KKSkillInfo skill )
        {
            bool ret = false;
            if( skill == null )
            {
                return ret;
            }
            int skillid = skill.m_id;
            switch( skillid )
            {
            case (int)KKSkillInfo.SkillId.E_Metronome:
                // The number of names in the SkillId enum sets the size of the random range, so
                // adding enum members changes the pool.
                int count = System.Enum.GetNames(typeof( KKSkillInfo.SkillId )).Length;
                ret = true;
                // Effects are turned on while m_currUseSkillInfo is still the Metronome, so they
                // are keyed by Metronome's id, which is the id StopMetronomeEffect later turns
                // off.
                ActiveActiveSkillEffects( false );
                if(skill.m_inActionSoundInfo != null)
                {
                    StartCoroutine(DelayToPlaySound(skill.m_inActionSoundInfo));
                }
                // The effect timer uses the Metronome's own animation length, read before the
                // skill is replaced.
                float time = KKGameUtils.GetAnimationStateLength( m_currUseSkillInfo.m_animName, m_animation );
                while( true )
                {
                    int metronomeIndex = KKGameUtils.Random( count );
                    //+1是要利于数组下标，加1是为了与后面的技能id统一
                    int tempid = metronomeIndex + 1;
                    // Candidate ids are offset from E_StandardBegin. For example, a random index
                    // of 4 becomes E_StandardBegin + 5.
                    tempid = ( int )KKSkillInfo.SkillId.E_StandardBegin + tempid;
                    // A candidate is redrawn while it is excluded from Metronome or is already one
                    // of this character's active skills. The loop runs until an acceptable id is
                    // drawn.
                    if( KKSkillInfo.IsNotCopyByMetronome( tempid ) || m_activeSkillInfoList.Find( delegate( KKSkillInfo p ){ return p.m_id == tempid; }) != null )
                        continue;
                    skillid = tempid;
                    break;
                }
                KKTimerMgr.StartTimer( KKTimerID.E_STOP_ACTIVEEFFECT, time, StopMetronomeEffect );
                // PP is charged to the Metronome before the swap, so the drawn skill does not pay
                // for this use.
                m_currUseSkillInfo.ConsumePP( this );
                m_currUseSkillInfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo( skillid );
                if( m_currUseSkillInfo == null )
                {
                    // If the data manager cannot build the drawn skill, Swords Dance is used
                    // instead, so m_currUseSkillInfo is not left null here.
                    m_currUseSkillInfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo( (int)KKSkillInfo.SkillId.E_SwordsDance );
                }
                // These flags mark the new skill as launched by another skill and copied by
                // Metronome, so later code can tell it apart from a chosen move.
                m_currUseSkillInfo.CopyByMetronome = true;
                m_currUseSkillInfo.StartByOtherSKill = true;
                break;
            default:
                      break;
            }

            return ret;
        }

    
    // 进入技能准备状态
    public void PreEnterActiveSkillState()
    {
        // Entry point for an active skill. On every failure path, the idle state is entered only
        // after a 1.8 second delay, through DelayChangeToPrevState.
        SetBattleState(KKEntityBattleState.E_NORMAL_SKILL_ATTACK);
        bool ret = true;
        bool temp_b = true;
        string l_outstring = string.Empty;
        m_targetList = null;
        UsedSkill l_usedskill = null;
        if(m_currUseSkillInfo == null )
        {
            Invoke("DelayChangeToPrevState",1.8f);
            return;
        }
        if(m_currUseSkillInfo.m_id == (int)KKSkillInfo.SkillId.E_BatonPass )
        {
            // Baton Pass skips targeting and the checks below. It only tries to open the switch
            // window, and falls back to idle if the window cannot open.
            if( !KKBattleEntityManager.GetInstance().OpenCharacterChangeWindowByBatonPass(this) )
            {
                Invoke("DelayChangeToPrevState",1.8f);
            }
            return;
        }
        // Every buffer runs its before-skill action even after one has refused, so all of them get
        // their side effects. Any single false blocks the skill, and the last buffer that writes
        // l_outstring sets the message.
        for( int i = 0, count = BufferList.Count; i < count; ++i )
        {
            temp_b = BufferList[i].DoBufferActionBeforeSkill( m_currUseSkillInfo.m_id, ref l_outstring );
            if( !temp_b )
                ret = false;
        }
        // The use is recorded before it is known to succeed. The entry is flagged as failed
        // further down if the skill does not go ahead, and it keeps the original skill id even
        // when Metronome, Mirror Move or Sleep Talk swap the skill later.
        l_usedskill = new UsedSkill(m_currUseSkillInfo.m_id);
        UsedSkillList.Add(l_usedskill);
        l_usedskill.Round = KKBattleTurnMgr.m_staTurnCount;
        // Targets are searched for the skill chosen by the player. HandleMetronome runs
        // afterwards, so a Metronome swap keeps these targets.
        FindTargetList( m_currUseSkillInfo );

        if(IsHaveSubstitute())
            HideSubstituteAvatar();
        // Destiny Bond is removed as soon as the character commits to any skill, whether or not
        // the skill succeeds.
        RemoveBuffer(KKCharacterBuffer.BuffType.DestinyBond);
        if( ret )
        {
            // The special checks run only when no buffer has already blocked the skill.
            HandleMetronome( m_currUseSkillInfo );
            PreHandleSpeSkill( m_currUseSkillInfo, ref l_outstring, ref ret );
        }
        if( m_targetList == null )
        {
            ret = false;
        }
        if( !ret )
        {
            // A missing target list replaces any earlier message with the generic failure line,
            // built from the character name and skill name.
            if( m_targetList == null )
            {
                l_outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, m_currUseSkillInfo.m_name );
            }
            Messenger.Broadcast<string>( KKMacro.CST_BATTLE_UPDATE_DIALOG ,l_outstring);
            if(IsHaveSubstitute())
                ShowSubstituteAvatar();
            
            l_usedskill.IsFaild = true;
            // The owner is set before HandleContinusSkillFaild runs on the failed skill.
            m_currUseSkillInfo.m_owner = this;
            m_currUseSkillInfo.HandleContinusSkillFaild();
            Invoke("DelayChangeToPrevState",1.8f);
        }
        else
        {
            ActiveSkillStateEnter();
        }
    }

    /// <summary>
    /// Per-skill usability checks. A check fails by setting ret to false and outstring to the
    /// message shown to the player. A few skills instead, or as well, replace m_currUseSkillInfo or
    /// edit the active skill list. Null skill or targets fail at once.
    /// </summary>
    private void PreHandleSpeSkill( KKSkillInfo skill, ref string outstring, ref bool ret )
    {
        if( skill == null || m_targetList == null )
        {
            ret = false;
            return;
        }
        //大部分技能都是单人技能
        KKCharacterEntity target_character = m_targetList[0];
        // A null first target leaves ret unchanged and also skips the friend-mode check at the
        // end.
        if( target_character == null ) return;
        switch( skill.m_id )
        {
        case (int)KKSkillInfo.SkillId.E_Mimic:
            // Mimic needs a target that has used a skill, and fails when that skill is excluded
            // from Mimic or is one this character already knows.
            if( target_character.UsedSkillList.Count == 0 )
            {
                ret = false;
                outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
            }
            else
            {
                int lasetusedskillid = target_character.UsedSkillList[target_character.UsedSkillList.Count - 1].UseSkillId;
                if( KKSkillInfo.SkillNotUseByMimic( lasetusedskillid ) || (m_activeSkillInfoList.Find( delegate( KKSkillInfo s ){ return s.m_id == lasetusedskillid;} ) != null ))
                {
                    outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
                    ret = false;
                }
                else if( target_character.GetSkillInfoBySkillId(lasetusedskillid) != null )
                {
                    KKSkillInfo temp_info = null;
                    // The copied skill is a clone with full PP. It takes Mimic's slot: for [A,
                    // Mimic, C], inserting at index 1 gives [A, X, Mimic, C], and removing Mimic
                    // leaves [A, X, C]. m_currUseSkillInfo still holds Mimic for this use.
                    temp_info = target_character.GetSkillInfoBySkillId(lasetusedskillid).Clone();
                    temp_info.m_currPPVal = temp_info.m_maxPPVal;
                    int skill_index = m_activeSkillInfoList.IndexOf(skill);
                    m_activeSkillInfoList.Insert(skill_index,temp_info);
                    m_activeSkillInfoList.Remove(skill);
                }
            }
            break;
        case (int)KKSkillInfo.SkillId.E_MirrorMove:
            if(target_character != null)
            {
                if( target_character.UsedSkillList.Count == 0 )
                {
                    ret = false;
                    outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
                }
                else
                {
                    // Mirror Move's effects start under its own id before any swap, and the stop
                    // timer at the end of this branch runs whether or not the copy succeeds.
                    ActiveActiveSkillEffects( false );
                    float time = KKGameUtils.GetAnimationStateLength( m_currUseSkillInfo.m_animName, m_animation );
                    int lasetusedskillid = target_character.UsedSkillList[target_character.UsedSkillList.Count - 1].UseSkillId;
                    if( KKSkillInfo.SkillNotUseByMirrorMove( lasetusedskillid ) )
                    {
                        ret = false;
                        outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
                    }
                    else if( target_character.GetSkillInfoBySkillId( lasetusedskillid ) != null )
                    {
                        // Mirror Move pays its own PP. The skill object the target returns becomes
                        // the current skill, flagged so that it takes no PP of its own.
                        m_currUseSkillInfo.ConsumePP( this );
                        m_currUseSkillInfo = target_character.GetSkillInfoBySkillId(lasetusedskillid);
                        m_currUseSkillInfo.StartByOtherSKill = true;
                        m_currUseSkillInfo.NoComsumePPValue = true;
                    }
                    else
                    {
                        m_currUseSkillInfo.ConsumePP( this );
                        // When the target does not hold that skill, a fresh instance is built from
                        // the skill data instead.
                        m_currUseSkillInfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo( lasetusedskillid );
                        m_currUseSkillInfo.StartByOtherSKill = true;
                        m_currUseSkillInfo.NoComsumePPValue = true;
                    }
                    KKTimerMgr.StartTimer( KKTimerID.E_STOP_ACTIVEEFFECT, time, StopMirrorMoveEffect );
                }
            }
        break;
        case (int)KKSkillInfo.SkillId.E_Recover:
            // With a substitute up, Recover shows the substitute again and fails, returning early
            // so the friend-mode check is skipped.
            if(IsHaveSubstitute())
            {
                ShowSubstituteAvatar();
                ret = false;
                outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
                return;
            }
            // Recover fails at or below a quarter of default HP. With a default of 200, a current
            // HP of 50 fails and 51 passes.
            if ( GetCurrHp() <= GetDefaultHp() /4 )
            {
                ret = false;
                outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
            }
            break;
        case (int)KKSkillInfo.SkillId.E_Nightmare:
        case (int)KKSkillInfo.SkillId.E_DreamEater:
            // Nightmare and Dream Eater need the first target to be asleep.
            if( m_targetList != null && target_character.FindBuffer(KKCharacterBuffer.BuffType.Sleep) == null )
            {
                ret = false;
                outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
            }
            break;
        case (int)KKSkillInfo.SkillId.E_HealOrder:
        case (int)KKSkillInfo.SkillId.E_Heal:
        case (int)KKSkillInfo.SkillId.E_Rest:
        case (int)KKSkillInfo.SkillId.E_Aquals:
            // A Heal Block buffer on the user stops all four healing skills.
            if( FindBuffer(KKCharacterBuffer.BuffType.HealBlock) != null )
            {
                ret = false;
                outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
            }
            break;
        case (int)KKSkillInfo.SkillId.E_DrumBeat:
            // Only a target of higher level blocks the skill; an equal level is allowed.
            if( m_targetList != null && target_character.m_cardInfo.level > m_cardInfo.level )
            {
                ret = false;
                outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
            }
            break;
        case (int)KKSkillInfo.SkillId.E_Conbustion:
            // The skill fails while the user has the PartiallyTrapped buffer.
            if( FindBuffer( KKCharacterBuffer.BuffType.PartiallyTrapped ) )
            {
                ret = false;
                outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
            }
            break;
        case (int)KKSkillInfo.SkillId.E_LastDefend:
        case (int)KKSkillInfo.SkillId.E_ProtectDedicated:
            // The protect skills always fail for the last attacker. Otherwise they succeed with
            // probability m_LastProtectBufferRate.
            if ( m_isLastAttacker )
            {
                ret = false;
                outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
            }
            else
            {
                bool happend = KKGameUtils.ProbabilityHappend(m_LastProtectBufferRate);
                if (!happend)
                {
                    ret = false;
                    outstring = string.Format(Localization.Get("BATTLE_TIP_009"), m_characterName, skill.m_name);
                }
                else
                {
                    //每次几率减半
                    m_LastProtectBufferRate = m_LastProtectBufferRate / 2;
                }
            }
            break;
        case (int)KKSkillInfo.SkillId.E_WishMiragle:
			if( FindBuffer(KKCharacterBuffer.BuffType.HealBlock) != null )
			{
				ret = false;
				outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
			}
			break;
        case (int)KKSkillInfo.SkillId.E_Surprise:
            if (target_character.UsedSkillList != null && target_character.UsedSkillList.Count >= 1)
            {
                int lastskillid = target_character.UsedSkillList[target_character.UsedSkillList.Count - 1].UseSkillId;
                KKSkillInfo last_skillinfo = KKSkillDataMgr.SharedInstance().CreateSkillInfo(lastskillid);
                if (last_skillinfo != null)
                {
                    // Surprise needs a type that counters the element of the target's last skill.
                    // E_NONE means no such type exists. If that skill cannot be built, the check
                    // is skipped and the skill proceeds.
                    KKPMElementType currtype = KKGameUtils.FindTypeOppressive((KKPMElementType)last_skillinfo.m_elementType);
                    if(currtype == KKPMElementType.E_NONE)
                    {
                        ret = false;
                        outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
                    }
                }
            }
            else
            {
                ret = false;
                outstring = string.Format(Localization.Get("BATTLE_TIP_009"), m_characterName, skill.m_name);
            }
            break;
        case (int)KKSkillInfo.SkillId.E_Imprison:
            if (target_character.UsedSkillList != null && target_character.UsedSkillList.Count >= 1)
            {
                UsedSkill skill_ = target_character.UsedSkillList[target_character.UsedSkillList.Count - 1];
                KKSkillInfo last_skillinfo = target_character.GetSkillInfoById(skill_.UseSkillId);
                // Imprison fails against Struggle or Tackle Roller, or when the target's copy of
                // its last skill has no PP left. A target that has not acted also fails.
                if(skill_.UseSkillId == (int)KKSkillInfo.SkillId.E_Struggle || skill_.UseSkillId == (int)KKSkillInfo.SkillId.E_TackleRoller)
                {
                    ret = false;
                    outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
                }
                else if(last_skillinfo != null && last_skillinfo.m_currPPVal == 0)
                {
                    ret = false;
                    outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
                }
            }
            else
            {
                ret = false;
                outstring = string.Format(Localization.Get("BATTLE_TIP_009"), m_characterName, skill.m_name);
            }
            break;
        case (int)KKSkillInfo.SkillId.E_Retribution:
            // Fails below half of default HP or once AttackLevel is 6 or more. With a default of
            // 200, HP 99 fails and 100 passes.
            if(GetCurrHp() < GetDefaultHp() / 2 || AttackLevel >= 6)
            {
                ret = false;
                outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
            }
            break;
        case (int)KKSkillInfo.SkillId.E_RuleDetectContinue:
            // The skill fails when the target already has Foresight or Miracle Eye.
            if(target_character.FindBuffer(KKCharacterBuffer.BuffType.Foresight) != null || target_character.FindBuffer(KKCharacterBuffer.BuffType.MiracleEye) != null)
            {
                ret = false;
                outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
            }
            break;
        case (int)KKSkillInfo.SkillId.E_SunshineSynthetic :
            // Each synthesis skill fails under its own set of four weathers. They share three of
            // them, and they differ in Intense Sunlight for the sun version and Sandstorm for the
            // moon version.
            switch (WeatherMgr.Instance.CurBattleWeather)
            {
                case WeatherMgr.BattleWeatherType.BWIntenseSunlight:
                case WeatherMgr.BattleWeatherType.BWExtremelyHarshSunlight:
                case WeatherMgr.BattleWeatherType.BWHeavyRain:
                case WeatherMgr.BattleWeatherType.BWStrongWinds:
                    ret = false;
                    outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
                    break;
            }
            break;
        case (int)KKSkillInfo.SkillId.E_MoonlightSynthetic :
            switch (WeatherMgr.Instance.CurBattleWeather)
            {
                case WeatherMgr.BattleWeatherType.BWSandstorm:
                case WeatherMgr.BattleWeatherType.BWExtremelyHarshSunlight:
                case WeatherMgr.BattleWeatherType.BWHeavyRain:
                case WeatherMgr.BattleWeatherType.BWStrongWinds:
                    ret = false;
                    outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
                    break;
            }
            break;
        case (int)KKSkillInfo.SkillId.E_Shavelings:
            int tempcurrskillid = 0;
            UsedSkill last_usedskill = null;
            // Count - 2 is the previous use, because PreEnterActiveSkillState has already appended
            // this one. With fewer than two entries, no previous use is examined.
            if(UsedSkillList.Count >1)
            {
                last_usedskill = UsedSkillList[UsedSkillList.Count-2];
                tempcurrskillid = last_usedskill.UseSkillId;
            }
            if (tempcurrskillid == (int)KKSkillInfo.SkillId.E_Shavelings || tempcurrskillid == (int)KKSkillInfo.SkillId.E_ProtectDedicated || tempcurrskillid == (int)KKSkillInfo.SkillId.E_LastDefend)
            {
                bool happend = false;
                // After a successful protect-type move the chance is 50%. After a failed one the
                // roll uses 1.0.
                if ( !last_usedskill.IsFaild )
                {
                    happend = KKGameUtils.ProbabilityHappend( 0.5f );
                }
                else
                {
                    happend = KKGameUtils.ProbabilityHappend( 1.0f );
                }
                if ( !happend )
                {
                    ret = false;
                    outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
                }
            }
            break;
        case (int)KKSkillInfo.SkillId.E_SleepTalk:
            List< KKSkillInfo > tempglist = new List<KKSkillInfo>();
            int index = 0;
            // Sleep Talk needs the user asleep; otherwise it fails and returns before the
            // friend-mode check.
            if( FindBuffer( KKCharacterBuffer.BuffType.Sleep ) == null )
            {
                ret = false;
                outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
                return;
            }
            // Candidates are the user's own active skills not excluded from Sleep Talk, and one is
            // picked at random.
            for( int index2 = 0, count = m_activeSkillInfoList.Count; index2 < count; ++index2 )
            {
                KKSkillInfo currskill = m_activeSkillInfoList[ index2 ];
                if( !KKSkillInfo.IsNotCopyBySleepTalk( currskill.m_id ) )
                {
                    tempglist.Add( currskill );
                }
            }
            if( tempglist.Count > 0 )
            {
                index = KKGameUtils.Random( tempglist.Count );
                // Effects start and Sleep Talk's PP is charged before the swap. The chosen skill
                // then runs without spending PP.
                ActiveActiveSkillEffects( false );
                float time = KKGameUtils.GetAnimationStateLength( m_currUseSkillInfo.m_animName, m_animation );
                KKTimerMgr.StartTimer( KKTimerID.E_STOP_ACTIVEEFFECT, time, StopSleepTalkEffect );
                m_currUseSkillInfo.ConsumePP( this );
                m_currUseSkillInfo = tempglist[ index ];
                m_currUseSkillInfo.StartByOtherSKill = true;
                m_currUseSkillInfo.NoComsumePPValue = true;
            }
            else
            {
                ret = false;
                outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
            }
            break;
			case (int)KKSkillInfo.SkillId.E_Stoloa://窃取
			// The skill fails if the target has a substitute.
			if(target_character.IsHaveSubstitute())
            {
				ret = false;
				outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
			}
			break;
        case (int)KKSkillInfo.SkillId.E_YawningYawn:
            // The target must have acted and must not already be under Encore, and its last skill
            // must be one Encore allows.
            if (target_character.UsedSkillList.Count > 0  && target_character.FindBuffer(KKCharacterBuffer.BuffType.Encore) == null)
            {
                UsedSkill u_temp = target_character.UsedSkillList[target_character.UsedSkillList.Count-1];
                if (KKSkillInfo.SkillLoseBySkillEncore(u_temp.UseSkillId))
                {
                    ret = false;
                    outstring = string.Format(Localization.Get("BATTLE_TIP_009"), m_characterName, skill.m_name);
                }
            }
            else
            {
                ret = false;
                outstring = string.Format(Localization.Get("BATTLE_TIP_009"), m_characterName, skill.m_name);
            }
            break;
		case (int)KKSkillInfo.SkillId.E_Confusion:
			// This case fails unless the user is asleep.
			if( FindBuffer(KKCharacterBuffer.BuffType.Sleep) == null )
			{
				ret = false;
				outstring = string.Format( Localization.Get( "BATTLE_TIP_009" ), m_characterName, skill.m_name );
			}
			break;
        }
        // The check uses the current skill, which may already be a swapped-in one. A friend-mode
        // skill aimed at a target with a not-in-field buffer fails with its own message but still
        // has ConsumePP called.
        if( m_currUseSkillInfo.m_modeList.Contains((int)KKSkillInfo.SkillMode.FRIEND_MODE) && target_character.IsHaveNotInFieldBuffer() )
        {
            ret = false;
            outstring = string.Format( Localization.Get( "BATTLE_DLG_017" ));
            m_currUseSkillInfo.ConsumePP( this );
            return;
        }
    }

    /// <summary>
    /// Timer callbacks that turn off the effects started under each original skill's id. They are
    /// set to the length of that skill's animation.
    /// </summary>
    private void StopMirrorMoveEffect()
    {
        KKEffectProperty.UnactiveEffList(m_activeSkillEffectList, (int)KKSkillInfo.SkillId.E_MirrorMove);
    }

    private void StopMetronomeEffect()
    {
        KKEffectProperty.UnactiveEffList(m_activeSkillEffectList, (int)KKSkillInfo.SkillId.E_Metronome);
    }

    private void StopSleepTalkEffect()
    {
        KKEffectProperty.UnactiveEffList(m_activeSkillEffectList, (int)KKSkillInfo.SkillId.E_SleepTalk);
    }

    /// <summary>
    /// The player's camp plays effects on the left and other camps on the right. Effects are keyed
    /// by m_currUseSkillInfo's id at the time of the call.
    /// </summary>
    private void ActiveActiveSkillEffects(bool PreEffect = false)
    {
            if (m_eCamp == CampType.E_PLAYER)
            {
                KKEffectProperty.ActiveEffListLeft(m_activeSkillEffectList, true, m_currUseSkillInfo.m_id, PreEffect);
            }
            else
            {
                KKEffectProperty.ActiveEffListRight(m_activeSkillEffectList, true, m_currUseSkillInfo.m_id, PreEffect);
            }
    }

    /// <summary>
    /// Called through Invoke by name, so renaming this method breaks those calls silently. It
    /// always enters the idle state.
    /// </summary>
    private void DelayChangeToPrevState()
    {
        m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
    }

    public virtual void ActiveSkillStateEnter()
    {
        SetBattleState(KKEntityBattleState.E_NORMAL_SKILL_ATTACK);
        // Each buffer is told which skill is being used before the announcement is made.
        for (int i = 0, count = BufferList.Count; i < count; ++i)
        {
            BufferList[i].DoBufferActionSkilling(m_currUseSkillInfo.m_id);
        }

        if (IsInChaos())
        {
            // A confused character swaps to the Hit skill from its special skills if it has one,
            // and its latest used-skill entry is marked failed.
            KKSkillInfo skill = m_specialSkillInfoList.Find(delegate(KKSkillInfo s) { return s.m_id == (int)KKSkillInfo.SkillId.E_Hit; });
            if (skill != null)
            {
                m_currUseSkillInfo = skill;
            }
            //it deal with the situation which owner are in confusion buff,which would attack the ally
            if (UsedSkillList.Count > 0)
                UsedSkillList[UsedSkillList.Count - 1].IsFaild = true;
            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10021"), m_characterName));
        }
        else
        {
            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_003"), m_characterName,m_currUseSkillInfo.m_name));
        }
    }

    public virtual void ActiveSkillStateExecute()
    {
    }

    public virtual void ActiveSkillStateExit()
    {
        // Exit order: leave the attacker queue, go idle, then clear the current skill.
        KKBattleEntityManager.RemoveAttackerQueueByEntity(this);

        ResetAT((int)KKBattleTurnMgr.AttackType.IDLE);
        m_currUseSkillInfo = null;
        if (IsHaveSubstitute())
        {
            // A substitute at zero HP or below is removed and the normal avatar restored;
            // otherwise the substitute is shown again.
            if (SubstituteHp <= 0)
            {
                RemoveBuffer(KKCharacterBuffer.BuffType.Substitute);
                RecoverSubstituteAvatar();
            }
            else
                ShowSubstituteAvatar();
        }
        ResetEmoji();
        if (KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            KKBattleEntityManager.GetInstance().StopRealPvpWaveEndConroutine();
        }

        // The turn-end check runs from a 0.01 second timer instead of directly inside this exit.
        KKTimerMgr.StartTimer(KKTimerID.E_DELAY_SKIP_THIS_TURN, 0.01f, CheckIfTurnEnd);
    }

    private void CheckIfTurnEnd()
    {
        // The turn-end message carries the current turn count and is sent only when no characters
        // remain queued.
        if (KKBattleEntityManager.IsCharacterQueueEmpty())
        {
            Messenger.Broadcast<int>(KKMacro.CST_BATTLE_TURN_END, KKBattleTurnMgr.m_staTurnCount);
        }
    }

    public virtual bool ActiveSkillStateOnMessage(Telegram telegram)
    {
        return false;
    }

    public virtual void SuperSkillPreQteStateEnter()
    {
        SetBattleState(KKEntityBattleState.E_SUPER_SKILL_PRE_QTE);
    }

    public virtual void SuperSkillPreQteStateExecute()
    {

    }

    public virtual void SuperSkillPreQteStateExit()
    {

    }

    /// <summary>
    /// The message handler chooses the next state after the QTE. mUserData is unboxed, so it must
    /// hold an int for super-skill messages and a bool for combination messages. It returns true
    /// only for these two ids.
    /// </summary>
    public virtual bool SuperSkillPreQteStateOnMessage(Telegram telegram)
    {
        bool ret = false;
        switch ((KKBattleMsgID)telegram.mMsgId)
        {
            case KKBattleMsgID.E_BT_GO_SUPER_SKILL:
                int func = (int)telegram.mUserData;
                // 1 goes to the super skill, 2 to the normal skill, and any other value to a
                // normal attack.
                if (func == 1)
                {
                    m_stateMachine.ChangeState(new KKCharacterEntity_SuperSkillState());
                }
                else if (func == 2)
                {
                    m_stateMachine.ChangeState(new KKCharacterEntity_NormalSkillState());
                }
                else
                {
                    m_stateMachine.ChangeState(new KKCharacterEntity_NormalAttackState());
                }
                ret = true;
                break;
            case KKBattleMsgID.E_BT_GO_COMBINATION_SKILL:
                bool func2 = (bool)telegram.mUserData;
                if (func2)
                {
                    m_stateMachine.ChangeState(new KKCharacterEntity_CombinationSkillState());
                    // The partner is sent message 81000001 with this character as data, after this
                    // character has switched state.
                    MyStateMachine.EntityMessageManager.SendMsg(GetId(), m_combinationSkillPartner.GetId(), 81000001, this);
                }
                else
                {
                    // Declining the combination falls back to the normal skill when it is ready,
                    // and to a normal attack otherwise.
                    if (IsNormalSkillReady())
                    {
                        m_stateMachine.ChangeState(new KKCharacterEntity_NormalSkillState());
                    }
                    else
                    {
                        m_stateMachine.ChangeState(new KKCharacterEntity_NormalAttackState());
                    }
                }
                ret = true;
                break;
        }
        return ret;
    }

    public void PreSuperSkillStateEnter()
    {
        // Started by name so that SuperSkillStateExit can stop it with StopCoroutine using the
        // same string.
        StartCoroutine("ShowSuperSkillIllustration");
    }

    private IEnumerator ShowSuperSkillIllustration()
    {
        SetBattleState(KKEntityBattleState.E_SUPER_SKILL_ATTACK);

        // The illustration and target search run only when the super skill has a name. Without
        // one, the state is entered at once and no targets are searched here.
        if (! string.IsNullOrEmpty(m_superSkillInfo.m_name))
        {
            Messenger.Broadcast<KKCharacterEntity, bool>(KKMacro.CST_SHOW_SUPER_SKILL_ILLUSTRATION, this, true);
            // Targets are searched after the 0.7 second illustration, just before the skill state
            // begins.
            yield return new WaitForSeconds(0.7f);
            m_targetList = null;
            FindTargetList(m_superSkillInfo);
        }

        SuperSkillStateEnter();
    }

    public virtual void SuperSkillStateEnter()
    {
        ResetAT((int)KKBattleTurnMgr.AttackType.SUPER_SKILL);
        ResetFury();

        // Buff effects are hidden for the super skill and shown again in SuperSkillStateExit.
        m_buffEffectRoot.gameObject.SetActive(false);
    }

    public virtual void SuperSkillStateExecute()
    {
    }

    public virtual void SuperSkillStateExit()
    {
        // The exit clears the global super-skill attacker, restores buff effects, and stops the
        // illustration coroutine in case it is still waiting. It then sends the hide message.
        KKBattleEntityManager.SetCurrSuperSkillAttacker(null);
        m_buffEffectRoot.gameObject.SetActive(true);

        ResetAT((int)KKBattleTurnMgr.AttackType.IDLE);
        m_isSuperSkillInOrder = false;
        KKBattleEntityManager.RemoveAttackerQueueByEntity(this);

        StopCoroutine("ShowSuperSkillIllustration");

        Messenger.Broadcast<KKCharacterEntity, bool>(KKMacro.CST_SHOW_SUPER_SKILL_ILLUSTRATION, this, false);
    }

    public virtual bool SuperSkillStateOnMessage(Telegram telegram)
    {
        return false;
    }

    public virtual void CombinationSkillStateEnter()
    {
        ResetAT((int)KKBattleTurnMgr.AttackType.COMBINATION_SKILL);

        SetBattleState(KKEntityBattleState.E_COMBINATION_SKILL_ATTACK);

        m_targetList = null;
        // The combination skill always aims at every enemy through E_ALLS, not at the skill's own
        // priority.
        FindEnemies(KKBattlePriority.AttackPriority.E_ALLS);
        Messenger.Broadcast<KKCharacterEntity>(KKMacro.CST_COMBINATION_SKILL_ADD_ENTITY, this);
        //隐藏血条及出招界面
        Messenger.Broadcast<bool,bool>(KKMacro.CST_HIDE_BATTLE_UI,true,true);
        m_isCombineSkillReady = false;
        // Readiness is cleared and fury is updated by the combination skill's fury value as the
        // state starts.
        UpdateFury(KKSkillDataMgr.GetCombineSkillFury());
    }

    public virtual void CombinationSkillStateExecute()
    {
    }

    public virtual void CombinationSkillStateExit()
    {
        KKBattleEntityManager.RemoveAttackerQueueByEntity(this);
        //显示隐藏血条及出招界面
        Messenger.Broadcast<bool,bool>(KKMacro.CST_HIDE_BATTLE_UI,false,true);
        ResetAT((int)KKBattleTurnMgr.AttackType.IDLE);
    }

    public virtual bool CombinationSkillStateOnMessage(Telegram telegram)
    {
        // Only message 81000003 ends the combination state, returning to idle.
        if (telegram.mMsgId == 81000003)
        {
            m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Plays "hurt" and checks once per frame until it stops, then enters the idle state.
    /// </summary>
    private IEnumerator BeHittedWaiting()
    {
        KKGameEntityUtils.PlayAnimation(m_animation, "hurt", 0f, false);

        while(true)
        {
            if(!KKGameEntityUtils.AnimationIsPlaying(m_animation, "hurt"))
            {
                break;
            }

            yield return null;
        }

        m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
    }
}
