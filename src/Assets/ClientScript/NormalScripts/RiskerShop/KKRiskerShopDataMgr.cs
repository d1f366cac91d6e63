/*
 * Loads the risker shop level table from riskerShop.rc2 and answers lookups by shop level.
 * LoadRiskerShopData parses each riskerShop element into the list. It then builds m_riskerDic,
 * which maps each refresh number to the shop level whose table row covers it. The class is a
 * lazily created singleton, and PrepUpdateLoadData reloads everything from the file.
 */
using UnityEngine;
using System.Collections.Generic;

//冒险者商店根节点相关信息
public struct KKLocalRiskerShopRootInfo
{
    public int m_expendCrystalCount;//扩展最大刷新次数需要的水晶
    public int m_extendRefreshNum;//最大刷新次数扩展值
    public float m_discountPro;//折扣率（百分比对应的整数部分）
    /// <summary>
    /// 商店等级
    /// </summary>
    public int m_shopLv;
    /// <summary>
    /// 刷新次数
    /// </summary>
    public int m_refreshCount;
    /// <summary>
    /// 刷新时间间隔（分钟）
    /// </summary>
    public int m_refreshTime;
    /// <summary>
    /// 商品折扣。（0.8表示8折）
    /// </summary>
    public float m_discountItem;

    public int m_refreshTimes;
}

public class KKRiskerShopDataMgr
{

    static KKRiskerShopDataMgr m_instance;

    /// <summary>
    /// Holds one row per riskerShop element, in file order; the refresh map depends on this order.
    /// </summary>
    public List<KKLocalRiskerShopInfo> m_localRiskerShopList = new List<KKLocalRiskerShopInfo>();

    /// <summary>
    /// Maps each refresh number, starting at 1, to a shop level, filled from the differences
    /// between consecutive rows' refresh counts.
    /// </summary>
    public Dictionary<int, int> m_riskerDic = new Dictionary<int, int>();

    public static KKRiskerShopDataMgr SharedInstance()
    {
        if (m_instance == null)
        {
            m_instance = new KKRiskerShopDataMgr();
        }
        return m_instance;
    }

    public void PrepUpdateLoadData()
    {
        m_localRiskerShopList.Clear();
        LoadRiskerShopData();
    }

    /// <summary>
    /// Clears first so that repeated loads do not append duplicate rows.
    /// </summary>
    public void LoadRiskerShopData()
    {
        m_localRiskerShopList.Clear();

        //1.加载rc2文件
        string riskerShopBinxml = KKFileUtils.ReadXmlFile("/Xml/RC2/riskerShop.rc2");
        TBXML riskerShopTBXML = new TBXML(riskerShopBinxml);

        //2.获取根节点
        TBXML.TBXMLElement riskerShopTBE = riskerShopTBXML.GetRootXMLElement();

        //	<riskerShop>  商店信息节点
        TBXML.TBXMLElement riskerShopNodeTBE = riskerShopTBXML.childElement("riskerShop", riskerShopTBE);
        // A missing child element leaves its field at the default zero, so a row without
        // itemRefreshCount adds no refresh numbers to the map.
        do
        {
            KKLocalRiskerShopInfo riskerShopInfo = new KKLocalRiskerShopInfo();

            //	<riskerShopLv>	TYPE_UINT8	</riskerShopLv>	商店等级
            TBXML.TBXMLElement subTBE = riskerShopTBXML.childElement("riskerShopLv", riskerShopNodeTBE);
            if (null != subTBE)
            {
                riskerShopInfo.m_shopLv = KKUtils.ParseInt(riskerShopTBXML.textForElement(subTBE));
            }

            //	<itemRefreshCount>	TYPE_UINT8	</itemRefreshCount>	刷新次数
            subTBE = riskerShopTBXML.childElement("itemRefreshCount", riskerShopNodeTBE);
            if (null != subTBE)
            {
                riskerShopInfo.m_refreshCount = KKUtils.ParseInt(riskerShopTBXML.textForElement(subTBE));
            }

            //	<itemRefreshInterval>		刷新时间
            subTBE = riskerShopTBXML.childElement("itemRefreshInterval", riskerShopNodeTBE);
            if (null != subTBE)
            {
                riskerShopInfo.m_refreshTime = KKUtils.ParseInt(riskerShopTBXML.textForElement(subTBE));
            }


            //	<shopDiscount>	TYPE_UINT8	</shopDiscount>	折扣
            subTBE = riskerShopTBXML.childElement("shopDiscount", riskerShopNodeTBE);
            if (null != subTBE)
            {
                riskerShopInfo.m_discountItem = KKUtils.ParseFloat(riskerShopTBXML.textForElement(subTBE));
            }
        
            // <riskerShopRefreshTimes>  刷新上限
            subTBE = riskerShopTBXML.childElement("riskerShopRefreshTimes", riskerShopNodeTBE);
            if (null != subTBE)
            {
                riskerShopInfo.m_refreshTimes = KKUtils.ParseInt(riskerShopTBXML.textForElement(subTBE));
            }

            //刷新水晶数
            subTBE = riskerShopTBXML.childElement("refreshCost", riskerShopNodeTBE);
            if (null != subTBE)
            {
                riskerShopInfo.m_expendCrystalCount = KKUtils.ParseInt(riskerShopTBXML.textForElement(subTBE));
            }

            //扩展刷新次数
            subTBE = riskerShopTBXML.childElement("extendRefreshTimes", riskerShopNodeTBE);
            if (null != subTBE)
            {
                riskerShopInfo.m_extendRefreshNum = KKUtils.ParseInt(riskerShopTBXML.textForElement(subTBE));
            }

            //折扣率（百分比对应的整数部分）
            subTBE = riskerShopTBXML.childElement("discountPro", riskerShopNodeTBE);
            if (null != subTBE)
            {
                riskerShopInfo.m_discountPro = KKUtils.ParseFloat(riskerShopTBXML.textForElement(subTBE));
            }

            //列表
            m_localRiskerShopList.Add(riskerShopInfo);

            //switch to next entity
            TBXML.TBXMLElement nextTBE = riskerShopNodeTBE.nextSibling;
            riskerShopNodeTBE = nextTBE;
        } while (riskerShopNodeTBE != null);

        //刷新折扣信息（该执行的刷新商品的折扣为前面的5次刷新），根据riskerShop.rc2
        //统计列表里前后刷新次数差
        m_riskerDic.Clear();
        // Walks the rows in order and gives each row as many refresh numbers as its count exceeds
        // the previous row's. For example, a level 1 row with count 3 and a level 2 row with count
        // 5 map refreshes 1 to 3 to level 1 and refreshes 4 and 5 to level 2.
        int listIndex = 0; //列表索引
        int lastRefreshCount = 0; //上一个的次数
        int refreshIndex = 1; //刷新序号
        do
        {
            int refreshCount = m_localRiskerShopList[listIndex].m_refreshCount;
            // A count equal to or below the previous row's gives a zero or negative offset, so
            // that row adds no entries.
            int offsets = refreshCount - lastRefreshCount;
            lastRefreshCount = refreshCount;
            for(int i=0; i<offsets; ++i)
            {
                // refreshIndex only grows, so Add never meets a duplicate key.
                m_riskerDic.Add(refreshIndex++, m_localRiskerShopList[listIndex].m_shopLv);
            }
            listIndex++;
        } while (listIndex < m_localRiskerShopList.Count);
    }

    /// <summary>
    /// Linear search that returns the refresh count of the first row with this level, or 0 when no
    /// row matches.
    /// </summary>
    public int GetLocalRefreshCount(int lv)
    {
        for (int i = 0; i < m_localRiskerShopList.Count; i++)
        {
            if (lv == m_localRiskerShopList[i].m_shopLv)
            {
                return m_localRiskerShopList[i].m_refreshCount;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the refresh cost from the first row matching this level, or 0 when no row matches.
    /// </summary>
    public int GetExtendCrystalCount(int lv)
    {
        for (int i = 0; i < m_localRiskerShopList.Count; i++)
        {
            if (lv == m_localRiskerShopList[i].m_shopLv)
            {
                return m_localRiskerShopList[i].m_expendCrystalCount;
            }
        }
        return 0;
    }
}
