/*
 * Removes the red-point marker from the mine building found by the name MineItem and resets that
 * building's red-point move state.
 */
using protocol;
using UnityEngine;

public class KKMineBuildingRedData
{
	private static KKMineBuildingRedData m_self;

	public static KKMineBuildingRedData GetInstance()
	{
		if (m_self == null)
			m_self = new KKMineBuildingRedData();

		return m_self;
	}
	
	public void AddMineRedPoint()
	{
	}
	
	public void RemoveMineRedPoint()
	{
		GameObject mine = GameObject.Find ("MineItem");
		
		KKBuildingMineItem mineItem = mine.GetComponent< KKBuildingMineItem >();
		
		// The move state is reset only when a logo marker existed and was destroyed.
		if (mineItem.m_mineLogoRedPoint != null)
		{
			GameObject.Destroy( mineItem.m_mineLogoRedPoint );
			
			KKRedPointMoveBuild.GetInstance().SetBuildMoveState( KKCityBuildingDataMgr.BuildingId.E_MINE, 0 ); 
		}
	}
}
