/*
 * Runs one-shot delayed callbacks keyed by timer id. StartTimer creates a persistent singleton
 * object on first use and records the end time from Time.time. Update collects the due ids first,
 * then removes each entry before calling it, so a callback can start a new timer even under its
 * own id.
 */
using System.Collections.Generic;
using UnityEngine;

// 延时回调：同一 id 重新计时会取代上一次
public class KKTimerMgr : MonoBehaviour
{
    private static KKTimerMgr m_staInstance;
    private Dictionary<KKTimerID, float> m_endTimeDict = new Dictionary<KKTimerID, float>();
    private Dictionary<KKTimerID, Callback> m_callbackDict = new Dictionary<KKTimerID, Callback>();

    public static void StartTimer(KKTimerID id, float time, Callback callback)
    {
        if (m_staInstance == null)
        {
            GameObject go = new GameObject("KKTimerMgr");
            DontDestroyOnLoad(go);
            m_staInstance = go.AddComponent<KKTimerMgr>();
        }
        m_staInstance.m_endTimeDict[id] = Time.time + time;
        m_staInstance.m_callbackDict[id] = callback;
    }

    void Update()
    {
        // Due ids are gathered first because the dictionaries cannot be changed while they are
        // being enumerated.
        List<KKTimerID> dueList = new List<KKTimerID>();
        foreach (KeyValuePair<KKTimerID, float> pair in m_endTimeDict)
        {
            if (Time.time >= pair.Value)
            {
                dueList.Add(pair.Key);
            }
        }

        for (int i = 0; i < dueList.Count; i++)
        {
            Callback callback = m_callbackDict[dueList[i]];
            m_endTimeDict.Remove(dueList[i]);
            m_callbackDict.Remove(dueList[i]);
            callback();
        }
    }
}
