/*
 * Adds and removes the upgrade marker shown above city buildings. SetBuildingUpgradeSign scans
 * each KKBuildingBaseItem under the scene object BuildingSet and passes it to
 * AddBuildingUpgradeSign. A qualifying item that has no marker gets a prefab instance placed 105
 * units above its logo. That instance is stored in the item's m_buildUpgradeSign field and is
 * given a back-reference to the item. DestroyBuildingUpgradeSign re-checks one building id and, if
 * the building no longer qualifies, finds it by a fixed scene path and destroys its marker. Every
 * rule reads levels and requirements from KKCityBuildingDataMgr and the player's level from
 * KKPlayer.
 */
using UnityEngine;


/// <summary>
/// 升级提示
/// </summary>
public class KKBuildUpgradePrompt
{
    /// <summary>
    /// Created on the first GetInstance call and never reset in this class.
    /// </summary>
    private static KKBuildUpgradePrompt m_self;
    public static KKBuildUpgradePrompt GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKBuildUpgradePrompt();
        }
        return m_self; 
    }
    /// <summary>
    /// 设置建筑比升级标志对象
    /// </summary>
    public GameObject SetUpgradeSign(GameObject parent, Vector3 pos , KKBuildingBaseItem baseItem)
    {
        // The prefab must carry KKBuildingUpgradeSignItem, because the back-reference to the
        // building item is written through that component.
        GameObject UpgradeSign = (GameObject)GameObject.Instantiate(Resources.Load("Buildings/UpgradePannel/BuildingUpgradeSign"));
        // The parent is assigned before the local position and scale, so pos and the unit scale
        // are applied in the parent's space.
        UpgradeSign.transform.parent = parent.transform;
        UpgradeSign.transform.localPosition = pos;
        UpgradeSign.transform.localScale = Vector3.one;
        UpgradeSign.GetComponent<KKBuildingUpgradeSignItem>().m_buildingBase = baseItem;
        return UpgradeSign;
    }
    /// <summary>
    /// 增加建筑比升级标志
    /// </summary>
    public void AddBuildingUpgradeSign(int buildId,KKBuildingBaseItem upgradeSign, GameObject parent , Vector3 pos)
    {
        // Requirement chain: building id leads to an upgrade condition id, which leads to the
        // required account level.
        int upgrateLevelConditionId = KKCityBuildingDataMgr.SharedInstance().GetUpgradeLevelCondition(buildId);
        int level = KKCityBuildingDataMgr.SharedInstance().GetUpgradeNeedAccountLv(upgrateLevelConditionId);
        // Level of building 10000000; other buildings are compared against it below.
        int baseLevel = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000000);
        // A marker is only considered for buildings below level 5 whose required account level the
        // player has reached. Example: a level-4 building that needs account level 20 passes with
        // the player at 20 and fails at 19.
        if (KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(buildId) < 5 && KKPlayer.sharedInstance().GetLv() >= level)
        {
            // An existing marker is left in place, so repeated scans never stack duplicates.
            if(upgradeSign.m_buildUpgradeSign == null)
            {
                 //切记不可更改赋值的顺序
                if (buildId == 10000000)
                {
                    // Building 10000000 itself qualifies only when IsBuildingLvEqualBastion
                    // accepts its own level.
                    if (KKCityBuildingDataMgr.SharedInstance().IsBuildingLvEqualBastion(baseLevel))
                    {
                        upgradeSign.m_buildUpgradeSign = SetUpgradeSign(parent, pos, upgradeSign);
                    }
                }
                else if(baseLevel >= KKCityBuildingDataMgr.SharedInstance().GetUpgradeNeedneedMainLevel(upgrateLevelConditionId) && baseLevel > KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(buildId))
                {
                    // Other buildings qualify only when building 10000000's level meets their
                    // condition's main-level requirement and is strictly above their own level.
                    // Example: base 6, requirement 5 and own level 5 qualifies; own level 6 does
                    // not.
                    upgradeSign.m_buildUpgradeSign = SetUpgradeSign(parent, pos, upgradeSign);
                }
            }
            
        }
    }
    public void SetBuildingUpgradeSign()
    {
        // GameObject.Find returns only active objects; without the set there is nothing to scan.
        GameObject buildingSet = GameObject.Find("BuildingSet");
        if (buildingSet == null)
        {
            return;
        }
        KKBuildingBaseItem[] buildItems = buildingSet.GetComponentsInChildren<KKBuildingBaseItem>();
        for (int i = 0; i < buildItems.Length; i++)
        {
            // Each item is both the data source and the parent of its own marker.
            AddBuildingUpgradeSign(buildItems[i].m_buildId, buildItems[i], buildItems[i].gameObject, BuildingUpgradeSignPos(buildItems[i].m_buildingLogo));
        }
    }
    /// <summary>
    ///  建筑UpgradeSign的位置
    /// </summary>
    private Vector3 BuildingUpgradeSignPos(GameObject logo)
    {
        // Keeps the logo's local x, adds 105 to y and sets z to 0. Example: a logo at (30, 40, -5)
        // gives (30, 145, 0).
        return new Vector3(logo.transform.localPosition.x, logo.transform.localPosition.y + 105f, 0);
    }
    /// <summary>
    /// 摧毁建筑比升级标志对象
    /// </summary>
    public void DestroyBuildingUpgradeSign(int buildId)
    {
        int upgrateLevelConditionId = KKCityBuildingDataMgr.SharedInstance().GetUpgradeLevelCondition(buildId);
        int level = KKCityBuildingDataMgr.SharedInstance().GetUpgradeNeedAccountLv(upgrateLevelConditionId);
        int buildIdLv = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(buildId);
        int baseLevel = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000000);
        // Removal happens when any one condition holds: the player is below the required level,
        // the building's level equals building 10000000's level, or the building is above level 4.
        // Example: a building that reaches level 5 loses its marker.
        if (KKPlayer.sharedInstance().GetLv() < level || buildIdLv == baseLevel || KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(buildId) > 4)
        {
            // Each case finds its building by a fixed path under BuildingSet and reads that
            // component's marker field. Ids not listed here are ignored.
            switch (buildId)
            {
                case (int)KKCityBuildingDataMgr.BuildingId.E_ADVENTURE_SHOP:
                GameObject riskShopItem = GameObject.Find("BuildingSet/RiskShopItem");
                KKBuildingRiskerShopItem riskItem = riskShopItem.GetComponent<KKBuildingRiskerShopItem>();
                if(riskItem.m_buildUpgradeSign != null)
                {
                    // The field is not cleared here, but once Unity finishes destroying the object
                    // the field compares equal to null. That lets AddBuildingUpgradeSign create a
                    // new marker later.
                    GameObject.Destroy(riskItem.m_buildUpgradeSign);
                }
                break;

                case (int)KKCityBuildingDataMgr.BuildingId.E_ARENA:
                GameObject arenaItem = GameObject.Find("BuildingSet/ArenaItem");
                KKBuildingArenaItem arItem = arenaItem.GetComponent<KKBuildingArenaItem>();
                if(arItem.m_buildUpgradeSign != null)
                {
                    GameObject.Destroy(arItem.m_buildUpgradeSign);
                }
                break;
                case (int)KKCityBuildingDataMgr.BuildingId.E_BASTION:
                GameObject bastionItem = GameObject.Find("BuildingSet/BastionItem");
                KKBuildingBastionItem basItem = bastionItem.GetComponent<KKBuildingBastionItem>();
                if (basItem.m_buildUpgradeSign != null)
                {
                    GameObject.Destroy(basItem.m_buildUpgradeSign);
                }
                
                break;
                case (int)KKCityBuildingDataMgr.BuildingId.E_BLACK_SMITH:
                GameObject blackSmithItem = GameObject.Find("BuildingSet/BlackSmithItem");
                KKBuildingBlackSmithItem smithItem = blackSmithItem.GetComponent<KKBuildingBlackSmithItem>();
                if(smithItem.m_buildUpgradeSign != null)
                {
                    GameObject.Destroy(smithItem.m_buildUpgradeSign);
                }
                break;
                case (int)KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE:
                GameObject lightTempleItem = GameObject.Find("BuildingSet/LightTempleItem");
                KKBuildingLightTempleItem ligItem = lightTempleItem.GetComponent<KKBuildingLightTempleItem>();
                if(ligItem.m_buildUpgradeSign != null)
                {
                    GameObject.Destroy(ligItem.m_buildUpgradeSign);
                }
                break;
                case (int)KKCityBuildingDataMgr.BuildingId.E_LIGHT_TOWER:
                GameObject lightTowerItem = GameObject.Find("BuildingSet/LightTowerItem");
                KKBuildingLightTowerItem towerItem = lightTowerItem.GetComponent<KKBuildingLightTowerItem>();
                if(towerItem.m_buildUpgradeSign != null)
                {
                    GameObject.Destroy(towerItem.m_buildUpgradeSign);
                }
                break;
                case (int)KKCityBuildingDataMgr.BuildingId.E_MINE:
                GameObject mineItem = GameObject.Find("BuildingSet/MineItem");
                KKBuildingMineItem mItem = mineItem.GetComponent<KKBuildingMineItem>();
                if(mItem.m_buildUpgradeSign != null)
                {
                    GameObject.Destroy(mItem.m_buildUpgradeSign);
                }
                break;
                case (int)KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION:
                GameObject tradePostItem = GameObject.Find("BuildingSet/TradePostItem");
                KKBuildingTradePostItem postItem = tradePostItem.GetComponent<KKBuildingTradePostItem>();
                if(postItem.m_buildUpgradeSign != null)
                {
                    GameObject.Destroy(postItem.m_buildUpgradeSign);
                }
                break;
                case (int)KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL:
                GameObject  trainingSchoolItem= GameObject.Find("BuildingSet/TrainingSchoolItem");
                KKBuildingTrainingSchoolItem schoolItem = trainingSchoolItem.GetComponent<KKBuildingTrainingSchoolItem>();
                if(schoolItem.m_buildUpgradeSign != null)
                {
                    GameObject.Destroy(schoolItem.m_buildUpgradeSign);
                }
                break;
                default:
                break;
            }
            
        }
    }
}
