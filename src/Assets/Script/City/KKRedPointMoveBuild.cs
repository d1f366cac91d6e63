/*
 * Keeps one integer state for each of six city buildings in a lazily created singleton.
 * SetBuildMoveState writes a state. AddBuildMove reads the state for one building and passes it,
 * with the type, to ShowMoveBuildSign. ShowAgainSign calls AddBuildMove again for every building
 * whose state is 1. Both entry points check the player level, but against different thresholds, so
 * the order of the two checks decides what reaches ShowMoveBuildSign.
 */
using UnityEngine;

public class KKRedPointMoveBuild
{
    public int m_mineState;
    public int m_smithState;
    public int m_schoolState;
    public int m_arenaState;
    public int m_lightTempleState;
    public int m_tradeState;
    /// <summary>
    /// Created on the first GetInstance call; this is a plain class, so the instance is held only
    /// by this static field.
    /// </summary>
    private static KKRedPointMoveBuild m_self;

    public static KKRedPointMoveBuild GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKRedPointMoveBuild();
        }
        return m_self;
    }
    public void AddBuildMove(KKCityBuildingDataMgr.BuildingId type)
    {
        // Needs a level above 4, so 5 or higher. At level 4 or below the call does nothing, and a
        // building type missing from the switch is ignored at any level.
        if (KKPlayer.sharedInstance().GetLv() > 4)
        {
            switch (type)
            {
                case KKCityBuildingDataMgr.BuildingId.E_MINE:
                    ShowMoveBuildSign(m_mineState, KKCityBuildingDataMgr.BuildingId.E_MINE);
                    break;
                case KKCityBuildingDataMgr.BuildingId.E_BLACK_SMITH:
                    ShowMoveBuildSign(m_smithState, KKCityBuildingDataMgr.BuildingId.E_BLACK_SMITH);
                    break;
                case KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL:
                    ShowMoveBuildSign(m_schoolState, KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL);
                    break;
                case KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION:
                    ShowMoveBuildSign(m_tradeState, KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION);
                    break;
                case KKCityBuildingDataMgr.BuildingId.E_ARENA:
                    ShowMoveBuildSign(m_arenaState, KKCityBuildingDataMgr.BuildingId.E_ARENA);
                    break;
                case KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE:
                    ShowMoveBuildSign(m_lightTempleState, KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE);
                    break;
                default:
                    break;
            }
        }
    }
    public void ShowAgainSign()
    {
        // This gate is above 3, but every AddBuildMove call checks above 4 again. At exactly level
        // 4 the checks below run, yet nothing reaches ShowMoveBuildSign.
        if (KKPlayer.sharedInstance().GetLv() > 3)
        {
            // Only the value 1 counts; 0, which new fields start at, and any other value skip that
            // building.
            if (m_mineState == 1)
            {
                AddBuildMove(KKCityBuildingDataMgr.BuildingId.E_MINE);
            }
            if (m_smithState == 1)
            {
                AddBuildMove(KKCityBuildingDataMgr.BuildingId.E_BLACK_SMITH);
            }
            if (m_schoolState == 1)
            {
                AddBuildMove(KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL);
            }
            if (m_arenaState == 1)
            {
                AddBuildMove(KKCityBuildingDataMgr.BuildingId.E_ARENA);
            }
            if (m_lightTempleState == 1)
            {
                AddBuildMove(KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE);
            }
            if (m_tradeState == 1)
            {
                AddBuildMove(KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION);
            }
        }     
    }
    /// <summary>
    /// Goes on only when the city main UI controller instance exists; the state and type come from
    /// AddBuildMove.
    /// </summary>
    private void ShowMoveBuildSign(int state, KKCityBuildingDataMgr.BuildingId buildType)
    {
        if (KKCityMainUICtrl.GetInstance() != null)
        {
        }
    }
    /// <summary>
    /// Stores the value with no level or range check, and an unknown type changes nothing.
    /// AddBuildMove and ShowAgainSign read the stored values later.
    /// </summary>
    public void SetBuildMoveState(KKCityBuildingDataMgr.BuildingId type, int state)
    {
        switch (type)
        {
            case KKCityBuildingDataMgr.BuildingId.E_MINE:
                m_mineState = state;
                break;
            case KKCityBuildingDataMgr.BuildingId.E_BLACK_SMITH:
                m_smithState = state;
                break;
            case KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL:
                m_schoolState = state;
                break;
            case KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION:
                m_tradeState = state;
                break;
            case KKCityBuildingDataMgr.BuildingId.E_ARENA:
                m_arenaState = state;
                break;
            case KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE:
                m_lightTempleState = state;
                break;
            default:
                break;
        }
    }
}
