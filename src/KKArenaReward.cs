/*
 * Builds the arena reward window and fills it with a scrolling list of rank rows. KKArenaReward
 * finds the window's buttons and tip label under the UI system's parent transform.
 * KKArenaRewardMgr registers itself with the UI system, wires the clicks, and adds one row per
 * local PvP rank entry. Each row shows an icon, a name, a score and a level requirement, plus item
 * icons from either the daily or the monthly drop table. Switching between daily and monthly
 * destroys the objects the manager tracks from the previous list and rebuilds the scroll view from
 * prefabs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using protocol;
using LocalDataProto;

/// <summary>
/// Holds references to the reward window's child objects, found by path once when the object is
/// constructed.
/// </summary>
public class KKArenaReward
{

    public GameObject m_CloseButton;
    /// <summary>
    /// Index 0 is the card button, which InitData wires to the daily list, and index 1 is the
    /// crystal button, wired to the monthly list.
    /// </summary>
    public GameObject[] m_Obj = new GameObject[3];
    public Transform[] m_Tran = new Transform[1];
    public UILabel[] m_Label = new UILabel[1];

    public KKArenaReward()
    {
        Transform tran = KKSingleton<KKUISystem>.Instance.parentTran;
        // The window must already be a child named KKArenaReward under the parent transform;
        // otherwise Find returns null and reading .transform throws here.
        Transform newtran = tran.Find("KKArenaReward").transform;

        m_CloseButton = newtran.Find("CloseButton").gameObject;
        m_Obj[0] = newtran.Find("CardButton").gameObject;
        m_Obj[1] = newtran.Find("CrystalButton").gameObject;
        m_Label[0] = newtran.Find("Tip").GetComponent<UILabel>();
    }

    /// <summary>
    /// Yields "KKArenaReward", the same string the constructor looks up, the manager registers
    /// under, and CloseUI passes to DelUI.
    /// </summary>
    public static string UIName
    {
        get
        {
            return typeof(KKArenaReward).Name;
        }
    }
}

public class KKArenaRewardMgr : KKBaseUIMgr
{

    private KKArenaReward m_KKArenaReward;
    /// <summary>
    /// Rows of the current list, keyed by their index in m_PvpDataInfo; ClearUpDataAward destroys
    /// and empties them before each rebuild.
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardIcon = new Dictionary<int, GameObject>();//用来存储实例化的对象
    /// <summary>
    /// Holds the single scroll view under key 0. Dictionary.Add would throw on a second key 0 if
    /// the dictionary were not cleared before the next build.
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardDrag = new Dictionary<int, GameObject>();
    private List<KKLocalRealPvpDataInfo> m_PvpDataInfo = new List<KKLocalRealPvpDataInfo>();

    public KKArenaRewardMgr()
    {
        // Registers under the window's name so the UI system can reach this manager by that name.
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKArenaReward.UIName, this);
    }

    public override void Init()
    {
        // The view must exist before InitData, which reads its buttons and label.
        m_KKArenaReward = new KKArenaReward();
        InitData();
    }
    private void InitData()
    {
        UIEventListener.Get(m_KKArenaReward.m_CloseButton).onClick = OnClickCloseButton;

        UIEventListener.Get(m_KKArenaReward.m_Obj[0]).onClick = OnClickDayAwardsButton;

        UIEventListener.Get(m_KKArenaReward.m_Obj[1]).onClick = OnClickMonthAwardsButton;

        m_KKArenaReward.m_Label[0].text = Localization.Get("ARENA_TITLE_19");

        // The list is read once here. Every later daily or monthly rebuild iterates this same
        // cached list.
        m_PvpDataInfo = KKRealPvpDataMgr.SharedInstance().GetLocalPvpInfoList();

        SwtAwardList(1);//默认显示天奖励
    }

    /// <summary>
    /// A style of 1 selects each entry's daily drop id; any other value, such as the 2 from the
    /// month button, selects the monthly drop id.
    /// </summary>
    private void SwtAwardList(int style)
    {
        // Runs before the null check below, so if any prefab or the window is missing, the old
        // list is still removed and no new one is built.
        ClearUpDataAward();//清空数据
        GameObject KKRegion = KKSingleton<KKUISystem>.Instance.parentTran.Find("KKArenaReward").gameObject;//获取父节点
        GameObject KKPvpReward = Resources.Load("Windows/KKPvpRewardSub") as GameObject;//获取子节点
        GameObject KKItemIcon = Resources.Load("Windows/KKItemIcon") as GameObject;//获取孙节点
        GameObject KKScrollView = Resources.Load("Windows/KKScrollViewVertical") as GameObject;//滑动节点

        if (KKRegion != null && KKPvpReward != null && KKItemIcon != null && KKScrollView != null)
        {
            GameObject KKDrag = KKSingleton<KKUISystem>.Instance.InstantiateObject(KKScrollView, KKRegion.transform);//实例化一个滑动列表
            KKDrag.transform.localPosition = new Vector3(-146, 235, 0);
            KKDrag.transform.GetComponent<UIPanel>().clipRange = new Vector4(122, -320, 878, 376);
            KKDrag.transform.GetComponent<UIPanel>().depth = 101;
            // Tracked so the next ClearUpDataAward destroys the scroll view together with the rows
            // inside it.
            m_DicAwardDrag.Add(0, KKDrag);
            for (int i = 0; i < m_PvpDataInfo.Count; i++)
            {
                GameObject KKRegionSub = KKSingleton<KKUISystem>.Instance.InstantiateObject(KKPvpReward, KKDrag.transform.Find("Grid").transform);//实例化一个子键
                // Rows step 110 units down from y = -206: row 0 at -206, row 1 at -316, row 2 at
                // -426.
                KKRegionSub.transform.localPosition = new Vector3(65, -206 - 110 * i, 0);

                // Icons are chosen by 1-based list position, so the first entry loads
                // real_pvp_icon_1 and the third loads real_pvp_icon_3.
                string imgPath = "Texture/RealPvp/real_pvp_icon_" + (i + 1);
                KKRegionSub.transform.Find("Icon").GetComponent<UITexture>().mainTexture = Resources.Load(imgPath, typeof(Texture2D)) as Texture2D;
                KKRegionSub.transform.Find("Icon").GetComponent<UITexture>().MakePixelPerfect();
                KKRegionSub.transform.Find("Icon/Name").GetComponent<UILabel>().text = m_PvpDataInfo[i].m_name + Localization.Get("ARENA_TITLE_21");
                KKRegionSub.transform.Find("NeedJifen").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_23") + " " + m_PvpDataInfo[i].m_minScore;
                // A required level of 0 shows the ARENA_TITLE_26 text in place of a number.
                if (m_PvpDataInfo[i].m_rankNeedLv == 0)
                {
                    KKRegionSub.transform.Find("NeedLv").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_22") + " " + Localization.Get("ARENA_TITLE_26");
                }
                else
                {
                    KKRegionSub.transform.Find("NeedLv").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_22") + " " + m_PvpDataInfo[i].m_rankNeedLv;
                }
                KKLocalItemDrop dropInfo = new KKLocalItemDrop();
                if (style == 1)
                {
                    dropInfo = KKItemDataMgr.SharedInstance().GetDropInfo(m_PvpDataInfo[i].m_dailyDropId);
                }
                else
                {
                    dropInfo = KKItemDataMgr.SharedInstance().GetDropInfo(m_PvpDataInfo[i].m_monthDropId);
                }

                Transform KKRegionPos = KKRegionSub.transform.Find("RewardPos").transform;
                // One icon per drop entry, placed 80 units apart from x = -108: -108, -28, 52, and
                // so on.
                for (int j = 0; j < dropInfo.m_dropInfoList.Count; j++)
                {
                    GameObject KKItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(KKItemIcon, KKRegionSub.transform.Find("View/Grid").transform);
                    KKItem.transform.localPosition = new Vector3(-108 + j * 80, -5, 0);
                    KKRegnRun reWard = KKItem.transform.GetComponent<KKRegnRun>();
                    KKItem.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                    reWard.Create(dropInfo.m_dropInfoList[j].m_itemId);
                    // The amount label is found under the child name "UIItemIconSet(Clone)", so
                    // this depends on Create having added that child to the icon.
                    KKItem.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = dropInfo.m_dropInfoList[j].m_amount.ToString();
                }

                m_DicAwardIcon.Add(i, KKRegionSub);
            }
        }
    }
    //显示天的奖励列表
    private void OnClickDayAwardsButton(GameObject obj)
    {
        SwtAwardList(1);
    }

    //显示月的奖励列表
    private void OnClickMonthAwardsButton(GameObject obj)
    {
        SwtAwardList(2);
    }
    /// <summary>
    /// The null checks skip entries that are already destroyed, because Unity's overloaded equality
    /// reports a destroyed object as null. Destroy is deferred to the end of the frame, so the old
    /// objects still exist while the new list is built in the same frame.
    /// </summary>
    private void ClearUpDataAward()
    {

        foreach (int key in m_DicAwardIcon.Keys)
        {
            if (m_DicAwardIcon[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAwardIcon[key]);
            }
        }
        foreach (int key in m_DicAwardDrag.Keys)
        {
            if (m_DicAwardDrag[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAwardDrag[key]);
            }
        }
        m_DicAwardIcon.Clear();
        m_DicAwardDrag.Clear();
    }

    private void OnClickCloseButton(GameObject obj)
    {
        CloseUI();
    }

    /// <summary>
    /// The window is removed by name through the UI system, not by destroying the objects directly.
    /// </summary>
    public void CloseUI()
    {
        KKSingleton<KKUISystem>.Instance.DelUI("KKArenaReward");
    }

    public override void Close()
    {

    }

}
