/*
 * Caches real PVP data in one lazily created instance: the latest PVPBattleSC reply and the local
 * level and config tables handed in from outside. Lookups scan the level list by m_lv. The lists
 * start null, so the setters must run before any getter that reads them.
 */
using System.Collections.Generic;
using protocol;
using LocalDataProto;

public class KKRealPvpDataMgr
{
    private static KKRealPvpDataMgr m_self;
    private PVPBattleSC m_infos;
    public int m_medal;
    private List<KKLocalRealPvpDataInfo> m_localDataList;
    private List<KKLocalRealPvpConfigInfo> m_localConfigList;

    public static KKRealPvpDataMgr SharedInstance()
    {
        if (m_self == null)
        {
            m_self = new KKRealPvpDataMgr();
        }
        return m_self;
    }

    public void UpdateInfos(PVPBattleSC instance)
    {
        m_infos = instance;
    }

    public PVPBattleSC GetInfos()
    {
        return m_infos;
    }

    public void SetLocalDataInfos(List<KKLocalRealPvpDataInfo> list)
    {
        m_localDataList = list;
    }

    public void SetLocalConfigInfo(List<KKLocalRealPvpConfigInfo> list)
    {
        m_localConfigList = list;
    }

    public string GetName(int level)
    {
        for (int i = 0; i < m_localDataList.Count; ++i)
        {
            if (m_localDataList[i].m_lv == level)
            {
                return m_localDataList[i].m_name;
            }
        }
        return "not found";
    }

    /// <summary>
    /// Subtracts currScore from the matching level's m_maxScore, e.g. 1000 - 850 = 150, and returns
    /// 0 when no level matches.
    /// </summary>
    public int GetNextLevelNeededScore(int currScore, int currLevel)
    {
        for (int i = 0; i < m_localDataList.Count; ++i)
        {
            if (m_localDataList[i].m_lv == currLevel)
            {
                return m_localDataList[i].m_maxScore - currScore;
            }
        }

        return 0;
    }

    public List<KKLocalRealPvpDataInfo> GetLocalPvpInfoList()
    {
        return m_localDataList;
    }

    /// <summary>
    /// Joins m_timeInDay of the first two config entries with two spaces, so the list needs at
    /// least two entries.
    /// </summary>
    public string GetPvpConfigTimeDay()
    {
        string infoStr = m_localConfigList[0].m_timeInDay + "  " + m_localConfigList[1].m_timeInDay;
        return infoStr;
    }
}
