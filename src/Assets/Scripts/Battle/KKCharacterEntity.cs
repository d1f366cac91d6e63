/*
 * Battle rules for one character entity: the partial class decides whether a bullet hits, how
 * field buffers scale its damage and filter its buffers, and which skills may be chosen or
 * released under the current buffers and elements. It also swaps the displayed avatar between the
 * real, substitute and transform models, copies and resets stats for transformation, and clears
 * per-entity state when the character is switched out. Most checks query this entity's buffers
 * through FindBuffer and the side-wide field buffers through KKFieldBufferMgr.Instance. Results
 * reach the UI through Messenger broadcasts and battle tips.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;
using protocol;
using MyStateMachine;

public partial class KKCharacterEntity : BaseGameEntity
{
    /// <summary>
    /// Scales realDamage in place for the field buffers active on this entity's side. Field 6002
    /// affects Magic-class bullets; field 6001 affects Physic-class bullets that did not hit a
    /// vital part. Since a bullet has one class, at most one branch applies. With more than one
    /// fighter in the list the damage is cut to two thirds, otherwise to half. Example: 100 becomes
    /// RoundToInt(66.67) = 67 with two fighters, or 50 alone.
    /// </summary>
    private void HandleFieldBuffer(KKBullet bullet, ref int realDamage)
    {
        KKSkillInfo skillInfo = bullet.GetInfo().m_bulletSkillInfo;
        // Player and enemy sides read their field buffers from separate queries (IsFindBufferInOur
        // and IsFindBufferInEnemy). A camp matching neither leaves realDamage unchanged.
        if (m_eCamp == CampType.E_PLAYER)
        {
            if (KKFieldBufferMgr.Instance.IsFindBufferInOur(6002) && bullet.GetInfo().m_bulletSkillInfo.m_classType == (int)KKSkillInfo.ClassType.Magic)
            {
                if (KKBattleEntityManager.GetFightingOurList(m_eCamp).Count > 1)
                    realDamage = Mathf.RoundToInt((((float)realDamage) * (2.0f / 3.0f)));
                else
                    realDamage = Mathf.RoundToInt((((float)realDamage) * 0.5f));
            }
            if (KKFieldBufferMgr.Instance.IsFindBufferInOur(6001) &&!bullet.GetInfo().m_isHitVitalpart&&skillInfo.m_classType == (int)KKSkillInfo.ClassType.Physic)
            {
                if (KKBattleEntityManager.GetFightingOurList(m_eCamp).Count > 1)
                    realDamage = Mathf.RoundToInt((((float)realDamage) * (2.0f / 3.0f)));
                else
                    realDamage = Mathf.RoundToInt((((float)realDamage) * 0.5f));
            }
        }
        else if (m_eCamp == CampType.E_ENEMY)
        {
            if (KKFieldBufferMgr.Instance.IsFindBufferInEnemy(6002) && skillInfo.m_classType == (int)KKSkillInfo.ClassType.Magic)
            {
                if (KKBattleEntityManager.GetFightingOurList(m_eCamp).Count > 1)
                    realDamage = Mathf.RoundToInt((((float)realDamage) * (2.0f / 3.0f)));
                else
                    realDamage = Mathf.RoundToInt((((float)realDamage) * 0.5f));

            }
            if (KKFieldBufferMgr.Instance.IsFindBufferInEnemy(6001) && !bullet.GetInfo().m_isHitVitalpart && skillInfo.m_classType == (int)KKSkillInfo.ClassType.Physic)
            {
                if (KKBattleEntityManager.GetFightingOurList(m_eCamp).Count > 1)
                    realDamage = Mathf.RoundToInt((((float)realDamage) * (2.0f / 3.0f)));
                else
                    realDamage = Mathf.RoundToInt((((float)realDamage) * 0.5f));
            }
        }
    }

    /// <summary>
    /// Decides from field buffer 6003 whether a buffer created by an opposing entity should be
    /// added. It returns true only when the creator is on the other camp, this side has field 6003,
    /// and the buffer type passes IsSuperExceptionBuffer. A null creator, a same-camp creator, or a
    /// camp that is neither player nor enemy yields false.
    /// </summary>
    private bool HandleFieldBuffer(KKCharacterBuffer.Info bufferinfo, KKCharacterEntity creater)
    {
        bool needadd = false;
        if (creater == null)
        { 
            return needadd; 
        }
        if (m_eCamp == CampType.E_PLAYER)
        {
            if (creater.GetCampType() == m_eCamp)
            {
                if (bufferinfo.m_buffType == (int)KKCharacterBuffer.BuffType.NegativeField)
                    return false;
            }
            else
            {
                if (KKFieldBufferMgr.Instance.IsFindBufferInOur(6003) && KKCharacterBuffer.IsSuperExceptionBuffer((KKCharacterBuffer.BuffType)bufferinfo.m_buffType))
                    needadd = true;
            }

        }
        else if (m_eCamp == CampType.E_ENEMY)
        {
            if (creater.GetCampType() == m_eCamp)
            {
                if (bufferinfo.m_buffType == (int)KKCharacterBuffer.BuffType.NegativeField)
                    return false;
            }
            else
            {
                if (KKFieldBufferMgr.Instance.IsFindBufferInEnemy(6003) && KKCharacterBuffer.IsSuperExceptionBuffer((KKCharacterBuffer.BuffType)bufferinfo.m_buffType))
                    needadd = true;
            }
        }
        return needadd;
    }

    /// <summary>
    /// True when any one of Fly, Dig, Dive or ShadowForce is on this entity. GetBulletCanHitMe uses
    /// it to decide whether SkillAgainstFiledBuffer must settle the hit.
    /// </summary>
    private bool IsHaveNotInFieldBuffer()
    {
        bool havebuffer = false;
        if (FindBuffer(KKCharacterBuffer.BuffType.Fly) != null)
        {
            havebuffer = true;
        }
        if (FindBuffer(KKCharacterBuffer.BuffType.Dig) != null)
        {
            havebuffer = true;
        }
        if (FindBuffer(KKCharacterBuffer.BuffType.Dive) != null)
        {
            havebuffer = true;
        }
        if (FindBuffer(KKCharacterBuffer.BuffType.ShadowForce) != null)
        {
            havebuffer = true;
        }
        return havebuffer;
    }

    /// <summary>
    /// Reports through canattack and twicepower how skillId interacts with the Fly, Dig, Dive and
    /// ShadowForce buffers. It returns true whenever any of them is present. For a skill not listed
    /// under the present buffer, both flags keep the caller's values. The caller starts them at
    /// false, so such a skill misses. The checks run in order and each can overwrite the flags.
    /// ShadowForce is last and always forces both flags false.
    /// </summary>
    private bool SkillAgainstFiledBuffer(int skillId, ref bool canattack, ref bool twicepower)
    { 
        bool isAgainst = false;
        if (FindBuffer(KKCharacterBuffer.BuffType.Fly) != null)
        {
            switch (skillId)
            { 
                case 400100012:
                case 400100093:
                    canattack = true;
                    twicepower = false;
                    break;
                case 400100044:
                case 400100233:
                    canattack = true;
                    twicepower = true;
                    break;
                default:
                    break;
            }
            isAgainst = true;
        }
        if (FindBuffer(KKCharacterBuffer.BuffType.Dig) != null)
        {
            switch (skillId)
            {
                case 400100113:
                case 400100220:
                    canattack = true;
                    twicepower = true;
                    break;
                case 400100093:
                    canattack = true;
                    twicepower = false; 
                    break;
                default:
                    break;
            }
            isAgainst = true;
        }
        if (FindBuffer(KKCharacterBuffer.BuffType.Dive) != null)
        {
            switch (skillId)
            {
                case 400100096:
                case 400100243:
                    canattack = true;
                    twicepower = true;
                    break;
                default:
                    break;
            } 
            isAgainst = true;
        }
        if (FindBuffer(KKCharacterBuffer.BuffType.ShadowForce) != null)
        {
            canattack = false;
            twicepower = false;
            isAgainst = true;
        }
        return isAgainst;
    }

    /// <summary>
    /// Rolls whether a bullet hits. It starts with a base chance, then applies overrides in a fixed
    /// order, so later checks win. No-property skills and NO_MISS force a hit. The buffer check can
    /// force a hit or a miss. A MindReader created by the bullet's owner, or a crush skill against
    /// a Minimize target, then forces a hit again.
    /// </summary>
    private bool GetBulletCanHitMe(KKBullet.Info info)
    { 
        bool canHit = false;
        KKCharacterBuffer lockingbuffer = null;
        // Foresight clamps a positive evasion level to 0. A negative evasion level is kept, so it
        // still helps the attacker.
        KKCharacterBuffer foreSight = FindBuffer(KKCharacterBuffer.BuffType.Foresight);
        int realbulett = EvasionLevelValue;
        if (foreSight != null)
        {
            if (realbulett > 0)
            {
                realbulett = 0;
            }
        }
        float accuracy = KKGameUtils.Accuracy(info.m_owner.AccuracyLevelValue, realbulett);
        // Net attacks ignore accuracy and dodge. If the owner's level is at least the target's,
        // the chance is 30% plus the level gap, and the method returns at once. Example: levels 50
        // against 45 give 35%. A lower-level owner leaves canHit false but still passes through
        // the overrides below.
        if (info.m_bulletSkillInfo.m_modeList.Contains((int)SkillMode.Mode_NetAttack))
        {
            if (info.m_owner.GetLv() >= GetLv())
            {
                canHit = KKGameUtils.ProbabilityHappend((30 + info.m_owner.GetLv() - GetLv()) / 100f);
                return canHit;
            }
        }
        else
        {
            // The normal chance is the bullet's hit rate times the level-based accuracy, minus
            // this entity's dodge.
            canHit = KKGameUtils.ProbabilityHappend(info.m_hitRate * accuracy - GetDodge());
        }
        
        if (HandleNoPropertySkill(info.m_skillId))
        {
            canHit = true;
        }
        if (info.m_bulletSkillInfo.m_modeList.Contains((int)SkillMode.E_MODE_NO_MISS))
        {
            canHit = true;
        }
        if (IsHaveNotInFieldBuffer())
        {
            bool cangetattack = false;
            bool twice = false;
            // A positive twice flag doubles m_skillPower on the bullet info itself, so later
            // damage steps that read this info see the doubled power.
            if (SkillAgainstFiledBuffer(info.m_skillId, ref cangetattack,ref twice))
            {
                if (cangetattack)
                {
                    canHit = true;
                    if (twice)
                        info.m_skillPower *= 2;
                }
                else
                    canHit = false;
            }
        }
        // A mind-reading lock only guarantees hits from the entity that created it. Other
        // attackers keep the earlier result.
        lockingbuffer = FindBuffer(KKCharacterBuffer.BuffType.MindReader);
        if (lockingbuffer != null)
        {
            if (lockingbuffer.m_creator == info.m_owner)
            {
                canHit = true;
            }
        }
        if (info.m_bulletSkillInfo.IsCrushSkill() && IsExistBuffer(KKCharacterBuffer.BuffType.Minimize))
        {
            canHit = true;
        }
        
        return canHit;
    }

    //检查技能是否可以使用
    public bool IsSkillReleaseOk(KKSkillInfo skill)
    {
        // Skills in SHUT_DOWN_HP mode cannot be released while HealBlock is present. Every other
        // skill is allowed.
        if (skill.m_modeList.Contains((int)SkillMode.E_MODE_SHUT_DOWN_HP) && FindBuffer(KKCharacterBuffer.BuffType.HealBlock) != null)
        {
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Decides whether a skill may add its buffer to the user. The five listed skill ids are
    /// refused while a ContinuousSkill buffer is already on the entity. Any skill in NO_BUFF_ADD
    /// mode is always refused.
    /// </summary>
    public bool SkillNeedAddBufferToSelf(KKSkillInfo skill)
    { 
        if (skill.m_id == 400100111 || skill.m_id == 400100066 || skill.m_id == 400100205 || skill.m_id == 400100101 || skill.m_id == 400100209)
        {
            if (FindBuffer(KKCharacterBuffer.BuffType.ContinuousSkill) != null)
            {
                return false; 
            }
        }
        if (skill.m_modeList.Contains((int)SkillMode.E_MODE_NO_BUFF_ADD))
        { 
            return false;
        }
        return true;
    }

    /// <summary>
    /// A Stiff buffer is consumed here: it is removed, this turn is marked as skipped, and a tip
    /// names the character. Without Stiff nothing changes.
    /// </summary>
    public void StautsNeedSkipRound()
    {
        if (FindBuffer(KKCharacterBuffer.BuffType.Stiff))
        {
            RemoveBuffer(KKCharacterBuffer.BuffType.Stiff);        
            SetSkipThisTurn(true);
            KKGameUtils.ShowBattleTips(string.Format(Localization.Get("BATTLE_TIP_016"), m_characterName));
        }
    }


    //技能增加效果后，技能还原到最原始的
    public void DoActiveSkillToDefault()
    {
        // Undoes any skill changes made during battle. It refills the active list from the default
        // list, which holds the same element references and not copies.
        m_activeSkillInfoList.Clear();
        m_activeSkillInfoList.AddRange(m_defaultSkillInfoList);
    }

    public bool IsHaveSubstitute()
    {
        if (FindBuffer(KKCharacterBuffer.BuffType.Substitute))
        {
            return true;            
        }
        return false;
    }

    /// <summary>
    /// Creates a model through KKAvatarMgr, parents it at this entity's origin, and turns it to
    /// face the other side (90 degrees for enemies, -90 otherwise). The name "PM_Pet" makes it the
    /// substitute model; any other name makes it the transform model. Either way it becomes the
    /// current avatar, and InitCom rebinds components to it. The result is always true.
    /// </summary>
    public bool CreateNewAvatar(string newname)
    {
        GameObject newavatar = KKAvatarMgr.SharedInstance().CreateAvatar(newname, 0);
        newavatar.transform.parent = transform;
        newavatar.transform.localPosition = Vector3.zero;
        if (m_eCamp == CampType.E_ENEMY)
        {
            newavatar.transform.localEulerAngles = new Vector3(0, 90, 0);
        }
        else
        { 
            newavatar.transform.localEulerAngles = new Vector3(0, -90, 0);
        }
        
        if ("PM_Pet" == newname)
        {
            m_SubstituteAvatar = newavatar;
            m_avatar = m_SubstituteAvatar;            
        }
        else
        {
            m_TransformAvater = newavatar;
            m_avatar = m_TransformAvater;
        }
        
        InitCom(true);
        return true;
    }

    /// <summary>
    /// Switches back from the substitute model without destroying it. It goes to the transform
    /// model if one exists and a Transform buffer is active, otherwise to the real model. The
    /// substitute is then deactivated and idle plays. It returns early when the real model is
    /// already shown.
    /// </summary>
    public void HideSubstituteAvatar()
    {
        if (m_avatar == m_RealAvatar)
        {
            return;
        }
        if(m_TransformAvater != null && FindBuffer(KKCharacterBuffer.BuffType.Transform)!= null)
        {
            m_avatar = m_TransformAvater;
        }
        else
        {
            m_avatar = m_RealAvatar;
        }
        InitCom(true);
        Hide(false);
        m_SubstituteAvatar.SetActive(false);
        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
    }

    /// <summary>
    /// Hides the current model and makes the substitute model current and active.
    /// ShowSubstituteAvatar and HideSubstituteAvatar can toggle it repeatedly because neither
    /// destroys it.
    /// </summary>
    public void ShowSubstituteAvatar()
    {
        if (m_avatar == m_SubstituteAvatar)
        {
            return;
        }
        Hide(true);
        m_avatar = m_SubstituteAvatar;
        InitCom(true);
        m_SubstituteAvatar.SetActive(true);
    }

    /// <summary>
    /// Same model choice as HideSubstituteAvatar, but the substitute GameObject is destroyed and
    /// the reference cleared. A later ShowSubstituteAvatar needs a new CreateNewAvatar("PM_Pet").
    /// </summary>
    public void RecoverSubstituteAvatar()
    {
        if (m_TransformAvater != null && FindBuffer(KKCharacterBuffer.BuffType.Transform) != null)
        {
            m_avatar = m_TransformAvater;
        }
        else
        {
            m_avatar = m_RealAvatar;
        }
        InitCom(true);
        Hide(false);
        if (m_SubstituteAvatar != null)
        {
            Destroy(m_SubstituteAvatar);
            m_SubstituteAvatar = null;
        }
        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
    }

    /// <summary>
    /// Returns to the real model and destroys both the substitute and the transform models. It is
    /// the full avatar reset that ResetToSelfFromTransform relies on.
    /// </summary>
    public void RecoverAvatar()
    {
        if (m_RealAvatar != null)
        {
            m_avatar = m_RealAvatar;
        }
        
        InitCom(true);
        Hide(false);
        if (m_SubstituteAvatar != null)
        {
            Destroy(m_SubstituteAvatar);
            m_SubstituteAvatar = null;
        }
        if (m_TransformAvater != null)
        {
            Destroy(m_TransformAvater);
            m_TransformAvater = null;
        }
        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
    }
    
    /// <summary>
    /// Rejects the skill the Disable buffer recorded as last used. It also rejects HP-adding skills
    /// while HealBlock is present.
    /// </summary>
    public bool ChooseSkillIsOk(int skillid)
    { 
        KKDisableBuffer db = (KKDisableBuffer)FindBuffer(KKCharacterBuffer.BuffType.Disable);
        if (db != null)
        {
            if (db.LastSkillId == skillid)
            {
                return false;
            }
        }
        if (FindBuffer(KKCharacterBuffer.BuffType.HealBlock) && KKSkillInfo.IsAddHpTypeSkill(skillid))
        {
            return false;
        }
       return true;
    }

    public void ResetProtectBufferRate()
    {
        // 1.0 is the neutral value the protect-buffer rate starts from again after a switch.
        m_LastProtectBufferRate = 1.0f;     
    }

    /// <summary>
    /// Takes on a transform target's damage, defend, speed, stat levels, elements and skills.
    /// Skills are cloned, so PP changes do not touch the target, and each clone gets 5 of 5 PP.
    /// Default values are left alone, so ResetToSelfFromTransform can restore them.
    /// </summary>
    public void SetPropertyByTransform(KKCharacterEntity target)
    { 
        m_currMagicalDamage = target.m_currMagicalDamage;
        m_currPhysicalDamage = target.m_currPhysicalDamage;
        m_currMagicalDefend = target.m_currMagicalDefend;
        m_currPhysicalDefend = target.m_currPhysicalDefend;
        m_speed = target.m_speed;
        AttackLevel = target.AttackLevel;
        DefenseLevel = target.DefenseLevel;
        SpecAttackLevel = target.SpecAttackLevel;
        SpecDefenseLevel = target.SpecDefenseLevel;
        SpeedLevel = target.SpeedLevel;
        m_activeSkillInfoList.Clear();
        for (int i = 0, length = target.m_activeSkillInfoList.Count; i < length; ++i)
        {
            KKSkillInfo info = target.m_activeSkillInfoList[i].Clone();
            info.m_maxPPVal = 5;
            info.m_currPPVal = 5;
            m_activeSkillInfoList.Add(info);
        }
        m_element1 = target.m_element1;
        m_element2 = target.m_element2;
    }

    /// <summary>
    /// Reverses SetPropertyByTransform from the stored defaults. It also zeroes the ability levels
    /// and, through RecoverAvatar, destroys the substitute and transform models.
    /// </summary>
    public void ResetToSelfFromTransform()
    {
        m_currMagicalDamage = m_defaultMagicalDamage;
        m_currPhysicalDamage = m_defaultPhysicalDamage;
        m_currMagicalDefend = m_defaultMagicalDefend;
        m_currPhysicalDefend = m_defaultPhysicalDefend;
        m_speed = m_defaultSpeed;
        ResetElement();
        DoActiveSkillToDefault();
        ResetAblityLv();
        RecoverAvatar();
    }

    public void ResetElement()
    {
        m_element1 = m_defaultElement1;
        m_element2 = m_defaultElement2;
    }

    /// <summary>
    /// Zeroes all eight stage levels, accuracy and evasion included. SetPropertyByTransform copies
    /// only five of them.
    /// </summary>
    public void ResetAblityLv()
    {
        AttackLevel = 0;
        DefenseLevel = 0;
        SpecAttackLevel = 0;
        SpecDefenseLevel = 0;
        SpeedLevel = 0;
        VitalLevel = 0;
        AccuracyLevelValue = 0;
        EvasionLevelValue = 0;
    }

    // -------- 特定逻辑 ---------------
    public bool IsTransformStatus()
    {
        if (FindBuffer(KKCharacterBuffer.BuffType.Transform) != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Records the chosen command. For USE_SKILL it selects the skill by id; for any other type it
    /// stores the entity to switch to. Both paths forward the command to the owning player entity.
    /// </summary>
    public void SetBattleActionInfo( KKBattleActionType type, int skillId, KKCharacterEntity changePmEntity)
	{
		m_battleActionType = type;
		if( type == KKBattleActionType.USE_SKILL )
		{
            SelectSkillById(skillId);
        }
		else
		{
			m_changePmTargetEntity = changePmEntity;
        }

		m_playerEntity.SetBattleCmdInfo( type, skillId, this, changePmEntity );
    }
	
    /// <summary>
    /// Overload that takes a skill object and forwards its id with no switch target.
    /// </summary>
    public void SetBattleActionInfo( KKBattleActionType type, KKSkillInfo skillInfo)
    {
        m_battleActionType = type;        
        SetCurrUseSkillInfo(skillInfo);

        m_playerEntity.SetBattleCmdInfo(type, skillInfo.m_id,this, null);
    }

    public void SetCurrentSkill(KKSkillInfo skill)
    { 
        m_currUseSkillInfo = skill;
    }

    /// <summary>
    /// Spawns the hit effect named by the bullet's path, loaded through Resources. It returns
    /// quietly when the path is empty or the prefab does not load. The effect is parented to this
    /// entity's parent, so its position is set in that shared space. Foot hits always use the
    /// parsed offset from this entity's position. Other hits use the offset only when one is given,
    /// otherwise GetHitEffPoint.
    /// </summary>
    public void HandleBeHitEffect(KKBullet bullet)
    {
        if(!string.IsNullOrEmpty(bullet.GetInfo().m_hitEffPath))
        {
            Object effprefab = Resources.Load(bullet.GetInfo().m_hitEffPath);
            if (effprefab == null)
            {
                return;
            }
            GameObject eff = (GameObject)Instantiate(effprefab);
            eff.transform.parent = transform.parent;
            if (!bullet.GetInfo().m_isHitFoot)
            {   
                if (!string.IsNullOrEmpty(bullet.GetInfo().m_hitEffOffset))
                {
                    eff.transform.localPosition = transform.localPosition + KKUtils.ParseVector3(bullet.GetInfo().m_hitEffOffset);
                }
                else
                {
                    eff.transform.localPosition = GetHitEffPoint(); 
                }
            }
            else
            {
                Vector3 offset = KKUtils.ParseVector3(bullet.GetInfo().m_hitEffOffset);                
                eff.transform.localPosition = transform.localPosition + offset;
            }
            
            eff.transform.localScale = Vector3.one;
            // Flipping applies only to effects on the player camp's entities.
            if (bullet.GetInfo().m_hitEffNeedFlip)
            {
                if (GetCampType() == CampType.E_PLAYER)
                {
                    KKGameEntityUtils.FlipWeaponTrail(eff.transform);
                }
            }
            // The effect object is handed to KKGOKillSelf.Create with the bullet's delay.
            KKGOKillSelf.Create(eff,bullet.GetInfo().m_hitEffDelayDestroy);
        }
     }
    //---------------buffer 相关操作-------------     
   
    public void BeHitAddBuffer(KKBullet bullet)
    {
        // While Protect is active, a bullet's buffers are applied only when its skill passes
        // IsNotProtectByProtectSkill. Otherwise they are dropped.
        if (FindBuffer(KKCharacterBuffer.BuffType.Protect))
        {
            if (KKSkillInfo.IsNotProtectByProtectSkill(bullet.GetInfo().m_skillId))
            {
                AddBufferList(bullet.GetInfo().m_buffInfoList, bullet.GetInfo().m_owner, (int)bullet.GetInfo().m_bulletSkillInfo.m_skillPower);
            }
        }
        else
        {
            // Field 5008 on this entity's side strips every ability-reducing buffer from the
            // bullet's own list before the buffers are applied. Because the bullet's list is
            // changed, the removed entries are gone for any later use of that bullet info.
            if (m_eCamp == CampType.E_PLAYER)
            {
                if (KKFieldBufferMgr.Instance.IsFindBufferInOur(5008))
                {
                    bullet.GetInfo().m_buffInfoList.RemoveAll(delegate(KKCharacterProfBuffInfo p)
                    {
                        if (KKCharacterBuffer.IsReduceAbilityBuffer(p.m_buffType))
                        {
                            return true;
                        }
                        else
                            return false;
                    });
                }
            }
            else
            {
                if (KKFieldBufferMgr.Instance.IsFindBufferInEnemy(5008))
                {
                    bullet.GetInfo().m_buffInfoList.RemoveAll(delegate(KKCharacterProfBuffInfo p)
                    {
                        if (KKCharacterBuffer.IsReduceAbilityBuffer(p.m_buffType))
                        {
                            return true;
                        }
                        else
                            return false;
                    });
                }
            }
            // Skill power is truncated to int when passed to AddBufferList.
            AddBufferList(bullet.GetInfo().m_buffInfoList, bullet.GetInfo().m_owner, (int)bullet.GetInfo().m_bulletSkillInfo.m_skillPower);
        }
    }

    /// <summary>
    /// Run when this entity is switched out for newentity. Each enemy's LeechSeed created by this
    /// entity is handed over to newentity, so it keeps working. Each PartiallyTrapped created by
    /// this entity is removed from that enemy. Nothing happens if either argument is null.
    /// </summary>
    public void ChangePokemonHandleBuff(KKCharacterEntity newentity,List<KKCharacterEntity> enemylist)
    { 
        if(newentity!=null&&enemylist!=null)
        {
            for (int i=0;i<enemylist.Count;++i)
            {
                KKCharacterEntity e = enemylist[i];
                KKLeechSeedBuffer b = (KKLeechSeedBuffer)e.FindBuffer(KKCharacterBuffer.BuffType.LeechSeed);
                KKPartiallyTrappedBuffer p = (KKPartiallyTrappedBuffer)e.FindBuffer(KKCharacterBuffer.BuffType.PartiallyTrapped);
                
                if (b!=null)
                {
                    if (b.m_creator == this)
                    {
                       b.m_creator = newentity;
                    }
                }

                if (p!=null)
                {
                    if (p.m_creator == this)
                    {
                        e.RemoveBuffer(KKCharacterBuffer.BuffType.PartiallyTrapped);
                    }
                }


            }
        
        }
    }

    /// <summary>
    /// Element immunity by skill id. The five listed ids fail against any Grass-type target, and id
    /// 400100004 fails against any Ground-type target. Every other skill returns false.
    /// </summary>
    public bool SkillNoEffectByType(KKSkillInfo skill)
    {
        switch (skill.m_id)
        { 
            case 400100034:
            case 400100036:
            case 400100037:
            case 400100050:
            case 400100158:
            {
                if(m_element1 == KKPMElementType.E_GRASS || m_element2 == KKPMElementType.E_GRASS)
                {
                    return true;
                }
                break;
            }
            case 400100004:
            {
                if(m_element1 == KKPMElementType.E_GROUND || m_element2 == KKPMElementType.E_GROUND)
                {
                    return true;
                }
                break;
            }

            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// Only skill 400100034 is checked. It fails when LeechSeed is already present and sets
    /// outstring to the message to show. Otherwise outstring is left unchanged.
    /// </summary>
    public bool SkillsNoEffectByRepeat(KKSkillInfo skill, ref string outstring)
    {
        switch (skill.m_id)
        {
            case 400100034:
                if(FindBuffer(KKCharacterBuffer.BuffType.LeechSeed)!=null)
                {
                    outstring = Localization.Get("BATTLE_DLG_041");
                    return true;    
                }
                break;
        }
        return false; 
    }

    /// <summary>
    /// Element immunity to status buffers. Fire blocks Burn, Poison or Steel blocks Poison, Ice
    /// blocks Freeze, and Electric blocks Paralysis. Either element slot counts.
    /// </summary>
    public bool TypeImmuneBuffer(int buffertype)
    {
        switch (buffertype)
        {
            case (int)KKCharacterBuffer.BuffType.Burn:
                if (m_element1 == KKPMElementType.E_FIRE || m_element2 == KKPMElementType.E_FIRE)
                    return true;
                break;
            case (int)KKCharacterBuffer.BuffType.Poison:
                if (m_element1 == KKPMElementType.E_POISON || m_element1 == KKPMElementType.E_STEEL||m_element2 == KKPMElementType.E_POISON || m_element2 == KKPMElementType.E_STEEL)
                    return true;
                break;
            case (int)KKCharacterBuffer.BuffType.Freeze:
                if (m_element1 == KKPMElementType.E_ICE || m_element2 == KKPMElementType.E_ICE)
                    return true;
                break;
            case (int)KKCharacterBuffer.BuffType.Paralysis:
                if (m_element1 == KKPMElementType.E_ELECTRIC || m_element2 == KKPMElementType.E_ELECTRIC)
                    return true;
                break;
        }

        return false;
    }

    /// <summary>
    /// AI filter: skill 400100150 may be chosen only when the enemy is asleep. All other skills
    /// pass.
    /// </summary>
    public bool AiChooseSkillOk(KKSkillInfo skill, KKCharacterEntity ene)
    { 
        switch (skill.m_id)
        { 
            case 400100150:
                if(ene.FindBuffer(KKCharacterBuffer.BuffType.Sleep)!=null)
                    return true;                
                return false;
        }
        return true;
    }

    /// <summary>
    /// Blocks a second exception buffer. It returns true, after showing a tip, when the incoming
    /// type is an exception buffer and the entity already has one. For the same type, the tip names
    /// the incoming type. For a different type, it names the existing type and then the incoming
    /// one.
    /// </summary>
    public bool ExceptionBuffHandle(int buffertype)
    {
        if (KKCharacterBuffer.IsExceptionBuffer((KKCharacterBuffer.BuffType)buffertype))
        {
            string desc = string.Empty;
            KKCharacterBuffer existbuffer = HaveExceptionBuffer();
            if (existbuffer != null)
            {                
                string existname = "BUFF_TYPE_" + buffertype;
                string newname = "BUFF_TYPE_" + existbuffer.GetInfo().m_buffType;
                if (buffertype == existbuffer.GetInfo().m_buffType)
                {
                    desc = string.Format(Localization.Get("BATTLE_DLG_BUFFER_03"), m_characterName, Localization.Get(existname));
                }
                else
                {                    
                    desc = string.Format(Localization.Get("BATTLE_DLG_BUFFER_11"), m_characterName, Localization.Get(newname),Localization.Get(existname));
                }

                KKGameUtils.ShowBattleTips(desc);
                return true;
            }
        }
        return false;
    }

    public KKBattlePlayerEntity GetPlayerEntity()
    {
        return m_playerEntity;
    }

    /// <summary>
    /// True for skill 400100131 and for every Effect-class skill. BeHitElementType then does not
    /// treat a zero element factor as immunity for them.
    /// </summary>
    public bool SkillIgoreType(KKSkillInfo skill)
    {
        switch (skill.m_id)
        {
            case 400100131:
                return true;
        }

        if(skill.m_classType == (int)KKSkillInfo.ClassType.Effect)
        { 
            return true;
        }

        return false;
    }



    /// <summary>
    /// Recomputes the ability for the new card level and sets the default HP from it. It then
    /// refills every active skill to its maximum PP. Each change is broadcast so HP and PP displays
    /// refresh.
    /// </summary>
    public void LevelUpRecover(int cardLevel)
    {
        KKCharacterAbility cAbility = KKCharacterDataMgr.GetCharacterAbility(m_cardInfo, cardLevel, m_localCharacter.m_abilityInfo);
        SetDefaultHp(cAbility.m_hp);
        Messenger.Broadcast<long>(KKMacro.CST_UPDATE_HP, GetId());

        for (int i = 0; i < m_activeSkillInfoList.Count; i++)
        {
            m_activeSkillInfoList[i].m_currPPVal = m_activeSkillInfoList[i].m_maxPPVal;
        }
        Messenger.Broadcast<long>(KKMacro.CST_BATTLE_UPDATE_PP, GetId());
    }

    /// <summary>
    /// addbuffer starts true, and only the special skills below clear it.
    /// </summary>
    private void BeHitBySpeSkill(KKSkillInfo skill, ref bool addbuffer)
    { 
        addbuffer = true;
        switch (skill.m_id)
        {
            case 400100188:
                // Skill 400100188 drains 4 PP from the skill this entity used last, clamped at 0.
                // Example: 3 PP becomes -1 and is clamped to 0. With no used skills, or an unknown
                // id, nothing changes.
                KKSkillInfo beUsedSkillInfo = UsedSkillList.Count > 0 ? GetSkillInfoById( UsedSkillList[UsedSkillList.Count - 1].UseSkillId ) : null;
                if( beUsedSkillInfo != null )
                {
                    beUsedSkillInfo.m_currPPVal -= 4;
                    if (beUsedSkillInfo .m_currPPVal <= 0)
                    {
                        beUsedSkillInfo.m_currPPVal = 0;
                    }
                    Messenger.Broadcast<long>(KKMacro.CST_BATTLE_UPDATE_PP, GetId());
                }
                break;
            case 400100210:
                // Skill 400100210 adds no buffer once the attack level is already above 5.
                if (AttackLevel > 5)
                {
                    addbuffer = false;
                }
                break;
            case 400100215:
                // Skill 400100215 adds no buffer, and shows a tip, if either side is genderless or
                // both share a gender. It works only on opposite genders.
                if (skill.m_owner.GetGender() == (int)GenderType.GENDER_TYPE_NONE || GetGender() == (int)GenderType.GENDER_TYPE_NONE ||
                          skill.m_owner.GetGender() == GetGender())
                {
                    addbuffer = false;
                    KKGameUtils.ShowBattleTips(string.Format( Localization.Get("BATTLE_TIP_0018"),skill.m_owner.m_characterName,skill.m_name));
                }
                break;
        }
    }

    public bool IsGroundType()
    { 
        if(GetElement1() == KKPMElementType.E_GROUND ||GetElement2() == KKPMElementType.E_GROUND)
        {
            return true;
        }
        return false;
    }

    public bool IsRockType()
    {
        if (GetElement1() == KKPMElementType.E_ROCK || GetElement2() == KKPMElementType.E_ROCK)
        {
            return true;
        }
        return false;
    }

    public bool IsSteelType()
    { 
        if(GetElement1() == KKPMElementType.E_STEEL || GetElement2() == KKPMElementType.E_STEEL)
        {
            return true;
        }
        return false;
    }

    public void ResetUsedSkill()
    {
        UsedSkillList.Clear();
    }

    /// <summary>
    /// Clears battle state when this entity is switched out. The substitute is restored first, so
    /// its model is destroyed before any transform reset. ResetToSelfFromTransform then restores
    /// defaults and destroys the models. The remaining resets run for every switch, so stat levels,
    /// skills, the current skill, protect rate, elements and the used-skill history never carry
    /// over.
    /// </summary>
    public void DoActionBeChange()
    {
        if (IsHaveSubstitute())
        {
            RecoverSubstituteAvatar();
        }
        if (IsTransformStatus())
        {
            ResetToSelfFromTransform();
        }
        ResetAblityLv();
        SetIsPursuited(false);        
        DoActiveSkillToDefault();       
        SetCurrentSkill(null);
        ResetProtectBufferRate();
        ResetElement();
        ResetUsedSkill();
    }

    public int GetGender()
    { 
        return m_cardInfo.gender;
    }
    /// <summary>
    /// Removes the five status conditions one by one; other buffers stay.
    /// </summary>
    public void RemoveAllExcBuffer()
    { 
        RemoveBuffer(KKCharacterBuffer.BuffType.Burn);
        RemoveBuffer(KKCharacterBuffer.BuffType.Sleep);
        RemoveBuffer(KKCharacterBuffer.BuffType.Freeze);
        RemoveBuffer(KKCharacterBuffer.BuffType.Paralysis);
        RemoveBuffer(KKCharacterBuffer.BuffType.Poison);
    }

    /// <summary>
    /// Copies all eight stage levels from another entity, and no base stats.
    /// </summary>
    public void SetAblityByOtherPlayer(KKCharacterEntity otherplayer)
    {
        AttackLevel = otherplayer.AttackLevel;
        SpecAttackLevel = otherplayer.SpecAttackLevel;
        DefenseLevel = otherplayer.DefenseLevel;
        SpecDefenseLevel = otherplayer.SpecDefenseLevel;
        SpeedLevel = otherplayer.SpeedLevel;
        AccuracyLevelValue = otherplayer.AccuracyLevelValue;
        EvasionLevelValue = otherplayer.EvasionLevelValue;
        VitalLevel = otherplayer.VitalLevel;
    }

    /// <summary>
    /// Returns true when the hit has no effect at all, after broadcasting why. It checks in order:
    /// type-based skill immunity, repeat failure, then a zero element factor. The zero-factor case,
    /// unless SkillIgoreType applies, also triggers thorns with 0 damage and marks a continuous
    /// skill as failed. When the skill has power, effectiveness and vital-part messages are then
    /// shown and false is returned.
    /// </summary>
    private bool BeHitElementType(float elementFactor, KKBullet bullet, KKSkillInfo bulletskill)
    {
        string desOutString = string.Empty;
        if (SkillNoEffectByType(bulletskill))
        {
            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_040"), this.m_characterName));
            return true;
        }
        
        if (SkillsNoEffectByRepeat(bulletskill, ref desOutString))
        {
            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, desOutString);
            return true;
        }

        if (elementFactor == 0 && !SkillIgoreType(bulletskill))
        {
            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_040"), this.m_characterName));
            bullet.BulletDoThorns(0);
            bulletskill.HandleContinusSkillFaild();
            return true;
        }
        if (bullet.GetInfo().m_bulletSkillInfo.m_skillPower > 0)
        {
            // A factor of 0.25 or lower gets message 007, and any factor above 1 gets message 008.
            // Example: 0.5 and 1 show neither, 0.25 shows 007, 2 shows 008.
            if (elementFactor <= 0.25f)
            {
                Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_007"));
            }
            else if (elementFactor > 1f)
            {
                Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_008"));
            }
        }

        if (bullet.GetInfo().m_isHitVitalpart && bullet.GetInfo().m_bulletSkillInfo.m_skillPower > 0)
        {
            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_038"));
        }
        
        return false;
    }

}
