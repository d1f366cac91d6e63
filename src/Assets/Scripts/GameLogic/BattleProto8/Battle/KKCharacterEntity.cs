/*
 * Battle states for a character entity, as Enter/Execute/Exit/OnMessage callback groups that the
 * entity's state machine invokes. Each Enter records the battle state through SetBattleState and
 * may start a timed coroutine, which usually ends by calling m_stateMachine.ChangeState with a new
 * idle state. Coroutines are started by name, so the matching Exit can stop them by name before
 * they force a transition from a state that has already been left. The appear coroutines share the
 * cached m_appearEff. The stun state owns m_stunEffect, and the lazily fetched m_animation is used
 * throughout. Death runs in two stages: DeadStateEnter unregisters the entity, clears its buffs,
 * and starts a timed fade-and-hide sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protocol;
using MyStateMachine;

public partial class KKCharacterEntity : BaseGameEntity
{
#region New Version

#region BeHitted
    /// <summary>
    /// Stopping BeHittedWaiting before starting it again means a second hit during the wait
    /// restarts the coroutine instead of leaving two copies running.
    /// </summary>
    public void BeHittedStateEnter()
    {
        KKSoundMgr.PlaySeByAb(m_beHittedSoundEff);

        SetBattleState(KKEntityBattleState.E_BE_HITTED);
        StopCoroutine("BeHittedWaiting");
        StartCoroutine("BeHittedWaiting");
        // Only enemy-camp entities show their HP bar when hit; player entities leave theirs
        // unchanged here.
        if (m_eCamp == CampType.E_ENEMY)
        {
            ShowHpBar();
        }
        SetEmoji(KKCharacterDataMgr.EmojiType.E_PAIN);
    }

    public void BeHittedStateExecute()
    {

    }

    public void BeHittedStateExit()
    {
        // Stops the wait started on entry so that it does not keep running after another state
        // takes over.
        StopCoroutine("BeHittedWaiting");
    }

    public bool BeHittedStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
#endregion

#region Dead
    /// <summary>
    /// Death presentation after DeadStateEnter. It waits 1s, spawns a poke ball effect (a different
    /// prefab for enemies) and posts a death dialog line. It then waits 0.5s, hides the HP bar,
    /// plays the shout, fades the renderers, hides the entity, and deactivates the GameObject after
    /// a further 6s.
    /// </summary>
    IEnumerator DeadAndRemoveThePortrait()
    {
        yield return new WaitForSeconds(1);
        string effPath = "Effects/Common/PM_Eff_PokeBall_08";
        if (m_eCamp == CampType.E_ENEMY)
        {
            effPath = "Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_03";
        }

        GameObject eff = KKUtils.CreateGameObject(effPath, transform);
        eff.SetActive(true);
        KKGOKillSelf.Create(eff, 2.0f);
        // Player deaths use a single-name message. Enemy deaths use the two-name format only when
        // a master name is present, and fall back to the single-name one otherwise.
        if (m_eCamp == CampType.E_PLAYER)
        {
            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_021"),
                m_characterName));
        }
        else
        {
            if (!string.IsNullOrEmpty(m_mastersName))
            {
                Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_047"),
                    m_mastersName, m_characterName));
            }
            else
            {
                Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_005"),
                    m_characterName));
            }
        }

        yield return new WaitForSeconds(0.5f);

        Messenger.Broadcast<KKCharacterEntity, bool>(KKMacro.CST_BATTLE_SHOW_HP_BAR, this, false);
        // The d3 format zero-pads the index to three digits, so index 7 plays "Shout/007" and 151
        // plays "Shout/151".
        KKSoundMgr.PlaySeByAbName(string.Format("Shout/{0:d3}", m_localCharacter.m_pokeIndexId));

        if (m_SMRendererArr != null && m_SMRendererArr.Length > 0)
        {
            for (int i = 0; i < m_SMRendererArr.Length; ++i)
            {
                // The shader is swapped and the colour reset to opaque white first, so the alpha
                // fade below starts from fully visible.
                m_SMRendererArr[i].material.shader = Shader.Find("DH/Transparent/SimpleAlphaZon");
                m_SMRendererArr[i].material.color = Color.white;
            }

            float lerpingTime = 0.0f;
            Color srcColor = Color.white;
            Color destColor = Color.white;
            destColor.a = 0.0f;
            Color lerpedColor = srcColor;
            // The timer grows by twice the frame time, so the fade takes about 0.5s; at 60 fps
            // each frame adds about 0.033, roughly 30 frames. The colour written in each pass was
            // computed in the previous pass, so the first frame writes white. The loop breaks as
            // soon as the timer passes 1, so the last alpha written comes from a value no greater
            // than 1.
            while (true)
            {
                lerpingTime += Time.deltaTime * 2f;
                for (int i = 0; i < m_SMRendererArr.Length; ++i)
                {
                    m_SMRendererArr[i].material.color = lerpedColor;
                }
                lerpedColor = Color.Lerp(srcColor, destColor, lerpingTime);
                if (lerpingTime > 1.0f)
                {
                    break;
                }
                yield return null;
            }
        }

        // The null check sits in the loop condition, so nothing runs when there is no renderer
        // array. The colours go back to opaque white just before Hide(true).
        for (int i = 0; m_SMRendererArr != null && i < m_SMRendererArr.Length; ++i)
        {
            m_SMRendererArr[i].material.color = Color.white;
        }

        this.Hide(true);

        // The object stays active but hidden for 6s before it is deactivated.
        yield return new WaitForSeconds(6f);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Order matters here. The state is set and the shadow hidden first. Substitute and transform
    /// avatars are then reverted before the dead animation plays. The entity leaves the attacker
    /// queue, and is announced as dead, before KKBattleEntityManager.RemoveEntity drops it. Buffs
    /// it created on enemies, its current skill and its own buffers are cleared before the death
    /// coroutine starts.
    /// </summary>
    public void DeadStateEnter()
    {
        SetBattleState(KKEntityBattleState.E_DEAD);
        if(m_shadow != null)
        {
            m_shadow.gameObject.SetActive(false);
        }
        if (IsHaveSubstitute())
        {
            RecoverSubstituteAvatar();
        }
        if (IsTransformStatus())
        {
            ResetToSelfFromTransform();
        }
        KKGameEntityUtils.PlayAnimation(m_animation, "dead", 0.2f, false);
        SetEmoji(KKCharacterDataMgr.EmojiType.E_PAIN);
        KKBattleEntityManager.RemoveAttackerQueueByEntity(this);

        Messenger.Broadcast<KKCharacterEntity>(KKMacro.CST_I_AM_DEAD, this);

        if (m_eCamp == CampType.E_PLAYER)
        {
            // Only player entities update a UI slot, which is keyed by m_cardInfo.id.
            Messenger.Broadcast<long, KKUICharacterBattleSlot.State>(KKMacro.CST_BATTLE_UPDATE_PM_SLOT_STATE,
                m_cardInfo.id, KKUICharacterBattleSlot.State.E_DEAD);
        }

        KKBattleEntityManager.RemovePassiveSkillBuff(this, m_eCamp);

        KKBattleEntityManager.RemoveEntity(this);
        // Runs after RemoveEntity, so the enemy list is fetched from the manager for this entity's
        // camp after it has been unregistered.
        HandleBuffInEnemyWhenDead();
        SetCurrentSkill(null);
        ClearAllBuffers();
        StartCoroutine("DeadAndRemoveThePortrait");
    }

    //Remove the partially trapped buffs I put on enemies when I am dead
    private void HandleBuffInEnemyWhenDead()
    {
        List<KKCharacterEntity> enemyList = KKBattleEntityManager.GetFightingEnemyList(m_eCamp);
        for (int i = 0, count = enemyList.Count; i < count; ++i)
        {
            KKCharacterEntity enemy = enemyList[i];
            KKPartiallyTrappedBuffer buffer = (KKPartiallyTrappedBuffer)enemy.FindBuffer(KKCharacterBuffer.BuffType.PartiallyTrapped);
            if(buffer != null && buffer.m_creator == this)
            {
                enemy.RemoveBuffer(KKCharacterBuffer.BuffType.PartiallyTrapped);
            }
        }
    }

    public void DeadStateExecute()
    {

    }

    public void DeadStateExit()
    {
        
    }

    public bool DeadStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
#endregion

#region Stoned
/// <summary>
/// Records the turn counter at entry and polls it once per frame. The entity returns to idle only
/// after GetTurnCount exceeds the recorded value; for example, turned to stone on turn 3, it
/// returns to idle when the count becomes 4.
/// </summary>
IEnumerator RunStoneState()
    {
        int oldTurn = KKBattleEntityManager.GetTurnCount();
        while (true)
        {
            if (oldTurn < KKBattleEntityManager.GetTurnCount())
            {
                break;
            }
            yield return null;
        }

        m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
    }

    /// <summary>
    /// The animation is paused for the whole state. The coroutine is stopped and restarted, so
    /// entering stone again resets the recorded turn to the current one.
    /// </summary>
    public void StoneStateEnter()
    {
        KKGameEntityUtils.PauseAnimation(m_animation);
        SetBattleState(KKEntityBattleState.E_STONE);
        StopCoroutine("RunStoneState");
        StartCoroutine("RunStoneState");

        KKFloatingText.CreateFloatingText(transform.parent, "[ff0000]Stone[-]", GetFloatingTextPos(), 2.0f);
    }

    public void StoneStateExecute()
    {
        
    }

    /// <summary>
    /// Stopping the coroutine prevents a later turn change from forcing idle after stone has ended
    /// some other way. The animation paused on entry resumes here.
    /// </summary>
    public void StoneStateExit()
    {
        StopCoroutine("RunStoneState");
        KKGameEntityUtils.ResumeAnimation(m_animation);
    }

    public bool StoneStateOnMessage(Telegram telegram)
    {
        // A telegram with id 31001 ends stone early. The method returns true to report the message
        // handled, and false for every other id.
        if (telegram.mMsgId == 31001)
        {
            KKFloatingText.CreateFloatingText(transform.parent, "[ff0000]recove my Stone[-]", GetFloatingTextPos(), 2.0f);
            m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
            return true;
        }

        return false;
    }
#endregion

#region Stun
    /// <summary>
    /// Fixed-length timer: after 6s it switches to idle and only then shows the floating text.
    /// </summary>
    IEnumerator RunStunState()
    {
        yield return new WaitForSeconds(6f);

        m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());

        KKFloatingText.CreateFloatingText(transform.parent, "[ff0000]Stun[-]", GetFloatingTextPos(), 2.0f);
    }

    public void StunStateEnter()
    {
        SetBattleState(KKEntityBattleState.E_STUN);
        PlayAnimation("stun", 0f, true);
        // Each entry instantiates a new effect under m_effectRoot at head-buff height.
        // StunStateExit destroys it and nulls the field, so one effect exists per stay in the
        // state.
        m_stunEffect = (GameObject)GameObject.Instantiate(Resources.Load("Effects/Monsters/SH_Eff_SLM/SH_Eff_SLM_NormalSkill_03"));
        m_stunEffect.transform.parent = m_effectRoot.transform;
        m_stunEffect.transform.localPosition = new Vector3(0f, GetHeadBuffEffHeight(), 0f);
        m_stunEffect.transform.localScale = Vector3.one;
    }

    public void StunStateExecute()
    {

    }

    public void StunStateExit()
    {
        GameObject.Destroy(m_stunEffect);
        m_stunEffect = null;
    }

    public bool StunStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
#endregion

#region Numb
    /// <summary>
    /// Numb starts no coroutine and handles no message, so leaving it depends on a ChangeState call
    /// from elsewhere.
    /// </summary>
    public void NumbStateEnter()
    {
        SetBattleState(KKEntityBattleState.E_NUMB);
        PlayAnimation("idle", 0.2f, true);
        SetEmoji(KKCharacterDataMgr.EmojiType.E_SAD);
    }

    public void NumbStateExecute()
    {

    }

    public void NumbStateExit()
    {
    }

    public bool NumbStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
#endregion

#region Sleep
    IEnumerator RunSleepState()
    {
        // Same shape as RunStunState: a fixed 6s wait, then a switch to idle.
        yield return new WaitForSeconds(6f);

        m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());

        KKFloatingText.CreateFloatingText(transform.parent, "[ff0000]Stun[-]", GetFloatingTextPos(), 2.0f);
    }

    public void SleepStateEnter()
    {
        SetBattleState(KKEntityBattleState.E_SLEEP);
    }

    public void SleepStateExecute()
    {

    }

    /// <summary>
    /// Resumes the animation on exit; SleepStateEnter itself does not pause it.
    /// </summary>
    public void SleepStateExit()
    {
       KKGameEntityUtils.ResumeAnimation(m_animation);
    }

    public bool SleepStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
#endregion

#region Frozen
    /// <summary>
    /// Frozen pauses the animation on entry and FrozenStateExit resumes it. Neither callback here
    /// starts a timer, so the state lasts until something else changes it.
    /// </summary>
    public void FrozenStateEnter()
    {
        KKGameEntityUtils.PauseAnimation(m_animation);
        SetBattleState(KKEntityBattleState.E_FROZEN);
    }

    public void FrozenStateExecute()
    {

    }

    public void FrozenStateExit()
    {
        StopCoroutine("RunFrozenState");
        KKGameEntityUtils.ResumeAnimation(m_animation);
    }

    public bool FrozenStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
#endregion

#region Silence
    public void SilenceStateEnter()
    {
        SetBattleState(KKEntityBattleState.E_SILENCE);
    }

    public void SilenceStateExecute()
    {

    }

    public void SilenceStateExit()
    {
        StopCoroutine("RunSilenceState");
    }

    public bool SilenceStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
#endregion

#region MoveAhead
    /// <summary>
    /// Completion callback for MoveToPosition. It ignores the owner argument and returns the entity
    /// to idle.
    /// </summary>
    void MoveAheadFinished(GameObject owner)
    {
        m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
    }

    /// <summary>
    /// Fetches the Animation component from m_avatar only when it is not cached yet, then loops the
    /// move clip. It passes 5f, the target and MoveAheadFinished to MoveToPosition, which ends the
    /// state.
    /// </summary>
    public void MoveAheadStateEnter(Vector3 targetPos)
    {
        if (m_animation == null)
        {
            m_animation = m_avatar.GetComponent<Animation>();
        }
        
        SetBattleState(KKEntityBattleState.E_MOVE_AHEAD);
        KKGameEntityUtils.PlayAnimation(m_animation, "move", 0.2f, true);
        MoveToPosition(5f, targetPos, MoveAheadFinished);
    }

    public void MoveAheadStateExecute()
    {

    }

    public void MoveAheadStateExit()
    {
    }

    public bool MoveAheadStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
#endregion

#region Victory
    /// <summary>
    /// StartCoroutine runs the first step at once, in the same frame that VictoryStateEnter called
    /// PlayAnimation. The loop then exits on the first frame in which "speact" is no longer
    /// playing, and the entity goes to idle.
    /// </summary>
    IEnumerator VictoryProc()
    {
        while (true)
        {
            if (!m_animation.IsPlaying("speact"))
            {
                break;
            }
            yield return null;
        }

        m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
    }

    public void VictoryStateEnter()
    {
        SetBattleState(KKEntityBattleState.E_VICTORY);
        Messenger.Broadcast<KKMainCameraController.AnimationType>(KKMacro.BATTLE_DO_CAMERA_ANIM,
            KKMainCameraController.AnimationType.E_VICTORY);

        // As in DeadStateEnter, substitute and transform avatars are reverted before the victory
        // animation is played.
        if (IsHaveSubstitute())
        {
            RecoverSubstituteAvatar();
        }
        if (IsTransformStatus())
        {
            ResetToSelfFromTransform();
        }

        KKGameEntityUtils.PlayAnimation(m_animation, "speact", 0.3f, false);
        StartCoroutine("VictoryProc");
    }

    public void VictoryStateExecute()
    {

    }

    public void VictoryStateExit()
    {

    }

    public bool VictoryStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
#endregion

#region Appear
    /// <summary>
    /// Timeline of about 2.1s. The dialog text depends on whether a master name exists, followed by
    /// a 0.3s wait, the appear effect, a 0.8s wait, the HP bar and unhide, then a 1s wait. The
    /// throw sound and the shout play only when there is a master; a wild enemy appears silently.
    /// </summary>
    IEnumerator EnemyAppearProc()
    {
        bool haveMaster = false;
        if (!string.IsNullOrEmpty(m_mastersName))
        {
            haveMaster = true;
            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_011"), m_mastersName, m_characterName));
        }
        else
        {
            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_004"),
                m_characterName));
        }

        yield return new WaitForSeconds(0.3f);

        // m_appearEff is created only once per entity and shared with the other appear coroutines.
        // An entity keeps whichever prefab was instantiated on its first appearance.
        if (m_appearEff == null)
        {
            m_appearEff = (GameObject)GameObject.Instantiate(Resources.Load("Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_04"));
            m_appearEff.transform.parent = transform;
            m_appearEff.transform.localPosition = Vector3.zero;
            m_appearEff.transform.localScale = Vector3.one;
        }

        m_appearEff.SetActive(true);
        if (haveMaster)
        {
            KKSoundMgr.PlaySeByAbName("base/PM_SE_Pokeball_Throw");
        }

        yield return new WaitForSeconds(0.8f);

        Messenger.Broadcast<KKCharacterEntity, bool>(KKMacro.CST_BATTLE_SHOW_HP_BAR, this, true);

        this.Hide(false);
        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0f, true);

        yield return new WaitForSeconds(1f);

        if (haveMaster)
        {
            KKSoundMgr.PlaySeByAbName(string.Format("Shout/{0:d3}", m_localCharacter.m_pokeIndexId));
        }

        m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
    }

    IEnumerator OurSideAppearProc()
    {
        Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_001"),
            m_characterName));
        // The camera mode is stored as a number on m_localCharacter and cast to PositionMode. A
        // switch is broadcast only when it differs from the current static mode.
        if (KKMainCameraController.m_staCurrPositionMode != (KKMainCameraController.PositionMode)m_localCharacter.m_battleCameraMode)
        {
            Messenger.Broadcast<KKMainCameraController.PositionMode>(KKMacro.BATTLE_CAMERA_SWITCH_POSITION_MODE,
                (KKMainCameraController.PositionMode)m_localCharacter.m_battleCameraMode);
        }

        yield return new WaitForSeconds(0.3f);

        if (m_appearEff == null)
        {
            m_appearEff = (GameObject)GameObject.Instantiate(Resources.Load("Effects/Common/PM_Eff_PokeBall/PM_Eff_PokeBall_01"));
            m_appearEff.transform.parent = transform;
            m_appearEff.transform.localPosition = Vector3.zero;
            m_appearEff.transform.localScale = Vector3.one;
        }

        m_appearEff.SetActive(true);

        // The player side always plays the throw sound and the shout, unlike the enemy path, which
        // depends on a master name.
        KKSoundMgr.PlaySeByAbName("base/PM_SE_Pokeball_Throw");

        yield return new WaitForSeconds(0.8f);

        Messenger.Broadcast<KKCharacterEntity, bool>(KKMacro.CST_BATTLE_SHOW_HP_BAR, this, true);

        this.Hide(false);
        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0f, true);

        yield return new WaitForSeconds(1f);

        KKSoundMgr.PlaySeByAbName(string.Format("Shout/{0:d3}", m_localCharacter.m_pokeIndexId));

        m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());
    }

    /// <summary>
    /// Initialises components, hides the entity and flags m_isFirstAppear before announcing it with
    /// BATTLE_SHOW_CHARACTER. The coroutine chosen by camp unhides it later.
    /// </summary>
    public void AppearStateEnter()
    {
        InitCom(false);

        this.Hide(true);
        SetBattleState(KKEntityBattleState.E_APPEAR);
        m_isFirstAppear = true;
        Messenger.Broadcast<KKCharacterEntity>(KKMacro.BATTLE_SHOW_CHARACTER, this);

        if (m_animation == null)
        {
            m_animation = m_avatar.GetComponent<Animation>();
        }

        if(m_eCamp == CampType.E_PLAYER)
        {
            StartCoroutine("OurSideAppearProc");
        }
        else
        {
            StartCoroutine("EnemyAppearProc");
        }
    }

    public void AppearStateExecute()
    {

    }

    public void AppearStateExit()
    {

    }

    public bool AppearStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
    #endregion

#region Appear in field battle
    /// <summary>
    /// Field variant: the effect prefab path comes from the current instance info, and the effect
    /// is parented to transform.parent rather than the entity. The entity is unhidden at once.
    /// After 3.6s the dialog, UI camera and HP bar follow; after 1 more second the entity goes idle
    /// and the effect is deactivated for reuse.
    /// </summary>
    IEnumerator EnemyFieldAppearProc()
    {
        if (m_appearEff == null)
        {
            m_appearEff = (GameObject)GameObject.Instantiate(Resources.Load(KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_fieldAppearEffPath));
            m_appearEff.transform.parent = transform.parent;
            m_appearEff.transform.localPosition = Vector3.zero;
            m_appearEff.transform.localScale = Vector3.one;
        }

        m_appearEff.SetActive(true);

        this.Hide(false);
        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0f, true);

        yield return new WaitForSeconds(3.6f);

        Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_004"), m_characterName));

        Messenger.Broadcast<bool>(KKMacro.CST_BATTLE_ACTIVE_UI_CAMERA, true);

        Messenger.Broadcast<KKCharacterEntity, bool>(KKMacro.CST_BATTLE_SHOW_HP_BAR, this, true);

        yield return new WaitForSeconds(1f);

        m_stateMachine.ChangeState(new KKCharacterEntity_IdleState());

        m_appearEff.SetActive(false);
    }

    /// <summary>
    /// Same setup as AppearStateEnter, but without the BATTLE_SHOW_CHARACTER broadcast. It always
    /// runs the enemy field sequence, whatever the camp.
    /// </summary>
    public void FieldAppearStateEnter()
    {
        InitCom(false);

        this.Hide(true);
        SetBattleState(KKEntityBattleState.E_APPEAR);
        m_isFirstAppear = true;

        if (m_animation == null)
        {
            m_animation = m_avatar.GetComponent<Animation>();
        }

        StartCoroutine("EnemyFieldAppearProc");
    }

    public void FieldAppearStateExecute()
    {

    }

    public void FieldAppearStateExit()
    {

    }

    public bool FieldAppearStateOnMessage(KKCharacterEntity entity, Telegram telegram)
    {
        return false;
    }
#endregion

    /// <summary>
    /// The action type is reset only after ChangeState returns, so anything ChangeState runs
    /// synchronously still sees the previous value.
    /// </summary>
    public void DoBattleAction()
    {
        m_stateMachine.ChangeState(new KKCharacterEntity_ActiveSkillState());
        m_battleActionType = KKBattleActionType.DO_NOTHING;
    }
#endregion
}
