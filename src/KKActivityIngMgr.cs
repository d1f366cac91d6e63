/*
 * Runs the in-progress activity window. It asks the server for activity definitions and for
 * per-activity award states, builds a list of the open activities, draws the selected activity's
 * detail panel and sends award claims and purchase requests. Server replies reach this class
 * through OnActivityIngResp, which Init registers and CloseActivityIngUI removes. The 6502 reply
 * fills m_ActivityIngXml_1, and the 6506 reply fills m_ActivityIngXml_3 and then rebuilds the
 * list. Each button keeps its activity id, row index and state in hidden labels, which the click
 * handlers parse back. The claim reply then updates those labels and the red-tip dictionaries in
 * place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Cmd = KKNetworkProtocol.ProtocolId;

/// <summary>
/// UI manager that owns every GameObject it instantiates for the list, the detail panel and the red
/// tips. It destroys the old objects of each kind before rebuilding them, so dictionaries and scene
/// stay in step.
/// </summary>
public class KKActivityIngMgr : KKBaseUIMgr
{
    /// <summary>
    /// List entries, keyed by the per-class sequence number (1, 2, 3...) that is also written to
    /// each entry's Make label. Each entry's GameObject name is its activity id, which
    /// SetActivityRedTip parses back with int.Parse.
    /// </summary>
    private Dictionary<int, GameObject> m_DicCardIcon = new Dictionary<int, GameObject>();
    /// <summary>
    /// Cards already seen in a 1401 character-list reply, keyed by card id, so a card that is sent
    /// again does not open the character window a second time. InitData clears it.
    /// </summary>
    private Dictionary<long, protocol.Card> m_DicCard = new Dictionary<long, protocol.Card>();
    /// <summary>
    /// The single detail panel built by SetActivityShow, stored under key 0. It is destroyed and
    /// rebuilt on each selection, and the 6509 reply reads it to switch the Tip5 buy button.
    /// </summary>
    private Dictionary<int, GameObject> m_DicCardShow = new Dictionary<int, GameObject>();
    /// <summary>
    /// The vertical scroll view that holds the detail panel, created by InitShowDate under key 0.
    /// SetActivityShow iterates it to put panels into its Grid child and to scroll it to a
    /// claimable row.
    /// </summary>
    private Dictionary<int, GameObject> m_DicCardScrollView = new Dictionary<int, GameObject>();
    /// <summary>
    /// Activity definitions from the 6502 reply, keyed by position in that reply. XnlDate_1 is the
    /// activity id, XnlDate_2 the type, XnlDate_3 the sequence number within its class, XnlDate_18
    /// the class and XnlDate_19 the layout number that SetActivityShow switches on.
    /// </summary>
    public Dictionary<int, ActivityIngXml_1> m_ActivityIngXml_1 = new Dictionary<int, ActivityIngXml_1>();
    /// <summary>
    /// Activity states from the 6506 reply, keyed by position. XnlDate_1 matches an activity id,
    /// XnlDate_2 is progress, XnlDate_3 the open flag, XnlDate_4 the ext value that decides whether
    /// the Tip5 buy button stays clickable, and XmlDate holds one state per reward row.
    /// </summary>
    public Dictionary<int, ActivityIngXml_3> m_ActivityIngXml_3 = new Dictionary<int, ActivityIngXml_3>();
    /// <summary>
    /// View object holding the window's widgets. Init creates it and ClearDictionaryDate sets it to
    /// null, so no code may use it after CloseActivityIngUI has run.
    /// </summary>
    private KKActivityIng m_KKActivityIng;
    private bool m_FirstGetData = true;
    /// <summary>
    /// One-shot flag used while a progress panel is built. The first claimable row met scrolls the
    /// view to itself and clears this flag, so later rows leave the scroll position alone. Each
    /// build and each list click set it back to true.
    /// </summary>
    private bool m_bRendShow = true;
    /// <summary>
    /// Set when the clicked reward row carries a character id in its ItemId label; InitData resets
    /// it.
    /// </summary>
    private bool m_bOwnCard = false;
    /// <summary>
    /// Together with ActivityIdNum and ActivityIdGetButton, this describes the claim in flight:
    /// activity id, 1-based award index and the clicked button. The 6505 reply uses all three to
    /// update state and button, then resets them to 0 and null.
    /// </summary>
    private int ActivityId = 0;
    private int ActivityIdNum = 0;
    /// <summary>
    /// Threshold of the previous type-15 row while rows are built, so each later row can show a
    /// range that starts one past it. Type-20 rows also set it.
    /// </summary>
    private int m_ActivityLastNum = 0;
    private GameObject ActivityIdGetButton = null;
    private int m_ActivityDiamond = 1;
    /// <summary>
    /// Sequence number of the type-22 activity shown last, so the refresh after a purchase reopens
    /// the same panel.
    /// </summary>
    private int m_JiJinId = 0;
    /// <summary>
    /// Activity id read from the Tip5 Mark label when the buy button is clicked; BuyJiJin sends it.
    /// </summary>
    private int m_BuyJiJinId = 0;
    /// <summary>
    /// Set by the 6509 purchase reply. It makes the next 6506 reply refresh the red tips and the
    /// current panel instead of rebuilding the list, and that reply then clears it.
    /// </summary>
    private bool m_JiJinGo = false;
    /// <summary>
    /// Red tips on list entries, keyed by activity id, for every type except 14. The claim reply
    /// removes an entry once the open panel has no row tips left.
    /// </summary>
    public Dictionary<int, GameObject> m_DicCardRedTipList = new Dictionary<int, GameObject>();
    /// <summary>
    /// Red tips on rows of the open detail panel, keyed by row index, with key 0 for the single
    /// layout-2 button.
    /// </summary>
    private Dictionary<int, GameObject> m_DicCardRedTipShow = new Dictionary<int, GameObject>();
    /// <summary>
    /// Red tips on list entries of type-14 activities. They are kept apart so the type-14 branch of
    /// the claim reply can remove them by its own test.
    /// </summary>
    private Dictionary<int, GameObject> m_DicCardRedTipListNew = new Dictionary<int, GameObject>();
    /// <summary>
    /// Card id of the last new card handled in a 1401 reply; NoChangName removes that card.
    /// </summary>
    private long m_PetId = 0;
    /// <summary>
    /// Character info for the clicked reward row. Slot 0 comes from the ItemId label and slots 1 to
    /// 4 from ItemId1 to ItemId4. Slots are set to null before each claim and in InitData.
    /// </summary>
    private LocalDataProto.KKLocalCharacterInfo[] GetCardInfo = new LocalDataProto.KKLocalCharacterInfo[5];
    /// <summary>
    /// Claim gate. Sending a 6505 request clears it, and the reply sets it again on success or on
    /// error, so quick repeated taps send a single request.
    /// </summary>
    private bool m_bCanGetRward = true;

	/// <summary>
	/// Registers this manager in the UI system's uiMgrs table under KKActivityIng.UIName, so it can
	/// be found by the window name.
	/// </summary>
	public KKActivityIngMgr()
	{
		KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKActivityIng.UIName, this);
	}

    /// <summary>
    /// Builds a fresh window. The order matters: ClearDictionaryDate nulls m_KKActivityIng, so the
    /// view must be created after it, and the listener must exist before any request leaves.
    /// </summary>
    public override void Init()
    {
        // Destroys leftover list entries and the scroll view from an earlier opening and resets
        // the pending claim.
        ClearDictionaryDate();
        // Registered before the request below so its reply cannot arrive unheard;
        // CloseActivityIngUI removes it again.
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnActivityIngResp);
        m_KKActivityIng = new KKActivityIng();
        // Sets the list scroll position and clip offset to the same values on every opening, so a
        // reopened window does not keep an old scroll state.
        m_KKActivityIng.m_ShowScrollViewList.localPosition = new Vector3(-322f, 355f, 0f);
        m_KKActivityIng.m_ShowScreenPanelList.clipOffset = new Vector2(0f, -386f);
        // After definitions have been loaded (the 6502 handler sets m_ActivityOverData), only the
        // state list is requested with SetResp(2). Otherwise SetResp(1) sends nothing from here.
        if (KKSingleton<KKUISystem>.Instance.m_ActivityOverData == false)
        {
            SetResp(1, 0, 0);
        }
        else
        {
            SetResp(2, 0, 0);
        }
        // Runs right after the request is sent. The list itself is built later, when the 6506
        // reply calls InitDateHttp1.
        InitData();
    }

    /// <summary>
    /// Hooks the close button and resets the claim gate, the scroll flag, the card flag, the
    /// seen-card table and the character slots.
    /// </summary>
    private void InitData()
    {
        UIEventListener.Get(m_KKActivityIng.m_CloseButton).onClick = OnClickCloseButton;
        // Clears the default click sound, because OnClickCloseButton plays the window-close effect
        // itself.
        UIEventListener.Get(m_KKActivityIng.m_CloseButton).onClickPlaySound = null;
        m_bCanGetRward = true;
        m_bRendShow = true;
        m_bOwnCard = false;
        m_DicCard.Clear();
        for (int j = 0; j < 5; j++)
        {
            GetCardInfo[j] = null;
        }
    }

    /// <summary>
    /// Called from the 6506 reply when no purchase refresh is pending; it rebuilds the whole list.
    /// </summary>
    private void InitDateHttp1()
    {
        SetActivityList();
    }

    /// <summary>
    /// Recreates the scroll view and raises m_bActivityIngData_2 on KKUISystemRun.
    /// </summary>
    private void InitDateHttp2()
    {
        InitShowDate();
        KKMonoSingleton<KKUISystemRun>.Instance.m_bActivityIngData_2 = true;
    }

    /// <summary>
    /// Rebuilds all red tips on list entries. It first destroys the old tips, then handles the
    /// entry named 180000051 from VIP reward state. A second pass over the state list decides each
    /// activity: the one stored as m_ActivityAllDayGetId, and type-14 activities, get a tip when
    /// open with any of the first ten states above 0. Other types need a state of exactly 1.
    /// </summary>
    public void SetActivityRedTip()
    {
        foreach (int IDCard in m_DicCardRedTipList.Keys)
        {
            if (m_DicCardRedTipList[IDCard] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardRedTipList[IDCard]);
            }
        }
        m_DicCardRedTipList.Clear();

        foreach (int IDCard in m_DicCardRedTipListNew.Keys)
        {
            if (m_DicCardRedTipListNew[IDCard] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardRedTipListNew[IDCard]);
            }
        }
        m_DicCardRedTipListNew.Clear();

        // Red tip prefab, instantiated under each entry's transform so it moves with the entry and
        // is destroyed with it.
        GameObject obj_lock = Resources.Load("Windows/KKRedTip") as GameObject;
        foreach (int IDCard in m_DicCardIcon.Keys)
        {
            // Matched by GameObject name, which SetActivityList sets to the activity id.
            if (m_DicCardIcon[IDCard].name == "180000051")
            {
                bool isChce = false;
                foreach (int IdKey in KKSingleton<KKUIDataMgr>.Instance.m_VipReward.Keys)
                {
                    // A tip is due when any VIP reward has state 0 and a required VIP level at or
                    // below the player's. For example, vipId 3 with player level 5 and state 0
                    // sets isChce.
                    if (KKSingleton<KKUIDataMgr>.Instance.m_VipReward[IdKey].state == 0 && KKSingleton<KKUIDataMgr>.Instance.m_VipReward[IdKey].vipId <= KKSingleton<KKUISystem>.Instance.m_Vip.vipLv)
                    {
                        isChce = true;
                    }
                }
                if (isChce)
                {
                    GameObject obj_red = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_lock, m_DicCardIcon[IDCard].transform);
                    obj_red.transform.localPosition = new Vector3(147, 31, 0);
                    obj_red.transform.FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();
                    // Stored with the indexer, which assigns even when the key already exists,
                    // where Add would throw.
                    m_DicCardRedTipList[180000051] = obj_red;
                }
            }
        }
        foreach (int IdKey in m_ActivityIngXml_3.Keys)
        {
            // The activity id stored by the 6502 reply for type 12. Its test counts any positive
            // state, which fits the claim reply lowering type-12 states by one per claim.
            if (KKSingleton<KKUISystem>.Instance.m_ActivityAllDayGetId == m_ActivityIngXml_3[IdKey].XnlDate_1)
            {
                if (m_ActivityIngXml_3[IdKey].XnlDate_3 == true)
                {
                    // Only indexes 0 to 9 are tested; any positive value qualifies.
                    if (m_ActivityIngXml_3[IdKey].XmlDate[0] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[1] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[2] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[3] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[4] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[5] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[6] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[7] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[8] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[9] > 0)
                    {
                        foreach (int IdCard in m_DicCardIcon.Keys)
                        {
                            // Entry names hold activity ids, so int.Parse here depends on
                            // SetActivityList naming entries that way.
                            if (m_ActivityIngXml_3[IdKey].XnlDate_1 == int.Parse(m_DicCardIcon[IdCard].name))
                            {
                                // Guards Add against a duplicate key when the same activity is met
                                // again.
                                if (!m_DicCardRedTipList.ContainsKey(m_ActivityIngXml_3[IdKey].XnlDate_1))
                                {
                                    GameObject obj_red = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_lock, m_DicCardIcon[IdCard].transform);
                                    obj_red.transform.localPosition = new Vector3(147, 31, 0);
                                    obj_red.transform.FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();
                                    m_DicCardRedTipList.Add(m_ActivityIngXml_3[IdKey].XnlDate_1, obj_red);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (int IdCard in m_DicCardIcon.Keys)
                {
                    if (m_ActivityIngXml_3[IdKey].XnlDate_1 == int.Parse(m_DicCardIcon[IdCard].name))
                    {

                        foreach (int Id in m_ActivityIngXml_1.Keys)
                        {

                            if (m_ActivityIngXml_1[Id].XnlDate_1 == m_ActivityIngXml_3[IdKey].XnlDate_1)
                            {
                                // Type 14 keeps its tips in m_DicCardRedTipListNew, tested with
                                // the same rule (any of the first ten states above 0).
                                if (m_ActivityIngXml_1[Id].XnlDate_2 == 14)
                                {
                                    if (m_ActivityIngXml_3[IdKey].XnlDate_3 == true && !m_DicCardRedTipListNew.ContainsKey(m_ActivityIngXml_3[IdKey].XnlDate_1))
                                    {
                                        if (m_ActivityIngXml_3[IdKey].XmlDate[0] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[1] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[2] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[3] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[4] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[5] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[6] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[7] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[8] > 0 || m_ActivityIngXml_3[IdKey].XmlDate[9] > 0)
                                        {
                                            GameObject obj_red = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_lock, m_DicCardIcon[IdCard].transform);
                                            obj_red.transform.localPosition = new Vector3(147, 31, 0);
                                            obj_red.transform.FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();
                                            m_DicCardRedTipListNew.Add(m_ActivityIngXml_3[IdKey].XnlDate_1, obj_red);
                                        }
                                    }
                                }
                                else
                                {
                                    if (m_ActivityIngXml_3[IdKey].XnlDate_3 == true && !m_DicCardRedTipList.ContainsKey(m_ActivityIngXml_3[IdKey].XnlDate_1))
                                    {
                                        // Other types need a state of exactly 1, so a state of 2,
                                        // which the claim reply writes, raises no tip.
                                        if (m_ActivityIngXml_3[IdKey].XmlDate[0] == 1 || m_ActivityIngXml_3[IdKey].XmlDate[1] == 1 || m_ActivityIngXml_3[IdKey].XmlDate[2] == 1 || m_ActivityIngXml_3[IdKey].XmlDate[3] == 1 || m_ActivityIngXml_3[IdKey].XmlDate[4] == 1 || m_ActivityIngXml_3[IdKey].XmlDate[5] == 1 || m_ActivityIngXml_3[IdKey].XmlDate[6] == 1 || m_ActivityIngXml_3[IdKey].XmlDate[7] == 1 || m_ActivityIngXml_3[IdKey].XmlDate[8] == 1 || m_ActivityIngXml_3[IdKey].XmlDate[9] == 1)
                                        {
                                            GameObject obj_red = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_lock, m_DicCardIcon[IdCard].transform);
                                            obj_red.transform.localPosition = new Vector3(147, 31, 0);
                                            obj_red.transform.FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();
                                            m_DicCardRedTipList.Add(m_ActivityIngXml_3[IdKey].XnlDate_1, obj_red);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys the old list entries and rebuilds them for the current style: m_ActivityingStyle 0
    /// lists class 0, any other value lists class 1. It then shows sequence number 1 and refreshes
    /// the tips. Each pass over m_ActivityIngXml_1 takes the activities whose XnlDate_3 equals
    /// IDCard + 1 as they are met. The outer loop repeats that pass once per state entry, so an
    /// empty state list builds no entries.
    /// </summary>
    private void SetActivityList()
    {
        foreach (int IDCard in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[IDCard] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardIcon[IDCard]);
            }
        }
        m_DicCardIcon.Clear();
        GameObject obj = Resources.Load("Windows/KKActivityIngList") as GameObject;
        if (KKSingleton<KKUISystem>.Instance.m_ActivityingStyle == 0)
        {
            // Title sprite and text for class 0; the else branch uses sprite 11 and
            // ACTIVITY_TITLE_207.
            m_KKActivityIng.m_TitleName.GetComponent<UISprite>().spriteName = "3";
            m_KKActivityIng.m_ActivityIngLabel[1].text = Localization.Get("ACTIVITY_TITLE_1");
            m_KKActivityIng.m_TitleName.GetComponent<UISprite>().MakePixelPerfect();
            m_KKActivityIng.m_TitleName.transform.localScale = new Vector3(1, 1.25f, 0);
            int IDCard = 0;
            if (obj != null)
            {
                foreach (int IdKey in m_ActivityIngXml_3.Keys)
                {
                    foreach (int IdCard1 in m_ActivityIngXml_1.Keys)
                    {
                        if (IDCard + 1 == m_ActivityIngXml_1[IdCard1].XnlDate_3 && m_ActivityIngXml_1[IdCard1].XnlDate_18 == 0)
                        {
                            // IDCard advances before the open check, so a closed activity still
                            // takes its number and later entries keep a Make label equal to their
                            // XnlDate_3.
                            IDCard++;
                            // Activities whose state is closed, or that have no state entry, get
                            // no list entry.
                            if (!IsActivityOpen(m_ActivityIngXml_1[IdCard1].XnlDate_1))
                            {
                                continue;
                            }
                            GameObject obj_l = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj, m_KKActivityIng.m_ShowScreenList).gameObject;

                            // Position uses the number of entries already built, not IDCard, so
                            // skipped activities leave no gap: the first entry sits at y -225 and
                            // the second at -325.
                            obj_l.transform.localPosition = new Vector3(45, -225 - m_DicCardIcon.Count * 100, 0);
                            obj_l.name = m_ActivityIngXml_1[IdCard1].XnlDate_1.ToString();
                            UILabel make = obj_l.transform.FindChild("Make").GetComponent<UILabel>();
                            // OnClickActivityList reads this number back to choose which activity
                            // to show.
                            make.text = IDCard.ToString();
                            UIEventListener.Get(obj_l).onClick = OnClickActivityList;
                            SetAbTxture(obj_l.transform.FindChild("Texture").GetComponent<UITexture>(), m_ActivityIngXml_1[IdCard1].XnlDate_5);
                            m_DicCardIcon.Add(IDCard, obj_l);
                        }
                    }
                }
            }
            // Opens the activity with sequence number 1 in the current class.
            SetActivityShow(KKSingleton<KKUISystem>.Instance.m_ActivityingStyle, 1);
        }
        else
        {
            m_KKActivityIng.m_TitleName.GetComponent<UISprite>().spriteName = "11";
            m_KKActivityIng.m_ActivityIngLabel[1].text = Localization.Get("ACTIVITY_TITLE_207");
            m_KKActivityIng.m_TitleName.GetComponent<UISprite>().MakePixelPerfect();
            m_KKActivityIng.m_TitleName.transform.localScale = new Vector3(1, 1.25f, 0);
            int IDCard = 0;
            if (obj != null)
            {
                foreach (int IdKey in m_ActivityIngXml_3.Keys)
                {
                    foreach (int IdCard1 in m_ActivityIngXml_1.Keys)
                    {
                        // Same loop as the class-0 branch, with entries filtered by XnlDate_18 ==
                        // 1.
                        if (IDCard + 1 == m_ActivityIngXml_1[IdCard1].XnlDate_3 && m_ActivityIngXml_1[IdCard1].XnlDate_18 == 1)
                        {
                            IDCard++;
                            if (!IsActivityOpen(m_ActivityIngXml_1[IdCard1].XnlDate_1))
                            {
                                continue;
                            }
                            GameObject obj_l = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj, m_KKActivityIng.m_ShowScreenList).gameObject;
                            obj_l.transform.localPosition = new Vector3(45, -225 - m_DicCardIcon.Count * 100, 0);
                            obj_l.name = m_ActivityIngXml_1[IdCard1].XnlDate_1.ToString();
                            UILabel make = obj_l.transform.FindChild("Make").GetComponent<UILabel>();
                            make.text = IDCard.ToString();
                            UIEventListener.Get(obj_l).onClick = OnClickActivityList;
                            SetAbTxture(obj_l.transform.FindChild("Texture").GetComponent<UITexture>(), m_ActivityIngXml_1[IdCard1].XnlDate_5);
                            m_DicCardIcon.Add(IDCard, obj_l);
                        }
                    }
                }
            }
            SetActivityShow(KKSingleton<KKUISystem>.Instance.m_ActivityingStyle, 1);
        }
        // Red tips come last because they attach to the entries just created.
        SetActivityRedTip();
    }

    /// <summary>
    /// Returns the open flag of the first state entry with this activity id, or false when no state
    /// entry matches.
    /// </summary>
    private bool IsActivityOpen(int activityId)
    {
        foreach (ActivityIngXml_3 state in m_ActivityIngXml_3.Values)
        {
            if (state.XnlDate_1 == activityId)
            {
                return state.XnlDate_3;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the detail panel for the activity whose class equals Style and whose sequence number
    /// equals Style1. It recreates the scroll view, destroys old row tips and panels, and fills in
    /// the time text, intro and tips. XnlDate_19 then picks the layout: 1 is a go-to button, 2 a
    /// single claim button with drop items, 3 a progress bar with one reward row per nonzero
    /// threshold. Buttons carry hidden Id, Num, Stare and ActivityStyle labels for
    /// OnClickGetRewardButton.
    /// </summary>
    public void SetActivityShow(int Style, int Style1)
    {
        // Replaces the scroll view, which destroys the old one together with the panels inside its
        // Grid.
        InitShowDate();
        foreach (int IDCard in m_DicCardRedTipShow.Keys)
        {
            if (m_DicCardRedTipShow[IDCard] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardRedTipShow[IDCard]);
            }
        }
        m_DicCardRedTipShow.Clear();
        foreach (int IDCard in m_DicCardShow.Keys)
        {
            if (m_DicCardShow[IDCard] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardShow[IDCard]);
            }
        }
        m_DicCardShow.Clear();
        GameObject obj = Resources.Load("Windows/KKActivityIngShow") as GameObject;
        GameObject obj_1 = Resources.Load("Windows/KKActivityIngGet") as GameObject;
        GameObject obj_2 = Resources.Load("Windows/KKItemIcon") as GameObject;
        GameObject obj_lock = Resources.Load("Windows/KKRedTip") as GameObject;
        if (obj != null)
        {
            foreach (int IdCard in m_DicCardScrollView.Keys)
            {
                foreach (int IdKey in m_ActivityIngXml_1.Keys)
                {
                    // Both tests are needed because sequence numbers restart for each class: class
                    // 0 and class 1 can each have an activity numbered 1.
                    if (m_ActivityIngXml_1[IdKey].XnlDate_18 == Style && m_ActivityIngXml_1[IdKey].XnlDate_3 == Style1)
                    {
                        GameObject obj_s = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj, m_DicCardScrollView[IdCard].transform.FindChild("Grid")).gameObject;
                        // The layout-2 Get mark starts gray; it is made visible when the first
                        // award state is 2.
                        obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Get").GetComponent<UISprite>().SetGray();
                        obj_s.transform.FindChild("Tip4").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_31");
                        obj_s.transform.FindChild("Name").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_4;
                        obj_s.transform.localPosition = new Vector3(72, -420, 0);
                        // The three daily time strings are appended after the date text in order,
                        // and the first one equal to "0.0" ends the list. For example, time 1 set
                        // and time 2 "0.0" gives the date text, a newline, time 1 and a newline.
                        if (m_ActivityIngXml_1[IdKey].XnlDate_9 != "0.0")
                        {
                            if (m_ActivityIngXml_1[IdKey].XnlDate_10 != "0.0")
                            {
                                if (m_ActivityIngXml_1[IdKey].XnlDate_11 != "0.0")
                                {
                                    obj_s.transform.FindChild("Tip1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_2");
                                    obj_s.transform.FindChild("Tip1/Label").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_6 + "\n" + m_ActivityIngXml_1[IdKey].XnlDate_9 + "\n" + m_ActivityIngXml_1[IdKey].XnlDate_10 + "\n" + m_ActivityIngXml_1[IdKey].XnlDate_11;
                                    obj_s.transform.FindChild("Tip2").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_4");
                                    obj_s.transform.FindChild("Tip2/Label").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_12;
                                    obj_s.transform.FindChild("Tip3").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_5");
                                    obj_s.transform.FindChild("Tip3/Label").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_13;
                                }
                                else
                                {
                                    obj_s.transform.FindChild("Tip1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_2");
                                    obj_s.transform.FindChild("Tip1/Label").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_6 + "\n" + m_ActivityIngXml_1[IdKey].XnlDate_9 + "\n";
                                    obj_s.transform.FindChild("Tip2").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_4");
                                    obj_s.transform.FindChild("Tip2/Label").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_12;
                                    obj_s.transform.FindChild("Tip3").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_5");
                                    obj_s.transform.FindChild("Tip3/Label").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_13;
                                }
                            }
                            else
                            {
                                obj_s.transform.FindChild("Tip1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_2");
                                obj_s.transform.FindChild("Tip1/Label").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_6 + "\n" + m_ActivityIngXml_1[IdKey].XnlDate_9 + "\n";
                                obj_s.transform.FindChild("Tip2").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_4");
                                obj_s.transform.FindChild("Tip2/Label").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_12;
                                obj_s.transform.FindChild("Tip3").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_5");
                                obj_s.transform.FindChild("Tip3/Label").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_13;
                            }
                        }
                        else
                        {
                            obj_s.transform.FindChild("Tip1").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_2");
                            obj_s.transform.FindChild("Tip1/Label").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_6 + "\n";
                            obj_s.transform.FindChild("Tip2").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_4");
                            obj_s.transform.FindChild("Tip2/Label").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_12;
                            obj_s.transform.FindChild("Tip3").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_5");
                            obj_s.transform.FindChild("Tip3/Label").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_13;
                        }
                        // XnlDate_19 is the layout the 6502 reply picked from the activity type.
                        switch (m_ActivityIngXml_1[IdKey].XnlDate_19)
                        {
                            // Layout 1: the button opens another screen chosen by type (2, 3, 4,
                            // 19 or 28). Any other type leaves the button without a handler.
                            case 1:
                                obj_s.transform.FindChild("ActivityStyle/Activity1").gameObject.SetActive(true);
                                GameObject goButton1 = obj_s.transform.FindChild("ActivityStyle/Activity1/GetButton").gameObject;
                                if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 2)
                                {
                                    UIEventListener.Get(goButton1).onClick = OnClickGoToDrag;
                                }
                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 3)
                                {
                                    UIEventListener.Get(goButton1).onClick = OnClickGoToStar;
                                }
                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 4)
                                {
                                    UIEventListener.Get(goButton1).onClick = OnClickGoToContest;
                                }
                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 19)
                                {
                                    UIEventListener.Get(goButton1).onClick = OnClickGoToShop;
                                }
                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 28)
                                {
                                    UIEventListener.Get(goButton1).onClick = OnClickGoToVip;
                                }
                                break;
                            // Layout 2: one claim button. Its rewards come from the drop list
                            // looked up with XnlDate_15, placed 75 units apart from x 10 at scale
                            // 0.7.
                            case 2:
                                obj_s.transform.FindChild("ActivityStyle/Activity2").gameObject.SetActive(true);
                                GameObject mTarget1 = obj_s.transform.FindChild("Progress").gameObject;
                                mTarget1.SetActive(false);
                                LocalDataProto.KKLocalItemDrop kkitemdrop = new LocalDataProto.KKLocalItemDrop();
                                kkitemdrop = KKItemDataMgr.SharedInstance().GetDropInfo(m_ActivityIngXml_1[IdKey].XnlDate_15);
                                for (int i = 0; i < kkitemdrop.m_dropInfoList.Count; i++)
                                {
                                    GameObject startBarItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_2, obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Pos").transform);
                                    startBarItem.transform.localPosition = new Vector3(10f + i * 75f, 0, 0);
                                    startBarItem.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                                    KKRegnRun itemRegnRun = startBarItem.transform.GetComponent<KKRegnRun>();
                                    itemRegnRun.Create(kkitemdrop.m_dropInfoList[i].m_itemId);
                                    startBarItem.transform.FindChild("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = kkitemdrop.m_dropInfoList[i].m_amount.ToString();
                                }

                                foreach (int IdKey2 in m_ActivityIngXml_3.Keys)
                                {
                                    if (m_ActivityIngXml_1[IdKey].XnlDate_1 == m_ActivityIngXml_3[IdKey2].XnlDate_1)
                                    {
                                        // Num is 0, so a click claims award index 1. Stare starts
                                        // as the first award state and decides what the click
                                        // does.
                                        obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Id").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_1.ToString();
                                        obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Num").GetComponent<UILabel>().text = "0";
                                        obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Stare").GetComponent<UILabel>().text = m_ActivityIngXml_3[IdKey2].XmlDate[0].ToString();
                                        // State 1 on an open activity gets a row tip under key 0,
                                        // and the unchanged Stare 1 sends a claim. State 1 on a
                                        // closed activity turns gray with Stare 3, which shows
                                        // ACTIVITY_TITLE_19 on click. State 2 shows the Get mark
                                        // and keeps Stare 2 (ACTIVITY_TITLE_14). Any other state
                                        // gives types 8 and 25 the Sprite and Stare 4, which opens
                                        // the shop, and grays other types with Stare 3.
                                        if (m_ActivityIngXml_3[IdKey2].XmlDate[0] == 1)
                                        {
                                            if (m_ActivityIngXml_3[IdKey2].XnlDate_3 != true)
                                            {
                                                obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Bg").GetComponent<UISprite>().SetGray();
                                                obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Stare").GetComponent<UILabel>().text = "3";
                                            }
                                            else
                                            {
                                                GameObject obj_red = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_lock, obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton").transform);
                                                obj_red.transform.localPosition = new Vector3(38, 16, 0);
                                                obj_red.transform.FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();
                                                m_DicCardRedTipShow.Add(0, obj_red);
                                            }
                                        }
                                        else if (m_ActivityIngXml_3[IdKey2].XmlDate[0] == 2)
                                        {
                                            obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Bg").gameObject.SetActive(false);
                                            obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Get").gameObject.SetActive(true);
                                        }
                                        else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 8 || m_ActivityIngXml_1[IdKey].XnlDate_2 == 25)
                                        {
                                            obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Sprite").gameObject.SetActive(true);
                                            obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Bg/Label").gameObject.SetActive(false);
                                            obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Stare").GetComponent<UILabel>().text = "4";
                                        }
                                        else
                                        {
                                            obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Bg").GetComponent<UISprite>().SetGray();
                                            obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton/Stare").GetComponent<UILabel>().text = "3";
                                        }
                                    }
                                }
                                // The handler is attached whatever the state; the Stare label
                                // decides the outcome.
                                UIEventListener.Get(obj_s.transform.FindChild("ActivityStyle/Activity2/GetButton").gameObject).onClick = OnClickGetRewardButton;
                                break;
                            // Layout 3: progress text, a bar toward the next threshold, and one
                            // reward row for each nonzero entry among the first 20 of XnlDate_17.
                            case 3:
                                GameObject mTarget = obj_s.transform.FindChild("Progress").gameObject;
                                mTarget.SetActive(true);
                                float m_Percentage = 0;
                                bool isJump = false;
                                // Re-armed for each panel so the first claimable row below can
                                // scroll the view once.
                                m_bRendShow = true;
                                m_ActivityLastNum = 0;
                                int numJump = 0;
                                obj_s.transform.FindChild("ActivityStyle/Activity3").gameObject.SetActive(true);
                                foreach (int IdKey2 in m_ActivityIngXml_3.Keys)
                                {
                                    if (m_ActivityIngXml_1[IdKey].XnlDate_1 == m_ActivityIngXml_3[IdKey2].XnlDate_1)
                                    {
                                        // numJump counts the nonzero thresholds; it sizes the
                                        // background and bounds the scroll position.
                                        for (int i = 0; i < 20; i++)
                                        {
                                            if (m_ActivityIngXml_1[IdKey].XnlDate_17[i] != 0)
                                            {
                                                numJump++;
                                            }
                                        }
                                        // Mshared is the server's progress value. It fills the
                                        // type-specific text and is compared with the thresholds.
                                        int Mshared = m_ActivityIngXml_3[IdKey2].XnlDate_2;
                                        if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 1)
                                        {
                                            mTarget.transform.FindChild("Tip").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_6"), Mshared);
                                        }
                                        else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 5)
                                        {
                                            mTarget.transform.FindChild("Tip").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_8"), Mshared);
                                        }
                                        else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 6)
                                        {
                                            mTarget.transform.FindChild("Tip").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_11"), Mshared);
                                        }
                                        else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 11)
                                        {
                                            mTarget.transform.FindChild("Tip").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_25"), Mshared);
                                        }
                                        else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 12)
                                        {
                                            // Type 12, and types 14 and above, hide the progress
                                            // block and show Tip4 (ACTIVITY_TITLE_31) instead. The
                                            // two checks below can turn the block back on.
                                            mTarget.SetActive(false);
                                            obj_s.transform.FindChild("Tip4").gameObject.SetActive(true);
                                        }
                                        else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 13)
                                        {
                                            mTarget.transform.FindChild("Tip").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_27"), Mshared);
                                        }
                                        else if (m_ActivityIngXml_1[IdKey].XnlDate_2 >= 14)
                                        {
                                            mTarget.SetActive(false);
                                            obj_s.transform.FindChild("Tip4").gameObject.SetActive(true);
                                        }
                                        // This activity id, and type 22 below, force the progress
                                        // block back on with their own text.
                                        if (m_ActivityIngXml_1[IdKey].XnlDate_1 == 180000046)
                                        {
                                            mTarget.SetActive(true);
                                            obj_s.transform.FindChild("Tip4").gameObject.SetActive(false);
                                            mTarget.transform.FindChild("Tip").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_34"), Mshared);
                                        }
                                        // Type 22 moves Tip5 and the progress block down and shows
                                        // a buy button in Tip5. When the state's XnlDate_4 is not
                                        // 0, Bg replaces Name and Bg1; otherwise Tip5 gets the buy
                                        // handler and the activity id goes into Mark.
                                        if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 22)
                                        {
                                            mTarget.SetActive(true);
                                            obj_s.transform.FindChild("Tip4").gameObject.SetActive(false);
                                            obj_s.transform.FindChild("Tip5").localPosition = new Vector3(0, -180, 0);
                                            obj_s.transform.FindChild("Progress").localPosition = new Vector3(0, -300, 0);
                                            mTarget.transform.FindChild("Tip").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_11"), Mshared);
                                            obj_s.transform.FindChild("Tip5/Bg").GetComponent<UISprite>().SetGray();
                                            obj_s.transform.FindChild("Tip5/Name").GetComponent<UILabel>().text = Localization.Get("BUY");
                                            obj_s.transform.FindChild("Tip5/Tip").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_35");
                                            if (m_ActivityIngXml_3[IdKey2].XnlDate_4 != 0)
                                            {
                                                obj_s.transform.FindChild("Tip5/Name").gameObject.SetActive(false);
                                                obj_s.transform.FindChild("Tip5/Bg1").gameObject.SetActive(false);
                                                obj_s.transform.FindChild("Tip5/Bg").gameObject.SetActive(true);
                                            }
                                            else
                                            {
                                                UIEventListener.Get(obj_s.transform.FindChild("Tip5").gameObject).onClick = OnClickBuyJiJin;
                                                obj_s.transform.FindChild("Tip5/Mark").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_1.ToString();
                                            }
                                            obj_s.transform.FindChild("Tip5/Num").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_15.ToString();
                                            obj_s.transform.FindChild("Tip5").gameObject.SetActive(true);
                                            // Keeps the sequence number so the refresh after a
                                            // purchase reopens this panel.
                                            m_JiJinId = Style1;
                                        }
                                        // The bar fills toward the first threshold above progress.
                                        // The division is done in integers before scaling:
                                        // progress 1 toward 3 gives 100 / 3 = 33, times 0.01 =
                                        // 0.33, and progress 35 toward 100 gives 0.35.
                                        for (int i = 0; i < 20; i++)
                                        {
                                            if (Mshared < m_ActivityIngXml_1[IdKey].XnlDate_17[i])
                                            {
                                                m_Percentage = Mshared * 100 / m_ActivityIngXml_1[IdKey].XnlDate_17[i] * 0.01f;
                                                mTarget.transform.FindChild("Pos/KKActivityIngProgresst/Num").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_17[i].ToString();
                                                isJump = true;
                                                break;
                                            }
                                        }
                                        // Progress has reached every threshold: the bar is full
                                        // and the label shows entry numJump - 1, which is the last
                                        // nonzero threshold when the nonzero entries come first.
                                        // With no thresholds, numJump is raised to 1 so index 0 is
                                        // read.
                                        if (!isJump)
                                        {
                                            m_Percentage = 1f;
                                            if (numJump <= 1)
                                            {
                                                numJump = 1;
                                            }
                                            mTarget.transform.FindChild("Pos/KKActivityIngProgresst/Num").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_17[numJump - 1].ToString();
                                        }
                                        mTarget.transform.FindChild("VipProgress").GetComponent<UIProgressBar>().value = m_Percentage;
                                        // One reward row per nonzero threshold, built from the
                                        // KKActivityIngGet prefab. Each row's GetButton carries Id
                                        // (activity id), Num (row index), Stare (award state of
                                        // row i) and ActivityStyle (type) for the click handler.
                                        for (int i = 0; i < 20; i++)
                                        {
                                            if (m_ActivityIngXml_1[IdKey].XnlDate_17[i] != 0)
                                            {
                                                GameObject obj_s1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_1, obj_s.transform).gameObject;
                                                UIEventListener.Get(obj_s1.transform.FindChild("GetButton").gameObject).onClick = OnClickGetRewardButton;
                                                obj_s1.transform.FindChild("GetButton/Bg/Label").GetComponent<UILabel>().text = Localization.Get("MAILBOX_TITLE_5");
                                                obj_s1.transform.FindChild("GetButton/Id").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_1.ToString();
                                                obj_s1.transform.FindChild("GetButton/Get").GetComponent<UISprite>().SetGray();
                                                // Row index i; the click handler sends i + 1 as the
                                                // award index.
                                                obj_s1.transform.FindChild("GetButton/Num").GetComponent<UILabel>().text = i.ToString();
                                                obj_s1.transform.FindChild("GetButton/Stare").GetComponent<UILabel>().text = m_ActivityIngXml_3[IdKey2].XmlDate[i].ToString();
                                                obj_s1.transform.FindChild("GetButton/ActivityStyle").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_2.ToString();
                                                if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 22)
                                                {
                                                    // Rows are 145 units apart at y -238, -383, -528 and
                                                    // so on, starting 200 lower for type 22 to leave
                                                    // room for Tip5.
                                                    obj_s1.transform.localPosition = new Vector3(20, -438 + (i * -145f), 0);
                                                }
                                                else
                                                {
                                                    obj_s1.transform.localPosition = new Vector3(20, -238 + (i * -145f), 0);
                                                }
                                                obj_s1.name = i.ToString();
                                                // Row text: types 1, 5, 6, 11 and 13 build it from
                                                // the threshold; type 12 and types above 15 take it
                                                // from XnlDate_20 (requireText); type 14 uses a
                                                // fixed text.
                                                if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 1)
                                                {
                                                    obj_s1.transform.FindChild("Tip").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_17[i].ToString() + Localization.Get("ACTIVITY_TITLE_13");
                                                }
                                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 5)
                                                {
                                                    obj_s1.transform.FindChild("Tip").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_17[i].ToString() + Localization.Get("ACTIVITY_TITLE_10");
                                                }
                                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 6)
                                                {
                                                    obj_s1.transform.FindChild("Tip").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_17[i].ToString() + Localization.Get("ACTIVITY_TITLE_12");
                                                }
                                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 11)
                                                {
                                                    obj_s1.transform.FindChild("Tip").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_17[i].ToString() + Localization.Get("ACTIVITY_TITLE_26");
                                                }
                                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 12)
                                                {
                                                    obj_s1.transform.FindChild("Tip").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_32"), m_ActivityIngXml_1[IdKey].XnlDate_20[i]);
                                                }
                                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 13)
                                                {
                                                    obj_s1.transform.FindChild("Tip").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_28"), m_ActivityIngXml_1[IdKey].XnlDate_17[i].ToString());
                                                }
                                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 14)
                                                {
                                                    // Type 14 recodes its award state into Stare: -1
                                                    // becomes 0 (click shows ACTIVITY_TITLE_15), 0
                                                    // becomes 2 (ACTIVITY_TITLE_14), and any other value
                                                    // becomes 1 (sends the claim).
                                                    obj_s1.transform.FindChild("Tip").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_33");
                                                    obj_s1.transform.FindChild("GetButton/Bg/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_218");
                                                    if (m_ActivityIngXml_3[IdKey2].XmlDate[i] == -1)
                                                    {
                                                        obj_s1.transform.FindChild("GetButton/Stare").GetComponent<UILabel>().text = "0";
                                                    }
                                                    else if (m_ActivityIngXml_3[IdKey2].XmlDate[i] == 0)
                                                    {
                                                        obj_s1.transform.FindChild("GetButton/Stare").GetComponent<UILabel>().text = "2";
                                                    }
                                                    else
                                                    {
                                                        obj_s1.transform.FindChild("GetButton/Stare").GetComponent<UILabel>().text = "1";
                                                    }
                                                }
                                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 15)
                                                {
                                                    // Type 15 rows show ranges. With thresholds 1, 5 and
                                                    // 10, the texts cover 1, then 2 to 5, then 6 to 10,
                                                    // with m_ActivityLastNum holding the previous
                                                    // threshold. Their buttons are shrunk to zero scale
                                                    // and their colliders disabled, so they cannot be
                                                    // clicked.
                                                    if (m_ActivityIngXml_1[IdKey].XnlDate_17[i] <= 1)
                                                    {
                                                        obj_s1.transform.FindChild("Tip").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_29"), m_ActivityIngXml_1[IdKey].XnlDate_17[i]);
                                                    }
                                                    else
                                                    {
                                                        obj_s1.transform.FindChild("Tip").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_30"), m_ActivityLastNum + 1, m_ActivityIngXml_1[IdKey].XnlDate_17[i]);
                                                    }
                                                    obj_s1.transform.FindChild("GetButton/Bg").localScale = new Vector3(0f, 0f, 0f);
                                                    obj_s1.transform.FindChild("GetButton/Get").localScale = new Vector3(0f, 0f, 0f);
                                                    obj_s1.transform.FindChild("GetButton/Sprite").localScale = new Vector3(0f, 0f, 0f);
                                                    obj_s1.transform.FindChild("GetButton").GetComponent<BoxCollider>().enabled = false;
                                                    m_ActivityLastNum = m_ActivityIngXml_1[IdKey].XnlDate_17[i];
                                                }
                                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 > 15)
                                                {
                                                    obj_s1.transform.FindChild("Tip").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_20[i];
                                                }
                                                // Type 20 rows also hide and disable their buttons.
                                                if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 20)
                                                {
                                                    obj_s1.transform.FindChild("GetButton/Bg").localScale = new Vector3(0f, 0f, 0f);
                                                    obj_s1.transform.FindChild("GetButton/Get").localScale = new Vector3(0f, 0f, 0f);
                                                    obj_s1.transform.FindChild("GetButton/Sprite").localScale = new Vector3(0f, 0f, 0f);
                                                    obj_s1.transform.FindChild("GetButton").GetComponent<BoxCollider>().enabled = false;
                                                    m_ActivityLastNum = m_ActivityIngXml_1[IdKey].XnlDate_17[i];
                                                }
                                                GameObject goPos = obj_s1.transform.FindChild("GetButton/Pos").gameObject;
                                                int iID = 0;
                                                // Type 14 can show required items before the
                                                // rewards, read from requireStr entry i and split on
                                                // ';'. Without a second part, or with a second part
                                                // of "1", one item goes into get1 and the rewards
                                                // shift right by 130. Two parts fill get2 and shift
                                                // the rewards by 222. An empty entry adds nothing
                                                // and leaves the offset at 0.
                                                if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 14)
                                                {
                                                    float offset = 0;
                                                    if (m_ActivityIngXml_1[IdKey].XnlDate_21[i] != string.Empty)
                                                    {
                                                        string data = m_ActivityIngXml_1[IdKey].XnlDate_21[i];
                                                        string[] splitArr = data.Split(';');
                                                        string item = splitArr[0];
                                                        string item1 = splitArr.Length >= 2 ? splitArr[1] : "1";
                                                        if (item1 == "1")
                                                        {
                                                            // Each part is passed to GetStrings with '_' and
                                                            // positions 1 and 2, and the results are parsed as
                                                            // item id and count; int.Parse throws if they are
                                                            // not numbers.
                                                            int waitItemId = int.Parse(KKSingleton<KKUISystem>.Instance.GetStrings(item, 1, 2, '_'));
                                                            int waitItemNum = int.Parse(KKSingleton<KKUISystem>.Instance.GetStrings(item, 2, 2, '_'));
                                                            GameObject startBarItem2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_2, goPos.transform.FindChild("get1/Pos1").transform);
                                                            startBarItem2.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                                                            KKRegnRun itemRegnRun2 = startBarItem2.transform.GetComponent<KKRegnRun>();
                                                            itemRegnRun2.Create(waitItemId);
                                                            startBarItem2.transform.FindChild("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = waitItemNum.ToString();
                                                            offset = 130;
                                                            goPos.transform.FindChild("get1").gameObject.SetActive(true);
                                                        }
                                                        else
                                                        {
                                                            int waitItemId = int.Parse(KKSingleton<KKUISystem>.Instance.GetStrings(item, 1, 2, '_'));
                                                            int waitItemNum = int.Parse(KKSingleton<KKUISystem>.Instance.GetStrings(item, 2, 2, '_'));
                                                            int waitItem1Id = int.Parse(KKSingleton<KKUISystem>.Instance.GetStrings(item1, 1, 2, '_'));
                                                            int waitItem1Num = int.Parse(KKSingleton<KKUISystem>.Instance.GetStrings(item1, 2, 2, '_'));
                                                            GameObject startBarItem2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_2, goPos.transform.FindChild("get2/Pos1").transform);
                                                            startBarItem2.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                                                            KKRegnRun itemRegnRun2 = startBarItem2.transform.GetComponent<KKRegnRun>();
                                                            itemRegnRun2.Create(waitItemId);
                                                            startBarItem2.transform.FindChild("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = waitItemNum.ToString();
                                                            GameObject startBarItem3 = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_2, goPos.transform.FindChild("get2/Pos2").transform);
                                                            startBarItem3.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                                                            KKRegnRun itemRegnRun3 = startBarItem3.transform.GetComponent<KKRegnRun>();
                                                            itemRegnRun3.Create(waitItem1Id);
                                                            startBarItem3.transform.FindChild("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = waitItem1Num.ToString();
                                                            offset = 222;
                                                            goPos.transform.FindChild("get2").gameObject.SetActive(true);
                                                        }
                                                    }
                                                    // Reward icons are 70 units apart, starting from x
                                                    // -157 + offset + goPos.x. With offset 130 and
                                                    // goPos.x 0, the first three sit at -27, 43 and 113.
                                                    for (int j = 0; j < m_ActivityIngXml_1[IdKey].XnlDate_16[i].rewardItems.Count; j++)
                                                    {
                                                        GameObject startBarItem1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_2, goPos.transform);
                                                        startBarItem1.transform.localPosition = new Vector3(-157f + offset + goPos.transform.localPosition.x + j * 70f, goPos.transform.localPosition.y - 3f, 0f);
                                                        startBarItem1.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                                                        KKRegnRun itemRegnRun1 = startBarItem1.transform.GetComponent<KKRegnRun>();
                                                        itemRegnRun1.Create(m_ActivityIngXml_1[IdKey].XnlDate_16[i].rewardItems[j].itemId);
                                                        startBarItem1.transform.FindChild("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_16[i].rewardItems[j].itemCount.ToString();
                                                        LocalDataProto.KKLocalItemInfo infoItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(m_ActivityIngXml_1[IdKey].XnlDate_16[i].rewardItems[j].itemId);
                                                        // Character rewards (item type 10) store their
                                                        // character ids: the first in ItemId, the next four
                                                        // in ItemId1 to ItemId4. Further ones are counted
                                                        // but not written. OnClickGetRewardButton reads
                                                        // these labels into GetCardInfo.
                                                        if (infoItem.m_type == 10)
                                                        {
                                                            if (iID == 0)
                                                            {
                                                                obj_s1.transform.FindChild("GetButton/ItemId").GetComponent<UILabel>().text = infoItem.m_characterId.ToString();
                                                            }
                                                            else if (iID <= 4 && iID > 0)
                                                            {
                                                                obj_s1.transform.FindChild("GetButton/ItemId/ItemId" + iID.ToString()).GetComponent<UILabel>().text = infoItem.m_characterId.ToString();
                                                            }
                                                            iID += 1;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    for (int j = 0; j < m_ActivityIngXml_1[IdKey].XnlDate_16[i].rewardItems.Count; j++)
                                                    {
                                                        GameObject startBarItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_2, goPos.transform);
                                                        // Same placement as the type-14 branch without the
                                                        // extra offset: the first icon sits at -157 +
                                                        // goPos.x.
                                                        startBarItem.transform.localPosition = new Vector3(-157 + goPos.transform.localPosition.x + j * 70f, goPos.transform.localPosition.y - 3f, 0);
                                                        startBarItem.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                                                        KKRegnRun itemRegnRun = startBarItem.transform.GetComponent<KKRegnRun>();
                                                        itemRegnRun.Create(m_ActivityIngXml_1[IdKey].XnlDate_16[i].rewardItems[j].itemId);
                                                        // AmountLabel is written only when the icon child
                                                        // UIItemIconSet(Clone) exists.
                                                        if ((bool)startBarItem.transform.FindChild("UIItemIconSet(Clone)"))
                                                        {
                                                            startBarItem.transform.FindChild("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = m_ActivityIngXml_1[IdKey].XnlDate_16[i].rewardItems[j].itemCount.ToString();
                                                        }
                                                        LocalDataProto.KKLocalItemInfo infoItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(m_ActivityIngXml_1[IdKey].XnlDate_16[i].rewardItems[j].itemId);
                                                        // Same character-id recording as the type-14 branch,
                                                        // skipped when no local item info is found.
                                                        if (infoItem != null && infoItem.m_type == 10)
                                                        {
                                                            if (iID == 0)
                                                            {
                                                                obj_s1.transform.FindChild("GetButton/ItemId").GetComponent<UILabel>().text = infoItem.m_characterId.ToString();
                                                            }
                                                            else if (iID <= 4 && iID > 0)
                                                            {
                                                                obj_s1.transform.FindChild("GetButton/ItemId/ItemId" + iID.ToString()).GetComponent<UILabel>().text = infoItem.m_characterId.ToString();
                                                            }
                                                            iID += 1;
                                                        }
                                                    }
                                                }

                                                // Type-12 rows: a positive state, a count the claim
                                                // reply lowers by one, gets a row tip. When there
                                                // are more than three rows, the first such row also
                                                // scrolls the view. A state of zero or less is
                                                // grayed.
                                                if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 12)
                                                {
                                                    if (m_ActivityIngXml_3[IdKey2].XmlDate[i] > 0)
                                                    {
                                                        GameObject obj_red = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_lock, obj_s1.transform);
                                                        obj_red.transform.localPosition = new Vector3(225, 0, 0);
                                                        obj_red.transform.FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();
                                                        m_DicCardRedTipShow.Add(i, obj_red);
                                                        foreach (int IdScroll in m_DicCardScrollView.Keys)
                                                        {
                                                            if (m_DicCardScrollView[IdScroll] != null && m_bRendShow == true && numJump > 3)
                                                            {
                                                                m_bRendShow = false;
                                                                // Each scroll setting keeps panel y plus clip offset
                                                                // y at 250, so the clip window stays put while the
                                                                // content moves. Row i = 2 with numJump 8 gives y
                                                                // 1100 and offset -850. When fewer than four rows
                                                                // remain from i, the view is held at the end:
                                                                // numJump 6 gives 1208 and -958.
                                                                if (numJump - i >= 4)
                                                                {
                                                                    m_DicCardScrollView[IdScroll].transform.localPosition = new Vector3(m_DicCardScrollView[IdScroll].transform.localPosition.x, 800 + 150 * i, 0);
                                                                    m_DicCardScrollView[IdScroll].transform.GetComponent<UIPanel>().clipOffset = new Vector2(0, -550f - (150 * i));
                                                                }
                                                                else
                                                                {
                                                                    m_DicCardScrollView[IdScroll].transform.localPosition = new Vector3(m_DicCardScrollView[IdScroll].transform.localPosition.x, 758 + 150 * (numJump - 3), 0);
                                                                    m_DicCardScrollView[IdScroll].transform.GetComponent<UIPanel>().clipOffset = new Vector2(0, -508f - (150 * (numJump - 3)));
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        obj_s1.transform.FindChild("GetButton/Bg").GetComponent<UISprite>().SetGray();
                                                        obj_s1.transform.FindChild("GetButton/Sprite").GetComponent<UISprite>().SetGray();
                                                    }
                                                }
                                                else if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 14)
                                                {
                                                    foreach (int IdScroll in m_DicCardScrollView.Keys)
                                                    {
                                                        if (m_DicCardScrollView[IdScroll] != null)
                                                        {
                                                            m_DicCardScrollView[IdScroll].transform.localPosition = new Vector3(m_DicCardScrollView[IdScroll].transform.localPosition.x, 495, 0);
                                                            m_DicCardScrollView[IdScroll].transform.GetComponent<UIPanel>().clipOffset = new Vector2(0, -245);
                                                        }
                                                    }
                                                    if (m_ActivityIngXml_3[IdKey2].XmlDate[i] == -1)
                                                    {
                                                        obj_s1.transform.FindChild("GetButton/Bg").GetComponent<UISprite>().SetGray();
                                                        obj_s1.transform.FindChild("GetButton/Sprite").GetComponent<UISprite>().SetGray();
                                                    }
                                                    else if (m_ActivityIngXml_3[IdKey2].XmlDate[i] == 0)
                                                    {
                                                        obj_s1.transform.FindChild("GetButton/Bg").gameObject.SetActive(false);
                                                        obj_s1.transform.FindChild("GetButton/Sprite").gameObject.SetActive(false);
                                                        obj_s1.transform.FindChild("GetButton/Get").gameObject.SetActive(true);
                                                    }
                                                }
                                                else if (m_ActivityIngXml_3[IdKey2].XmlDate[i] == 1)
                                                {
                                                    GameObject obj_red = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj_lock, obj_s1.transform);
                                                    obj_red.transform.localPosition = new Vector3(225, 0, 0);
                                                    obj_red.transform.FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();
                                                    m_DicCardRedTipShow.Add(i, obj_red);
                                                    foreach (int IdScroll in m_DicCardScrollView.Keys)
                                                    {
                                                        // For this activity id the view is moved to the end
                                                        // position on every row with state 1, without
                                                        // checking the one-shot flag.
                                                        if (m_DicCardScrollView[IdScroll] != null && m_ActivityIngXml_1[IdKey].XnlDate_1 == 180000046)
                                                        {
                                                            m_DicCardScrollView[IdScroll].transform.localPosition = new Vector3(m_DicCardScrollView[IdScroll].transform.localPosition.x, 758 + 150 * (numJump - 3), 0);
                                                            m_DicCardScrollView[IdScroll].transform.GetComponent<UIPanel>().clipOffset = new Vector2(0, -508f - (150 * (numJump - 3)));
                                                        }
                                                        if (m_DicCardScrollView[IdScroll] != null && m_bRendShow == true)
                                                        {
                                                            m_bRendShow = false;
                                                            // Three rows or fewer fit in the view, so the fixed
                                                            // position 600 with offset -350 is used.
                                                            if (numJump <= 3)
                                                            {
                                                                m_DicCardScrollView[IdScroll].transform.localPosition = new Vector3(m_DicCardScrollView[IdScroll].transform.localPosition.x, 600, 0);
                                                                m_DicCardScrollView[IdScroll].transform.GetComponent<UIPanel>().clipOffset = new Vector2(0, -350);
                                                            }
                                                            else if (numJump - i >= 4)
                                                            {
                                                                m_DicCardScrollView[IdScroll].transform.localPosition = new Vector3(m_DicCardScrollView[IdScroll].transform.localPosition.x, 800 + 150 * i, 0);
                                                                m_DicCardScrollView[IdScroll].transform.GetComponent<UIPanel>().clipOffset = new Vector2(0, -550f - (150 * i));
                                                            }
                                                            else
                                                            {
                                                                m_DicCardScrollView[IdScroll].transform.localPosition = new Vector3(m_DicCardScrollView[IdScroll].transform.localPosition.x, 758 + 150 * (numJump - 3), 0);
                                                                m_DicCardScrollView[IdScroll].transform.GetComponent<UIPanel>().clipOffset = new Vector2(0, -508f - (150 * (numJump - 3)));
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (m_ActivityIngXml_3[IdKey2].XmlDate[i] == 2)
                                                {
                                                    obj_s1.transform.FindChild("GetButton/Bg").gameObject.SetActive(false);
                                                    obj_s1.transform.FindChild("GetButton/Sprite").gameObject.SetActive(false);
                                                    obj_s1.transform.FindChild("GetButton/Get").gameObject.SetActive(true);
                                                }
                                                else
                                                {
                                                    obj_s1.transform.FindChild("GetButton/Bg").GetComponent<UISprite>().SetGray();
                                                    obj_s1.transform.FindChild("GetButton/Sprite").GetComponent<UISprite>().SetGray();
                                                }
                                            }
                                        }
                                        // Panel height grows by 155 per row: 1 row gives 700, 2
                                        // give 860, 3 give 965, and none gives 500. Type 22 adds
                                        // 200 for Tip5.
                                        if (numJump == 1)
                                        {
                                            obj_s.transform.FindChild("Bg").GetComponent<UISprite>().height = 700;
                                        }
                                        else if (numJump == 2)
                                        {
                                            obj_s.transform.FindChild("Bg").GetComponent<UISprite>().height = 550 + (numJump * 155);
                                        }
                                        else
                                        {
                                            obj_s.transform.FindChild("Bg").GetComponent<UISprite>().height = 500 + (numJump * 155);
                                        }
                                        if (m_ActivityIngXml_1[IdKey].XnlDate_2 == 22)
                                        {
                                            int iheight = obj_s.transform.FindChild("Bg").GetComponent<UISprite>().height;
                                            obj_s.transform.FindChild("Bg").GetComponent<UISprite>().height = iheight + 200;
                                        }
                                    }
                                }
                                break;
                        }
                        // Stored under key 0; the 6509 reply switches Tip5 on this panel.
                        m_DicCardShow.Add(0, obj_s);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends the 6509 request for the id stored by OnClickBuyJiJin. OnClickBuyJiJin places it in
    /// the UI system's m_BuyGetMoneyBack.
    /// </summary>
    public void BuyJiJin()
    {
        protocol.ActivityExtActionCS acrCS = new protocol.ActivityExtActionCS();
        acrCS.activityId = m_BuyJiJinId;
        HttpMgr.HttpCmdRequest<protocol.ActivityExtActionCS>(Cmd.E_RECHARGE_ACTIVITYING_MSG_6509, acrCS, true);
    }

    private void OnClickBuyJiJin(GameObject obj)
    {
        // Acts only while Bg1 is active; the bought state hides Bg1, both in SetActivityShow and
        // in the 6509 reply.
        if (obj.transform.FindChild("Bg1").gameObject.active)
        {
            m_BuyJiJinId = int.Parse(obj.transform.FindChild("Mark").GetComponent<UILabel>().text);
            // Passes 1000 and the SHOP_TITLE_27 text formatted with 1000 to GetBuyDiamond, then
            // stores BuyJiJin in m_BuyGetMoneyBack.
            KKSingleton<KKUISystem>.Instance.GetBuyDiamond(1000, string.Format(Localization.Get("SHOP_TITLE_27"), 1000));
            KKSingleton<KKUISystem>.Instance.m_BuyGetMoneyBack = BuyJiJin;
        }
    }

    /// <summary>
    /// Uses the downloaded banner when its file exists under AssetBundles/Textures, otherwise the
    /// default activity_banner_01.png.
    /// </summary>
    private void SetAbTxture(UITexture m_Texture, string m_TextureName)
    {
        string fPath = KKFileUtils.GetFilePath("/AssetBundles/Textures/" + m_TextureName + ".png");
        if (File.Exists(fPath))
        {
            m_Texture.mainTexture = KKFileUtils.CreateTextureFromFile(m_TextureName + ".png");
        }
        else
        {
            m_Texture.mainTexture = KKFileUtils.CreateTextureFromFile("activity_banner_01.png");
        }
    }

    /// <summary>
    /// Parses the clicked button's hidden labels and acts on Stare. Type 12 sends a claim when
    /// Stare is above 0; other types send one when Stare is 1. Stare 2 and 3 show ACTIVITY_TITLE_14
    /// and 19, other values show 15, and 4 closes this window, sets m_isTopMonthCards and opens
    /// KKShop. Nothing happens while a claim is pending.
    /// </summary>
    private void OnClickGetRewardButton(GameObject obj)
    {
        if (m_bCanGetRward)
        {
            // Clears character slots from the previous claim so only this row's ids remain.
            for (int j = 0; j < 5; j++)
            {
                GetCardInfo[j] = null;
            }
            string mId = obj.transform.FindChild("Id").GetComponent<UILabel>().text;
            string mNum = obj.transform.FindChild("Num").GetComponent<UILabel>().text;
            string mStare = obj.transform.FindChild("Stare").GetComponent<UILabel>().text;
            string mActivityStyle = obj.transform.FindChild("ActivityStyle").GetComponent<UILabel>().text;
            int id = int.Parse(mId);
            int num = int.Parse(mNum);
            int stare = int.Parse(mStare);
            int actStyle = int.Parse(mActivityStyle);
            if (actStyle == 12)
            {
                if (stare > 0)
                {
                    ActivityId = id;
                    // Num is the 0-based row index and the award index sent is 1-based, so row 0
                    // claims index 1.
                    ActivityIdNum = num + 1;
                    ActivityIdGetButton = obj;
                    string mItemId = obj.transform.FindChild("ItemId").GetComponent<UILabel>().text;
                    string[] m_ItemId = new string[4];
                    for (int j = 0; j < 4; j++)
                    {
                        // A label holding "0" means no character for that slot; otherwise the
                        // local character info fills slots 1 to 4.
                        m_ItemId[j] = obj.transform.FindChild("ItemId/ItemId" + (j + 1).ToString()).GetComponent<UILabel>().text;
                        if (m_ItemId[j] != "0")
                        {
                            GetCardInfo[j + 1] = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(int.Parse(m_ItemId[j]));
                        }
                    }
                    if (mItemId != "0")
                    {
                        m_bOwnCard = true;
                        GetCardInfo[0] = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(int.Parse(mItemId));
                    }
                    SetResp(3, id, num + 1);
                    // Blocks further claims until the 6505 reply sets the gate again.
                    m_bCanGetRward = false;
                }
                else
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_15"));
                }
            }
            else if (stare == 1)
            {
                // Same claim setup as the type-12 branch, for any other type whose Stare is 1.
                ActivityId = id;
                ActivityIdNum = num + 1;
                ActivityIdGetButton = obj;
                string mItemId = obj.transform.FindChild("ItemId").GetComponent<UILabel>().text;
                string[] m_ItemId = new string[4];
                for (int j = 0; j < 4; j++)
                {
                    m_ItemId[j] = obj.transform.FindChild("ItemId/ItemId" + (j + 1).ToString()).GetComponent<UILabel>().text;
                    if (m_ItemId[j] != "0")
                    {
                        GetCardInfo[j + 1] = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(int.Parse(m_ItemId[j]));
                    }
                }
                if (mItemId != "0")
                {
                    m_bOwnCard = true;
                    GetCardInfo[0] = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(int.Parse(mItemId));
                }
                SetResp(3, id, num + 1);
                m_bCanGetRward = false;
            }
            else if (stare == 2)
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_14"));
            }
            else if (stare == 3)
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_19"));
            }
            else if (stare == 4)
            {
                CloseActivityIngUI();
                KKSingleton<KKUISystem>.Instance.m_isTopMonthCards = true;
                KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
            }
            else
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_15"));
            }
        }
    }

    /// <summary>
    /// Make holds the sequence number written by SetActivityList. The panel for that number in the
    /// current class is built, and m_bRendShow is re-armed afterwards.
    /// </summary>
    private void OnClickActivityList(GameObject obj)
    {
        string Num = obj.transform.FindChild("Make").GetComponent<UILabel>().text;
        int NumId = int.Parse(Num);
        SetActivityShow(KKSingleton<KKUISystem>.Instance.m_ActivityingStyle, NumId);
        m_bRendShow = true;
    }

    /// <summary>
    /// Each go-to handler closes this window first, then opens the target screen and sets the
    /// matching entry flag on the UI system.
    /// </summary>
    private void OnClickGoToDrag(GameObject obj)
    {
        CloseActivityIngUI();
        KKSingleton<KKUISystem>.Instance.ShowUI("KKActivity");
        KKSingleton<KKUISystem>.Instance.m_bEnterDragon = true;
    }
    private void OnClickGoToStar(GameObject obj)
    {
        CloseActivityIngUI();
        KKSingleton<KKUISystem>.Instance.ShowUI("KKActivity");
        KKSingleton<KKUISystem>.Instance.m_bEnterStar = true;
    }
    private void OnClickGoToContest(GameObject obj)
    {
        CloseActivityIngUI();
        KKSingleton<KKUISystem>.Instance.ShowUI("KKActivity");
        KKSingleton<KKUISystem>.Instance.m_bEnterGet = true;
    }
    private void OnClickGoToShop(GameObject obj)
    {
        CloseActivityIngUI();
        KKSingleton<KKUISystem>.Instance.GoToShopDiamond();
    }
    private void OnClickGoToVip(GameObject obj)
    {
        CloseActivityIngUI();
        KKSingleton<KKUISystem>.Instance.m_bEnterShopVip = true;
        KKSingleton<KKUISystem>.Instance.GoToShopDiamond();
    }

    /// <summary>
    /// Plays the close sound itself, since InitData cleared the default click sound. It destroys
    /// list and row tips before closing the window.
    /// </summary>
    private void OnClickCloseButton(GameObject obj)
    {
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_CLOSE);

        foreach (int IDCard in m_DicCardRedTipList.Keys)
        {
            if (m_DicCardRedTipList[IDCard] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardRedTipList[IDCard]);
            }
        }
        foreach (int IDCard in m_DicCardRedTipShow.Keys)
        {
            if (m_DicCardRedTipShow[IDCard] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardRedTipShow[IDCard]);
            }
        }
        m_DicCardRedTipList.Clear();
        m_DicCardRedTipShow.Clear();
        CloseActivityIngUI();
    }

    /// <summary>
    /// Removes the listener before clearing, so replies that arrive later no longer reach code that
    /// uses the view ClearDictionaryDate sets to null. It then deletes the KKActivityIng window
    /// through the UI system.
    /// </summary>
    public void CloseActivityIngUI()
    {
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnActivityIngResp);
        ClearDictionaryDate();
        KKSingleton<KKUISystem>.Instance.DelUI("KKActivityIng");
    }

    /// <summary>
    /// Replaces the scroll view under m_ActivityIngObj[0] with a fresh instance and stores it under
    /// key 0, the key SetActivityShow iterates.
    /// </summary>
    private void InitShowDate()
    {
        foreach (int IDCard in m_DicCardScrollView.Keys)
        {
            if (m_DicCardScrollView[IDCard] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardScrollView[IDCard]);
            }
        }
        m_DicCardScrollView.Clear();
        GameObject obj = Resources.Load("Windows/KKScrollViewVertical") as GameObject;
        GameObject gb = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj, m_KKActivityIng.m_ActivityIngObj[0].transform).gameObject;
        gb.name = "KKScrollViewVertical";
        gb.transform.localPosition = new Vector3(98f, 257f, 0);
        // NGUI clip range as center x, y and width, height: a 552 by 516 window centered at (93,
        // -308).
        gb.transform.GetComponent<UIPanel>().clipRange = new Vector4(93, -308, 552, 516);
        m_DicCardScrollView.Add(0, gb);
    }

    /// <summary>
    /// Destroys list entries and the scroll view, along with the panels and tips under them. It
    /// empties their dictionaries, drops the view and clears the pending claim. Definitions, states
    /// and the red-tip dictionaries are kept.
    /// </summary>
    private void ClearDictionaryDate()
    {
        foreach (int IDCard in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[IDCard] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardIcon[IDCard]);
            }
        }
        foreach (int IDCard in m_DicCardScrollView.Keys)
        {
            if (m_DicCardScrollView[IDCard] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardScrollView[IDCard]);
            }
        }
        m_DicCardIcon.Clear();
        m_DicCardScrollView.Clear();
        m_KKActivityIng = null;
        ActivityId = ActivityIdNum = 0;
        ActivityIdGetButton = null;
        m_ActivityDiamond = 1;
    }

    /// <summary>
    /// Request dispatcher: 1 sends nothing, 2 asks for all activity states (6506), and 3 claims
    /// award date_2 of activity date_1 (6505). Any other id does nothing.
    /// </summary>
    public void SetResp(int id, int date_1, int date_2)
    {
        switch (id)
        {
            case 1:
                break;
            case 2:
                protocol.GetActivityStateCS mGDCS = new protocol.GetActivityStateCS();
                HttpMgr.HttpCmdRequest<protocol.GetActivityStateCS>(Cmd.E_RECHARGE_ACTIVITYING_MSG_6506, mGDCS, true);
                break;
            case 3:
                protocol.GetActivityAwardCS getRewardCS = new protocol.GetActivityAwardCS();
                getRewardCS.activityId = date_1;
                getRewardCS.awardIndex = date_2;
                HttpMgr.HttpCmdRequest<protocol.GetActivityAwardCS>(Cmd.E_RECHARGE_ACTIVITYING_MSG_6505, getRewardCS, true);
                break;
        }
    }

    /// <summary>
    /// Handles network replies while registered, and all of them wait on the UI system's m_bResp
    /// flag. For 6502, 6506, 6509 and 6505, a nonzero code shows the server's error text; a failed
    /// claim also reopens the claim gate.
    /// </summary>
    private void OnActivityIngResp(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        if (KKSingleton<KKUISystem>.Instance.m_bResp == false)
        {
            return;
        }
        switch (msgCntx.msgType)
        {
            // 6502: activity definitions. Each entry is copied into m_ActivityIngXml_1 with a
            // layout picked from its type and a sequence number counted separately for class 0 and
            // for all other classes.
            case Cmd.E_RECHARGE_ACTIVITYING_MSG_6502:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC ecs0 = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(ecs0.msg);
                    return;
                }
                protocol.GetActivityListSC GASC = new protocol.GetActivityListSC();
                KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.GetActivityListSC>(GASC, msgCntx.cmd);
                m_ActivityIngXml_1.Clear();
                int dateId_1 = 0;
                int dateId_0 = 0;
                for (int i = 0; i < GASC.activityList.Count; i++)
                {
                    ActivityIngXml_1 mActivityIngXml_1 = new ActivityIngXml_1();
                    mActivityIngXml_1.XnlDate_1 = GASC.activityList[i].activityId;
                    mActivityIngXml_1.XnlDate_2 = GASC.activityList[i].activityType;
                    // Layout by type: 0, 1, 5, 6 and 11 upward get 3 (progress rows), 2 to 4 get 1
                    // (go-to button), and the rest, such as 7 to 10, get 2 (single claim). Then 19
                    // is moved to 1 and 20 to 3.
                    if (GASC.activityList[i].activityType == 1 || GASC.activityList[i].activityType == 5 || GASC.activityList[i].activityType == 6 || GASC.activityList[i].activityType >= 11 || GASC.activityList[i].activityType == 0)
                    {
                        mActivityIngXml_1.XnlDate_19 = 3;
                    }
                    else if (GASC.activityList[i].activityType >= 2 && GASC.activityList[i].activityType <= 4)
                    {
                        mActivityIngXml_1.XnlDate_19 = 1;
                    }
                    else
                    {
                        mActivityIngXml_1.XnlDate_19 = 2;
                    }
                    if (GASC.activityList[i].activityType == 19)
                    {
                        mActivityIngXml_1.XnlDate_19 = 1;
                    }
                    else if (GASC.activityList[i].activityType == 20)
                    {
                        mActivityIngXml_1.XnlDate_19 = 3;
                    }
                    else if (GASC.activityList[i].activityType == 5)
                    {
                        KKSingleton<KKUISystem>.Instance.m_ActivyDays = GASC.activityList[i].activityId;
                    }
                    // Class 0 counts with dateId_0 and every other class with dateId_1, so each
                    // group is numbered 1, 2, 3 in reply order.
                    if (GASC.activityList[i].activityClass == 0)
                    {
                        dateId_0++;
                        mActivityIngXml_1.XnlDate_3 = dateId_0;
                    }
                    else
                    {
                        dateId_1++;
                        mActivityIngXml_1.XnlDate_3 = dateId_1;
                    }

                    // Type 13 sets m_ChatShopingShow, and type 12 stores its activity id for the
                    // red-tip pass in SetActivityRedTip.
                    if (GASC.activityList[i].activityType == 13)
                    {
                        KKSingleton<KKUISystem>.Instance.m_ChatShopingShow = true;
                    }
                    if (GASC.activityList[i].activityType == 12)
                    {
                        KKSingleton<KKUISystem>.Instance.m_ActivityAllDayGetId = GASC.activityList[i].activityId;
                    }

                    mActivityIngXml_1.XnlDate_4 = GASC.activityList[i].activityName;
                    mActivityIngXml_1.XnlDate_5 = GASC.activityList[i].activityIcon;
                    mActivityIngXml_1.XnlDate_6 = GASC.activityList[i].activityDateDescription;
                    mActivityIngXml_1.XnlDate_7 = GASC.activityList[i].activityStartDate;
                    mActivityIngXml_1.XnlDate_8 = GASC.activityList[i].activityEndDate;
                    mActivityIngXml_1.XnlDate_9 = GASC.activityList[i].timeInDay_1;
                    mActivityIngXml_1.XnlDate_10 = GASC.activityList[i].timeInDay_2;
                    mActivityIngXml_1.XnlDate_11 = GASC.activityList[i].timeInDay_3;
                    mActivityIngXml_1.XnlDate_12 = GASC.activityList[i].activityIntro;
                    mActivityIngXml_1.XnlDate_13 = GASC.activityList[i].activityTips;
                    mActivityIngXml_1.XnlDate_14 = GASC.activityList[i].activityCondition;
                    mActivityIngXml_1.XnlDate_15 = GASC.activityList[i].activitySpeArgs;
                    mActivityIngXml_1.XnlDate_18 = GASC.activityList[i].activityClass;
                    // Lists are copied by index into the definition's arrays; SetActivityShow
                    // reads thresholds, rewards and texts at indexes 0 to 19.
                    for (int j = 0; j < GASC.activityList[i].rewardDrops.Count; j++)
                    {
                        mActivityIngXml_1.XnlDate_16[j] = GASC.activityList[i].rewardDrops[j];
                    }
                    for (int j = 0; j < GASC.activityList[i].rewardRequire.Count; j++)
                    {
                        mActivityIngXml_1.XnlDate_17[j] = GASC.activityList[i].rewardRequire[j];
                    }
                    for (int j = 0; j < GASC.activityList[i].requireText.Count; j++)
                    {
                        mActivityIngXml_1.XnlDate_20[j] = GASC.activityList[i].requireText[j];
                    }
                    for (int j = 0; j < GASC.activityList[i].requireStr.Count; j++)
                    {
                        mActivityIngXml_1.XnlDate_21[j] = GASC.activityList[i].requireStr[j];
                    }
                    m_ActivityIngXml_1.Add(i, mActivityIngXml_1);
                    // This runs inside the loop, so each copied entry marks the data as loaded and
                    // sends a 6506 request. An empty list sends none.
                    KKSingleton<KKUISystem>.Instance.m_ActivityOverData = true;
                    SetResp(2, 0, 0);
                }
                break;
            // 6506: award states. The whole table is replaced, then either the purchase refresh
            // runs (m_JiJinGo) or the list is rebuilt.
            case Cmd.E_RECHARGE_ACTIVITYING_MSG_6506:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC ecs0 = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(ecs0.msg);
                    return;
                }
                protocol.GetActivityStateSC GDSC = new protocol.GetActivityStateSC();
                KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.GetActivityStateSC>(GDSC, msgCntx.cmd);
                m_ActivityIngXml_3.Clear();
                for (int j = 0; j < GDSC.activityState.Count; j++)
                {
                    ActivityIngXml_3 mActivityIngXml_3 = new ActivityIngXml_3();
                    mActivityIngXml_3.XnlDate_1 = GDSC.activityState[j].activityId;
                    mActivityIngXml_3.XnlDate_2 = GDSC.activityState[j].progress;
                    mActivityIngXml_3.XnlDate_3 = GDSC.activityState[j].isOpen;
                    mActivityIngXml_3.XnlDate_4 = GDSC.activityState[j].ext;
                    for (int i = 0; i < GDSC.activityState[j].awardState.Count; i++)
                    {
                        // Zeroing follows each copy, so every reward state of a closed activity
                        // ends up 0, which raises no tips.
                        mActivityIngXml_3.XmlDate[i] = GDSC.activityState[j].awardState[i];
                        if (GDSC.activityState[j].isOpen == false)
                        {
                            mActivityIngXml_3.XmlDate[i] = 0;
                        }
                    }
                    m_ActivityIngXml_3.Add(j, mActivityIngXml_3);
                }
                // After a purchase, the tips and the same type-22 panel are refreshed and the list
                // entries stay as they are.
                if (m_JiJinGo)
                {
                    SetActivityRedTip();
                    SetActivityShow(KKSingleton<KKUISystem>.Instance.m_ActivityingStyle, m_JiJinId);
                    m_bRendShow = true;
                    m_JiJinGo = false;
                }
                else
                {
                    InitDateHttp1();
                }
                break;
            // 6509: purchase confirmed. The panel's Tip5 switches from Bg1 to Bg, which also stops
            // OnClickBuyJiJin. Fresh states are requested with m_JiJinGo set, so that reply
            // reopens the same panel.
            case Cmd.E_RECHARGE_ACTIVITYING_MSG_6509:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC ecs0 = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(ecs0.msg);
                    return;
                }
                protocol.ActivityExtActionCS eacCS = new protocol.ActivityExtActionCS();
                KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.ActivityExtActionCS>(eacCS, msgCntx.cmd);
                foreach (int IDCard in m_DicCardShow.Keys)
                {
                    m_DicCardShow[IDCard].transform.FindChild("Tip5/Bg1").gameObject.SetActive(false);
                    m_DicCardShow[IDCard].transform.FindChild("Tip5/Bg").gameObject.SetActive(true);
                }
                m_JiJinGo = true;
                SetResp(2, 0, 0);
                break;
            // 1401: character list. A card id not seen before is stored. While the KKActivityIng
            // window exists under parentTran, the card opens the character window with
            // YesChangName and NoChangName as callbacks. m_PetId keeps the last such id.
            case Cmd.E_GET_CHARACTER_LIST_1401:
                protocol.GetCardsSC mGetC = new protocol.GetCardsSC();
                KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.GetCardsSC>(mGetC, msgCntx.cmd);
                for (int i = 0; i < mGetC.cards.Count; i++)
                {
                    if (!m_DicCard.ContainsKey(mGetC.cards[i].id))
                    {
                        m_DicCard[mGetC.cards[i].id] = mGetC.cards[i];
                        if (mGetC.cards[i] != null)
                        {
                            m_PetId = mGetC.cards[i].id;
                            string name = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(mGetC.cards[i].id).m_name;
                           
                            if (KKSingleton<KKUISystem>.Instance.parentTran.FindChild("KKActivityIng"))
                            {
                                KKGetCharacterWindow.Create(mGetC.cards[i], name, YesChangName, NoChangName);
                            }
                        }
                    }
                }
                break;
            // 6505: claim result. On error the pending claim is dropped and the gate reopened. On
            // success the stored state, the row button and the tips are updated by type, and then
            // the pending claim is cleared.
            case Cmd.E_RECHARGE_ACTIVITYING_MSG_6505:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC ecs0 = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(ecs0.msg);
                    ActivityId = ActivityIdNum = 0;
                    ActivityIdGetButton = null;
                    m_bCanGetRward = true;
                }
                else
                {
                    if (ActivityIdGetButton != null)
                    {
                        // Type 12: the state is a count that each claim lowers by one. At 0 the
                        // row tip goes, the list tip goes once no row tips remain, and the city
                        // red point closes once no list tips remain. For example, a count of 2
                        // keeps both tips after the first claim.
                        if (ActivityIdGetButton.transform.FindChild("ActivityStyle").GetComponent<UILabel>().text == "12")
                        {
                            foreach (int IdKey in m_ActivityIngXml_3.Keys)
                            {
                                if (m_ActivityIngXml_3[IdKey].XnlDate_1 == ActivityId)
                                {
                                    m_ActivityIngXml_3[IdKey].XmlDate[ActivityIdNum - 1]--;
                                    if (m_ActivityIngXml_3[IdKey].XmlDate[ActivityIdNum - 1] == 0)
                                    {
                                        int mNumOut = 0;
                                        int mCardRedTipNum = 0;
                                        if (m_DicCardRedTipShow.ContainsKey(ActivityIdNum - 1))
                                        {
                                            UnityEngine.Object.Destroy(m_DicCardRedTipShow[ActivityIdNum - 1]);
                                            m_DicCardRedTipShow.Remove(ActivityIdNum - 1);
                                        }
                                        foreach (int m_Num in m_DicCardRedTipShow.Keys)
                                        {
                                            mNumOut++;
                                        }
                                        if (mNumOut == 0 && m_DicCardRedTipList.ContainsKey(ActivityId))
                                        {
                                            UnityEngine.Object.Destroy(m_DicCardRedTipList[ActivityId]);
                                            m_DicCardRedTipList.Remove(ActivityId);
                                        }
                                        foreach (int m_Num in m_DicCardRedTipList.Keys)
                                        {
                                            mCardRedTipNum++;
                                        }
                                        if (mCardRedTipNum == 0)
                                        {
                                            KKSingleton<KKUISystem>.Instance.m_isRedActivity = false;
                                            if (KKSingleton<KKUISystem>.Instance.m_ActivityingStyle == 0)
                                            {
                                                // Which city red point closes depends on the list
                                                // style being shown.
                                                KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING);
                                            }
                                            else
                                            {
                                                KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING_1);
                                            }
                                        }

                                        // With Stare set to 0, a later click on this type-12
                                        // button shows ACTIVITY_TITLE_15.
                                        if (ActivityIdGetButton.transform.FindChild("Get"))
                                        {
                                            ActivityIdGetButton.transform.FindChild("Bg").GetComponent<UISprite>().SetGray();
                                            ActivityIdGetButton.transform.FindChild("Sprite").GetComponent<UISprite>().SetGray();
                                            ActivityIdGetButton.transform.FindChild("Stare").GetComponent<UILabel>().text = "0";
                                        }
                                    }
                                }
                            }
                        }
                        else if (ActivityIdGetButton.transform.FindChild("ActivityStyle").GetComponent<UILabel>().text == "14")
                        {
                            // Type 14: a state of 1 turns the button into the Get mark with Stare
                            // 2, and the state is then lowered by one. The m_DicCardRedTipListNew
                            // tip goes when none of the first ten states stays above 0, the same
                            // test SetActivityRedTip uses.
                            foreach (int IdKey in m_ActivityIngXml_3.Keys)
                            {
                                if (m_ActivityIngXml_3[IdKey].XnlDate_1 == ActivityId)
                                {
                                    if (m_ActivityIngXml_3[IdKey].XmlDate[ActivityIdNum - 1] == 1)
                                    {
                                        if (ActivityIdGetButton.transform.FindChild("Get"))
                                        {
                                            ActivityIdGetButton.transform.FindChild("Bg").gameObject.SetActive(false);
                                            ActivityIdGetButton.transform.FindChild("Sprite").gameObject.SetActive(false);
                                            ActivityIdGetButton.transform.FindChild("Get").gameObject.SetActive(true);
                                            ActivityIdGetButton.transform.FindChild("Stare").GetComponent<UILabel>().text = "2";
                                        }
                                    }
                                    m_ActivityIngXml_3[IdKey].XmlDate[ActivityIdNum - 1]--;
                                }
                            }
                            int iActivityId = 0;
                            foreach (int IdKey in m_ActivityIngXml_3.Keys)
                            {
                                if (m_ActivityIngXml_3[IdKey].XnlDate_1 == ActivityId)
                                {
                                    for (int i = 0; i < 10; i++)
                                    {
                                        if (m_ActivityIngXml_3[IdKey].XmlDate[i] > 0)
                                        {
                                            iActivityId = 1;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (iActivityId == 0 && m_DicCardRedTipListNew.ContainsKey(ActivityId))
                            {
                                UnityEngine.Object.Destroy(m_DicCardRedTipListNew[ActivityId]);
                                m_DicCardRedTipListNew.Remove(ActivityId);
                            }
                        }
                        else
                        {
                            // Other types: the claimed row's state becomes 2, with the same tip
                            // and red-point cleanup as type 12. The button switches to the Get
                            // mark with Stare 2, so a new click shows ACTIVITY_TITLE_14.
                            foreach (int IdKey in m_ActivityIngXml_3.Keys)
                            {
                                if (m_ActivityIngXml_3[IdKey].XnlDate_1 == ActivityId)
                                {
                                    m_ActivityIngXml_3[IdKey].XmlDate[ActivityIdNum - 1] = 2;
                                }
                            }
                            int mNumOut = 0;
                            int mCardRedTipNum = 0;
                            if (m_DicCardRedTipShow.ContainsKey(ActivityIdNum - 1))
                            {
                                UnityEngine.Object.Destroy(m_DicCardRedTipShow[ActivityIdNum - 1]);
                                m_DicCardRedTipShow.Remove(ActivityIdNum - 1);
                            }
                            foreach (int m_Num in m_DicCardRedTipShow.Keys)
                            {
                                mNumOut++;
                            }
                            // The list tip stays while any row tip remains on the open panel.
                            if (mNumOut == 0 && m_DicCardRedTipList.ContainsKey(ActivityId))
                            {
                                UnityEngine.Object.Destroy(m_DicCardRedTipList[ActivityId]);
                                m_DicCardRedTipList.Remove(ActivityId);
                            }
                            foreach (int m_Num in m_DicCardRedTipList.Keys)
                            {
                                mCardRedTipNum++;
                            }
                            if (mCardRedTipNum == 0)
                            {
                                KKSingleton<KKUISystem>.Instance.m_isRedActivity = false;
                                if (KKSingleton<KKUISystem>.Instance.m_ActivityingStyle == 0)
                                {
                                    KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING);
                                }
                                else
                                {
                                    KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_ACTIVITYING_1);
                                }
                            }

                            if (ActivityIdGetButton.transform.FindChild("Get"))
                            {
                                ActivityIdGetButton.transform.FindChild("Bg").gameObject.SetActive(false);
                                ActivityIdGetButton.transform.FindChild("Sprite").gameObject.SetActive(false);
                                ActivityIdGetButton.transform.FindChild("Get").gameObject.SetActive(true);
                                ActivityIdGetButton.transform.FindChild("Stare").GetComponent<UILabel>().text = "2";
                            }
                        }
                    }
                    // Releases the pending claim and reopens the gate for the next click.
                    ActivityId = ActivityIdNum = 0;
                    ActivityIdGetButton = null;
                    m_bCanGetRward = true;
                }
                break;
        }
    }
    /// <summary>
    /// First callback passed to KKGetCharacterWindow.Create; its body is empty.
    /// </summary>
    void YesChangName()
    {

    }
    /// <summary>
    /// Second callback passed to KKGetCharacterWindow.Create. It removes the card in m_PetId, the
    /// last new card handled in the 1401 reply.
    /// </summary>
    void NoChangName()
    {
        KKCharacterDataMgr.SharedInstance().RemovePbCard(m_PetId);
    }
}
