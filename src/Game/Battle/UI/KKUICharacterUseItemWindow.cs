/*
 * Battle window for using an item on one of the player's creatures. Create loads the prefab and
 * adds one row per entity. A row can open the skill panel, which hides the list until the panel's
 * close button brings it back. The window destroys itself when closed or when the real-time PvP
 * operation-timeout message arrives, and it removes that listener in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

// 战斗中对精灵使用道具：先选精灵，回复单个技能PP的道具再选技能
public class KKUICharacterUseItemWindow : MonoBehaviour
{
    public UIGrid m_gridCS;
    public GameObject m_closeBtn;

    public KKUICharacterUseItemSkillPanel m_skillPanelCS;

    public GameObject m_pmListPanel;
    public GameObject m_skillPanelCloseBtn;

    private void Awake()
    {
        UIEventListener.Get(m_closeBtn).onClick = CloseWindow;
        UIEventListener.Get(m_skillPanelCloseBtn).onClick = CloseSkillPanel;

        // Paired with the removal in OnDestroy, so the timeout handler is unregistered when the
        // window goes away.
        Messenger.AddListener(KKMacro.RTP_OP_TIME_OUT, RealPvpOpTimeOutProc);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener(KKMacro.RTP_OP_TIME_OUT, RealPvpOpTimeOutProc);
    }

    private void RealPvpOpTimeOutProc()
    {
        Destroy(gameObject);
    }

    private void CloseWindow(GameObject go)
    {
        Destroy(gameObject);
    }

    private void CloseSkillPanel(GameObject go)
    {
        m_pmListPanel.SetActive(true);
        m_skillPanelCS.gameObject.SetActive(false);
    }

    public void Show(List<KKCharacterEntity> entityList, KKUIItemBaseItem itemInfo)
    {
        for (int i = 0; i < entityList.Count; ++i)
        {
            // Each row also receives the current enemy entity, which is looked up again for every
            // row.
            KKUICharacterItemUsingListItem.Create(entityList[i], itemInfo, m_gridCS.transform, KKBattleEntityManager.GetCurrEnemyEntity());
        }
        m_gridCS.repositionNow = true;
    }

    public void ShowSkillPanel(KKCharacterEntity entity, KKUIItemBaseItem itemInfo)
    {
        if (entity.IsDead())
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_004"));
            return;
        }

        m_pmListPanel.SetActive(false);
        m_skillPanelCS.gameObject.SetActive(true);
        // Passing false for preview and no opponent makes every skill row clickable to apply the
        // item.
        m_skillPanelCS.Show(entity, itemInfo, false, null);
    }

    public static KKUICharacterUseItemWindow Create(List<KKCharacterEntity> entityList, KKUIItemBaseItem itemInfo)
    {
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("CommonWindows/CharacterUseItemWindow_UIRoot"));
        KKUICharacterUseItemWindow cs = go.GetComponent<KKUICharacterUseItemWindow>();
        cs.Show(entityList, itemInfo);
        return cs;
    }
}
