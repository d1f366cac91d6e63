/*
 * Loads dialogue lines from an XML resource into a flat list and builds conversations by following
 * each line's next id. A lazily created shared instance holds both lists, so LoadStorySetData must
 * run before GetStoryInfo can find anything. The list GetStoryInfo returns is the same object that
 * later calls clear and refill.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One dialogue line as read from the file; any element missing from the XML leaves its field at
/// the default (0, null, false or 0f).
/// </summary>
public class KKLocalStoryInfo
{
    public int m_id;
    public string m_name;
    public string m_portraitName;
    public int m_poatrautPos;
    public string m_content;
    /// <summary>
    /// Id of the line that follows; GetStoryInfo treats 0 as the end of the chain.
    /// </summary>
    public int m_nextId;
    public bool m_isMask;
    public float m_offsetX;

	public KKLocalStoryInfo()
	{

    }
}

public class KKStoryDataMgr
{
    public List<KKLocalStoryInfo> m_localStoryList = new List<KKLocalStoryInfo>();

    public List<KKLocalStoryInfo> m_storyList = new List<KKLocalStoryInfo>();
    
    private static KKStoryDataMgr m_instance;

    public static KKStoryDataMgr SharedInatance()
    {
        if (m_instance == null)
            m_instance = new KKStoryDataMgr();
        return m_instance;
    }
    
    public void PrepUpdateLoadData()
    {
    }

    public void LoadStorySetData()
    {
        m_localStoryList.Clear();
        string HttpRegistUrl = KKFileUtils.ReadXmlFile(@"/Xml/RC2/storyChat.rc2");
        TBXML tbxml = new TBXML(HttpRegistUrl);
        TBXML.TBXMLElement rootXMLElement = tbxml.GetRootXMLElement();
        // Starts at the first storyChat child of the root, then walks every following sibling
        // without checking its element name, turning each into one entry.
        TBXML.TBXMLElement storyXmlElement = tbxml.childElement("storyChat", rootXMLElement);
        do {
            KKLocalStoryInfo localStoryInfo = new KKLocalStoryInfo();
            TBXML.TBXMLElement xmlElement = tbxml.childElement("storyChatId", storyXmlElement);
            if (xmlElement != null)
            {
                localStoryInfo.m_id = KKUtils.ParseInt(tbxml.textForElement(xmlElement));
            }
            xmlElement = tbxml.childElement("storyChatName", storyXmlElement);
            if (xmlElement != null)
            {
                localStoryInfo.m_name = tbxml.textForElement(xmlElement);
            }
            xmlElement = tbxml.childElement("storyCharacterRes", storyXmlElement);
            if (xmlElement != null)
            {
                localStoryInfo.m_portraitName = tbxml.textForElement(xmlElement);
            }
            xmlElement = tbxml.childElement("characterDirection", storyXmlElement);
            if (xmlElement != null)
            {
                localStoryInfo.m_poatrautPos = KKUtils.ParseInt(tbxml.textForElement(xmlElement));
            }
            xmlElement = tbxml.childElement("chatContent", storyXmlElement);
            if (xmlElement != null)
            {
                localStoryInfo.m_content = tbxml.textForElement(xmlElement);
            }
            xmlElement = tbxml.childElement("nextStoryChatId", storyXmlElement);
            if (xmlElement != null)
            {
                localStoryInfo.m_nextId = KKUtils.ParseInt(tbxml.textForElement(xmlElement));
            }
            xmlElement = tbxml.childElement("isMask", storyXmlElement);
            if (xmlElement != null)
            {
                localStoryInfo.m_isMask = KKUtils.ParseBool(tbxml.textForElement(xmlElement));
            }
            xmlElement = tbxml.childElement("offsetX", storyXmlElement);
            if (xmlElement != null)
            {
                localStoryInfo.m_offsetX = KKUtils.ParseFloat(tbxml.textForElement(xmlElement));
            }
            m_localStoryList.Add(localStoryInfo);
            TBXML.TBXMLElement nextStoryElement = storyXmlElement.nextSibling;
            storyXmlElement = nextStoryElement;
        } while (storyXmlElement != null);
    }

    public List<KKLocalStoryInfo> GetStoryInfo(int m_id)
    {
        // The list is kept only when its last line points to this id, which is what happens in the
        // recursive call below; any other call starts afresh. A top-level call whose id happens to
        // equal that next id appends to the earlier result.
        if (m_storyList.Count == 0 || m_storyList[m_storyList.Count - 1].m_nextId != m_id) m_storyList.Clear();
        for (int i = 0; i < m_localStoryList.Count; i++)
        {
            if (m_localStoryList[i].m_id == m_id && m_localStoryList[i].m_nextId != 0)
            {
                m_storyList.Add(m_localStoryList[i]);
                GetStoryInfo(m_localStoryList[i].m_nextId);
            }
            else if (m_localStoryList[i].m_id == m_id && m_localStoryList[i].m_nextId == 0) 
            {
                m_storyList.Add(m_localStoryList[i]);
            }
        }
        return m_storyList;
    }

    public void CleanStoryList()
    {
        m_storyList.Clear();
    }

}
