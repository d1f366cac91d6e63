/*
 * Counts down the cooldown of shop entry 4 into leftTime each frame, measured from the panel's
 * m_lastTime; StartRemain runs it on a lazily created single instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KKGoldFreeRemainTime : MonoBehaviour
{
    private static KKGoldFreeRemainTime m_self;
    public float leftTime;
    public KKGoldFreeRemainTime()
    {

    }

    /// <summary>
    /// Creates the component on its own GameObject on first call, then returns the stored one.
    /// </summary>
    public static KKGoldFreeRemainTime GetInstance()
    {
        if (m_self == null)
        {
            m_self = new GameObject("KKGoldFreeRemainTime").AddComponent<KKGoldFreeRemainTime>();
        }
        return m_self;
    }

    IEnumerator GoldRemainCountDown()
    {
        float elapsedTime = 0;
        while (true)
        {
            elapsedTime = Time.realtimeSinceStartup - KKExtractequipmentPanel.GetInstance().m_lastTime;

            // Example: cooldown 300, elapsed 120, so leftTime is 180.
            if (elapsedTime < KKSingleton<KKUISystem>.Instance.m_ShopClickDate[4].cooldownTime)
            {
                leftTime = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[4].cooldownTime - elapsedTime;
            }
            else
            {
                // When the cooldown has passed, the start time is reset to now and the coroutine
                // is stopped by the same name it was started with.
                KKExtractequipmentPanel.GetInstance().m_lastTime = Time.realtimeSinceStartup;
                StopCoroutine("GoldRemainCountDown");
            }
            yield return null;
        }
    }

    public void StartRemain()
    {
        StartCoroutine("GoldRemainCountDown");
    }
}
