/*
 * Runs three jobs for a battle character: it links state-machine state objects to the character's
 * own methods, plays the capture sequence when a ball is thrown at it, and applies healing, PP and
 * status items during battle. Each nested state class has no fields and passes every call on to a
 * method of the entity it receives, so the behaviour lives on the character. BeCatchedStateEnter
 * starts the capture coroutine. On success the coroutine waits until a result-window callback sets
 * m_isCatchedProcFinished, then removes the character from battle. On failure it returns the state
 * machine to its previous state and makes the current player skip the turn. UseItem spends one
 * item first, then routes by use type and cover type to one of four helpers, and always schedules
 * PlayerSkipThisTurn two seconds later.
 */
using System;
using System.Collections;
using MyStateMachine;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class KKCharacterEntity : BaseGameEntity
{

    /// <summary>
    /// Record of one skill use: the skill id, a failure flag and a round number.
    /// </summary>
    public class UsedSkill
    {
        public int UseSkillId;
        public bool IsFaild;
        public int Round;
        /// <summary>
        /// Only the id is set here; IsFaild stays false and Round stays 0 until a caller assigns
        /// them.
        /// </summary>
        public UsedSkill(int skillid)
        {
            this.UseSkillId = skillid;
        }
        public UsedSkill()
        {
        }
    }
    
    /// <summary>
    /// Plain record of one damage entry. It holds the card id as a long, an int round, an int type,
    /// the skill id and the amount as a float. Each field starts at the C# default of zero.
    /// </summary>
    public class Injury
    {
        public long CardId;
        public int Round;
        public int Type;
        public int SkillId;
        public float InjuryValue;
    }
 
    #region State
    /// <summary>
    /// Each state class below keeps no fields. Enter, Execute and Exit go to the matching method on
    /// the entity passed in. The global state also forwards messages, and passes the entity a
    /// second time because GlobalStateOnMessage takes it as a parameter.
    /// </summary>
    protected class KKCharacterEntity_GlobalState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.GlobalStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.GlobalStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.GlobalStateExit();
        }
        
        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return entity.GlobalStateOnMessage(entity, telegram);
        }
    }

    /// <summary>
    /// OnMessage here returns false without reading the telegram. The normal attack, critical
    /// attack, be-hit, dead, stun and numb states do the same. Every other state hands the telegram
    /// to an entity handler and returns that handler's result.
    /// </summary>
    public class KKCharacterEntity_IdleState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.IdleStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.IdleStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.IdleStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    protected class KKCharacterEntity_PrepareAttackState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.PrepareAttackStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.PrepareAttackStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.PrepareAttackStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            // The result of PrepareAttackMessageHandler is returned unchanged, so any message
            // handling in this state is decided there.
            return entity.PrepareAttackMessageHandler(telegram);
        }
    }

    public class KKCharacterEntity_NormalAttackState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.NormalAttackStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.NormalAttackStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.NormalAttackStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    public class KKCharacterEntity_CriticalAttackState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.CriticalAttackStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.CriticalAttackStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.CriticalAttackStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    public class KKCharacterEntity_NormalSkillState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.NormalSkillStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.NormalSkillStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.NormalSkillStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return entity.NormalSkillStateOnMessage(telegram);
        }
    }

    public class KKCharacterEntity_ActiveSkillState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            // Entering this state calls PreEnterActiveSkillState, so setup for the active skill
            // starts in that method.
            entity.PreEnterActiveSkillState();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.ActiveSkillStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.ActiveSkillStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return entity.ActiveSkillStateOnMessage(telegram);
        }
    }

    protected class KKCharacterEntity_SuperSkillPreQteState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.SuperSkillPreQteStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.SuperSkillPreQteStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.SuperSkillPreQteStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return entity.SuperSkillPreQteStateOnMessage(telegram);
        }
    }

    public class KKCharacterEntity_SuperSkillState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            // Entering this state calls PreSuperSkillStateEnter, so setup for the super skill
            // starts in that method.
            entity.PreSuperSkillStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.SuperSkillStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.SuperSkillStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return entity.SuperSkillStateOnMessage(telegram);
        }
    }

    protected class KKCharacterEntity_CombinationSkillState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.CombinationSkillStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.CombinationSkillStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.CombinationSkillStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return entity.CombinationSkillStateOnMessage(telegram);
        }
    }

    protected class KKCharacterEntity_BeHittedState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.BeHittedStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.BeHittedStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.BeHittedStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    protected class KKCharacterEntity_DeadState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.DeadStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.DeadStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.DeadStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }

    protected class KKCharacterEntity_StoneState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.StoneStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.StoneStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.StoneStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            // Of the three control states here, only stone passes messages on to the entity; stun
            // and numb return false.
            return entity.StoneStateOnMessage(telegram);
        }
    }

    protected class KKCharacterEntity_StunState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.StunStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.StunStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.StunStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    } 

    protected class KKCharacterEntity_NumbState : State<KKCharacterEntity>
    {
        public override void Enter(KKCharacterEntity entity)
        {
            entity.NumbStateEnter();
        }

        public override void Execute(KKCharacterEntity entity)
        {
            entity.NumbStateExecute();
        }

        public override void Exit(KKCharacterEntity entity)
        {
            entity.NumbStateExit();
        }

        public override bool OnMessage(KKCharacterEntity entity, Telegram telegram)
        {
            return false;
        }
    }
    #endregion
    #region property
    /// <summary>
    /// Mutable holder for a buff type, a final damage value and an absorbed damage value. All three
    /// are ints that start at 0.
    /// </summary>
    class AbsorbsDamageCntx
    {
        public int m_buffType = 0;
        public int m_finalDamage = 0;
        public int m_absorbsDamage = 0;
    }
    #endregion

    #region be catched
    // 被抓取的流程
    IEnumerator BeCatchedProc()
    {   
        // 生成抓取效果
        string effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchPokeBall";
        // Both paths start at the basic ball's assets. The switch below replaces them for each
        // listed ball id. Ball, ScoreBall and any id that is not listed keep these defaults.
        string newBallPath = "Prefabs/Item/Models/PM_Other_PokeBall";

        switch (m_currCatchBallId)
        {
            case KKItem.PokeBallId.Ball:
            case KKItem.PokeBallId.ScoreBall:
              break;
            case KKItem.PokeBallId.GreatBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchGreatBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_GreatBall";
                break;
            case KKItem.PokeBallId.MasterBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchMasterBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_MasterBall";
                break;
            case KKItem.PokeBallId.UltraBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchUltraBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_UltraBall";
                break;
            case KKItem.PokeBallId.LureBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchLureBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_LureBall";
                break;
            case KKItem.PokeBallId.TimerBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchTimerBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_TimerBall";
                break;
            case KKItem.PokeBallId.QuickBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchQuickBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_QuickBall";
                break;
            case KKItem.PokeBallId.DreamBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchDreamBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_DreamBall";
                break;
            case KKItem.PokeBallId.FastBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchFastBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_FastBall";
                break;
            case KKItem.PokeBallId.LevelBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchLevelBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_LevelBall";
                break;
            case KKItem.PokeBallId.DuskBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchDuskBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_DuskBall";
                break;
            case KKItem.PokeBallId.MoonBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchMoonBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_MoonBall";
                break;
            case KKItem.PokeBallId.HeavyBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchHeavyBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_HeavyBall";
                break;
            case KKItem.PokeBallId.CherishBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchCherishBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_CherishBall";
                break;
            case KKItem.PokeBallId.DiveBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchDiveBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_DiveBall";
                break;
            case KKItem.PokeBallId.NestBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchNestBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_NestBall";
                break;
            case KKItem.PokeBallId.ParkBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchParkBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_ParkBall";
                break;
            case KKItem.PokeBallId.HealBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchHealBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_HealBall";
                break;
            case KKItem.PokeBallId.PremierBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchPremierBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_PremierBall";
                break;
            case KKItem.PokeBallId.NetBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchNetBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_NetBall";
                break;
            case KKItem.PokeBallId.LuxuryBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchLuxuryBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_LuxuryBall";
                break;
            case KKItem.PokeBallId.LoveBall:
                effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_CatchLoveBall";
                newBallPath = "Prefabs/Item/Models/PM_Other_LoveBall";
                break;
            default:
                break;     
        }

        // The catch effect is parented to this character's parent rather than to the character, so
        // it is placed in the parent's space at 2.8 units along local x. It destroys itself after
        // 5 seconds.
        GameObject eff = KKUtils.CreateGameObject(effPath, transform.parent);
        eff.transform.localPosition = new Vector3(-2.8f, 0, 0);
        eff.transform.localScale = Vector3.one;
        eff.SetActive(true);
        KKSoundMgr.PlaySeByAbName("base/PM_SE_Pokeball_Catch_Throw");

        // The 5-second lifetime must outlast the later lookup of the ball inside this effect. That
        // lookup happens after the 1.7 s wait, about 0.5 s of fading and another 1.2 s, so at
        // roughly 3.4 s.
        KKGOKillSelf.Create(eff, 5.0f);
  
        yield return new WaitForSeconds(1.7f);

        // The fade needs a shader that uses the colour's alpha, so every renderer is switched to
        // the transparent shader and reset to opaque white first. If the array is null or empty,
        // the character is hidden without fading.
        if (null != m_SMRendererArr && 0 < m_SMRendererArr.Length)
        {
            for (int i = 0; i < m_SMRendererArr.Length; ++i)
            {
                m_SMRendererArr[i].material.shader = Shader.Find("DH/Transparent/SimpleAlphaZon");
                m_SMRendererArr[i].material.color = Color.white;
            }

            float lerpingTime = 0.0f;
            Color srcColor = Color.white;
            Color destColor = Color.white;
            destColor.a = 0.0f;
            Color lerpedColor = srcColor;

            while(true)
            {
                // Time advances at twice real speed, so lerpingTime passes 1 after about 0.5 s. At
                // 60 frames per second, each frame adds about 0.033.
                lerpingTime += Time.deltaTime * 2.0f;

                for (int i = 0; i < m_SMRendererArr.Length; ++i)
                {
                    // The colour applied here is the one computed on the previous pass, so the
                    // first frame shows opaque white.
                    m_SMRendererArr[i].material.color = lerpedColor;
                }

                lerpedColor = Color.Lerp(srcColor, destColor, lerpingTime);

                // Color.Lerp clamps its factor to the 0–1 range, so an overshoot past 1 on the
                // last frame still gives the target colour.
                if (lerpingTime > 1.0f)
                {
                    break;
                }

                yield return null;
            }
        }

        Hide(true);

        yield return new WaitForSeconds(1.2f);

        // The effect prefab must contain a child at this path. The ball inside the effect is
        // switched off and replaced by a separate ball object, parented to the character, whose
        // own animation is then driven.
        Transform zhuaguaiTrans = eff.transform.Find("zhuaguai/PM_Other_PokeBall");

        GameObject oldBall = zhuaguaiTrans.gameObject;

        oldBall.SetActive(false);

        // 生成精灵球
        GameObject newBall = Instantiate(Resources.Load(newBallPath)) as GameObject;
        // Assigning parent directly keeps the world position. The local position, rotation and
        // scale are therefore set right after, placing the ball 0.48 units along local x, turned
        // 90 degrees about y, at 70% size.
        newBall.transform.parent = transform;
        newBall.transform.localPosition = new Vector3(-0.48f, 0, 0);
        newBall.transform.localEulerAngles = new Vector3(0, 90, 0);
        newBall.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

        
        Animation animation = newBall.GetComponent<Animation>();

        // Automatic play is switched off. The Shake and Open clips are then started explicitly
        // through KKGameEntityUtils.PlayAnimation.
        animation.playAutomatically = false;

        // 播抖动动画
        int shakeTime = Random.Range(2, 4);

        yield return new WaitForSeconds(0.5f);

        // Random.Range with int arguments excludes the maximum, so shakeTime is 2 or 3. The loop
        // repeats while the decremented value is still 0 or more, which gives 3 or 4 shakes.
        // Starting from 2, it goes 1, 0, then -1 and stops after the third shake. Each shake takes
        // 1.5 s.
        do
        {
            KKGameEntityUtils.PlayAnimation(animation, "Shake", 0.0f);

            yield return new WaitForSeconds(0.3f);

            KKSoundMgr.PlaySeByAbName("base/PM_SE_Pokeball_Shake");

            yield return new WaitForSeconds(1.2f);

            shakeTime--;
        } while (shakeTime >= 0);

        // 播放精灵球开启动画
        if (m_catchPmInfo.catchRs)
        {
            // ------------- 成功 --------------
            yield return new WaitForSeconds(1.0f);

            // On success, a new effect is attached to the character itself. The ball then fades
            // from white to 80% grey over about 0.5 s, using the same twice-speed timer.
            effPath = "Effects/Common/PM_Eff_PokeBall_05";
            eff = KKUtils.CreateGameObject(effPath, transform);
            eff.SetActive(true);

            KKSoundMgr.PlaySeByAbName("base/PM_SE_Pokeball_Catch_Succ");

            // The ball prefab must have a SkinnedMeshRenderer among its children. Its material is
            // switched to the alpha shader before tinting.
            SkinnedMeshRenderer smr = newBall.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

            smr.material.shader = Shader.Find("DH/Transparent/SimpleAlphaZon");

            float lerpingTime = 0.0f;
            Color srcColor = Color.white;
            Color destColor = new Color(0.8f, 0.8f, 0.8f);
            Color lerpedColor = srcColor;

            while (true)
            {
                lerpingTime += Time.deltaTime * 2.0f;
                smr.material.color = lerpedColor;
                lerpedColor = Color.Lerp(srcColor, destColor, lerpingTime);

                if (lerpingTime > 1.0f)
                {
                    break;
                }

                yield return null;
            }

            // Hides this entity's HP bar before the capture dialog is shown.
            Messenger.Broadcast<KKCharacterEntity, bool>(KKMacro.CST_BATTLE_SHOW_HP_BAR, this, false);

            // 更新ui信息
            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, String.Format(Localization.Get("BATTLE_DLG_023"), m_characterName));

            yield return new WaitForSeconds(1.0f);

            // 获得新角色
            m_cardInfo.id = m_catchPmInfo.cardId;

            // m_cardInfo now carries the card id from the capture result, and the window below is
            // built from it. The lock screen is hidden before that window opens.
            KKLockScreenWindow.Hide();

            //如果大于5级，弹出选择放生、改名、收集
            if (KKPlayer.sharedInstance().GetLv() > 5)
            {
                // Above level 5, the window gets both RenamePM and FreePM as callbacks, plus the
                // isToMail flag. Otherwise it gets only RenamePM and hides the free button. Either
                // callback ends the wait below.
                KKGetCharacterWindow.Create(m_cardInfo, m_characterName, RenamePM, FreePM, m_catchPmInfo.isToMail);
            }
            else//不超过5级，弹出改名、收集
            {
                KKGetCharacterWindow.CreateAndHideFreeBtn(m_cardInfo, m_characterName, RenamePM);
            }

            // The coroutine waits here, one frame at a time, until m_isCatchedProcFinished is set.
            // In this file, only the four window callbacks below set it.
            while (true)
            {
                if (m_isCatchedProcFinished)
                {
                    break;
                }

                yield return null;
            }

            // Removal runs in this order: attacker queue, entity list, passive buffs tied to
            // m_eCamp, then this character's own buffers. CST_I_AM_DEAD is broadcast only after
            // the entity is out of the manager's lists.
            KKBattleEntityManager.RemoveAttackerQueueByEntity(this);
            
            KKBattleEntityManager.RemoveEntity(this);

            KKBattleEntityManager.RemovePassiveSkillBuff(this, m_eCamp);

            ClearAllBuffers();

            Messenger.Broadcast<KKCharacterEntity>(KKMacro.CST_I_AM_DEAD, this);

            // The avatar object is scheduled for destruction 7 seconds later rather than removed
            // at once.
            Destroy(m_avatar, 7.0f);
        }
        else
        {
            // --------- 失败 --------------
            Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_026"));

            // On failure, the ball plays its Open clip and is destroyed 0.5 s later. The character
            // is shown again and the state machine goes back to the state it was in before the
            // capture.
            effPath = "Effects/Common/PM_Eff_PokeBall_06";
            eff = KKUtils.CreateGameObject(effPath, transform);
            eff.SetActive(true);

            yield return new WaitForSeconds(0.5f);

            KKGameEntityUtils.PlayAnimation(animation, "Open", 0.0f, false);
            KKSoundMgr.PlaySeByAbName("base/PM_SE_Pokeball_Catch_Fail");

            yield return new WaitForSeconds(0.5f);

            Destroy(newBall);

            yield return new WaitForSeconds(0.1f);

            Hide(false);
            
            m_stateMachine.ChangeToPrevState();
            
            // Materials are reset by name. Any material whose name contains Body gets the diffuse
            // shader back; all others stay on the alpha shader, set to opaque white.
            for (int i = 0; i < m_SMRendererArr.Length; ++i)
            {
                if (!m_SMRendererArr[i].material.name.Contains("Body"))
                {
                    m_SMRendererArr[i].material.shader = Shader.Find("DH/Transparent/SimpleAlphaZon");
                    m_SMRendererArr[i].material.color = Color.white;
                }
                else
                {
                    m_SMRendererArr[i].material.shader = Shader.Find("DH/SimpleDiffuse");
                }
            }

            KKGOKillSelf.Create(eff, 0.5f);

            yield return new WaitForSeconds(0.5f);

            // A failed capture costs the current player's turn. The player entity is flagged to
            // skip and removed from the queue, after the failure effect has had 0.5 s to
            // disappear.
            KKBattleEntityManager.GetCurrPlayerEntity().SetSkipThisTurn(true);

            KKBattleEntityManager.RemoveCurrPlayerInQueue();
        }

        // This line runs after both branches; on success, the lock screen is hidden here a second
        // time.
        KKLockScreenWindow.Hide();
    }

    /// <summary>
    /// The four window callbacks each do nothing but set m_isCatchedProcFinished, which releases
    /// the wait loop in BeCatchedProc.
    /// </summary>
    private void RenamePM()
    {
        m_isCatchedProcFinished = true;
    }

    private void RenameFin()
    {
        m_isCatchedProcFinished = true;
    }

    private void RenameCancel()
    {
        m_isCatchedProcFinished = true;
    }

    private void FreePM()
    {
        m_isCatchedProcFinished = true;
    }

    /// <summary>
    /// Marks the battle state as being caught, then starts BeCatchedProc by name. A coroutine
    /// started from a string can be stopped with StopCoroutine using the same name.
    /// </summary>
    public void BeCatchedStateEnter()
    {
        SetBattleState(KKEntityBattleState.E_BE_CATCHING);

        StartCoroutine("BeCatchedProc");
    }

    /// <summary>
    /// Execute and Exit are empty because the coroutine drives the whole capture.
    /// </summary>
    public void BeCatchedStateExecute()
    {
    }

    public void BeCatchedStateExit()
    {
    }

    /// <summary>
    /// Returns false without reading the telegram.
    /// </summary>
    public bool BeCatchedStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
    #endregion

    #region use item
    /// <summary>
    /// This overload passes null as the skill. Only UsePpRecoverItem dereferences the skill, so an
    /// item with ppCoverType 1 must go through the three-argument form.
    /// </summary>
    public void UseItem(KKUIItemBaseItem itemInfo, KKItem.BattleUseType usingType)
    {
        UseItem(itemInfo, usingType, null);
    }

    public void UseItem(KKUIItemBaseItem itemInfo, KKItem.BattleUseType usingType, KKSkillInfo skillInfo)
    {
        bool isSucc = false;

        // The item is recorded as used and its count is lowered before any effect is tried. It is
        // therefore spent even when the helper refuses, for example on a dead character.
        KKBattleDataMgr.SharedInstance().UpdateUsingItem(itemInfo.m_localItem.m_id, 1);
        
        
        itemInfo.m_pbItem.itemCount--;

        // A count of 0 or less removes the stack from the item data manager. Because the decrement
        // runs first, a stack of 1 is removed on this use.
        if (0 >= itemInfo.m_pbItem.itemCount)
        {
            KKItemDataMgr.SharedInstance().RemovePbItem(itemInfo.m_pbItem);
        }
        
        Messenger.Broadcast(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL);
        
        // Using any item removes a DestinyBond buffer from this character, before the item's
        // effect is applied.
        RemoveBuffer(KKCharacterBuffer.BuffType.DestinyBond);
        
        // For HP/PP items, ppCoverType 1 restores one skill, 2 restores every active skill, and
        // any other value heals HP. Status items go to UseStatusRecoverItem. Any other use type
        // leaves isSucc false.
        switch (usingType)
        {
            case KKItem.BattleUseType.E_HP_PP:
                if (1 == itemInfo.m_localItem.m_medicineEffectInfo.m_ppCoverType)
                {
                    isSucc = UsePpRecoverItem(itemInfo, skillInfo);
                }
                else if (2 == itemInfo.m_localItem.m_medicineEffectInfo.m_ppCoverType)
                {
                    isSucc = UsePpRecoverItemToAllSkill(itemInfo);
                }
                else
                {
                    isSucc = UseHpRecoverItem(itemInfo);
                }
                break;
            case KKItem.BattleUseType.E_STATUS:
                isSucc = UseStatusRecoverItem(itemInfo);
                break;
        }
        
        // The turn skip is scheduled 2 seconds out whatever the outcome, while the success
        // broadcast below goes out immediately.
        KKTimerMgr.StartTimer(KKTimerID.E_DELAY_SKIP_THIS_TURN, 2.0f, PlayerSkipThisTurn);
        
        if (isSucc)
        {
            Messenger.Broadcast<KKCharacterEntity>(KKMacro.BATTLE_USE_ITEM_SUCC, this);
        }
    }

    private bool UseHpRecoverItem(KKUIItemBaseItem itemInfo)
    {
        // A dead character is refused: dialog 036 names the character and the item, and the method
        // returns false.
        if (IsDead())
        {
            Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_036"), m_characterName, itemInfo.m_localItem.m_name));

            return false;
        }

        int healNumber = itemInfo.m_localItem.m_medicineEffectInfo.m_hpCoverVal;

        // When hpCoverType is 2, m_hpCoverVal is read as a percent of default HP. A value of 50 on
        // 120 default HP heals about 60, and the int cast truncates any fraction. Only this branch
        // also checks statusRecover 6, which clears every exception debuff.
        if (2 == itemInfo.m_localItem.m_medicineEffectInfo.m_hpCoverType)
        {
            healNumber = (int)(healNumber * 0.01f * GetDefaultHp());

            AddCurrHp(healNumber);

            if (6 == itemInfo.m_localItem.m_medicineEffectInfo.m_statusRecover)
            {
                RemoveAllExceptionDebuff();
            }

            Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_034"), m_characterName, itemInfo.m_localItem.m_name));
        }
        else
        {
            // Any other hpCoverType heals the flat value. Dialog 033 shows that number.
            AddCurrHp(healNumber);

            Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_033"), m_characterName, itemInfo.m_localItem.m_name, healNumber));
        }

        return true;
    }

    private bool UsePpRecoverItem(KKUIItemBaseItem itemInfo, KKSkillInfo skillInfo)
    {
        if (IsDead())
        {
            Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_030"));

            return false;
        }

        int healNumber = itemInfo.m_localItem.m_medicineEffectInfo.m_ppCoverVal;
        
        // The PP gain is capped at the maximum. With 8 current, 10 restored and 15 maximum, the
        // result is 15. With 3 current, it is 13. A sum exactly equal to the maximum takes the
        // else branch and gives the same value.
        if (skillInfo.m_currPPVal + healNumber < skillInfo.m_maxPPVal)
        {
            skillInfo.m_currPPVal = skillInfo.m_currPPVal + healNumber;
        }
        else
        {
            skillInfo.m_currPPVal = skillInfo.m_maxPPVal;
        }

        Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_035"), m_characterName, itemInfo.m_localItem.m_name, skillInfo.m_name, healNumber));
        Messenger.Broadcast<long>(KKMacro.CST_BATTLE_UPDATE_PP, GetId());

        return true;
    }

    private bool UsePpRecoverItemToAllSkill(KKUIItemBaseItem itemInfo)
    {
        if (IsDead())
        {
            Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_030"));

            return false;
        }

        int healNumber = itemInfo.m_localItem.m_medicineEffectInfo.m_ppCoverVal;

        // Each active skill is capped against its own maximum. An empty list still shows the
        // dialog and returns true.
        foreach (KKSkillInfo skillInfo in m_activeSkillInfoList)
        {
            if (skillInfo.m_currPPVal + healNumber < skillInfo.m_maxPPVal)
            {
                skillInfo.m_currPPVal = skillInfo.m_currPPVal + healNumber;
            }
            else
            {
                skillInfo.m_currPPVal = skillInfo.m_maxPPVal;
            }
        }

        Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_046"), m_characterName, itemInfo.m_localItem.m_name, healNumber));
        Messenger.Broadcast<long>(KKMacro.CST_BATTLE_UPDATE_PP, GetId());

        return true;
    }

    private bool UseStatusRecoverItem(KKUIItemBaseItem itemInfo)
    {
        if (IsDead())
        {
            Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_030"));

            return false;
        }

        bool isSucc = false;

        // Any statusRecover value other than 6 cures one specific debuff.
        // FindExpceptionDebufferType gives the debuff, and the item's value must match it: 3 for
        // Poison or Burn, 2 for Freeze, 5 for Paralysis and 4 for Sleep. A mismatch, or a result
        // of 0 or less, leaves isSucc false and shows dialog 036.
        if (6 != itemInfo.m_localItem.m_medicineEffectInfo.m_statusRecover)
        {
            int debufferType = FindExpceptionDebufferType();

            // The cast happens before the check for a positive value. For 0, isSucc stays false,
            // so bufferType is never used for removal.
            KKCharacterBuffer.BuffType bufferType = (KKCharacterBuffer.BuffType)debufferType;

            if (0 < debufferType)
            {
                switch (bufferType)
                {
                    case KKCharacterBuffer.BuffType.Poison:
                    {
                        if (3 == itemInfo.m_localItem.m_medicineEffectInfo.m_statusRecover)
                        {
                            isSucc = true;
                        }
                    }
                        break;
                    case KKCharacterBuffer.BuffType.Burn:
                    {
                        if (3 == itemInfo.m_localItem.m_medicineEffectInfo.m_statusRecover)
                        {
                            isSucc = true;
                        }
                    }
                        break;
                    case KKCharacterBuffer.BuffType.Freeze:
                    {
                        if (2 == itemInfo.m_localItem.m_medicineEffectInfo.m_statusRecover)
                        {
                            isSucc = true;
                        }
                    }
                        break;
                    case KKCharacterBuffer.BuffType.Paralysis:
                    {
                        if (5 == itemInfo.m_localItem.m_medicineEffectInfo.m_statusRecover)
                        {
                            isSucc = true;
                        }
                    }
                        break;
                    case KKCharacterBuffer.BuffType.Sleep:
                    {
                        if (4 == itemInfo.m_localItem.m_medicineEffectInfo.m_statusRecover)
                        {
                            isSucc = true;
                        }
                    }
                        break;
                }
            }

            if (isSucc)
            {
                RemoveBuffer(bufferType);

                // The debuff is named through a localization key built from its int value,
                // BUFF_TYPE_ followed by that number.
                Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_037"), m_characterName, itemInfo.m_localItem.m_name, Localization.Get(string.Format("BUFF_TYPE_{0}", (int)bufferType))));
            }
            else
            {
                Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_036"), m_characterName, itemInfo.m_localItem.m_name));                
            }
        }
        else
        {   
            // A statusRecover of 6 clears every exception debuff. The dialog names only the type
            // returned by FindExpceptionDebufferType, and the clear runs whether or not a debuff
            // was found.
            int debufferType = FindExpceptionDebufferType();

            if (0 < debufferType)
            {
                Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_037"), m_characterName, itemInfo.m_localItem.m_name, Localization.Get(string.Format("BUFF_TYPE_{0}", (int)debufferType))));
            }
            else
            {
                Messenger.Broadcast<String>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_036"), m_characterName, itemInfo.m_localItem.m_name));                
            }

            RemoveAllExceptionDebuff();
        }

        return isSucc;
    }

    private void PlayerSkipThisTurn()
    {
        // Timer callback from UseItem. It records USE_ITEM with -1 and this character as the
        // player's command, then broadcasts that the player skips this turn.
        m_playerEntity.SetBattleCmdInfo(KKBattleActionType.USE_ITEM, -1, this);

        Messenger.Broadcast(KKMacro.BATTLE_PLAYER_SKIP_THIS_TURN);
    }  
    #endregion
}
