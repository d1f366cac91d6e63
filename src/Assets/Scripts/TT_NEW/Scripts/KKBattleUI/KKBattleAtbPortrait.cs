/*
 * Runs the battle ATB portrait queue and the action buttons. Messenger events add or remove one
 * portrait item per queued entity, and they clear the whole list on a queue clear or a battle
 * restart. PreActionSelecting stores the acting entity, shows buttons for its ready skills,
 * broadcasts target flags and pauses the time counter. A click, or auto-play choosing a button,
 * broadcasts a skill index with that stored entity, hides the buttons and resumes the counter.
 * Holding a skill button for 0.33 s shows its description panel, and releasing it hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKBattleAtbPortraitMgr : MonoBehaviour
{
    public Transform m_playersPortraitTrans;
    public Transform m_enemiesPortraitTrans;
    public GameObject m_normalAttackBtn;
    public GameObject m_superBtn;
    public GameObject m_combineSkillBtn;
    public GameObject m_normalSkillBtn;
    public KKBattleSkillDescPanel m_skillDescPanel;

    /// <summary>
    /// Holds one item per entity added through UpdateAtbPortrait. Removal drops only the first item
    /// whose owner matches.
    /// </summary>
    List<KKBattleAtbPortraitItem> m_portraitItemList = new List<KKBattleAtbPortraitItem>();
    /// <summary>
    /// Set by PreActionSelecting, or by CheckIfAutoPlay when it finds a waiting entity. Every
    /// button handler and DelayToShowSkillDesc read it, so they rely on it having been set first.
    /// </summary>
    KKCharacterEntity m_currActionEntity;
    /// <summary>
    /// True from PreActionSelecting until a button handler runs AtkBtnsOnClickEx.
    /// </summary>
    bool m_isInActionSelecting = false;

    bool isCombinationSkillReady = false; //是否有合体技能

    /// <summary>
    /// Parent of the attack buttons; PreActionSelecting moves it depending on whether the combine
    /// button is shown.
    /// </summary>
    Transform m_attackBtnsRoot;
    /// <summary>
    /// The skill button currently held down. DelayToShowSkillDesc uses it to pick which skill to
    /// describe.
    /// </summary>
    GameObject m_currPressBtn;

    void Awake()
    {
        Messenger.AddListener<KKCharacterEntity, bool>(KKMacro.CST_UPDATE_ATB_PORTRAIT, UpdateAtbPortrait);
        Messenger.AddListener(KKMacro.CST_CLEAR_QUEUE_PORTRAIT, ClearPortraitQList);
        // A battle restart clears the portraits the same way a queue clear does.
        Messenger.AddListener(KKMacro.CST_RESTART_BATTLE, ClearPortraitQList);

        Messenger.AddListener<KKCharacterEntity>(KKMacro.CST_ATB_PRE_SUPER_SKILL, PreActionSelecting);

        Messenger.AddListener<bool>(KKMacro.CST_BATTLE_AUTO_PLAY, CheckIfAutoPlay);

        UIEventListener.Get(m_normalAttackBtn).onClick = NormalAttackBtnEvent;
        UIEventListener.Get(m_normalSkillBtn).onClick = NormalSkillBtnEvent;
        UIEventListener.Get(m_superBtn).onClick = SuperBtnEvent;
        UIEventListener.Get(m_combineSkillBtn).onClick = CombineBtnEvent;

        // Only the three skill buttons get press handlers, so the normal attack has no description
        // popup.
        UIEventListener.Get(m_normalSkillBtn).onPress = NormalSkillBtnOnPress;
        UIEventListener.Get(m_superBtn).onPress = SuperSkillBtnOnPress;
        UIEventListener.Get(m_combineSkillBtn).onPress = CombineSkillBtnOnPress;

        // Every button starts hidden until PreActionSelecting enables the ones that apply.
        m_normalAttackBtn.SetActive(false);
        m_superBtn.SetActive(false);
        m_combineSkillBtn.SetActive(false);
        m_normalSkillBtn.SetActive(false);

        m_normalAttackBtn.AddComponent<KKTweenScaleInOut>();
        m_superBtn.AddComponent<KKTweenScaleInOut>();
        m_combineSkillBtn.AddComponent<KKTweenScaleInOut>();
        m_normalSkillBtn.AddComponent<KKTweenScaleInOut>();

        m_attackBtnsRoot = m_normalAttackBtn.transform.parent;
    }

    void OnDestroy()
    {
        // Each removal mirrors a registration in Awake with the same generic signature and
        // handler.
        Messenger.RemoveListener<KKCharacterEntity, bool>(KKMacro.CST_UPDATE_ATB_PORTRAIT, UpdateAtbPortrait);
        Messenger.RemoveListener(KKMacro.CST_CLEAR_QUEUE_PORTRAIT, ClearPortraitQList);
        Messenger.RemoveListener(KKMacro.CST_RESTART_BATTLE, ClearPortraitQList);

        Messenger.RemoveListener<KKCharacterEntity>(KKMacro.CST_ATB_PRE_SUPER_SKILL, PreActionSelecting);

        Messenger.RemoveListener<bool>(KKMacro.CST_BATTLE_AUTO_PLAY, CheckIfAutoPlay);
    }

    /// <summary>
    /// Shared tail of all four click handlers. It ends selection, hides every button, clears the
    /// target flags and resumes the time counter paused in PreActionSelecting.
    /// </summary>
    void AtkBtnsOnClickEx()
    {
        m_isInActionSelecting = false;
        m_normalAttackBtn.SetActive(false);
        m_superBtn.SetActive(false);
        m_combineSkillBtn.SetActive(false);
        m_normalSkillBtn.SetActive(false);

        Messenger.Broadcast(KKMacro.CST_BATTLE_HIDE_ATK_FLAG);

        Messenger.Broadcast<bool>(KKMacro.CST_BATTLE_PAUSE_TIME_COUNTER, false);
    }

    void NormalAttackBtnEvent(GameObject go)
    {
        // The skill index broadcast per button is 0 for normal attack, 3 for normal skill, 1 for
        // super and 2 for combine.
        Messenger.Broadcast<int, KKCharacterEntity>(KKMacro.CST_ATB_DO_SKILL_EVENT, 0, m_currActionEntity);

        AtkBtnsOnClickEx();
    }

    void NormalSkillBtnEvent(GameObject go)
    {
        Messenger.Broadcast<int, KKCharacterEntity>(KKMacro.CST_ATB_DO_SKILL_EVENT, 3, m_currActionEntity);

        AtkBtnsOnClickEx();
    }

    void SuperBtnEvent(GameObject go)
    {
        Messenger.Broadcast<int, KKCharacterEntity>(KKMacro.CST_ATB_DO_SKILL_EVENT, 1, m_currActionEntity);

        AtkBtnsOnClickEx();
    }

    void CombineBtnEvent(GameObject go)
    {
        Messenger.Broadcast<int, KKCharacterEntity>(KKMacro.CST_ATB_DO_SKILL_EVENT, 2, m_currActionEntity);

        AtkBtnsOnClickEx();
    }
    
    /// <summary>
    /// Pressing schedules the description after 0.33 s. Releasing cancels that call, so a shorter
    /// tap shows nothing, and also hides the panel.
    /// </summary>
    void NormalSkillBtnOnPress(GameObject go, bool isPress)
    {
        if (isPress)
        {
            m_currPressBtn = m_normalSkillBtn;
            Invoke("DelayToShowSkillDesc", 0.33f);
        }
        else
        {
            CancelInvoke("DelayToShowSkillDesc");
            m_skillDescPanel.Hide();
        }
    }

    void SuperSkillBtnOnPress(GameObject go, bool isPress)
    {
        if (isPress)
        {
            // With no super skill info, pressing schedules nothing, but releasing still cancels
            // and hides.
            if (m_currActionEntity.m_superSkillInfo != null)
            {
                m_currPressBtn = m_superBtn;
                Invoke("DelayToShowSkillDesc", 0.33f);
            }
        }
        else
        {
            CancelInvoke("DelayToShowSkillDesc");
            m_skillDescPanel.Hide();
        }
    }

    void CombineSkillBtnOnPress(GameObject go, bool isPress)
    {
        if (isPress)
        {
            m_currPressBtn = m_combineSkillBtn;
            Invoke("DelayToShowSkillDesc", 0.33f);
        }
        else
        {
            CancelInvoke("DelayToShowSkillDesc");
            m_skillDescPanel.Hide();
        }
    }

    /// <summary>
    /// Chooses the skill data from whichever button is held. Normal and super skills are looked up
    /// by the entity's skill id. The combine skill is looked up by the entity's card id, leaves
    /// skillId empty and sets isCombine.
    /// </summary>
    void DelayToShowSkillDesc()
    {
        LocalDataProto.KKLocalActiveSkillInfo skillInfo = null;
        string skillId = string.Empty;
        bool isCombine = false;

        if (m_currPressBtn == m_normalSkillBtn)
        {
            skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(m_currActionEntity.m_normalSkillInfo.m_id);
            skillId = skillInfo.m_id.ToString();
        }
        else if (m_currPressBtn == m_superBtn)
        {
            skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(m_currActionEntity.m_superSkillInfo.m_id);
            skillId = skillInfo.m_id.ToString();
        }
        else if (m_currPressBtn == m_combineSkillBtn)
        {
            isCombine = true;
            skillInfo = KKSkillDataMgr.SharedInstance().GetCsActiveSkillInfo(m_currActionEntity.m_cardInfo.cardId);
            string skillGroup = m_currActionEntity.m_combineGroupSkillInfo.m_groupId.ToString();
        }

        // The level comes from the resolved skill's id and the acting entity's card info, for all
        // three buttons.
        int skillLv = KKSkillDataMgr.GetSkillLv(skillInfo.m_id, m_currActionEntity.m_cardInfo);

        m_skillDescPanel.Show(skillInfo, skillLv, m_currPressBtn.transform, skillId, isCombine);
    }

    /// <summary>
    /// Entered when an entity waits for a player choice. The normal attack button always shows, and
    /// each ready skill adds its button and its own target flags.
    /// </summary>
    void PreActionSelecting(KKCharacterEntity entity)
    {
        m_isInActionSelecting = true;

        m_currActionEntity = entity;

        m_normalAttackBtn.SetActive(true);

        //prepare to show targets flag
        List<KKCharacterEntity> nList = null;
        // Still false for the normal-attack flags, which are broadcast with type 1.
        bool isNeedRadom = false;

        nList = entity.FindProbablyTargetList(entity.m_normalAttackInfo);

        for (int i = 0; i < nList.Count; ++i)
        {
            Messenger.Broadcast<long, int, bool>(KKMacro.CST_BATTLE_SHOW_ATK_FLAG, nList[i].GetId(), 1, isNeedRadom);
        }

        // Normal-skill target flags are broadcast with type 0.
        if (entity.IsNormalSkillReady())
        {
            nList = entity.FindProbablyTargetList(entity.m_normalSkillInfo);

            m_normalSkillBtn.SetActive(true);

            // With zero or one candidate the random flag stays false whatever the priority.
            if (nList.Count > 1)
            {
                // The flag turns on only when the candidates exceed a count tied to the priority.
                // One is the count for the three plain random priorities, so 2 targets set it. For
                // E_ALL_RAND_TWO, 3 candidates set it and 2 do not. For E_ALL_RAND_THREE it needs
                // 4 or more.
                switch ((KKBattlePriority.AttackPriority)entity.m_normalSkillInfo.m_attackPriority)
                {
                    case KKBattlePriority.AttackPriority.E_FRONT_RAND:
                    case KKBattlePriority.AttackPriority.E_BACK_RAND:
                    case KKBattlePriority.AttackPriority.E_ALL_RAND:
                        if (nList.Count > 1)
                        {
                            isNeedRadom = true;
                        }
                        break;
                    case KKBattlePriority.AttackPriority.E_ALL_RAND_TWO:
                        if (nList.Count > 2)
                        {
                            isNeedRadom = true;
                        }
                        break;
                    case KKBattlePriority.AttackPriority.E_ALL_RAND_THREE:
                        if (nList.Count > 3)
                        {
                            isNeedRadom = true;
                        }
                        break;
                    default:
                        break;
                }
            }

            for (int i = 0; i < nList.Count; ++i)
            {
                Messenger.Broadcast<long, int, bool>(KKMacro.CST_BATTLE_SHOW_ATK_FLAG, nList[i].GetId(), 0, isNeedRadom);
            }
        }

        if (entity.IsSuperSkillReady())
        {
            m_superBtn.SetActive(true);

            nList = entity.FindProbablyTargetList(entity.m_superSkillInfo);

            // Reset because the normal-skill branch may have left it true. Super-skill flags use
            // type 2 and are checked even with a single candidate.
            isNeedRadom = false;

            switch ((KKBattlePriority.AttackPriority)entity.m_superSkillInfo.m_attackPriority)
            {
                case KKBattlePriority.AttackPriority.E_FRONT_RAND:
                case KKBattlePriority.AttackPriority.E_BACK_RAND:
                case KKBattlePriority.AttackPriority.E_ALL_RAND:
                    if (nList.Count > 1)
                    {
                        isNeedRadom = true;
                    }
                    break;
                case KKBattlePriority.AttackPriority.E_ALL_RAND_TWO:
                    if (nList.Count > 2)
                    {
                        isNeedRadom = true;
                    }
                    break;
                case KKBattlePriority.AttackPriority.E_ALL_RAND_THREE:
                    if (nList.Count > 3)
                    {
                        isNeedRadom = true;
                    }
                    break;
                default:
                    break;
            }

            for (int i = 0; i < nList.Count; ++i)
            {
                Messenger.Broadcast<long, int, bool>(KKMacro.CST_BATTLE_SHOW_ATK_FLAG, nList[i].GetId(), 2, isNeedRadom);
            }
        }

        // The combine button needs the combination to be ready and the fetter partner to be alive.
        if (entity.IsCombinationSkillReady() && !entity.m_fetterEntity.IsDead())
        {
            m_combineSkillBtn.SetActive(true);

            m_attackBtnsRoot.localPosition = Vector3.zero;
        }
        else
        {
            // Without the combine button, the button group sits 52 units lower than when it is
            // shown.
            m_attackBtnsRoot.localPosition = new Vector3(0, -52, 0);
        }

        // Paused until a button handler calls AtkBtnsOnClickEx.
        Messenger.Broadcast<bool>(KKMacro.CST_BATTLE_PAUSE_TIME_COUNTER, true);
    }

    /// <summary>
    /// Turning auto-play on picks an action for a waiting entity. Turning it off does nothing here.
    /// </summary>
    void CheckIfAutoPlay(bool isAuto)
    {
        if (isAuto)
        {
            bool isInActionSelecting = false;
            
            if (m_isInActionSelecting)
            {
                isInActionSelecting = true;
            }
            else
            {
                // When no selection is open, finds the first finished portrait whose owner waits
                // in E_SUPER_SKILL_PRE_QTE and makes it the acting entity.
                for (int i = 0; i < m_portraitItemList.Count; ++i)
                {
                    if (m_portraitItemList[i].m_eState == KKBattleAtbPortraitItem.State.E_STATE_FINISHED)
                    {
                        if (m_portraitItemList[i].m_owner.GetBattleState() == KKEntityBattleState.E_SUPER_SKILL_PRE_QTE)
                        {
                            m_currActionEntity = m_portraitItemList[i].m_owner;
                            isInActionSelecting = true;
                            break;
                        }
                    }
                }
            }

            // The order of preference is combine, then super, then normal skill, then normal
            // attack. Button visibility stands in for readiness of combine and super, as
            // PreActionSelecting set it. Handlers ignore their GameObject argument, so null is
            // passed.
            if (isInActionSelecting)
            {
                if (m_combineSkillBtn.activeSelf)
                {
                    CombineBtnEvent(null);
                }
                else if (m_superBtn.activeSelf)
                {
                    SuperBtnEvent(null);
                }
                else if (m_currActionEntity.IsNormalSkillReady())
                {
                    NormalSkillBtnEvent(null);
                }
                else
                {
                    NormalAttackBtnEvent(null);
                }
            }
        }
    }

    /// <summary>
    /// isAdd true adds a portrait for the entity and false removes its portrait.
    /// </summary>
    void UpdateAtbPortrait(KKCharacterEntity entity, bool isAdd)
    {
        if (isAdd)
        {
            AddActionQueuePortrait(entity);
        }
        else
        {
            RemoveActionQueuePortrait(entity);
        }
    }

    /// <summary>
    /// Player-camp entities go under the players' transform and any other camp under the enemies'
    /// transform.
    /// </summary>
    void AddActionQueuePortrait(KKCharacterEntity entity)
    {
        if (entity.GetCampType() == KKCharacterEntity.CampType.E_PLAYER)
        {
            m_portraitItemList.Add(KKBattleAtbPortraitItem.Create(entity, m_playersPortraitTrans));
        }
        else
        {
            m_portraitItemList.Add(KKBattleAtbPortraitItem.Create(entity, m_enemiesPortraitTrans));
        }
    }

    void RemoveActionQueuePortrait(KKCharacterEntity entity)
    {
        for (int i = 0; i < m_portraitItemList.Count; ++i)
        {
            if (m_portraitItemList[i].m_owner == entity)
            {
                // A dead entity's portrait gets its skill effects switched off and the death
                // effect shown while the battle UI is visible. It is then handed to KKGOKillSelf
                // with 0.5. In every other case it is destroyed at once.
                if (m_portraitItemList[i].m_owner.IsDead() &&
                    !KKBattleUICtrl.m_staIsHide)
                {
                    m_portraitItemList[i].UnactiveSkillEffs();

                    m_portraitItemList[i].m_deathEff.SetActive(true);
                    KKGOKillSelf.Create(m_portraitItemList[i].gameObject, 0.5f);
                }
                else
                {
                    Destroy(m_portraitItemList[i].gameObject);
                }
                // Stopping after the first match avoids iterating a list that has just shrunk.
                m_portraitItemList.Remove(m_portraitItemList[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Destroys every portrait object before emptying the list, so no item is left without its
    /// GameObject removed.
    /// </summary>
    void ClearPortraitQList()
    {
        for (int i = 0; i < m_portraitItemList.Count; ++i)
        {
            Destroy(m_portraitItemList[i].gameObject);
        }
        m_portraitItemList.Clear();
    }
}
