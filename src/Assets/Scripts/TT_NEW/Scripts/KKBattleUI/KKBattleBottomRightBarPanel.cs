/*
 * Slides the bottom-right battle bar between an off-screen start position and the origin when show
 * and hide messages arrive. It also forwards PM-list init and slot-state messages to
 * m_pmListPanel. The static m_staIsShown tracks whether the bar is up, and the skill panel's
 * colliders stay disabled while the bar slides in.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKBattleBottomRightBarPanel : MonoBehaviour
{
    /// <summary>
    /// Because it is static, all instances share it and it outlives them. Hiding sets it false, the
    /// end of the show slide sets it true, and Awake and OnDestroy reset it to true.
    /// </summary>
    public static bool m_staIsShown = true;

    public GameObject m_root;

    public UIToggle m_skillPanelToggle;
    public UIToggle m_bagPanelToggle;
    public UIScrollView m_skillScrollView;
    public KKBattleSkillPanel m_skillPanel;
    public KKBattlePmListPanel m_pmListPanel;
    
    bool m_isFirstShow = true;

    /// <summary>
    /// Off-screen resting position, 300 units below the origin; the bar starts here and returns
    /// here when hidden.
    /// </summary>
    Vector3 m_starPos = new Vector3(0, -300, 0);

    void Awake()
    {
        m_staIsShown = true;
        transform.localPosition = m_starPos;

        Messenger.AddListener(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL, HidePanel);
        Messenger.AddListener(KKMacro.CST_BATTLE_SHOW_SKILL_PANEL, ShowPanel);

        Messenger.AddListener<List<KKBattleWavesPool>, KKCharacterEntity.CampType>(KKMacro.CST_BATTLE_INIT_PM_LIST, InitPmList);
        Messenger.AddListener<long, KKUICharacterBattleSlot.State>(KKMacro.CST_BATTLE_UPDATE_PM_SLOT_STATE, UpdateState);

        // Outside a PVE instance the bag toggle is hidden, so only the skill side can be reached.
        if (!KKBattleDataMgr.SharedInstance().IsPveCurrInstance())
        {
            m_bagPanelToggle.gameObject.SetActive(false);
        }

        m_skillPanel.Show();
        // The bar starts collapsed with its root inactive until the first show message arrives.
        m_root.SetActive(false);
    }

    void OnDestroy()
    {
        m_staIsShown = true;
        Messenger.RemoveListener(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL, HidePanel);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_SHOW_SKILL_PANEL, ShowPanel);

        Messenger.RemoveListener<List<KKBattleWavesPool>, KKCharacterEntity.CampType>(KKMacro.CST_BATTLE_INIT_PM_LIST, InitPmList);
        Messenger.RemoveListener<long, KKUICharacterBattleSlot.State>(KKMacro.CST_BATTLE_UPDATE_PM_SLOT_STATE, UpdateState);
    }

    public void UpdateState(long serId, KKUICharacterBattleSlot.State state)
    {
        m_pmListPanel.UpdateState(serId, state);
    }

    public void InitPmList(List<KKBattleWavesPool> wavePoolList, KKCharacterEntity.CampType camp)
    {
        m_pmListPanel.InitPmList(wavePoolList, camp);
    }

    void TurnStartProc(int turnCount)
    {
        ShowPanel();
    }

    void ShowFin(GameObject go)
    {
        m_skillScrollView.enabled = true;

        m_staIsShown = true;

        KKUtils.SetBoxCollidersUsableInChildren(m_skillPanel.transform, true);
    }

    void ShowPanel()
    {
        // Skill buttons ignore input while the bar slides to the origin, and ShowFin turns them
        // and the scroll view back on when the move completes.
        KKUtils.SetBoxCollidersUsableInChildren(m_skillPanel.transform, false);

        m_root.SetActive(true);
        KKMoveTowards.Create(gameObject, 1000, 300, Vector3.zero, ShowFin, true);

        // After a pokeball use the current toggle is left alone, so the bag side can stay
        // selected; otherwise the skill panel is selected.
        if (!KKBattleDataMgr.SharedInstance().m_isLastTimeUsePokeball)
        {
            m_skillPanelToggle.value = true;
        }
    }

    void HideFin(GameObject go)
    {
        m_root.SetActive(false);
    }

    void HidePanel()
    {
        // The scroll view is disabled before the slide starts, while m_root is deactivated only in
        // HideFin after the bar reaches m_starPos.
        m_skillScrollView.enabled = false;

        m_staIsShown = false;

        KKMoveTowards.Create(gameObject, 1000, 300, m_starPos, HideFin, true);
    }
}
