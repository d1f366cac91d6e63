/*
 * Shows the badge collection window, a prefab instance. Its Start registers tab click handlers,
 * fills a finished/total count label, clears any pending popup badge and opens the tab named by
 * KKGetBadgeWindowData. Each tab handler filters the manager's server progress list by the badge
 * type from local definitions. It hands the result to SortBadgelist, which replaces the grid's
 * children with one item per badge, finished ones first. After items are added, the scroll panel
 * is reset to a fixed clip offset and position. The static instance is set in Start and cleared in
 * OnDestroy, so GetInstance returns null until the panel has started.
 */
using UnityEngine;
using LocalDataProto;
using protocol;
using System.Collections.Generic;

public class KKBadgePanel : KKUIWindow
{
    public GameObject m_closeBtn;
    public GameObject m_collectBtn;
    public GameObject m_battleBtn;
    public GameObject m_clubBtn;
    public GameObject m_activityBtn;
    public UIGrid m_badgeItemNode;
    public UIPanel m_clipPanel;
    public UILabel m_collectLabel;
   
    Vector2 m_clipOffset = Vector2.zero;
    /// <summary>
    /// Resting position of the scroll panel, which DelayClipPanel restores together with a zero
    /// clip offset.
    /// </summary>
    Vector3 m_clipPos = new Vector3(-27f, -107f, 0f);

    static KKBadgePanel m_self;

    public static KKBadgePanel GetInstance()
    {
        return m_self;
    }

    void OnDestroy()
    {
        m_self = null;
    }

    void Start()
    {
        m_self = this;
        UIEventListener.Get(m_closeBtn).onClick = CloseListen;
        UIEventListener.Get(m_collectBtn).onClick = CollectListen;
        UIEventListener.Get(m_battleBtn).onClick = BattleListen;
        UIEventListener.Get(m_clubBtn).onClick = ClubListen;
        UIEventListener.Get(m_activityBtn).onClick = ActivityListen;

        // The localized format string receives the finished count and the total number of server
        // badge records.
        m_collectLabel.text = string.Format(Localization.Get("COLLECT_COUNT"), KKBadgeDataMgr.GetInstance().GetFinishBadgeCount(), KKBadgeDataMgr.GetInstance().m_pbBadgeDataList.Count);
        // Drops any badge that UpdateBadgeInfo held for the popup, so it is not shown afterwards.
        KKBadgeDataMgr.GetInstance().ReleaseBadgeId();
        DelayShowPanel();
    }

    void DelayShowPanel()
    {
        // Type 0 falls through to the collect tab. For the other types the collect toggle is
        // turned off and the matching toggle turned on. Any other value opens no tab.
        switch (KKGetBadgeWindowData.GetInstance().m_badgeType)
        {
            case (int)KKBadgeDataMgr.Badgetype.E_COLLECT:
            case 0:
                CollectListen(null);
                break;
            case (int)KKBadgeDataMgr.Badgetype.E_BATTLE:
                BattleListen(null);
                m_collectBtn.GetComponent<UIToggle>().value = false;
                m_battleBtn.GetComponent<UIToggle>().value = true;
                break; 
            case (int)KKBadgeDataMgr.Badgetype.E_CLUB:
                ClubListen(null);
                m_collectBtn.GetComponent<UIToggle>().value = false;
                m_clubBtn.GetComponent<UIToggle>().value = true;
                break;     
            case (int)KKBadgeDataMgr.Badgetype.E_ACTIVITY:
                ActivityListen(null);
                m_collectBtn.GetComponent<UIToggle>().value = false;
                m_activityBtn.GetComponent<UIToggle>().value = true;
                break;                  
        }
    }

    /// <summary>
    /// Removes any SpringPanel left from scrolling so it cannot keep moving the panel after the
    /// reset. It then flags the grid to reposition its children and puts the clip offset and
    /// position back to the stored values.
    /// </summary>
    void DelayClipPanel()
    {
        if (m_clipPanel.GetComponent<SpringPanel>() != null)
        {
            Destroy(m_clipPanel.GetComponent<SpringPanel>());
        }
        m_badgeItemNode.repositionNow = true;              
        m_clipPanel.clipOffset = m_clipOffset;
        m_clipPanel.transform.localPosition = m_clipPos;
    }

    public static GameObject Create(GameObject parent)
    {
        // Loads the panel prefab from Resources and attaches it under parent with zero local
        // position and unit scale; the caller gets the GameObject, not the component.
        GameObject go = Instantiate(Resources.Load("Badge/BadagePanel")) as GameObject;
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    void CloseListen(GameObject go)
    {
    }

    public void CollectListen(GameObject go)
    {
        List<BadgeInfo> badgeInfo = new List<BadgeInfo>();
        for (int i = 0; i < KKBadgeDataMgr.GetInstance().m_pbBadgeDataList.Count; i++)
        {
            // Badges without a local definition match no type, so they appear in no tab.
            if (KKBadgeDataMgr.GetInstance().IsCollectType(KKBadgeDataMgr.GetInstance().m_pbBadgeDataList[i].badgeId))
            {
                badgeInfo.Add(KKBadgeDataMgr.GetInstance().m_pbBadgeDataList[i]);
            }
        }
        SortBadgelist(badgeInfo);
    }

    public void BattleListen(GameObject go)
    {
        List<BadgeInfo> badgeInfo = new List<BadgeInfo>();
        for (int i = 0; i < KKBadgeDataMgr.GetInstance().m_pbBadgeDataList.Count; i++)
        {
            if (KKBadgeDataMgr.GetInstance().IsBattleType(KKBadgeDataMgr.GetInstance().m_pbBadgeDataList[i].badgeId))
            {
                badgeInfo.Add(KKBadgeDataMgr.GetInstance().m_pbBadgeDataList[i]);
            }
        }
        SortBadgelist(badgeInfo);
    }

    public void ClubListen(GameObject go)
    {
        List<BadgeInfo> badgeInfo = new List<BadgeInfo>();
        for (int i = 0; i < KKBadgeDataMgr.GetInstance().m_pbBadgeDataList.Count; i++)
        {
            if (KKBadgeDataMgr.GetInstance().IsClubType(KKBadgeDataMgr.GetInstance().m_pbBadgeDataList[i].badgeId))
            {
                badgeInfo.Add(KKBadgeDataMgr.GetInstance().m_pbBadgeDataList[i]);
            }
        }
        SortBadgelist(badgeInfo);
    }

    public void ActivityListen(GameObject go)
    {
        List<BadgeInfo> badgeInfo = new List<BadgeInfo>();
        for (int i = 0; i < KKBadgeDataMgr.GetInstance().m_pbBadgeDataList.Count; i++)
        {
            if (KKBadgeDataMgr.GetInstance().IsActivityType(KKBadgeDataMgr.GetInstance().m_pbBadgeDataList[i].badgeId))
            {
                badgeInfo.Add(KKBadgeDataMgr.GetInstance().m_pbBadgeDataList[i]);
            }
        }
        SortBadgelist(badgeInfo);
    }

    void SortBadgelist(List<BadgeInfo> list)
    {
        // Existing items are destroyed first, so switching tabs replaces the list instead of
        // appending to it.
        if (m_badgeItemNode.transform.GetChildCount() != 0)
        {
            NGUITools.DestroyChildren(m_badgeItemNode.transform);
        }
        List<BadgeInfo> finish = new List<BadgeInfo>();
        List<BadgeInfo> unFinish = new List<BadgeInfo>();
        // Server order is kept within each group. Example: records A (unfinished), B (finished), C
        // (finished) become B, C, A.
        for (int i = 0; i < list.Count; i++)
        {  
            if(KKBadgeDataMgr.GetInstance().IsFinishBadge(list[i].badgeId))
            {   
                finish.Add(list[i]);
            }
            else
            {
                unFinish.Add(list[i]);
            }
         }
        // Finished items are created first so they come before the unfinished ones. Each call ends
        // with a panel reset, so the reset runs twice per sort.
        CreateBageItem(finish);
        CreateBageItem(unFinish);
    }

    void CreateBageItem(List<BadgeInfo> m_badgeList)
    {
        for (int i = 0; i < m_badgeList.Count; i++)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("Badge/BadgeItem"));
            go.transform.parent = m_badgeItemNode.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            KKBadgeItem item = go.GetComponent<KKBadgeItem>();
            // The item draws itself from the server record passed to Show.
            item.Show(m_badgeList[i]);
        }
        DelayClipPanel();
    }
}
