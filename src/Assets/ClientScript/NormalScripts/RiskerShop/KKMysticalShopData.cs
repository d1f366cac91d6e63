/*
 * Lazily created singleton that keeps the mystical shop's remaining time as last stored, plus the
 * realtime clock value at that moment, so elapsed time can be subtracted later; ResetShopTime
 * zeroes both.
 */
using UnityEngine;

public class KKMysticalShopData 
{

    static KKMysticalShopData m_self;

    public int m_mysticalRemainTime;
    public float m_lastMysticalTime;

    public static KKMysticalShopData GetInstance()
    {
        if (null == m_self)
        {
            m_self = new KKMysticalShopData();
        }
        return m_self;
    }

    public void GetMysticalRemainTime(int remainTime)
    {
        m_mysticalRemainTime = remainTime;
        m_lastMysticalTime = Time.realtimeSinceStartup;
    }

    public void ResetShopTime()
    {
        m_mysticalRemainTime = 0;
        m_lastMysticalTime = 0;
    }
}
