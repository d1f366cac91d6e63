/*
 * Lazily created shared holder for a mineral count. Destroy drops the instance, so the next
 * ShareInstance call starts a fresh object with zeroed fields.
 */
using UnityEngine;

public class KKMineralData
{
	public int m_num;
	private static KKMineralData m_self;
	public int m_buyedOreTimes = 0;

	public static KKMineralData ShareInstance()
	{
		if (m_self == null) 
		{
			m_self = new KKMineralData();
		}
		return m_self;
	}

	public static void Destroy()
	{
		m_self = null;
	}

	public void SetMineralNum(int num)
	{
		m_num = num;
	}

	public int GetMineralNum()
	{
		return m_num;
	}
}
