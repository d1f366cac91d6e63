/*
 * Singleton component that drives timed UI pieces. While shop mode is on and a VIP panel has been
 * given, each Update reads the page centered in the shop's horizontal grid and writes it to the
 * shop manager. It then shows or hides the arrow buttons and relabels the title and arrows.
 * Activity and back-attack events arrive as integer codes through Messenger and are dispatched by
 * MesgData. Enabling or disabling the component sets the UI system's m_bResp flag. Helpers format
 * a countdown and convert epoch milliseconds to local time.
 */
using System;
using UnityEngine;

public class KKUISystemRun : KKMonoSingleton<KKUISystemRun>
{
    bool m_bKKArena;
    public bool m_bScreenGo = true;
    bool m_bkkShop;
    GameObject m_ShopVipObj;
    int m_VipPages = 0;
    public bool m_bActivityIngData_1;
    public bool m_bActivityIngData_2;
    public bool m_bActivityIngData_3;

    public bool m_bStar;

    public static bool m_BackAttack = false;

    public bool m_LightOneCradGet;
    public bool m_LightOneCradGet_1;
    public bool m_LightOneCradGet_2;

    public int m_starRoto;
    public int m_starRoto_1;

    /// <summary>
    /// Two label and time slots filled by SetArenaRun; Awake clears both.
    /// </summary>
    UILabel[] m_RunLabel = new UILabel[2];
    int[] m_RunLabelTime = new int[2];

    public UILabel m_BackAttackLable;
    public UILabel m_BackAttackLable_1;

    public int m_BackAllTime;

    public int m_BackAttack_1;

    public string m_AllHours = "00";
    public string m_AllMinutes = "00";
    public string m_Seconds = "00";

    public long m_BackOldTime;

    void Awake()
    {
        m_bKKArena = false;
        m_bkkShop = false;
        m_bStar = false;
        m_bScreenGo = true;
        m_bActivityIngData_1 = false;
        m_bActivityIngData_2 = false;
        m_bActivityIngData_3 = false;
        m_VipPages = 0;

        for (int i = 0; i < 2; i++)
        {  
            m_RunLabel[i] = null;
            m_RunLabelTime[i] = 0;
        }
    }

    void Update()
    {
		if(m_bkkShop && m_ShopVipObj != null)
		{
			// The centered child's name is parsed as the page number, so grid children must be
			// named with integers, otherwise int.Parse throws.
			UICenterOnChild scorll = KKSingleton<KKUISystem>.Instance.parentTran.Find("KKShop/KKShopVipTip/KKScrollViewHorizontal/Grid").GetComponent<UICenterOnChild>();
			if(scorll.centeredObject != null)
			{
				KKSingleton<KKUISystem>.Instance.m_KKShopMgr.m_VipPage = int.Parse(scorll.centeredObject.name);
			}

			m_VipPages = KKSingleton<KKUISystem>.Instance.m_KKShopMgr.m_VipPage;

			// Pages run from 0 to 14. Page 0 hides the left arrow, page 14 hides the right arrow,
			// and pages in between show both.
			if(m_VipPages == 0)
			{
				m_ShopVipObj.transform.Find("LeftButton").gameObject.SetActive(false);
			}
			else if(m_VipPages > 0 && m_VipPages < 14)
			{
				m_ShopVipObj.transform.Find("LeftButton").gameObject.SetActive(true);
				m_ShopVipObj.transform.Find("RightButton").gameObject.SetActive(true);
			}

			if(m_VipPages == 14)
			{
				m_ShopVipObj.transform.Find("RightButton").gameObject.SetActive(false);
			}

            // The level shown is page + 1, so page 3 shows "VIP 4". The left arrow then names the
            // page value (level 3) and the right arrow names page + 2 (level 5).
            m_ShopVipObj.transform.Find("Title/ButtonName").GetComponent<UILabel>().text = "VIP " + (m_VipPages + 1).ToString() + " " + Localization.Get("SHOP_TITLE_4");

            if (m_VipPages != 0)
            {
                m_ShopVipObj.transform.Find("LeftButton/Name").GetComponent<UILabel>().text = Localization.Get("SHOP_TITLE_2") + m_VipPages.ToString();
            }

            if (m_VipPages != 14)
            {
                m_ShopVipObj.transform.Find("RightButton/Name").GetComponent<UILabel>().text = Localization.Get("SHOP_TITLE_2") + (m_VipPages + 2).ToString();
            }
		}
    }

    void OnEnable()
    {
        // m_bResp stays true only while this component is enabled; OnDisable clears it.
        KKSingleton<KKUISystem>.Instance.m_bResp = true;
    }

    void OnDisable()
    {
        KKSingleton<KKUISystem>.Instance.m_bResp = false;
    }

    void OnDestroy()
    { 
    }

    public void SetArenaRun(bool Stat, UILabel label1, UILabel label2, int Time1, int Time2)
    {
        m_bKKArena = Stat;
        m_RunLabel[0] = label1;
        m_RunLabel[1] = label2;
        m_RunLabelTime[0] = Time1;
        m_RunLabelTime[1] = Time2;
    }

    public void SetShopRun(bool Stat, GameObject obj)
    {
        m_bkkShop = Stat;
        m_ShopVipObj = obj;
    }

    /// <summary>
    /// Activity and back-attack codes share MesgData but are registered under separate message IDs,
    /// so each must be removed with its matching Remove method.
    /// </summary>
    public void AddMegLister()
    {
        Messenger.AddListener<int>(KKMacro.CST_ACTIVITYMGR_DATA, MesgData);
    }

    public void AddMegListerBackAttack()
    {
        Messenger.AddListener<int>(KKMacro.CST_BACKATTACK_DATA, MesgData);
    }

    public void RemoveMegLister()
    {
        Messenger.RemoveListener<int>(KKMacro.CST_ACTIVITYMGR_DATA, MesgData);
    }

    public void RemoveMegListerBackAttack()
    {
        Messenger.RemoveListener<int>(KKMacro.CST_BACKATTACK_DATA, MesgData);
    }

    /// <summary>
    /// Codes 101 to 105 act on the activity manager or m_bStar. Codes 201 and 202 end back-attack
    /// handling, and both remove that listener.
    /// </summary>
    private void MesgData(int msgCntx)
    {
        switch (msgCntx)
        {
            case 101:
                {
                    KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.CloseBzUi();
                }
                break;
            case 102:
                {
                    KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.GoZd();
                }
                break;
            case 103:
                {
                }
                break;
            case 104:
                {
                    m_bStar = false;
                }
                break;
            case 105:
                {
                     m_bStar = true;
                }
                break;
            case 201:
                {


					// Only when the mailbox attack window exists is it destroyed, closed through
					// the window manager and m_BackAttack_1 set to 2. The listener is removed
					// either way.
					if(KKSingleton<KKUISystem>.Instance.parentTran.Find("KKMailboxAttack"))
					{
						Destroy(KKSingleton<KKUISystem>.Instance.parentTran.Find("KKMailboxAttack").gameObject);
						KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_MAILBOXMGRATTACK);
						m_BackAttack = false;

						m_BackAttack_1 = 2;
					}
                    RemoveMegListerBackAttack();
                }
                break;
            case 202:
                {
                    RemoveMegListerBackAttack();
                     // Code 202 marks the back-attack result as 1 without touching any window.
                     m_BackAttack_1 = 1;
                }
                break;
        }
    }

    public bool GetIsGame()
    {
       return gameObject.active;
    }

    /// <summary>
    /// Formats a count of seconds as HH:MM:SS, padding each part to at least two digits and also
    /// storing the parts in the public fields. For example, 3725 gives 3725/3600 = 1 hour,
    /// 3725%3600/60 = 2 minutes and 5 seconds, so the result is "01:02:05". Hours above 99 keep all
    /// their digits. A negative input returns null and leaves the fields unchanged.
    /// </summary>
    public string GetDJS(int Alltime)
    {
        if (Alltime >= 0)
        {
            if (Alltime / 3600 > 0)
            {
                m_AllHours = (Alltime / 3600).ToString();
            }
            else
            {
                m_AllHours = "00";
            }

            if (Alltime % 3600 / 60 > 0)
            {
                m_AllMinutes = (Alltime % 3600 / 60).ToString();
                m_Seconds = (Alltime % 3600 % 60).ToString();
            }
            else
            {
                m_AllMinutes = "00";
                m_Seconds = (Alltime % 3600 % 60).ToString();
            }

            if (m_AllHours.Length < 2)
            {
                m_AllHours = "0" + m_AllHours;
            }
            if (m_AllMinutes.Length < 2)
            {
                m_AllMinutes = "0" + m_AllMinutes;
            }
            if (m_Seconds.Length < 2)
            {
                m_Seconds = "0" + m_Seconds;
            }
            return m_AllHours + ":" + m_AllMinutes + ":" + m_Seconds;

        }

        return null;
    }

    /// <summary>
    /// Treats nowTime as milliseconds since the Unix epoch in UTC and converts the result to local
    /// time; for example, 3600000 is one hour after the epoch, shown in the local zone.
    /// </summary>
    public static DateTime ToDateTimes(long nowTime)
    {
        DateTime st = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        TimeSpan toNow = TimeSpan.FromMilliseconds(nowTime);
        st = st.Add(toNow);
        st = st.ToLocalTime();
        return st;
    }
}
