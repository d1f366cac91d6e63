/*
 * Holds one shared set of hero-fetch timing values; CleanGetHeroData resets the remaining time to
 * -1 and the last time to 0.
 */
using protocol;
using UnityEngine;

public class KKGetHeroData
{
	private static KKGetHeroData m_self;
	
	public int m_getHeroRemainTime;
	public float m_getHerolastTime;
	public int m_id;
	
	public static KKGetHeroData GetInstance()
	{
		if (m_self == null)
			m_self = new KKGetHeroData();
		
		return m_self;
	}
	
	public void CleanGetHeroData()
	{
		m_getHeroRemainTime = -1;
		m_getHerolastTime = 0f;
	}
}
