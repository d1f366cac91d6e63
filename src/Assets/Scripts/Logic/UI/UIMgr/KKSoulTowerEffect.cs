/*
 * Runs the light tower countdown every frame. Update shows the UI system's remainTime as
 * hours:minutes:seconds and takes one off it for each accumulated second. It also switches the put
 * button's two sprites and the click flag between their zero and running states. Two local flags
 * make each switch happen once, and m_LightTempleEffects re-arms both.
 */
using System;
using UnityEngine;

public class KKLightTowerEffect : MonoBehaviour
{
    private KKLightTower m_KKLightTower;
    private float m_rotationSpeed1;
    private float m_rotationSpeed2;
    /// <summary>
    /// Seconds accumulated since remainTime was last decremented.
    /// </summary>
    private float m_times;
    private bool m_EffectMove1;
    private bool m_EffectMove2;

    void Start()
    {
        m_KKLightTower = new KKLightTower();
        m_rotationSpeed1 = 20f;
        m_rotationSpeed2 = 40f;
        m_times = 0f;
        m_EffectMove1 = m_EffectMove2 = true;
    }

    void Update()
    {
        if(KKSingleton<KKUISystem>.Instance.m_LightTempleEffects)
        {
            m_EffectMove1 = m_EffectMove2 = true;
            KKSingleton<KKUISystem>.Instance.m_LightTempleEffects = false;
        }
        if (m_KKLightTower.m_Time != null)
        {
            TimeSpan newTime = TimeSpan.FromSeconds(KKSingleton<KKUISystem>.Instance.m_LightTower.remainTime);
            m_KKLightTower.m_Time.text = Localization.Get("LIGHTTOWER_TITLE_3");
            // TotalHours is cast to int, so hours don't wrap at 24: a remainTime of 3725 shows
            // 01:02:05, and 90000 shows 25:00:00.
            m_KKLightTower.m_TimeName.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)newTime.TotalHours, newTime.Minutes, newTime.Seconds);
        }
        if (KKSingleton<KKUISystem>.Instance.m_LightTower.remainTime == 0)
        {
            if (m_EffectMove1)
            {
                m_KKLightTower.m_Effect[4].ResetOriginAtlas();
                m_KKLightTower.m_Effect[5].ResetOriginAtlas();
                KKSingleton<KKUISystem>.Instance.m_isClickLightTower = true;
                m_times = 0f;
                m_EffectMove1 = false;
            }
        }
        else
        { 
            m_times += Time.deltaTime;
            // At most one second is taken per frame, and any time over one second is dropped when
            // m_times resets.
            if (m_times >= 1)
            {
                KKSingleton<KKUISystem>.Instance.m_LightTower.remainTime--;
                m_times = 0;
            }
            if(KKSingleton<KKUISystem>.Instance.m_LightTower.remainTime <= 0)
            {
                // On the next frame, the zero branch above restores the sprites; m_EffectMove2
                // stays false, so greying again needs m_LightTempleEffects.
                m_EffectMove1 = true;
                KKSingleton<KKUISystem>.Instance.m_LightTower.remainTime = 0;
            }
            if (m_EffectMove2)
            {
                m_KKLightTower.m_Effect[4].SetGray();
                m_KKLightTower.m_Effect[5].SetGray();
                KKSingleton<KKUISystem>.Instance.m_isClickLightTower = false;
                m_EffectMove2 = false;
            }
        }
    }
}
