/*
 * Handles a click on a building's upgrade sign. If the data manager reports level 5 for that
 * building id, it shows the top-level popup. Otherwise it creates the upgrade panel and then
 * broadcasts the building to it.
 */
using UnityEngine;

public class KKBuildingUpgradeSignItem : MonoBehaviour
{
	public KKBuildingBaseItem m_buildingBase;
	void OnClick()
	{
		if(KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(m_buildingBase.m_buildId) == 5)
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("LEVEL_TOP"));
		}
		else
		{
			KKUpdateBuilding.CreateUpgradePannel();
			Messenger.Broadcast(KKMacro.CST_CITY_UPDATE_BUILDING, m_buildingBase);
		}
	}
}
