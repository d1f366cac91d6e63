/*
 * Drives the guild ranking window: it registers itself with KKUISystem, wires the close button and
 * four filter buttons, and rebuilds the ranking list from KKUIDataMgr. Two fields choose the data:
 * m_RankStyle_1 is matched against a ranking's getType and m_RankStyle against its scope. Each
 * filter button sets one of these fields and then calls SetWebUIData. Every rebuild first destroys
 * the rows from the last one, then makes a scroll view and fills its grid with one row per
 * matching entry. Init must run first, since the control references come from the KKGuildRank it
 * creates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class KKGuildRankMgr : KKBaseUIMgr
{
    private KKGuildRank    m_KKGuildRank;
    /// <summary>
    /// Scope filter compared with each ranking's scope: the LocalRank button sets 0 and the AllRank
    /// button sets 1. A value of 1 also switches rows to the Name3 plus server layout.
    /// </summary>
    private int            m_RankStyle = 0;
    /// <summary>
    /// Type filter compared with each ranking's getType: the ReanlPvp button sets 1 and the Pvp
    /// button sets 2. It also decides which tip is shown.
    /// </summary>
    private int            m_RankStyle_1 = 1;
    /// <summary>
    /// Holds the scroll view made by AddScrollView; the grid rows are its descendants, so
    /// destroying it removes them as well.
    /// </summary>
    private Dictionary<int, GameObject> m_DicObjIcon1 = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_DicObjIcon2 = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_DicObjIcon3 = new Dictionary<int, GameObject>();
    /// <summary>
    /// Holds only the pinned first row under key 0, which sits outside the scroll view and so must
    /// be destroyed separately.
    /// </summary>
    private Dictionary<int, GameObject> m_DicObjIcon4 = new Dictionary<int, GameObject>();
    /// <summary>
    /// Registers under UIName ("KKGuildRank") in KKUISystem.uiMgrs so the UI system can find this
    /// manager by that key.
    /// </summary>
    public  KKGuildRankMgr()
    {
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKGuildRank.UIName, this);
    }
    /// <summary>
    /// Resets to local scope and type 1, then binds the controls on a fresh KKGuildRank. It does
    /// not build the list; that waits for SetWebUIData.
    /// </summary>
    public override void Init()
    {
        m_RankStyle   = 0;
        m_RankStyle_1 = 1;
        m_KKGuildRank = new KKGuildRank();
        SetUIData();
    }
    /// <summary>
    /// Each assignment replaces any earlier onClick handler on that object, so calling Init again
    /// does not stack handlers.
    /// </summary>
    private void SetUIData()
    {
        //*返回
        UIEventListener.Get(m_KKGuildRank.m_CloseButton).onClick = OnClickCloseButton;
        UIEventListener.Get(m_KKGuildRank.m_Obj[2]).onClick = OnClickReanlPvpButton;
        UIEventListener.Get(m_KKGuildRank.m_Obj[3]).onClick = OnClickPvpButton;
        UIEventListener.Get(m_KKGuildRank.m_Obj[4]).onClick = OnClickLocalRankButton;
        UIEventListener.Get(m_KKGuildRank.m_Obj[5]).onClick = OnClickAllRankButton;
    }
    /// <summary>
    /// Called by every filter button and public for outside callers. Each call tears down the
    /// previous rows first, so repeated calls do not pile up lists.
    /// </summary>
    public  void  SetWebUIData()
    {
        // Unity defers Destroy to the end of the frame, so old rows linger until then. Each
        // dictionary is cleared only after its loop, because changing it inside foreach would
        // throw.
        foreach (int CacheID in m_DicObjIcon1.Keys)
        {
            if (m_DicObjIcon1[CacheID] != null)
            {
                GameObject.Destroy(m_DicObjIcon1[CacheID]);
            }
        }
        m_DicObjIcon1.Clear();
        foreach (int CacheID in m_DicObjIcon2.Keys)
        {
            if (m_DicObjIcon2[CacheID] != null)
            {
                GameObject.Destroy(m_DicObjIcon2[CacheID]);
            }
        }
        m_DicObjIcon2.Clear();
        foreach (int CacheID in m_DicObjIcon4.Keys)
        {
            if (m_DicObjIcon4[CacheID] != null)
            {
                GameObject.Destroy(m_DicObjIcon4[CacheID]);
            }
        }
        m_DicObjIcon4.Clear();
        // A player in an alliance viewing local scope gets a shorter clip area (height 294, centre
        // y -53) and scroll offset 36. This leaves room above the list for the pinned first row.
        // Every other case uses the full height of 400 with offset 145.
        if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.allianceId != 0 && m_RankStyle != 1)
        {
            Vector3 m_PanelPos1 = new Vector3(-24f, -82f, 0f);
            Vector4 m_PanelVec4_1 = new Vector4(0, -53, 1000f, 294f);
            Vector3 m_ScorllPos1 = new Vector3(-5f, 36f, 0f);
            KKSingleton<KKUISystem>.Instance.AddScrollView(1, m_KKGuildRank.m_Tran[0], m_PanelPos1, m_PanelVec4_1, m_ScorllPos1, 1, 100, 105, m_DicObjIcon1);
        }
        else
        {
            Vector3 m_PanelPos1 = new Vector3(-24f, -87f, 0f);
            Vector4 m_PanelVec4_1 = new Vector4(0, 0, 1000f, 400f);
            Vector3 m_ScorllPos1 = new Vector3(-5f, 145f, 0f);
            KKSingleton<KKUISystem>.Instance.AddScrollView(1, m_KKGuildRank.m_Tran[0], m_PanelPos1, m_PanelVec4_1, m_ScorllPos1, 1, 100, 105, m_DicObjIcon1);
        }
        // Row prefab loaded from Resources; every row created below is an instance of it.
        GameObject GuildIcon = Resources.Load("Windows/KKGuildIcon4") as GameObject;
        // Relies on AddScrollView having stored the new view under key 0; the dictionary indexer
        // throws otherwise.
        GameObject ObjGrid = m_DicObjIcon1[0].transform.Find("Grid").gameObject;
        // Type 1 shows Tip7 and hides Tip9; any other type, including 2, does the reverse.
        if (m_RankStyle_1 == 1)
        {
            m_KKGuildRank.m_Obj[0].SetActive(true);
            m_KKGuildRank.m_Obj[1].SetActive(false);
        }
        else
        {
            m_KKGuildRank.m_Obj[0].SetActive(false);
            m_KKGuildRank.m_Obj[1].SetActive(true);
        }
        // Every entry matching both filters contributes rows; if none match, the grid stays empty.
        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo.Count; i++)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].getType == m_RankStyle_1 && KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].scope == m_RankStyle)
            {
                for (int j = 0; j <  KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings.Count; j++)
                {
                    // Without an alliance, every ranking goes into the grid, and only the name
                    // layout depends on scope.
                    if (KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfo.allianceId == 0)
                    {
                        GameObject obj = KKSingleton<KKUISystem>.Instance.InstantiateObject(GuildIcon, ObjGrid.transform);
                        // Rows are named by 1-based position, so the entry at j = 0 becomes "1".
                        obj.name = (j + 1).ToString();
                        obj.transform.Find("No").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].sort.ToString();
                        obj.transform.Find("Icon").GetComponent<UISprite>().spriteName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].iconId.ToString();
                        obj.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
                        if (m_RankStyle == 1)
                        {
                            obj.transform.Find("Name3").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].name;
                            obj.transform.Find("Name3").gameObject.SetActive(true);
                            // Linear search for the server whose srvId equals the guild's areaId.
                            // On a match, Where gets the section, the localized
                            // SERVERSCLECT_TITLE_8 text and the server name. If no server matches,
                            // Where is left untouched.
                            for (int k = 0; k < KKSingleton<KKUIDataMgr>.Instance.m_ServerItem.Count; k++)
                            {
                                if (KKSingleton<KKUIDataMgr>.Instance.m_ServerItem[k].srvId == KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].areaId)
                                {
                                    obj.transform.Find("Where").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_ServerItem[k].section + Localization.Get("SERVERSCLECT_TITLE_8") + KKSingleton<KKUIDataMgr>.Instance.m_ServerItem[k].srvName;
                                    obj.transform.Find("Where").gameObject.SetActive(true);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            obj.transform.Find("Name1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].name;
                        }
                        // Num shows current members over the cap for the guild's level. A level-3
                        // guild with 12 members shows "12/" followed by GetGuildMaxNum(3).
                        obj.transform.Find("Name2").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].handName;
                        obj.transform.Find("LV").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].level.ToString();
                        obj.transform.Find("Num").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].currnetPop.ToString() + "/" + KKSingleton<KKUIDataMgr>.Instance.GetGuildMaxNum(KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].level).ToString();
                        obj.transform.Find("JiFen").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].rankScore.ToString();

                    }
                    else
                    {
                        // With an alliance and all-server scope, rows use the same layout as the
                        // no-alliance all-scope case.
                        if (m_RankStyle == 1)
                        {
                            GameObject obj = KKSingleton<KKUISystem>.Instance.InstantiateObject(GuildIcon, ObjGrid.transform);
                            obj.name = (j + 1).ToString();
                            obj.transform.Find("No").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].sort.ToString();
                            obj.transform.Find("Icon").GetComponent<UISprite>().spriteName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].iconId.ToString();
                            obj.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
                            obj.transform.Find("Name3").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].name;
                            obj.transform.Find("Name3").gameObject.SetActive(true);
                            for (int k = 0; k < KKSingleton<KKUIDataMgr>.Instance.m_ServerItem.Count; k++)
                            {
                                if (KKSingleton<KKUIDataMgr>.Instance.m_ServerItem[k].srvId == KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].areaId)
                                {
                                    obj.transform.Find("Where").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_ServerItem[k].section + Localization.Get("SERVERSCLECT_TITLE_8") + KKSingleton<KKUIDataMgr>.Instance.m_ServerItem[k].srvName;
                                    obj.transform.Find("Where").gameObject.SetActive(true);
                                    break;
                                }
                            }
                            obj.transform.Find("Name2").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].handName;
                            obj.transform.Find("LV").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].level.ToString();
                            obj.transform.Find("Num").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].currnetPop.ToString() + "/" + KKSingleton<KKUIDataMgr>.Instance.GetGuildMaxNum(KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].level).ToString();
                            obj.transform.Find("JiFen").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].rankScore.ToString();
                        }
                        else
                        {
                            // Alliance with local scope: the first ranking is pinned above the
                            // scroll view, and the rest go into the grid.
                            GameObject obj = null;
                            if (j == 0)
                            {
                                // Parented to m_Tran[0] instead of the grid and placed at fixed
                                // (-29, 63), in the space left by the shorter clip area chosen
                                // earlier. Drag-scroll is disabled so dragging this row does not
                                // move the list.
                                obj = KKSingleton<KKUISystem>.Instance.InstantiateObject(GuildIcon, m_KKGuildRank.m_Tran[0]);
                                obj.transform.localPosition = new Vector3(-29f, 63f, 0f);
                                obj.GetComponent<UIDragScrollView>().enabled = false;          
                                obj.transform.Find("No").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].sort.ToString();
                                obj.name = (j + 1).ToString();
                                obj.transform.Find("Icon").GetComponent<UISprite>().spriteName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].iconId.ToString();
                                obj.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
                                obj.transform.Find("Name1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].name;
                                obj.transform.Find("Name2").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].handName;
                                obj.transform.Find("LV").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].level.ToString();
                                obj.transform.Find("Num").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].currnetPop.ToString() + "/" + KKSingleton<KKUIDataMgr>.Instance.GetGuildMaxNum(KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].level).ToString();
                                obj.transform.Find("JiFen").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].rankScore.ToString();

                                // Recorded so the next rebuild destroys it; because it is not
                                // under the scroll view, destroying that view would not remove it.
                                m_DicObjIcon4[0] = obj;
                            }
                            else
                            {
                                // Rankings from j = 1 onward go into the grid with the Name1
                                // layout and are named from "2" upward.
                                obj = KKSingleton<KKUISystem>.Instance.InstantiateObject(GuildIcon, ObjGrid.transform);
                                obj.transform.Find("No").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].sort.ToString();
                                obj.name = (j + 1).ToString();
                                obj.transform.Find("Icon").GetComponent<UISprite>().spriteName = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].iconId.ToString();
                                obj.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
                                obj.transform.Find("Name1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].name;
                                obj.transform.Find("Name2").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].handName;
                                obj.transform.Find("LV").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].level.ToString();
                                obj.transform.Find("Num").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].currnetPop.ToString() + "/" + KKSingleton<KKUIDataMgr>.Instance.GetGuildMaxNum(KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].level).ToString();
                                obj.transform.Find("JiFen").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceRankingInfo[i].rankings[j].rankScore.ToString();
                            }
                        }
                    }
                }

            }
        }
    }
    /// <summary>
    /// Switches to ranking type 1 and rebuilds; the scope filter is kept.
    /// </summary>
    void OnClickReanlPvpButton(GameObject obj)
    {
        m_RankStyle_1 = 1;
        SetWebUIData();
    }
    /// <summary>
    /// Switches to ranking type 2 and rebuilds; the scope filter is kept.
    /// </summary>
    void OnClickPvpButton(GameObject obj)
    {
        m_RankStyle_1 = 2;
        SetWebUIData();
    }
    /// <summary>
    /// Switches to scope 0 and rebuilds; the type filter is kept.
    /// </summary>
    void OnClickLocalRankButton(GameObject obj)
    {
        m_RankStyle = 0;
        SetWebUIData();
    }
    /// <summary>
    /// Switches to scope 1 and rebuilds; the type filter is kept.
    /// </summary>
    void OnClickAllRankButton(GameObject obj)
    {
        m_RankStyle = 1;
        SetWebUIData();
    }
    void OnClickCloseButton(GameObject obj)
    {
        CloseUI();
    }
    /// <summary>
    /// Asks KKUISystem to remove the window by the same name that serves as UIName and as the
    /// lookup in KKGuildRank.
    /// </summary>
    public void CloseUI()
    {
        KKSingleton<KKUISystem>.Instance.DelUI("KKGuildRank");
    }
    public override void Close()
    {
    }
}
