/*
 * Runs the lucky wheel panel's timed work as named coroutines: a server poll every 10 seconds, a
 * countdown label refreshed every second, a one-shot message merge after 5 seconds and an effect
 * reset after 5.5 seconds. Each coroutine has its own start and stop method, and OnEnable stops
 * the poll before restarting it so only one copy runs. The countdown reads the activity end time
 * from the shared data manager's turntable info when it starts. That info must be filled before
 * OpenElfCenterRun1 is called. UpdataMyMesgUI moves pending own messages into the shared wheel
 * message list, then asks the wheel manager to redraw.
 */
using UnityEngine;
using System.Collections;
using System;
using protocol;

public class KKluckWheelRun : MonoBehaviour
{
   /// <summary>
   /// Copied from the turntable info in OpenElfCenterRun1. The countdown only reads m_OverTime, as
   /// a Unix time in seconds.
   /// </summary>
   private int m_StartTime;
   private int m_OverTime;
   private UILabel m_TimeLabel;
   void Awake()
   {
       // Registers the wheel manager's web listener when the component wakes, before OnEnable
       // sends the first poll.
       KKSingleton<KKUISystem>.Instance.m_KKluckWheelMgr.AddWebListener();
   }
  
   void OnEnable()
   {
       m_TimeLabel = transform.Find("Body/Between/Time").GetComponent<UILabel>();
       //自己的数据
       CloseElfCenterRune();
       // The stop call just above keeps a single polling loop on re-enable, because string-started
       // coroutines can otherwise run as parallel copies.
       OpenElfCenterRun();
       KKSingleton<KKUISystem>.Instance.m_KKluckWheelMgr.ShowTeXiao2();
       // Unless the wheel data is on its first fetch, restart the countdown and queue a merge of
       // own messages 5 seconds later.
       if (!KKSingleton<KKUISystem>.Instance.m_KKluckWheelMgr.m_FirstGetData)
       {
           CloseElfCenterRune1();
           OpenElfCenterRun1();
           StopCoroutine("ElfCenterRuning2");
           StartCoroutine("ElfCenterRuning2");
       }
   }
   void OnDisable()
   {
       CloseElfCenterRune();
   }
   /// <summary>
   /// 开启转盘数据请求
   /// </summary>
   public void OpenElfCenterRun()
   {
       StartCoroutine("ElfCenterRuning");
   }
   /// <summary>
   /// 关闭转盘数据请求
   /// </summary>
   public void CloseElfCenterRune()
   {
       StopCoroutine("ElfCenterRuning");
   }
   /// <summary>
   /// 开启计时
   /// </summary>
   public void OpenElfCenterRun1()
   {
       m_StartTime = KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.startTime;
       m_OverTime = KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.overTime;
       StartCoroutine("ElfCenterRuning1");
   }
   /// <summary>
   /// 关闭计时
   /// </summary>
   public void CloseElfCenterRune1()
   {
       StopCoroutine("ElfCenterRuning1");
   }
   /// <summary>
   /// 开启界面更新
   /// </summary>
   public void OpenElfCenterRun2()
   {
       StartCoroutine("ElfCenterRuning2");
   }
   /// <summary>
   /// 关闭界面更新
   /// </summary>
   public void CloseElfCenterRune2()
   {
       StopCoroutine("ElfCenterRuning2");
   }
   /// <summary>
   /// 开启恢复动画
   /// </summary>
   public void OpenElfCenterRun3()
   {
       StartCoroutine("ElfCenterRuning3");
   }
   /// <summary>
   /// 关闭恢复动画
   /// </summary>
   public void CloseElfCenterRune3()
   {
       StopCoroutine("ElfCenterRuning3");
   }
   IEnumerator ElfCenterRuning()
   {
       while(true)
       {
           //自己的数据
           AllianceOperationCS allianceOperation = new AllianceOperationCS();
           // Sends an empty AllianceOperationCS under the wheel protocol id. The loop repeats
           // every 10 seconds until CloseElfCenterRune stops it.
           HttpMgr.HttpCmdRequest(KKNetworkProtocol.ProtocolId.E_RECHARGE_LUCKWHEEL_MSG_7120, allianceOperation, false);   
           yield return new WaitForSeconds(10);
       }
   }
   //转盘活动时间
   IEnumerator ElfCenterRuning1()
   {
       while (true)
       {
           GetWheelTime(m_TimeLabel);
           yield return new WaitForSeconds(1);
       }
   }

   //UpdataMyMesgUI
   IEnumerator ElfCenterRuning2()
   {
       // One-shot: the merge runs once, 5 seconds after the coroutine starts, and the coroutine
       // ends.
       yield return new WaitForSeconds(5);
       UpdataMyMesgUI();
   }

   IEnumerator ElfCenterRuning3()
   {
       yield return new WaitForSeconds(5.5f);
       // After 5.5 seconds, clears the manager's m_texiaoGo flag before ShowTeXiao runs, so
       // ShowTeXiao sees the flag cleared.
       KKSingleton<KKUISystem>.Instance.m_KKluckWheelMgr.m_texiaoGo = false;
       KKSingleton<KKUISystem>.Instance.m_KKluckWheelMgr.ShowTeXiao();
   }

   public void UpdataMyMesgUI()
   {
       int Flag = 0;
       for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_WheeMylMesg.Count; i++)
       {
           Flag = 1;
           int Count = 0;
           string remove = string.Empty;
           // Only counts the shared list and keeps its first entry. Count ends equal to
           // m_WheelMesg.Count.
           for (int j = 0; j < KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Count; j++)
           {
               Count++;
               if (j == 0)
               {
                   remove = KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg[j];
               }
           }
           // Once the shared list holds 27 or more entries, its first entry is removed before each
           // append. From then on the length stays the same.
           if (Count >= 27)
           {
               KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Remove(remove);
               KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Add(KKSingleton<KKUIDataMgr>.Instance.m_WheeMylMesg[i]);
           }
           else
           {
               KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Add(KKSingleton<KKUIDataMgr>.Instance.m_WheeMylMesg[i]);
           }     
    }
       // Flag is 1 only if at least one pending message was merged. An empty pending list causes
       // no redraw and no clear.
       if (Flag == 1)
       {
           KKSingleton<KKUISystem>.Instance.m_KKluckWheelMgr.SetWebUIData2();
           KKSingleton<KKUIDataMgr>.Instance.m_WheeMylMesg.Clear();
       }     
   }


   public void GetWheelTime(UILabel label)
   {
       int nowTime = (int)GetTimeStamp(true);
       // Example: 90061 seconds left gives 1 day, 1 hour, 1 minute and 1 second. A negative value
       // means the activity has ended.
       int TimeHava = m_OverTime - nowTime;
       if (TimeHava >= 0)
       {
           int day = TimeHava / 86400;
           int hour = TimeHava % 86400 / 3600;
           int min = TimeHava % 86400 % 3600 / 60;
           int sec = TimeHava % 86400 % 3600 % 60;
           label.text = String.Format(Localization.Get("ACTIVITY_TITLE_321"), day, hour, min, sec); 
       }
       else
       {
           label.text = (Localization.Get("ACTIVITY_TITLE_329"));
       }
   }
   /// <summary>
   /// Treats the value as milliseconds since the Unix epoch in UTC and returns it in local time.
   /// </summary>
   public static DateTime ToDateTime(long nowTime)
   {
       DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
       TimeSpan toNow = TimeSpan.FromMilliseconds(nowTime);
       dateTimeStart = dateTimeStart.Add(toNow);
       dateTimeStart = dateTimeStart.ToLocalTime();
       return dateTimeStart;
   }

   public static long GetTimeStamp(bool bflag)
   {
       TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
       long ret;
       // True gives seconds, false gives milliseconds since the epoch. Convert.ToInt64 rounds the
       // fraction to the nearest whole number.
       if (bflag)
           ret = Convert.ToInt64(ts.TotalSeconds);
       else
           ret = Convert.ToInt64(ts.TotalMilliseconds);
       return ret;
   }



}
