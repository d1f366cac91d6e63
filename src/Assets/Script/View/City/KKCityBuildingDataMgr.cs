/*
 * Holds the city's building data: static configuration tables read from .rc2 XML files, plus the
 * server's protocol.Building records, all behind one lazily created shared instance.
 * LoadLocalCityBuildingData fills the configuration tables, and each loader clears its own list,
 * parses one file and walks sibling elements into row objects. SetPbBuildingList supplies the
 * server records. Lookups join the two sides by building id: a configuration row gives condition,
 * recovery or description ids, a server row gives level or state, and a second table resolves the
 * id. Every lookup is a linear scan that returns the first match or a fixed miss value such as -1,
 * 0, 1, null or Vector3.zero.
 */
using System.Collections.Generic;
using UnityEngine;
using protocol;

public class KKCityBuildingDataMgr
{
    /// <summary>
    /// Compared by exact equality in IsBlackSmithMaxBuildingLv, so only a level of exactly 5 counts
    /// as maximum.
    /// </summary>
    public const int CST_MAX_BUILDING_LV = 5;
    /// <summary>
    /// Set on the first SharedInstance call and kept for the life of the process.
    /// </summary>
    private static KKCityBuildingDataMgr m_instance = null;
    /// <summary>
    /// Static, so it is shared independently of the instance; it starts as E_PLAYER_SELF, which has
    /// the value 0, the same as E_SELF, E_NORMAL and E_NORMAL_BUILDING.
    /// </summary>
    public static KKCityBuildingDataMgr.BuildingType m_staBuildingType = KKCityBuildingDataMgr.BuildingType.E_PLAYER_SELF;
    /// <summary>
    /// Read by GetCurrLightTowerBuffId; its starting value E_MAX yields a buff id of 0 unless some
    /// lightList row carries that exact id.
    /// </summary>
    public static KKCityBuildingDataMgr.LightId m_staLightId = KKCityBuildingDataMgr.LightId.E_MAX;
	
#region LOCAL
    /// <summary>
    /// One row per element of buildingSet.rc2, looked up by m_id; with duplicate ids the earlier
    /// row shadows the later ones in every lookup.
    /// </summary>
    public List<KKLocalCityBuildingInfo> m_localCityBuildingList = new List<KKLocalCityBuildingInfo>();//本地存储的建筑数据
    /// <summary>
    /// Rows from buildingIndroduce.rc2, keyed by m_buildIntroduceId; a building reaches its row
    /// through its m_descrip value.
    /// </summary>
    public List<KKBuildingUpgradeDescribeInfo> m_buildUpgradeDescribeList = new List<KKBuildingUpgradeDescribeInfo>();
	
#endregion

#region PB
    /// <summary>
    /// Holds whatever list reference SetPbBuildingList was given, not a copy, so the caller and
    /// this class see and change the same Building objects.
    /// </summary>
    private List<protocol.Building> m_pbBuildingList = new List<Building>(); //本地储存的BuildingPB类
#endregion
	
    /// <summary>
    /// Level-up requirement rows keyed by m_condId; buildings refer to them through the ids in
    /// m_levelCondList.
    /// </summary>
    public List<KKLocalBuildingLevelCondInfo> m_localBuildLevelCondList = new List<KKLocalBuildingLevelCondInfo >();
    /// <summary>
    /// One entry per building and level pair, so a building id appears once for each level group in
    /// BuildingCoor.rc2; lookups must match both fields.
    /// </summary>
    public List<KKCityBuildingCoor> m_buildingCoorList = new List<KKCityBuildingCoor>();   
	
    /// <summary>
    /// Crystal cost rows keyed by m_recoverConditionId, which buildings reference through
    /// m_buildingRecoverCondition.
    /// </summary>
    List<KKBuildingRecoverInfo> m_buildingRecoverList = new List<KKBuildingRecoverInfo>();
    /// <summary>
    /// Bastion rows, one per bastion level, matched against the server level of the bastion
    /// building.
    /// </summary>
    List<KKBastionSysInfo> m_bastionInfoList = new List<KKBastionSysInfo>();
    /// <summary>
    /// The reference never changes; the loader clears and refills the same list, so a list obtained
    /// from GetLightTowerListData stays current after a reload.
    /// </summary>
    readonly List<KKLightTowerListInfo> m_lightTowerListData = new List<KKLightTowerListInfo>();
	
	
    /// <summary>
    /// The instance holds no configuration data until LoadLocalCityBuildingData runs, so
    /// configuration lookups return their miss values before that call.
    /// </summary>
    public static KKCityBuildingDataMgr SharedInstance()
    {
        if (m_instance == null)
        {
            m_instance = new KKCityBuildingDataMgr();
        }
		
        return m_instance;
    }
	
	
    /// <summary>
    /// Clears the stored list in place, which also empties the list object the caller passed to
    /// SetPbBuildingList.
    /// </summary>
    public void ClearPbBuildingList()
    {
        m_pbBuildingList.Clear();
    }

    /// <summary>
    /// Replaces the whole server snapshot in one step; the records are not merged with the previous
    /// list.
    /// </summary>
    public void SetPbBuildingList(List<protocol.Building> buildingList)
    {
        m_pbBuildingList = buildingList;
    }
	
    /// <summary>
    /// Returns the state of the first record whose id matches, or -1 when no record has that id.
    /// </summary>
    public int GetPbBuildingState(int buildId)
    {
        for (int i = 0; i < m_pbBuildingList.Count; i++)
        {
            if (buildId == m_pbBuildingList[i].id)
            {
                return m_pbBuildingList[i].state;
            }
        }

        return -1;
    }
	
    /// <summary>
    /// Only a positive remaining time is returned; a matching record with 0 or less is skipped, and
    /// the scan goes on to later records with the same id, so both cases end in -1 like a missing
    /// id.
    /// </summary>
    public int GetPbBuildingRemainingRecoverTime(int buildId)
    {
        for (int i = 0; i < m_pbBuildingList.Count; i++)
        {
            if (buildId == m_pbBuildingList[i].id && m_pbBuildingList[i].remainingRecoverTime > 0)
            {
                return m_pbBuildingList[i].remainingRecoverTime;
            }
        }
		
        return -1;		
    }
	
    /// <summary>
    /// Returns the live list, not a copy, so changes by the caller affect every lookup here.
    /// </summary>
    public List<protocol.Building> GetPbBuildingList()
    {
        return m_pbBuildingList;
    }

    #region Load local building data
    /// <summary>
    /// Parses buildingSet.rc2 starting at the first buildingSet child of the root; every field is
    /// optional and keeps its default when its element is absent.
    /// </summary>
    void LoadBuildingSetData()
    {
        m_localCityBuildingList.Clear();

        string strDataPath = KKFileUtils.ReadXmlFile(@"/" + "Xml/RC2/buildingSet.rc2");
        TBXML tbxml = new TBXML(strDataPath);
        TBXML.TBXMLElement elem = tbxml.GetRootXMLElement();
        TBXML.TBXMLElement sub = tbxml.childElement("buildingSet", elem);

        // The body runs before sub is tested, so this assumes the file has at least one
        // buildingSet element; following siblings are parsed as rows whatever their tag name.
        do
        {
            KKLocalCityBuildingInfo info = new KKLocalCityBuildingInfo();

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingId", sub);

                if (subelem != null)
                {
                    info.m_id = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingName", sub);

                if (subelem != null)
                {
                    info.m_name = tbxml.textForElement(subelem);
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingDescription", sub);

                if (subelem != null)
                {
                    // Parsed as an int because it is an id into the upgrade description table,
                    // used by GetUpgradeIntroduceId and GetBuildingUpgradeIntroduce.
                    info.m_descrip = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingDetail", sub);

                if (subelem != null)
                {
                    info.m_detail = tbxml.textForElement(subelem);
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingSys", sub);

                if (subelem != null)
                {
                    info.m_sys = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingInitLevel", sub);

                if (subelem != null)
                {
                    info.m_initLevel = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingMaxLevel", sub);

                if (subelem != null)
                {
                    info.m_maxLevel = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingEnableCondition", sub);

                if (subelem != null)
                {
                    info.m_enableCond = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                // The four level conditions are appended in order, so a missing element shifts the
                // later ones down: if condition 2 is absent the list is [c1, c3, c4] and index 1
                // holds c3.
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingLevelCondition_1", sub);

                if (subelem != null)
                {
                    info.m_levelCondList.Add(KKUtils.ParseInt(tbxml.textForElement(subelem)));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingLevelCondition_2", sub);

                if (subelem != null)
                {
                    info.m_levelCondList.Add(KKUtils.ParseInt(tbxml.textForElement(subelem)));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingLevelCondition_3", sub);

                if (subelem != null)
                {
                    info.m_levelCondList.Add(KKUtils.ParseInt(tbxml.textForElement(subelem)));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingLevelCondition_4", sub);

                if (subelem != null)
                {
                    info.m_levelCondList.Add(KKUtils.ParseInt(tbxml.textForElement(subelem)));
                }
            }

            {
                // Links this building to a buildingRecover.rc2 row, read by
                // GetExpendBuildingRecover through GetbuildingRecoverCondition.
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingRecoverCondition", sub);

                if (subelem != null)
                {
                    info.m_buildingRecoverCondition = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }


            // A row is added even when none of its elements were found, leaving an entry with
            // default values.
            m_localCityBuildingList.Add(info);

            // next
            TBXML.TBXMLElement tempelem = sub.nextSibling;
            // Moving to the next sibling ends the loop once the last element has been read.
            sub = tempelem;
        } while (sub != null);
    }

    /// <summary>
    /// Returns the first matching building's recovery condition id, or -1 for an unknown building.
    /// </summary>
    public int GetbuildingRecoverCondition(int buildId)
    {
        for (int i = 0; i < m_localCityBuildingList.Count; i++)
        {
            if (buildId == m_localCityBuildingList[i].m_id)
            {
                return m_localCityBuildingList[i].m_buildingRecoverCondition;
            }
        }
		
        return -1;
    }	
	
    /// <summary>
    /// Same walk as LoadBuildingSetData, over buildingIndroduce.rc2 rows that each hold one
    /// introduction text per level.
    /// </summary>
    void LoadBuildingUpgradeDescribe()
    {
        m_buildUpgradeDescribeList.Clear();

        string strDataPath = KKFileUtils.ReadXmlFile(@"/" + "Xml/RC2/buildingIndroduce.rc2");
        TBXML tbxml = new TBXML(strDataPath);
        TBXML.TBXMLElement elem = tbxml.GetRootXMLElement();
        TBXML.TBXMLElement sub = tbxml.childElement("buildingIndroduce", elem);

        do
        {
            KKBuildingUpgradeDescribeInfo info = new KKBuildingUpgradeDescribeInfo();

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingIntroduceId", sub);

                if (subelem != null)
                {
                    info.m_buildIntroduceId = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                // The four texts map to levels 1 to 4 in GetBuildingUpgradeIntroduce, so a row has
                // no text for a fifth level.
                TBXML.TBXMLElement subelem = tbxml.childElement("introduce_1", sub);

                if (subelem != null)
                {
                    info.m_introduceoOne = tbxml.textForElement(subelem);
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("introduce_2", sub);

                if (subelem != null)
                {
                    info.m_introduceTwo = tbxml.textForElement(subelem);
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("introduce_3", sub);

                if (subelem != null)
                {
                    info.m_introduceThree = tbxml.textForElement(subelem);
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("introduce_4", sub);

                if (subelem != null)
                {
                    info.m_introduceFour = tbxml.textForElement(subelem);
                }
            }

            m_buildUpgradeDescribeList.Add(info);

            // next
            TBXML.TBXMLElement tempelem = sub.nextSibling;
            sub = tempelem;
        } while (sub != null);
    }

    /// <summary>
    /// Parses buildingRecover.rc2 into rows that each carry a condition id and up to five crystal
    /// costs.
    /// </summary>
    void LoadBuildingRecoverData()
    {
        m_buildingRecoverList.Clear();

        string strDataPath = KKFileUtils.ReadXmlFile(@"/" + "Xml/RC2/buildingRecover.rc2");
        TBXML tbxml = new TBXML(strDataPath);
        TBXML.TBXMLElement elem = tbxml.GetRootXMLElement();
        TBXML.TBXMLElement sub = tbxml.childElement("buildingRecover", elem);

        do
        {
            KKBuildingRecoverInfo info = new KKBuildingRecoverInfo();

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("recoverConditionId", sub);

                if (subelem != null)
                {
                    info.m_recoverConditionId = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                // Costs are appended from Lv1 to Lv5, so index level - 1 matches a level only when
                // every earlier cost element is present.
                TBXML.TBXMLElement subelem = tbxml.childElement("crystalCost_Lv1", sub);

                if (subelem != null)
                {
                    info.m_crystalCostList.Add(KKUtils.ParseInt(tbxml.textForElement(subelem)));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("crystalCost_Lv2", sub);

                if (subelem != null)
                {
                    info.m_crystalCostList.Add(KKUtils.ParseInt(tbxml.textForElement(subelem)));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("crystalCost_Lv3", sub);

                if (subelem != null)
                {
                    info.m_crystalCostList.Add(KKUtils.ParseInt(tbxml.textForElement(subelem)));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("crystalCost_Lv4", sub);

                if (subelem != null)
                {
                    info.m_crystalCostList.Add(KKUtils.ParseInt(tbxml.textForElement(subelem)));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("crystalCost_Lv5", sub);

                if (subelem != null)
                {
                    info.m_crystalCostList.Add(KKUtils.ParseInt(tbxml.textForElement(subelem)));
                }
            }

            m_buildingRecoverList.Add(info);

            // next
            TBXML.TBXMLElement tempelem = sub.nextSibling;
            sub = tempelem;
        } while (sub != null);
    }

    /// <summary>
    /// Resolves the building's recovery condition id, then its server level, and indexes that row's
    /// costs by level - 1: a building at level 3 gets crystalCost_Lv3 at index 2. A building with
    /// no server record is treated as level 1; the level must lie between 1 and the number of costs
    /// read. An id with no matching row returns -1.
    /// </summary>
    public int GetExpendBuildingRecover(int buildId)
    {
        int recoverId = GetbuildingRecoverCondition(buildId);
        int currLv = GetPbBuildLevel(buildId);
		
        for (int i = 0; i < m_buildingRecoverList.Count; i++)
        {
            if (recoverId == m_buildingRecoverList[i].m_recoverConditionId)
            {
                return m_buildingRecoverList[i].m_crystalCostList[currLv - 1];
            }
        }
		
        return -1;
    }

    /// <summary>
    /// Parses buildingLevelCondition.rc2 into requirement rows keyed by conditionId.
    /// </summary>
    void LoadBuildingCondData()
    {
        m_localBuildLevelCondList.Clear();

        string strDataPath = KKFileUtils.ReadXmlFile(@"/" + "Xml/RC2/buildingLevelCondition.rc2");
        TBXML tbxml = new TBXML(strDataPath);
        TBXML.TBXMLElement elem = tbxml.GetRootXMLElement();
        TBXML.TBXMLElement sub = tbxml.childElement("buildingLevelCondition", elem);

        do
        {
            KKLocalBuildingLevelCondInfo info = new KKLocalBuildingLevelCondInfo();

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("conditionId", sub);

                if (subelem != null)
                {
                    info.m_condId = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("needMainLevel", sub);

                if (subelem != null)
                {
                    info.m_needLevel = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("needGold", sub);

                if (subelem != null)
                {
                    info.m_needGold = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("needOre", sub);

                if (subelem != null)
                {
                    info.m_needOre = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("needCrystal", sub);

                if (subelem != null)
                {
                    info.m_needCrystal = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("needTime", sub);

                if (subelem != null)
                {
                    info.m_time = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("needAccountLv", sub);

                if (subelem != null)
                {
                    info.m_accountLv = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingLevelUp_text_1", sub);

                if (subelem != null)
                {
                    // The literal text "null" marks an unused text slot and is skipped, so the
                    // text list holds from zero to three entries.
                    if (tbxml.textForElement(subelem) != "null")
                    {
                        info.m_m_buildingLevelUpTextList.Add(tbxml.textForElement(subelem));
                    }

                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingLevelUp_text_2", sub);

                if (subelem != null)
                {
                    if (tbxml.textForElement(subelem) != "null")
                    {
                        info.m_m_buildingLevelUpTextList.Add(tbxml.textForElement(subelem));
                    }
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("buildingLevelUp_text_3", sub);

                if (subelem != null)
                {
                    if (tbxml.textForElement(subelem) != "null")
                    {
                        info.m_m_buildingLevelUpTextList.Add(tbxml.textForElement(subelem));
                    }
                }
            }

            // Rows are added in file order, and the first row with a given m_condId is the one
            // every lookup returns.
            m_localBuildLevelCondList.Add(info);

            // next
            TBXML.TBXMLElement tempelem = sub.nextSibling;
            sub = tempelem;
        } while (sub != null);
    }


    /// <summary>
    /// Gets the upgrade need account text list.
    /// </summary>
    /// <returns>The upgrade need account text list.</returns>
    /// <param name="conditionId">Condition identifier.</param>
    public List<string> GetUpgradeNeedAccountTextList(int conditionId)
    {
        // Returns the row's own list, not a copy, so callers share it with this table; the result
        // is null when no row has the id.
        for (int i = 0; i < m_localBuildLevelCondList.Count; i++)
        {
            if (conditionId == m_localBuildLevelCondList[i].m_condId)
            {
                return m_localBuildLevelCondList[i].m_m_buildingLevelUpTextList;
            }
        }

        return null;
    }
	
    /// <summary>
    /// Returns true only when every server record's level equals bastionLv. The first mismatch
    /// returns false at once, and an empty list also returns false. For example, levels [3, 3, 3]
    /// with 3 reach the last index and give true, while [3, 2] gives false at index 1.
    /// </summary>
    public bool IsBuildingLvEqualBastion(int bastionLv)
    {
        for (int i = 0; i < m_pbBuildingList.Count; i++)
        {
            if (bastionLv == m_pbBuildingList[i].level)
            {
                if (i == (m_pbBuildingList.Count - 1))
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
		
        return false;
    }	
	
    /// <summary>
    /// Gets the upgrade need account lv.
    /// </summary>
    /// <returns>The upgrade need account lv.</returns>
    /// <param name="conditionId">Condition identifier.</param>
    public int GetUpgradeNeedAccountLv(int conditionId)
    {
        // Returns the account level required by the first matching condition row, or -1 when the
        // id is unknown.
        for (int i = 0; i < m_localBuildLevelCondList.Count; i++)
        {
            if (conditionId == m_localBuildLevelCondList[i].m_condId)
            {
                return m_localBuildLevelCondList[i].m_accountLv;
            }
        }

        return -1;
    }
	
    /// <summary>
    /// Gets the upgrade needneed main level.
    /// </summary>
    /// <returns>The upgrade needneed main level.</returns>
    /// <param name="conditionId">Condition identifier.</param>
    public int GetUpgradeNeedneedMainLevel(int conditionId)
    {
        // Returns the main-building level required by the first matching condition row, or -1 when
        // the id is unknown.
        for (int i = 0; i < m_localBuildLevelCondList.Count; i++)
        {
            if (conditionId == m_localBuildLevelCondList[i].m_condId)
            {
                return m_localBuildLevelCondList[i].m_needLevel;
            }
        }

        return -1;
    }

    /// <summary>
    /// 加载堡垒信息
    /// </summary>
    void LoadBuildingBastionInfos()
    {
        // Each row ties one bastion level to its character capacity, formation size, cap for other
        // buildings and mercenary list id.
        m_bastionInfoList.Clear();

        string strDataPath = KKFileUtils.ReadXmlFile(@"/" + "Xml/RC2/bastionSys.rc2");
        TBXML tbxml = new TBXML(strDataPath);
        TBXML.TBXMLElement elem = tbxml.GetRootXMLElement();
        TBXML.TBXMLElement sub = tbxml.childElement("bastionSys", elem);
		
        do
        {
            KKBastionSysInfo info = new KKBastionSysInfo();
			
            {
                TBXML.TBXMLElement subelem = tbxml.childElement("bationLv", sub);
				
                if (subelem != null)
                {
                    info.m_bastionLv = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("characterStoreNum", sub);
				
                if (subelem != null)
                {
                    info.m_characterCapacity = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }
			
            {
                TBXML.TBXMLElement subelem = tbxml.childElement("characterBattleNum", sub);
				
                if (subelem != null)
                {
                    info.m_onFormationAmount = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }
			
            {
                TBXML.TBXMLElement subelem = tbxml.childElement("otherBuildingMaxLv", sub);
				
                if (subelem != null)
                {
                    info.m_otherBuildingMaxLv = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }
			
            {
                TBXML.TBXMLElement subelem = tbxml.childElement("mercenaryListId", sub);
				
                if (subelem != null)
                {
                    info.m_mercenaryListId = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }
			
            m_bastionInfoList.Add(info);
            
            // next
            TBXML.TBXMLElement tempelem = sub.nextSibling;
            sub = tempelem;
        } while (sub != null);
    }

    /// <summary>
    /// Each loader reads its own file, clears only its own list and reads no other table, so
    /// calling this again replaces the data instead of appending to it.
    /// </summary>
    public void LoadLocalCityBuildingData()
    {
        LoadBuildingSetData();

        LoadBuildingCondData();

        LoadBuildingCoorData();

        LoadBuildingUpgradeDescribe();

        LoadBuildingBastionInfos();

        LoadLightTowerListData();
		
        LoadBuildingRecoverData();
    }
	
    /// <summary>
    /// Clears all seven tables before reloading, so if a load stops partway, any tables it has not
    /// reached yet stay empty rather than keeping old rows.
    /// </summary>
    public void PrepUpdateLoadData()
    {
        m_localCityBuildingList.Clear();

        m_localBuildLevelCondList.Clear();

        m_buildingCoorList.Clear();

        m_buildUpgradeDescribeList.Clear();
		
        m_bastionInfoList.Clear();
		
        m_lightTowerListData.Clear();
		
        m_buildingRecoverList.Clear();
		
        LoadLocalCityBuildingData();
    }
	
#endregion

    /// <summary>
    /// Walks two levels: each buildingList element has a level attribute and building children.
    /// Each child becomes one coordinate entry tagged with that level, so a buildingList with
    /// level="2" and three building children adds three entries whose m_level is 2.
    /// </summary>
    void LoadBuildingCoorData()
    {
        m_buildingCoorList.Clear();

        string strDataPath = KKFileUtils.ReadXmlFile(@"/" + "Xml/RC2/BuildingCoor.rc2");
        TBXML tbxml = new TBXML(strDataPath);
        TBXML.TBXMLElement elem = tbxml.GetRootXMLElement();
        TBXML.TBXMLElement sub = tbxml.childElement("buildingList", elem);
		
        do
        {
            // Read once per group and copied into every child entry of that group.
            string strLevel = tbxml.valueOfAttributeForElement("level", sub);
            int nLevel = KKUtils.ParseInt(strLevel);
            TBXML.TBXMLElement subelementElem = tbxml.childElement("building", sub);
			
            // Like the outer loop, this assumes each group has at least one child element; every
            // sibling is parsed as a building.
            do
            {
                KKCityBuildingCoor tmpCoor = new KKCityBuildingCoor();
                tmpCoor.m_level = nLevel;

                {
                    TBXML.TBXMLElement subelem = tbxml.childElement("id", subelementElem);
					
                    if (subelem != null)
                    {
                        tmpCoor.m_buildingId = KKUtils.ParseInt(tbxml.textForElement(subelem));
                    }
                }
                {
                    TBXML.TBXMLElement subelem = tbxml.childElement("position", subelementElem);
					
                    if (subelem != null)
                    {
                        // The position is set through SetPosition, while the logo position below
                        // is assigned to the field directly.
                        tmpCoor.SetPosition(KKUtils.ParseVector2(tbxml.textForElement(subelem)));
                    }
                }

                {
                    TBXML.TBXMLElement subelem = tbxml.childElement("logoposition", subelementElem);
					
                    if (subelem != null)
                    {
                        tmpCoor.m_logoPosition = KKUtils.ParseVector3(tbxml.textForElement(subelem));
                    }
                }
				
                m_buildingCoorList.Add(tmpCoor);

                // next
                TBXML.TBXMLElement tempelem = subelementElem.nextSibling;
                subelementElem = tempelem;
            } while (subelementElem != null);

            // Advances to the next level group only after all of the current group's children have
            // been read.
            TBXML.TBXMLElement nextelem = sub.nextSibling;
            sub = nextelem;
        } while (sub != null);
    }

    /// <summary>
    /// Parses lightList.rc2; each row links a light id to display text, a resource index and the
    /// buff id returned by GetLightTowerBuffId.
    /// </summary>
    void LoadLightTowerListData()
    {
        m_lightTowerListData.Clear();

        string strDataPath = KKFileUtils.ReadXmlFile(@"/" + "Xml/RC2/lightList.rc2");
        TBXML tbxml = new TBXML(strDataPath);
        TBXML.TBXMLElement elem = tbxml.GetRootXMLElement();
        TBXML.TBXMLElement sub = tbxml.childElement("lightList", elem);

        do
        {
            KKLightTowerListInfo newLightInfo = new KKLightTowerListInfo();

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("lightId", sub);

                if (subelem != null)
                {
                    newLightInfo.m_lightId = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("order", sub);

                if (subelem != null)
                {
                    // Stored with the row but not read by any lookup in this class; the list keeps
                    // file order.
                    newLightInfo.m_orderId = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }
			
            {
                TBXML.TBXMLElement subelem = tbxml.childElement("lightName", sub);

                if (subelem != null)
                {
                    newLightInfo.m_lightName = tbxml.textForElement(subelem);
                }
            }
			
            {
                TBXML.TBXMLElement subelem = tbxml.childElement("lightDescription", sub);

                if (subelem != null)
                {
                    newLightInfo.m_lightDescription = tbxml.textForElement(subelem);
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("lightResIndex", sub);

                if (subelem != null)
                {
                    newLightInfo.m_lightResIndex = tbxml.textForElement(subelem);
                }
            }

            {
                TBXML.TBXMLElement subelem = tbxml.childElement("lightBuffId", sub);

                if (subelem != null)
                {
                    newLightInfo.m_lightBuffId = KKUtils.ParseInt(tbxml.textForElement(subelem));
                }
            }
			
            m_lightTowerListData.Add(newLightInfo);

            // next
            TBXML.TBXMLElement tempelem = sub.nextSibling;
            sub = tempelem;
        } while (sub != null);
    }

    /// <summary>
    /// Hands out the readonly list itself, so callers see later reloads but can also change its
    /// contents.
    /// </summary>
    public List<KKLightTowerListInfo> GetLightTowerListData()
    {
        return m_lightTowerListData;
    }
	
    /// <summary>
    /// Values are matched against the m_id of configuration rows and the id of server records after
    /// a cast to int; E_MAX takes the next value after E_BLACK_SMITH.
    /// </summary>
    public enum BuildingId
    {
        E_BASTION = 10000000,
        E_TRANING_SCHOOL = 10000001,
        E_MINE = 10000002,
        E_LIGHT_TEMPLE = 10000003,
        E_ADVENTURE_SHOP = 10000004,
        E_ARENA = 10000005,
        E_LIGHT_TOWER = 10000006,
        E_TRADE_STATION = 10000007,
        E_BLACK_SMITH = 10000008,
        E_MAX,
    };
	
    /// <summary>
    /// E_SELF, E_NORMAL and E_NORMAL_BUILDING are aliases of E_PLAYER_SELF (0), and E_MAX is 2.
    /// </summary>
    public enum BuildingType
    {
        E_PLAYER_SELF = 0,
        E_OTHER_PLAYER,
        E_MAX,
        E_SELF = E_PLAYER_SELF,
        E_NORMAL = E_PLAYER_SELF,
        E_NORMAL_BUILDING = E_PLAYER_SELF,
    };
	
    /// <summary>
    /// Casts the enum to its int id and delegates to the int overload.
    /// </summary>
    public KKLocalCityBuildingInfo GetLocalCityBuilding(KKCityBuildingDataMgr.BuildingId eId)
    {
        return GetLocalCityBuilding((int)eId);
    }
	
    /// <summary>
    /// Returns null for an unknown id; GetUpgradeLevelCondition and GetCurrentLevelCondition read
    /// the result without a check, so they need the building to exist in the configuration.
    /// </summary>
    public KKLocalCityBuildingInfo GetLocalCityBuilding(int id)
    {
        for (int i = 0; i < m_localCityBuildingList.Count; i++)
        {
            if (id == m_localCityBuildingList[i].m_id)
            {
                return m_localCityBuildingList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// A missing server record yields 1, not a miss value, so missing buildings look like level 1
    /// to every caller: upgrade conditions, recovery costs and character capacity.
    /// </summary>
    public int GetPbBuildLevel(int buildid)
    {
        for (int i = 0; i < m_pbBuildingList.Count; i++)
        {
            if (buildid == m_pbBuildingList[i].id)
            {
                return m_pbBuildingList[i].level;
            }
        }

        return 1;
    }
	
    /// <summary>
    /// Uses an exact, case-sensitive string match against the configured names, and returns -1 when
    /// no name matches.
    /// </summary>
    public int GetBuildingId(string buildName)
    {
        for (int i = 0; i < m_localCityBuildingList.Count; i++)
        {
            if (buildName == m_localCityBuildingList[i].m_name)
            {
                return m_localCityBuildingList[i].m_id;
            }
        }
    
        return -1;
    }
	
    /// <summary>
    /// Returns the first configured name for the id, or null when the id is unknown.
    /// </summary>
    public string GetBuildingName(int buildId)
    {
        for (int i = 0; i < m_localCityBuildingList.Count; i++)
        {
            if (buildId == m_localCityBuildingList[i].m_id)
            {
                return m_localCityBuildingList[i].m_name;
            }
        }

        return null;
    }
	
#region Building upgrade describe

    /// <summary>
    /// Returns the building's m_descrip, the key into the description table, or 0 for an unknown
    /// building.
    /// </summary>
    public int GetUpgradeIntroduceId(int buildId)
    {
        for (int i = 0; i < m_localCityBuildingList.Count; i++)
        {
            if (buildId == m_localCityBuildingList[i].m_id)
            {
                return m_localCityBuildingList[i].m_descrip;
            }
        }

        return 0;
    }

    /// <summary>
    /// Picks the condition for leaving the current level: levels 1 to 4 map to indexes 0 to 3, so a
    /// building at level 2 gets index 1. Level 5 or any other value returns -1.
    /// </summary>
    public int GetUpgradeLevelCondition(int buildId)
    {
        int buildLevel = GetPbBuildLevel(buildId);

        switch (buildLevel)
        {
            case 1:
                return GetLocalCityBuilding(buildId).m_levelCondList[0];
            case 2:
                return GetLocalCityBuilding(buildId).m_levelCondList[1];
            case 3:
                return GetLocalCityBuilding(buildId).m_levelCondList[2];
            case 4:
                return GetLocalCityBuilding(buildId).m_levelCondList[3];
            default:
                break;
        }
       
        return -1;
    }
	
    /// <summary>
    /// Switches on level - 1, so it picks the condition that led to the current level. Level 3
    /// becomes case 2 and index 1, and level 5 becomes index 3. Level 1 gives 0, which has no case,
    /// so it returns -1.
    /// </summary>
    public int GetCurrentLevelCondition(int buildId)
    {
        int buildLevel = GetPbBuildLevel(buildId);

        switch (buildLevel - 1)
        {
            case 1:
                return GetLocalCityBuilding(buildId).m_levelCondList[0];
            case 2:
                return GetLocalCityBuilding(buildId).m_levelCondList[1];
            case 3:
                return GetLocalCityBuilding(buildId).m_levelCondList[2];
            case 4:
                return GetLocalCityBuilding(buildId).m_levelCondList[3];
            default:
                break;
        }

        return -1;
    }	

    /// <summary>
    /// Returns the first description row with that id, or null.
    /// </summary>
    public KKBuildingUpgradeDescribeInfo UpgradeDescribeInfo(int upgradeIntroduceId)
    {
        for (int i = 0; i < m_buildUpgradeDescribeList.Count; i++)
        {
            if (upgradeIntroduceId == m_buildUpgradeDescribeList[i].m_buildIntroduceId)
            {
                return m_buildUpgradeDescribeList[i];
            }
        }

        return null;
    }
	
    /// <summary>
    /// 获取游戏介绍描述
    /// 需要获取这个建筑的等级，而不是即将升级的那个等级。
    /// </summary>
    /// <returns>The building upgrade introduce.</returns>
    /// <param name="buildId">Build identifier.</param>
    /// <param name="Lv">Lv.</param>
    public string GetBuildingUpgradeIntroduce(int buildId, int Lv)
    {
        // Either argument being 0 returns null. Lv selects one of four texts, so 1 gives
        // m_introduceoOne and 4 gives m_introduceFour, and any other level returns null. The
        // Chinese summary above says to pass the building's current level, not the level being
        // upgraded to.
        if (buildId != 0 && Lv != 0)
        {
            GetUpgradeIntroduceId(buildId);

            switch (Lv)
            {
                case 1:
                    return UpgradeDescribeInfo(GetUpgradeIntroduceId(buildId)).m_introduceoOne;
                case 2:
                    return UpgradeDescribeInfo(GetUpgradeIntroduceId(buildId)).m_introduceTwo;
                case 3:
                    return UpgradeDescribeInfo(GetUpgradeIntroduceId(buildId)).m_introduceThree;
                case 4:
                    return UpgradeDescribeInfo(GetUpgradeIntroduceId(buildId)).m_introduceFour;
                default:
                    break;
            }
        }

        return null;
    }
	
#endregion
    /// <summary>
    /// Increments the level on the shared server record and returns the new level, or 0 when no
    /// record has the id; the increment is not checked against CST_MAX_BUILDING_LV.
    /// </summary>
    public int UpBuildingLevel(int Id)
    {
        for (int i = 0; i < m_pbBuildingList.Count; i++)
        {
            if (Id == m_pbBuildingList[i].id)
            {
                m_pbBuildingList[i].level = m_pbBuildingList[i].level + 1;
                return m_pbBuildingList[i].level;
            }
        }

        return 0;
    }
	
    /// <summary>
    /// Returns the blacksmith's server level, or 1 through GetPbBuildLevel when no server record
    /// exists.
    /// </summary>
    public int GetBlackSmithBuildingLv()
    {
        return GetPbBuildLevel((int)KKCityBuildingDataMgr.BuildingId.E_BLACK_SMITH);
    }
	
    public bool IsBlackSmithMaxBuildingLv()
    {
        if (GetBlackSmithBuildingLv() == CST_MAX_BUILDING_LV)
        {
            return true;
        }

        return false;
    }
	
    /// <summary>
    /// Needs both the id and the level to match, because each building has one coordinate entry per
    /// level; returns null otherwise.
    /// </summary>
    public  KKCityBuildingCoor GetBuildingCoorInfo(int buildingId, int level)
    {
        for (int i = 0; i < m_buildingCoorList.Count; i++)
        {
            if (buildingId == m_buildingCoorList[i].m_buildingId && level == m_buildingCoorList[i].m_level)
            {
                return m_buildingCoorList[i];
            }
        }

        return null;
    }
	
    /// <summary>
    /// Returns Vector3.zero when nothing matches, which looks the same as a logo position
    /// configured at the origin.
    /// </summary>
    public Vector3 GetBuildingLogoPos(int buildingId, int buildingLv)
    {
        for (int i = 0; i < m_buildingCoorList.Count; i++)
        {
            if (buildingId == m_buildingCoorList[i].m_buildingId && buildingLv == m_buildingCoorList[i].m_level)
            {
                return m_buildingCoorList[i].m_logoPosition;
            }
        }

        return Vector3.zero;
    }
	
    /// <summary>
    /// Finds the bastion's server level, defaulting to 1, and returns the capacity of the bastion
    /// row for that level, or 0 when no row has it.
    /// </summary>
    public int GetCharacterCapacity()
    {
        int currBastionLv = GetPbBuildLevel((int)BuildingId.E_BASTION);
		
        for (int i = 0; i < m_bastionInfoList.Count; i++)
        {
            if (m_bastionInfoList[i].m_bastionLv == currBastionLv)
            {
                return m_bastionInfoList[i].m_characterCapacity;
            }
        }

        return 0;
    }

    /// <summary>
    /// Uses the shared static m_staLightId, so the result depends on whichever light id was last
    /// stored there.
    /// </summary>
    public int GetCurrLightTowerBuffId()
    {
        return GetLightTowerBuffId((int)m_staLightId);
    }

    /// <summary>
    /// Returns the buff id of the first light row with this id, or 0 when none matches.
    /// </summary>
    public int GetLightTowerBuffId(int lightId)
    {
        for (int i = 0; i < m_lightTowerListData.Count; i++)
        {
            if (m_lightTowerListData[i].m_lightId == lightId)
            {
                return m_lightTowerListData[i].m_lightBuffId;
            }
        }
        return 0;
    }
	
    /// <summary>
    /// Cast to int and compared with m_lightId from lightList.rc2; E_MAX is set explicitly rather
    /// than following on automatically.
    /// </summary>
    public enum LightId
    {
        E_DEFENCE_300100001 = 300100001,
        E_ATTACK_300100002 = 300100002,
        E_SPEED_300100003 = 300100003,
        E_CRITICAL_300100004 = 300100004,
        E_SUPER_300100005 = 300100005,
        E_MAX = 300100006,
    }
}
