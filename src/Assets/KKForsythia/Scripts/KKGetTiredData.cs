/*
 * Holds one lazily created, shared record of the remaining tired time and the real time it was
 * set. When time remains and tiredness is below the maximum, it asks the city main UI, if present,
 * to start counting.
 */
using UnityEngine;

public class KKGetTiredData
{
	private static KKGetTiredData m_self;
	public int m_tiredRemainTime;
	public float m_lastTime;

	public KKGetTiredData()
	{
	}

	public static KKGetTiredData GetInstance()
	{
		if (m_self == null) 
		{
			m_self = new KKGetTiredData();
		}
		return m_self;
	}

	public void SetTiredRemainTime(int remainTime)
	{
		m_tiredRemainTime = remainTime;
		m_lastTime = Time.realtimeSinceStartup;
		if (m_tiredRemainTime > 0 && KKPlayer.sharedInstance().GetTired() < KKUserDataMgr.SharedInstance().GetMaxTired()) 
		{
			if (KKCityMainUICtrl.GetInstance() != null)
			{
				KKCityMainUICtrl.GetInstance().CountTiredTime();
			}
		}
	}

	public void ResetTiredTime()
	{
		m_tiredRemainTime = 0;
		m_lastTime = 0;
	}
}
