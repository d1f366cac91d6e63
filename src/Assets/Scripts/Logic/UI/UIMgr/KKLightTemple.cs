/*
 * Runs a three-column shop panel. It fills the tip, free-count and button labels for the Left and
 * Between columns from shared shop data under keys 0 and 2, and ticks their cooldown clocks once a
 * second. Every five seconds it moves each column's scrolling grid on to the next item. Awake and
 * OnEnable both call InitUI, which caches labels, grids and column roots and hands each grid's
 * onCenter event to the light-temple manager. Each carousel step clones the next item template
 * into the grid, registers it with the manager, raises m_bGoMove and, after 0.4 seconds,
 * m_bGoMoveing.
 */
using System;
using System.Collections;
using UnityEngine;

public class KKLightTempleRun : MonoBehaviour
{
    /// <summary>
    /// Indices 0-2 are the Left column's countdown tip, free-count tip and button number, and 3-5
    /// are the same for Between, so SetTimeGo reaches them as objStyle*3 plus an offset.
    /// </summary>
    UILabel[] m_Label = new UILabel[6];
    /// <summary>
    /// One centering grid per column (Left, Between, Right), whose centered child Runing1 reads on
    /// each cycle.
    /// </summary>
    UICenterOnChild[] m_UICenterOnChild = new UICenterOnChild[3];
    int[] m_GoToLeftRight = new int[3];
    /// <summary>
    /// Gate for Runing1: CloseRun1 clears it, so the first pass after a restart skips every column,
    /// and Runing1 sets it only after its five-second wait.
    /// </summary>
    bool[] m_bGoToLeftRight = new bool[1];
    /// <summary>
    /// Column roots whose direct children, named by item number, are the templates cloned for the
    /// next item.
    /// </summary>
    GameObject[] m_Obj = new GameObject[3];
    /// <summary>
    /// Grid transforms that clones are parented to and searched by name when centering.
    /// </summary>
    Transform[] m_Tran = new Transform[3];
    /// <summary>
    /// Labels must be cached before InitUI writes them. On first activation Unity runs Awake and
    /// then OnEnable, so InitUI runs twice and reassigns the same references and texts.
    /// </summary>
    private void Awake()
    {
        m_Label[0] = transform.Find("Body/Left/Bg/Tip1").GetComponent<UILabel>();
        m_Label[1] = transform.Find("Body/Left/Bg/Tip2").GetComponent<UILabel>();
        m_Label[2] = transform.Find("Body/Left/OneBtn/Num").GetComponent<UILabel>();
        m_Label[3] = transform.Find("Body/Between/Bg/Tip1").GetComponent<UILabel>();
        m_Label[4] = transform.Find("Body/Between/Bg/Tip2").GetComponent<UILabel>();
        m_Label[5] = transform.Find("Body/Between/OneBtn/Num").GetComponent<UILabel>();
        InitUI();
    }
    /// <summary>
    /// Writes the label text from shop data, then looks up the grids and roots and wires each
    /// grid's onCenter to the manager's matching callback. The clocks read 00:00:00 until the first
    /// SetTimeGo tick replaces them.
    /// </summary>
    void InitUI()
    {
        m_GoToLeftRight[0] = m_GoToLeftRight[1] = m_GoToLeftRight[2] = 1;
        foreach (var value in KKSingleton<KKUISystem>.Instance.m_ShopClickDate.Keys)
        {
            // Shop key 0 feeds the Left labels and key 2 the Between labels; other keys are
            // ignored, and the Right column has no labels here.
            if (value == 0)
            {
                m_Label[0].text = "00:00:00 " + Localization.Get("KKLIGHTTEMPLE_TITLE_17");
                m_Label[1].text = Localization.Get("KKLIGHTTEMPLE_TITLE_18") + " " + KKSingleton<KKUISystem>.Instance.m_ShopClickDate[value].freeCount.ToString() + "/" + KKSingleton<KKUISystem>.Instance.m_ShopClickDate[value].totalFreeTimes.ToString();
                m_Label[2].text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[value].expendCount.ToString();
            }
            else if (value == 2)
            {
                m_Label[3].text = "00:00:00 " + Localization.Get("KKLIGHTTEMPLE_TITLE_17");
                m_Label[4].text = Localization.Get("KKLIGHTTEMPLE_TITLE_18") + " " + KKSingleton<KKUISystem>.Instance.m_ShopClickDate[value].freeCount.ToString() + "/" + KKSingleton<KKUISystem>.Instance.m_ShopClickDate[value].totalFreeTimes.ToString();
                m_Label[5].text = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[value].expendCount.ToString();
            }
        }
        m_UICenterOnChild[0] = transform.Find("Body/Left/View/Grid").GetComponent<UICenterOnChild>();
        m_UICenterOnChild[1] = transform.Find("Body/Between/View/Grid").GetComponent<UICenterOnChild>();
        m_UICenterOnChild[2] = transform.Find("Body/Right/View/Grid").GetComponent<UICenterOnChild>();
        m_Obj[0] = transform.Find("Body/Left").gameObject;
        m_Obj[1] = transform.Find("Body/Between").gameObject;
        m_Obj[2] = transform.Find("Body/Right").gameObject;
        m_Tran[0] = transform.Find("Body/Left/View/Grid").transform;
        m_Tran[1] = transform.Find("Body/Between/View/Grid").transform;
        m_Tran[2] = transform.Find("Body/Right/View/Grid").transform;
        // Plain assignment replaces any earlier handler instead of adding one, so repeated InitUI
        // calls never stack callbacks.
        m_UICenterOnChild[0].onCenter = KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.UICenterOneFinished;
        m_UICenterOnChild[1].onCenter = KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.UICenterTwoFinished;
        m_UICenterOnChild[2].onCenter = KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.UICenterThreeFinished;
    }
    /// <summary>
    /// Each coroutine is stopped before it is started, so re-enabling never leaves two copies
    /// looping. CloseRun1 also clears the gate, which puts the first carousel step five seconds
    /// out.
    /// </summary>
    void OnEnable()
    {
        InitUI();
        CloseRun();
        OpenRun();
        CloseRun1();
        OpenRun1();
    }
    /// <summary>
    /// Starting by string name is what lets the matching StopCoroutine(string) calls stop these
    /// coroutines.
    /// </summary>
    public void OpenRun()
    {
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
        m_bGoToLeftRight[0] = false;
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
    /// <summary>
    /// Refreshes both countdowns once a second while the component stays enabled.
    /// </summary>
    IEnumerator Runing()
    {
        while(true)
        {
            SetTimeGo(0);
            SetTimeGo(1);
            yield return new WaitForSeconds(1);
        }
    }
    /// <summary>
    /// Every five seconds, for each column whose grid has a centered child, clones the next item to
    /// its right and centers on it, wrapping back to item 1 after the last.
    /// </summary>
    IEnumerator Runing1()
    {
        while(true)
        {
            if (m_UICenterOnChild[0] != null && m_UICenterOnChild[0].centeredObject != null && m_bGoToLeftRight[0])
            {
                // Restarting Runing2 resets its 0.4-second delay, so m_bGoMoveing is raised 0.4
                // seconds after the latest step.
                CloseRun2();
                OpenRun2();
                KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_bGoMove = true;
                // Grid children must be named with integers, since int.Parse throws on any other
                // name.
                int ItemOne = int.Parse(m_UICenterOnChild[0].centeredObject.name);
                // When the last item, m_ItemNumOne, is centered, the sequence wraps: the template
                // named 1 is cloned and SetShowItem gets index 0.
                if (ItemOne == KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_ItemNumOne)
                {
                    var Obj = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_Obj[0].transform.Find("1").gameObject, m_Tran[0]);
                    KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.SetShowItem(1, Obj, 0);
                    // The clone sits 260 units right of the centered item, so CenterOn scrolls one
                    // slot. For example, a centered item 3 at x=520 gives clone 4 at x=780.
                    Obj.transform.localPosition = new Vector3(m_UICenterOnChild[0].centeredObject.transform.localPosition.x + 260f, 0f, 0f);
                    Obj.name = "1";
                    Obj.SetActive(true);
                    KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_ShowPetLeft_Right[1] = Obj;
                    m_UICenterOnChild[0].CenterOn(m_Tran[0].Find("1").transform);
                }
                else
                {
                    // Otherwise item n+1 is cloned and SetShowItem gets n. For example, a centered
                    // 3 clones template 4 and passes 3.
                    var Obj = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_Obj[0].transform.Find((ItemOne + 1).ToString()).gameObject, m_Tran[0]);
                    KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.SetShowItem(1, Obj, ItemOne);
                    Obj.transform.localPosition = new Vector3(m_UICenterOnChild[0].centeredObject.transform.localPosition.x + 260f, 0f, 0f);
                    Obj.name = (ItemOne + 1).ToString();
                    Obj.SetActive(true);
                    KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_ShowPetLeft_Right[ItemOne + 1] = Obj;
                    m_UICenterOnChild[0].CenterOn(m_Tran[0].Find((ItemOne + 1).ToString()).transform);
                }
            }
            // Same step for the Between grid, checked against m_ItemNumTwo and stored in
            // m_ShowPetBetween_Right.
            if (m_UICenterOnChild[1] != null && m_UICenterOnChild[1].centeredObject != null && m_bGoToLeftRight[0])
            {
                CloseRun2();
                OpenRun2();
                KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_bGoMove = true;
                int ItemTwo = int.Parse(m_UICenterOnChild[1].centeredObject.name);
                if (ItemTwo == KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_ItemNumTwo)
                {
                    var Obj = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_Obj[1].transform.Find("1").gameObject, m_Tran[1]);
                    KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.SetShowItem(2, Obj, 0);
                    Obj.transform.localPosition = new Vector3(m_UICenterOnChild[1].centeredObject.transform.localPosition.x + 260f, 0f, 0f);
                    Obj.name = "1";
                    Obj.SetActive(true);
                    KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_ShowPetBetween_Right[1] = Obj;
                    m_UICenterOnChild[1].CenterOn(m_Tran[1].Find("1").transform);
                }
                else
                {
                    var Obj = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_Obj[1].transform.Find((ItemTwo + 1).ToString()).gameObject, m_Tran[1]);
                    KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.SetShowItem(2, Obj, ItemTwo);
                    Obj.transform.localPosition = new Vector3(m_UICenterOnChild[1].centeredObject.transform.localPosition.x + 260f, 0f, 0f);
                    Obj.name = (ItemTwo + 1).ToString();
                    Obj.SetActive(true);
                    KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_ShowPetBetween_Right[ItemTwo + 1] = Obj;
                    m_UICenterOnChild[1].CenterOn(m_Tran[1].Find((ItemTwo + 1).ToString()).transform);
                }
            }
            // Same step for the Right grid, using m_ItemNumThree and m_ShowPetRight_Right.
            if (m_UICenterOnChild[2] != null && m_UICenterOnChild[2].centeredObject != null && m_bGoToLeftRight[0])
            {
                CloseRun2();
                OpenRun2();
                KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_bGoMove = true;
                int ItemThree = int.Parse(m_UICenterOnChild[2].centeredObject.name);
                if (ItemThree == KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_ItemNumThree)
                {
                    var Obj = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_Obj[2].transform.Find("1").gameObject, m_Tran[2]);
                    KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.SetShowItem(3, Obj, 0);
                    Obj.transform.localPosition = new Vector3(m_UICenterOnChild[2].centeredObject.transform.localPosition.x + 260f, 0f, 0f);
                    Obj.name = "1";
                    Obj.SetActive(true);
                    KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_ShowPetRight_Right[1] = Obj;
                    m_UICenterOnChild[2].CenterOn(m_Tran[2].Find("1").transform);
                }
                else
                {
                    var Obj = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_Obj[2].transform.Find((ItemThree + 1).ToString()).gameObject, m_Tran[2]);
                    KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.SetShowItem(3, Obj, ItemThree);
                    Obj.transform.localPosition = new Vector3(m_UICenterOnChild[2].centeredObject.transform.localPosition.x + 260f, 0f, 0f);
                    Obj.name = (ItemThree + 1).ToString();
                    Obj.SetActive(true);
                    KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_ShowPetRight_Right[ItemThree + 1] = Obj;
                    m_UICenterOnChild[2].CenterOn(m_Tran[2].Find((ItemThree + 1).ToString()).transform);
                }
            }
            yield return new WaitForSeconds(5);
            // Set after the wait, so the first pass of a fresh run does nothing and every later
            // pass advances.
            m_bGoToLeftRight[0] = true;
        }
    }
    /// <summary>
    /// Runs once: raises the manager's m_bGoMoveing flag 0.4 seconds after it starts.
    /// </summary>
    IEnumerator Runing2()
    {
        yield return new WaitForSeconds(0.4f);
        KKSingleton<KKUISystem>.Instance.m_KKLightTempleMgr.m_bGoMoveing = true;
    }
    /// <summary>
    /// objStyle 0 or 1 picks shop key objStyle*2 (0 or 2) and label block objStyle*3 (0 or 3).
    /// </summary>
    private void SetTimeGo(int objStyle)
    {
        // Time since the last draw, with prevTime taken as epoch milliseconds converted to local
        // time by ToDateTime. DateTime subtraction ignores Kind, so both sides must be in the same
        // zone for the result to hold.
        var dateTime = KKServerTime.getInstance().GetServerDateTime() - ToDateTime(KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle*2].prevTime);
        int numTime = KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle*2].cooldownTime;
        int numTimeBuff = (int)dateTime.TotalSeconds;
        // Remaining seconds, clamped at zero. For example, cooldownTime 3600 with 1000 seconds
        // elapsed leaves 2600.
        long numTimeBuffs = (numTime - numTimeBuff);
        numTimeBuffs = numTimeBuffs > 0 ? numTimeBuffs : 0;
        // When the cooldown has run out and free draws remain, the button label shows the TITLE_20
        // text in place of the cost.
        if (numTimeBuffs <= 0 && KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle*2].freeCount > 0)
        {
            m_Label[objStyle * 3 + 2].text = Localization.Get("KKLIGHTTEMPLE_TITLE_20");
        }
        TimeSpan newTime = TimeSpan.FromSeconds(numTimeBuffs);
        // TotalHours folds whole days into the hour field, so 2600 prints 00:43:20 and 90000
        // prints 25:00:00.
        m_Label[objStyle*3].text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)newTime.TotalHours, newTime.Minutes, newTime.Seconds) + " " + Localization.Get("KKLIGHTTEMPLE_TITLE_17");
        // The Between column shows 0 or 1 free draws based on the cooldown alone, not on
        // freeCount.
        if (objStyle == 1)
        {
            if (numTimeBuffs > 0)
            {
                m_Label[objStyle * 3 + 1].text = Localization.Get("KKLIGHTTEMPLE_TITLE_18") + " 0/" + KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle*2].totalFreeTimes.ToString();
            }
            else
            {
                m_Label[objStyle * 3 + 1].text = Localization.Get("KKLIGHTTEMPLE_TITLE_18") + " 1/" + KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle * 2].totalFreeTimes.ToString();
            }
        } else
        {
            m_Label[objStyle*3 + 1].text = Localization.Get("KKLIGHTTEMPLE_TITLE_18") + " " + KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle*2].freeCount.ToString() + "/" + KKSingleton<KKUISystem>.Instance.m_ShopClickDate[objStyle*2].totalFreeTimes.ToString();
        }
    }
    /// <summary>
    /// Converts milliseconds since the Unix epoch (UTC) to local time. For example, 86400000 is one
    /// day after the epoch, then shifted into the device's zone.
    /// </summary>
    public static DateTime ToDateTime(long nowTime)
    {
        DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        TimeSpan toNow = TimeSpan.FromMilliseconds(nowTime);
        dtStart = dtStart + toNow;
        dtStart = dtStart.ToLocalTime();
        return dtStart;
    }
}
