/*
 * Keeps the city's training state: how many items are training, how many free slots are left, and
 * a list of per-item records that reuse this same class for their fields. GetTrainingList stores
 * the count, recomputes the free slots and appends one record for each server item. Each record is
 * stamped with the time since startup at which its remaining time was read.
 */
using System.Collections.Generic;
using protocol;
using UnityEngine;

public class KKTrainingDataManager
{
	private static KKTrainingDataManager m_self;
	
	public int m_trainingItemNum;
	public int m_nullTrainingItemNum;
	
	public List<KKTrainingDataManager> m_trainingItemList = new List<KKTrainingDataManager>();//正在训练
	public float m_lastTrainingTime;
	public int m_remainprogressTime;
	public long m_trainingCardId;
	public float m_leftTime;

	public static KKTrainingDataManager GetInstance()
	{
		if (m_self == null)
			m_self = new KKTrainingDataManager();
		return m_self;
	}

	/// <summary>
	/// Gets the remain null training item num.
	/// </summary>
	/// <returns>The remain null training item num.</returns>
	public int GetnullTrainingItemNum()
	{
		// Free slots are the maximum for the level returned by GetPbBuildLevel(10000001), minus
		// the training count. For example, 5 allowed with 3 training gives 2. The result is also
		// cached in m_nullTrainingItemNum.
		int nullnum = KKTrainingSchoolBuildingDataMgr.ShareInstance().GetLocalTrainingMaxCount(KKCityBuildingDataMgr.SharedInstance().
		    GetPbBuildLevel(10000001)) - m_trainingItemNum;
		
		return m_nullTrainingItemNum = nullnum;
	}

	public void AddCityTrainingList( GetTrainingsSC instance )
	{
	}

	public void AddCityTrainingList( List<KKTrainingSortData> instance )
	{
		for (int i = 0; i < instance.Count; i++)
		{
			KKTrainingDataManager tradingItemList = new KKTrainingDataManager();
			
			tradingItemList.m_lastTrainingTime = Time.realtimeSinceStartup;

			tradingItemList.m_remainprogressTime = ( int )instance[i].m_remainTrainingTime;
			tradingItemList.m_trainingCardId = instance[i].m_trainingCardId;

			m_trainingItemList.Add( tradingItemList );
		}
	}

	public void AddCityTrainingList( List<TrainingItem> instance )
	{
		for (int i = 0; i < instance.Count; i++)
		{
			KKTrainingDataManager tradingItemList = new KKTrainingDataManager();
			tradingItemList.m_lastTrainingTime = Time.realtimeSinceStartup;
			tradingItemList.m_remainprogressTime = instance[i].remainTime;
			tradingItemList.m_trainingCardId = instance[i].petId;
			m_trainingItemList.Add( tradingItemList );
		}
	}

	/// <summary>
	/// 城市场景训练界面
	/// </summary>
	/// <param name="instance">Instance.</param>
	public void GetTrainingList(  GetTrainingsSC instance )
	{
	}
	
	/// <summary>
	/// 加载城镇界面的训练界面
	/// </summary>
	/// <param name="instance">Instance.</param>
	public void GetTrainingList( List<TrainingItem> instance )
	{
		// This is set before GetnullTrainingItemNum runs, because that method reads it.
		m_trainingItemNum = instance.Count;
		
		GetnullTrainingItemNum();
		
		// Records are appended without clearing, so earlier records stay unless ClearTrainingList
		// ran first.
		AddCityTrainingList( instance );
		
		if( GetInstance().m_trainingItemList.Count > 0 )
		{
		}
	}
	
	public void ClearTrainingList()
	{
		m_trainingItemList.Clear();
	}
}
