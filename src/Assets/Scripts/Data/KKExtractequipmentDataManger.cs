/*
 * Adds and removes the red-point markers on the free extraction buttons, using each shop style's
 * cooldown and free count from KKUISystem.Instance.m_ShopClickDate. SetExtractEquipmentRed handles
 * style 0 with the gold button and style 2 with the crystal button. It adds a marker when a free
 * extraction is ready. Otherwise it removes the marker and, once neither button has one, the
 * temple building's logo marker. SetShowSignRed sets isShowSignRed from a server list of ids and,
 * in the City scene, shows the sign at once; ResetExtractRed clears that flag.
 */
using System;
using protocol;
using UnityEngine;

public class KKExtractequipmentDataManager
{
	private static KKExtractequipmentDataManager m_self;
	
	public bool isShowSignRed;
	
	public static KKExtractequipmentDataManager GetInstance()
	{
		if( m_self == null )
		{
			m_self = new KKExtractequipmentDataManager();
		}
		return m_self;
	}
	
	/// <summary>
	/// Resets the extract red.
	/// </summary>
	public void ResetExtractRed()
	{
		isShowSignRed = false;
	}
	
	/// <summary>
	/// Sets the extract equipment red point.
	/// </summary>
	/// <param name="objStyle">Shop style identifier.</param>
	public void SetExtractEquipmentRed( int objStyle )
	{
		//				减去上次保存狮内存
		TimeSpan time = KKServerTime.getInstance().GetServerDateTime() - KKExtractequipmentPanel.
			ToDateTime(KKUISystem.Instance.m_ShopClickDate[objStyle].prevTime);
		int cooldownTime = KKUISystem.Instance.m_ShopClickDate[objStyle].cooldownTime;
		// Elapsed seconds since the stored previous time, truncated to an int.
		int totalseconds = ( int )time.TotalSeconds;//游戏的持续的时间 10 - 0
		
		// The remaining cooldown is clamped at zero. A cooldown of 600 with 250 seconds elapsed
		// leaves 350; with 700 elapsed it gives -100, which becomes 0.
		long remainTimer = cooldownTime - totalseconds;
		remainTimer = remainTimer > 0 ? remainTimer : 0;
		
		if (objStyle == 0)
		{
			// Ready means no cooldown is left and at least one free count remains. A marker is
			// added only when the button exists and has none yet.
			if (remainTimer == 0 && KKUISystem.Instance.m_ShopClickDate[objStyle].freeCount > 0)
			{
				//上方显示加载一次界面		设置红点
				if (KKExtractequipmentPanel.GetInstance().m_goldOnceExtractBtn != null)
				{
					if (KKExtractequipmentPanel.GetInstance().m_goldExtractBtnRed != null)
					{
						return;
					}

					if (KKExtractequipmentPanel.GetInstance().m_goldExtractBtnRed == null)
					{
						KKExtractequipmentPanel.GetInstance().m_goldExtractBtnRed = KKSetRedPoint.
							GetInstance().InitOperationRedPoint(KKExtractequipmentPanel.GetInstance().m_goldOnceExtractBtn, new Vector3(115, 24, 0));
					}
				}
			}
			else
			{
				if (KKExtractequipmentPanel.GetInstance().m_goldExtractBtnRed != null)
				{
					GameObject.Destroy( KKExtractequipmentPanel.GetInstance().m_goldExtractBtnRed );
				}

				// The building logo marker and its move state are cleared only when neither the
				// crystal nor the gold button marker is still referenced.
				if (KKExtractequipmentPanel.GetInstance().m_crystalExtractBtnRed == null 
				    && KKExtractequipmentPanel.GetInstance().m_goldExtractBtnRed == null)
				{
					GameObject extract = GameObject.Find("LightTempleItem");
					KKBuildingLightTempleItem extractItem = extract.GetComponent< KKBuildingLightTempleItem >();

					if (extractItem.m_lightTempleLogoRedPoint != null)
					{
						GameObject.Destroy(extractItem.m_lightTempleLogoRedPoint);
						
						// The light temple's red-point move state is reset to 0 together with the
						// destroyed logo marker.
						KKRedPointMoveBuild.GetInstance().SetBuildMoveState( KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE, 0 ); 
						//提取红点不显示
						isShowSignRed = false;
					}
				}	
			}
		}
		else if (objStyle == 2)
		{
			if (remainTimer == 0 && KKUISystem.Instance.m_ShopClickDate[objStyle].freeCount > 0)
			{
				if (KKExtractequipmentPanel.GetInstance().m_crystalOnceExtractBtn != null)
				{
					if (KKExtractequipmentPanel.GetInstance().m_crystalExtractBtnRed != null)
					{
						return;
					}
					
					if (KKExtractequipmentPanel.GetInstance().m_crystalExtractBtnRed == null)
					{
						KKExtractequipmentPanel.GetInstance().m_crystalExtractBtnRed = KKSetRedPoint.GetInstance().InitOperationRedPoint
							( KKExtractequipmentPanel.GetInstance().m_crystalOnceExtractBtn, new Vector3( 117, 25, 0 ) );
					}
				}
			}
			else
			{
				if (KKExtractequipmentPanel.GetInstance().m_crystalExtractBtnRed != null)
				{
					GameObject.Destroy( KKExtractequipmentPanel.GetInstance().m_crystalExtractBtnRed );
				}

				if (KKExtractequipmentPanel.GetInstance().m_crystalExtractBtnRed == null 
				    && KKExtractequipmentPanel.GetInstance().m_goldExtractBtnRed == null)
				{
					GameObject extract = GameObject.Find("LightTempleItem");
					KKBuildingLightTempleItem extractItem = extract.GetComponent< KKBuildingLightTempleItem >();

					if (extractItem.m_lightTempleLogoRedPoint != null)
					{
						GameObject.Destroy(extractItem.m_lightTempleLogoRedPoint);

						KKRedPointMoveBuild.GetInstance().SetBuildMoveState( KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE, 0 ); 
						//提取红点不显示
						isShowSignRed = false;
					}
				}	
			}
		}
	}
	
	/// <summary>
	/// 设置提取红点--用于角色一上线就知道是否是免费提取
	/// </summary>
	/// <param name="instance">Instance.</param>
	public void SetShowSignRed( protocol.MallReadPointSC instance )
	{
		// Either id in the list sets the flag. Only the City scene also calls ShowExtractSignRed,
		// so other scenes keep just the flag.
		if (Application.loadedLevelName == "City")
		{
			if (instance.ids.Contains(200300001) || instance.ids.Contains(200300003))
			{
				isShowSignRed = true;
				
				KKCityMainUICtrl.GetInstance().ShowExtractSignRed();	
			}	
		}
		else
		{
			if (instance.ids.Contains(200300001) || instance.ids.Contains(200300003))
			{
				isShowSignRed = true;
			}
		}
	}

}
