/*
 * Loads the mine level table from the mineSys XML resource into a list of level and max ore pairs.
 * It then answers max ore queries for a given mine level by linear search. One lazily created
 * instance holds the list, and reloading rebuilds the list from scratch.
 */
using System.Collections.Generic;
using UnityEngine;

public class KKMineDataMgr
{
    static KKMineDataMgr m_self;
    /// <summary>
    /// 存储矿井等级与最大矿石存储量
    /// </summary>
    public List<KKLocalMineData> m_localMineDataList = new List<KKLocalMineData>();

    public static KKMineDataMgr GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKMineDataMgr();
        }
        return m_self;
    }

    /// <summary>
    /// 主动更新矿石数据
    /// </summary>
    public void PrepUpdateLoadMineData()
    {
        // Clears and reloads so data read from the file replaces the old entries instead of
        // appending to them.
        m_localMineDataList.Clear();
        LoadMineData();
    }

    public void LoadMineData()
    {
        m_localMineDataList.Clear();
        string xmlString = KKFileUtils.ReadXmlFile("/Xml/RC2/mineSys.rc2");
        TBXML tbxml = new TBXML(xmlString);
        TBXML.TBXMLElement rootElement = tbxml.GetRootXMLElement();
        TBXML.TBXMLElement mineSysEle = tbxml.childElement("mineSys", rootElement);
        //矿井数据
        KKLocalMineData mineData;
        // Walks the mineSys element and each of its following siblings. One entry is added per
        // element, and a missing mineLv or maxCount child leaves that field at 0.
        do
        {
            mineData = new KKLocalMineData();
            TBXML.TBXMLElement tempEle = tbxml.childElement("mineLv", mineSysEle);
            if (tempEle != null)
            {
                mineData.m_mineLv = KKUtils.ParseInt(tbxml.textForElement(tempEle));
            }
            tempEle = tbxml.childElement("maxCount", mineSysEle);
            if (tempEle != null)
            {
                mineData.m_maxCount = KKUtils.ParseInt(tbxml.textForElement(tempEle));
            }
            m_localMineDataList.Add(mineData);
            TBXML.TBXMLElement element = mineSysEle.nextSibling;
            mineSysEle = element;
        } while (mineSysEle != null);
    }

    //查询当前等级可达到矿石值
    public int GetMaxOreCount(int mineLv)
    {
        for (int i = 0; i < m_localMineDataList.Count; i++)
        {
            if (mineLv == m_localMineDataList[i].m_mineLv)
            {
                return m_localMineDataList[i].m_maxCount;
            }
        }
        return -1;
    }
}

/// <summary>
/// One row of the mine table: a mine level and the most ore that level can store.
/// </summary>
public class KKLocalMineData
{
    public int m_mineLv;//矿井等级
    public int m_maxCount;//矿井最大存储数
}
