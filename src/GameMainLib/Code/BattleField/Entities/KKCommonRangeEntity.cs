using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalDataProto;

public class KKCommonRangeEntity : KKCharacterEntity
{
    /// <summary>
    /// Name of the clip PlaySkillAnimation actually chose after its fallbacks. The active-skill
    /// wait loops and ASAttackFinished poll this name, so any code that starts a skill clip must go
    /// through PlaySkillAnimation, or those loops will watch a clip that is not playing and exit at
    /// once.
    /// </summary>
    string m_currSkillAnimName;
    static Dictionary<string, int> pk;

    public KKCommonRangeEntity()
        : base()
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
    }

   //////////////////////////////////////////////////////////////////////////
   /// ActiveSkill

    void ActiveActiveSkillEffects(bool PreEffect = false)
    {
        // Player-camp entities use the left-side effect activation and all others use the right
        // side. The current skill id goes with the call, so m_currUseSkillInfo must already be
        // set. PreRealAttack passes PreEffect true on turns that only charge or wait, and false on
        // turns that fire.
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
    /// 攻击
    /// </summary>
    /// <returns></returns>
    IEnumerator DoActiveSkillAttack()
    {

        //准备战斗延迟
        yield return new WaitForSeconds(0.7f);

        // This runs after a fixed 0.7 s lead-in. ResetEmoji at the end of this coroutine undoes
        // it, but when ASBulletDestroyCallBack stops this coroutine early, ASAttackFinished does
        // the reset instead.
        SetEmoji(KKCharacterDataMgr.EmojiType.E_ANGER);

        //动画
        float factor = 1;
        bool preEnergy = false;
        string animationName = string.Empty;
        // The factor mirrors only the x part of each bullet's spawn offset. For example, an offset
        // of (0.5, 1, 0) on a left-facing character spawns at x - 0.5 instead of x + 0.5.
        if (GetDirection() == Direction.E_LEFT)
        {
            factor = -1.0f;
        }     

        
        // From here on, weather, HandleSpeSkill and TargetAffectSkill change m_currSkillClone and
        // not m_currUseSkillInfo. The one exception is the PP handling below, which still uses
        // m_currUseSkillInfo.
        m_currSkillClone = m_currUseSkillInfo.SkillRealClone();
        //PreRealAttack 
        bool isAttack = true;
        // A false result marks a charging or waiting turn. That turn plays the pre-action sound
        // and pre-animation and creates no bullets. It also skips PP and HandleSpeSkill, because
        // everything inside the isAttack block below is skipped.
        isAttack = PreRealAttack(ref animationName,m_currSkillClone);

        if (isAttack)
        {
            // Firing turns use the in-action sound and charging turns use the pre-action sound
            // from the clone. Both play through DelayToPlaySound on a separate coroutine, so this
            // coroutine does not wait for the sound.
            StartCoroutine(DelayToPlaySound(m_currSkillClone.m_inActionSoundInfo));
        }
        else
        {
            StartCoroutine(DelayToPlaySound(m_currSkillClone.m_preActionSoundInfo));
        }

        // animationName was chosen by PreRealAttack: the skill's m_animName when it fires,
        // m_preAnimName when it does not.
        PlaySkillAnimation(animationName);

        //生成子弹
        KKBullet.Info bulletInfo = null;
        if (isAttack)
        {
            // NoComsumePPValue is a one-shot flag. When it is set, this use costs no PP and the
            // flag is cleared, so the next use pays again.
            if (m_currUseSkillInfo.NoComsumePPValue)
            {
                m_currUseSkillInfo.NoComsumePPValue = false;
            }
            else
            {
                m_currUseSkillInfo.ConsumePP(this);
            }

            //判断致命
            int hitVitalpartC = KKGameEntityUtils.GetHitVitalpartLevel(this);


            // Every bullet of this attack gets the same guid (assigned per bullet further down).
            // Time.frameCount separates it from attacks started on other frames.
            m_bulletGuid = Time.frameCount;
            //每次攻击的时候重置，用作子弹是全体攻击的
            m_currSkillClone.m_owner = this;

            // Weather changes the clone before HandleSpeSkill does. Cases there that assign
            // m_skillPower outright (400100183/400100187, 400100220) replace whatever the clone
            // held, while cases that multiply it build on the weather-adjusted value.
            WeatherMgr.Instance.WeatherAffectToAttackSkill(m_currSkillClone);
            
            // This has to run before the bullet loop because mode-1 skills get their m_bulletList
            // cleared and rebuilt here. HandleSpeSkill also reads m_targetList[0], which
            // ActiveSkillStateEnter guarantees by only starting this coroutine when Count > 0.
            HandleSpeSkill(m_currSkillClone);

            // Each bullet entry fires once at every target, so 3 entries and 2 targets create 6
            // bullets.
            for (int j = 0; j < m_currSkillClone.m_bulletList.Count; j++)
            {
                // This loop polls frame by frame instead of using WaitForSeconds, so it can check
                // the skill clip on every frame while it waits. elapsedTime restarts for each
                // entry, so delays add up: delays of 0.3 and 0.2 fire at about 0.3 s and 0.5 s
                // after the bullets start.
                float elapsedTime = 0;

                while (true)
                {
                    elapsedTime += Time.deltaTime;

                    //如果在播技能动画，但是动画被打断了，则强制播idle动画
                    if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, m_currSkillAnimName))
                    {
                        // This is checked every waiting frame. Once the skill clip is no longer
                        // playing, idle is requested again each frame until the delay passes.
                        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
                    }

                    // A delay of 0 or less breaks on the first pass before any yield, so that
                    // entry fires in the same frame as the previous one.
                    if (elapsedTime >= m_currSkillClone.m_bulletList[j].m_delay)
                    {
                        break;
                    }

                    yield return null;
                }

                for (int i = 0; i < m_targetList.Count; i++)
                {
                    // Each target gets a fresh info object, so per-target fields such as
                    // m_buffHitRate = 0 do not leak to other targets.
                    bulletInfo = new KKBullet.Info();
                    // This is called on the shared clone for the current target just before
                    // SetInfo reads from the clone.
                    m_currSkillClone.TargetAffectSkill(m_targetList[i]);
                    bulletInfo.SetInfo(m_currSkillClone.m_bulletList[j], m_currSkillClone);
                    bulletInfo.m_owner = this;
                    bulletInfo.m_targetEntity = m_targetList[i];
                    bulletInfo.m_speed = GetBulletSpeed();
                    // The vital-part level was computed once for the whole attack, but
                    // IsHitVitalpart is called again for each bullet.
                    bulletInfo.m_isHitVitalpart = KKGameUtils.IsHitVitalpart(hitVitalpartC);

                    // m_isPhysical is not assigned in this method, so damage uses whatever value
                    // SetInfo left on the info. The vital-part result must be set before this line
                    // because it is passed in.
                    bulletInfo.m_damage = GetCurrDamage(bulletInfo.m_isPhysical, bulletInfo.m_isHitVitalpart);
                    // Every bullet fired by one call of this coroutine shares this guid.
                    bulletInfo.m_guid = m_bulletGuid;

                    // Hit-foot bullets aim at the target's local position. The others aim at the
                    // target's GetHitPoint.
                    if (bulletInfo.m_isHitFoot)
                    {
                        bulletInfo.m_targetPos = m_targetList[i].transform.localPosition;
                    }
                    else
                    {
                        bulletInfo.m_targetPos = m_targetList[i].GetHitPoint();
                    }

                    // m_maxBuffTarget limits buffs to the first N targets in list order. With a
                    // limit of 1 and three targets, targets at index 1 and 2 get m_buffHitRate 0.
                    // A value of 0 or less means no limit.
                    if (m_currSkillClone.m_maxBuffTarget > 0)
                    {
                        if (i > m_currSkillClone.m_maxBuffTarget - 1)
                        {
                            bulletInfo.m_buffHitRate = 0;
                        }
                    }

                    // With no prefab path, a bullet is still created through KKBulletManager with
                    // a null prefab at the target position. The offset and spawn logic is skipped.
                    if (!string.IsNullOrEmpty(m_currSkillClone.m_bulletList[j].m_prefabPath))
                    {
                        // The configured offset string is parsed first. A model-specific offset
                        // from KKBulletManager.GetBulletOffset replaces it only when that offset
                        // is non-zero, and that lookup only happens when the offset string is
                        // non-empty.
                        Vector3 offsetPos = KKUtils.ParseVector3(bulletInfo.m_offsetPos);
                        //将配置中的offsetPos和子弹配置中的offsetPos组合
                        if (!string.IsNullOrEmpty(bulletInfo.m_offsetPos))
                        {
                            Vector3 tempV = KKBulletManager.GetBulletOffset(m_localCharacter.m_modelName, bulletInfo.m_offsetPosList);
                            if (tempV != Vector3.zero)
                            {
                                offsetPos = tempV;
                            }
                        }

                        // The spawn point is in local space. The normal, critical and super attack
                        // coroutines use world transform.position instead.
                        Vector3 startPos = transform.localPosition + new Vector3(factor * offsetPos.x, offsetPos.y, offsetPos.z);
                        // Bullets marked to spawn at the target ignore the offset and start at the
                        // target's local position.
                        if (bulletInfo.m_isGenAtTarget)
                        {
                            startPos = m_targetList[i].transform.localPosition;
                        }

                        // The prefab is created for each target, so an entry with a prefab fired
                        // at 3 targets creates 3 prefab instances.
                        KKBulletManager.CreateBullet(CreateBulletPrefab(m_currSkillClone.m_bulletList[j]), startPos, bulletInfo);
                    }
                    else
                    {
                        KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
                    }

                }

            }  //for j


            // Only the last info built gets the callback (last bullet entry, last target), so
            // finishing waits on that bullet being destroyed. An empty bullet list leaves
            // bulletInfo null, and the cleanup further down handles that case.
            if (bulletInfo != null)
            {
                // The callback stops this coroutine by name, so if that bullet is destroyed before
                // the clip ends, the wait, idle and emoji reset below do not run here.
                bulletInfo.m_destroyCallBack = ASBulletDestroyCallBack;
            }
        }

        // Fury is updated on charging turns as well as firing turns.
        UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);

        //等动画播完
        while (true)
        {
            // The loop ends as soon as the chosen clip stops playing, so an interrupted clip ends
            // the wait early.
            if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, m_currSkillAnimName))
                break;

            yield return null;
        }

        // This covers the charging or waiting turn of a mode-6 skill or skill 400100131. A tip is
        // shown and the entity goes idle right away, because no bullet exists to call back.
        if (( m_currSkillClone.m_modeList.Contains(6) || m_currSkillClone.m_id == 400100131 ) && !isAttack)
        {
            SkillShowTips(m_currSkillClone);
            // On this path the idle state is entered here and again by the cleanup just below,
            // because !isAttack is also true there.
            m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
        }
        else
        {
            // On a firing turn the state is not changed here. The bullet destroy callback or the
            // cleanup below does it.
            KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
        }

        //由于子弹是延迟发出的，CurrUseSkillInfo会出现空
        if (m_currSkillClone != null)
        {
            // With no bullets, or on a turn that did not fire, no destroy callback was attached.
            // This branch therefore clears the skill's effects by id and returns to idle itself,
            // or the entity would stay in the skill state.
            if (m_currSkillClone.m_bulletList.Count == 0 || !isAttack)
            {
                KKEffectProperty.UnactiveEffList(m_activeSkillEffectList, m_currSkillClone.m_id);
                m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
            }

        }

        // This runs only when the coroutine reaches its end, which it does not if
        // ASBulletDestroyCallBack stopped it first.
        ResetEmoji();

    }

    /// <summary>
    /// Decides whether this use of skill really attacks, sets animationName through the ref
    /// parameter, activates the matching effects and adds or removes buffs. It is called with
    /// m_currSkillClone, so skill and the clone are the same object here. There are three paths:
    /// mode 6 (charge, then fire), id 400100131 (wait on a Bide buffer), and every other skill,
    /// which always fires.
    /// </summary>
    bool PreRealAttack(ref string animationName,KKSkillInfo skill)
    {
        bool isAttack = true;
        
        // A mode-6 skill fires if the entity already holds an energy-charge buffer, or if the
        // weather check returns true. Otherwise it spends this turn charging.
        if (skill.m_modeList.Contains(6))
        {
            isAttack = HaveEnegryChargeBuffer();
            // The weather check is made even when a charge buffer already exists, and its result
            // is only used when there is no buffer.
            bool tempIsAttack = WeatherMgr.Instance.WeatherAffectFocusEnegrySkill(skill);
            if (isAttack || tempIsAttack)
            {
                isAttack = true;
                animationName = m_currSkillClone.m_animName;
                // On firing, the full-action effects are shown, and the charge buffer plus the
                // Dig, Dive, Fly and ShadowForce buffers are removed.
                ActiveActiveSkillEffects();
                RemoveBuffer(KKCharacterBuffer.BuffType.EnergyCharge);
                RemoveBuffer(KKCharacterBuffer.BuffType.Dig);
                RemoveBuffer(KKCharacterBuffer.BuffType.Dive);
                RemoveBuffer(KKCharacterBuffer.BuffType.Fly);
                RemoveBuffer(KKCharacterBuffer.BuffType.ShadowForce);
            }
            else
            {
                animationName = skill.m_preAnimName;
                ActiveActiveSkillEffects(true);
                // On a charging turn the skill's own buff list is added to this entity. Whether
                // the next use fires then depends on HaveEnegryChargeBuffer or the weather.
                AddBufferList(skill.m_buffInfoList, this, 0);
                isAttack = false;
            }
        }
        else if (skill.m_id == 400100131)
        {
            // Skill 400100131 uses a Bide buffer. If the buffer was set on the turn just before
            // the current one it still waits: set on turn 4 and used on turn 5 means wait, used on
            // turn 6 means fire.
            KKCharacterBuffer bide = FindBuffer(KKCharacterBuffer.BuffType.Bide);
            if (bide != null)
            {
                if (bide.m_oldTurn + 1 == KKBattleTurnMgr.m_staTurnCount)
                {
                    isAttack = false;
                    animationName = skill.m_preAnimName;
                    // The wait tip is formatted with this entity's name and shown right away
                    // through ShowBattleTips, separately from the dialog broadcast in
                    // SkillShowTips.
                    string str = string.Format(Localization.Get("BATTLE_DLG_10027"),m_characterName);
                    KKGameUtils.ShowBattleTips(str);

                    ActiveActiveSkillEffects(true);
                }
                else
                {
                    isAttack = true;
                    ActiveActiveSkillEffects();
                    animationName = skill.m_animName;
                }
            }
            else
            {
                // With no Bide buffer yet, the first use only adds the skill's buff list to itself
                // and does not attack.
                isAttack = false;
                animationName = skill.m_preAnimName;
                ActiveActiveSkillEffects(true);
                AddBufferList(skill.m_buffInfoList, this, 0);
            }
        }
        else
        {
            // Every other skill fires at once with full effects and its normal animation.
            ActiveActiveSkillEffects();
            isAttack = true;
            animationName = skill.m_animName;
            if (skill.m_id == 400100166)
            {
                // Skill 400100166 removes all exc buffers before any self-buffs are added.
                // HandleSpeSkill then adds the entity's full default HP.
                RemoveAllExcBuffer();
            }

            // Self-buffs are adjusted by weather first and then added to this entity, still before
            // any bullet is created.
            if (SkillNeedAddBufferToSelf(skill))
            {
                WeatherMgr.Instance.WeatherAffectToSelfBuffer(skill);
                AddBufferList(skill.m_buffInfoList, this, 0);
            }
        }

        return isAttack;
    }
    
    /// <summary>
    /// Broadcasts one localized dialog line, formatted with this entity's name, for each of six
    /// skill ids. Any other id shows nothing. DoActiveSkillAttack calls it only on turns that do
    /// not fire.
    /// </summary>
    void SkillShowTips(KKSkillInfo skill)
    {
        switch (skill.m_id)
        {
            case 400100115://清chu替身
                {
                    string str = string.Format(Localization.Get("BATTLE_DLG_10024"),m_characterName);
                    Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, str);
                    break;
                }
            case 400100032://盔zhejie
                {
                    string str = string.Format(Localization.Get("BATTLE_DLG_10006"), m_characterName);
                    Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, str);
                    break;
                }
            case 400100042://幸福fenxiang
                {
                    string str = string.Format(Localization.Get("BATTLE_DLG_10007"), m_characterName);
                    Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, str);
                    break;
                }
            case 400100084://安kang
                {
                    string str = string.Format(Localization.Get("BATTLE_DLG_10025"), m_characterName);
                    Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, str);
                    break;
                }
            case 400100155://还xin
                {
                    string str = string.Format(Localization.Get("BATTLE_DLG_10026"), m_characterName);
                    Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, str);
                    break;
                }
            case 400100082://宝pan
                {
                    string str = string.Format(Localization.Get("BATTLE_DLG_10028"), m_characterName);
                    Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, str);
                    break;
                }
        }
    }


    /// <summary>
    /// Applies side effects tied to the active skill's id before bullets are built, changing
    /// currentskill (the clone), this entity, its targets or the weather. Afterwards, mode 16
    /// forces the opposing side to switch, or mode 1 turns the bullet list into several hits.
    /// </summary>
    void HandleSpeSkill(KKSkillInfo currentskill)
    {
        // Index 0 is read for every skill, so m_targetList must hold at least one entry when this
        // is called.
        KKCharacterEntity targetEntity = m_targetList[0];
        
        switch (currentskill.m_id)
        {
            case 400100173://替身
                Hide(true);
                CreateNewAvatar("PM_Pet");
                // The substitute takes a quarter of default HP, truncated by the integer cast. For
                // example, 201 default HP gives 50, and current HP then drops by 50.
                SubstituteHp = (int)GetDefaultHp() / 4;
                AddCurrHp(-SubstituteHp);
                break;
            case 400100129://均分痛楚
                List<KKCharacterEntity> fightList = KKBattleEntityManager.GetFightingEntityList();
                // ResetAbility runs on every entity that GetFightingEntityList returns, on both
                // sides.
                for (int i = 0, imax = fightList.Count; i < imax; i++)
                {
                    fightList[i].ResetAbility();
                }
                break;
            case 400100031://沙暴
                // The weather cases differ only in the weather id passed, and all use the same
                // true and 5 arguments.
                WeatherMgr.Instance.ChangeToWeather(900100002, true, 5);
                break;
            case 400100164:
            case 400100133://灭亡之遗言
                // HP is set to 0 before any bullet is created, so this entity's HP is already 0
                // while its bullets fly.
                SetCurrHp(0, false);
                break;
            case 400100166://一路走好
                // Restores HP equal to the default maximum.
                AddCurrHp(GetDefaultHp());
                break;
            case 400100156://OK变成你
                Hide(true);
                // Takes on the first target's model and, through SetPropertyByTransform, its
                // properties.
                CreateNewAvatar(targetEntity.ModleName);
                SetPropertyByTransform(targetEntity);
                break;
            case 400100170:
                // A random active skill from this entity's own list sets its first element type,
                // and the change is broadcast so listeners can update.
                int index = KKGameUtils.Random(m_activeSkillInfoList.Count);
                KKSkillInfo skillInfo = m_activeSkillInfoList[index];
                SetElement1((KKPMElementType)skillInfo.m_elementType);
                Messenger.Broadcast<int, KKCharacterEntity>(KKMacro.BATTLE_CHANGE_TYPE, skillInfo.m_elementType, this);
                break;
            case 400100180:
            case 400100219://咆哮
                RemoveBuffer(KKCharacterBuffer.BuffType.Freeze);
                break;
            case 400100182://黄泉
                // If neither element is ghost, three dynamic buffers (1005, 2001, 2002) are added
                // to self. Otherwise the entity loses half its default HP: 300 default HP means
                // -150.
                if (GetElement1() != KKPMElementType.E_GHOST && GetElement2() != KKPMElementType.E_GHOST)
                {
                    AddBufferDynamic(1005, -1, this, 1.0f, -1);
                    AddBufferDynamic(2001, -1, this, 1.0f, 1);
                    AddBufferDynamic(2002, -1, this, 1.0f, 1);
                }
                else
                {
                    AddCurrHp(-GetDefaultHp() / 2);
                }
                break;
            case 400100183:
            case 400100187://灰飞烟灭
                // Power is replaced by a value from current versus default HP, so any earlier
                // change to m_skillPower is discarded.
                currentskill.m_skillPower = KKGameUtils.GetPowerByLeftHp((int)GetCurrHp(), (int)GetDefaultHp());
                break;
            case 400100184:
                    // Reads the last skill the target used and sets this entity's first element to
                    // the type FindTypeOppressive returns for that skill's element. Nothing
                    // changes if the target has no used skills or CreateSkillInfo returns null.
                    if (targetEntity != null && targetEntity.UsedSkillList != null && targetEntity.UsedSkillList.Count >= 1)
                    {
                        int lastSkill = targetEntity.UsedSkillList[targetEntity.UsedSkillList.Count - 1].UseSkillId;
                        KKSkillInfo refNormalSkill = KKSkillDataMgr.SharedInstance().CreateSkillInfo(lastSkill);
                        if (refNormalSkill != null)
                        {
                            KKPMElementType elementType = KKGameUtils.FindTypeOppressive((KKPMElementType)refNormalSkill.m_elementType);
                            SetElement1(elementType);

                            Messenger.Broadcast<int, KKCharacterEntity>(KKMacro.BATTLE_CHANGE_TYPE, (int)elementType, this);
                        }
                    }
                    break;
            case 400100192:
                // Costs half of default HP and sets AttackLevel to 6 directly. The tip is shown
                // immediately.
                AddCurrHp(-GetDefaultHp() / 2);
                AttackLevel = 6;
                KKGameUtils.ShowBattleTips(string.Format(Localization.Get("BATTLE_DLG_10034"), m_characterName));
                break;
            case 400100206:
                WeatherMgr.Instance.ChangeToWeather(900100003, true, 5);
                break;
            case 400100234:
                WeatherMgr.Instance.ChangeToWeather(900100001, true, 5);
                break;
            case 400100209:
                // Skill 400100209: power is doubled for each unbroken non-failed earlier use
                // counted under the ContinuousSkill buffer, doubled again if 400100127 appears
                // anywhere in this entity's used-skill history, then clamped to 0..960.
                bool milkCure = false;
                int continueSkill = 0;
                KKThrashBuffer thrash = (KKThrashBuffer)FindBuffer(KKCharacterBuffer.BuffType.ContinuousSkill);
                for (int i = 0, imax = UsedSkillList.Count; i < imax; i++)
                {
                    KKCharacterEntity.UsedSkill temp = UsedSkillList[i];
                    if (temp.UseSkillId == 400100127)
                    {
                        milkCure = true;
                        break;
                    }
                }

                if (thrash)
                {
                    // The loop checks at most m_turnCount - 1 entries backwards, starting at the
                    // second-to-last one. For example, m_turnCount 3 checks Count-2 and Count-3.
                    // If neither failed, continueSkill is 2 and power is multiplied by 4, so 30
                    // becomes 120, or 240 with 400100127 in the history.
                    for (int i = 0; i < thrash.m_turnCount - 1; i++)
                    {
                        KKCharacterEntity.UsedSkill temp = UsedSkillList[UsedSkillList.Count - i - 2];
                        if (temp.IsFaild)
                        {
                            break;
                        }
                        else
                        {
                            continueSkill = i + 1;
                        }
                    }
                }

                currentskill.m_skillPower *= Mathf.Pow(2, continueSkill);

                if (milkCure)
                {
                    currentskill.m_skillPower *= 2;
                }

                // Power is clamped after every multiplier, so 30 × 4 × 2 = 240 stays, while 240 ×
                // 8 = 1920 becomes 960.
                currentskill.m_skillPower = Mathf.Clamp(currentskill.m_skillPower, 0, 960);
                break;
            case 400100213:
                // Skill 400100213 counts how many entries right before the last one are also
                // 400100213 and not failed, then multiplies power by 2 to that count and clamps it
                // to 0..160.
                int continue1 = 0;
                if (UsedSkillList.Count > 1)
                {
                    for (int i = 0, imax = UsedSkillList.Count; i < imax; i++)
                    {
                        // This guard stops the backward walk at index 0. For history [X, 213, 213,
                        // 213] with imax 4, indices 2 and 1 count and index 0 breaks, so 40 × 4 =
                        // 160.
                        if (imax - 2 - i < 0)
                        {
                            break;
                        }
                        KKCharacterEntity.UsedSkill tempSkill = UsedSkillList[imax - 2 - i];
                        if (tempSkill.UseSkillId != 400100213 || tempSkill.IsFaild)
                        {
                            break;
                        }
                        else
                        {
                            continue1++;                            
                        }
                    }
                }
                currentskill.m_skillPower *= Mathf.Pow(2, continue1);
                currentskill.m_skillPower = Mathf.Clamp(currentskill.m_skillPower, 0, 160);
                break;
            case 400100217://新禅传心
                // Removes all exc buffers from each entity in the list returned for this entity's
                // own camp. Nothing happens if that list is null.
                List<KKCharacterEntity> teamList = KKBattleEntityManager.GetInstance().GetLeftEntityListByCamp(GetCampType());
                if (teamList != null)
                {
                    for (int i = 0, imax = teamList.Count; i < imax; i++)
                    {
                        KKCharacterEntity entity = teamList[i];
                        entity.RemoveAllExcBuffer();
                    }
                }
                break;
            case 400100218:
                long hp1 = (long)targetEntity.GetCurrHp();
                long hp2 = (long)GetCurrHp();
                // Both HP values become their average, truncated by long division. For example,
                // 120 and 45 become 82 each.
                long hp3 = (hp1 + hp2) / 2;
                SetCurrHp(hp3, true);
                targetEntity.SetCurrHp(hp3, true);
                break;
            case 400100220://裂地
                currentskill.m_skillPower = KKGameUtils.GetMagnitudeSkillPower();
                break;
            case 400100237:      
                SetAblityByOtherPlayer(targetEntity);
                break;
            case 400100239:
                // With probability 0.1, five dynamic buffers (2001 to 2005) are added to self.
                // Otherwise nothing changes.
                if (KKGameUtils.ProbabilityHappend(0.1f))
                {
                    AddBufferDynamic(2001, -1, this, 1.0f, 1);
                    AddBufferDynamic(2002, -1, this, 1.0f, 1);
                    AddBufferDynamic(2003, -1, this, 1.0f, 1);
                    AddBufferDynamic(2004, -1, this, 1.0f, 1);
                    AddBufferDynamic(2005, -1, this, 1.0f, 1);
                }
                break;
            case 400100244:
                List<KKCharacterEntity> atkTeam = KKBattleEntityManager.GetInstance().GetLeftEntityListByCampNoExcp(GetCampType());
                if (atkTeam != null)
                {
                    // Power is multiplied by the number of entities returned for its own camp, so
                    // 3 gives ×3. If the list is null, power is left unchanged.
                    currentskill.m_skillPower *= atkTeam.Count;
                }
                break;
        }



        // Mode 16 is checked before mode 1, so a skill with both forces a switch and keeps its
        // bullet list as it was. The opposite camp of this entity is the one forced to switch.
        if (currentskill.m_modeList.Contains(16))//强制对方交换宠物
        {
            bool success = false;
            if (m_eCamp == CampType.E_ENEMY)
            {
                success = KKBattleEntityManager.GetInstance().ForceToChangePM(CampType.E_PLAYER, currentskill.m_id);
            }
            else
            {
                success = KKBattleEntityManager.GetInstance().ForceToChangePM(CampType.E_ENEMY, currentskill.m_id);
            }

            if (!success)
            {
                // When the forced switch fails, a generic dialog line is broadcast. The attack
                // itself still goes ahead.
                Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_030"));
            }
        }
        else if (currentskill.m_modeList.Contains(1))  //连击
        {
            //被力竭
            if (currentskill.m_id == 400100165 || currentskill.m_id == 400100238)
            {
                // These two ids leave HandleSpeSkill here, so their configured bullet list is kept
                // and no multi-hit rebuild happens.
                return;
            }
            int attackNum = 0;
            // The first bullet entry is the template, so a mode-1 skill needs at least one entry.
            // The list is then cleared and refilled with attackNum hits.
            LocalDataProto.KKCharacterProfBulletInfo bulletInfo = currentskill.m_bulletList[0];
            int TempPower = (int)bulletInfo.m_skillPower;
            currentskill.m_bulletList.Clear();
            // Listed ids get exactly 2 hits, 400100177 gets 3, and everything else gets the count
            // from GetAttackNumber.
            if (currentskill.m_id == 400100060 || currentskill.m_id == 400100057 || currentskill.m_id == 400100165)
            {
                attackNum = 2;
            }
            else if (currentskill.m_id == 400100177)
            {
                attackNum = 3;
            }
            else
            {
                attackNum = KKGameUtils.GetAttackNumber();
            }
            for (int i = 0; i < attackNum; i++)
            {
                // For 400100177 each hit is a clone whose power rises with the hit index: a base
                // of 10 gives 10, 20, 30. Every other id adds the same template object attackNum
                // times.
                if (currentskill.m_id == 400100177)
                {
                    bulletInfo = KKGameUtils.BulletClone(bulletInfo);
                    bulletInfo.m_skillPower = TempPower * (i + 1);
                }
                currentskill.m_bulletList.Add(bulletInfo);
            }
        }
    }

    /// <summary>
    /// 子弹销毁回掉，为了保证技能动画播完才可以进入下个状态
    /// </summary>
    /// <param name="bullet"></param>
    void ASBulletDestroyCallBack(KKBullet bullet)
    {
        // DoActiveSkillAttack was started by name, so it can be stopped by name here. This ends
        // its remaining wait, idle and cleanup steps.
        StopCoroutine("DoActiveSkillAttack");
        this.StopCoroutine("ASAttackFinished");
        // ASAttackFinished is stopped first and then started again, so several calls leave only
        // one finish run, and its timing begins again from the latest call.
        this.StartCoroutine("ASAttackFinished");

    }

    /// <summary>
    /// 特殊技能攻击结束
    /// </summary>
    /// <returns></returns>
    IEnumerator ASAttackFinished()
    {
        // If the current skill has already been cleared, nothing is cleaned up and no state change
        // is made here.
        if (m_currUseSkillInfo == null)
        {
            yield break;
        }

        while (true)
        {
            if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, m_currSkillAnimName))
            {
                break;
            }

            yield return null;
        }

        // Idle is requested only if it is not already playing, so an idle that is running is not
        // cross-faded again.
        if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "idle"))
        {
            KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
        }

        //重置表情
        ResetEmoji();

        // Effects stay visible for one more second after the skill clip ends.
        yield return new WaitForSeconds(1.0f);

        //很可能此时m_currUseSkillInfo已经被回退更新了
        if (m_currUseSkillInfo != null)
        {
            // The skill info is checked for null again because it can change during the wait
            // above. If it did, that skill's effects are not cleared by id.
            KKEffectProperty.UnactiveEffList(m_activeSkillEffectList, m_currUseSkillInfo.m_id);
        }

        m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
    }

    /// <summary>
    /// 执行BUFF
    /// </summary>
    /// <returns></returns>
    IEnumerator DoActiveSkillBuff()
    {
        // The fixed one-second lead-in is followed by PlaySkillAnimation, which sets
        // m_currSkillAnimName for the wait loop below.
        yield return new WaitForSeconds(1.0f);

        //动画
        PlaySkillAnimation(m_currUseSkillInfo.m_animName);

        //技能特效光环播放
        if (m_eCamp == CampType.E_PLAYER)
        {
            // The buff path activates the super-skill effect list here, not the active-skill list
            // used by ActiveActiveSkillEffects.
            KKEffectProperty.ActiveEffListLeft(m_superSkillEffectList, true);
        }
        else
        {
            KKEffectProperty.ActiveEffListRight(m_superSkillEffectList, true);
        }

        //技能音效
        if (m_currUseSkillInfo.m_inActionSoundInfo != null)
        {
            StartCoroutine(DelayToPlaySound(m_currUseSkillInfo.m_inActionSoundInfo));
        }

        //给目标添加Buffer
        for (int i = 0; i < m_targetList.Count; i++)
        {
            // Every entity in m_targetList gets the whole buff list. Whether that is this entity
            // or its foes depends only on how the target list was built, not on effect type 7
            // versus 8.
            m_targetList[i].AddBufferList(m_currUseSkillInfo.m_buffInfoList, this, 0);

        }

        UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);

        //等动画播完
        while (true)
        {
            // This polls the clip PlaySkillAnimation chose, so a fallback clip is waited on
            // correctly.
            if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, m_currSkillAnimName))
                break;

            yield return null;
        }

        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
        yield return new WaitForSeconds(1.0f);

        // The skill's active effects are cleared by id one second after idle starts. Then the
        // state machine goes idle.
        KKEffectProperty.UnactiveEffList(m_activeSkillEffectList, m_currUseSkillInfo.m_id);

        m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
    }

    /// <summary>
    /// 主动技能治疗
    /// </summary>
    /// <returns></returns>
    IEnumerator DoActiveSkillHealing()
    {
        // addhp keeps its 0 unless the skill id is one of the ids in the switch further down. For
        // any other id, that 0 is what gets written into healing.m_healingHp.
        float addhp = 0;
        
        yield return new WaitForSeconds(1.0f);

        //将CurrUseSkillInfo的targetList清掉，重新查找，为了梦幻交错的index问题
        m_targetList = null;
        // The loops below index m_targetList right away, so FindTargetList must leave it non-null.
        // An empty result just means no healing message is sent.
        FindTargetList(m_currUseSkillInfo);

        //动画
        PlaySkillAnimation(m_currUseSkillInfo.m_animName);

        ActiveActiveSkillEffects();

        //技能音效
        if (m_currUseSkillInfo.m_inActionSoundInfo != null)
        {
            StartCoroutine(DelayToPlaySound(m_currUseSkillInfo.m_inActionSoundInfo));
        }

        // With attack type 7 the caster pays: it adds its buff list to itself, waits the healing
        // delay, then loses 10% of HP. The amount lost becomes the healing amount.
        if (m_currUseSkillInfo.m_eAttackType == 7) //牺牲自己治疗
        {
            AddBufferList(m_currUseSkillInfo.m_buffInfoList, this, 0);

            yield return new WaitForSeconds(m_currUseSkillInfo.m_healing.m_delay);

            float finalDamage = DecCurrHpByPercent(0.1f);
            // The lost HP is shown rounded in red above the entity. For example, a return of 37.6
            // shows "-38".
            KKFloatingText.CreateFloatingText(transform.parent, string.Format("[ff0000]-{0}[-]", Mathf.RoundToInt(finalDamage)), GetFloatingTextPos(), 1.2f);
            // This writes into m_currUseSkillInfo.m_healing before KKHealing.Create reads it, so
            // the healing sent equals the HP just lost.
            m_currUseSkillInfo.m_healing.m_healingHp = finalDamage;
           
            //创建治疗结构
            KKHealing healing = KKHealing.Create(m_currUseSkillInfo.m_healing, this, KKSkillInfo.SkillType.E_SUPER_SKILL);
            for (int i = 0; i < m_targetList.Count; i++)
            {
                // The same KKHealing object goes to each target as message 32001, from this
                // entity's id to the target's id.
                MyStateMachine.EntityMessageManager.SendMsg(GetId(), m_targetList[i].GetId(), 32001, healing);
            }
        }
        else
        {
            

            AddBufferList(m_currUseSkillInfo.m_buffInfoList, this, 0);

            //特效发送有3个帧的延迟
            yield return new WaitForSeconds(m_currUseSkillInfo.m_healing.m_delay);

            // PP is spent only in this non-sacrifice branch, after the healing delay. The type-7
            // branch above does not call ConsumePP.
            m_currUseSkillInfo.ConsumePP(this);

            //特殊的治疗技能要区分天气
            switch (m_currUseSkillInfo.m_id)
            {
                case 400100229:
                case 400100230://治愈光
                case 400100041://泪水
                    // For these three ids, healing scales with the caster's default HP and the
                    // current weather. No weather means 1/2, either sunlight type means 2/3, and
                    // the listed rain-to-fog types mean 1/4. For example, 180 default HP gives 90,
                    // 120 or 45, and a weather type not listed gives 0.
                    switch (WeatherMgr.Instance.CurBattleWeather)
                    {
                            // <WFD>E_NORMAL</WFD>  普通状态 RC=50%
                            // <WFD>E_SUNNY</WFD>  大日照 RC=66.67%
                            //E_RAIN,//雨天 RC=25%
                            //E_SANDSTORM,//沙暴 RC=25%
                            //E_HAIL, //冰雹 RC=25%
                            //E_FOG,//迷雾 RC=25%
                        case WeatherMgr.BattleWeatherType.BWNONE:
                            addhp = GetDefaultHp() * 0.5f;
                            break;
                        case WeatherMgr.BattleWeatherType.BWIntenseSunlight:
                        case WeatherMgr.BattleWeatherType.BWExtremelyHarshSunlight:
                            addhp = GetDefaultHp() * 2.0f / 3.0f;
                            break;
                        case WeatherMgr.BattleWeatherType.BWRain:
                        case WeatherMgr.BattleWeatherType.BWSandstorm:
                        case WeatherMgr.BattleWeatherType.BWHail:
                        case WeatherMgr.BattleWeatherType.BWFog:
                        case WeatherMgr.BattleWeatherType.BWHeavyRain:
                            addhp = GetDefaultHp() * 0.25f;
                            break;
                    }
                    break;
                case 400100124:
                case 400100147:
                case 400100211:
                    // These three ids always heal half the caster's default HP, whatever the
                    // weather.
                    addhp = GetDefaultHp() * 0.5f;
                    break;
            }



            //创建治疗结构
            KKHealing healing = KKHealing.Create(m_currUseSkillInfo.m_healing, this, KKSkillInfo.SkillType.E_SUPER_SKILL);
            // The amount computed above replaces whatever Create copied from the skill's healing
            // config.
            healing.m_healingHp = addhp;
            for (int i = 0; i < m_targetList.Count; i++)
            {
                MyStateMachine.EntityMessageManager.SendMsg(GetId(), m_targetList[i].GetId(), 32001, healing);
            }
        }

        //等动画播完
        while (true)
        {
            if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, m_currSkillAnimName))
                break;

            yield return null;
        }

        PlayAnimation("idle", 0.2f, true);
        // A positive m_delayToDestroy sets how long effects stay after the clip ends. Otherwise
        // the wait is one second.
        if (m_currUseSkillInfo.m_healing.m_delayToDestroy > 0)
        {
            yield return new WaitForSeconds(m_currUseSkillInfo.m_healing.m_delayToDestroy);
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
        }

        // Effects are cleared by skill id before returning to idle, so m_currUseSkillInfo must
        // still be set at this point.
        KKEffectProperty.UnactiveEffList(m_activeSkillEffectList, m_currUseSkillInfo.m_id);

        m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
    }

    /// <summary>
    /// This is the arrival callback that DoActiveSkillRunToMiddle passes to MoveToPosition. It
    /// starts the middle attack by name once the move ends.
    /// </summary>
    void ActiveSkillRunToTargetFinished(GameObject owner)
    {
        StartCoroutine("DoActiveSkillMiddleAttack");
    }

    /// <summary>
    /// 特殊技能中间部分攻击，也就是跑到对手那边
    /// </summary>
    /// <returns></returns>
    IEnumerator DoActiveSkillMiddleAttack()
    {
        //动画
        float factor = 1;
        // The factor mirrors the x offset of spawn points for left-facing characters, as in the
        // other attack coroutines.
        if (GetDirection() == Direction.E_LEFT)
        {
            factor = -1.0f;
        }

        ActiveActiveSkillEffects();

        //动画
        PlaySkillAnimation(m_currUseSkillInfo.m_animName);

        //技能音效
        if (m_currUseSkillInfo.m_inActionSoundInfo != null)
        {
            StartCoroutine(DelayToPlaySound(m_currUseSkillInfo.m_inActionSoundInfo));
        }

        //生成子弹
        KKBullet.Info bulletInfo = null;
        // Unlike DoActiveSkillAttack, this reads m_currUseSkillInfo directly and uses plain
        // WaitForSeconds per entry. The delays add up: 0.2 then 0.3 fire at 0.2 s and 0.5 s.
        for (int j = 0; j < m_currUseSkillInfo.m_bulletList.Count; j++)
        {
            yield return new WaitForSeconds(m_currUseSkillInfo.m_bulletList[j].m_delay);
            for (int i = 0; i < m_targetList.Count; i++)
            {
                bulletInfo = new KKBullet.Info();
                bulletInfo.SetInfo(m_currUseSkillInfo.m_bulletList[j], m_currUseSkillInfo);
                bulletInfo.m_owner = this;
                bulletInfo.m_targetEntity = m_targetList[i];
                bulletInfo.m_speed = GetBulletSpeed();

                // Damage goes through SetDamage with the skill, rather than being assigned, so the
                // skill can shape the base damage from GetCurrDamage.
                bulletInfo.SetDamage(m_currUseSkillInfo, GetCurrDamage(bulletInfo.m_isPhysical));


                if (bulletInfo.m_isHitFoot)
                {
                    bulletInfo.m_targetPos = m_targetList[i].transform.localPosition;
                }
                else
                {
                    bulletInfo.m_targetPos = m_targetList[i].GetHitPoint();
                }

                bulletInfo.m_hitRate = GetHitRate();
                bulletInfo.m_criticalRate = GetCriticalChance();

                // Only the first m_maxBuffTarget targets, in list order, keep their buff hit rate.
                // A value of 0 or less applies no limit.
                if (m_currUseSkillInfo.m_maxBuffTarget > 0)
                {
                    if (i > m_currUseSkillInfo.m_maxBuffTarget - 1)
                    {
                        bulletInfo.m_buffHitRate = 0;
                    }
                }

                if (!string.IsNullOrEmpty(m_currUseSkillInfo.m_bulletList[j].m_prefabPath))
                {
                    Vector3 offsetPos = KKUtils.ParseVector3(bulletInfo.m_offsetPos);
                    Vector3 startPos = transform.localPosition + new Vector3(factor * offsetPos.x, offsetPos.y, offsetPos.z);
                    if (bulletInfo.m_isGenAtTarget)
                    {
                        startPos = m_targetList[i].transform.localPosition;
                    }

                    KKBulletManager.CreateBullet(CreateBulletPrefab(m_currUseSkillInfo.m_bulletList[j]), startPos, bulletInfo);
                }
                else
                {
                    KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
                }

            }
        }

        // This path adds fury as E_SUPER, while DoActiveSkillAttack uses E_NORMAL.
        UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_SUPER);

        //等动画播完
        while (true)
        {
            if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, m_currSkillAnimName))
                break;

            yield return null;
        }

        // No destroy callback is attached here. Effects are cleared as soon as the clip ends, and
        // the entity then runs back.
        KKEffectProperty.UnactiveEffList(m_activeSkillEffectList, m_currUseSkillInfo.m_id);

        //回到原来的位置
        KKGameEntityUtils.Flip(m_avatar.transform);
        KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
        // The entity runs back to m_prepareCombatPos at a speed derived from the distance, and
        // MoveBackFinished is called on arrival.
        MoveToPosition(GetRunningSpeed(transform.localPosition, m_prepareCombatPos), m_prepareCombatPos, MoveBackFinished);
    }

    /// <summary>
    /// 特殊技能先跑到场地中间，这样像和目标越来越近的效果
    /// </summary>
    /// <returns></returns>
    IEnumerator DoActiveSkillRunToMiddle()
    {
        yield return new WaitForSeconds(1.0f);

        float offset = 1.5f;
        if (GetDirection() == Direction.E_RIGHT)
        {
            offset = -offset;
        }

        //跑步
        KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
        // Every entity runs to the same fixed local point (0, 0, -1.2), whichever side it is on.
        // ActiveSkillRunToTargetFinished fires on arrival.
        Vector3 targetPos = new Vector3(0, 0, -1.2f);
        MoveToPosition(GetRunningSpeed(this.transform.localPosition, targetPos), targetPos, ActiveSkillRunToTargetFinished);
    }

    /// <summary>
    /// Picks the active-skill coroutine by m_eEffectType: 7 or 8 buff, 9 healing, anything else
    /// attack. The buff and healing paths start without checking m_targetList, while the attack
    /// path needs at least one target.
    /// </summary>
    public override void ActiveSkillStateEnter()
    {
        base.ActiveSkillStateEnter();
        if (m_currUseSkillInfo.m_eEffectType == 7 || m_currUseSkillInfo.m_eEffectType == 8)
        {
            //添加Buffer, 7是添加自己， 8是添加对手Buffer
            StartCoroutine("DoActiveSkillBuff");
        }
        else if (m_currUseSkillInfo.m_eEffectType == 9)  //治疗
        {
            StartCoroutine("DoActiveSkillHealing");
        }
        else
        {
            // A null or empty target list skips the attack. The list is cleared, and a method
            // named DelayChangeToPrevState is invoked after 1.8 s.
            if (m_targetList != null && m_targetList.Count > 0)
            {
                StartCoroutine("DoActiveSkillAttack");
            }
            else
            {
                m_targetList = null;
                Invoke("DelayChangeToPrevState", 1.8f);
            }
        }
    }

    /// <summary>
    /// Returns to idle and removes this entity from the battle manager's attacker queue, in that
    /// order.
    /// </summary>
    void DelayToChangeToIdle()
    {
        m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
        KKBattleEntityManager.RemoveAttackerQueueByEntity(this);
    }

    public override void ActiveSkillStateExecute()
    {
        base.ActiveSkillStateExecute();
    }


    public override void ActiveSkillStateExit()
    {
        base.ActiveSkillStateExit();
    }

    public override bool ActiveSkillStateOnMessage(Telegram telegram)
    {
        return base.ActiveSkillStateOnMessage(telegram);
    }

    //////////////////////////////////////////////////////////////////////////
    //NormalAttack;

    void PlaySkillAnimation(string defaultName)
    {
        // The requested name is stored before the null check, so even with no Animation component
        // the wait loops compare against a known name.
        m_currSkillAnimName = defaultName;
        if (m_animation == null)
        {
            return;
        }

        // When the requested clip is missing, each skill name tries the others in a fixed order
        // and takes the first one the model has. If none exists, the requested name stays and is
        // played as-is.
        switch (defaultName)
        {
            // The fallback order for "hit" is wing, crash, debuffact, buffact, snarl, gush, tail.
            // For example, a model with only crash and tail plays crash.
            case "hit":
                if (m_animation.GetClip("hit") != null)
                {
                    break;
                }
                else
                    if (m_animation.GetClip("wing") != null)
                    {
                        m_currSkillAnimName = "wing";
                    }
                    else
                        if (m_animation.GetClip("crash") != null)
                        {
                            m_currSkillAnimName = "crash";
                        }
                        else
                            if (m_animation.GetClip("debuffact") != null)
                            {
                                m_currSkillAnimName = "debuffact";
                            }
                            else
                                if (m_animation.GetClip("buffact") != null)
                                {
                                    m_currSkillAnimName = "buffact";
                                }
                                else
                                    if (m_animation.GetClip("snarl") != null)
                                    {
                                        m_currSkillAnimName = "snarl";
                                    }
                                    else
                                        if (m_animation.GetClip("gush") != null)
                                        {
                                            m_currSkillAnimName = "gush";
                                        }
                                        else
                                            if (m_animation.GetClip("tail") != null)
                                            {
                                                m_currSkillAnimName = "tail";
                                            }
                                            else
                                            {
                                                break;
                                            }
                break;
            // The fallback order for "crash" is hit, wing, debuffact, buffact, snarl, gush, tail.
            case "crash":
                if (m_animation.GetClip("crash") != null)
                {
                    break;
                }
                else
                    if (m_animation.GetClip("hit") != null)
                    {
                        m_currSkillAnimName = "hit";
                    }
                    else
                        if (m_animation.GetClip("wing") != null)
                        {
                            m_currSkillAnimName = "wing";
                        }
                        else
                            if (m_animation.GetClip("debuffact") != null)
                            {
                                m_currSkillAnimName = "debuffact";
                            }
                            else
                                if (m_animation.GetClip("buffact") != null)
                                {
                                    m_currSkillAnimName = "buffact";
                                }
                                else
                                    if (m_animation.GetClip("snarl") != null)
                                    {
                                        m_currSkillAnimName = "snarl";
                                    }
                                    else
                                        if (m_animation.GetClip("gush") != null)
                                        {
                                            m_currSkillAnimName = "gush";
                                        }
                                        else
                                            if (m_animation.GetClip("tail") != null)
                                            {
                                                m_currSkillAnimName = "tail";
                                            }
                                            else
                                            {
                                                break;
                                            }
                break;
            // The fallback order for "wing" is hit, crash, debuffact, buffact, snarl, gush, tail.
            case "wing":
                if (m_animation.GetClip("wing") != null)
                {
                    break;
                }
                else
                    if (m_animation.GetClip("hit") != null)
                    {
                        m_currSkillAnimName = "hit";
                    }
                    else
                        if (m_animation.GetClip("crash") != null)
                        {
                            m_currSkillAnimName = "crash";
                        }
                        else
                            if (m_animation.GetClip("debuffact") != null)
                            {
                                m_currSkillAnimName = "debuffact";
                            }
                            else
                                if (m_animation.GetClip("buffact") != null)
                                {
                                    m_currSkillAnimName = "buffact";
                                }
                                else
                                    if (m_animation.GetClip("snarl") != null)
                                    {
                                        m_currSkillAnimName = "snarl";
                                    }
                                    else
                                        if (m_animation.GetClip("gush") != null)
                                        {
                                            m_currSkillAnimName = "gush";
                                        }
                                        else
                                            if (m_animation.GetClip("tail") != null)
                                            {
                                                m_currSkillAnimName = "tail";
                                            }
                                            else
                                            {
                                                break;
                                            }
                break;
            // The fallback order for "tail" is debuffact, buffact, snarl, gush, wing, crash, hit,
            // so the motion clips come last.
            case "tail":
                if (m_animation.GetClip("tail") != null)
                {
                    break;
                }
                else
                    if (m_animation.GetClip("debuffact") != null)
                    {
                        m_currSkillAnimName = "debuffact";
                    }
                    else
                        if (m_animation.GetClip("buffact") != null)
                        {
                            m_currSkillAnimName = "buffact";
                        }
                        else
                            if (m_animation.GetClip("snarl") != null)
                            {
                                m_currSkillAnimName = "snarl";
                            }
                            else
                                if (m_animation.GetClip("gush") != null)
                                {
                                    m_currSkillAnimName = "gush";
                                }
                                else
                                    if (m_animation.GetClip("wing") != null)
                                    {
                                        m_currSkillAnimName = "wing";
                                    }
                                    else
                                        if (m_animation.GetClip("crash") != null)
                                        {
                                            m_currSkillAnimName = "crash";
                                        }
                                        else
                                            if (m_animation.GetClip("hit") != null)
                                            {
                                                m_currSkillAnimName = "hit";
                                            }
                                            else
                                            {
                                                break;
                                            }
                break;
            // The fallback order for "gush" is debuffact, buffact, snarl, tail, wing, crash, hit.
            case "gush":
                if (m_animation.GetClip("gush") != null)
                {
                    break;
                }
                else
                    if (m_animation.GetClip("debuffact") != null)
                    {
                        m_currSkillAnimName = "debuffact";
                    }
                    else
                        if (m_animation.GetClip("buffact") != null)
                        {
                            m_currSkillAnimName = "buffact";
                        }
                        else
                            if (m_animation.GetClip("snarl") != null)
                            {
                                m_currSkillAnimName = "snarl";
                            }
                            else
                                if (m_animation.GetClip("tail") != null)
                                {
                                    m_currSkillAnimName = "tail";
                                }
                                else
                                    if (m_animation.GetClip("wing") != null)
                                    {
                                        m_currSkillAnimName = "wing";
                                    }
                                    else
                                        if (m_animation.GetClip("crash") != null)
                                        {
                                            m_currSkillAnimName = "crash";
                                        }
                                        else
                                            if (m_animation.GetClip("hit") != null)
                                            {
                                                m_currSkillAnimName = "hit";
                                            }
                                            else
                                            {
                                                break;
                                            }
                break;
            // The fallback order for "snarl" is debuffact, buffact, gush, tail, wing, crash, hit.
            case "snarl":
                if (m_animation.GetClip("snarl") != null)
                {
                    break;
                }
                else
                    if (m_animation.GetClip("debuffact") != null)
                    {
                        m_currSkillAnimName = "debuffact";
                    }
                    else
                        if (m_animation.GetClip("buffact") != null)
                        {
                            m_currSkillAnimName = "buffact";
                        }
                        else
                            if (m_animation.GetClip("gush") != null)
                            {
                                m_currSkillAnimName = "gush";
                            }
                            else
                                if (m_animation.GetClip("tail") != null)
                                {
                                    m_currSkillAnimName = "tail";
                                }
                                else
                                    if (m_animation.GetClip("wing") != null)
                                    {
                                        m_currSkillAnimName = "wing";
                                    }
                                    else
                                        if (m_animation.GetClip("crash") != null)
                                        {
                                            m_currSkillAnimName = "crash";
                                        }
                                        else
                                            if (m_animation.GetClip("hit") != null)
                                            {
                                                m_currSkillAnimName = "hit";
                                            }
                                            else
                                            {
                                                break;
                                            }
                break;
            // The fallback order for "buffact" is debuffact, snarl, gush, tail, wing, crash, hit.
            case "buffact":
                if (m_animation.GetClip("buffact") != null)
                {
                    break;
                }
                else
                    if (m_animation.GetClip("debuffact") != null)
                    {
                        m_currSkillAnimName = "debuffact";
                    }
                    else
                        if (m_animation.GetClip("snarl") != null)
                        {
                            m_currSkillAnimName = "snarl";
                        }
                        else
                            if (m_animation.GetClip("gush") != null)
                            {
                                m_currSkillAnimName = "gush";
                            }
                            else
                                if (m_animation.GetClip("tail") != null)
                                {
                                    m_currSkillAnimName = "tail";
                                }
                                else
                                    if (m_animation.GetClip("wing") != null)
                                    {
                                        m_currSkillAnimName = "wing";
                                    }
                                    else
                                        if (m_animation.GetClip("crash") != null)
                                        {
                                            m_currSkillAnimName = "crash";
                                        }
                                        else
                                            if (m_animation.GetClip("hit") != null)
                                            {
                                                m_currSkillAnimName = "hit";
                                            }
                                            else
                                            {
                                                break;
                                            }
                break;
            // The fallback order for "debuffact" is buffact, snarl, gush, tail, wing, crash, hit.
            case "debuffact":
                if (m_animation.GetClip("debuffact") != null)
                {
                    break;
                }
                else
                    if (m_animation.GetClip("buffact") != null)
                    {
                        m_currSkillAnimName = "buffact";
                    }
                    else
                        if (m_animation.GetClip("snarl") != null)
                        {
                            m_currSkillAnimName = "snarl";
                        }
                        else
                            if (m_animation.GetClip("gush") != null)
                            {
                                m_currSkillAnimName = "gush";
                            }
                            else
                                if (m_animation.GetClip("tail") != null)
                                {
                                    m_currSkillAnimName = "tail";
                                }
                                else
                                    if (m_animation.GetClip("wing") != null)
                                    {
                                        m_currSkillAnimName = "wing";
                                    }
                                    else
                                        if (m_animation.GetClip("crash") != null)
                                        {
                                            m_currSkillAnimName = "crash";
                                        }
                                        else
                                            if (m_animation.GetClip("hit") != null)
                                            {
                                                m_currSkillAnimName = "hit";
                                            }
                                            else
                                            {
                                                break;
                                            }
                break;
            // Any other name logs an error but is still played unchanged on the line below.
            default:
                UnityEngine.Debug.LogError("PlaySkillAnimation, Wrong name=" + defaultName);
                break;
        }

        // The chosen clip plays once, not looped, with a 0.2 s cross-fade. The active-skill wait
        // loops end when it stops.
        KKGameEntityUtils.PlayAnimation(m_animation, m_currSkillAnimName, 0.2f, false);
    }

    IEnumerator DoCriticalAttack()
	{ 
		// The critical attack fires its own configured bullets at every target with a forced
		// critical rate. It then waits for the "critical" clip, while the last bullet's destroy
		// callback drives the return to idle.
		float factor = 1;
		
		if (GetDirection() == Direction.E_LEFT) 
		{
			factor = -1.0f;
		}
		
		if (m_criticalAttackInfo.m_inActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_criticalAttackInfo.m_inActionSoundInfo));
		}
		
		//播放动作动画
		KKGameEntityUtils.PlayAnimation(m_animation, "critical", 0.2f, false);	
		
		//播放特效
		if (m_eCamp == CampType.E_PLAYER)
		{
			KKEffectProperty.ActiveEffListLeft(m_criticalAttackEffectList, true);
		}
		else
		{
			KKEffectProperty.ActiveEffListRight(m_criticalAttackEffectList, true);
		}

		//生成子弹
		KKBullet.Info bulletInfo = null;
		for (int j = 0; j < m_criticalAttackInfo.m_bulletList.Count; j++)
		{
			// Entry delays add up one after another: delays 0.1 and 0.4 fire at 0.1 s and 0.5 s
			// after the animation starts.
			yield return new WaitForSeconds(m_criticalAttackInfo.m_bulletList[j].m_delay);			

			for (int i = 0; i <  m_targetList.Count; i++)
			{
				bulletInfo = new KKBullet.Info();
                // SetInfo gets only the bullet entry here, with no skill, and physical or magical
                // is then set from the critical attack info before damage is computed.
                bulletInfo.SetInfo(m_criticalAttackInfo.m_bulletList[j]);
				bulletInfo.m_owner = this;
				bulletInfo.m_targetEntity = m_targetList[i];			
				bulletInfo.m_speed = GetBulletSpeed();				
				bulletInfo.m_isPhysical = m_criticalAttackInfo.IsPhysicalAttack();
				bulletInfo.m_damage = GetCurrDamage(bulletInfo.m_isPhysical);
				
				if (bulletInfo.m_isHitFoot)
				{
					// Critical and normal attacks aim hit-foot bullets at the target's world
					// position. The active-skill paths use localPosition.
					bulletInfo.m_targetPos = m_targetList[i].transform.position;
				}
				else
				{
					bulletInfo.m_targetPos = m_targetList[i].GetHitPoint();
				}
				
				bulletInfo.m_hitRate = GetHitRate();
				// A critical rate of 1.0 marks every bullet of this attack as a critical.
				bulletInfo.m_criticalRate = 1.0f;

				if (!string.IsNullOrEmpty(m_criticalAttackInfo.m_bulletList[j].m_prefabPath))
				{					
					Vector3 offsetPos = KKUtils.ParseVector3(bulletInfo.m_offsetPos);
					Vector3 startPos = transform.position + new Vector3(factor * offsetPos.x, offsetPos.y, offsetPos.z);
					if (bulletInfo.m_isGenAtTarget)
					{
						startPos = m_targetList[i].transform.position;
					}
					
					KKBulletManager.CreateBullet(CreateBulletPrefab(m_criticalAttackInfo.m_bulletList[j]), startPos, bulletInfo);
				}
				else
				{
					KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
				}
			}
		}

        // Only the last info built gets the callback, so the state change waits on that one
        // bullet's destruction.
        if (bulletInfo != null)
        {
            bulletInfo.m_destroyCallBack = CABulletDestroyCallBack;
        }
        
        // A critical attack adds the fixed critical-attack fury and also the combination-skill
        // fury.
        UpdateFury(KKSkillDataMgr.GetCriticalAttackFury());
        UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);

		//等动画播完
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "critical"))
				break;
			
			yield return null;
		}
		
		PlayAnimation("idle", 0.2f, true);		
	}
	
	/// <summary>
	/// 子弹销毁回掉，为了保证技能动画播完才可以进入下个状态
	/// </summary>
	/// <param name="bullet"></param>
    void CABulletDestroyCallBack(KKBullet bullet)
	{
        // The finish coroutine is stopped and then restarted, so only one run is pending at a
        // time, and repeated calls start its 0.5 s delay again.
        this.StopCoroutine("CAAttackFinished");
		this.StartCoroutine("CAAttackFinished");
	}
	
/// <summary>
	/// 特殊技能攻击结束
	/// </summary>
	/// <returns></returns>
    IEnumerator CAAttackFinished()
	{
		// After a 0.5 s hold the critical effects are cleared and the entity goes idle. This is
		// the only exit from the critical state on the bullet path.
		yield return new WaitForSeconds(0.5f);

		KKEffectProperty.UnactiveEffList(m_criticalAttackEffectList);
		
		m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
	}
	
	
	public override void CriticalAttackStateEnter()
	{	
		base.CriticalAttackStateEnter();
	
		
		// With no targets the attack is skipped. The entity goes idle at once and is taken out of
		// the attacker queue.
		if (m_targetList != null && m_targetList.Count > 0)
		{			
			StartCoroutine("DoCriticalAttack");
		}
		else
		{
			m_targetList = null;
			
			//攻击队列删除此实体
			m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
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

    public override void CombinationSkillStateEnter()
    {
        base.CombinationSkillStateEnter();


        // With targets nothing starts here. The combination skill goes ahead only through the
        // messages handled in CombinationSkillStateOnMessage.
        if (m_targetList != null && m_targetList.Count > 0)
        {
        }
        else
        {
            //攻击队列删除此实体
            m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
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


    IEnumerator DoCSHealing()
    {
        // Uses only the first combination skill's healing and sends it to this entity itself as
        // message 32001. m_combinationSkillInfoList must hold at least one entry.
        KKHealing healing = KKHealing.Create(m_combinationSkillInfoList[0].m_healing, this, KKSkillInfo.SkillType.E_COMBINATION_SKILL);
        MyStateMachine.EntityMessageManager.SendMsg(GetId(), GetId(), 32001, healing);

        // A fixed 0.7 s pause follows before returning to idle, with no animation wait.
        yield return new WaitForSeconds(0.7f);
        m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
    }

    IEnumerator DoCSBuffer()
    {
        // The first combination skill's buffs go to this entity only, then the entity goes idle
        // after 0.7 s.
        AddBufferList(m_combinationSkillInfoList[0].m_buffInfoList, this, 0);

        yield return new WaitForSeconds(0.7f);
        m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
    }

    public override bool CombinationSkillStateOnMessage(Telegram telegram)
    {
        // Message 81000003 picks healing first, then buffs, else a plain return to idle. Healing
        // wins when both exist.
        if (telegram.mMsgId == 81000003)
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
                m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
            }

            return true;
        }
        else if (telegram.mMsgId == 82000001)
        {
            // Message 82000001 starts the coroutine named DoCombinationSkillRunToTarget. Both
            // handled ids return true, and any other id returns false so the caller can treat the
            // message as unhandled.
            StartCoroutine("DoCombinationSkillRunToTarget");
            return true;
        }

        return false;
    }

	IEnumerator DoNormalAttack()
	{ 
		// A normal attack follows the same bullet flow as the critical attack, with the "attack"
		// clip, a critical rate of 0 and normal-skill fury.
		float factor = 1;

		if (GetDirection() == Direction.E_LEFT) 
		{
			factor = -1.0f;
		}		
		
		if (m_normalAttackInfo.m_inActionSoundInfo != null)
		{
			StartCoroutine(DelayToPlaySound(m_normalAttackInfo.m_inActionSoundInfo));		
		}
		
		//播放动作动画
		KKGameEntityUtils.PlayAnimation(m_animation, "attack", 0.2f, false);	
	
		//播放特效
		if (m_eCamp == CampType.E_PLAYER)
		{
			KKEffectProperty.ActiveEffListLeft(m_normalAttackEffectList, true);
		}
		else
		{
			KKEffectProperty.ActiveEffListRight(m_normalAttackEffectList, true);
		}
		
		//生成子弹
		KKBullet.Info bulletInfo = null;
		for (int j = 0; j < m_normalAttackInfo.m_bulletList.Count; j++)
		{
			// Each entry waits its own delay after the previous one, so the bullets come out in
			// sequence.
			yield return new WaitForSeconds(m_normalAttackInfo.m_bulletList[j].m_delay);			

			for (int i = 0; i <  m_targetList.Count; i++)
			{
				bulletInfo = new KKBullet.Info();
				bulletInfo.SetInfo(m_normalAttackInfo.m_bulletList[j]);
				bulletInfo.m_owner = this;
				bulletInfo.m_targetEntity = m_targetList[i];			
				bulletInfo.m_speed = GetBulletSpeed();				
				bulletInfo.m_isPhysical = m_normalAttackInfo.IsPhysicalAttack();
				bulletInfo.m_damage = GetCurrDamage(bulletInfo.m_isPhysical);
				
				if (bulletInfo.m_isHitFoot)
				{
					bulletInfo.m_targetPos = m_targetList[i].transform.position;
				}
				else
				{
					bulletInfo.m_targetPos = m_targetList[i].GetHitPoint();
				}
				
				bulletInfo.m_hitRate = GetHitRate();
				// A critical rate of 0 means no normal-attack bullet is flagged as critical here.
				bulletInfo.m_criticalRate = 0.0f;

				if (!string.IsNullOrEmpty(m_normalAttackInfo.m_bulletList[j].m_prefabPath))
				{
					Vector3 offsetPos = KKUtils.ParseVector3(bulletInfo.m_offsetPos);
					Vector3 startPos = transform.position + new Vector3(factor * offsetPos.x, offsetPos.y, offsetPos.z);
					if (bulletInfo.m_isGenAtTarget)
					{
						startPos = m_targetList[i].transform.position;
					}

					KKBulletManager.CreateBullet(CreateBulletPrefab(m_normalAttackInfo.m_bulletList[j]), startPos, bulletInfo);
				}
				else
				{
					KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
				}	
			}
		}

        // The callback goes on the last info only, so NAAttackFinished starts when the final
        // bullet is destroyed.
        if (bulletInfo != null)
        {
            bulletInfo.m_destroyCallBack = NABulletDestroyCallBack;
        }
		
		// A normal attack adds normal-skill fury plus combination-skill fury, even before its
		// bullets land.
		UpdateFury(KKSkillDataMgr.GetNormalSkillFury());
        UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);
		
		//等动画播完
		while (true)
		{
			if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "attack"))
				break;
			
			yield return null;
		}
		
		PlayAnimation("idle", 0.2f, true);
	}	
	
	/// <summary>
	/// 子弹销毁回掉，为了保证技能动画播完才可以进入下个状态
	/// </summary>
	/// <param name="bullet"></param>
    void NABulletDestroyCallBack(KKBullet bullet)
	{
        // The finish coroutine is stopped and then restarted, so only one run of NAAttackFinished
        // is pending.
        this.StopCoroutine("NAAttackFinished");
		this.StartCoroutine("NAAttackFinished");
	}
	
/// <summary>
	/// 特殊技能攻击结束
	/// </summary>
	/// <returns></returns>
    IEnumerator NAAttackFinished()
	{
		// Normal-attack effects stay for 0.5 s after the final bullet is destroyed, then are
		// cleared, and the entity goes idle.
		yield return new WaitForSeconds(0.5f);

		KKEffectProperty.UnactiveEffList(m_normalAttackEffectList);
		
		m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
	}
	
	
	public override void NormalAttackStateEnter()
	{	
		base.NormalAttackStateEnter();

		// With no targets, both m_enemyTarget and m_targetList are cleared. The entity then goes
		// idle and leaves the attacker queue.
		if (m_targetList != null && m_targetList.Count > 0)
		{		
			StartCoroutine("DoNormalAttack");
		}
		else
		{
            m_enemyTarget = null; 
			m_targetList = null;

			//攻击队列删除此实体
			m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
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
    /// 普通技能攻击
    /// </summary>
    /// <returns></returns>
    IEnumerator DoNormalSkillAttack()
    {
        // A normal skill attack has two modes. Attack type 8 fires each bullet entry at one random
        // living target, and any other type fires every entry at all targets. Both use the
        // "skill_01" clip and finish through NSBulletDestroyCallBack.
        float factor = 1;

        if (GetDirection() == Direction.E_LEFT)
        {
            factor = -1.0f;
        }

        //技能音效
        if (m_normalSkillInfo.m_inActionSoundInfo != null)
        {
            StartCoroutine(DelayToPlaySound(m_normalSkillInfo.m_inActionSoundInfo));
        }

        //播放特效
        if (m_eCamp == CampType.E_PLAYER)
        {
            KKEffectProperty.ActiveEffListLeft(m_normalSkillEffectList, true);
        }
        else
        {
            KKEffectProperty.ActiveEffListRight(m_normalSkillEffectList, true);
        }

        //播放动作动画
        KKGameEntityUtils.PlayAnimation(m_animation, "skill_01", 0.2f, false);

        //生成子弹
        KKBullet.Info bulletInfo = null;

        // Set when a picked target index is no longer valid after the delay. It makes the finish
        // start at once instead of waiting on a bullet.
        bool needForceToIdle = false;
        //连续随机N个目标
        if (m_normalSkillInfo.m_eAttackType == 8)//E_RANGE_RAND_ONE_BY_ONE
        {
            // This branch removes dead targets from the shared m_targetList while it picks. For
            // example, [A dead, B alive] with A picked first becomes [B], and B is then found on
            // the next pick.
            bool found = false;

            for (int j = 0; j < m_normalSkillInfo.m_bulletList.Count; j++)
            {
                found = false;
                int targetIndex = 0;
                while (true)
                {
                    if (m_targetList.Count == 0)
                    {
                        break;
                    }

                    // UnityEngine.Random.Range with int arguments excludes the upper bound, so the
                    // index is always valid for the list at this moment.
                    targetIndex = Random.Range(0, m_targetList.Count);
                    if (m_targetList[targetIndex].IsDead())//可能在一次连续攻击的过程中，对手被攻击死亡
                    {
                        m_targetList.RemoveAt(targetIndex);
                    }
                    else
                    {
                        found = true;
                        break;
                    }
                }

                // Once every target is dead, or the list is empty, the remaining bullet entries
                // are skipped.
                if (!found)
                {
                    break;
                }

                yield return new WaitForSeconds(m_normalSkillInfo.m_bulletList[j].m_delay);

                // The list can shrink while waiting if another path removes entries, so the index
                // is checked again before use.
                if (targetIndex < m_targetList.Count)
                {
                    bulletInfo = new KKBullet.Info();
                    bulletInfo.SetInfo(m_normalSkillInfo.m_bulletList[j]);
                    bulletInfo.m_owner = this;
                    bulletInfo.m_targetEntity = m_targetList[targetIndex];
                    bulletInfo.m_speed = GetBulletSpeed();
                    bulletInfo.m_isPhysical = m_normalSkillInfo.IsPhysicalAttack();
                    bulletInfo.SetDamage(m_normalSkillInfo, GetCurrDamage(bulletInfo.m_isPhysical));

                    if (bulletInfo.m_isHitFoot)
                    {
                        bulletInfo.m_targetPos = m_targetList[targetIndex].transform.position;
                    }
                    else
                    {
                        bulletInfo.m_targetPos = m_targetList[targetIndex].GetHitPoint();
                    }

                    bulletInfo.m_hitRate = GetHitRate();
                    bulletInfo.m_criticalRate = GetCriticalChance();

                    if (!string.IsNullOrEmpty(m_normalSkillInfo.m_bulletList[j].m_prefabPath))
                    {
                        Vector3 offsetPos = KKUtils.ParseVector3(bulletInfo.m_offsetPos);
                        Vector3 startPos = transform.position + new Vector3(factor * offsetPos.x, offsetPos.y, offsetPos.z);
                        if (bulletInfo.m_isGenAtTarget)
                        {
                            startPos = m_targetList[targetIndex].transform.position;
                        }

                        KKBulletManager.CreateBullet(CreateBulletPrefab(m_normalSkillInfo.m_bulletList[j]), startPos, bulletInfo);
                    }
                    else
                    {
                        KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
                    }
                }
                else
                {
                    needForceToIdle = true;
                    UnityEngine.Debug.LogError(string.Format("E_RANGE_RAND_ONE_BY_ONE, Target index is out of array's range....targetIndex={0}, count={1}", targetIndex, m_targetList.Count));
                }                
            }

            // When the last pick succeeded and no index went out of range, finishing waits on the
            // last bullet. Otherwise NSBulletDestroyCallBack is called directly so the state still
            // ends.
            if (bulletInfo != null && found && !needForceToIdle)
            {
                bulletInfo.m_destroyCallBack = NSBulletDestroyCallBack;
            }
            else
            {
                NSBulletDestroyCallBack(null);
            }
        }
        else
        {
            //一次性攻击所有目标
            for (int j = 0; j < m_normalSkillInfo.m_bulletList.Count; j++)
            {
                yield return new WaitForSeconds(m_normalSkillInfo.m_bulletList[j].m_delay);

                for (int i = 0; i < m_targetList.Count; i++)
                {
                    bulletInfo = new KKBullet.Info();
                    bulletInfo.SetInfo(m_normalSkillInfo.m_bulletList[j]);
                    bulletInfo.m_owner = this;
                    bulletInfo.m_targetEntity = m_targetList[i];
                    bulletInfo.m_speed = GetBulletSpeed();
                    bulletInfo.m_isPhysical = m_normalSkillInfo.IsPhysicalAttack();
                    bulletInfo.SetDamage(m_normalSkillInfo, GetCurrDamage(bulletInfo.m_isPhysical));

                    if (bulletInfo.m_isHitFoot)
                    {
                        bulletInfo.m_targetPos = m_targetList[i].transform.position;
                    }
                    else
                    {
                        bulletInfo.m_targetPos = m_targetList[i].GetHitPoint();
                    }

                    bulletInfo.m_hitRate = GetHitRate();
                    bulletInfo.m_criticalRate = GetCriticalChance();

                    if (!string.IsNullOrEmpty(m_normalSkillInfo.m_bulletList[j].m_prefabPath))
                    {
                        Vector3 offsetPos = KKUtils.ParseVector3(bulletInfo.m_offsetPos);
                        Vector3 startPos = transform.position + new Vector3(factor * offsetPos.x, offsetPos.y, offsetPos.z);
                        if (bulletInfo.m_isGenAtTarget)
                        {
                            startPos = m_targetList[i].transform.position;
                        }

                        KKBulletManager.CreateBullet(CreateBulletPrefab(m_normalSkillInfo.m_bulletList[j]), startPos, bulletInfo);
                    }
                    else
                    {
                        KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
                    }
                }
            }
        }

        // This runs for both branches. In the type-8 branch it attaches the same callback again,
        // so if the finish already started at the direct call above, destroying that bullet later
        // restarts it.
        if (bulletInfo != null)
        {
            bulletInfo.m_destroyCallBack = NSBulletDestroyCallBack;
        }

        // Fury is added here, right after the bullets are scheduled, not when they hit.
        UpdateFury(KKSkillDataMgr.GetNormalSkillFury());
        UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);

        //等动画播完
        while (true)
        {
            if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_01"))
                break;

            yield return null;
        }

        PlayAnimation("idle", 0.2f, true);
    }

    /// <summary>
    /// 子弹销毁回掉，为了保证技能动画播完才可以进入下个状态
    /// </summary>
    /// <param name="bullet"></param>
    void NSBulletDestroyCallBack(KKBullet bullet)
    {
        // Stopping before starting keeps only one NSAttackFinished run pending.
        StopCoroutine("NSAttackFinished");
        StartCoroutine("NSAttackFinished");
    }

    /// <summary>
    /// 特殊技能攻击结束
    /// </summary>
    /// <returns></returns>
    IEnumerator NSAttackFinished()
    {
        // Effects are cleared 0.5 s after the finish starts, then the entity goes idle.
        yield return new WaitForSeconds(0.5f);

        KKEffectProperty.UnactiveEffList(m_normalSkillEffectList);
        m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
    }

    /// <summary>
    /// 执行BUFF
    /// </summary>
    /// <returns></returns>
    IEnumerator DoNormalSkillBuff()
    {
        //动画
        KKGameEntityUtils.PlayAnimation(m_animation, "skill_01", 0.2f, false);

        //技能音效
        if (m_normalSkillInfo.m_inActionSoundInfo != null)
        {
            StartCoroutine(DelayToPlaySound(m_normalSkillInfo.m_inActionSoundInfo));
        }

        //播放特效
        if (m_eCamp == CampType.E_PLAYER)
        {
            KKEffectProperty.ActiveEffListLeft(m_normalSkillEffectList, true);
        }
        else
        {
            KKEffectProperty.ActiveEffListRight(m_normalSkillEffectList, true);
        }     

        //给对方添加Buffer
        yield return new WaitForSeconds(m_normalSkillInfo.m_buffInfoList[0].m_delay);

        // The wait before applying buffs comes from the first buff entry's delay, so
        // m_buffInfoList must not be empty. Every target then gets the whole list.
        for (int i = 0; i < m_targetList.Count; i++)
        {
            m_targetList[i].AddBufferList(m_normalSkillInfo.m_buffInfoList, this, 0);  
        }
        
        // Fury is added once after buffs are applied, then the "skill_01" clip is waited out.
        UpdateFury(KKSkillDataMgr.GetNormalSkillFury());

        UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);

        //等动画播完
        while (true)
        {
            if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_01"))
                break;

            yield return null;
        }

        PlayAnimation("idle", 0.2f, true);

        // After idle starts, a 0.5 s pause comes before effects are cleared and the state changes.
        yield return new WaitForSeconds(0.5f);

        KKEffectProperty.UnactiveEffList(m_normalSkillEffectList);

        m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
    }

    /// <summary>
    /// 主动技能治疗
    /// </summary>
    /// <returns></returns>
    IEnumerator DoNormalSkillHealing()
    {
        //动画
        KKGameEntityUtils.PlayAnimation(m_animation, "skill_01", 0.2f, false);

        //技能音效
        if (m_normalSkillInfo.m_inActionSoundInfo != null)
        {
            StartCoroutine(DelayToPlaySound(m_normalSkillInfo.m_inActionSoundInfo));
        }

        //播放特效
        if (m_eCamp == CampType.E_PLAYER)
        {
            KKEffectProperty.ActiveEffListLeft(m_normalSkillEffectList, true);
        }
        else
        {
            KKEffectProperty.ActiveEffListRight(m_normalSkillEffectList, true);
        }   

        // Healing is sent only after the configured healing delay, so it lines up with the effect.
        yield return new WaitForSeconds(m_normalSkillInfo.m_healing.m_delay);

        //创建治疗结构
        KKHealing healing = KKHealing.Create(m_normalSkillInfo.m_healing, this, KKSkillInfo.SkillType.E_NORMAL_SKILL);
        for (int i = 0; i < m_targetList.Count; i++)
        {
            // One shared KKHealing object goes to each target as message 32001.
            MyStateMachine.EntityMessageManager.SendMsg(GetId(), m_targetList[i].GetId(), 32001, healing);
        }

        UpdateFury(KKSkillDataMgr.GetNormalSkillFury());

        UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);

        //等动画播完
        while (true)
        {
            if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_01"))
                break;

            yield return null;
        }

        PlayAnimation("idle", 0.2f, true);

        // A fixed one-second pause comes before effects are cleared and the entity goes idle.
        yield return new WaitForSeconds(1.0f);

        KKEffectProperty.UnactiveEffList(m_normalSkillEffectList);

        m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
    }

    public override void NormalSkillStateEnter()
    {
        base.NormalSkillStateEnter();

        // Dispatch is the same as for active skills: effect type 7 or 8 is buff, 9 is healing, and
        // the rest attacks only when targets exist.
        if (m_normalSkillInfo.m_eEffectType == 7 || m_normalSkillInfo.m_eEffectType == 8)
        {
            //添加Buffer, 7是添加自己， 8是添加对手Buffer
            StartCoroutine("DoNormalSkillBuff");
        }
        else if (m_normalSkillInfo.m_eEffectType == 9)  //治疗
        {
            StartCoroutine("DoNormalSkillHealing");
        }
        else
        {
            if (m_targetList != null && m_targetList.Count > 0)
            {
                StartCoroutine("DoNormalSkillAttack");
            }
            else
            {
                // With no target, both target fields are cleared, the entity goes idle and it is
                // removed from the attacker queue.
                m_enemyTarget = null;
                m_targetList = null;
                m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
                KKBattleEntityManager.RemoveAttackerQueueByEntity(this);
            }
        }
    }

    /// <summary>
    /// This override does not call the base Execute, unlike the other state Execute overrides in
    /// this class.
    /// </summary>
    public override void NormalSkillStateExecute()
    {

    }    

    public override void NormalSkillStateExit()
    {
        base.NormalSkillStateExit();   
    }

    //////////////////////////////////////////////////////////////////////////
    //SuperSkill

    void ActiveSuperSkillEffects()
    {
        //播放特效
        if (m_eCamp == CampType.E_PLAYER)
        {
            // The super-skill effect list is activated on the left for the player camp and on the
            // right for everyone else.
            KKEffectProperty.ActiveEffListLeft(m_superSkillEffectList, true);
        }
        else
        {
            KKEffectProperty.ActiveEffListRight(m_superSkillEffectList, true);
        }
    }

    /// <summary>
    /// 攻击
    /// </summary>
    /// <returns></returns>
    IEnumerator DoSuperSkillAttack()
    {
        // The super skill attack uses the "skill_02" clip. Type 8 fires each bullet at one random
        // living target; other types fire every entry at all targets and also apply the
        // m_maxBuffTarget limit.
        float factor = 1;

        if (GetDirection() == Direction.E_LEFT)
        {
            factor = -1.0f;
        }

        //技能音效
        if (m_superSkillInfo.m_inActionSoundInfo != null)
        {
                StartCoroutine(DelayToPlaySound(m_superSkillInfo.m_inActionSoundInfo));
        }

        ActiveSuperSkillEffects();

        //动画
        KKGameEntityUtils.PlayAnimation(m_animation, "skill_02", 0.2f, false);

        //生成子弹
        KKBullet.Info bulletInfo = null;

        //连续随机N个目标
        if (m_superSkillInfo.m_eAttackType == 8)//E_RANGE_RAND_ONE_BY_ONE
        {
            bool found = false;

            for (int j = 0; j < m_superSkillInfo.m_bulletList.Count; j++)
            {
                found = false;
                int targetIndex = 0;
                while (true)
                {
                    if (m_targetList.Count == 0)
                    {
                        break;
                    }

                    // Dead targets are removed from the shared list during the pick, as in the
                    // normal-skill version.
                    targetIndex = Random.Range(0, m_targetList.Count);
                    if (m_targetList[targetIndex].IsDead())//可能在一次连续攻击的过程中，对手被攻击死亡
                    {
                        m_targetList.RemoveAt(targetIndex);
                    }
                    else
                    {
                        found = true;
                        break;
                    }

                }
                if (!found)
                {
                    break;
                }

                yield return new WaitForSeconds(m_superSkillInfo.m_bulletList[j].m_delay);
                // An index left out of range after the delay is only logged here. No bullet is
                // built for that entry, and unlike the normal-skill version no flag forces the
                // finish.
                if (targetIndex < m_targetList.Count)
                {
                    bulletInfo = new KKBullet.Info();
                    bulletInfo.SetInfo(m_superSkillInfo.m_bulletList[j]);
                    bulletInfo.m_owner = this;
                    bulletInfo.m_targetEntity = m_targetList[targetIndex];
                    bulletInfo.m_speed = GetBulletSpeed();
                    bulletInfo.m_isPhysical = m_superSkillInfo.IsPhysicalAttack();
                    bulletInfo.SetDamage(m_superSkillInfo, GetCurrDamage(bulletInfo.m_isPhysical));

                    if (bulletInfo.m_isHitFoot)
                    {
                        bulletInfo.m_targetPos = m_targetList[targetIndex].transform.position;
                    }
                    else
                    {
                        bulletInfo.m_targetPos = m_targetList[targetIndex].GetHitPoint();
                    }

                    bulletInfo.m_hitRate = GetHitRate();
                    bulletInfo.m_criticalRate = GetCriticalChance();

                    if (!string.IsNullOrEmpty(m_superSkillInfo.m_bulletList[j].m_prefabPath))
                    {
                        Vector3 offsetPos = KKUtils.ParseVector3(bulletInfo.m_offsetPos);
                        Vector3 startPos = transform.position + new Vector3(factor * offsetPos.x, offsetPos.y, offsetPos.z);
                        if (bulletInfo.m_isGenAtTarget)
                        {
                            startPos = m_targetList[targetIndex].transform.position;
                        }

                        KKBulletManager.CreateBullet(CreateBulletPrefab(m_superSkillInfo.m_bulletList[j]), startPos, bulletInfo);
                    }
                    else
                    {
                        KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError(string.Format("E_RANGE_RAND_ONE_BY_ONE, Target index is out of array's range....targetIndex={0}, count={1}", targetIndex, m_targetList.Count));
                }
            }

            // When at least the last pick found a living target, finishing waits on the last
            // bullet. Otherwise SSAttackFinished is started directly so the state still ends.
            if ( bulletInfo != null && found)
            {
                bulletInfo.m_destroyCallBack = SSBulletDestroyCallBack;
            }
            else
            {
                SSBulletDestroyCallBack(null);
            }

        }
        else
        {
            //全部攻击
            for (int j = 0; j < m_superSkillInfo.m_bulletList.Count; j++)
            {
                yield return new WaitForSeconds(m_superSkillInfo.m_bulletList[j].m_delay);
                for (int i = 0; i < m_targetList.Count; i++)
                {
                    bulletInfo = new KKBullet.Info();
                    bulletInfo.SetInfo(m_superSkillInfo.m_bulletList[j]);
                    bulletInfo.m_owner = this;
                    bulletInfo.m_targetEntity = m_targetList[i];
                    bulletInfo.m_speed = GetBulletSpeed();
                    // Physical or magical is not set in this branch, so damage uses the value
                    // SetInfo left on the info.
                    bulletInfo.SetDamage(m_superSkillInfo, GetCurrDamage(bulletInfo.m_isPhysical));

                    if (bulletInfo.m_isHitFoot)
                    {
                        bulletInfo.m_targetPos = m_targetList[i].transform.position;
                    }
                    else
                    {
                        bulletInfo.m_targetPos = m_targetList[i].GetHitPoint();
                    }

                    bulletInfo.m_hitRate = GetHitRate();
                    bulletInfo.m_criticalRate = GetCriticalChance();

                    // Only the first m_maxBuffTarget targets in list order keep their buff chance.
                    // A value of 0 or less means no limit.
                    if (m_superSkillInfo.m_maxBuffTarget > 0)
                    {
                        if (i > m_superSkillInfo.m_maxBuffTarget - 1)
                        {
                            bulletInfo.m_buffHitRate = 0;
                        }
                    }

                    if (!string.IsNullOrEmpty(m_superSkillInfo.m_bulletList[j].m_prefabPath))
                    {
                        Vector3 offsetPos = KKUtils.ParseVector3(bulletInfo.m_offsetPos);
                        Vector3 startPos = transform.position + new Vector3(factor * offsetPos.x, offsetPos.y, offsetPos.z);
                        if (bulletInfo.m_isGenAtTarget)
                        {
                            startPos = m_targetList[i].transform.position;
                        }

                        KKBulletManager.CreateBullet(CreateBulletPrefab(m_superSkillInfo.m_bulletList[j]), startPos, bulletInfo);
                    }
                    else
                    {
                        KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
                    }
                }
            }

            if (bulletInfo != null)
            {
                bulletInfo.m_destroyCallBack = SSBulletDestroyCallBack;
            }
        }
        
        // This adds only combination-skill fury (E_NORMAL). The normal-skill paths also call
        // UpdateFury.
        UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);

        //等动画播完
        while (true)
        {
            if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_02"))
                break;

            yield return null;
        }

        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
    }

    /// <summary>
    /// 子弹销毁回掉，为了保证技能动画播完才可以进入下个状态
    /// </summary>
    /// <param name="bullet"></param>
    void SSBulletDestroyCallBack(KKBullet bullet)
    {
        // SSAttackFinished is stopped before it is restarted, so only one run is pending.
        this.StopCoroutine("SSAttackFinished");
        this.StartCoroutine("SSAttackFinished");
    }

    /// <summary>
    /// 特殊技能攻击结束
    /// </summary>
    /// <returns></returns>
    IEnumerator SSAttackFinished()
    {
        // Super-skill effects stay 0.5 s after the finishing bullet is gone, then the entity goes
        // idle.
        yield return new WaitForSeconds(0.5f);

        KKEffectProperty.UnactiveEffList(m_superSkillEffectList);

        m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
    }

    /// <summary>
    /// 执行BUFF
    /// </summary>
    /// <returns></returns>
    IEnumerator DoSuperSkillBuff()
    {
        //动画
        KKGameEntityUtils.PlayAnimation(m_animation, "skill_02", 0.2f, false);

        //播放特效
        if (m_eCamp == CampType.E_PLAYER)
        {
            KKEffectProperty.ActiveEffListLeft(m_superSkillEffectList, true);
        }
        else
        {
            KKEffectProperty.ActiveEffListRight(m_superSkillEffectList, true);
        }

        //技能音效
        if (m_superSkillInfo.m_inActionSoundInfo != null)
        {
            StartCoroutine(DelayToPlaySound(m_superSkillInfo.m_inActionSoundInfo));
        }        

        //给己方添加Buffer
        for (int i = 0; i < m_targetList.Count; i++)
        {
            // Buffs are added to every target right away, with no delay, in the same frame the
            // clip starts.
            m_targetList[i].AddBufferList(m_superSkillInfo.m_buffInfoList, this, 0);  
            
        }

        UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_NORMAL);

        //等动画播完
        while (true)
        {
            if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_02"))
                break;

            yield return null;
        }

        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.2f, true);
        
        yield return new WaitForSeconds(0.5f);

        KKEffectProperty.UnactiveEffList(m_superSkillEffectList);

        m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
    }

    /// <summary>
    /// 主动技能治疗
    /// </summary>
    /// <returns></returns>
    IEnumerator DoSuperSkillHealing()
    {
        //动画
        KKGameEntityUtils.PlayAnimation(m_animation, "skill_02", 0.2f, false);

        ActiveSuperSkillEffects();

        //技能音效
        if (m_superSkillInfo.m_inActionSoundInfo != null)
        {
            StartCoroutine(DelayToPlaySound(m_superSkillInfo.m_inActionSoundInfo));
        }
        

        // Attack type 7 makes the caster pay 10% of its HP after the healing delay. That loss is
        // written into m_superSkillInfo.m_healing.m_healingHp before Create, so it becomes the
        // healing sent.
        if (m_superSkillInfo.m_eAttackType == 7) //牺牲自己治疗
        {
            AddBufferList(m_superSkillInfo.m_buffInfoList, this, 0);

            yield return new WaitForSeconds(m_superSkillInfo.m_healing.m_delay);

            float finalDamage = DecCurrHpByPercent(0.1f);
            KKFloatingText.CreateFloatingText(transform.parent, string.Format("[ff0000]-{0}[-]", Mathf.RoundToInt(finalDamage)), GetFloatingTextPos(), 1.2f);
            m_superSkillInfo.m_healing.m_healingHp = finalDamage;
            
            //创建治疗结构
            KKHealing healing = KKHealing.Create(m_superSkillInfo.m_healing, this, KKSkillInfo.SkillType.E_SUPER_SKILL);
            for (int i = 0; i < m_targetList.Count; i++)
            {
                MyStateMachine.EntityMessageManager.SendMsg(GetId(), m_targetList[i].GetId(), 32001, healing);
            }
        }
        else
        {
            // The non-sacrifice path gives the buff list to every target before the healing delay.
            // The healing amount is whatever the skill's healing config holds.
            if (m_superSkillInfo.m_buffInfoList.Count > 0)
            {
                for (int i = 0; i < m_targetList.Count; i++)
                {
                    m_targetList[i].AddBufferList(m_superSkillInfo.m_buffInfoList, this, 0);                    
                }
            }

            //特效发送有3个帧的延迟
            yield return new WaitForSeconds(m_superSkillInfo.m_healing.m_delay);

            //创建治疗结构
            KKHealing healing = KKHealing.Create(m_superSkillInfo.m_healing, this, KKSkillInfo.SkillType.E_SUPER_SKILL);
            for (int i = 0; i < m_targetList.Count; i++)
            {
                MyStateMachine.EntityMessageManager.SendMsg(GetId(), m_targetList[i].GetId(), 32001, healing);
            }
        }

        // Healing super skills add fury as E_SUPER. The attack path above uses E_NORMAL.
        UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_SUPER);

        //等动画播完
        while (true)
        {
            if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_02"))
                break;

            yield return null;
        }

        PlayAnimation("idle", 0.2f, true);
        // A positive m_delayToDestroy sets how long effects stay after the clip. Otherwise 0.5 s
        // is used.
        if (m_superSkillInfo.m_healing.m_delayToDestroy > 0)
        {
            yield return new WaitForSeconds(m_superSkillInfo.m_healing.m_delayToDestroy);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }        

        KKEffectProperty.UnactiveEffList(m_superSkillEffectList);

        m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
    }

    /// <summary>
    /// This is the arrival callback from DoSuperSkillRunToMiddle, and it starts the middle attack
    /// by name.
    /// </summary>
    void SuperSkillRunToTargetFinished(GameObject owner)
    {
        StartCoroutine("DoSuperSkillMiddleAttack");
    }

    /// <summary>
    /// 特殊技能中间部分攻击，也就是跑到对手那边
    /// </summary>
    /// <returns></returns>
    IEnumerator DoSuperSkillMiddleAttack()
    {
        //动画
        float factor = 1;
        // The factor mirrors spawn offsets for left-facing characters. The bullets here use world
        // positions.
        if (GetDirection() == Direction.E_LEFT)
        {
            factor = -1.0f;
        }

		ActiveSuperSkillEffects();

        //动画
        KKGameEntityUtils.PlayAnimation(m_animation, "skill_02", 0.2f, false);

        //技能音效
        if (m_superSkillInfo.m_inActionSoundInfo != null)
        {
                StartCoroutine(DelayToPlaySound(m_superSkillInfo.m_inActionSoundInfo));
        }

        //生成子弹
        KKBullet.Info bulletInfo = null;
        // Each entry waits its own delay after the previous one, and fires at every target.
        for (int j = 0; j < m_superSkillInfo.m_bulletList.Count; j++)
        {
            yield return new WaitForSeconds(m_superSkillInfo.m_bulletList[j].m_delay);
            for (int i = 0; i < m_targetList.Count; i++)
            {
                bulletInfo = new KKBullet.Info();
                bulletInfo.SetInfo(m_superSkillInfo.m_bulletList[j]);
                bulletInfo.m_owner = this;
                bulletInfo.m_targetEntity = m_targetList[i];
                bulletInfo.m_speed = GetBulletSpeed();
                bulletInfo.SetDamage(m_superSkillInfo, GetCurrDamage(bulletInfo.m_isPhysical));

                if (bulletInfo.m_isHitFoot)
                {
                    bulletInfo.m_targetPos = m_targetList[i].transform.position;
                }
                else
                {
                    bulletInfo.m_targetPos = m_targetList[i].GetHitPoint();
                }

                bulletInfo.m_hitRate = GetHitRate();
                bulletInfo.m_criticalRate = GetCriticalChance();

                if (m_superSkillInfo.m_maxBuffTarget > 0)
                {
                    if (i > m_superSkillInfo.m_maxBuffTarget - 1)
                    {
                        bulletInfo.m_buffHitRate = 0;
                    }
                }

                if (!string.IsNullOrEmpty(m_superSkillInfo.m_bulletList[j].m_prefabPath))
                {
                    Vector3 offsetPos = KKUtils.ParseVector3(bulletInfo.m_offsetPos);
                    Vector3 startPos = transform.position + new Vector3(factor * offsetPos.x, offsetPos.y, offsetPos.z);
                    if (bulletInfo.m_isGenAtTarget)
                    {
                        startPos = m_targetList[i].transform.position;
                    }

                    KKBulletManager.CreateBullet(CreateBulletPrefab(m_superSkillInfo.m_bulletList[j]), startPos, bulletInfo);
                }
                else
                {
                    KKBulletManager.CreateBullet(null, bulletInfo.m_targetPos, bulletInfo);
                }

            }
        }

        // Fury is added as E_SUPER once all bullets are out.
        UpdateCSkillFury(KKBattleCombineGroupItem.AddFuryType.E_SUPER);

        //等动画播完
        while (true)
        {
            if (!KKGameEntityUtils.AnimationIsPlaying(m_animation, "skill_02"))
                break;

            yield return null;
        }

		// No destroy callback is attached. Effects are cleared as soon as "skill_02" ends, and the
		// entity flips and runs back.
		KKEffectProperty.UnactiveEffList(m_superSkillEffectList);

        //回到原来的位置
        KKGameEntityUtils.Flip(m_avatar.transform);
        KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
        // The entity returns to m_prepareCombatPos at a distance-based speed, and MoveBackFinished
        // runs on arrival.
        MoveToPosition(GetRunningSpeed(transform.position, m_prepareCombatPos), m_prepareCombatPos, MoveBackFinished);
    }

    /// <summary>
    /// 特殊技能先跑到场地中间，这样像和目标越来越近的效果
    /// </summary>
    /// <returns></returns>
    IEnumerator DoSuperSkillRunToMiddle()
    {        
        float offset = 1.5f;
        if (GetDirection() == Direction.E_RIGHT)
        {
            offset = -offset;
        }

        // After a 0.2 s pause the entity runs to the fixed point (0, 0, -1.2) from either side,
        // and SuperSkillRunToTargetFinished fires on arrival.
        yield return new WaitForSeconds(0.2f);

        //跑步
        KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
        Vector3 targetPos = new Vector3(0, 0, -1.2f);

        MoveToPosition(GetRunningSpeed(this.transform.position, targetPos), targetPos, SuperSkillRunToTargetFinished);
    }

    public override void SuperSkillStateEnter()
    {
        base.SuperSkillStateEnter();

		// Dispatch is the same as for the other skill states: effect type 7 or 8 is buff, 9 is
		// healing, and the rest attacks.
		if (m_superSkillInfo.m_eEffectType == 7 || m_superSkillInfo.m_eEffectType == 8)
		{
			//添加Buffer, 7是添加自己， 8是添加对手Buffer
			StartCoroutine("DoSuperSkillBuff");
		}
        else if (m_superSkillInfo.m_eEffectType == 9)  //治疗
        {
            StartCoroutine("DoSuperSkillHealing");
        }
        else
        {
            if (m_targetList != null && m_targetList.Count > 0)
            {
                // With attack type 2 the entity first runs to the middle of the field and attacks
                // on arrival. Other types attack from where the entity stands.
                if (m_superSkillInfo.m_eAttackType == 2)
                {
                    StartCoroutine("DoSuperSkillRunToMiddle");
                }
                else
                {
                    StartCoroutine("DoSuperSkillAttack");
                }
            }
            else
            {
                // With no target, the list is cleared, the entity goes idle and it is removed from
                // the attacker queue.
                m_targetList = null;
                m_stateMachine.ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
                KKBattleEntityManager.RemoveAttackerQueueByEntity(this);
            }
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

	//////////////////////////////////////////////////////////////////////////
}
