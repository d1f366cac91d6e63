/*
 * Static entry points that jump the player into a game feature. Each one either creates that
 * feature's window, or asks the shared UI system to show a named UI and sets a matching flag on
 * that system.
 */
using UnityEngine;
using protocol;

public class KKFunctionJump
{
	#region  商店

	public static void EnterShop()
	{
	}

	#endregion

	#region  抽卡

	//抽卡
	public static void EnterGetCard()
	{
		KKExtractequipmentPanel.Create();
	}

	#endregion

	#region 普通副本

	//进入普通副本
	public static void EnterNormalPve(int levelId)
	{
		// A positive id opens the world map at that level, while zero or a negative id opens it
		// with no level.
		if (levelId > 0)
		{
			GameObject worldMapWindow = KKWorldMapWindow.Create(levelId);
		}
		else
		{
            KKWorldMapWindow.Create();
		}
	}

	#endregion

	#region 龙之炉

	//进入龙之炉
	public static void EnterDragonCorridor(int levelId)
	{
		// The flag is set after ShowUI, on the shared UI system instance; EnterStarPalace follows
		// the same pattern with m_bEnterStar.
		KKSingleton<KKUISystem>.Instance.ShowUI("KKActivity");
		KKSingleton<KKUISystem>.Instance.m_bEnterDragon = true;
	}

	#endregion

	#region 竞技场

	//进入竞技场
	public static void EnterArena()
	{
		KKSingleton<KKUISystem>.Instance.ShowUI("KKArena");
	}

	#endregion

	#region 掠夺战

	//进入掠夺战
	public static void EnterPlunder()
	{
		KKPlunderWindow.Create();
	}
	#endregion
	#region 武神殿

	//进入武器界面
	public static void EnterCharacterImprovment()
	{
		KKHeroesWindow.Create();
	}
	#endregion
	#region 铁匠铺

	//进入部位武器界面
	public static void EnterEquipmentImprovment()
	{
		KKSmithWindowMgr.CreateImproveEqOnToggle();
	}
	
	#endregion


	#region 星之神殿

	//进入星之神殿
	public static void EnterStarPalace(int levelId)
	{
		KKSingleton<KKUISystem>.Instance.ShowUI("KKActivity");
		KKSingleton<KKUISystem>.Instance.m_bEnterStar = true;
	}
	
	#endregion

	#region 跳转交易所

	//跳转交易所
	public static void TradeActivity()
	{
		KKTradePostWindow.Create();
	}
	
	#endregion

	#region 跳转活动

	public static void EnterActivity()
	{
		KKSingleton<KKUISystem>.Instance.ShowUI("KKActivityIng");
		KKSingleton<KKUISystem>.Instance.m_ActivityingStyle = 0;
	}
	
	#endregion

	#region 跳转锻造

	//跳转锻造
	public static void EnterForging()
	{
		KKHeroesWindow.Create();
	}
	
	#endregion

	#region  挖矿领取

	//挖矿领取
	public static void GetOre()
	{
		// Nothing is sent when the mineral count is zero or less; otherwise the whole current
		// count is requested in one call.
		if(KKMineralData.ShareInstance().GetMineralNum() > 0)
		{
			ReceiveMineralCS request = new ReceiveMineralCS();
			request.num = KKMineralData.ShareInstance().GetMineralNum();
			HttpMgr.HttpCmdRequest<ReceiveMineralCS>(KKNetworkProtocol.ProtocolId.E_RECEIVE_MINERAL_1162, request, true);
		}
	}

	#endregion
}
