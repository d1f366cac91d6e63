/*
 * Loads item id and price pairs from an XML resource into a list, one entry per sibling element,
 * through a lazily created shared instance. GetTradeItemPrice scans that list for the first
 * matching id. It returns -1 when there is no match, which lets callers tell a missing item from a
 * price of 0.
 */
using System.Collections.Generic;

public class KKTradeItemPriceInfo
{
    public int m_tradeId;//商品Id
    public int m_tradePrice;//商品价格
}
public class KKTradeItemPriceMgr
{
    private static KKTradeItemPriceMgr m_self;

    public List<KKTradeItemPriceInfo> m_localTradePriceList = new List<KKTradeItemPriceInfo>();
    public static KKTradeItemPriceMgr GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKTradeItemPriceMgr();
        }

        return m_self;
    }

    public void PrepUpdateLoadData()
    {
        m_localTradePriceList.Clear();
        LoadLocalTradePriceData();
    }
    public void LoadLocalTradePriceData()
    {
        m_localTradePriceList.Clear();
        string readStr = KKFileUtils.ReadXmlFile("/Xml/RC2/tradeItemList.rc2");

        TBXML tbxml = new TBXML(readStr);
        TBXML.TBXMLElement root = tbxml.GetRootXMLElement();

        // Each sibling after this element is read as another item; missing child elements leave id
        // or price at 0.
        TBXML.TBXMLElement tradeItemListElement = tbxml.childElement("tradeItemList", root);

        do
        {
            KKTradeItemPriceInfo localTradeItemInfo = new KKTradeItemPriceInfo();
            TBXML.TBXMLElement childElement;

            childElement = tbxml.childElement("tradeItemId", tradeItemListElement);
            if (childElement != null)
            {
                localTradeItemInfo.m_tradeId = KKUtils.ParseInt(tbxml.textForElement(childElement));
            }
            childElement = tbxml.childElement("tradeGold", tradeItemListElement);
            if (childElement != null)
            {
                localTradeItemInfo.m_tradePrice = KKUtils.ParseInt(tbxml.textForElement(childElement));
            }

            m_localTradePriceList.Add(localTradeItemInfo);
            TBXML.TBXMLElement nextTradeItem = tradeItemListElement.nextSibling;
            tradeItemListElement = nextTradeItem;
        }
        while (tradeItemListElement != null);
    }

    public int GetTradeItemPrice(int id)
    {
        for (int i = 0; i < m_localTradePriceList.Count; i++)
        {
            if (id == m_localTradePriceList[i].m_tradeId)
            {
                return m_localTradePriceList[i].m_tradePrice;
            }
        }

        // -1 is the not-found result, since a real entry can hold 0.
        return -1;
    }
}
