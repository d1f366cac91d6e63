/*
 * Builds a guild log list: any previously built scroll views are destroyed, the UI system is asked
 * for a fresh scroll view, and the alliance log messages from the shared data manager are grouped
 * by a month-and-day label. Each label becomes a header row followed by one row per message, all
 * stacked downward in one container. The two static helpers treat each log time as Unix seconds
 * and turn it into the day label and an hour:minute prefix.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class KKGuildLogsRun : MonoBehaviour
{
    private int m_StartIcon = 0;
    private int m_MaxIcon = 0;
    private int m_SelectNum = 0;

    private Dictionary<int, GameObject> m_DicObjIcon1 = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_DicObjIcon2 = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_DicObjIcon3 = new Dictionary<int, GameObject>();
    /// <summary>
    /// Keyed by the localized month-and-day label; each value collects that day's "hh:mm   content"
    /// strings in the order the messages were read.
    /// </summary>
    private Dictionary<string, GongHuiLog> m_DicObjIcon4 = new Dictionary<string, GongHuiLog>();
    
    void Awake()
    {
        SetInitUI();
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
    }

    public void SetInitUI()
    {
        // Destroying the stored objects before clearing the dictionaries keeps a repeated call
        // from leaving old scroll views in the scene.
        foreach (int key in m_DicObjIcon1.Keys)
        {
            if (m_DicObjIcon1[key] != null)
            {
                GameObject.Destroy(m_DicObjIcon1[key]);
            }
        }
        m_DicObjIcon1.Clear();

        foreach (int key in m_DicObjIcon2.Keys)
        {
            if (m_DicObjIcon2[key] != null)
            {
                GameObject.Destroy(m_DicObjIcon2[key]);
            }
        }
        m_DicObjIcon2.Clear();

        Vector3 scroll_center = new Vector3(0, -6, 0);
        Vector4 scroll_vec = new Vector4(0, -15, 600, 380);
        Vector3 grid_center = new Vector3(0, 30, 0);
        // AddScrollView is expected to store its view in m_DicObjIcon1 under key 0; the next lines
        // index key 0 directly, which throws if it was not added.
        KKSingleton<KKUISystem>.Instance.AddScrollView(1, transform.Find("Body/NoGuild").transform, scroll_center, scroll_vec, grid_center, 1, 115, 115, m_DicObjIcon1);
        GameObject guildUIIcon = Resources.Load("Windows/KKGuildIcon5") as GameObject;
        GameObject guildUIIcon1 = Resources.Load("Windows/KKGuildIcon6") as GameObject;
        GameObject guildUIIcon2 = Resources.Load("Windows/KKGuildIcon7") as GameObject;
        m_DicObjIcon1[0].GetComponent<UIPanel>().depth = 151;
        GameObject obj = m_DicObjIcon1[0].transform.Find("Grid").gameObject;

        GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(guildUIIcon, obj.transform);

        //Group the log entries by date
        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_AllianceLogListSC.logMsgs.Count; i++)
        {
            string time = getYueTime(KKSingleton<KKUIDataMgr>.Instance.m_AllianceLogListSC.logMsgs[i].logTime.ToString());
            string context = getShiTime(KKSingleton<KKUIDataMgr>.Instance.m_AllianceLogListSC.logMsgs[i].logTime.ToString()) + "   " + KKSingleton<KKUIDataMgr>.Instance.m_AllianceLogListSC.logMsgs[i].content;
            
            if (m_DicObjIcon4.ContainsKey(time))
            {
                m_DicObjIcon4[time].Log.Add(context);
            }
            else
            {
                GongHuiLog log = new GongHuiLog();
                log.Log.Add(context);
                m_DicObjIcon4.Add(time, log);
            }
        }

        //Analyses and displays information
        int num = 0;
        foreach (string key in m_DicObjIcon4.Keys)
        {
            GameObject go1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(guildUIIcon1, go.transform);
            // num counts every row placed so far, so headers and messages share one column: a day
            // with two messages puts its header at y 100, the messages at 50 and 0, and the next
            // header at -50.
            go1.transform.localPosition = new Vector3(0, 100 - 50 * num, 0);
            go1.transform.Find("Label").GetComponent<UILabel>().text = key.ToString();
            num ++;
            for (int i = 0; i < m_DicObjIcon4[key].Log.Count; i++)
            {
                GameObject go2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(guildUIIcon2, go.transform);
                go2.transform.localPosition = new Vector3(0, 100 - 50 * num, 0);
                go2.transform.Find("Label").GetComponent<UILabel>().text = m_DicObjIcon4[key].Log[i];
                num ++;
            }
        }

        // num stays zero only when there were no log messages, so the empty-list label is shown
        // instead.
        if(num == 0)
        {
            transform.Find("Body/NoGuild/Label").gameObject.SetActive(true);
        }
    }
        
    //Analysis of timestamp, take the month
    public static string getYueTime(string _time)
    {
        string time = _time;
        // The epoch is converted to local time first, so the resulting date and hour are local
        // rather than UTC.
        DateTime dtFrom = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros multiplies the seconds by ten million, giving 100-nanosecond
        // ticks: "60" becomes 600000000 ticks, which is 60 seconds.
        long lTime = long.Parse(time + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        DateTime dtResult = dtFrom.Add(toNow);
        Debug.Log(dtResult);
        string date = dtResult.ToShortDateString().ToString();
        string time_ = dtResult.ToLongTimeString().ToString();

        string[] yueTime = date.Split('/');
        // The localized format receives the two-digit month and the two-digit day as its two
        // arguments.
        return string.Format(Localization.Get("ACTIVITY_TITLE_297"), dtResult.ToString("MM"), dtResult.ToString("dd"));
    }

    //Analysis of timestamp, take the hours
    public static string getShiTime(string _time)
    {
        string time = _time;
        DateTime dtFrom = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        long lTime = long.Parse(time + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        DateTime dtResult = dtFrom.Add(toNow);
        Debug.Log(dtResult);
        string date = dtResult.ToShortDateString().ToString();
        string time_ = dtResult.ToLongTimeString().ToString();

        string[] shiTime = time_.Split(':');
        // Keeps only the first two colon-separated fields, so "14:05:09" becomes "14:05".
        return shiTime[0] + ":" + shiTime[1];
    }
}
