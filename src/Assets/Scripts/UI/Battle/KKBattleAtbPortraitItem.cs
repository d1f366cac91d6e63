/*
 * A queue portrait that slides along a track as its owner's normal-attack timer fills, then steps
 * aside while the owner's turn is resolved. Create instantiates the prefab, and Awake runs during
 * that call, subscribing to Messenger events and building the skill-ready effects. Create then
 * calls Show to bind the owner, and Unity's Start launches DoProc, a state machine that advances
 * one step per frame. Portraits coordinate through the pause broadcast: one that arrives pauses
 * the others, which tell it apart by m_id, and it unpauses them when it resets or is destroyed
 * while holding the turn. A separate countdown coroutine and click handler rate a super-skill tap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KKBattleAtbPortraitItem : MonoBehaviour
{
    /// <summary>
    /// The usual cycle is MOVING, ARRIVED, DISAPPEARING, then WAITING_BATTLE (player owner, manual
    /// play) or FINISHED, then back to MOVING. PAUSE freezes movement while another portrait holds
    /// the turn.
    /// </summary>
    public enum State
    {
        E_STATE_INIT,
        E_STATE_PAUSE,
        E_STATE_MOVING,
        E_STATE_ARRIVED,
        E_STATE_DISAPPEARING,
        E_STATE_WAITING_BATTLE,
        E_STATE_FINISHED,
        E_STATE_MAX,
    }

    /// <summary>
    /// Shared by all portraits; each Awake takes the next value, so every live portrait has a
    /// distinct m_id for the pause broadcast.
    /// </summary>
    static int m_idCount = 0;
    /// <summary>
    /// End x of the track. The position is this times the timer percent, so 50% gives x = 193 and
    /// only 100% reaches 386.
    /// </summary>
    private const float CST_X_SHIFT = 386f;
    /// <summary>
    /// Length of the tap window in seconds, and the divisor that turns time left into the button's
    /// shrink factor.
    /// </summary>
    private const float CST_DEFAULT_QTE_LEFT_TIME = 1.0f;

    [HideInInspector]
    public KKCharacterEntity m_owner;
    public UISprite m_portrait;
    public UISprite m_flagSprite;
    public UISprite m_frameSprite;
    public GameObject m_superSkillQte;
    public UILabel m_name;
    public GameObject m_upArrow;
    public GameObject m_downArrow;
    public GameObject m_normalSkillEff;
    public GameObject m_superSkillEff;
    public GameObject m_combineSkillEff;
    public GameObject m_deathEff;
    public GameObject m_actionReadyEff;

    /// <summary>
    /// Both targets lie 74 units past the track end. Player portraits drop 28 units and enemy
    /// portraits rise 28.
    /// </summary>
    Vector3 m_playerDisappearPos = new Vector3(460f, -28f, 0f);
    Vector3 m_enemyDisappearPos = new Vector3(460f, 28f, 0f);

    /// <summary>
    /// Counts down during the tap window; the click handler reads it to grade the tap.
    /// </summary>
    float m_sSkillQteLeftTime = CST_DEFAULT_QTE_LEFT_TIME;
    /// <summary>
    /// Holds Time.timeScale from before the tap window so it can be restored on timeout or click.
    /// </summary>
    float m_scaleTime = CST_DEFAULT_QTE_LEFT_TIME;

    public int m_queueIndex;
    private int m_id;
    /// <summary>
    /// The effect holder currently shown, if any. It lets hide/show and scaling act on one holder
    /// without checking skill state again.
    /// </summary>
    private GameObject m_currActiveEff;

    public State m_eState;

	private void Awake()
	{
        // Each subscription has a matching removal in OnDestroy; a handler left registered would
        // keep receiving events after the object is gone.
        Messenger.AddListener<bool, int>(KKMacro.CST_ATB_PAUSE, PauseEvent);
        Messenger.AddListener<KKCharacterEntity>(KKMacro.CST_ATB_ITEM_UPDATE_EFF_STATE, UpdateSkillEffState);
        Messenger.AddListener<int, KKCharacterEntity>(KKMacro.CST_ATB_DO_SKILL_EVENT, CheckSkillEvent);
        Messenger.AddListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, HideEffects);
        Messenger.AddListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI_AND_MAP, HideEffects);

        m_id = m_idCount++;

        // Taps on the super-skill button go to SSkillQteOnClick.
        UIEventListener.Get(m_superSkillQte).onClick = this.SSkillQteOnClick;

        // Eight effect prefabs are each parented under one of four holders at zero offset and unit
        // scale. Toggling a holder therefore shows or hides both of its effects together.
        var normalEffs = Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_BattleUI_combineSkillReady_01")) as GameObject;
        normalEffs.transform.parent = m_combineSkillEff.transform;
        normalEffs.transform.localPosition = Vector3.zero;
        normalEffs.transform.localScale = Vector3.one;

        normalEffs = Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_BattleUI_combineSkillReady_02")) as GameObject;
        normalEffs.transform.parent = m_combineSkillEff.transform;
        normalEffs.transform.localPosition = Vector3.zero;
        normalEffs.transform.localScale = Vector3.one;

        normalEffs = Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_BattleUI_speSkillReady_01")) as GameObject;
        normalEffs.transform.parent = m_superSkillEff.transform;
        normalEffs.transform.localPosition = Vector3.zero;
        normalEffs.transform.localScale = Vector3.one;

        normalEffs = Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_BattleUI_speSkillReady_02")) as GameObject;
        normalEffs.transform.parent = m_superSkillEff.transform;
        normalEffs.transform.localPosition = Vector3.zero;
        normalEffs.transform.localScale = Vector3.one;

        normalEffs = Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_BattleUI_normalSkillReady_01")) as GameObject;
        normalEffs.transform.parent = m_normalSkillEff.transform;
        normalEffs.transform.localPosition = Vector3.zero;
        normalEffs.transform.localScale = Vector3.one;

        normalEffs = Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_BattleUI_normalSkillReady_02")) as GameObject;
        normalEffs.transform.parent = m_normalSkillEff.transform;
        normalEffs.transform.localPosition = Vector3.zero;
        normalEffs.transform.localScale = Vector3.one;

        normalEffs = Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_BattleUI_actionReady_01")) as GameObject;
        normalEffs.transform.parent = m_actionReadyEff.transform;
        normalEffs.transform.localPosition = Vector3.zero;
        normalEffs.transform.localScale = Vector3.one;

        normalEffs = Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_BattleUI_actionReady_02")) as GameObject;
        normalEffs.transform.parent = m_actionReadyEff.transform;
        normalEffs.transform.localPosition = Vector3.zero;
        normalEffs.transform.localScale = Vector3.one;
	}

    /// <summary>
    /// If the portrait dies while ARRIVED, DISAPPEARING, WAITING_BATTLE or FINISHED, it still holds
    /// the pause on the other portraits. It broadcasts unpause so they do not stay frozen.
    /// </summary>
    private void OnDestroy()
    {
        Messenger.RemoveListener<bool, int>(KKMacro.CST_ATB_PAUSE, PauseEvent);
        Messenger.RemoveListener<int, KKCharacterEntity>(KKMacro.CST_ATB_DO_SKILL_EVENT, CheckSkillEvent);
        Messenger.RemoveListener<KKCharacterEntity>(KKMacro.CST_ATB_ITEM_UPDATE_EFF_STATE, UpdateSkillEffState);
        Messenger.RemoveListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, HideEffects);
        Messenger.RemoveListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI_AND_MAP, HideEffects);
        if (m_eState == State.E_STATE_FINISHED || m_eState == State.E_STATE_ARRIVED
            || m_eState == State.E_STATE_DISAPPEARING || m_eState == State.E_STATE_WAITING_BATTLE)
        {
            Messenger.Broadcast<bool, int>(KKMacro.CST_ATB_PAUSE, false, m_id);
        }
    }

    // Use this for initialization
    void Start()
    {
        // The flag stays hidden until ShowFlag enables it for this owner.
        m_flagSprite.enabled = false;
        Run();
    }

    /// <summary>
    /// While FINISHED, a hide request still hides the current effect, but a show request is
    /// ignored. In every other state the effect follows the request.
    /// </summary>
    void HideEffects(bool hide, bool hideDroppingItem)
    {
        if (m_eState == State.E_STATE_FINISHED)
        {
            if(hide)
                KKUtils.ActiveGameObject(m_currActiveEff, !hide);            
        }
		else
		{
			KKUtils.ActiveGameObject(m_currActiveEff, !hide);
		}

		// Dropping the reference means later hide/show and scale changes no longer touch the
		// action-ready holder.
		if (m_currActiveEff == m_actionReadyEff)
			m_currActiveEff = null;
    }

    /// <summary>
    /// Acts only for this portrait's owner. Events 1 and 3 send message 100001 with 1 and 2
    /// respectively, event 2 sends 100002 with true, and any other id, such as the 0 used by auto
    /// play, sends 100001 with 3.
    /// </summary>
    void CheckSkillEvent(int eventId, KKCharacterEntity entity)
    {
        if (entity == m_owner)
        {
            if (eventId == 1)
            {
                MyStateMachine.EntityMessageManager.SendMsg(0, m_owner.GetId(), 100001, 1);
            }
            else if (eventId == 2)
            {
                MyStateMachine.EntityMessageManager.SendMsg(0, m_owner.GetId(), 100002, true);
            }
            else if (eventId == 3)
            {
                MyStateMachine.EntityMessageManager.SendMsg(0, m_owner.GetId(), 100001, 2);
            }
            else
            {
                MyStateMachine.EntityMessageManager.SendMsg(0, m_owner.GetId(), 100001, 3);
            }
        }
    }

    /// <summary>
    /// Leaves exactly one of the three skill holders active for the three listed types and records
    /// it as current.
    /// </summary>
    void ActiveEffByType(KKSkillInfo.SkillType type)
    {
        switch (type)
        {
            case KKSkillInfo.SkillType.E_NORMAL_SKILL:
                m_normalSkillEff.SetActive(true);
                m_superSkillEff.SetActive(false);
                m_combineSkillEff.SetActive(false);
                m_currActiveEff = m_normalSkillEff;
                break;
            case KKSkillInfo.SkillType.E_SUPER_SKILL:
                m_normalSkillEff.SetActive(false);
                m_superSkillEff.SetActive(true);
                m_combineSkillEff.SetActive(false);
                m_currActiveEff = m_superSkillEff;
                break;
            case KKSkillInfo.SkillType.E_COMBINATION_SKILL:
                m_normalSkillEff.SetActive(false);
                m_superSkillEff.SetActive(false);
                m_combineSkillEff.SetActive(true);
                m_currActiveEff = m_combineSkillEff;
                break;
            default:
                Debug.LogError("ATB Portrait, ActiveEffByType");
                break;
        }

        // When the battle UI is hidden, the chosen holder is still recorded but turned off again,
        // so HideEffects can show it later.
        if(KKBattleUICtrl.m_staIsHide)
        {
            m_currActiveEff.SetActive(false);
        }
        // Resets the scale, because arriving at the disappear point enlarges the current effect to
        // 1.3.
        if(m_currActiveEff!=null)
        {
            m_currActiveEff.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Also hides the action-ready holder, which ActiveEffByType leaves alone.
    /// </summary>
    public void UnactiveSkillEffs()
    {
        m_normalSkillEff.SetActive(false);
        m_superSkillEff.SetActive(false);
        m_combineSkillEff.SetActive(false);
        m_actionReadyEff.SetActive(false);
        m_currActiveEff = null;
    }

    /// <summary>
    /// Ignores its own broadcasts. Any other portrait not ARRIVED or FINISHED switches to PAUSE on
    /// pause and to MOVING on unpause.
    /// </summary>
    void PauseEvent(bool isPause, int id)
    {
        if (id == m_id)
        {
            return;
        }

        if (m_eState != State.E_STATE_ARRIVED && m_eState != State.E_STATE_FINISHED)
        {
            if (isPause)
            {
                m_eState = State.E_STATE_PAUSE;
            }
            else
            {
                m_eState = State.E_STATE_MOVING;
            }
        }
    }

    public void Run()
    {
        m_eState = State.E_STATE_MOVING;        
        // Started by name. Each call starts another DoProc loop.
        StartCoroutine("DoProc");
    }

    /// <summary>
    /// Runs one switch step per frame until the object is destroyed; the yield at the bottom of the
    /// loop spaces the steps.
    /// </summary>
    private IEnumerator DoProc()
    {
        Vector3 disappearPos = Vector3.zero;
        // True at the start of each lap, so skill effects are refreshed once, on the first frame
        // the timer actually advances.
        bool isStartMoving = true;

        while (true)
        {
            switch (m_eState)
            {
                case State.E_STATE_MOVING:
                    // Advances only when the owner is not in an abnormal state and the battle has
                    // started. Otherwise the portrait holds its place for that frame.
                    if (!m_owner.IsInAbnormal() && KKBattleEntityManager.IsBattleStarted())
                    {
                        m_owner.m_normalAttackAT.Run();
                        if (isStartMoving)
                        {
                            isStartMoving = false;
                            UpdateSkillEffState(m_owner);
                        }
                        // The position is recomputed from the timer percent each frame, not
                        // accumulated. A timer at 25% puts the portrait at x = 96.5.
                        transform.localPosition = new Vector3(CST_X_SHIFT * m_owner.m_normalAttackAT.GetRunningPercent(), 0f, 0f);
                        // Exact comparison, so arrival depends on the percent reaching exactly 1,
                        // giving x = 386.
                        if (transform.localPosition.x == CST_X_SHIFT)
                        {
                            m_eState = State.E_STATE_ARRIVED;
                            // A dead owner arrives without pausing the other portraits.
                            if (m_owner.GetBattleState() != KKEntityBattleState.E_DEAD)
                            {
                                Messenger.Broadcast<bool, int>(KKMacro.CST_ATB_PAUSE, true, m_id);
                            }
                        }
                    }
                    break;
                // ARRIVED lasts a single frame before moving aside.
                case State.E_STATE_ARRIVED:
                    m_eState = State.E_STATE_DISAPPEARING;
                    break;
                case State.E_STATE_DISAPPEARING:
                    if (m_owner.GetCampType() == KKCharacterEntity.CampType.E_PLAYER)
                    {
                        disappearPos = m_playerDisappearPos;
                        m_downArrow.SetActive(false);
                    }
                    else
                    {
                        disappearPos = m_enemyDisappearPos;
                        m_upArrow.SetActive(false);
                    }
                    // Moves 200 units per second. From (386,0) to (460,-28) is about 79 units, so
                    // roughly 0.4 seconds.
                    transform.localPosition = Vector3.MoveTowards(transform.localPosition, disappearPos, 200 * Time.deltaTime);
                    if (transform.localPosition == disappearPos)
                    {
                        // Only a player owner in manual play waits for input. Enemies and auto
                        // play go straight to FINISHED.
                        if (m_owner.GetCampType() == KKCharacterEntity.CampType.E_PLAYER && !KKBattleEntityManager.m_staIsAutoPlay)
                        {
                            m_eState = State.E_STATE_WAITING_BATTLE;
                        }
                        else
                        {
                            m_eState = State.E_STATE_FINISHED;
                        }
                        if (m_owner.GetCampType() == KKCharacterEntity.CampType.E_PLAYER)
                        {
                            // Switches to the enlarged turn look: flag 140, portrait 58, current
                            // effect 1.3. FINISHED restores the smaller sizes.
                            m_frameSprite.spriteName = "battle_ui_queue_player_frame_02";
                        }
                        else
                        {
                            m_frameSprite.spriteName = "battle_ui_queue_enemy_frame_01";
                        }
                        m_frameSprite.MakePixelPerfect();
                        m_flagSprite.width = 140;
                        m_flagSprite.height = 140;
                        m_portrait.width = 58;
                        m_portrait.height = 58;

                        if(m_currActiveEff!=null)
                        {
                            m_currActiveEff.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
                        } 
                    }
                    break;
                case State.E_STATE_WAITING_BATTLE:
                    if (m_owner.GetCampType() == KKCharacterEntity.CampType.E_PLAYER)
                    {
                        // A player owner in the pre-QTE super-skill state ends the wait. Manual
                        // play hands off through the broadcast; auto play picks the event
                        // directly.
                        if (m_owner.GetBattleState() == KKEntityBattleState.E_SUPER_SKILL_PRE_QTE)
                        {
                            m_eState = State.E_STATE_FINISHED;

                            if (!KKBattleEntityManager.m_staIsAutoPlay)
                            {
                                Messenger.Broadcast<KKCharacterEntity>(KKMacro.CST_ATB_PRE_SUPER_SKILL, m_owner);
                            }
                            else
                            {
                                // Auto-play priority: combination skill if ready and its partner
                                // is alive, else super skill, else event 0.
                                if (m_owner.IsCombinationSkillReady() && !m_owner.m_fetterEntity.IsDead())
                                {
                                    CheckSkillEvent(2, m_owner);
                                }
                                else if(m_owner.IsSuperSkillReady())
                                {
                                    CheckSkillEvent(1, m_owner);
                                }
								else
								{
									CheckSkillEvent(0, m_owner);
								}
                            }
                        }
                        else if (m_owner.m_normalAttackAT.GetRunningPercent() == 0)
                        {
                            m_eState = State.E_STATE_FINISHED;
                        }
                    }
                    break;
                case State.E_STATE_FINISHED:
                    // Waits until the owner's timer resets to 0, which marks its action as done.
                    // It then releases the other portraits and restarts the lap from x = 0 with
                    // the small look.
                    if (m_owner.m_normalAttackAT.GetRunningPercent() == 0)
                    {
						m_actionReadyEff.SetActive(false);
                        isStartMoving = true;
                        Messenger.Broadcast<bool, int>(KKMacro.CST_ATB_PAUSE, false, m_id);

                        m_eState = State.E_STATE_MOVING;
                        transform.localPosition = Vector3.zero;
                        transform.localScale = Vector2.one;
                        if (m_owner.GetCampType() == KKCharacterEntity.CampType.E_PLAYER)
                        {
                            m_frameSprite.spriteName = "battle_ui_queue_player_frame";
                            m_downArrow.SetActive(true);
                        }
                        else
                        {
                            m_frameSprite.spriteName = "battle_ui_queue_enemy_frame";
                            m_upArrow.SetActive(true);
                        }
                        m_frameSprite.MakePixelPerfect();
                        m_flagSprite.width = 100;
                        m_flagSprite.height = 100;
                        m_portrait.width = 44;
                        m_portrait.height = 44;
                    }
                    break;
                default:
                    break;
            }

            yield return null;
        }
    }
    
    /// <summary>
    /// Saves the current time scale and forces real-time speed for the countdown. It shows the
    /// button, then waits 0.5 s before counting down from 1 s. The button shrinks with the time
    /// left, so 0.25 s left gives scale 0.25.
    /// </summary>
    IEnumerator DoSSkillQteProc()
    {
        m_sSkillQteLeftTime = CST_DEFAULT_QTE_LEFT_TIME;
        m_scaleTime = Time.timeScale;
        
        Time.timeScale = 1f;
        m_superSkillQte.SetActive(true);
        UISprite sprite = m_superSkillQte.GetComponentInChildren<UISprite>();
        sprite.transform.localScale = Vector3.one;
        float scaleFactor = 1f;
        yield return new WaitForSeconds(0.5f);
        while (true)
        {
            m_sSkillQteLeftTime -= Time.deltaTime;
            if (m_sSkillQteLeftTime <= 0f)
            {
                // On timeout the tap counts as Bad, and the same skill message a tap sends is
                // still sent, so the turn goes on either way.
                m_superSkillQte.SetActive(false);
                KKFloatingText.CreateUiText(this.transform, "Bad", Vector3.zero, 1f, new Color(0f, 0f, 0f));
                MyStateMachine.EntityMessageManager.SendMsg(0, m_owner.GetId(), 100001, 1);
                break;
            }
            scaleFactor = m_sSkillQteLeftTime / CST_DEFAULT_QTE_LEFT_TIME;
            sprite.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1f);
            yield return null;
        }

        // Reached only after a timeout; the click handler restores the scale itself.
        Time.timeScale = m_scaleTime;
    }

    void SSkillQteOnClick(GameObject go)
    {
        // Unity only stops coroutines by name if they were started by name.
        StopCoroutine("DoSSkillQteProc");
        m_superSkillQte.SetActive(false);
        Time.timeScale = m_scaleTime;
        // Grades by time left: under 0.3 is Perfect, under 0.9 is Good, otherwise Bad. A tap 0.2 s
        // into the countdown leaves 0.8 and scores Good; a tap during the first 0.5 s delay leaves
        // 1.0 and scores Bad.
        if (m_sSkillQteLeftTime < 0.3f)
        {
            KKFloatingText.CreateUiText(this.transform, "Perfect", Vector3.zero, 1f, new Color(1f, 1f, 0f));
        }
        else if (m_sSkillQteLeftTime < 0.9f)
        {
            KKFloatingText.CreateUiText(this.transform, "Good", Vector3.zero, 1f, new Color(1f, 0f, 0f));
        }
        else
        {
            KKFloatingText.CreateUiText(this.transform, "Bad", Vector3.zero, 1f, new Color(0f, 0f, 0f));
        }
        MyStateMachine.EntityMessageManager.SendMsg(0, m_owner.GetId(), 100001, 1);
    }

    /// <summary>
    /// Matches by entity id, so every portrait receives the call but only the owner's portrait
    /// changes.
    /// </summary>
    void ShowFlag(KKCharacterEntity entity, bool isShow)
    {
        if (entity.GetId() == m_owner.GetId())
        {
            m_flagSprite.enabled = isShow;
        }
    }
	
    /// <summary>
    /// Changes effects only while MOVING or PAUSE, so the effect chosen when the portrait arrives
    /// stays through its turn. Priority is combination ready, then full fury (1 or more), then
    /// normal skill ready, else none.
    /// </summary>
    void UpdateSkillEffState(KKCharacterEntity entity)
    {
        if (entity.GetId() == m_owner.GetId())
        {
            if (m_eState == State.E_STATE_MOVING || m_eState == State.E_STATE_PAUSE)
            {
                //---NOTE: 能放合体技了，不会自动放普攻了
                if (m_owner.IsCombinationSkillReady())
                {
                    ActiveEffByType(KKSkillInfo.SkillType.E_COMBINATION_SKILL);
                }
                else if (m_owner.GetFuryPercent() >= 1)
                {
                    ActiveEffByType(KKSkillInfo.SkillType.E_SUPER_SKILL);
                }
                else if (m_owner.IsNormalSkillReady())
                {
                    ActiveEffByType(KKSkillInfo.SkillType.E_NORMAL_SKILL);
                }
                else
                {
                    UnactiveSkillEffs();
                }
            }
        }
    }

    /// <summary>
    /// Binds the owner and sets the small resting look: portrait 44 by 44 and a camp-specific
    /// frame. Player portraits show the down arrow and enemy portraits the up arrow.
    /// </summary>
    public void Show(KKCharacterEntity entity)
    {
        m_owner = entity;
        m_portrait.atlas = KKAtlasResMgr.SharedInstance().GetCharacterPortraitAtlas(0, 0);
        m_portrait.spriteName = entity.m_iconName;
        m_portrait.width = 44;
        m_portrait.height = 44;
        if (m_owner.GetCampType() == KKCharacterEntity.CampType.E_PLAYER)
        {
            m_frameSprite.spriteName = "battle_ui_queue_player_frame";
            m_downArrow.SetActive(true);
        }
        else
        {
            m_frameSprite.spriteName = "battle_ui_queue_enemy_frame";
            m_upArrow.SetActive(true);
        }
        UpdateSkillEffState(entity);
    }

    /// <summary>
    /// Awake runs inside Instantiate, so listeners and effect holders exist before Show toggles
    /// them. Start, and with it DoProc, runs later, after m_owner is set.
    /// </summary>
    public static KKBattleAtbPortraitItem Create(KKCharacterEntity entity, Transform parent)
    {
        GameObject go = Instantiate(Resources.Load("Battle/AtbPortraitItem")) as GameObject;
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        KKBattleAtbPortraitItem item = go.GetComponent<KKBattleAtbPortraitItem>();
        item.Show(entity);

        return item;
    }
}
