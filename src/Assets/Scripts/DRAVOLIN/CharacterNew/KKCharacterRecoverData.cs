/*
 * Keeps one lazily created shared instance holding two counters. SetUseReciverTimes copies them
 * from a CardDataSC message, and ClearRecoverData sets both back to zero.
 */
using UnityEngine;
using protocol;


public class KKCharacterRecoverData  {

	private static KKCharacterRecoverData m_self;

	public int m_useRecoverTimes;
	public int m_useBuyGoldTimes;


	public KKCharacterRecoverData(){


	}

	public static KKCharacterRecoverData GetInstance()
	{
		if (m_self == null)
		{
			m_self = new KKCharacterRecoverData();
		}
		
		return m_self;
	}

	public void SetUseReciverTimes(CardDataSC instance)
	{
		m_useRecoverTimes = instance.resumeTimes;
		m_useBuyGoldTimes = instance.boughtGoldTimes;
	}

	public void ClearRecoverData()
	{
		m_useRecoverTimes = 0;
		m_useBuyGoldTimes = 0;
	}


}
