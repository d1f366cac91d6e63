/*
 * Loads per-level trade post settings from an XML resource into a list with one record per sibling
 * element, and answers lookups by level with linear scans. Each lookup returns 0 until a load has
 * filled the list, or when no record has that level. After parsing, the load derives m_tradeDic,
 * which maps consecutive slot ids starting at 1 to the level at which each slot first appears.
 * Separately, it holds a list of protocol trading items that callers set, read or clear. Access
 * goes through a lazily created shared instance.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// One record per level element of the trade station file; fields whose element is missing stay at
/// 0.
/// </summary>
public class KKLocalTradePostBuildingInfo
{
    public int m_tradeLv;               //交易所等级
    public int m_tradeTimes;            //交易所剩余交易次数
    public int m_tradeCount;            //交易所交易次数
    public int m_tradeTime;             //交易别等待的时间
    public float tradeMin;               //交易所可以交易的最小价格
    public float tradeMax;               //交易所可以交易的最大价格
    public float tradeInc;               //交易所加成的价格
    public float m_damagedDecreasePercent;//减耐久的百分之多少

    public int m_speedUpCost;           //加速的花费
}

public class KKTradePostBuildingDataMgr
{
    private static KKTradePostBuildingDataMgr m_instance;

    public List<KKLocalTradePostBuildingInfo> m_localTradePostList = new List<KKLocalTradePostBuildingInfo>();
    /// <summary>
    /// Set stores the caller's list reference itself, so later changes made through either
    /// reference are seen by both.
    /// </summary>
    private List<protocol.TradingItem> m_pbTradingList = new List<protocol.TradingItem>();

    /// <summary>
    /// Slot id (1, 2, 3, ...) to the level whose queue count first covers that slot; rebuilt on
    /// every load.
    /// </summary>
    public Dictionary<int,int> m_tradeDic = new Dictionary<int,int>();
    public static KKTradePostBuildingDataMgr ShareInstance()
    {
        if (m_instance == null)
        {
            m_instance = new KKTradePostBuildingDataMgr();
        }

        return m_instance;
    }

    public void ClearPbTradePostList()
    {
        m_pbTradingList.Clear();
    }

    public void SetPbTradePostList(List<protocol.TradingItem> tradingList)
    {
        m_pbTradingList = tradingList;
    }

    public List<protocol.TradingItem> GetPbTradePostList()
    {
        return m_pbTradingList;
    }

    public void PrepUpdateLoadData()
    {
        m_localTradePostList.Clear();
        LoadLocalTradePostData();
    }

    public void LoadLocalTradePostData()
    {
        m_localTradePostList.Clear();
        string readStr = KKFileUtils.ReadXmlFile("/Xml/RC2/tradeStationSys.rc2");

        TBXML tbxml = new TBXML(readStr);
        TBXML.TBXMLElement root = tbxml.GetRootXMLElement();

        // The first matching element and every sibling after it are each read as one level record,
        // in file order.
        TBXML.TBXMLElement tradeStationSysElement = tbxml.childElement("tradeStationSys", root);

        // A do-while body always runs once, so at least one record is added and the second loop
        // can read index 0.
        do
        {
            KKLocalTradePostBuildingInfo localTradePostInfo = new KKLocalTradePostBuildingInfo();
            TBXML.TBXMLElement childElement;

            childElement = tbxml.childElement("tradeStationLv", tradeStationSysElement);
            if (childElement != null)
            {
                localTradePostInfo.m_tradeLv = KKUtils.ParseInt(tbxml.textForElement(childElement));
            }
            childElement = tbxml.childElement("tradeTimes", tradeStationSysElement);
            if (childElement != null)
            {
                localTradePostInfo.m_tradeTimes = KKUtils.ParseInt(tbxml.textForElement(childElement));
            }
            childElement = tbxml.childElement("tradeCount", tradeStationSysElement);
            if (childElement != null)
            {
                localTradePostInfo.m_tradeCount = KKUtils.ParseInt(tbxml.textForElement(childElement));
            }
            childElement = tbxml.childElement("tradeTime", tradeStationSysElement);
            if (childElement != null)
            {
                localTradePostInfo.m_tradeTime = KKUtils.ParseInt(tbxml.textForElement(childElement));
            }
            childElement = tbxml.childElement("tradeMinIncrease", tradeStationSysElement);
            if (childElement != null)
            {
                localTradePostInfo.tradeMin = KKUtils.ParseFloat(tbxml.textForElement(childElement));
            }
            childElement = tbxml.childElement("tradeMaxIncrease", tradeStationSysElement);
            if (childElement != null)
            {
                localTradePostInfo.tradeMax = KKUtils.ParseFloat(tbxml.textForElement(childElement));
            }
            childElement = tbxml.childElement("tradeIncreasePro", tradeStationSysElement);
            if (childElement != null)
            {
                localTradePostInfo.tradeInc = KKUtils.ParseFloat(tbxml.textForElement(childElement));
            }
            childElement = tbxml.childElement("damagedDecreasePercent", tradeStationSysElement);
            if (childElement != null)
            {
                localTradePostInfo.m_damagedDecreasePercent = KKUtils.ParseFloat(tbxml.textForElement(childElement));
            }
            childElement = tbxml.childElement("speedUpCost", tradeStationSysElement);
            if (childElement != null)
            {
                localTradePostInfo.m_speedUpCost = KKUtils.ParseInt(tbxml.textForElement(childElement));
            }

            m_localTradePostList.Add(localTradePostInfo);
            // Advancing by sibling ends the loop when no element follows.
            TBXML.TBXMLElement nextTradeItem = tradeStationSysElement.nextSibling;
            tradeStationSysElement = nextTradeItem;
        }
        while (tradeStationSysElement != null);


        // Cleared first because Add throws on a key that already exists, and reloading would
        // repeat every id.
        m_tradeDic.Clear();

        int i = 0;// 数组下标
        int g = 0;//每次循环前排队项数
        int id = 1;

        // Records with counts 2, 3, 5 at levels 1, 2, 3 give YU of 2, 1 and 2: ids 1 and 2 map to
        // 1, id 3 to 2, ids 4 and 5 to 3. A count that does not grow gives YU at most 0, so no id
        // is added for that level.
        do
        {
            int count = m_localTradePostList[i].m_tradeCount;//交易所排队项数
            int YU = count-g;
            // g keeps the previous record's count, so each pass adds only the slots that are new
            // at this level.
            g = count;
            for (int j = 0; j < YU; j++)
            {
                // id only increases, so keys never repeat within one build.
                m_tradeDic.Add(id++, m_localTradePostList[i].m_tradeLv);
            }
            i++;
        }
        while (i < m_localTradePostList.Count);

    }

    /// <summary>
    /// Returns the first record's value whose level matches; 0 if none matches.
    /// </summary>
    public int GetRemainTradeNum(int Lv)
    {
        for (int i = 0; i < m_localTradePostList.Count; i++)
        {
            if (Lv == m_localTradePostList[i].m_tradeLv)
            {
                return m_localTradePostList[i].m_tradeTimes;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the queue count (m_tradeCount) for the level, not a record.
    /// </summary>
    public int GetLocalTradePost(int Lv)
    {
        for (int i = 0; i < m_localTradePostList.Count; i++)
        {
            if (Lv == m_localTradePostList[i].m_tradeLv)
            {
                return m_localTradePostList[i].m_tradeCount;
            }
        }

        return 0;
    }

    /// <summary>
    /// Same lookup, returning the waiting time field.
    /// </summary>
    public int GetTradePostTime(int Lv)
    {
        for (int i = 0; i < m_localTradePostList.Count; i++)
        {
            if (Lv == m_localTradePostList[i].m_tradeLv)
            {
                return m_localTradePostList[i].m_tradeTime;
            }
        }

        return 0;
    }

    /// <summary>
    /// Same lookup, returning m_speedUpCost.
    /// </summary>
    public int GetSpeedExpendCrysatl(int Lv)
    {
        for (int i = 0; i < m_localTradePostList.Count; i++)
        {
            if (Lv == m_localTradePostList[i].m_tradeLv)
            {
                return m_localTradePostList[i].m_speedUpCost;
            }
        }

        return 0;
    }
}
