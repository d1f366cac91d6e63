/*
 * Keeps trading-post state in a lazily created singleton. Server data from TradingPostInfoSC fills
 * m_tradeItemList, and FinishTrade copies the entries whose remainTime is zero into
 * m_finishtradeItemList. In the City scene that finished list drives the trade red points. The
 * class also serves as a per-trade record type: AddCityTradingList builds fresh KKTradeDataManager
 * objects holding an item id, a server id, remaining seconds and a realtime stamp, then appends
 * them to m_tradingItemList. Free slot counts are always the building's capacity at its current
 * level minus the number of trades.
 */
using System.Collections.Generic;
using protocol;
using UnityEngine;
using LocalDataProto;

public class KKTradeDataManager
{
	private static KKTradeDataManager m_self;
	
	public List<TradingItem> m_tradeItemList = new List<TradingItem>();//记录所有请求得到的交易列表
	public List<TradingItem> m_finishtradeItemList = new List<TradingItem>();//完成交易
	
	/// <summary>
	/// Holds KKTradeDataManager objects used as trade records, not as managers; only in-progress
	/// trades are added here.
	/// </summary>
	public List<KKTradeDataManager> m_tradingItemList = new List<KKTradeDataManager>();//正在交易
	
	public int m_tradingItemNum;
	public int m_nullTradingItemNum;
	
	/// <summary>
	/// These fields are filled on record instances: the realtime when the record was built and the
	/// whole seconds left at that moment.
	/// </summary>
	public float m_lastTradingTime;
	public int m_remainprogressTime;
	public int m_serdItemId;
	public int m_tradingItemId;
	public float m_leftTime;

	private List<protocol.ItemMsg> m_tradeItemMsgReceive;
	
	public int m_useTradeTimes;
	public int m_remainTradeTimes;
	public int m_remainNullTradeItem;
	
	public static KKTradeDataManager GetInstance()
	{
		if (m_self == null)
			m_self = new KKTradeDataManager();
		return m_self;
	}
	
	/// <summary>
	/// Only the three lists are emptied; the counters and m_useTradeTimes keep their values.
	/// </summary>
	public void ClearDataList()
	{
		m_tradeItemList.Clear();
		m_finishtradeItemList.Clear();
		m_tradingItemList.Clear();
	}
	
	/// <summary>
	/// Scans the whole trade list on every call and appends each entry whose remainTime is exactly
	/// zero.
	/// </summary>
	public void FinishTrade()
	{
		for (int j = 0; j < m_tradeItemList.Count; j++)
					{
			if (m_tradeItemList[j].remainTime == 0)
			   {
				m_finishtradeItemList.Add(m_tradeItemList[j]);
			}
		}
	}

	/// <summary>
	/// Removes the red point.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void RemoveRedPoint( int id )
	{
		for (int i = 0; i < m_finishtradeItemList.Count; i++)
		{
			if (m_finishtradeItemList[i].id == id)
			{
				m_finishtradeItemList.Remove(m_finishtradeItemList[i]);
				
				// Stops after the first match, so only one finished entry per id is removed and
				// the shifted indices after Remove never matter.
				break;
			}
		}
	}

	/// <summary>
	/// Adds the trade red.
	/// </summary>
	public void AddTradeRed()
	{
		// Expects a TradePostItem object in the loaded scene.
		if (Application.loadedLevelName == "City")
		{
			GameObject tradePost = GameObject.Find ("TradePostItem");
			
			KKBuildingTradePostItem tradePostItem = tradePost.GetComponent< KKBuildingTradePostItem >();
			
			m_tradeItemMsgReceive = KKItemDataMgr.SharedInstance().GetTradeItemList();
			
			// Both markers must still be null, so red points are created only once; m_isOpenTrade
			// must be 0 and at least one trade must be finished.
			if (tradePostItem.m_tradeOpenBtnRedPoint == null && tradePostItem.m_tradeLogoRedPoint == null && KKFunctionOpen.GetInstance().m_isOpenTrade == 0
			    && m_finishtradeItemList.Count > 0)
			{
				tradePostItem.m_tradeOpenBtnRedPoint = KKSetRedPoint.GetInstance().InitOperationRedPoint
					( tradePostItem.m_btnList[2], new Vector3( 83, 29, 0 ) );
				
				tradePostItem.m_tradeLogoRedPoint = KKSetRedPoint.GetInstance().InitOperationRedPoint
					( tradePostItem.m_buildLogolabel.transform.parent.gameObject, new Vector3( 0, 0 - 70.0f, 0 ) );
				

				KKRedPointMoveBuild.GetInstance().SetBuildMoveState( KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION, 1 );
			}	
		}
	}

	/// <summary>
	/// get trade remain Times ,use to show the times on interface
	/// </summary>
	public void GetTradeRemainTimes()
	{
		int tradeNum = KKVipLocalDataMgr.GetInstance().VipPrivilegeId( KKPlayer.sharedInstance().GetVipLv() );
		int baseTradeNum = KKVipLocalDataMgr.GetInstance().RefreshNum( tradeNum, 9 );
		int buildNum = KKTradePostBuildingDataMgr.ShareInstance().GetRemainTradeNum(KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000007));
		
		// For example, a VIP base of 5 plus a building bonus of 2 minus 3 used trades gives 4.
		m_remainTradeTimes = baseTradeNum + buildNum - m_useTradeTimes;
	}

	/// <summary>
	/// 城市场景加载的时候得到初始值
	/// </summary>
	/// <param name="instance">Instance.</param>
	public void GetTradingNum( TradingPostInfoSC instance )
	{
		m_useTradeTimes = instance.tradeNum;
		for (int i = 0; i < instance.trades.Count; i++)
		{
			   //得到正在交易的id；
				m_tradeItemList.Add(instance.trades[i]);
		}
		
		// Runs after the trades are appended, so finished trades from this response are picked up.
		FinishTrade();

		// For example, a capacity of 4 with 3 server trades leaves 1 free slot; the result goes
		// negative if the trades exceed the capacity.
		int null_num = KKTradePostBuildingDataMgr.ShareInstance().GetLocalTradePost(KKCityBuildingDataMgr.SharedInstance().
		    GetPbBuildLevel(10000007)) - instance.trades.Count;
		
		m_remainNullTradeItem = null_num;
	}

	/// <summary>
	/// Gets the remain null trading item num.
	/// </summary>
	/// <returns>The remain null trading item num.</returns>
	public int GetnullTradingItemNum()
	{
		int nullnum = KKTradePostBuildingDataMgr.ShareInstance().GetLocalTradePost(KKCityBuildingDataMgr.SharedInstance().
		    GetPbBuildLevel(10000007)) - m_tradingItemNum;
		// Stores the count and also returns it.
		return m_remainNullTradeItem = nullnum;
	}

	/// <summary>
	/// 加载交易界面的时候用到 （1）
	/// </summary>
	/// <param name="instance">Instance.</param>
	public void GetTradingList( TradingPostInfoSC instance )
	{
		// This count includes finished trades, even though AddCityTradingList skips them.
		m_tradingItemNum = instance.trades.Count;
		
		GetnullTradingItemNum();
		
		AddCityTradingList( instance );
	}
	
	/// <summary>
	/// (2)
	/// </summary>
	/// <param name="instance">Instance.</param>
	public void GetTradingList( List<KKTradingContrl> instance )
	{
		m_tradingItemNum = instance.Count;
		
		GetnullTradingItemNum();
		
		AddCityTradingList( instance );
		
		if( GetInstance().m_tradingItemList.Count > 0 )
		{
		}
	}
	
	/// <summary>
	/// 根据接受的数据去对应界面所需要的数据源
	/// </summary>
	/// <param name="instance">Instance.</param>
	public void AddCityTradingList( TradingPostInfoSC instance )
	{
		for (int i = 0; i < instance.trades.Count; i++)
		{
			KKTradeDataManager tradingItemList = new KKTradeDataManager();
			tradingItemList.m_lastTradingTime = Time.realtimeSinceStartup;//1
			tradingItemList.m_tradingItemId = instance.trades[ i ].itemId;//2
			tradingItemList.m_serdItemId = instance.trades[ i ].id;//3
			// Trades with remainTime of 0 or less are skipped, so only running trades become
			// records.
			if (instance.trades[i].remainTime > 0)
			{
				tradingItemList.m_remainprogressTime = instance.trades[ i ].remainTime;//4
			}
			else
			{
				continue;
			}
			m_tradingItemList.Add( tradingItemList );
		}
	}
	
	/// <summary>
	/// 城镇场景的交易界面
	/// </summary>
	/// <param name="instance">Instance.</param>
	public void AddCityTradingList( List<KKTradingContrl> instance )
	{
		for (int i = 0; i < instance.Count; i++)
		{
			KKTradeDataManager tradingItemList = new KKTradeDataManager();
			
			tradingItemList.m_lastTradingTime = Time.realtimeSinceStartup;
			tradingItemList.m_tradingItemId = instance[ i ].m_tradeItemId;
			tradingItemList.m_serdItemId = instance[ i ].m_tradeSerdId;
			// The cast truncates, so a leftTime of 0.7 becomes 0 and that trade is skipped.
			if ((int )instance[i].m_leftTime > 0)
			{
				tradingItemList.m_remainprogressTime = ( int )instance[ i ].m_leftTime;
			}
			else
			{
				continue;
			}
			m_tradingItemList.Add( tradingItemList );
		}
	}

}
