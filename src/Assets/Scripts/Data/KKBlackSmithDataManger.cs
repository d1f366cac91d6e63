/*
 * Decides whether the forging red-point markers should appear. It checks each forging recipe's
 * materials against the items held and, when showing markers, the player's gold and ore.
 * AddBlackSmithRedPoint places markers on the temple building item or the smith window when a
 * recipe is affordable in the City scene. RemoveBlackSmithRedPoint destroys them only when no
 * recipe has every material covered. Both methods reload m_localEquipmentForgingList from
 * KKItemDataMgr on each call and overwrite the shared forging and materalNum fields for each
 * recipe and material.
 */
using System.Collections.Generic;
using protocol;
using UnityEngine;
using LocalDataProto;

public class KKBlackSmithDataManager
{
	private static KKBlackSmithDataManager m_self;
	
	private LocalDataProto.KKLocalEquipmentForging forging;

	public List<KKLocalEquipmentForging> m_localEquipmentForgingList = new List<KKLocalEquipmentForging>();
	
	private int materalNum;
	
	public static KKBlackSmithDataManager GetInstance()
	{
		if (m_self == null)
			m_self = new KKBlackSmithDataManager();
		return m_self;
	}
	
	public void AddBlackSmithRedPoint()
	{
		// Nothing happens in the Battle scene, not even a reload of the recipe list.
		if (Application.loadedLevelName == "Battle")
		{
			return;
		}
		m_localEquipmentForgingList = KKItemDataMgr.SharedInstance().GetEquipmentForgingList();
		for (int i = 0; i < m_localEquipmentForgingList.Count; i++) 
		{
			forging = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(m_localEquipmentForgingList[i].m_equipmentId);
			
			for (int j = 0; j < forging.m_matItemList.Count; j++) 
			{
				if (KKItemDataMgr.SharedInstance().CheckIfContainPbItem(forging.m_matItemList[j].m_id))
				{
					materalNum = KKItemDataMgr.SharedInstance().GetPbItemInfo(forging.m_matItemList[j].m_id).itemCount;
				}
				else
				{
					materalNum = 0;
				}
				
				// A material held in a smaller amount than the recipe needs ends this recipe's
				// check. The test below can therefore pass only on the last material, after every
				// earlier one was met.
				if (materalNum < forging.m_matItemList[j].m_amount) 
				{
					//如果有一个材料不足就跳出循环
					break;
				}

				// This passes once for each recipe whose materials all suffice. For example,
				// materials needing 3 and 5 with 4 and 5 held reach j == 1, and then gold, ore and
				// the City scene are tested.
				if (materalNum >= forging.m_matItemList[j].m_amount && j == forging.m_matItemList.Count -1 
				    && KKPlayer.sharedInstance().GetGold() >= forging.m_forgingNeedGold
				    && KKPlayer.sharedInstance().GetCityOre() >= forging.m_forgingNeedOrc
				    && Application.loadedLevelName == "City")
				{
					GameObject blackSmith = GameObject.Find ("LightTempleItem");
					KKBuildingLightTempleItem blackSmithItem = blackSmith.GetComponent< KKBuildingLightTempleItem >();
					
					// The building markers are created only when both are absent and
					// m_isOpenSmithy is 0. Otherwise the forging toggle of an open smith window
					// gets a marker, if it has none yet.
					if (blackSmithItem.m_lightTempleOpenBtnRedPoint == null && blackSmithItem.m_lightTempleLogoRedPoint == null
					    && KKFunctionOpen.GetInstance().m_isOpenSmithy == 0)
					{
						blackSmithItem.m_lightTempleOpenBtnRedPoint = KKSetRedPoint.GetInstance().InitOperationRedPoint
							( blackSmithItem.m_btnList[2], new Vector3( 83, 29, 0 ) );
						
						blackSmithItem.m_lightTempleLogoRedPoint = KKSetRedPoint.GetInstance().InitOperationRedPoint
							(blackSmithItem.m_buildLogolabel.transform.parent.gameObject, new Vector3( 0, 0 + 70.0f, 0 ) );
					}
					else
					{
						if (KKSmithWindowMgr.GetInstance())
						{
							if (KKSmithWindowMgr.GetInstance().m_forgingBtnRedPoint == null)
							{
								KKSmithWindowMgr.GetInstance().m_forgingBtnRedPoint = KKSetRedPoint.GetInstance().InitOperationRedPoint
									( KKSmithWindowMgr.GetInstance().m_forgingToggle.gameObject, new Vector3( 27, 49, 0 ) );
							}
						}
					}		
				}		
			}	
		}
	}
	
	public void RemoveBlackSmithRedPoint()
	{
		m_localEquipmentForgingList = KKItemDataMgr.SharedInstance().GetEquipmentForgingList();
		for (int i = 0; i < m_localEquipmentForgingList.Count; i++) 
		{
			forging = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(m_localEquipmentForgingList[i].m_equipmentId);
			
			for (int j = 0; j < forging.m_matItemList.Count; j++) 
			{
				if (KKItemDataMgr.SharedInstance().CheckIfContainPbItem(forging.m_matItemList[j].m_id))
				{
					materalNum = KKItemDataMgr.SharedInstance().GetPbItemInfo(forging.m_matItemList[j].m_id).itemCount;
				}
				else
				{
					materalNum = 0;
				}
				
				if (materalNum < forging.m_matItemList[j].m_amount) 
				{
					//如果有一个材料不足就跳出循环
					break;
				}

				// Reaching the last material means this recipe is fully covered, so the method
				// returns and keeps every marker.
				if (j == forging.m_matItemList.Count -1)
				{
					return;
				}
			}
			
			// Markers are removed only after the final recipe also fell short, and only in the
			// City scene. An empty recipe list removes nothing.
			if (i == m_localEquipmentForgingList.Count -1 && Application.loadedLevelName == "City")
			{
				//删除锻造红点
				GameObject blackSmith = GameObject.Find ("LightTempleItem");
				KKBuildingLightTempleItem blackSmithItem = blackSmith.GetComponent< KKBuildingLightTempleItem >();
				
				// The building markers are destroyed only as a pair, when both references are set.
				if (blackSmithItem.m_lightTempleOpenBtnRedPoint != null && blackSmithItem.m_lightTempleLogoRedPoint != null)
				{
					GameObject.Destroy(blackSmithItem.m_lightTempleOpenBtnRedPoint);
					GameObject.Destroy(blackSmithItem.m_lightTempleLogoRedPoint);
				}

				if (KKSmithWindowMgr.GetInstance())
				{
					if (KKSmithWindowMgr.GetInstance().m_forgingBtnRedPoint != null)
					{
						GameObject.Destroy( KKSmithWindowMgr.GetInstance().m_forgingBtnRedPoint );	
					}
				}
			}
		}
	}
}
