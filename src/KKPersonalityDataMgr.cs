/*
 * Holds the character personality configuration as a lazily created singleton.
 * LoadLocalPersonalityData must run before Data is read, because Data is null until then. Loading
 * fills a fresh object from a protobuf file, then hands its badge lists to the badge data manager.
 * GetTitleResName looks up a title's resource path.
 */
using LocalDataProto;
using UnityEngine;

//角色个性化数据管理
public class KKPersonalityDataMgr
{       
	static KKPersonalityDataMgr m_self;

    LocalDataProto.KKPersonalityInfo m_data;
    public LocalDataProto.KKPersonalityInfo Data
    {
        get
        {
            return m_data;
        }
        set
        {
            m_data = value;
        }
    }

    public static KKPersonalityDataMgr SharedInstance()
	{
		if (m_self == null)
			m_self = new KKPersonalityDataMgr();
		return m_self;
	}  
        
	/// <summary>
	/// 加载
	/// </summary>
    public void LoadLocalPersonalityData()
	{
		m_data = new KKPersonalityInfo();
 		KKFileUtils.ReadPbFile<KKPersonalityInfo>(
			"/Xml/RC2/Personality.pb", Data);

        // The badge manager gets the same list objects, not copies, so both read the same loaded
        // data.
        KKBadgeDataMgr.GetInstance().m_localBadgeDataList = Data.m_badgeInfoList;
        KKBadgeDataMgr.GetInstance().m_localBadgeConditionList = Data.m_badgeConditonList;
	}

    /// <summary>
    /// 根据称号获取称号配置资源路径
    /// </summary>
    /// <param name="titleId"></param>
    /// <returns></returns>
    public string GetTitleResName(int titleId)
    {
        // A linear search returns the first matching title's resource, or an empty string when no
        // title has that id.
        for (int i = 0; i < Data.m_TitleList.Count; i++)
        {
            if (Data.m_TitleList[i].m_titleID == titleId)
            {
                return Data.m_TitleList[i].m_titleResource;
            }
        }
        return string.Empty;
    }
}
