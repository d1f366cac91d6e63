/*
 * Plays timed lottery-result sequences as coroutines, which the paired Open/Close methods start
 * and stop by name. Each coroutine reads and changes state held by managers on the KKUISystem
 * singleton. Runing resets the result background and data after a delay. Runing1 reveals ten-draw
 * icons one at a time, then fades the currency panel in. Runing2 opens a get-character window for
 * the single-draw pet, then marks the result as closable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class KKLotteryResultRun : MonoBehaviour {

    public float m_TenSpeed = 0.25f;  //展示10连的时间间隔
    void Awake() { 
    }
	
    void OnEnable()
    {
        
	}

    public void OpenRun()
    {
        // Started by string name so that StopCoroutine with the same string in CloseRun can stop
        // it; the two name strings must match exactly.
        StartCoroutine("Runing");
    }

    public void CloseRun()
    {
        StopCoroutine("Runing");
    }

    public void OpenRun1()
    {
        StartCoroutine("Runing1");
    }

    public void CloseRun1()
    {
        StopCoroutine("Runing1");
    }

    public void OpenRun2()
    {
        StartCoroutine("Runing2");
    }

    public void CloseRun2()
    {
        StopCoroutine("Runing2");
    }

    IEnumerator Runing()
    {
        yield return new WaitForSeconds(3.5f);
        KKSingleton<KKUISystem>.Instance.m_KKLotteryResultMgr.SetBgUI();
        KKSingleton<KKUISystem>.Instance.m_KKLotteryResultMgr.ClearDictionaryDate();
    }

    IEnumerator Runing1()
    {
        // Reset at the start of every run, so an inspector value is overwritten; it is read again
        // on each pass, so changing it mid-run changes the later gaps.
        m_TenSpeed = 0.25f;
        int Num = 0;
        do
        {
            // Num advances only when a key equal to it exists, so icons appear in key order 0, 1,
            // 2 and so on, one per wait; the loop ends after eleven reveals.
            foreach (int Key in KKSingleton<KKUISystem>.Instance.m_KKLotteryResultMgr.m_DicObjIcon_Tens.Keys)
            {
                if (Key == Num)
                {
                    KKSingleton<KKUISystem>.Instance.AddTweenSprintNew(KKSingleton<KKUISystem>.Instance.m_KKLotteryResultMgr.m_DicObjIcon_Tens[Key], 0.2f, new Vector3(2f, 2f, 2f), new Vector3(1f, 1f, 1f));
                    KKSingleton<KKUISystem>.Instance.m_KKLotteryResultMgr.m_DicObjIcon_Tens[Key].SetActive(true);
                    Num++;
                    break;
                }
            }
            yield return new WaitForSeconds(m_TenSpeed);
        } while (Num < 11);
        Messenger.Broadcast<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, false);
        GameObject Currency = GameObject.Find("CurrencyUIRoot");
        // Set to 0 so the tween added next can fade the panel up to m_toAlpha 1 over m_time 1.
        Currency.GetComponent<UIPanel>().alpha = 0f;
        NGUIPanelTweenAlpha CS_PanelTween_Currency =Currency.AddComponent<NGUIPanelTweenAlpha>();
        CS_PanelTween_Currency.m_toAlpha = 1f;
        CS_PanelTween_Currency.m_time = 1f;
        CS_PanelTween_Currency.m_uiPanelCS = Currency.GetComponent<UIPanel>();
        KKSingleton<KKUISystem>.Instance.m_KKLotteryResultMgr.SetUIData();
        foreach (int Key in KKSingleton<KKUISystem>.Instance.m_KKLotteryResultMgr.m_DicObjIcon_Ten.Keys)
        {
            // This uses m_DicObjIcon_Ten, not the m_DicObjIcon_Tens dictionary revealed above, and
            // removes each icon's TX child.
            UnityEngine.GameObject.Destroy(KKSingleton<KKUISystem>.Instance.m_KKLotteryResultMgr.m_DicObjIcon_Ten[Key].transform.Find("TX").gameObject);
        }
    }

    IEnumerator Runing2()
    {
        yield return new WaitForSeconds(1.0f);
        foreach (long Key in KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_DicCardOne.Keys)
        {
            if (Key == KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgOne.petId)
            {
                string str = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(Key).m_name;
                // The card whose key matches the single-draw petId is shown with its character
                // name, and the window's two choices call YesChangName or NoChangName.
                KKGetCharacterWindow.Create(KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_DicCardOne[Key],
                    str, YesChangName, NoChangName);
            }
        }
        yield return new WaitForSeconds(2.0f);
        // Runs only after the window is created and two more seconds pass, so the result cannot be
        // closed earlier by this path.
        KKSingleton<KKUISystem>.Instance.m_KKLotteryResultMgr.m_Close = true;
    }

    void SetTimeGo(int objStyle)
    {
    }

    //毫秒时间戳转本地时间
    public static DateTime ToDateTime(long nowTime)
    {
        // The value is treated as milliseconds since the UTC Unix epoch; for example, 86,400,000
        // adds one day before conversion to the local zone.
        DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);//UTC标准时区
        TimeSpan toNow = TimeSpan.FromMilliseconds(nowTime); //得到时间差，转化为毫秒
        dtStart += toNow;
        dtStart = dtStart.ToLocalTime();//本地时区
        return dtStart;
    }

    //点击取名随机
    private void YesChangName()
    {
    }

    //点击不取名折换材料
    private void NoChangName()
    {
        foreach (int Key in KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_DicCardOne.Keys)
        {
            if (Key == KKSingleton<KKUIDataMgr>.Instance.m_LotteryMsgOne.petId)
            {
                // This matches the card with the same petId test as Runing2, so declining removes
                // exactly the card that was offered.
                KKCharacterDataMgr.SharedInstance().RemovePbCard(Key);
            }
        }
    }
}
