/*
 * Re-requests activity data on every enable except the first one after Awake, and only while a
 * KKActivity UI exists.
 */
using UnityEngine;

public class KKFourkingsRun : MonoBehaviour
{
    private bool m_bGoTo = true;
    void Awake()
    {

        m_bGoTo = true;

    }

    void OnEnable()
    {
        if (KKSingleton<KKUISystem>.Instance.parentTran.Find("KKActivity") != null && !m_bGoTo)
        {
            KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.InitDateHttp();
        }
        m_bGoTo = false;
    }
}
