/*
 * Lazily created singleton that reads a protobuf user-data file and then answers per-level lookups
 * for experience, AP caps, AP growth and AP recovery time, plus the tired limits and friend
 * settings. LoadLocalData must run before any getter, because every list starts null and is filled
 * only there. It also passes the real-time PvP data and config lists on to KKRealPvpDataMgr. Level
 * lookups map level N to list index N-1.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;

public class KKUserDataMgr {
    public const int CST_MAX_USER_ACCOUNT_LV = 100;

    private static KKUserDataMgr m_self;
    private List<KKLocalUserLvExpInfo> m_userLvExpList;
    private List<KKLocalApInfo> m_apInfoList;
    private List<KKLocalTiredInfo> m_tiredInfoList;
    private KKLocalSpInfo m_localSpInfo;
    private KKFriendInfo m_localFriendInfo;
    public KKLocalSpInfo LocalSpInfo
    {
        get { return m_localSpInfo; }
        set { m_localSpInfo = value; }
    }
    
    public static KKUserDataMgr SharedInstance() {
        if (m_self == null) {
            m_self = new KKUserDataMgr();
        }
        
        return m_self;
    }
    
    public void LoadLocalData() 
    {
        // Each call replaces every cached reference with freshly read data, so a list handed out
        // earlier by GetUserLvExpList still points at the old data.
        KKLocalUserData localUserData = new KKLocalUserData();
        KKFileUtils.ReadPbFile<KKLocalUserData>("/Xml/RC2/userData.pb", localUserData);

        m_userLvExpList = localUserData.m_expInfoList;
        m_apInfoList = localUserData.m_apInfoList;
        m_tiredInfoList = localUserData.m_tiredInfoList;
        LocalSpInfo = localUserData.m_localSpInfo;
        m_localFriendInfo = localUserData.m_localfriendInfo;
        KKRealPvpDataMgr.SharedInstance().SetLocalDataInfos(localUserData.m_realPvpDataList);
		KKRealPvpDataMgr.SharedInstance().SetLocalConfigInfo(localUserData.m_realPvpConfigList);
    }

    /// <summary>
    /// Only the first tired entry is read, so the loaded list must hold at least one entry.
    /// </summary>
    public int GetMaxTired() {
        return m_tiredInfoList[0].m_caughtPointCount;
    }

    public int GetMinTiredTrigPM() {
        return m_tiredInfoList[0].m_encountersCost + m_tiredInfoList[0].m_battleCompleteCost;
    }

    /// <summary>
    /// Example: an encounter cost of 2 and a battle-complete cost of 3 give a minimum of 5, so
    /// currT 4 returns false and 5 returns true.
    /// </summary>
    public bool IsEnoughTiredTrigPM(int currT) {
        if (currT >= this.GetMinTiredTrigPM()) {
            return true;
        }
        
        return false;
    }

    public List<KKLocalUserLvExpInfo> GetUserLvExpList() {
        return m_userLvExpList;
    }

    /// <summary>
    /// Level 1 reads index 0 and level 100 reads index 99. Level 0 or any level above 100 logs an
    /// error and returns -1, so callers must check for -1.
    /// </summary>
    public int GetLvNeedExp(int lv) {
        if (lv == 0 || lv > CST_MAX_USER_ACCOUNT_LV) {
            Debug.LogError("if (lv == 0 || lv > CST_MAX_USER_ACCOUNT_LV), lv=" + lv);
            return -1;
        }

        return m_userLvExpList[lv - 1].m_exp;
    }

    public int GetMaxMaxAp(int lv) {
        if (lv == 0 || lv > CST_MAX_USER_ACCOUNT_LV) {
            Debug.LogError("if (lv == 0 || lv > CST_MAX_USER_ACCOUNT_LV), lv=" + lv);
            return -1;
        }

        return m_apInfoList[lv - 1].m_maxMaxAp;
    }

    public int GetCurrLvMaxAp(int lv) {
        if (lv == 0 || lv > CST_MAX_USER_ACCOUNT_LV) {
            Debug.LogError("if (lv == 0 || lv > CST_MAX_USER_ACCOUNT_LV), lv=" + lv);
            return -1;
        }

        return m_apInfoList[lv - 1].m_currLvMaxAp;
    }

    // 获取该等级要增加的Ap
    public int GetAddingApPerLv(int lv) {
        if (lv == 0 || lv > CST_MAX_USER_ACCOUNT_LV) {
            Debug.LogError("if (lv == 0 || lv > CST_MAX_USER_ACCOUNT_LV), lv=" + lv);
            return -1;
        }
		return m_apInfoList[lv - 1].m_apPerLvAdd;
    }
	
	/// <summary>
	/// 恢复ap的时间
	/// </summary>
	/// <returns>The ap recover time.</returns>
	/// <param name="lv">Lv.</param>
	public int GetApRecoverTime(int lv)
	{
		// Unlike the other level getters, an out-of-range level is logged and then read as level 1
		// instead of returning -1.
		if (lv == 0 || lv > CST_MAX_USER_ACCOUNT_LV) {
            Debug.LogError("if (lv == 0 || lv > CST_MAX_USER_ACCOUNT_LV), lv=" + lv);
			lv = 1;
        }  	
		return m_apInfoList[lv - 1].m_apRecoverTime;
	}
	
	public KKFriendInfo GetLocalFriendInfo()
	{
		return this.m_localFriendInfo;
	}
}
