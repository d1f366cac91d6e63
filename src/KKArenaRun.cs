/*
 * Counts two shared countdown values in the arena manager's XmlData down by one each second,
 * stopping at zero, and shows them as clock text on two labels. Enabling the object finds the
 * labels again and restarts the loop, stopping any earlier loop first so that only one coroutine
 * decrements the values.
 */
using UnityEngine;
using System.Collections;

public class KKArenaRun : MonoBehaviour {

    private UILabel[] m_UILabel = new UILabel[2];
    
    void Awake()
    {
    }

    public void InitUIData()
    {
        m_UILabel[0] = transform.Find("ActivityList/Time/Label01").GetComponent<UILabel>();
        m_UILabel[1] = transform.Find("ActivityShow/Records/RankTime/Name/Label").GetComponent<UILabel>();
    }

    void OnEnable()
    {
        InitUIData();
        CloseRun();
        OpenRun();
    }

    public void OpenRun()
    {
        // Starting by name is what lets StopCoroutine("Runing") stop it, because stopping by
        // string only affects coroutines started by string.
        StartCoroutine("Runing");
    }

    public void CloseRun()
    {
        StopCoroutine("Runing");
    }

    IEnumerator Runing()
    {
        while (true)
        {
            // Each value is decremented only while at least 1, so it stops at 0 instead of going
            // negative.
            if (KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXmlData.XmlData[6] >= 1)
            {
                KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXmlData.XmlData[6]--;
            }
            if (KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXmlData.XmlData[4] >= 1)
            {
                KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXmlData.XmlData[4]--;
            }
            System.TimeSpan ts = System.TimeSpan.FromSeconds(KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXmlData.XmlData[4]);
            System.TimeSpan ts1 = System.TimeSpan.FromSeconds(KKSingleton<KKUISystem>.Instance.m_KKArenaMgr.m_ArenaXmlData.XmlData[6]);
            // Hours come from TotalHours so counts beyond a day still show: 90061 seconds gives
            // 25:01:01.
            m_UILabel[1].text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
            m_UILabel[0].text =  string.Format("{1:D2}:{2:D2}", (int)ts1.TotalHours, ts1.Minutes, ts1.Seconds);

            yield return new WaitForSeconds(1);
        }
    }

  
}
