/*
 * Keeps the client's badge state in a lazily created singleton: server progress records in
 * m_pbBadgeDataList, and locally loaded badge definitions and unlock conditions in the two local
 * lists. A full sync replaces the progress list. An incremental sync only updates badges already
 * in the list and may open the badge popup for a finished badge. A badge counts as finished only
 * when its definition leads to a condition and its progress reaches that condition's first
 * argument. So the local lists must be filled before finish checks or type filters give results.
 */
using UnityEngine;
using protocol;
using System.Collections.Generic;
using LocalDataProto;

public class KKBadgeDataMgr
{
    /// <summary>
    /// Values start at 1 and are compared with the integer m_badgeType of local badge definitions;
    /// 0 is not a member.
    /// </summary>
    public enum Badgetype
    {
        E_COLLECT = 1,
        E_BATTLE,
        E_CLUB,
        E_ACTIVITY,
    };

    static KKBadgeDataMgr m_self;

    public List<BadgeInfo> m_pbBadgeDataList = new List<BadgeInfo>();
    public List<KKBadgeInfo> m_localBadgeDataList = new List<KKBadgeInfo>();
    public List<KKBadgeConditionInfo> m_localBadgeConditionList = new List<KKBadgeConditionInfo>();
    /// <summary>
    /// A finished badge waiting for the popup; it is held while a battle manager exists and cleared
    /// by ReleaseBadgeId.
    /// </summary>
    public BadgeInfo m_openBadgeInfo;

    public static KKBadgeDataMgr GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKBadgeDataMgr();
        }
        return m_self;
    }

    public void ClearData()
    {
        // Only the local definition lists are emptied; server progress stays until the next full
        // sync.
        m_localBadgeDataList.Clear();
        m_localBadgeConditionList.Clear();        
    }

    public void GetBadgeDataInfo(BadgeInfoSyncS instance)
    {
        // Full sync: the list is rebuilt from scratch, copying only badgeId and progress into new
        // objects.
        m_pbBadgeDataList.Clear();
        for (int i = 0; i < instance.badgeInfo.Count; i++)
        {
            BadgeInfo temInfo = new BadgeInfo();
            temInfo.badgeId = instance.badgeInfo[i].badgeId;            
            temInfo.progress = instance.badgeInfo[i].progress;
            m_pbBadgeDataList.Add(temInfo);
        }
    }

    public void UpdateBadgeInfo(BadgeInfoSyncS instance)
    {
        for (int i = 0; i < m_pbBadgeDataList.Count; i++ )
        {
            for (int j = 0; j < instance.badgeInfo.Count; j++ )
            {
                // Ids in the update that are not already in the list are ignored. Progress is
                // written before IsFinishBadge runs, so the check sees the new value.
                if(m_pbBadgeDataList[i].badgeId == instance.badgeInfo[j].badgeId)
                {                    
                    m_pbBadgeDataList[i].progress = instance.badgeInfo[j].progress;

                    if (IsFinishBadge(instance.badgeInfo[j].badgeId))
                    {
                        // If several finished badges arrive in one update, the last one checked is
                        // the one kept.
                        m_openBadgeInfo = instance.badgeInfo[j];
                    }
                }
            }
        }
        // The popup opens only when no battle manager instance exists; otherwise the badge stays
        // pending for a later update.
        if (m_openBadgeInfo!= null && KKBattleEntityManager.GetInstance() == null)
        {
            KKGetBadgeWindow.Create(m_openBadgeInfo);
            m_openBadgeInfo = null;
        }
    }

    public void ReleaseBadgeId()
    {
        m_openBadgeInfo = null;
    }

    public BadgeInfo GetPbBadgeInfo(int id)
    {
        for (int i = 0; i < m_pbBadgeDataList.Count; i++ )
        {
            if(id == m_pbBadgeDataList[i].badgeId)
            {
                return m_pbBadgeDataList[i];
            }
        }
        return null;
    }

    public KKBadgeInfo GetLocalBadgeInfo(int id)
    {
        for (int i = 0; i <m_localBadgeDataList.Count; i++)
        {
            if(id == m_localBadgeDataList[i].m_badgeId)
            {
                return m_localBadgeDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Two-step lookup: the badge id gives its definition's m_badgeUnlockId, then the first
    /// condition whose m_unLockId matches is returned; null if either step finds nothing.
    /// </summary>
    public KKBadgeConditionInfo GetLocalBadgeConditionInfo(int id)
    {
        KKBadgeInfo badgeInfo = GetLocalBadgeInfo(id);
        if (badgeInfo == null)
        {
            return null;
        }
        int unlockId = badgeInfo.m_badgeUnlockId;
        for (int i = 0; i < m_localBadgeConditionList.Count;i++ )
        {
            if(unlockId == m_localBadgeConditionList[i].m_unLockId)
            {
                return m_localBadgeConditionList[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// A badge with no local definition returns false for every type check.
    /// </summary>
    public bool IsCollectType(int id)
    {
        KKBadgeInfo info=GetLocalBadgeInfo(id);
        if (info != null && info.m_badgeType == (int)Badgetype.E_COLLECT)
        {
            return true;
        }
        return false;
    }

    public bool IsBattleType(int id)
    {
        KKBadgeInfo info = GetLocalBadgeInfo(id);
        if (info!=null && info.m_badgeType == (int)Badgetype.E_BATTLE)
        {
            return true;
        }
        return false;
    }

    public bool IsClubType(int id)
    {
        KKBadgeInfo info = GetLocalBadgeInfo(id);
        if (info != null && info.m_badgeType == (int)Badgetype.E_CLUB)
        {
            return true;
        }
        return false;
    }

    public bool IsActivityType(int id)
    {
        KKBadgeInfo info = GetLocalBadgeInfo(id);
        if (info != null && info.m_badgeType == (int)Badgetype.E_ACTIVITY)
        {
            return true;
        }
        return false;
    }

    public bool IsFinishBadge(int id)
    {        
       KKBadgeConditionInfo conditionInfo= GetLocalBadgeConditionInfo(id);
        for (int i = 0; i < m_pbBadgeDataList.Count; i++)
        {
            if (id == m_pbBadgeDataList[i].badgeId)
            {
                // Example: with m_unLockArges_1 of 10, progress 10 is finished and progress 9 is
                // not. A badge with no condition is never finished.
                if (conditionInfo != null && m_pbBadgeDataList[i].progress >= conditionInfo.m_unLockArges_1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Counts finished badges among the server records; the panel uses this for its collection
    /// label.
    /// </summary>
    public int GetFinishBadgeCount()
    {
        int count = 0;
        for (int i = 0; i < m_pbBadgeDataList.Count; i++)
        {
            if (IsFinishBadge(m_pbBadgeDataList[i].badgeId))
            {
                count = count + 1;
            }
        }
        return count;
    }
}
