/*
 * Static helpers for character entities. They move objects toward a point through KKMoveTowards,
 * control legacy Animation playback, and mirror transforms. They also compute a vital-part hit
 * level and build real-time PVP action requests sent through TcpLcMgr. The MoveToPosition
 * overloads chain down to the six-argument version, filling in isUI as false and alpha as 0. Every
 * animation helper quietly ignores a null Animation.
 */
using System.Collections.Generic;
using UnityEngine;
using static KKItem;
using KKNetworkProtocol;
using protocol;

public class KKGameEntityUtils
{
    /// <summary>
    /// Reads the target's position once, so the mover heads for where the target was at this call;
    /// a null target throws.
    /// </summary>
    public static void MoveToPosition(GameObject go, float speed, GameObject target, KKMoveTowards.Finished onFinished)
    {
        MoveToPosition(go, speed, target.transform.position, onFinished);
    }

    public static void MoveToPosition(GameObject go, float speed, Vector3 targetPos, KKMoveTowards.Finished onFinished)
    {
        MoveToPosition(go, speed, targetPos, onFinished, false);
    }

    public static void MoveToPosition(GameObject go, float speed, Vector3 targetPos, KKMoveTowards.Finished onFinished, bool isUI)
    {
        MoveToPosition(go, speed, targetPos, onFinished, isUI, 0f);
    }

    /// <summary>
    /// Compares against localPosition, so targetPos must be in the parent's local space. When the
    /// object is already there, onFinished runs at once and no mover is created.
    /// </summary>
    public static void MoveToPosition(GameObject go, float speed, Vector3 targetPos, KKMoveTowards.Finished onFinished, bool isUI, float alpha)
    {
        Vector3 currPos;
        if (isUI)
        {
            currPos = go.transform.localPosition;
        }
        else
        {
            currPos = go.transform.localPosition;
        }

        // Unity's Vector3 equality is approximate, so positions within about 1e-5 count as arrived
        // and skip the mover.
        if (currPos == targetPos)
        {
            if (onFinished != null)
            {
                onFinished(go);
            }
            return;
        }

        KKMoveTowards.Create(go, speed, alpha, targetPos, onFinished, isUI);
    }

    //animation
    public static void PlayAnimation(Animation animation, string name, float crossFadeTime, bool loop = false)
    {
        if (animation != null)
        {
            animation.CrossFade(name, crossFadeTime);
            // A true loop uses WrapMode.Loop; otherwise WrapMode.Once is used.
            animation.wrapMode = loop == true ? WrapMode.Loop : WrapMode.Once;
        }
    }

    public static void StopAnimation(Animation animation)
    {
        if (animation != null)
        {
            animation.Stop();
        }
    }

    public static void PauseAnimation(Animation animation)
    {
        if (animation != null)
        {
            // Pausing sets each state's speed to 0 instead of stopping, which keeps playback time
            // and blend weights for ResumeAnimation. Resume sets the speed to 1, so any custom
            // speed is lost.
            foreach (AnimationState state in animation)
            {
                state.speed = 0f;
            }
        }
    }

    public static void ResumeAnimation(Animation animation)
    {
        if (animation != null)
        {
            foreach (AnimationState state in animation)
            {
                state.speed = 1f;
            }
        }
    }

    public static bool AnimationIsPlaying(Animation animation, string name)
    {
        if (animation != null)
        {
            if (animation.IsPlaying(name))
            {
                return true;
            }
        }
        return false;
    }

    //傻逼逻辑，引擎问题暂时只能这么搞
    public static void Flip(Transform transform)
    {
        if (transform != null)
        {
            // Negating the Y angle and the X scale together mirrors the object, and flipping twice
            // gives back an equivalent orientation.
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, -transform.eulerAngles.y, transform.eulerAngles.z);
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
    }

    public static void FlipChildren(Transform parent)
    {
        if (parent != null)
        {
            // GetComponentsInChildren includes the parent itself and skips inactive children, so
            // the parent's X scale is negated too.
            foreach (Transform transform in parent.GetComponentsInChildren<Transform>())
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
        }
    }

    public static void FlipWeaponTrail(Transform transform)
    {
        if (transform != null)
        {
            // Maps x to 360-x and y to 180-y; z is left unchanged.
            transform.eulerAngles = new Vector3(360-transform.eulerAngles.x, 180-transform.eulerAngles.y, transform.eulerAngles.z);
        }
    }

    /// <summary>
    /// The level is the truncated equipment bonus, plus 1 for a vital-part skill and plus 2 with
    /// FocusEnergy, capped at 3. For example, 1+1+2=4 becomes 3. There is no lower clamp.
    /// </summary>
    public static int GetHitVitalpartLevel(KKCharacterEntity entity)
    {
        int equipIncAbilityLevel = (int)entity.GetEquipmentAbilityIncLv(EquipmentIncAbilityType.E_INC_HIT_HEART_RATE);
        if(entity.GetCurrUseSkillInfo().IsHitVitalpartSkill())
            ++equipIncAbilityLevel;
        if(entity.FindBuffer(KKCharacterBuffer.BuffType.FocusEnergy)!=null)
            equipIncAbilityLevel+=2;
        if(equipIncAbilityLevel>3)
            equipIncAbilityLevel = 3 ;

        return equipIncAbilityLevel;
    }

    /// <summary>
    /// Sends the request with card id 0, for actions that involve no card.
    /// </summary>
    public static void RealPvpActionReq(KKBattleActionType actionType, int targetBattleIndex, int skillId)
    {
        RealPvpActionReq(actionType,targetBattleIndex,skillId,0);
    }
    
    public static void RealPvpActionReq(KKBattleActionType actionType, int targetBattleIndex, int skillId, long cardSerId)
    {
        PVPActionCS cs = new PVPActionCS();
        cs.type = (int)actionType;
        cs.cardId = cardSerId;
        cs.skillId = skillId;
        cs.targetBattleIndex = targetBattleIndex;

        // All three request overloads send with the same protocol id, E_REAL_PVP_ACTION_REQ_10013.
        TcpLcMgr.SendCmdWaitingRequest<PVPActionCS>(ProtocolId.E_REAL_PVP_ACTION_REQ_10013, cs);
    }

    public static void RealPvpActionReq(KKBattlePlayerEntity actionEntity, List<protocol.PVPRoundState> selfRoundStateList, List<protocol.PVPRoundState> oppoentRoundStateList)
    {
        PVPActionCS cs = new PVPActionCS();

        cs.type = (int)actionEntity.m_battleActionType;
        // cardId and targetBattleIndex are set only when switching characters; otherwise they keep
        // PVPActionCS defaults.
        if (actionEntity.m_changeCharacterEntity != null)
        {
            cs.cardId = actionEntity.m_changeCharacterEntity.m_cardInfo.id;
            cs.targetBattleIndex = actionEntity.m_changeCharacterEntity.m_standPos;
        }
        cs.skillId = actionEntity.m_currUseSkillId;
        // Only the first round state of each list is sent, and both lists must be non-null.
        if (selfRoundStateList.Count > 0)
        {
            cs.selfState = selfRoundStateList[0];
        }
        if (oppoentRoundStateList.Count > 0)
        {
            cs.targetState = oppoentRoundStateList[0];
        }

        TcpLcMgr.SendCmdWaitingRequest<PVPActionCS>(ProtocolId.E_REAL_PVP_ACTION_REQ_10013, cs);
    }

    /// <summary>
    /// Returns true only for a normal or fighting skill against a target whose first element is
    /// ghost and that has the Foresight buff. It is an instance method, so it needs an object.
    /// </summary>
    public bool IsElementCalcForesightDebuff(KKPMElementType skillElement,KKCharacterEntity targetEntity)
    {
        bool isForesightDebuff = false;
            if(skillElement==KKPMElementType.E_NORMAL||skillElement==KKPMElementType.E_FIGHTING)
            {
            if(targetEntity.GetElement1() == KKPMElementType.E_GHOST && targetEntity.FindBuffer(KKCharacterBuffer.BuffType.Foresight)!=null)
                    {
                        isForesightDebuff = true;
                    }
            }
        return isForesightDebuff;
    }
}
