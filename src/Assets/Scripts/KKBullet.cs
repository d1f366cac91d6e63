/*
 * KKBullet drives one projectile or on-target effect described by its Info. Start picks a path:
 * fly straight or along a parabola after an optional m_generateTime delay, or skip flying when
 * speed is not positive or the bullet spawns at the target. After movement, a coroutine polls each
 * frame for arrival at m_targetPos while OnTriggerEnter watches for contact with the intended
 * target. Whichever sees the hit first sets m_hadHitted, so Hit runs once, notifies the target and
 * destroys the object, optionally after a delay. BulletDoThorns and BulletDamgeResult apply
 * per-skill side effects once damage is known, and Info carries the configuration that SetInfo
 * assembles and Clone copies per use.
 */
using LocalDataProto;
using MyStateMachine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KKBullet : BaseGameEntity
{
    /// <summary>
    /// Last KKCharacterEntity whose collider entered this trigger; it is overwritten on every such
    /// event, even when that entity is not the intended target.
    /// </summary>
    private KKCharacterEntity m_beHitter;
    /// <summary>
    /// Starts as an empty Info and is replaced by SetInfo; Start reads it, so SetInfo has to run
    /// before Unity calls Start.
    /// </summary>
    private KKBullet.Info m_info = new KKBullet.Info();
    /// <summary>
    /// Shared guard between the CheckIfHitted coroutine and OnTriggerEnter; whichever path sets it
    /// first is the only one that schedules Hit.
    /// </summary>
    private bool m_hadHitted = false;

    /// <summary>
    /// Returns the live Info reference, so callers that modify it change this bullet's behaviour
    /// directly.
    /// </summary>
    public KKBullet.Info GetInfo()
    {
        return m_info;
    }

    /// <summary>
    /// Stores the given reference without copying, so the caller and this bullet share one Info
    /// object.
    /// </summary>
    public void SetInfo(KKBullet.Info info)
    {
        m_info = info;
    }

    private void Start()
    {
        // A non-positive speed means no movement at all, and polling for the hit starts at once.
        if (m_info.m_speed > 0)
        {
            if (m_info.m_isGenAtTarget == false)
            {
                if (m_info.m_generateTime == 0)
                {
                    Flying();
                }
                else
                {
                    // Invoke takes the method name as a string and a delay in seconds, so renaming
                    // Flying would silently stop the bullet from launching.
                    Invoke("Flying", m_info.m_generateTime);
                }
            }
            else
            {
                // With isGenAtTarget set, no flight happens even when speed is positive; the
                // bullet is treated as already placed at its target.
                MovedToTargetFinished(gameObject);
                return;
            }
        }
        else
        {
            MovedToTargetFinished(gameObject);
        }
    }

    /// <summary>
    /// The owner parameter is not read; it exists so this method matches KKMoveTowards.Finished and
    /// can be passed as the arrival callback in Flying.
    /// </summary>
    private void MovedToTargetFinished(GameObject owner)
    {
        // The coroutine is started by its name string, so renaming CheckIfHitted breaks this call
        // without a compile error.
        StartCoroutine("CheckIfHitted");
    }

    private IEnumerator CheckIfHitted()
    {
        while (true)
        {
            // Unity's Vector3 == compares approximately. The check uses localPosition, so
            // m_targetPos has to be expressed in the parent's space to ever match.
            if(m_info.m_targetPos == this.transform.localPosition && m_hadHitted == false)
            {
                m_hadHitted = true;
                if(m_info.m_isGenAtTarget == true)
                {
                    // Bullets spawned at the target wait m_hitDelay seconds before Hit; the others
                    // hit in the same frame. The break then ends the coroutine.
                    Invoke("Hit", m_info.m_hitDelay);
                }
                else
                {
                    Hit();
                }
                break;
            }
            // Waits one frame before checking the position again.
            yield return null;
        }
    }
    
    private void Flying()
    {
        if (m_info.m_isParabolaMove == false)
        {
            // Straight move at m_speed. Because MovedToTargetFinished is the completion callback,
            // polling starts only after the mover reports arrival.
            KKGameEntityUtils.MoveToPosition(gameObject, m_info.m_speed, m_info.m_targetPos, new KKMoveTowards.Finished(MovedToTargetFinished));
        }
        else
        {
            // The parabola mover gets no completion callback here, so polling starts immediately
            // and detects the hit when the arc reaches m_targetPos.
            KKParabolaMove.Create(gameObject, gameObject.transform.position, m_info.m_targetPos, 1f);
            MovedToTargetFinished(gameObject);
        }
    }

    private void DestroyBullet()
    {
        // Unity defers the actual destruction to the end of the frame, so the callback below still
        // receives a usable KKBullet reference.
        Destroy(gameObject);

        if (m_info.m_destroyCallBack != null)
        {
            m_info.m_destroyCallBack(this);
        }
    }

    private void Hit()
    {
        // The target entity must already be set in Info before any hit path can reach here.
        m_info.m_targetEntity.BeHittedProc(this);

        // A positive m_prefabDelayDestroy keeps the bullet's prefab on screen that many seconds
        // after the hit, for example 0.5 keeps it for half a second.
        if(m_info.m_prefabDelayDestroy > 0)
        {
            Invoke("DestroyBullet", m_info.m_prefabDelayDestroy);
        }
        else
        {
            DestroyBullet();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        m_beHitter = other.GetComponent<KKCharacterEntity>();
        if(m_beHitter != null)
        {
            // A hit counts only if the owner is in the player or enemy camp and the collider
            // belongs to m_targetEntity; other characters passing through are ignored.
            if (m_info.m_owner.GetCampType() == KKCharacterEntity.CampType.E_PLAYER || m_info.m_owner.GetCampType() == KKCharacterEntity.CampType.E_ENEMY)
            {
                if (m_beHitter == m_info.m_targetEntity && m_hadHitted == false)
                {
                    m_hadHitted = true;

                    if (m_info.m_isGenAtTarget == true)
                    {
                        Invoke("Hit", m_info.m_hitDelay);
                    }
                    else
                    {
                        Hit();
                    }
                }

            }
        }
    }

    /// <summary>
    /// Thorns apply only when the skill's mode list contains E_EM_THORNS and the owner does not
    /// carry the E_FOCUS_BAND equipment. damage defaults to 0, which selects different behaviour
    /// for some ids below.
    /// </summary>
    public void BulletDoThorns(float damage=0)
    {
        int id = GetInfo().m_skillId;

        if (GetInfo().m_bulletSkillInfo.m_modeList.Contains((int)EffectMode.E_EM_THORNS))
        {
            if (GetInfo().m_owner.GetEquipmentType()== KKItem.EquipmentType.E_FOCUS_BAND)
            {
                return;
            }

            // For these two skill ids, a fixed thorns hit taken from m_modeArgsList[1] happens
            // only when called with damage 0; that list needs at least two entries.
            if(id == 400100087 || id == 400100148)
            {
                if(damage==0)
                {
                    GetInfo().m_owner.BeHitByThorns(GetInfo().m_bulletSkillInfo.m_modeArgsList[1]);
                }
            }
            else if (id == 400100174)
            {
                // This id takes the fixed thorns hit for any damage value.
                GetInfo().m_owner.BeHitByThorns(GetInfo().m_bulletSkillInfo.m_modeArgsList[1]);
            }
            else if (id == 400100090)
            {
                // The owner loses a share of the dealt damage. For damage 120, id 400100090 costs
                // 30 HP, id 400100091 costs 40 and id 400100104 costs 30.
                GetInfo().m_owner.AddCurrHp(-damage / 4);
            }
            else if (id == 400100091)
            {
                GetInfo().m_owner.AddCurrHp(-damage / 3);
            }
            else if (id == 400100104)
            {
                GetInfo().m_owner.AddCurrHp(-damage / 4);
            }
        }

    }

    public void BulletDamgeResult(float damage)
    {
        // Switches on m_bulletSkillInfo.m_id, which SetInfo keeps equal to m_skillId.
        switch(GetInfo().m_bulletSkillInfo.m_id)
        {
            case 400100029:
                // Only a damaging hit clears the owner's PartiallyTrapped and LeechSeed buffers,
                // if present, and removes field buffer 6013 for the owner's camp.
                if (damage > 0)
                {
                    KKCharacterEntity.CampType campType = GetInfo().m_owner.GetCampType();
                    KKCharacterBuffer buffer = GetInfo().m_owner.FindBuffer(KKCharacterBuffer.BuffType.PartiallyTrapped);
                    if (buffer != null)
                    {
                        GetInfo().m_owner.RemoveBuffer(buffer);
                    }

                    buffer = GetInfo().m_owner.FindBuffer(KKCharacterBuffer.BuffType.LeechSeed);
                    if (buffer != null)
                    {
                        GetInfo().m_owner.RemoveBuffer(buffer);
                    }
                    KKFieldBufferMgr.Instance.RemoveFieldBuffer(6013, (int)campType);
                }
                break;
            case 400100150:
                // Heals the owner by half the damage dealt, so 80 damage restores 40 HP; the same
                // rule is shared by the cases for 400100153, 400100109, 400100110 and 400100207.
                GetInfo().m_owner.AddCurrHp(damage / 2);
                break;
            case 400100153:
                GetInfo().m_owner.AddCurrHp(damage / 2);
                break;
            case 400100171:
                {
                    // Index 0 and index 1 each select one buffer for the target, and any other
                    // returned value selects 3003.
                    int index = KKGameUtils.Random(3);
                    if(index ==0)
                    {
                        GetInfo().m_targetEntity.AddBufferDynamic(3001, -1, GetInfo().m_owner);
                    }
                    else if (index == 1)
                    {
                        GetInfo().m_targetEntity.AddBufferDynamic(3002, -1, GetInfo().m_owner);
                    }
                    else
                    {
                        GetInfo().m_targetEntity.AddBufferDynamic(3003, -1, GetInfo().m_owner);
                    }
                }
                break;
            case 400100109:
            case 400100110:
                GetInfo().m_owner.AddCurrHp(damage / 2);
                break;
            case 400100207:
                GetInfo().m_owner.AddCurrHp(damage / 2);
                break;
            default:
                break;
        }

        // Buff-mode skills add the skill's buff list to the bullet's owner, not to the target,
        // with the skill's own m_owner as source, and only when damage is positive.
        if(GetInfo().m_bulletSkillInfo.m_modeList.Contains((int)EffectMode.E_EM_BUFF))
        {
            if(damage>0)
            {
                GetInfo().m_owner.AddBufferList(GetInfo().m_bulletSkillInfo.m_buffInfoList, GetInfo().m_bulletSkillInfo.m_owner);
            }
        }
    }

    /// <summary>
    /// 子弹信息
    /// </summary>
    public class Info : KKCharacterProfBulletInfo
    {
        /// <summary>
        /// 目标
        /// </summary>
        public KKCharacterEntity m_targetEntity;

        /// <summary>
        /// 所有者
        /// </summary>
        public KKCharacterEntity m_owner;

        /// <summary>
        /// 是否是飞行道具
        /// </summary>
        public bool m_isFlying = false;

        /// <summary>
        /// 销毁回调
        /// </summary>
        public DestroyCallBack m_destroyCallBack;

        /// <summary>
        /// 子弹目的地
        /// </summary>
        public Vector3 m_targetPos;
        /// <summary>
        /// 是否为连发技
        /// </summary>
        public bool m_isCombinationSkill;
        /// <summary>
        /// The skill this bullet belongs to; SetInfo assigns it, and BulletDoThorns and
        /// BulletDamgeResult read it without a null check.
        /// </summary>
        public KKSkillInfo m_bulletSkillInfo;

        /// <summary>
        /// 打击要害
        /// </summary>
        public bool m_isHitVitalpart = false;

        /// <summary>
        /// 子弹id
        /// </summary>
        public int m_id;

        public float HitEffDelayDestroy
        {
            set
            {
                // Non-positive values become 1: setting 0 or -2 stores 1, while 0.5 stays 0.5.
                // Clone and SetInfo write the backing field directly and bypass this rule.
                m_hitEffDelayDestroy = value > 0f ? value : 1f;
            }
            get
            {
                return m_hitEffDelayDestroy;
            }
        }

        /// <summary>
        /// 子弹guid
        /// </summary>
        public long m_guid = 0;


        /// <summary>
        /// 使用子弹时clone一次
        /// </summary>
        /// <returns></returns>
        public KKBullet.Info Clone()
        {
            // Target, owner, skill info and callback references are shared with the copy, while
            // each buff info is duplicated through BufferClone. Fields not assigned here, such as
            // m_guid, m_isHitVitalpart and m_isMeeleeAtk, keep the new object's initial values.
            List<KKCharacterProfBuffInfo> buffInfoTempList = new List<KKCharacterProfBuffInfo>();
            
            KKBullet.Info info = new KKBullet.Info();
            info.m_speed = m_speed;
            info.m_damage = m_damage;
            info.m_hitRate = m_hitRate;
            info.m_buffHitRate = m_buffHitRate;
            info.m_targetEntity = m_targetEntity;
            info.m_offsetPos = m_offsetPos;
            info.m_targetPos = m_targetPos;
            info.m_owner = m_owner;
            info.m_isFlying = m_isFlying;
            info.m_isPhysical = m_isPhysical;
            info.m_isHitFoot = m_isHitFoot;
            info.m_hitEffPath = m_hitEffPath;
            info.m_hitEffNeedFlip = m_hitEffNeedFlip;
            info.m_hitEffOffset = m_hitEffOffset;
            info.m_colliderSize = m_colliderSize;
            info.m_delay = m_delay;
            info.m_generateTime = m_generateTime;
            info.m_isEffectOnly = m_isEffectOnly;
            info.m_isParabolaMove = m_isParabolaMove;
            info.m_hitEffDelayDestroy = m_hitEffDelayDestroy;
            
            for (int i = 0; i < m_buffInfoList.Count; i++)
            {
                KKCharacterProfBuffInfo tempBuffInfo = KKGameUtils.BufferClone(m_buffInfoList[i]);
                buffInfoTempList.Add(tempBuffInfo);
            }
            // Appends to the new Info's own list, so the copy never shares a list object with the
            // source.
            info.m_buffInfoList.AddRange(buffInfoTempList);
            info.m_elementType = m_elementType;
            info.m_destroyCallBack = m_destroyCallBack;
            info.m_prefabPath = m_prefabPath;
            info.m_prefabFlipType = m_prefabFlipType;
            info.m_prefabOffsetX = m_prefabOffsetX;
            info.m_prefabDelayDestroy = m_prefabDelayDestroy;
            info.m_isGenAtTarget = m_isGenAtTarget;
            info.m_hitDelay = m_hitDelay;
            info.m_isLookAtTarget = m_isLookAtTarget;
            info.m_criticalRate = m_criticalRate;
            info.m_ingoreDodgeChance = m_ingoreDodgeChance;
            info.m_hitSoundInfo = m_hitSoundInfo;
            info.m_isCombinationSkill = m_isCombinationSkill;
            info.m_isShake = m_isShake;
            info.m_shakeDelay = m_shakeDelay;
            info.m_shakeTime = m_shakeTime;
            info.m_shakePos = m_shakePos;
            info.m_bulletSkillInfo = m_bulletSkillInfo;
            info.m_skillId = m_skillId;
            info.m_skillPower = m_skillPower;
            info.m_id = m_id;
            // Clearing first makes the copy hold exactly the source's offset positions, in the
            // same order.
            info.m_offsetPosList.Clear();
            for (int i = 0; i < m_offsetPosList.Count; i++)
            {
                info.m_offsetPosList.Add(m_offsetPosList[i]);
            }
            return info;
        }

        public void SetInfo(KKCharacterProfBulletInfo inInfo)
        {
        }

        /// <summary>
        /// Merges profile bullet data with the skill. Hit rate, element type, the physical flag,
        /// skill id and usually skill power come from the skill; most other fields come from
        /// inInfo. Target, owner and target position are not set here.
        /// </summary>
        public void SetInfo(KKCharacterProfBulletInfo inInfo, KKSkillInfo skillInfo)
        {

            m_speed = inInfo.m_speed;
            m_damage = inInfo.m_damage;
            m_hitRate = skillInfo.m_hitRate;
            m_buffHitRate = inInfo.m_buffHitRate;

            m_offsetPos = inInfo.m_offsetPos;

            if(skillInfo.m_classType == (int)KKItem.SkillType.E_PHYSICS)
            {
                m_isPhysical = true;
            }
            else
            {
                m_isPhysical = false;
            }
            m_isHitFoot = inInfo.m_isHitFoot;
            m_hitEffPath = inInfo.m_hitEffPath;
            m_hitEffNeedFlip = inInfo.m_hitEffNeedFlip;
            m_hitEffOffset = inInfo.m_hitEffOffset;
            m_colliderSize = inInfo.m_colliderSize;
            m_delay = inInfo.m_delay;
            m_generateTime = inInfo.m_generateTime;
            m_isEffectOnly = inInfo.m_isEffectOnly;
            m_isParabolaMove = inInfo.m_isParabolaMove;
            m_hitEffDelayDestroy = inInfo.m_hitEffDelayDestroy;
            // Buff infos are added by reference, not cloned, and appended to any existing entries,
            // so calling SetInfo twice on one Info lists each buff twice.
            for (int i = 0; i < inInfo.m_buffInfoList.Count; i++)
            {
                m_buffInfoList.Add(inInfo.m_buffInfoList[i]);
            }
            m_elementType = skillInfo.m_elementType;
            m_prefabPath = inInfo.m_prefabPath;
            // The flip type is always set to E_PF_FLIP_ON_OWNER, whatever inInfo specifies.
            m_prefabFlipType = (int)KKItem.PrefabFlipType.E_PF_FLIP_ON_OWNER;
            m_prefabOffsetX = inInfo.m_prefabOffsetX;
            m_prefabDelayDestroy = inInfo.m_prefabDelayDestroy;
            m_isGenAtTarget = inInfo.m_isGenAtTarget;
            m_hitDelay = inInfo.m_hitDelay;
            m_isLookAtTarget = inInfo.m_isLookAtTarget;
            m_criticalRate = inInfo.m_criticalRate;
            m_ingoreDodgeChance = inInfo.m_ingoreDodgeChance;
            m_hitSoundInfo = inInfo.m_hitSoundInfo;
            m_isShake = inInfo.m_isShake;
            m_shakeDelay = inInfo.m_shakeDelay;
            m_shakeTime = inInfo.m_shakeTime;
            m_shakePos = inInfo.m_shakePos;
            m_bulletSkillInfo = skillInfo;
            m_offsetPosList.Clear();
            for (int i = 0; i < inInfo.m_offsetPosList.Count; i++)
            {
                m_offsetPosList.Add(inInfo.m_offsetPosList[i]);
            }
            // For this one skill id the profile's skill power is kept; every other skill uses the
            // skill's value.
            if(skillInfo.m_id == 400100177)
            {
                m_skillPower = inInfo.m_skillPower;
            }
            else
            {
                m_skillPower = skillInfo.m_skillPower;
            }
            m_isMeeleeAtk = inInfo.m_isMeeleeAtk;
            m_skillId = skillInfo.m_id;
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="id"></param>
        /// <param name="hitEffPath"></param>
        /// <param name="colliderSize"></param>
        /// <param name="delay"></param>
        /// <returns></returns>
        public static KKBullet.Info Create(KKCharacterEntity owner, int id, string hitEffPath, Vector3 colliderSize, float delay)
        {
            // Shorthand for the full overload with generateTime 0 and a zero offset.
            return Create(owner, id, hitEffPath, colliderSize, delay, 0, Vector3.zero);
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="id"></param>
        /// <param name="hitEffPath"></param>
        /// <param name="colliderSize"></param>
        /// <param name="delay"></param>
        /// <param name="generateTime"></param>
        /// <param name="offsetPos"></param>
        /// <returns></returns>
        public static KKBullet.Info Create(KKCharacterEntity owner, int id, string hitEffPath, Vector3 colliderSize, float delay, float generateTime, Vector3 offsetPos)
        {
            // Fills only id, owner, hit effect path, delay and generate time; every other field
            // keeps its default until SetInfo or direct assignment.
            KKBullet.Info info = new KKBullet.Info
            {
                m_id = id,
                m_owner = owner,
                m_hitEffPath = hitEffPath,
                m_delay = delay,
                m_generateTime = generateTime
            };

            return info;
        }

        public void SetDamage(KKSkillInfo skillInfo, float baseDamage)
        {
            // Overwrites m_damage with baseDamage as given; skillInfo is not read.
            m_damage = baseDamage;
        }

        /// <summary>
        /// 销毁回调
        /// </summary>
        /// <param name="bullet"></param>
        public delegate void DestroyCallBack(KKBullet bullet);
    }
}
