/*
 * Loads training-school level rows from an XML resource into a list and answers lookups by level.
 * It also keeps a separate list of server-side TrainingItem records. ShareInstance lazily creates
 * the one shared instance. LoadLocalTrainingData walks sibling elements from the first
 * "trainingSys" child of the root and builds one row per element; any field whose tag is missing
 * stays zero. Lookups scan the list in order and use the first row whose level matches.
 */
using System.Collections.Generic;
using System.Xml;
using protocol;

/// <summary>
/// One configured level. m_trainingPoint comes from the trainingFriendshipPoint tag, and
/// m_trainingTime is the total the training slot's progress bar divides by.
/// </summary>
public class KKLocalTrainingBuildingInfo
{
    public int m_trainingLv;
    public int m_trainingMaxLv;
    public int m_trainingMaxCount;   
    public int m_trainingExp;
    public int m_trainingPoint;
    public int m_trainingTime;
}


public class KKTrainingSchoolBuildingDataMgr 
{
    /// <summary>
    /// Created on the first ShareInstance call and kept for the rest of the run.
    /// </summary>
    static private KKTrainingSchoolBuildingDataMgr m_instance;

    public List<KKLocalTrainingBuildingInfo> m_localTrainingList = new List<KKLocalTrainingBuildingInfo>();
    /// <summary>
    /// Server records, filled only through SetPbTrainingList.
    /// </summary>
    List<TrainingItem> m_pbTrainingList = new List<TrainingItem>();

    public static KKTrainingSchoolBuildingDataMgr ShareInstance()
    {
        if (m_instance == null)
        {
            m_instance = new KKTrainingSchoolBuildingDataMgr();
        }
        return m_instance;
    }
    /// <summary>
    /// 清空训练所列表
    /// </summary>
    public void ClearPbTrainingList()
    {
        m_pbTrainingList.Clear();
    }
    /// <summary>
    /// 设置训练所pb数据列表
    /// </summary>
    /// <param name="trainingList"></param>
    public void SetPbTrainingList(List<TrainingItem> trainingList)
    {
        // Appends without clearing, so duplicates are kept; call ClearPbTrainingList first to
        // replace the contents.
        for(int i = 0; i < trainingList.Count; i++)
        {
            m_pbTrainingList.Add(trainingList[i]);
        }
    }
    /// <summary>
    /// 获取训练所列表
    /// </summary>
    /// <returns></returns>
    public List<TrainingItem> GetPbTrainingList()
    {
        // Returns the stored list itself, so changes made by callers affect this manager.
        return m_pbTrainingList;
    }

    public void RemovePbTrainingI(long id)
    {

    }

    public bool IsInTrainingSchool(long serId)
    {
        return false; 
    }

    public void PrepUpdateLoadData()
    {
        m_localTrainingList.Clear();
        LoadLocalTrainingData();
    }

    public void LoadLocalTrainingData()
    {
        m_localTrainingList.Clear();
        string trainingContent = KKFileUtils.ReadXmlFile("/Xml/RC2/trainingSys.rc2");
        TBXML _tbXml = new TBXML(trainingContent);
        TBXML.TBXMLElement root = _tbXml.GetRootXMLElement();
        // The walk starts at the first child named trainingSys.
        TBXML.TBXMLElement tradePostXMlElement = _tbXml.childElement("trainingSys", root);
        KKLocalTrainingBuildingInfo trainingSchool;
        TBXML.TBXMLElement element1;
        TBXML.TBXMLElement nextElement;

        // The do-while adds a row for the current element before checking for a next sibling, so
        // at least one row is always added.
        do
        {
            trainingSchool = new KKLocalTrainingBuildingInfo();
            element1 = _tbXml.childElement("trainingLv", tradePostXMlElement);
            if (element1 != null)
            {
                // A missing tag leaves the field at its default of 0.
                trainingSchool.m_trainingLv = KKUtils.ParseInt(_tbXml.textForElement(element1));
            }
            element1 = _tbXml.childElement("trainingMaxLv", tradePostXMlElement);
            if (null != element1)
            {
                trainingSchool.m_trainingMaxLv = KKUtils.ParseInt(_tbXml.textForElement(element1));
            }
            element1 = _tbXml.childElement("trainingMaxCount", tradePostXMlElement);
            if (null != element1)
            {
                trainingSchool.m_trainingMaxCount = KKUtils.ParseInt(_tbXml.textForElement(element1));
            } 
            element1 = _tbXml.childElement("trainingExp", tradePostXMlElement);
            if (null != element1)
            {
                trainingSchool.m_trainingExp = KKUtils.ParseInt(_tbXml.textForElement(element1));
            }
            element1 = _tbXml.childElement("trainingFriendshipPoint", tradePostXMlElement);
            if (element1 != null)
            {
                trainingSchool.m_trainingPoint = KKUtils.ParseInt(_tbXml.textForElement(element1));
            }
            element1 = _tbXml.childElement("trainingTime", tradePostXMlElement);
            if (element1 != null)
            {
                trainingSchool.m_trainingTime = KKUtils.ParseInt(_tbXml.textForElement(element1));
            }
            m_localTrainingList.Add(trainingSchool);
            // Advances along nextSibling; the loop ends after the element whose nextSibling is
            // null.
            nextElement = tradePostXMlElement.nextSibling;
            tradePostXMlElement = nextElement;
        }
        while (null != nextElement);
    }

    /// <summary>
    /// 根据等级查询训练所
    /// </summary>
    /// <param name="Lv"></param>
    /// <returns></returns>
    public KKLocalTrainingBuildingInfo GetLocalTrainingSchool(int Lv)
    {
        for(int i = 0; i < m_localTrainingList.Count; i++)       {          
            // Returns the first matching row, so a later row with the same level is never
            // returned; an unknown level gives null.
            if(Lv == m_localTrainingList[i].m_trainingLv)            {               
                return m_localTrainingList[i];
            }

        }
        return null;
    }
    /// <summary>
    /// 获取train队列
    /// </summary>
    /// <param name="Lv"></param>
    /// <returns></returns>
    public int GetLocalTrainingMaxCount(int Lv)
    {
        for(int i = 0; i < m_localTrainingList.Count; i++)
        {
            if(Lv == m_localTrainingList[i].m_trainingLv)
            {
                return m_localTrainingList[i].m_trainingMaxCount;
            }
        }
        // -1 marks a level that is not in the table, so it is not mistaken for a configured count
        // of zero.
        return -1;
    }
}
