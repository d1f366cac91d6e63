/*
 * Runs a melee character's battle actions on top of KKCharacterEntity: critical attack, normal
 * attack, normal skill, super skill and combination skill. Each state-machine Enter hook checks
 * m_targetList and the skill's configured attack or effect type, then starts a coroutine by name.
 * Close-range actions wait, run beside or behind m_targetList[0] with MoveToPosition, then attack
 * from an arrival callback. The attack plays its animation and effects, fires bullets after their
 * delays, adds fury, waits for the animation to end, and runs back to m_prepareCombatPos with
 * MoveBackFinished. Buff, healing and far-attack coroutines stay in place and set the idle state
 * themselves.
 */
using UnityEngine;
using System.Collections;
using MyStateMachine;

/// <summary>
/// Coroutines here are started and stopped through StartCoroutine(string) and
/// StopCoroutine(string). Unity finds them by method name at run time, so renaming any of these
/// coroutines breaks the call silently instead of failing to compile.
/// </summary>
public class KKCommonMeeleeEntity : KKCharacterEntity 
{
	public KKCommonMeeleeEntity()
	{
	}
	
	public override void Init()
	{
		base.Init();
	}
	
	/// <summary>
	/// Moves to the side of the first target that faces this entity. Example: target at x = 5,
	/// offset 1.5, facing right: offset becomes -1.5, so the stop point is x = 3.5, just short of
	/// the target.
	/// </summary>
	IEnumerator DoCriticalAttackRunToTargetFront()
	{
		float offset = m_criticalAttackInfo.m_targetOffset;
		if (GetDirection() == Direction.E_RIGHT)
		{
			offset = -offset;
		}
		
		// The run begins 0.4 s after the state is entered.
		yield return new WaitForSeconds(0.4f);
		
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		
		// Only x is shifted by the offset; y and z are the target's own. This needs
		// m_targetList[0], which CriticalAttackStateEnter checks before starting this coroutine.
		Vector3 targetPos = new Vector3(m_targetList[0].transform.position.x + offset, m_targetList[0].transform.position.y, m_targetList[0].transform.position.z);
		MoveToPosition(GetRunningSpeed(transform.position, targetPos), targetPos, CriticalAttackRunToTargetFinished);
	}
	
	/// <summary>
	/// The sign rule is the reverse of the front variant, so the stop point lies past the target.
	/// Example: target at x = 5, offset 1.5, facing right: offset stays 1.5, so the stop point is x
	/// = 6.5.
	/// </summary>
	IEnumerator DoCriticalAttackRunToTargetBack()
	{
		float offset = m_criticalAttackInfo.m_targetOffset;
		if (GetDirection() == Direction.E_LEFT)
		{
			offset = -offset;
		}
		
		yield return new WaitForSeconds(0.4f);
		
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		
		Vector3 targetPos = new Vector3(m_targetList[0].transform.position.x + offset, m_targetList[0].transform.position.y, m_targetList[0].transform.position.z);
		MoveToPosition(GetRunningSpeed(transform.position, targetPos), targetPos, CriticalAttackRunToTargetFinished);
	}
	
	/// <summary>
	/// Arrival callback for both critical run variants. A back attack flips the avatar to face the
	/// target it ran past; a front attack already faces it.
	/// </summary>
	void CriticalAttackRunToTargetFinished(GameObject owner)
	{
		switch ((KKSkillInfo.AttackType)m_criticalAttackInfo.m_eAttackType)
		{
		case KKSkillInfo.AttackType.E_MEELEE_BACK:
			KKGameEntityUtils.Flip(m_avatar.transform);
			break;
		default:
			break;
		}
		
		StartCoroutine("DoCriticalAttack");
	}
	
	/// <summary>
	/// Plays "critical", fires each configured bullet at the first target, adds fury, waits for the
	/// animation to end, then runs back home. The offset computed first is not read later in this
	/// coroutine.
	/// </summary>
	IEnumerator DoCriticalAttack()
	{
		float offset = m_criticalAttackInfo.m_targetOffset;
		if (GetDirection() == Direction.E_RIGHT)
		{
			offset = -offset;
		}
		
		// The in-action sound runs in its own coroutine, so this one does not wait for it.
		if (m_criticalAttackInfo.m_inActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_criticalAttackInfo.m_inActionSoundInfo));
		}
		
		KKGameEntityUtils.PlayAnimation(m_animation, "critical", 0.2f, false);
		// The camp picks the Left or Right variant of the effect list, so both camps' effects face
		// the opponent.
		if (m_eCamp == CampType.E_PLAYER)
		{
			KKEffectProperty.ActiveEffListLeft(m_criticalAttackEffectList, true);
		}
		else
		{
			KKEffectProperty.ActiveEffListRight(m_criticalAttackEffectList, true);
		}
		
		// Each wait counts from the previous bullet, so the delays add up. Example: delays 0.1 and
		// 0.3 give bullets at 0.1 s and 0.4 s. With an empty list no bullet is made and fury is
		// still added.
		for (int i = 0; i < m_criticalAttackInfo.m_bulletList.Count; ++i)
		{
			yield return new WaitForSeconds(m_criticalAttackInfo.m_bulletList[i].m_delay);
			
			KKBullet.Info bulletInfo = new KKBullet.Info();
			bulletInfo.SetInfo(m_criticalAttackInfo.m_bulletList[i]);
			bulletInfo.m_owner = this;
			bulletInfo.m_targetEntity = m_targetList[0];
			bulletInfo.m_speed = GetBulletSpeed();
			bulletInfo.m_isPhysical = m_criticalAttackInfo.IsPhysicalAttack();
			bulletInfo.m_damage = GetCurrDamage(bulletInfo.m_isPhysical);
			bulletInfo.m_targetPos = m_targetList[0].GetHitPoint();
			bulletInfo.m_hitRate = GetHitRate();
			
			// The crit rate is fixed at 1.0 here. Normal attacks use 0.0, and skills use
			// GetCriticalChance.
			bulletInfo.m_criticalRate = 1.0f;
			
			// No prefab is passed, and the bullet is created at the target's transform position
			// rather than at its hit point.
			KKBulletManager.CreateBullet(null, m_targetList[0].transform.position, bulletInfo);
		}
		
		UpdateFury(KKSkillDataMgr.GetCriticalAttackFury());
		
		// 增加合击怒气槽
		UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);
		
		// Polls once per frame until "critical" stops, so the return run starts only after the
		// full animation.
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "critical"))
			{
				break;
			}
			
			yield return null;
		}

		// Front and middle attackers face the target and are flipped to run home. A back attacker
		// was flipped on arrival and is not flipped again.
		switch ((KKSkillInfo.AttackType)m_criticalAttackInfo.m_eAttackType)
		{
		case KKSkillInfo.AttackType.E_MEELEE_FRONT:
		case KKSkillInfo.AttackType.E_MEELEE_MIDDLE:
			KKGameEntityUtils.Flip(m_avatar.transform);
			break;
		default:
			break;
		}
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		KKEffectProperty.UnactiveEffList(m_criticalAttackEffectList);
		
		// Running speed comes from the distance between the current position and
		// m_prepareCombatPos; MoveBackFinished is called on arrival.
		MoveToPosition(GetRunningSpeed(transform.position, m_prepareCombatPos), m_prepareCombatPos, MoveBackFinished);
	}
	
	/// <summary>
	/// Only front and back melee types start a run. For other attack types nothing is started here.
	/// </summary>
	public override void CriticalAttackStateEnter()
	{
		base.CriticalAttackStateEnter();
		
		if (m_targetList != null && m_targetList.Count > 0)
		{
			switch ((KKSkillInfo.AttackType)m_criticalAttackInfo.m_eAttackType)
			{
			case KKSkillInfo.AttackType.E_MEELEE_FRONT:
				StartCoroutine("DoCriticalAttackRunToTargetFront");
				break;
			case KKSkillInfo.AttackType.E_MEELEE_BACK:
				StartCoroutine("DoCriticalAttackRunToTargetBack");
				break;
			default:
				break;
			}
		}
		else
		{
			// With no target the entity gives up: it clears the list, goes idle and leaves the
			// battle manager's attacker queue.
			m_targetList = null;
			m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
			KKBattleEntityManager.RemoveAttackerQueueByEntity(this);
		}
	}
	
	public override void CriticalAttackStateExecute()
	{
		base.CriticalAttackStateExecute();
	}
	
	public override void CriticalAttackStateExit()
	{
		base.CriticalAttackStateExit();
	}

	/// <summary>
	/// With targets present nothing starts here. The skill proceeds when
	/// CombinationSkillStateOnMessage receives its messages.
	/// </summary>
	public override void CombinationSkillStateEnter()
	{
		base.CombinationSkillStateEnter();
		if (m_targetList != null && m_targetList.Count > 0)
		{
		}
		else
		{
			m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
			KKBattleEntityManager.RemoveAttackerQueueByEntity(this);
		}
	}
	
	public override void CombinationSkillStateExecute()
	{
		base.CombinationSkillStateExecute();
	}
	
	public override void CombinationSkillStateExit()
	{
		base.CombinationSkillStateExit();
	}

	/// <summary>
	/// Builds a healing from the first combination skill entry and sends it in a message whose
	/// sender and receiver are both this entity's id, so only the caster is healed.
	/// </summary>
	IEnumerator DoCSHealing()
	{
		KKHealing healing = KKHealing.Create(m_combinationSkillInfoList[0].m_healing, this, KKSkillInfo.SkillType.E_COMBINATION_SKILL);
		
		MyStateMachine.EntityMessageManager.SendMsg(GetId(), GetId(), (int)KK_MESSAGEID.KMSGID_EXECUTE_HEALING, healing);
		// Fixed 0.7 s before going idle; the wait does not depend on any animation.
		yield return new WaitForSeconds(0.7f);
		
		
		m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
	}
	
	/// <summary>
	/// Applies the first combination skill's buff list to this entity only, then goes idle after
	/// 0.7 s.
	/// </summary>
	IEnumerator DoCSBuffer()
	{
		AddBufferList(m_combinationSkillInfoList[0].m_buffInfoList, this);
		
		yield return new WaitForSeconds(0.7f);
		
		m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
	}

	/// <summary>
	/// Returns true only for the two messages it handles, so any other message is left to the
	/// caller. EXECUTE_CSKILL picks healing first, then buffs, and otherwise goes idle. Only
	/// m_combinationSkillInfoList[0] is read.
	/// </summary>
	public override bool CombinationSkillStateOnMessage(Telegram telegram)
	{
		if (telegram.mMsgId == (int)KK_MESSAGEID.KMSGID_EXECUTE_CSKILL)
		{
			if (m_combinationSkillInfoList[0].m_healing != null)
			{
				StartCoroutine("DoCSHealing");
			}
			else if (m_combinationSkillInfoList[0].m_buffInfoList.Count > 0)
			{
				StartCoroutine("DoCSBuffer");
			}
			else
			{
				m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
			}
			return true;
		}
		
		if (telegram.mMsgId == (int)KK_MESSAGEID.KMSGID_CSKILL_READY)
		{
			// Starts the run by name; the method is found on this object at run time.
			StartCoroutine("DoCombinationSkillRunToTarget");
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Same as the critical front run, but it uses m_normalAttackInfo and ends in
	/// NormalAttackRunToTargetFinished.
	/// </summary>
	IEnumerator DoNormalAttackRunToTargetFront()
	{
		float offset = m_normalAttackInfo.m_targetOffset;
		if (GetDirection() == Direction.E_RIGHT)
		{
			offset = -offset;
		}
		
		yield return new WaitForSeconds(0.4f);
		
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		
		Vector3 targetPos = new Vector3(m_targetList[0].transform.position.x + offset, m_targetList[0].transform.position.y, m_targetList[0].transform.position.z);
		MoveToPosition(GetRunningSpeed(transform.position, targetPos), targetPos, NormalAttackRunToTargetFinished);
	}
	
	/// <summary>
	/// Stop point lies past the target, as in the critical back run. Example: target x = 5, offset
	/// 1, facing left: offset becomes -1, so the stop point is x = 4.
	/// </summary>
	IEnumerator DoNormalAttackRunToTargetBack()
	{
		float offset = m_normalAttackInfo.m_targetOffset;
		if (GetDirection() == Direction.E_LEFT)
		{
			offset = -offset;
		}
		
		yield return new WaitForSeconds(0.4f);
		
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		
		Vector3 targetPos = new Vector3(m_targetList[0].transform.position.x + offset, m_targetList[0].transform.position.y, m_targetList[0].transform.position.z);
		MoveToPosition(GetRunningSpeed(transform.position, targetPos), targetPos, NormalAttackRunToTargetFinished);
	}
	
	/// <summary>
	/// Flips only for a back attack, so the avatar turns round to face the target it ran past, then
	/// starts DoNormalAttack.
	/// </summary>
	void NormalAttackRunToTargetFinished(GameObject owner)
	{
		switch ((KKSkillInfo.AttackType)m_normalAttackInfo.m_eAttackType)
		{
		case KKSkillInfo.AttackType.E_MEELEE_BACK:
			KKGameEntityUtils.Flip(m_avatar.transform);
			break;
		default:
			break;
		}
		
		StartCoroutine("DoNormalAttack");
	}
	
	/// <summary>
	/// Like DoCriticalAttack, but it plays "attack", gives the bullet no speed, creates it at the
	/// target's hit point and uses the normal-attack fury amount.
	/// </summary>
	IEnumerator DoNormalAttack()
	{
		float offset = m_normalAttackInfo.m_targetOffset;
		if (GetDirection() == Direction.E_LEFT)
		{
			offset = -offset;
		}
		
		if (m_normalAttackInfo.m_inActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_normalAttackInfo.m_inActionSoundInfo));
		}
		
		KKGameEntityUtils.PlayAnimation(m_animation, "attack", 0.2f, false);
		if (m_eCamp == CampType.E_PLAYER)
		{
			KKEffectProperty.ActiveEffListLeft(m_normalAttackEffectList, true);
		}
		else
		{
			KKEffectProperty.ActiveEffListRight(m_normalAttackEffectList, true);
		}
		
		for (int i = 0; i < m_normalAttackInfo.m_bulletList.Count; ++i)
		{
			yield return new WaitForSeconds(m_normalAttackInfo.m_bulletList[i].m_delay);
			
			KKBullet.Info bulletInfo = new KKBullet.Info();
			bulletInfo.SetInfo(m_normalAttackInfo.m_bulletList[i]);
			bulletInfo.m_isPhysical = m_normalAttackInfo.IsPhysicalAttack();
			bulletInfo.m_damage = GetCurrDamage(bulletInfo.m_isPhysical);
			bulletInfo.m_owner = this;
			bulletInfo.m_hitRate = GetHitRate();
			bulletInfo.m_targetEntity = m_targetList[0];
			bulletInfo.m_targetPos = m_targetList[0].GetHitPoint();
			
			// A crit rate of 0.0 means a normal attack never crits.
			bulletInfo.m_criticalRate = 0.0f;
			
			KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
		}
		
		UpdateFury(KKSkillDataMgr.GetNormalAttackFury());
		
		// 增加合击怒气槽
		UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);
		
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "attack"))
			{
				break;
			}
			
			yield return null;
		}
		
		switch ((KKSkillInfo.AttackType)m_normalAttackInfo.m_eAttackType)
		{
		case KKSkillInfo.AttackType.E_MEELEE_FRONT:
		case KKSkillInfo.AttackType.E_MEELEE_MIDDLE:
			KKGameEntityUtils.Flip(m_avatar.transform);
			break;
		default:
			break;
		}
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		KKEffectProperty.UnactiveEffList(m_normalAttackEffectList);
		
		MoveToPosition(GetRunningSpeed(transform.position, m_prepareCombatPos), m_prepareCombatPos, MoveBackFinished);
		
	}
	
	/// <summary>
	/// Like the critical Enter hook, but on an empty list it also clears m_enemyTarget.
	/// </summary>
	public override void NormalAttackStateEnter()
	{
		base.NormalAttackStateEnter();
		
		if (m_targetList != null && m_targetList.Count > 0)
		{
			switch ((KKSkillInfo.AttackType)m_normalAttackInfo.m_eAttackType)
			{
			case KKSkillInfo.AttackType.E_MEELEE_FRONT:
				StartCoroutine("DoNormalAttackRunToTargetFront");
				break;
			case KKSkillInfo.AttackType.E_MEELEE_BACK:
				StartCoroutine("DoNormalAttackRunToTargetBack");
				break;
			default:
				break;
			}
		}
		else
		{
			m_enemyTarget = null;
			m_targetList = null;
			m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
			KKBattleEntityManager.RemoveAttackerQueueByEntity(this);
		}
	}
	
	public override void NormalAttackStateExecute()
	{
		base.NormalAttackStateExecute();
	}
	
	public override void NormalAttackStateExit()
	{
		base.NormalAttackStateExit();
	}

	/// <summary>
	/// Plays the "skill_01_pre" wind-up and its pre effects. It applies buffs with m_actionType 1
	/// to itself, waits for the wind-up to finish, then starts the front run.
	/// </summary>
	IEnumerator DoNormalSkillPrepare()
	{
		if (m_eCamp == CampType.E_PLAYER)
		{
			KKEffectProperty.ActivePreEffListLeft(m_normalSkillEffectList, true);
		}
		else
		{
			KKEffectProperty.ActivePreEffListRight(m_normalSkillEffectList, true);
		}
		
		KKGameEntityUtils.PlayAnimation(m_animation, "skill_01_pre", 0.2f, false);
		
		if (m_normalSkillInfo.m_preActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_normalSkillInfo.m_preActionSoundInfo));
		}
		
		if (m_normalSkillInfo.m_buffInfoList.Count > 0)
		{
			for (int i = 0; i < m_normalSkillInfo.m_buffInfoList.Count; ++i)
			{
				// Only buffs with action type 1 are applied here. Type 0 buffs are applied later
				// in DoNormalSkillAttack, so each buff fires once across both phases.
				if (m_normalSkillInfo.m_buffInfoList[i].m_actionType == 1)
				{
					AddBuffer(m_normalSkillInfo.m_buffInfoList[i], this);
				}
			}
		}
		
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_01_pre"))
			{
				break;
			}
			
			yield return null;
		}
		
		StartCoroutine("DoNormalSkillRunToTargetFront");
	}

	/// <summary>
	/// Skill runs wait 0.2 s, not the 0.4 s used by attacks.
	/// </summary>
	IEnumerator DoNormalSkillRunToTargetFront()
	{
		float offset = m_normalSkillInfo.m_targetOffset;
		if (GetDirection() == Direction.E_RIGHT)
		{
			offset = -offset;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		
		Vector3 targetPos = new Vector3(m_targetList[0].transform.position.x + offset, m_targetList[0].transform.position.y, m_targetList[0].transform.position.z);
		MoveToPosition(GetRunningSpeed(transform.position, targetPos), targetPos, NormalSkillRunToTargetFinished);
	}
	
	IEnumerator DoNormalSkillRunToTargetBack()
	{
		float offset = m_normalSkillInfo.m_targetOffset;
		if (GetDirection() == Direction.E_LEFT)
		{
			offset = -offset;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		
		Vector3 targetPos = new Vector3(m_targetList[0].transform.position.x + offset, m_targetList[0].transform.position.y, m_targetList[0].transform.position.z);
		MoveToPosition(GetRunningSpeed(transform.position, targetPos), targetPos, NormalSkillRunToTargetFinished);
	}
	
	/// <summary>
	/// Shared arrival callback for the front, back and middle skill runs; only the back type flips.
	/// </summary>
	void NormalSkillRunToTargetFinished(GameObject owner)
	{
		switch ((KKSkillInfo.AttackType)m_normalSkillInfo.m_eAttackType)
		{
		case KKSkillInfo.AttackType.E_MEELEE_BACK:
			KKGameEntityUtils.Flip(m_avatar.transform);
			break;
		default:
			break;
		}
		
		StartCoroutine("DoNormalSkillAttack");
	}

	/// <summary>
	/// IsInChaos swaps the sides, so a player-camp entity gets Right effects and an enemy gets Left
	/// ones, the reverse of the normal case.
	/// </summary>
	void ActiveNormalSkillEffects()
	{
		if (IsInChaos())
		{
			if (m_eCamp == CampType.E_PLAYER)
			{
				KKEffectProperty.ActiveEffListRight(m_normalSkillEffectList, true);
			}
			else
			{
				KKEffectProperty.ActiveEffListLeft(m_normalSkillEffectList, true);
			}
		}
		else
		{
			if (m_eCamp == CampType.E_PLAYER)
			{
				KKEffectProperty.ActiveEffListLeft(m_normalSkillEffectList, true);
			}
			else
			{
				KKEffectProperty.ActiveEffListRight(m_normalSkillEffectList, true);
			}
		}
	}
	
	/// <summary>
	/// Unlike the attacks, this skill hits every entry in m_targetList, and damage is set through
	/// SetDamage with the skill's info.
	/// </summary>
	IEnumerator DoNormalSkillAttack()
	{
		float offset = m_normalSkillInfo.m_targetOffset;
		if (GetDirection() == Direction.E_LEFT)
		{
			offset = -offset;
		}
		
		if (m_normalSkillInfo.m_inActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_normalSkillInfo.m_inActionSoundInfo));
		}
		
		KKGameEntityUtils.PlayAnimation(m_animation, "skill_01", 0.2f, false);
		ActiveNormalSkillEffects();
		
		// The first buff's delay alone gates all type 0 buffs, and it adds to the first bullet's
		// delay. Example: buff delay 0.2 and first bullet delay 0.3 give the first bullet at 0.5
		// s.
		if (m_normalSkillInfo.m_buffInfoList.Count > 0)
		{
			yield return new WaitForSeconds(m_normalSkillInfo.m_buffInfoList[0].m_delay);
			
			for (int i = 0; i < m_normalSkillInfo.m_buffInfoList.Count; ++i)
			{
				if (m_normalSkillInfo.m_buffInfoList[i].m_actionType == 0)
				{
					AddBuffer(m_normalSkillInfo.m_buffInfoList[i], this);
				}
			}
		}
		
		
		for (int i = 0; i < m_normalSkillInfo.m_bulletList.Count; ++i)
		{
			yield return new WaitForSeconds(m_normalSkillInfo.m_bulletList[i].m_delay);
			
			// One bullet per target for each bullet entry. Example: 2 entries and 3 targets give 6
			// bullets, three at each entry's time.
			for (int j = 0; j < m_targetList.Count; ++j)
			{
				KKBullet.Info bulletInfo = new KKBullet.Info();
				bulletInfo.SetInfo(m_normalSkillInfo.m_bulletList[i]);
				bulletInfo.m_isPhysical = m_normalSkillInfo.IsPhysicalAttack();
				bulletInfo.SetDamage(m_normalSkillInfo, GetCurrDamage(bulletInfo.m_isPhysical));
				bulletInfo.m_owner = this;
				bulletInfo.m_hitRate = GetHitRate();
				bulletInfo.m_targetEntity = m_targetList[j];
				bulletInfo.m_targetPos = m_targetList[j].GetHitPoint();
				
				bulletInfo.m_criticalRate = GetCriticalChance();
				
				KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
			}
		}
		
		UpdateFury(KKSkillDataMgr.GetNormalSkillFury());
		
		// 增加合击怒气槽
		UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);
		
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_01"))
			{
				break;
			}
			
			yield return null;
		}
		
		// The wind-up type also flips before running back, since it reached the target through the
		// front run.
		switch ((KKSkillInfo.AttackType)m_normalSkillInfo.m_eAttackType)
		{
		case KKSkillInfo.AttackType.E_MEELEE_FRONT:
		case KKSkillInfo.AttackType.E_MEELEE_MIDDLE:
		case KKSkillInfo.AttackType.E_MEELEE_FRONT_NEED_PRE:
			KKGameEntityUtils.Flip(m_avatar.transform);
			break;
		default:
			break;
		}
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		KKEffectProperty.UnactiveEffList(m_normalSkillEffectList);
		
		MoveToPosition(GetRunningSpeed(transform.position, m_prepareCombatPos), m_prepareCombatPos, MoveBackFinished);
		
	}
	
	/// <summary>
	/// Has no run and no bullets. It applies the skill's whole buff list to every entry in
	/// m_targetList, waits for "skill_01", idles 0.5 s, then ends the state.
	/// </summary>
	IEnumerator DoNormalSkillBuff()
	{
		KKGameEntityUtils.PlayAnimation(m_animation, "skill_01", 0.2f, false);
		
		if (m_normalSkillInfo.m_inActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_normalSkillInfo.m_inActionSoundInfo));
		}
		
		if (m_eCamp == CampType.E_PLAYER)
		{
			KKEffectProperty.ActiveEffListLeft(m_normalSkillEffectList, true);
		}
		else
		{
			KKEffectProperty.ActiveEffListRight(m_normalSkillEffectList, true);
		}
		
		for (int i = 0; i < m_targetList.Count; ++i)
		{
			m_targetList[i].AddBufferList(m_normalSkillInfo.m_buffInfoList, this);
		}
		
		UpdateFury(KKSkillDataMgr.GetNormalSkillFury());
		
		// 增加合击怒气槽
		UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);
		
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_01"))
			{
				break;
			}
			
			yield return null;
		}
		
		KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
		yield return new WaitForSeconds(0.5f);
		
		KKEffectProperty.UnactiveEffList(m_normalSkillEffectList);
		
		m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
	}

	/// <summary>
	/// Heals in place. Buffs go to every target right away, and the heal follows after
	/// m_healing.m_delay.
	/// </summary>
	IEnumerator DoNormalSkillHealing()
	{
		KKGameEntityUtils.PlayAnimation(m_animation, "skill_01", 0.2f, false);
		
		if (m_normalSkillInfo.m_inActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_normalSkillInfo.m_inActionSoundInfo));
		}
		
		if (m_eCamp == CampType.E_PLAYER)
		{
			KKEffectProperty.ActiveEffListLeft(m_normalSkillEffectList, true);
		}
		else
		{
			KKEffectProperty.ActiveEffListRight(m_normalSkillEffectList, true);
		}
		
		if (m_normalSkillInfo.m_buffInfoList.Count > 0)
		{
			for (int i = 0; i < m_targetList.Count; ++i)
			{
				m_targetList[i].AddBufferList(m_normalSkillInfo.m_buffInfoList, this);
			}
		}

		yield return new WaitForSeconds(m_normalSkillInfo.m_healing.m_delay);
		
		// One KKHealing object is created and the same instance is sent to every target.
		KKHealing healing = KKHealing.Create(m_normalSkillInfo.m_healing, this, KKSkillInfo.SkillType.E_NORMAL_SKILL);

		for (int i = 0; i < m_targetList.Count; ++i)
		{
			MyStateMachine.EntityMessageManager.SendMsg(GetId(), m_targetList[i].GetId(), 
				(int)KK_MESSAGEID.KMSGID_EXECUTE_HEALING, healing);
		}
		
		// Fury is added only after the heal delay, unlike the buff variant, which adds it right
		// away.
		UpdateFury(KKSkillDataMgr.GetNormalSkillFury());
		
		// 增加合击怒气槽
		UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);
		
		
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_01"))
			{
				break;
			}
			
			yield return null;
		}
		
		KKEffectProperty.UnactiveEffList(m_normalSkillEffectList);
		
		KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
		// The pause before idle comes from the healing config, m_delayToIdle, not a fixed time.
		yield return new WaitForSeconds(m_normalSkillInfo.m_healing.m_delayToIdle);
		
		m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
	}

	/// <summary>
	/// Ranged normal skill with no movement. Bullets with a prefab start near this entity; the rest
	/// are made at the target point. Factor mirrors the configured x offset and is -1 when facing
	/// left.
	/// </summary>
	IEnumerator DoNormalSkillFarAttack()
	{
		float factor = 1.0f;
		if (GetDirection() == Direction.E_LEFT)
		{
			factor = -1.0f;
		}
		ActiveSkillEffectList(m_normalSkillEffectList);
		
		if (m_normalSkillInfo.m_inActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_normalSkillInfo.m_inActionSoundInfo));
		}

		KKGameEntityUtils.PlayAnimation(m_animation, "skill_01", 0.2f, false);
		
		KKBullet.Info bulletInfo = null;
		for (int i = 0; i < m_normalSkillInfo.m_bulletList.Count; ++i)
		{
			yield return new WaitForSeconds(m_normalSkillInfo.m_bulletList[i].m_delay);
			
			for (int j = 0; j < m_targetList.Count; ++j)
			{
				bulletInfo = new KKBullet.Info();
				bulletInfo.SetInfo(m_normalSkillInfo.m_bulletList[i]);
				bulletInfo.m_owner = this;
				bulletInfo.m_targetEntity = m_targetList[j];
				bulletInfo.m_speed = GetBulletSpeed();
				bulletInfo.m_isPhysical = m_normalSkillInfo.IsPhysicalAttack();
				bulletInfo.SetDamage(m_normalSkillInfo, GetCurrDamage(bulletInfo.m_isPhysical));
				// Foot-targeted bullets aim at the target's transform position; others aim at its
				// hit point.
				if (bulletInfo.m_isHitFoot)
					bulletInfo.m_targetPos = m_targetList[j].transform.position;
				else
					bulletInfo.m_targetPos = m_targetList[j].GetHitPoint();
				bulletInfo.m_hitRate = GetHitRate();
				
				bulletInfo.m_criticalRate = GetCriticalChance();
				
				if (!string.IsNullOrEmpty(m_normalSkillInfo.m_bulletList[i].m_prefabPath))
				{
					Vector3 offsetPos = KKUtils.ParseVector3(bulletInfo.m_offsetPos);
					// Example: parsed offset x = 0.5 while facing left gives a start x of
					// position.x - 0.5; y and z are added unchanged.
					Vector3 startPos = transform.position + new Vector3(factor * offsetPos.x, offsetPos.y, offsetPos.z);
					// m_isGenAtTarget overrides the offset and spawns the bullet on the target
					// itself.
					if (bulletInfo.m_isGenAtTarget)
						startPos = m_targetList[j].transform.position;
					KKBulletManager.CreateBullet(CreateBulletPrefab(m_normalSkillInfo.m_bulletList[i]), startPos, bulletInfo);
				}
				else
				{
					KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
				}
				
			}
		}
		
		// bulletInfo holds only the last Info created, so the destroy callback is attached to that
		// one bullet. If no bullet was made, no callback is set.
		if (bulletInfo != null)
		{
			bulletInfo.m_destroyCallBack = NSBulletDestroyCallBack;
		}
		
		UpdateFury(KKSkillDataMgr.GetNormalSkillFury());
		
		// 增加合击怒气槽
		UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);
		
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_01"))
			{
				break;
			}
			
			yield return null;
		}
		
		// This coroutine does not change state; NSAttackFinished, started from the bullet's
		// destroy callback, returns the entity to idle.
		PlayAnimation("idle", 0.2f, true);
	}
	
	/// <summary>
	/// Moves to the fixed point (0, 0, -1.2) whatever the target's position. The offset computed
	/// first is not used.
	/// </summary>
	IEnumerator DoNormalSkillRunToMiddle()
	{
		float offset = 1.5f;
		if (GetDirection() == Direction.E_RIGHT)
		{
			offset = -offset;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		
		Vector3 targetPos = new Vector3(0.0f, 0.0f, -1.2f);
		
		MoveToPosition(GetRunningSpeed(transform.position, targetPos), targetPos, NormalSkillRunToTargetFinished);
	}
	
	/// <summary>
	/// Stopping before starting keeps a single pending NSAttackFinished, so repeated calls restart
	/// its 0.5 s wait rather than stacking.
	/// </summary>
	void NSBulletDestroyCallBack(KKBullet bullet)
	{
		StopCoroutine("NSAttackFinished");
		StartCoroutine("NSAttackFinished");
	}
	
	IEnumerator NSAttackFinished()
	{
		yield return new WaitForSeconds(0.5f);
		KKEffectProperty.UnactiveEffList(m_normalSkillEffectList);
		m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
	}

	/// <summary>
	/// The effect type is checked before the target list: 7 or 8 starts the buff path and 9 starts
	/// healing. Only the other types need targets, and they branch on the attack type.
	/// </summary>
	public override void NormalSkillStateEnter()
	{
		base.NormalSkillStateEnter();
		
		if (m_normalSkillInfo.m_eEffectType == 7 || m_normalSkillInfo.m_eEffectType == 8) // 增加BUFFER
		{
			StartCoroutine("DoNormalSkillBuff");
		}
		else if (m_normalSkillInfo.m_eEffectType == 9) // 治疗
		{
			StartCoroutine("DoNormalSkillHealing");
		}
		else if (m_targetList != null && m_targetList.Count > 0)
		{
			switch ((KKSkillInfo.AttackType)m_normalSkillInfo.m_eAttackType)
			{
			case KKSkillInfo.AttackType.E_MEELEE_FRONT:
				StartCoroutine("DoNormalSkillRunToTargetFront");
				break;
			case KKSkillInfo.AttackType.E_MEELEE_BACK:
				StartCoroutine("DoNormalSkillRunToTargetBack");
				break;
			case KKSkillInfo.AttackType.E_RANGE_FRONT:
				StartCoroutine("DoNormalSkillFarAttack");
				break;
			case KKSkillInfo.AttackType.E_MEELEE_MIDDLE:
				StartCoroutine("DoNormalSkillRunToMiddle");
				break;
			case KKSkillInfo.AttackType.E_MEELEE_FRONT_NEED_PRE:
				StartCoroutine("DoNormalSkillPrepare");
				break;
			default:
				break;
			}
		}
		else
		{
			m_enemyTarget = null;
			m_targetList = null;
			m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
			KKBattleEntityManager.RemoveAttackerQueueByEntity(this);
		}
	}
	
	/// <summary>
	/// Unlike the other Execute overrides, this one does not call the base implementation.
	/// </summary>
	public override void NormalSkillStateExecute()
	{
	}
	
	public override void NormalSkillStateExit()
	{
		base.NormalSkillStateExit();
	}

	/// <summary>
	/// Same as DoNormalSkillPrepare but for the super skill: it plays "skill_02_pre" and applies
	/// type 1 buffs before starting DoSuperSkillRunToTarget.
	/// </summary>
	IEnumerator DoSuperSkillPrepare()
	{
		if (m_eCamp == CampType.E_PLAYER)
		{
			KKEffectProperty.ActivePreEffListLeft(m_superSkillEffectList, true);
		}
		else
		{
			KKEffectProperty.ActivePreEffListRight(m_superSkillEffectList, true);
		}
		
		
		KKGameEntityUtils.PlayAnimation(m_animation, "skill_02_pre", 0.2f, false);
		
		if (m_superSkillInfo.m_preActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_superSkillInfo.m_preActionSoundInfo));
		}
		
		
		if (m_superSkillInfo.m_buffInfoList.Count > 0)
		{
			for (int i = 0; i < m_superSkillInfo.m_buffInfoList.Count; ++i)
			{
				if (m_superSkillInfo.m_buffInfoList[i].m_actionType == 1)
				{
					AddBuffer(m_superSkillInfo.m_buffInfoList[i], this);
				}
			}
		}
		
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_02_pre"))
			{
				break;
			}
			
			yield return null;
		}
		
		StartCoroutine("DoSuperSkillRunToTarget");
	}
	
	/// <summary>
	/// Waits a single frame, not a fixed time, before the run.
	/// </summary>
	IEnumerator DoSuperSkillRunToTarget()
	{
		float offset = m_superSkillInfo.m_targetOffset;
		if (GetDirection() == Direction.E_RIGHT)
		{
			offset = -offset;
		}
		
		yield return null;
		
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		
		Vector3 targetPos = new Vector3(m_targetList[0].transform.position.x + offset, m_targetList[0].transform.position.y, m_targetList[0].transform.position.z);
		MoveToPosition(GetRunningSpeed(transform.position, targetPos), targetPos, SuperSkillRunToTargetFinished);
	}
	
	/// <summary>
	/// No flip on arrival: super skill runs only approach from the front side.
	/// </summary>
	void SuperSkillRunToTargetFinished(GameObject owner)
	{
		StartCoroutine("DoSuperSkillAttack");
	}
	
	void ActiveSkillEffects()
	{
		if (m_eCamp == CampType.E_PLAYER)
		{
			KKEffectProperty.ActiveEffListLeft(m_superSkillEffectList, true);
		}
		else
		{
			KKEffectProperty.ActiveEffListRight(m_superSkillEffectList, true);
		}
	}

	/// <summary>
	/// Hits every target with each bullet entry, as in DoNormalSkillAttack. This path adds only
	/// combination fury, using the E_SUPER type.
	/// </summary>
	IEnumerator DoSuperSkillAttack()
	{
		float offset = m_superSkillInfo.m_targetOffset;
		if (GetDirection() == Direction.E_LEFT)
		{
			offset = -offset;
		}
		
		ActiveSkillEffects();
		
		if (m_superSkillInfo.m_inActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_superSkillInfo.m_inActionSoundInfo));
		}
		
		KKGameEntityUtils.PlayAnimation(m_animation, "skill_02", 0.2f, false);
		
		// Chaos swaps the effect side, as in ActiveNormalSkillEffects.
		if (IsInChaos())
		{
			if (m_eCamp == CampType.E_PLAYER)
			{
				KKEffectProperty.ActiveEffListRight(m_superSkillEffectList, true);
			}
			else
			{
				KKEffectProperty.ActiveEffListLeft(m_superSkillEffectList, true);
			}
		}
		else
		{
			if (m_eCamp == CampType.E_PLAYER)
			{
				KKEffectProperty.ActiveEffListLeft(m_superSkillEffectList, true);
			}
			else
			{
				KKEffectProperty.ActiveEffListRight(m_superSkillEffectList, true);
			}
		}
		
		
		if (m_superSkillInfo.m_buffInfoList.Count > 0)
		{
			for (int i = 0; i < m_superSkillInfo.m_buffInfoList.Count; ++i)
			{
				if (m_superSkillInfo.m_buffInfoList[i].m_actionType == 0)
				{
					AddBuffer(m_superSkillInfo.m_buffInfoList[i], this);
				}
			}
		}
		
		for (int i = 0; i < m_superSkillInfo.m_bulletList.Count; ++i)
		{
			yield return new WaitForSeconds(m_superSkillInfo.m_bulletList[i].m_delay);
			
			for (int j = 0; j < m_targetList.Count; ++j)
			{
				KKBullet.Info bulletInfo = new KKBullet.Info();
				bulletInfo.SetInfo(m_superSkillInfo.m_bulletList[i]);
				bulletInfo.m_isPhysical = m_superSkillInfo.IsPhysicalAttack();
				bulletInfo.SetDamage(m_superSkillInfo, GetCurrDamage(bulletInfo.m_isPhysical));
				bulletInfo.m_owner = this;
				bulletInfo.m_hitRate = GetHitRate();
				bulletInfo.m_targetEntity = m_targetList[j];
				bulletInfo.m_targetPos = m_targetList[j].GetHitPoint();
				
				bulletInfo.m_criticalRate = GetCriticalChance();
				
				if (!string.IsNullOrEmpty(m_superSkillInfo.m_bulletList[i].m_prefabPath))
				{
					// Prefab bullets here are created at the target's hit point, not offset from
					// this entity as in the far attacks.
					KKBulletManager.CreateBullet(CreateBulletPrefab(m_superSkillInfo.m_bulletList[i]), bulletInfo.m_targetPos, bulletInfo);
				}
				else
				{
					KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
				}
				
			}
		}
		
		// 增加合击怒气槽
		UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_SUPER);
		
		// Waits for "skill_02" to end before the return run.
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_02"))
			{
				break;
			}
			
			yield return null;
		}
		
		// Flips without checking the attack type, turning the avatar to run home.
		KKGameEntityUtils.Flip(m_avatar.transform);
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		KKEffectProperty.UnactiveEffList(m_superSkillEffectList);
		
		MoveToPosition(GetRunningSpeed(transform.position, m_prepareCombatPos), m_prepareCombatPos, MoveBackFinished);
		
	}
	
	/// <summary>
	/// Buffs every target in place, then idles for 0.5 s and ends the state, as DoNormalSkillBuff
	/// does.
	/// </summary>
	IEnumerator DoSuperSkillBuff()
	{
		KKGameEntityUtils.PlayAnimation(m_animation, "skill_02", 0.2f, false);
		ActiveSkillEffects();
		
		if (m_superSkillInfo.m_inActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_superSkillInfo.m_inActionSoundInfo));
		}
		// A positive m_useLifeToBuff spends the caster's own HP. The value DecCurrHpByPercent
		// returns is rounded and shown as floating text above the entity.
		if (m_superSkillInfo.m_useLifeToBuff > 0)
		{
			float finalDamage = DecCurrHpByPercent(m_superSkillInfo.m_useLifeToBuff);
			KKFloatingText.CreateFloatingText(transform.parent, string.Format("[ff0000]-{0}[-]", Mathf.RoundToInt(finalDamage)), 
										GetFloatingTextPos(), 1.2f);
		}
		
		// 增加buffer
		for (int i = 0; i < m_targetList.Count; ++i)
		{
			m_targetList[i].AddBufferList(m_superSkillInfo.m_buffInfoList, this);
		}
		
		// 增加合击怒气槽
		UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_SUPER);
		
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_02"))
			{
				break;
			}
			
			yield return null;
		}
		
		KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
		yield return new WaitForSeconds(0.5f);
		
		KKEffectProperty.UnactiveEffList(m_superSkillEffectList);
		
		m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
	}

	/// <summary>
	/// Ranged super skill. Here factor is -1 when facing right, the opposite of
	/// DoNormalSkillFarAttack, so offsets mirror the other way.
	/// </summary>
	IEnumerator DoSuperSkillFarAttack()
	{
		float factor = 1.0f;
		if (GetDirection() == Direction.E_RIGHT)
		{
			factor = -1.0f;
		}
		ActiveSkillEffectList(m_superSkillEffectList);
		
		KKGameEntityUtils.PlayAnimation(m_animation, "skill_02", 0.2f, false);
		
		if (m_superSkillInfo.m_inActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_superSkillInfo.m_inActionSoundInfo));
		}

		KKBullet.Info bulletInfo = null;
		// Attack type 8 fires each bullet entry at one random living target. Every other type
		// reaching here hits all targets with every entry.
		if (m_superSkillInfo.m_eAttackType == 8)
		{
			for (int i = 0; i < m_superSkillInfo.m_bulletList.Count; ++i)
			{
				int targetIndex = 0;
				bool found = false;
				
				// Removes dead targets from m_targetList itself while drawing. Random.Range with
				// ints excludes the upper bound. Example: 3 targets with index 1 dead: if 1 is
				// drawn it is removed, and the next draw is from 0 to 1.
				while (true)
				{
					if (m_targetList.Count == 0)
					{
						break;
					}
					targetIndex = Random.Range(0, m_targetList.Count);

					if (m_targetList[targetIndex].IsDead())
					{
						m_targetList.RemoveAt(targetIndex);
					}
					else
					{
						found = true;
						break;
					}
				}
				
				// Once no living target is left, the remaining bullet entries are skipped.
				if (!found)
				{
					break;
				}
				
				// The target is picked before the delay, so it may die during the wait and still
				// be aimed at.
				yield return new WaitForSeconds(m_superSkillInfo.m_bulletList[i].m_delay);

				bulletInfo = new KKBullet.Info();
				bulletInfo.SetInfo(m_superSkillInfo.m_bulletList[i]);
				bulletInfo.m_owner = this;
				bulletInfo.m_targetEntity = m_targetList[targetIndex];
				bulletInfo.m_speed = GetBulletSpeed();
				bulletInfo.m_isPhysical = m_superSkillInfo.IsPhysicalAttack();
				bulletInfo.SetDamage(m_superSkillInfo, GetCurrDamage(bulletInfo.m_isPhysical));
				if (bulletInfo.m_isHitFoot)
					bulletInfo.m_targetPos = m_targetList[targetIndex].transform.position;
				else
					bulletInfo.m_targetPos = m_targetList[targetIndex].GetHitPoint();
				bulletInfo.m_hitRate = GetHitRate();
				
				bulletInfo.m_criticalRate = GetCriticalChance();
				
				if (!string.IsNullOrEmpty(m_superSkillInfo.m_bulletList[i].m_prefabPath))
				{
					Vector3 offsetPos = KKUtils.ParseVector3(bulletInfo.m_offsetPos);
					Vector3 startPos = transform.position + new Vector3(factor * offsetPos.x, offsetPos.y, offsetPos.z);
					if (bulletInfo.m_isGenAtTarget)
						startPos = m_targetList[targetIndex].transform.position;
					KKBulletManager.CreateBullet(CreateBulletPrefab(m_superSkillInfo.m_bulletList[i]), startPos, bulletInfo);
				}
				else
				{
					KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
				}
			}
		}
		else
		{
			for (int i = 0; i < m_superSkillInfo.m_bulletList.Count; ++i)
			{
				yield return new WaitForSeconds(m_superSkillInfo.m_bulletList[i].m_delay);
				
				for (int j = 0; j < m_targetList.Count; ++j)
				{
					bulletInfo = new KKBullet.Info();
					bulletInfo.SetInfo(m_superSkillInfo.m_bulletList[i]);
					bulletInfo.m_owner = this;
					bulletInfo.m_targetEntity = m_targetList[j];
					bulletInfo.m_speed = GetBulletSpeed();
					bulletInfo.m_isPhysical = m_superSkillInfo.IsPhysicalAttack();
					bulletInfo.SetDamage(m_superSkillInfo, GetCurrDamage(bulletInfo.m_isPhysical));
					if (bulletInfo.m_isHitFoot)
						bulletInfo.m_targetPos = m_targetList[j].transform.position;
					else
						bulletInfo.m_targetPos = m_targetList[j].GetHitPoint();
					bulletInfo.m_hitRate = GetHitRate();
					
					bulletInfo.m_criticalRate = GetCriticalChance();
					
					if (!string.IsNullOrEmpty(m_superSkillInfo.m_bulletList[i].m_prefabPath))
					{
						Vector3 offsetPos = KKUtils.ParseVector3(bulletInfo.m_offsetPos);
						Vector3 startPos = transform.position + new Vector3(factor * offsetPos.x, offsetPos.y, offsetPos.z);
						if (bulletInfo.m_isGenAtTarget)
							startPos = m_targetList[j].transform.position;
						KKBulletManager.CreateBullet(CreateBulletPrefab(m_superSkillInfo.m_bulletList[i]), startPos, bulletInfo);
					}
					else
					{
						KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
					}
					
				}
			}
		}
		
		
		
		// Without any bullet there is no destroy callback, so the finish coroutine is started
		// directly and the state can still return to idle.
		if (bulletInfo != null)
		{
			bulletInfo.m_destroyCallBack = SSBulletDestroyCallBack;
		}
		else
		{
			StartCoroutine("SSAttackFinished");
		}
		
		
		// 增加合击怒气槽
		UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_SUPER);
		
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_02"))
			{
				break;
			}
			
			yield return null;
		}
		// Only switches the animation; the state change comes from SSAttackFinished.
		KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
	}
	
	/// <summary>
	/// Super skill version of DoNormalSkillRunToMiddle, ending in SuperSkillRunToTargetFinished.
	/// </summary>
	IEnumerator DoSuperSkillRunToMiddle()
	{
		float offset = 1.5f;
		if (GetDirection() == Direction.E_RIGHT)
		{
			offset = -offset;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
		
		Vector3 targetPos = new Vector3(0.0f, 0.0f, -1.2f);
		
		MoveToPosition(GetRunningSpeed(transform.position, targetPos), targetPos, SuperSkillRunToTargetFinished);
	}
	
	/// <summary>
	/// Restarts SSAttackFinished so that only one copy is pending at a time.
	/// </summary>
	void SSBulletDestroyCallBack(KKBullet bullet)
	{
		StopCoroutine("SSAttackFinished");
		StartCoroutine("SSAttackFinished");
	}
	
	/// <summary>
	/// Waits until "skill_02" stops rather than a fixed time, so the state never ends before the
	/// animation.
	/// </summary>
	IEnumerator SSAttackFinished()
	{
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_02"))
			{
				break;
			}
			
			yield return null;
		}
		
		KKEffectProperty.UnactiveEffList(m_superSkillEffectList);
		m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
	}

	/// <summary>
	/// Only effect type 7 takes the buff path here; 8 and 9 are not special-cased, unlike
	/// NormalSkillStateEnter.
	/// </summary>
	public override void SuperSkillStateEnter()
	{
		base.SuperSkillStateEnter();
		if (m_superSkillInfo.m_eEffectType == 7) // 增加BUFFER
		{
			StartCoroutine("DoSuperSkillBuff");
		}
		else if (m_targetList != null && m_targetList.Count > 0)
		{
			// Attack types 4 and 8 fire from range, 2 runs to the middle, 9 plays a wind-up first,
			// and every other value runs to the target.
			if (m_superSkillInfo.m_eAttackType == 4 || m_superSkillInfo.m_eAttackType == 8)
			{
				StartCoroutine("DoSuperSkillFarAttack");
			}
			else if (m_superSkillInfo.m_eAttackType == 2)
			{
				StartCoroutine("DoSuperSkillRunToMiddle");
			}
			else if (m_superSkillInfo.m_eAttackType == 9)
			{
				StartCoroutine("DoSuperSkillPrepare");
			}
			else
			{
				StartCoroutine("DoSuperSkillRunToTarget");
			}
		}
		else
		{
			// Unlike the normal-skill hook, the no-target case leaves m_enemyTarget as it is.
			m_targetList = null;
			m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
			KKBattleEntityManager.RemoveAttackerQueueByEntity(this);
		}
	}
	
	public override void SuperSkillStateExecute()
	{
		base.SuperSkillStateExecute();
	}
	
	public override void SuperSkillStateExit()
	{
		base.SuperSkillStateExit();
	}

	public override bool SuperSkillStateOnMessage(Telegram telegram)
	{
		return base.SuperSkillStateOnMessage(telegram);
	}
}
