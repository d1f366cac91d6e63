/*
 * Holds, in a lazily created singleton, the list of function-unlock records parsed from the
 * systemActive.rc2 XML. Most lookups scan that list for the first record whose system type (or id,
 * or account level) matches, and return one field or a fallback of -1, 0 or null. A separate
 * static list names FuncType values that are closed, and IsFuncOpen consults it.
 * GetNextLvFunctionOpenTypeList works out which types unlock next by comparing account levels and
 * open orders. It can go through GetminOpenOder, which sorts the shared list in place by level, so
 * record order is not stable across calls.
 */
using System;
using System.Collections.Generic;
using LocalDataProto;

public class KKFunctionOpenDataMgr
{
    public List<KKFunctionSystemActive> m_functionSystemList = new List<KKFunctionSystemActive>();

    /// <summary>
    /// This static list is shared by all callers. While it is null, IsFuncOpen treats every type as
    /// open.
    /// </summary>
    public static List<int> m_unopenBtnList;

    //开启需要的添加的（每次新增模块需要判断）
    public enum FuncType
    {
        E_EXCHANGE_CODE = 1,
        E_OFFICE_WEBSITE = 2,
        E_SERVICE_CENTER = 3,
        E_RANK = 4,
        E_MONTH_CARD = 5,
        E_BG_DOWNLOAD = 6,
        /// <summary>
        /// E_MAX follows the last entry and so equals 7.
        /// </summary>
        E_MAX,
    }

    private static KKFunctionOpenDataMgr m_self = null;

    /// <summary>
    /// The instance is created on first call but holds no records until LoadFunctionOpenData runs.
    /// </summary>
    public static KKFunctionOpenDataMgr GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKFunctionOpenDataMgr();
        }

        return m_self;
    }

    public static bool IsFuncOpen(KKFunctionOpenDataMgr.FuncType type)
    {
        // A type counts as closed only if its number appears in the list. For example, a list
        // holding 4 makes E_RANK closed and leaves every other type open.
        if (m_unopenBtnList != null)
        {
            for (int i = 0; i < m_unopenBtnList.Count; i++)
            {
                if (m_unopenBtnList[i] == (int)type)
                {
                    return false;
                }
            }
        }

        return true;
    }
    public void PrepUpdateLoadData()
    {
        // LoadFunctionOpenData clears the list again itself, so this call is a plain reload.
        m_functionSystemList.Clear();

        LoadFunctionOpenData();
    }

    public void LoadFunctionOpenData()
    {
        m_functionSystemList.Clear();
        string response = KKFileUtils.ReadXmlFile("/Xml/RC2/systemActive.rc2");

        TBXML tbxml = new TBXML(response);

        TBXML.TBXMLElement root = tbxml.GetRootXMLElement();

        // Records are the first systemActive child of the root and then each following sibling.
        // Nothing checks the sibling's tag name.
        TBXML.TBXMLElement dataSystemActive = tbxml.childElement("systemActive", root);

        do
        {
            // Any child element that is absent leaves its field at the default: 0 for numbers,
            // including openOrder, and null for the name.
            KKFunctionSystemActive systemActive = new KKFunctionSystemActive();

            TBXML.TBXMLElement element = tbxml.childElement("systemId", dataSystemActive);

            if (null != element)
            {
                // KKUtils.ParseInt does the text-to-number conversion for every numeric field.
                systemActive.m_systemId = KKUtils.ParseInt(tbxml.textForElement(element));
            }

            element = tbxml.childElement("systemType", dataSystemActive);

            if (null != element)
            {
                systemActive.m_systemType = KKUtils.ParseInt(tbxml.textForElement(element));
            }

            element = tbxml.childElement("systemName", dataSystemActive);

            if (null != element)
            {
                systemActive.m_systemName = tbxml.textForElement(element);
            }

            element = tbxml.childElement("activeAccountLv", dataSystemActive);

            if (null != element)
            {
                systemActive.m_activeAccountLv = KKUtils.ParseInt(tbxml.textForElement(element));
            }

            element = tbxml.childElement("activeQuestId", dataSystemActive);

            if (null != element)
            {
                systemActive.m_activeQuestId = KKUtils.ParseInt(tbxml.textForElement(element));
            }

            element = tbxml.childElement("activeBattleLvId", dataSystemActive);

            if (null != element)
            {
                systemActive.m_activeBattleLvId = KKUtils.ParseInt(tbxml.textForElement(element));
            }

            element = tbxml.childElement("guideId", dataSystemActive);

            if (null != element)
            {
                systemActive.m_guideId = KKUtils.ParseInt(tbxml.textForElement(element));
            }

            element = tbxml.childElement("enterBattleLvId", dataSystemActive);

            if (null != element)
            {
                systemActive.m_enterBattleLvId = KKUtils.ParseInt(tbxml.textForElement(element));
            }

            element = tbxml.childElement("beginSubTitle", dataSystemActive);

            if (null != element)
            {
                systemActive.m_beginSubTitle = KKUtils.ParseInt(tbxml.textForElement(element));
            }

            element = tbxml.childElement("endSubTitle", dataSystemActive);

            if (null != element)
            {
                systemActive.m_endSubTitle = KKUtils.ParseInt(tbxml.textForElement(element));
            }

            element = tbxml.childElement("openOrder", dataSystemActive);

            if (null != element)
            {
                systemActive.m_openOrder = KKUtils.ParseInt(tbxml.textForElement(element));
            }

            // Each record is appended even when some of its fields were missing. Because of the
            // do-while, the first element is processed before any null check.
            m_functionSystemList.Add(systemActive);

            TBXML.TBXMLElement next = dataSystemActive.nextSibling;

            dataSystemActive = next;
        }
        while (null != dataSystemActive);
    }

    public string GetOpenBuildingName(int functionType)
    {
        // When several records share a type, the first one in current list order wins, and that
        // order can change after GetminOpenOder sorts the list. Null means no record matched.
        for (int i = 0; i < m_functionSystemList.Count; i++)
        {
            if (functionType == m_functionSystemList[i].m_systemType)
            {
                return m_functionSystemList[i].m_systemName;
            }
        }

        return null;
    }

    public int GetOpenFunctionLv(int functionType)
    {
        for (int i = 0; i < m_functionSystemList.Count; i++)
        {
            if (functionType == m_functionSystemList[i].m_systemType)
            {
                // -1 tells the caller that no record has this type.
                return m_functionSystemList[i].m_activeAccountLv;
            }
        }

        //如果没有该功能开启
        return -1;
    }

    public int GetOpenFunctionBattleLvId(int functionType)
    {
        for (int i = 0; i < m_functionSystemList.Count; i++)
        {
            if (functionType == m_functionSystemList[i].m_systemType)
            {
                // Uses the same first-match scan, but returns the unlock battle level id, or -1
                // when nothing matches.
                return m_functionSystemList[i].m_activeBattleLvId;
            }
        }

        //没有该功能开启
        return -1;
    }

    public int GetOpenFunctionEnterLvId(int functionType)
    {
        for (int i = 0; i < m_functionSystemList.Count; i++)
        {
            if (functionType == m_functionSystemList[i].m_systemType)
            {
                // Returns the entry battle level id, with -1 when nothing matches.
                return m_functionSystemList[i].m_enterBattleLvId;
            }
        }

        //没有该功能开启
        return -1;
    }

    public int GetBeginStoryId(int functionType)
    {
        for (int i = 0; i < m_functionSystemList.Count; i++)
        {
            if (functionType == m_functionSystemList[i].m_systemType)
            {
                return m_functionSystemList[i].m_beginSubTitle;
            }
        }

        // Unlike the level lookups, a missing type here gives 0 rather than -1.
        return 0;
    }

    /// <summary>
    /// Matches on systemId rather than systemType, and returns 0 when no record has that id.
    /// </summary>
    public int GetSystemType(int systemId)
    {
        for (int i = 0; i < m_functionSystemList.Count; i++)
        {
            if (systemId == m_functionSystemList[i].m_systemId)
            {
                return m_functionSystemList[i].m_systemType;
            }
        }

        return 0;
    }

    public bool IsHaveFunctionState(int lv)
    {
        for (int i = 0; i < m_functionSystemList.Count; i++)
        {
            // Only an exact level match counts. A record at level 10 does not satisfy a query for
            // level 11.
            if (m_functionSystemList[i].m_activeAccountLv == lv)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Collects every type unlocking at exactly this level, in list order. The result is an empty
    /// list, not null, when none match.
    /// </summary>
    public List<int> GetFunctionOpenTypeList(int lv)
    {
        List<int> systemTypeList = new List<int>();

        for (int i = 0; i < m_functionSystemList.Count; i++)
        {
            if (m_functionSystemList[i].m_activeAccountLv == lv)
            {
                systemTypeList.Add(m_functionSystemList[i].m_systemType);
            }
        }

        return systemTypeList;
    }

    /// <summary>
    /// Each branch returns, so the choice rests on the record at index 0. Example records A (level
    /// 10, order 1), B (level 20, order 2) and C (level 30, order 3), with A first: lv 10 matches A
    /// and gives the order-2 types [B]. lv 5 is below the order-1 level and gives [A]. lv 35 is
    /// above the level of order 3, which equals the record count, so the result is null. lv 25
    /// takes the last branch: the first sorted record above 25 is C, which gives [C]. An empty
    /// record list returns an empty list.
    /// </summary>
    public List<int> GetNextLvFunctionOpenTypeList(int lv)
    {
        List<int> funcList = new List<int>();

        for (int i = 0; i < m_functionSystemList.Count; i++)
        {
            if (lv == m_functionSystemList[i].m_activeAccountLv)
            {
                int orderInt = m_functionSystemList[i].m_openOrder;

                for (int j = 0; j < m_functionSystemList.Count; j++)
                {
                    if (m_functionSystemList[j].m_openOrder == orderInt + 1)
                    {
                        funcList.Add(m_functionSystemList[j].m_systemType);
                    }
                }

                return funcList;
            }
            else if (lv < GetActiveAccountLv(1))
            {
                for (int j = 0; j < m_functionSystemList.Count; j++)
                {
                    if (m_functionSystemList[j].m_openOrder == 1)
                    {
                        funcList.Add(m_functionSystemList[j].m_systemType);
                    }
                }

                return funcList;
            }
            else if (lv > GetActiveAccountLv(m_functionSystemList.Count))
            {
                return null;
            }
            else
            {
                for (int j = 0; j < m_functionSystemList.Count; j++)
                {
                    // GetminOpenOder is called again for each j and re-sorts the list each time.
                    // The order is only rearranged by level, so the j loop still visits every
                    // record once.
                    if (m_functionSystemList[j].m_openOrder == GetminOpenOder(lv))
                    {
                        funcList.Add(m_functionSystemList[j].m_systemType);
                    }
                }

                return funcList;
            }
        }

        return funcList;
    }

    /// <summary>
    /// Returns the level of the first record carrying this open order, or 0 when none does. In the
    /// example above, order 1 gives 10.
    /// </summary>
    private int GetActiveAccountLv(int openOder)
    {
        for (int i = 0; i < m_functionSystemList.Count; i++)
        {
            if (openOder == m_functionSystemList[i].m_openOrder)
            {
                return m_functionSystemList[i].m_activeAccountLv;
            }
        }

        return 0;
    }

    /// <summary>
    /// Sorts the records by level and returns the open order of the first record whose level is
    /// strictly above lv, or 0 when none is. In the example above, lv 20 gives C's order 3, because
    /// B's level 20 is not above 20.
    /// </summary>
    private int GetminOpenOder(int lv)
    {
        for (int i = 0; i < SortSkill(m_functionSystemList).Count; i++)
        {
            if (lv < SortSkill(m_functionSystemList)[i].m_activeAccountLv)
            {
                return SortSkill(m_functionSystemList)[i].m_openOrder;
            }
        }

        return 0;
    }
    /// <summary>
    /// 按照解锁等级排序
    /// </summary>
    /// <returns>存储排序玩家解锁列表</returns>
    List<KKFunctionSystemActive> SortSkill(List<KKFunctionSystemActive> list)
    {
        // Sorts ascending by account level. List.Sort is not stable, so records with equal levels
        // may swap places.
        System.Comparison<KKFunctionSystemActive> comparison = (x, y) =>
        {
            if (x.m_activeAccountLv == y.m_activeAccountLv)
                return 0;

            else if (x.m_activeAccountLv < y.m_activeAccountLv)
                return -1;

            return 1;
        };

        list.Sort(comparison);

        // The same list instance comes back, so the manager's own m_functionSystemList is what
        // gets reordered.
        return list;
    }

}
