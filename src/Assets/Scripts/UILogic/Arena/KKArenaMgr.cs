/*
 * Runs the arena screen. It registers itself with the UI system, listens for network replies and,
 * on Init, requests the player's arena info, the challenge targets and the battle records.
 * OnArenaIngResp then fills labels, rival rows and popups as each reply arrives. State is shared
 * through m_ArenaXmlData.XmlData (player stats from reply 1601), m_DicPeopleXmlData (rivals from
 * 1602), m_ArenaRecord (records from 1605) and m_ArenaXml (the level table, read once from a local
 * file). The attack and defence teams are six-slot comma-joined strings, PvpGoTeam and PvpTeam,
 * where "0" marks an empty slot; the list-click handlers edit them. Spawned GameObjects are
 * tracked in int-keyed dictionaries so the Clear helpers can destroy them before a list is
 * rebuilt; Init must run first because it creates the view and binds every button, and
 * CloseArenaUI undoes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using protocol;
using LocalDataProto;

/// <summary>
/// UI manager for the arena screen, built on KKBaseUIMgr. Most handlers reach widgets through fixed
/// indices into the view's m_ArenaObj, m_ArenaLabel, m_ArenaSprite and m_ArenaTrans arrays, so the
/// prefab layout and these indices must stay in step.
/// </summary>
public class KKArenaMgr : KKBaseUIMgr//竞技场
{
    public const int CST_MAP_ID = 110009013;

    /// <summary>
    /// View holder created in Init and set to null in CloseArenaUI; every handler that touches the
    /// view needs Init to have run since the last close.
    /// </summary>
    private KKArena m_KKArena;
    
    //防止每次竞技场列表都弹奖励界面//
    private bool     m_bGetHonorData = false;
    /// <summary>
    /// Rival row objects built by SetRefreshRival, keyed by the rival's position 0 to 2 in the last
    /// target reply; ClearEnemeyData destroys them.
    /// </summary>
    private Dictionary<int, GameObject> m_DicCardIcon = new Dictionary<int, GameObject>(); //大家卡牌icon
    /// <summary>
    /// Holds the reward window under key 0 only. OnClickCloseAwardsButton destroys and clears it,
    /// and that must happen before SetShowAwards runs again, because Add on an existing key throws.
    /// </summary>
    private Dictionary<int, GameObject> m_DicAward = new Dictionary<int, GameObject>(); 
    /// <summary>
    /// Shared by two popups: SwtAwardList stores reward rows keyed by level index, and
    /// SetShowRecord stores the record window under key 0. ClearUpDataAward empties it before
    /// either one is opened.
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardIcon = new Dictionary<int, GameObject>(); 
    /// <summary>
    /// Also shared: holds the reward scroll view under key 0 and the record rows keyed by record
    /// index. It is emptied by ClearUpDataAward.
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardDrag = new Dictionary<int, GameObject>(); 
    /// <summary>
    /// Selectable card items in the team picker list. Each is named with its card id so the click
    /// handlers can parse it back.
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardGoGame = new Dictionary<int, GameObject>(); 
    /// <summary>
    /// Copies of picked cards placed in the team slots, keyed by slot index 0 to 5.
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardGoGame1 = new Dictionary<int, GameObject>(); 
    /// <summary>
    /// Scroll view created by AddScrollView for the picker. The builders look only at key 0.
    /// </summary>
    private Dictionary<int, GameObject> m_DicAwardGoGameView = new Dictionary<int, GameObject>();
    /// <summary>
    /// Item icons shown on the six slot buttons, keyed by slot number 1 to 6 to match the slot
    /// numbers used by OnClickGetFruitBtn and m_GetItemIds.
    /// </summary>
    private Dictionary<int, GameObject> m_DicGetItem = new Dictionary<int, GameObject>();
    /// <summary>
    /// Rule window under key 0; OnClickCloseRuleButton destroys and clears it.
    /// </summary>
    private Dictionary<int, GameObject> m_DicRule = new Dictionary<int, GameObject>();

    /// <summary>
    /// Rival data from the 1602 reply, keyed by each target's index in that reply. The "Make"
    /// labels on rows and buttons carry these keys between handlers.
    /// </summary>
    private Dictionary<int, ArenaPeopleXmlData> m_DicPeopleXmlData = new Dictionary<int, ArenaPeopleXmlData>(); 

    /// <summary>
    /// Player stats filled from the 1601 reply. XmlData indices 0 to 8 hold ranking, remaining
    /// challenge times, arena level, win rate, remaining refresh time, score, remaining challenge
    /// time, total challenge times and reset times, in that order.
    /// </summary>
    public ArenaXmlData m_ArenaXmlData = new ArenaXmlData(); //个人信息
    private GameObject AwardObj = null;
    /// <summary>
    /// Slot number 1 to 6 recorded when the equipment chooser is opened. The E_EQUIP_1411 reply
    /// uses it to place the new item icon and then resets it to 0.
    /// </summary>
    private int m_GetItemIds = 0;
    /// <summary>
    /// Level table keyed by row order 0..n-1 from the level file. An arena level L from the server
    /// is looked up at key L-1.
    /// </summary>
    public Dictionary<int, ArenaXml> m_ArenaXml = new Dictionary<int, ArenaXml>();
    /// <summary>
    /// Battle records from the 1605 reply, keyed 0..n-1 in reply order.
    /// </summary>
    private Dictionary<int, ArenaRecord> m_ArenaRecord = new Dictionary<int, ArenaRecord>();
    /// <summary>
    /// Makes the level file parse only on the first Init of this instance; later opens reuse
    /// m_ArenaXml.
    /// </summary>
    private bool    m_GetArenaXmlData = true;
    public  bool    m_ChangeChartData = true;  //listView更新
    /// <summary>
    /// Summary of score, level, the level sprite names (current, previous, next) and the level
    /// atlas, handed to other code through GetArenaData.
    /// </summary>
    private ArenaData m_ArenaData = new ArenaData();
    /// <summary>
    /// Component on the KKArena object under the UI root. Its InitUIData is called after the 1601
    /// and 1611 replies.
    /// </summary>
    private KKArenaRun m_KKArenaRun;
    /// <summary>
    /// Attack team as six comma-separated card ids, with "0" for an empty slot, e.g.
    /// "12,0,0,0,0,0". SetGoGameUI resets it each time the picker opens.
    /// </summary>
    private string PvpGoTeam = "0,0,0,0,0,0";
    /// <summary>
    /// Defence team in the same six-slot form. It is compacted to the front before display and sent
    /// to the server only when it differs from the stored PVP formation.
    /// </summary>
    private string PvpTeam = "0,0,0,0,0,0";

    public KKArenaMgr():base()
    {
        // Registers this manager with KKUISystem under KKArena.UIName so the UI system can find it
        // by that name.
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKArena.UIName, this);
    }
    
    /// <summary>
    /// Order matters here. The listener is added before any request goes out so no reply is missed,
    /// and the view exists before InitData binds buttons. Old objects are destroyed before new ones
    /// are made, and the level table is loaded before the 1601 reply indexes m_ArenaXml by level.
    /// </summary>
    public override void Init()
    {
        // Paired with the RemoveListener in CloseArenaUI; all arena replies come through
        // OnArenaIngResp.
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD,OnArenaIngResp);
        m_KKArena = new KKArena();
        // Needs a child named KKArena under the UI root at this point, or Find returns null and
        // GetComponent throws.
        m_KKArenaRun = KKSingleton<KKUISystem>.Instance.parentTran.Find("KKArena").GetComponent<KKArenaRun>();
        ClearDictionaryDate();
        if (m_GetArenaXmlData)
        {
            ArenaleXmlData();
            m_GetArenaXmlData = false;
        }
        InitData();
        // Requests player info (1601), challenge targets (1602) and battle records with type 1
        // (1605). The labels and rival rows are filled only when the replies arrive.
        SetResp(1, 0, 0);
        SetResp(2, 0, 0);
        SetResp(4, 1, 0);
        m_ChangeChartData = true;
    }

    /// <summary>
    /// Binds each fixed m_ArenaObj index to its handler and sets the static label texts; the view
    /// must already exist.
    /// </summary>
    private void InitData()
    {
        UIEventListener.Get(m_KKArena.m_CloseButton).onClick = OnClickCloseButton;
        // Turns off the default click sound, since OnClickCloseButton plays its own close sound.
        UIEventListener.Get(m_KKArena.m_CloseButton).onClickPlaySound = null;
        UIEventListener.Get(m_KKArena.m_ArenaObj[1]).onClick = OnClickUpdataRival;
        UIEventListener.Get(m_KKArena.m_ArenaObj[2]).onClick = OnClickGetAwards;
        UIEventListener.Get(m_KKArena.m_ArenaObj[3]).onClick = OnClickGetRule;
        UIEventListener.Get(m_KKArena.m_ArenaObj[4]).onClick = OnClickGetChart;
        UIEventListener.Get(m_KKArena.m_ArenaObj[5]).onClick = OnClickPvpRecord;
        UIEventListener.Get(m_KKArena.m_ArenaObj[6]).onClick = OnClickHonerShop;//勋章商城
        UIEventListener.Get(m_KKArena.m_ArenaObj[9]).onClick = OnClickCloseGoGame;
        UIEventListener.Get(m_KKArena.m_ArenaObj[10]).onClick = OnClickGoGame;
        UIEventListener.Get(m_KKArena.m_ArenaObj[11]).onClick = OnClickPvpChanges;
        UIEventListener.Get(m_KKArena.m_ArenaObj[14]).onClick = OnClickClosePvpGame;
		UIEventListener.Get(m_KKArena.m_ArenaObj[16]).onClick = OnClickOverTimeBtn;
        UIEventListener.Get(m_KKArena.m_ArenaObj[24]).onClick = OnClickRuleBtn;
        // Indices 18 to 23 are the six slot buttons under the attack team. OnClickGetFruitBtn
        // reads which slot was pressed from its "data" child label, not from the index.
        for (int i = 18; i < 24; i++)
        {
            UIEventListener.Get(m_KKArena.m_ArenaObj[i]).onClick = OnClickGetFruitBtn;
        }
        // Default click sounds are off for these buttons; the handlers for indices 2, 4 and 5 play
        // the popup sound themselves.
        UIEventListener.Get(m_KKArena.m_ArenaObj[2]).onClickPlaySound = null;
        UIEventListener.Get(m_KKArena.m_ArenaObj[3]).onClickPlaySound = null;
        UIEventListener.Get(m_KKArena.m_ArenaObj[4]).onClickPlaySound = null;
        UIEventListener.Get(m_KKArena.m_ArenaObj[5]).onClickPlaySound = null;
        UIEventListener.Get(m_KKArena.m_ArenaObj[6]).onClickPlaySound = null;

        m_KKArena.m_ArenaLabel[3].text = Localization.Get("ARENA_TITLE_16");
        m_KKArena.m_ArenaLabel[5].text = Localization.Get("ARENA_TITLE_17");
        m_KKArena.m_ArenaLabel[7].text = Localization.Get("ARENA_TITLE_4");
        m_KKArena.m_ArenaLabel[8].text = Localization.Get("ARENA_TITLE_3");
        m_KKArena.m_ArenaLabel[12].text = Localization.Get("ARENA_TITLE_6");
        m_KKArena.m_ArenaLabel[13].text = Localization.Get("ARENA_TITLE_7");
        m_KKArena.m_ArenaLabel[14].text = Localization.Get("ARENA_TITLE_8");
        m_KKArena.m_ArenaLabel[0].text = Localization.Get("ARENA_TITLE_42");
        m_KKArena.m_ArenaLabel[11].text = Localization.Get("ARENA_TITLE_5");
        // Stores the atlas of the level sprite so other code reading m_ArenaData can draw level
        // icons from it.
        m_ArenaData.m_ArenaDanAtlas = m_KKArena.m_ArenaSprite[0].atlas;
    }

    /// <summary>
    /// Fills the player stat labels and level sprites once a 1601 reply has been stored in
    /// m_ArenaXmlData.
    /// </summary>
    private void InitDateHttp1()
    {
        m_KKArena.m_ArenaLabel[1].text = Localization.Get("ARENA_TITLE_13");
        // Shows remaining over total challenges; for example, XmlData[1] = 3 and XmlData[7] = 5
        // gives "3/5".
        m_KKArena.m_ArenaLabel[17].text = m_ArenaXmlData.XmlData[1].ToString() + "/" + m_ArenaXmlData.XmlData[7].ToString();
        m_KKArena.m_ArenaLabel[4].text = m_ArenaXmlData.XmlData[0].ToString();
        m_KKArena.m_ArenaLabel[6].text = m_ArenaXmlData.XmlData[3].ToString() + "%";
        m_KKArena.m_ArenaLabel[10].text = m_ArenaXmlData.XmlData[5].ToString();
        // XmlData[2] is the 1-based arena level, so level 1 reads row 0. A level outside the
        // loaded rows throws KeyNotFoundException.
        m_KKArena.m_ArenaSprite[0].spriteName = m_ArenaXml[m_ArenaXmlData.XmlData[2]-1].XnlDate_1.ToString();
        //当前段位“+”
        m_KKArena.m_ArenaSprite[0].MakePixelPerfect();
        // Same row's XnlDate_1 with "N" appended selects a second sprite for the right-hand image.
        m_KKArena.m_ArenaSprite[1].spriteName = m_ArenaXml[m_ArenaXmlData.XmlData[2] - 1].XnlDate_1.ToString() + "N";
        //显示段位右边过去段位“N”
        m_KKArena.m_ArenaSprite[1].MakePixelPerfect();
    }

    /// <summary>
    /// Called after a 1602 reply has rebuilt m_DicPeopleXmlData.
    /// </summary>
    private void InitDateHttp2()
    {
        SetRefreshRival(); //刷新挑战对手
    }

	private void OnClickGetFruitBtn (GameObject obj)
	{
        // pos is the slot number 1 to 6 read from the button's "data" label; int.Parse throws if
        // that label is not numeric.
        int pos = int.Parse(obj.transform.Find("data").GetComponent<UILabel>().text);
	    string[] szPvpGoTeam = PvpGoTeam.Split(',');
        List<Card> _cardlist = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        int no = 0;
        for (int j = 0; j < szPvpGoTeam.Length; j++)
        {
            // Only the slot at pos-1 is examined, and only if it holds a card. For example, with
            // "12,0,0,0,0,0" and pos 1 the card id 12 is looked up; with pos 2 the slot is "0",
            // nothing matches and the popup below is shown.
            if (szPvpGoTeam[j] != "0" && j == pos-1)
            {
                long id = long.Parse(szPvpGoTeam[j]);
                for (int i = 0; i < _cardlist.Count; i++)
                {
                    if (_cardlist[i].id == id)
                    {
                        Callback getBack1 = GetBack1;
                        Callback getBack2 = GetBack2;
                        // Remembers the slot so the E_EQUIP_1411 reply knows which slot button
                        // should get the new item icon.
                        m_GetItemIds = pos;
                        no++;
                        KKChooseEquipmentWindow.Create(KKChooseEquipmentWindow.EquipmentType.E_FRUIT, GetBack1, GetBack2, _cardlist[i],1);
                    }
                }
                break;
            }
        }

        // no stays 0 when the slot is empty or its id is not among the player's cards, and the
        // player is told so.
        if (no == 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_171"));
        }
	}

    private void GetBack1()
    {
    }

    private void GetBack2()
    { }

    private void OnClickOverTimeBtn(GameObject obj)
    {   //挑战时间恢复
        SetOverTime();
    }

    /// <summary>
    /// Offers a paid reset of the challenge cooldown. When the reset count XmlData[8] has reached
    /// the limit m_PvpTimes, it offers to go to the diamond shop instead. Otherwise it asks to
    /// confirm a reset whose price is the entry matching the next reset number; for example,
    /// XmlData[8] = 1 and m_PvpTimes = 3 looks up m_actionTimes 2 and reports 2 resets left.
    /// </summary>
    private void SetOverTime()
    {   
        if (m_ArenaXmlData.XmlData[8] >= KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_PvpTimes)
        {   
            Callback okCB = KKSingleton<KKUISystem>.Instance.GoToShopDiamond;
            KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"),
                Localization.Get("ACTIVITY_TITLE_158"), Localization.Get("CONFIRM"),
                Localization.Get("CANCEL"),
                okCB, null, false);
        }
        else {
            // Stays 0 if no entry in the VIP price list matches the next reset number.
            int needdiamond = 0;
            for (int i = 0; i < KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList.Count; i++ )
            {
                if (m_ArenaXmlData.XmlData[8] + 1 == KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList[i].m_actionTimes)
                {
                    needdiamond = KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList[i].m_arenaResetPrice;
                    break;
                }
            }
            
            string servestr = string.Format(Localization.Get("ACTIVITY_TITLE_159"), needdiamond
                                        , (KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_PvpTimes - m_ArenaXmlData.XmlData[8]));

            // Confirming sends the reset request through GoOverTime.
            Callback okCB = GoOverTime;
            KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"),
                servestr, Localization.Get("CONFIRM"),
                Localization.Get("CANCEL"),
                okCB, null, false);
        }

    }

    /// <summary>
    /// Same checks and prices as SetOverTime, but the message is prefixed with the ARENA_TITLE_36
    /// text. OnClickChallenge uses it when a challenge is blocked by the cooldown.
    /// </summary>
    private void SetOverTime1()
    {
        if (m_ArenaXmlData.XmlData[8] >= KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_PvpTimes)
        {
            Callback okCB = KKSingleton<KKUISystem>.Instance.GoToShopDiamond;

            string str = Localization.Get("ARENA_TITLE_36");
            string alltip = str + "\n\n" + Localization.Get("ACTIVITY_TITLE_158");

            KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"),
                 alltip, Localization.Get("CONFIRM"),
                Localization.Get("CANCEL"),
                okCB, null, false);
        }
        else
        {
            int needdiamond = 0;
            for (int i = 0; i < KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList.Count; i++)
            {
                if (m_ArenaXmlData.XmlData[8] + 1 == KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList[i].m_actionTimes)
                {
                    needdiamond = KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList[i].m_arenaResetPrice;
                    break;
                }
            }
            string str = Localization.Get("ARENA_TITLE_36");
            string servestr = str + "\n\n" + string.Format(Localization.Get("ACTIVITY_TITLE_159"), needdiamond
                                        , (KKSingleton<KKUISystem>.Instance.m_KKActivityMgr.m_PvpTimes - m_ArenaXmlData.XmlData[8]));

            Callback okCB = GoOverTime;
            KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"),
                servestr, Localization.Get("CONFIRM"),
                Localization.Get("CANCEL"),
                okCB, null, false);
        }
    }

    /// <summary>
    /// Sends reset request 1611 with an empty body. On success the reply handler raises the reset
    /// count and clears the cooldown locally.
    /// </summary>
    private void GoOverTime()
    {
        ArenaResetCS msgbody = new ArenaResetCS();
        HttpMgr.HttpCmdRequest<ArenaResetCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1611, msgbody, true);
    }

    /// <summary>
    /// Rebuilds the rival rows from m_DicPeopleXmlData. Old rows are destroyed first so the Add
    /// calls on m_DicCardIcon below do not meet existing keys.
    /// </summary>
    private void SetRefreshRival()
    {   //清除挑战对手列表
        ClearEnemeyData();

        GameObject prfbArenaRole = Resources.Load("Windows/KKArenaRole") as GameObject;

        if (prfbArenaRole != null)
        {
            foreach (int key in m_DicPeopleXmlData.Keys)
            {
                // Only the first three rivals (keys 0 to 2) get a row; any further targets in the
                // reply are not shown.
                if (key < 3)
                {
                    GameObject m_EnemeyObj = KKSingleton<KKUISystem>.Instance.InstantiateObject(prfbArenaRole, m_KKArena.m_ArenaTrans[0]) 
                                               as GameObject;
                    // Rows stack downward 136 units apart: key 0 at y 50, key 1 at y -86, key 2 at
                    // y -222.
                    m_EnemeyObj.transform.localPosition = new Vector3(-13f, key * -136f + 50, 0);
                    m_EnemeyObj.name = (key + 1).ToString();
                    m_EnemeyObj.transform.Find("Icon/LV").GetComponent<UILabel>().text = m_DicPeopleXmlData[key].XmlData_3.ToString();
                    m_EnemeyObj.transform.Find("Name").GetComponent<UILabel>().text = m_DicPeopleXmlData[key].XmlData_2;
                    m_EnemeyObj.transform.Find("Vip/Label").GetComponent<UILabel>().text = m_DicPeopleXmlData[key].XmlData_12.ToString();
                    // An icon value of "0" falls back to the sprite named "1".
                    if (m_DicPeopleXmlData[key].XmlData_4 == "0")
                    {
                        m_EnemeyObj.transform.Find("Icon").GetComponent<UISprite>().spriteName = "1";
                    }
                    else
                    {
                        m_EnemeyObj.transform.Find("Icon").GetComponent<UISprite>().spriteName = m_DicPeopleXmlData[key].XmlData_4;
                    }
                    m_EnemeyObj.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
                    int weight = m_EnemeyObj.transform.Find("Icon").GetComponent<UISprite>().width;
                    int height = m_EnemeyObj.transform.Find("Icon").GetComponent<UISprite>().height;
                    // Keeps the sprite's aspect ratio at a fixed height of 85. For example, a
                    // 120x100 sprite gives bilv 120, so the width becomes 102 and the height 85.
                    int bilv = (int)((weight * 1f / height) * 100f);
                    m_EnemeyObj.transform.Find("Icon").GetComponent<UISprite>().width = (int)(0.85f * bilv);
                    m_EnemeyObj.transform.Find("Icon").GetComponent<UISprite>().height = 85;
                    m_EnemeyObj.transform.Find("Fighting").GetComponent<UILabel>().text = m_DicPeopleXmlData[key].XmlData_6.ToString();
                    m_EnemeyObj.transform.Find("UpIntegration/Name").GetComponent<UILabel>().text = "+" + m_DicPeopleXmlData[key].XmlData_9.ToString();
                    // The rival key is written into hidden "Make" labels so OnClickRivaIcon and
                    // OnClickChallenge can find this rival's data again.
                    m_EnemeyObj.transform.Find("Icon/Make").GetComponent<UILabel>().text = key.ToString();
                    m_EnemeyObj.transform.Find("Challenge/Make").GetComponent<UILabel>().text = key.ToString();
                    UIEventListener.Get(m_EnemeyObj.transform.Find("Icon").gameObject).onClick = OnClickRivaIcon;
                    UIEventListener.Get(m_EnemeyObj.transform.Find("Icon").gameObject).onClickPlaySound = null;
                    UIEventListener.Get(m_EnemeyObj.transform.Find("Challenge").gameObject).onClick = OnClickChallenge;
                    m_DicCardIcon.Add(key, m_EnemeyObj);
                }
            }
        }
    }

    /// <summary>
    /// Opens a detail popup for the rival stored under key Num, showing stats and defence cards.
    /// The popup is not kept in any dictionary; clicking anywhere on it calls OnClickCloseRivalUI,
    /// which destroys it.
    /// </summary>
    private void ShowRivalData(int Num)
    {
        GameObject m_prfbCardIcon = Resources.Load("Windows/KKArenaRoleDetailed2") as GameObject;
        int power = 0;
        if (m_prfbCardIcon != null)
        {
            GameObject m_ArenaObj = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_prfbCardIcon, KKSingleton<KKUISystem>.Instance.parentTran) as GameObject;
            m_ArenaObj.transform.localPosition = new Vector3(-13f, 8f, 0);
            m_ArenaObj.transform.Find("Bg2/Lv/Label").GetComponent<UILabel>().text = m_DicPeopleXmlData[Num].XmlData_3.ToString();
            m_ArenaObj.transform.Find("Bg2/Name/Name").GetComponent<UILabel>().text = m_DicPeopleXmlData[Num].XmlData_2;
            m_ArenaObj.transform.Find("Bg2/Vip/Label").GetComponent<UILabel>().text = m_DicPeopleXmlData[Num].XmlData_12.ToString();
            m_ArenaObj.transform.Find("Bg2/Ranking").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_14");
            m_ArenaObj.transform.Find("Bg2/Ranking/Num").GetComponent<UILabel>().text = m_DicPeopleXmlData[Num].XmlData_7.ToString();
            m_ArenaObj.transform.Find("Bg2/Integration").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_15");
            m_ArenaObj.transform.Find("Bg2/Integration/Num").GetComponent<UILabel>().text = m_DicPeopleXmlData[Num].XmlData_8.ToString();
            m_ArenaObj.transform.Find("Bg2/Fighting").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_11");
            m_ArenaObj.transform.Find("Bg2/Fighting/Num").GetComponent<UILabel>().text = m_DicPeopleXmlData[Num].XmlData_6.ToString();
            m_ArenaObj.transform.Find("Bg2/Fighting/Label").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_48");
            if (m_DicPeopleXmlData[Num].XmlData_4 == "0")
            {
                m_ArenaObj.transform.Find("Bg2/Icon").GetComponent<UISprite>().spriteName = "1" ;
            }
            else
            {
                m_ArenaObj.transform.Find("Bg2/Icon").GetComponent<UISprite>().spriteName = m_DicPeopleXmlData[Num].XmlData_4;
            }
            m_ArenaObj.transform.Find("Bg2/Icon").GetComponent<UISprite>().MakePixelPerfect();
            // Defence card j (keyed by its index in the 1602 reply) goes into the holder named
            // Pos(j+1), so the prefab needs one Pos child per card.
            foreach (int key in m_DicPeopleXmlData[Num].m_ArenaCard.Keys)
            {
                GameObject m_CardIcon = KKUICharacterReviewSlot.CreateByCardInfo(m_DicPeopleXmlData[Num].m_ArenaCard[key],true);
                m_CardIcon.transform.parent = m_ArenaObj.transform.Find("Bg2/PetIcon/Pos" + (key + 1).ToString()).transform ;
                m_CardIcon.transform.localPosition = new Vector3(0, 0, 0);
                m_CardIcon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                m_CardIcon.GetComponent<BoxCollider>().enabled = false;
                m_CardIcon.GetComponent<KKUICharacterReviewSlot>().SetStatusSprite(null);
                // Cards drawn with the level-0 background or frame sprite are switched to the
                // level-1 sprite; other values are left as they are.
                if (m_CardIcon.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName == "quality_bg_0")
                {
                    m_CardIcon.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_1";
                }
                if (m_CardIcon.transform.Find("BgSprite").GetComponent<UISprite>().spriteName == "quality_frame_0")
                {
                    m_CardIcon.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_1";
                }
            }
            UIEventListener.Get(m_ArenaObj).onClick = OnClickCloseRivalUI;
            UIEventListener.Get(m_ArenaObj).onClickPlaySound = null;
            KKSingleton<KKUISystem>.Instance.AddTweenSprint("TweenScale", m_ArenaObj.transform.Find("Bg2").gameObject, 0.2f);
        }
    }
    //奖励弹出界面窗口
    private void SetShowAwards(int style)
    {
        // Opens the reward window and fills it through SwtAwardList; style 1 lists daily rewards
        // and any other value lists monthly rewards. The window is also registered with
        // KKUIWindowMgr, which OnClickCloseAwardsButton later closes.
        GameObject prfbShowAwards= Resources.Load("Windows/KKArenaReward") as GameObject; //窗口
        if (prfbShowAwards != null)
        {
            GameObject AwardObj = KKSingleton<KKUISystem>.Instance.InstantiateObject(prfbShowAwards, KKSingleton<KKUISystem>.Instance.parentTran)as GameObject;
            AwardObj.transform.Find("Tip").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_19");
            // SwtAwardList looks the window up by the name KKArenaReward(Clone) under the UI root,
            // so it must run after the instantiation above.
            SwtAwardList(style); //显示
            UIEventListener.Get(AwardObj.transform.Find("CloseButton").gameObject).onClick = OnClickCloseAwardsButton;
            UIEventListener.Get(AwardObj.transform.Find("CloseButton").gameObject).onClickPlaySound = null;
            UIEventListener.Get(AwardObj.transform.Find("CardButton").gameObject).onClick = OnClickDayAwardsButton;
            UIEventListener.Get(AwardObj.transform.Find("CrystalButton").gameObject).onClick = OnClickMonthAwardsButton;
            m_DicAward.Add(0, AwardObj);
            KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_ARENAREWARD, AwardObj);

        }
    }

    /// <summary>
    /// Builds a vertical scroll view inside the open reward window with one row per level. Each row
    /// shows the level sprite, rank name, required score and rank, and the item drops of the daily
    /// (style 1) or monthly reward. Callers clear old rows first, because the Add calls below need
    /// keys not yet present.
    /// </summary>
    private void SwtAwardList(int style)
    {
        GameObject parentWin = KKSingleton<KKUISystem>.Instance.parentTran.Find("KKArenaReward(Clone)").gameObject;

        GameObject prfbInformsbar = Resources.Load("Windows/KKArenaBattleRecordSub") as GameObject; //Item
        GameObject prfbItemIcpnSet = Resources.Load("Windows/KKItemIcon") as GameObject; //按钮面板组

        GameObject prfbParentObj = Resources.Load("Windows/KKScrollViewVertical") as GameObject;

        if (parentWin != null && prfbInformsbar != null && prfbItemIcpnSet!=null && prfbParentObj!=null)
        {
            GameObject ParentObj = KKSingleton<KKUISystem>.Instance.InstantiateObject(prfbParentObj, parentWin.transform) as GameObject;
            ParentObj.transform.localPosition = new Vector3(-146f, 235, 0f);
            // Clip range and depth place the list above the window; the scroll view is stored
            // under key 0 so ClearUpDataAward can remove it.
            ParentObj.transform.GetComponent<UIPanel>().clipRange = new Vector4(122f, -320f, 878f, 376f);
            ParentObj.transform.GetComponent<UIPanel>().depth = 101;
            m_DicAwardDrag.Add(0, ParentObj); //添加竞技场奖励显示
            foreach (int key in m_ArenaXml.Keys)
            {
                GameObject infoObj = KKSingleton<KKUISystem>.Instance.InstantiateObject(prfbInformsbar, ParentObj.transform.Find("Grid").transform) as GameObject;
                // Rows go 110 units apart; for example, level key 2 sits at y -426.
                infoObj.transform.localPosition = new Vector3(65f, -206f - 110 * key, 0);

                infoObj.transform.Find("Icon").GetComponent<UISprite>().spriteName = m_ArenaXml[key].XnlDate_1.ToString();
                infoObj.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
                infoObj.transform.Find("Icon/Name").GetComponent<UILabel>().text = GetActorLv(m_ArenaXml[key].XnlDate_3) + Localization.Get("ARENA_TITLE_21");

                infoObj.transform.Find("NeedJifen").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_23") + " " + m_ArenaXml[key].XnlDate_4.ToString();
                // A rank requirement of 0 shows the ARENA_TITLE_26 text in place of a number.
                if (m_ArenaXml[key].XnlDate_6 == 0)
                {
                    infoObj.transform.Find("NeedLv").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_22") + " " + Localization.Get("ARENA_TITLE_26");
                }
                else
                {
                    infoObj.transform.Find("NeedLv").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_22") + " " + m_ArenaXml[key].XnlDate_6.ToString();
                }
                
                LocalDataProto.KKLocalItemDrop reward= new KKLocalItemDrop();
                // XnlDate_7 comes from the dailyReward element and XnlDate_8 from monthlyReward,
                // both parsed in ArenaleXmlData.
                if (style == 1)
                {
                    reward = KKItemDataMgr.SharedInstance().GetDropInfo(m_ArenaXml[key].XnlDate_7);
                }
                else
                {
                    reward = KKItemDataMgr.SharedInstance().GetDropInfo(m_ArenaXml[key].XnlDate_8);
                }
                Transform temp = infoObj.transform.Find("RewardPos");
                for (int i = 0; i < reward.m_dropInfoList.Count; i++)
                {
                    GameObject m_IconTemp = KKSingleton<KKUISystem>.Instance.InstantiateObject(prfbItemIcpnSet, infoObj.transform.Find("View/Grid").transform) as GameObject;
                    // Reward icons go 80 units apart from x -108: the first at -108, the second at
                    // -28.
                    m_IconTemp.transform.localPosition = new Vector3(-108f + i * 80f, -5f, 0);
                    KKRegnRun itemIcon = m_IconTemp.transform.GetComponent<KKRegnRun>();
                    m_IconTemp.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                    itemIcon.Create(reward.m_dropInfoList[i].m_itemId);
                    m_IconTemp.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = reward.m_dropInfoList[i].m_amount.ToString();
                }
                m_DicAwardIcon.Add(key, infoObj);
            }
        }
    }

    private void OnClickRuleBtn(GameObject obj)
    {
        SetShowRule();
    }

    /// <summary>
    /// Opens the rule window under the arena view, starting on the level-list tab. For each level
    /// row n (0-based), it writes the name and minimum score into the child named n+1, so the
    /// prefab needs one such child per loaded row.
    /// </summary>
    private void SetShowRule()
    {
        GameObject prfbShowAwards = Resources.Load("Windows/KKArenaBattleRecord") as GameObject; 

        if (prfbShowAwards != null)
        {
            GameObject window = KKSingleton<KKUISystem>.Instance.InstantiateObject(prfbShowAwards, KKSingleton<KKUISystem>.Instance.parentTran.Find("KKArena").transform) as GameObject;
            window.name = "KKArenaBattleRecord";
            foreach (int key in m_ArenaXml.Keys)
            {
                window.transform.Find("Body/Pos").transform.Find((key+1).ToString() + "/Pos/Tip1").GetComponent<UILabel>().text = m_ArenaXml[key].XnlDate_2;
                window.transform.Find("Body/Pos").transform.Find((key + 1).ToString() + "/Pos/Tip2").GetComponent<UILabel>().text = m_ArenaXml[key].XnlDate_4.ToString();
            }
            //竞技场按钮
            window.transform.Find("Body/Title1/Name").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_172");
            // The window has two tabs: Pos is the level list and Tip is the text page.
            // OnClickRuleLvButton and OnClickRuleSmButton switch between them.
            window.transform.Find("Body/Pos").gameObject.SetActive(true);
            window.transform.Find("Body/Tip").gameObject.SetActive(false);
            

            KKSingleton<KKUISystem>.Instance.AddTweenSprint("TweenScale", window.transform.Find("Body").gameObject, 0.2f);
                      
            UIEventListener.Get(window.transform.Find("Body/CloseButton").gameObject).onClick = OnClickCloseRuleButton; //关闭

            //奖励列表按钮
            UIEventListener.Get(window.transform.Find("Body/LvBtn").gameObject).onClick = OnClickRuleLvButton;
            //说明按钮
            UIEventListener.Get(window.transform.Find("Body/RulelBtn").gameObject).onClick = OnClickRuleSmButton;
            // Stored under key 0 so the tab handlers and close handler can reach it.
            // OnClickCloseRuleButton must clear it before the window can be opened again.
            m_DicRule.Add(0, window);
        }
    }

    /// <summary>
    /// Switches the rule window to the level list and changes the title to match.
    /// </summary>
    private void OnClickRuleLvButton(GameObject obj) //奖励列表
    {
        m_DicRule[0].transform.Find("Body/Title1/Name").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_172");
        m_DicRule[0].transform.Find("Body/Pos").gameObject.SetActive(true);
        m_DicRule[0].transform.Find("Body/Tip").gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Switches the rule window to the text page and changes the title to match.
    /// </summary>
    private void OnClickRuleSmButton(GameObject obj) //说明
    {
        m_DicRule[0].transform.Find("Body/Title1/Name").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_173");
        m_DicRule[0].transform.Find("Body/Pos").gameObject.SetActive(false);
        m_DicRule[0].transform.Find("Body/Tip").gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroys the rule window and empties m_DicRule so SetShowRule can add key 0 again.
    /// </summary>
    private void OnClickCloseRuleButton(GameObject obj) //关闭按钮
    {
        foreach (int key in m_DicRule.Keys)
        {
            if (m_DicRule[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicRule[key]);
            } 
        }
        m_DicRule.Clear();
    }

    //显示战报
    private void SetShowRecord()
    {
        // Opens the battle record window and fills it from m_ArenaRecord as the last 1605 reply
        // left it; records are not re-requested here.
        GameObject prfbShowRecord = Resources.Load("Windows/KKArenaRecord") as GameObject; //窗口
        if (prfbShowRecord != null)
        {
            GameObject RecordObj = KKSingleton<KKUISystem>.Instance.InstantiateObject(prfbShowRecord, KKSingleton<KKUISystem>.Instance.parentTran) as GameObject;
            // SetRecordSub finds the grid by a path under KKArenaRecord(Clone), so the window must
            // exist first.
            SetRecordSub();

            UIEventListener.Get(RecordObj.transform.Find("CloseButton").gameObject).onClick = OnClickCloseRecordButton;
            UIEventListener.Get(RecordObj.transform.Find("CloseButton").gameObject).onClickPlaySound = null;            
            //请求没有数据
            if (!m_ArenaRecord.ContainsKey(0))
            {
                // Records are keyed 0..n-1, so a missing key 0 means the last reply held no
                // records and the empty-list notice is shown.
                RecordObj.transform.Find("Title/Tip").gameObject.SetActive(true);
            }
            else {
                RecordObj.transform.Find("Title/Tip").gameObject.SetActive(false);
            }
            // Stored under key 0 of the shared dictionary so ClearUpDataAward destroys the window
            // when it is closed.
            m_DicAwardIcon.Add(0, RecordObj);
            KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_ARENARECORD, RecordObj);

        }
    }

    /// <summary>
    /// Adds one row for each record whose m_XmlData_1[2] (the attacker id) is the player's own id;
    /// the row shows the defender's name, level, VIP and icon.
    /// </summary>
    private void SetRecordSub()
    {
        GameObject prfbPveJs = Resources.Load("Windows/KKArenaRecordSub") as GameObject; //Item
        if (prfbPveJs != null)
        {
            int Myid = KKPlayer.sharedInstance().GetId();
            foreach (int key in m_ArenaRecord.Keys)
            {
                // Rows are placed by record key, not by how many rows were shown, so skipped
                // records leave gaps in the list.
                if (Myid == m_ArenaRecord[key].m_XmlData_1[2])
                {
                    GameObject infoObj = KKSingleton<KKUISystem>.Instance.InstantiateObject(prfbPveJs, KKSingleton<KKUISystem>.Instance.parentTran.Find("KKArenaRecord(Clone)/KKScrollViewVertical/Grid").transform) as GameObject;
                    // For example, record key 2 sits at y -400.
                    infoObj.transform.localPosition = new Vector3(84f, -140f - key * 130, 0);

                    if (m_ArenaRecord[key].m_XmlData_3[0])
                    {
                        UISprite spriteTemp = infoObj.transform.Find("isWin").GetComponent<UISprite>();
                        spriteTemp.spriteName = "22";
                        spriteTemp.MakePixelPerfect();
                        // The new score is score plus addScore; for example, 1000 and 15 show 1015
                        // with a green "( +15 )". The [00FF00]...[-] pair is NGUI colour markup.
                        infoObj.transform.Find("Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_15") + " " + (m_ArenaRecord[key].m_XmlData_1[0] + m_ArenaRecord[key].m_XmlData_1[1]).ToString();
                        infoObj.transform.Find("Name2").GetComponent<UILabel>().text = "[00FF00]( +" + m_ArenaRecord[key].m_XmlData_1[1] + " )[-]";
                    }
                    else {
                        UISprite spriteTemp = infoObj.transform.Find("isWin").GetComponent<UISprite>();
                        spriteTemp.spriteName = "21";
                        spriteTemp.MakePixelPerfect();
                        infoObj.transform.Find("Name").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_15") + " " + (m_ArenaRecord[key].m_XmlData_1[0] + m_ArenaRecord[key].m_XmlData_1[1]).ToString();
                        // On a loss, addScore is shown as it is, in red, with no sign added.
                        infoObj.transform.Find("Name2").GetComponent<UILabel>().text = "[FF0000]( " + m_ArenaRecord[key].m_XmlData_1[1] + " )[-]";
                    }
                    infoObj.transform.Find("Icon/LV").GetComponent<UILabel>().text = m_ArenaRecord[key].m_XmlData_1[6].ToString();

                    infoObj.transform.Find("Name1").GetComponent<UILabel>().text = m_ArenaRecord[key].m_XmlData_2[2].ToString();

                    //Vip  
                    infoObj.transform.Find("Vip/Label").GetComponent<UILabel>().text = m_ArenaRecord[key].m_XmlData_1[8].ToString();
                    //头像
                    if (m_ArenaRecord[key].m_XmlData_2[3] == "0")
                    {
                        infoObj.transform.Find("Icon").GetComponent<UISprite>().spriteName = "1";
                    }
                    else
                    {
                        infoObj.transform.Find("Icon").GetComponent<UISprite>().spriteName = m_ArenaRecord[key].m_XmlData_2[3];
                    }
                    
                    infoObj.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
                    int weight = infoObj.transform.Find("Icon").GetComponent<UISprite>().width;
                    int height = infoObj.transform.Find("Icon").GetComponent<UISprite>().height;
                    // Same aspect-keeping resize as the rival rows, here at height 80; a 120x100
                    // sprite becomes 96x80.
                    int bilv = (int)((weight * 1f / height) * 100f);
                    infoObj.transform.Find("Icon").GetComponent<UISprite>().width = (int)(0.8f * bilv);
                    infoObj.transform.Find("Icon").GetComponent<UISprite>().height = 80;
                    // Both row buttons only show the ACTIVITY_TITLE_98 popup.
                    UIEventListener.Get(infoObj.transform.Find("Again").gameObject).onClick = OnClickAwardsBtn;
                    UIEventListener.Get(infoObj.transform.Find("Share").gameObject).onClick = OnClickAwardsBtn;
                    // Keyed by record index, which cannot clash with key 0 of the reward scroll
                    // view, because ClearUpDataAward empties the dictionary before this window
                    // opens.
                    m_DicAwardDrag.Add(key, infoObj);
                }
            }
        }
    }

    private void OnClickAwardsBtn(GameObject obj)
    {
        KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_98"));
    }

    private void OnClickCloseButton(GameObject obj)
    {
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_BUILDING_MENU_CLOSE);
        // Plays its own close sound, since the default click sound was turned off in InitData.
        CloseArenaUI();
    }

    /// <summary>
    /// Removes the network listener, destroys the tracked rival and record objects, drops the view
    /// and tells the UI system and KKUISystemRun that the arena is closed. If the arena was opened
    /// from the activity screen (m_GoActivityStyle 1), that screen is closed too and the flag is
    /// reset.
    /// </summary>
    public void CloseArenaUI()
    {
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnArenaIngResp);
        ClearDictionaryDate();
        m_KKArena = null;
        KKSingleton<KKUISystem>.Instance.DelUI("KKArena");
        KKMonoSingleton<KKUISystemRun>.Instance.SetArenaRun(false, null, null,0, 0);
        if (KKSingleton<KKUIDataMgr>.Instance.m_GoActivityStyle == 1) //活动界面
        {
            KKSingleton<KKUIDataMgr>.Instance.m_GoActivityStyle = 0;
            KKSingleton<KKUISystem>.Instance.DelUI("KKActivity");
        }
    }

    /// <summary>
    /// Drops the current rivals and their rows, then asks for new targets; the rows return when the
    /// 1602 reply arrives.
    /// </summary>
    private void OnClickUpdataRival(GameObject obj)
    {
        ClearUpDataRiva();
        SetResp(2, 0, 0);
    }

    /// <summary>
    /// Clears whatever list the shared dictionaries still hold, then opens the reward window on the
    /// daily list.
    /// </summary>
    private void OnClickGetAwards(GameObject obj)
    {
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_POPUP);
        ClearUpDataAward();
        SetShowAwards(1);
    }

    private void OnClickGetRule(GameObject obj)
    {
        // Only shows a popup; the rule window itself is opened from m_ArenaObj[24] through
        // OnClickRuleBtn.
        KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_98"));
    }

    private void OnClickGetChart(GameObject obj)
    { //排行榜
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_POPUP);
        // Opens the ranking screen and marks it as opened from the arena.
        KKSingleton<KKUISystem>.Instance.ShowUI("KKArenaChart");
        KKSingleton<KKUISystem>.Instance.m_KKArenaChartMgr.m_ArenaOpen = true;
    }

    private void OnClickPvpRecord(GameObject obj)
    {   //战报
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_POPUP);
        // Clears the shared reward and record dictionaries first, so SetShowRecord can add key 0
        // again.
        ClearUpDataAward();
        SetShowRecord();
    }

    private void OnClickCloseRecordButton(GameObject obj)
    {
        // ClearUpDataAward destroys the record window (key 0) and its rows before the window
        // manager entry is closed.
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_CLOSE);
        ClearUpDataAward();
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_ARENARECORD);
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_POPUP);
    }
    
    private void OnClickCloseAwardsButton(GameObject obj)
    {
        // ClearUpDataAward removes the reward rows and scroll view; the window itself is tracked
        // in m_DicAward and destroyed here.
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_CLOSE);
        ClearUpDataAward();
        foreach (int key in m_DicAward.Keys)
        {
            if (m_DicAward[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAward[key]);
            }
        }
        m_DicAward.Clear();
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_ARENAREWARD);
    }

    private void OnClickRivaIcon(GameObject obj)
    {   //挑战对手;
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_POPUP);
        // The icon's "Make" label holds the rival key written by SetRefreshRival.
        string Num = obj.transform.Find("Make").GetComponent<UILabel>().text;
        int num = int.Parse(Num);
        ShowRivalData(num);
    }

    private void OnClickChallenge(GameObject obj)
    {
        //挑战对手
        if(m_ArenaXmlData.XmlData[1]>0)
        {
            // A challenge needs remaining challenges (XmlData[1] > 0). If the cooldown XmlData[6]
            // is still running, the paid reset prompt is shown instead. Otherwise the rival key is
            // copied onto the start button's Make label, where OnClickGoGame reads it, and the
            // team picker opens.
            if (m_ArenaXmlData.XmlData[6] > 0)
            {
                SetOverTime1();
            }
            else { 
                m_KKArena.m_ArenaObj[10].transform.Find("Make").GetComponent<UILabel>().text = obj.transform.Find("Make").GetComponent<UILabel>().text;
                SetGoGameUI();
                m_KKArena.m_ArenaObj[7].SetActive(true);
                KKSingleton<KKUISystem>.Instance.AddTweenSprint("TweenScale", m_KKArena.m_ArenaObj[8], 0.2f);
            }
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ARENA_TITLE_35"));
        }
    }

    /// <summary>
    /// Prepares the attack team picker. It destroys the previous list, slot copies and slot item
    /// icons, empties PvpGoTeam, and lists the player's cards of level 10 or more, highest quality
    /// first. If none qualify, m_ArenaObj[15] is shown.
    /// </summary>
    private void SetGoGameUI()
    {
        foreach (int key in m_DicAwardGoGame.Keys)
        {
            if (m_DicAwardGoGame[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAwardGoGame[key]);
            }
        }
        m_DicAwardGoGame.Clear();
        foreach (int key in m_DicAwardGoGameView.Keys)
        {
            if (m_DicAwardGoGameView[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAwardGoGameView[key]);
            }
        }
        m_DicAwardGoGameView.Clear();
        foreach (int key in m_DicAwardGoGame1.Keys)
        {
            if (m_DicAwardGoGame1[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAwardGoGame1[key]);
            }
        }
        m_DicAwardGoGame1.Clear();
        foreach (int key in m_DicGetItem.Keys)
        {
            if (m_DicGetItem[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicGetItem[key]);
            }
        }
        m_DicGetItem.Clear();

        // Each challenge starts with an empty attack team.
        PvpGoTeam = "0,0,0,0,0,0";

        Vector3 v_center = new Vector3(-44f, -15f, 0);
        Vector4 v_clip = new Vector4(0f, -18f, 760f, 258f);
        Vector3 v_offset = new Vector3(0, 54, 0);
        KKSingleton<KKUISystem>.Instance.AddScrollView(1, m_KKArena.m_ArenaObj[8].transform, v_center, v_clip, v_offset,6,120,110,m_DicAwardGoGameView);

        GameObject m_prfbCardIcon = Resources.Load("Windows/ElfCenterIcon") as GameObject;
        
        List<Card> _cardlist = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        int hasCard = 0;
        for (int i = 0; i < _cardlist.Count; i++)
        {
            // hasCard counts cards of level 10 or more; below 6 the grid component is disabled and
            // items are placed by hand below.
            if (_cardlist[i].level >= 10)
                hasCard++;
        }
        int var_i = 0;
        if (m_DicAwardGoGameView.ContainsKey(0))
        {
            m_DicAwardGoGameView[0].GetComponent<UIPanel>().depth = 111;
            if(hasCard<6)
                m_DicAwardGoGameView[0].transform.Find("Grid").GetComponent<UIGrid>().enabled = false;

            List<Card> cardseq = new List<Card>();
            // Sorts by walking quality from 15 down to 1. Cards whose quality is outside 1 to 15,
            // or for which IsImprMat is true, are not added to the list.
            for(int i = 15;i >0;i--)
            {
                for (int j = 0; j < _cardlist.Count; j++)
                {
                    if (KKCharacterDataMgr.IsImprMat(_cardlist[j]))
                        continue;
                    if (_cardlist[j].quality == i)
                        cardseq.Add(_cardlist[j]);
                }
            }
            
            for (int j = 0; j < cardseq.Count; j++)
            {
                if (cardseq[j].level >= 10)
                {
                    var_i++;
                    GameObject m_CardIcon = KKUICharacterReviewSlot.CreateByCardInfo(cardseq[j],true);
                    GameObject prfbItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_prfbCardIcon, m_DicAwardGoGameView[0].transform.Find("Grid")) as GameObject;
                    // Hand placement 120 units apart from x -300: the first card at -300, the
                    // second at -180.
                    if(hasCard<6)
                        prfbItem.transform.localPosition = new Vector3(-300f + (var_i-1)*120f, 0.0f, 0.0f);
                    // The item is named with the card id, which OnClickPvpList parses back with
                    // long.Parse.
                    prfbItem.name = cardseq[j].id.ToString();
                    prfbItem.GetComponent<BoxCollider>().size = new Vector3(120, 110, 0);
                    prfbItem.transform.Find("Bg").gameObject.SetActive(true);
                    m_CardIcon.transform.parent = prfbItem.transform;
                    m_CardIcon.transform.localPosition = new Vector3(0, 0, 0);
                    m_CardIcon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    m_CardIcon.GetComponent<BoxCollider>().enabled = false;
                    m_CardIcon.GetComponent<KKUICharacterReviewSlot>().SetStatusSprite(null);
                    if(m_CardIcon.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName=="quality_bg_0")
                    {
                        m_CardIcon.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_1";
                    }
                    if (m_CardIcon.transform.Find("BgSprite").GetComponent<UISprite>().spriteName == "quality_frame_0")
                    {
                        m_CardIcon.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_1";
                    }
                    // Keyed by the card's index in cardseq, so cards under level 10 leave gaps in
                    // the keys.
                    m_DicAwardGoGame[j] = prfbItem;
                    //请求是否被选中
                    UIEventListener.Get(prfbItem).onClick = OnClickPvpList;
                }
            }

        }
        if (var_i == 0)
        {
            m_KKArena.m_ArenaObj[15].SetActive(true);
        }

    }

    /// <summary>
    /// Toggles a picker card in or out of the attack team. Adding puts a copy into the first empty
    /// slot; if all six slots are full, nothing is added. Clicking a card that is already selected
    /// removes its slot copy through OnClickRemovePvpList.
    /// </summary>
    private void OnClickPvpList(GameObject obj)
    {
        long id = long.Parse(obj.name);
        List<Card> _cardlist = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
        GameObject m_prfbCardIcon = Resources.Load("Windows/KKItemIcon") as GameObject;
        if (!obj.transform.Find("Select").gameObject.active)
        {
            string[] szPvpGoTeam = PvpGoTeam.Split(','); //没有id为0
            for (int i = 0; i < szPvpGoTeam.Length; i++)
            {
                if (szPvpGoTeam[i] == "0")
                {

                    // The copy is made before Select is switched on below, so the slot copy does
                    // not show the selection mark.
                    GameObject m_CardIcon = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj, m_KKArena.m_ArenaTrans[1].Find("Pos" + (i + 1).ToString()).transform) as GameObject;
                    m_CardIcon.name = obj.name;
                    
                    szPvpGoTeam[i] = obj.name; //"0,0,0,0,0,0"
                    obj.transform.Find("Select").gameObject.SetActive(true);
                    UIEventListener.Get(m_CardIcon).onClick = OnClickRemovePvpList;
                    for (int j = 0; j < _cardlist.Count; j++)
                    {
                        if (_cardlist[j].id == id)
                        {
                            // If the card carries an expend item, that item's icon is shown on
                            // slot button 18+i and stored under key i+1, the same slot number
                            // OnClickGetFruitBtn reads.
                            LocalDataProto.KKLocalItemInfo info = KKCharacterDataMgr.GetCardTakeExpendItemInfo(_cardlist[j]);
                            if (info != null)
                            {
                                GameObject m_spritetemp = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_prfbCardIcon, m_KKArena.m_ArenaObj[18 + i].transform).gameObject;
                                m_spritetemp.transform.localPosition = Vector3.zero;
                                m_spritetemp.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);

                                KKRegnRun m_IconItem = m_spritetemp.transform.GetComponent<KKRegnRun>();
                                m_IconItem.Create(info.m_id);
                                if (m_spritetemp.transform.Find("UIItemIconSet(Clone)"))
                                {
                                    m_spritetemp.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                }
                                m_spritetemp.GetComponent<BoxCollider>().enabled = false;
                                
                                m_DicGetItem[i + 1] =  m_spritetemp;
                            }
                            break;
                        }
                    }
                    m_DicAwardGoGame1[i] = m_CardIcon;
                    break;
                }

            }
            // Rejoins exactly six entries; PvpGoTeam must always split into six parts.
            PvpGoTeam = szPvpGoTeam[0] + "," + szPvpGoTeam[1] + "," + szPvpGoTeam[2] + "," + szPvpGoTeam[3] + "," + szPvpGoTeam[4] + "," + szPvpGoTeam[5];
            
        }
        else
        {
            foreach (int key in m_DicAwardGoGame1.Keys)
            {
                if (m_DicAwardGoGame1[key] != null && m_DicAwardGoGame1[key].name == obj.name)
                {
                    OnClickRemovePvpList(m_DicAwardGoGame1[key]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Removes the card whose id is obj.name from the attack team. It clears the matching slot and
    /// that slot's item icon, unmarks the list item with the same name and destroys the slot copy.
    /// </summary>
    private void OnClickRemovePvpList(GameObject obj)
    {
        string[] szPvpGoTeam = PvpGoTeam.Split(',');
        for (int j = 0; j < szPvpGoTeam.Length; j++)
        {
            if (szPvpGoTeam[j] == obj.name)
            {
                szPvpGoTeam[j] = "0";

                foreach (int key in m_DicGetItem.Keys)
                {
                    if (m_DicGetItem[key] !=null && key == j + 1)
                    {
                        UnityEngine.Object.Destroy(m_DicGetItem[key]);
                        m_DicGetItem[key] = null;
                        break;
                    }
                }
                break;
            }
        }
        // Unmarks every list item whose name matches; picker items are named by card id.
        foreach (int key in m_DicAwardGoGame.Keys)
        {
            if (m_DicAwardGoGame[key].name == obj.name)
            {
                m_DicAwardGoGame[key].transform.Find("Select").gameObject.SetActive(false);
            }
        }
        UnityEngine.Object.Destroy(obj);
        PvpGoTeam = szPvpGoTeam[0] + "," + szPvpGoTeam[1] + "," + szPvpGoTeam[2] + "," + szPvpGoTeam[3] + "," + szPvpGoTeam[4] + "," + szPvpGoTeam[5];
    }

    //挑战开始
    private void OnClickGoGame(GameObject obj)
    {
        // Num becomes 1 as soon as any slot holds a card; the loop stops at the first filled slot,
        // so Num only tells whether the team is empty.
        int Num = 0;
        string[] szPvpGoTeam = PvpGoTeam.Split(',');
        for (int j = 0; j < szPvpGoTeam.Length; j++)
        {
            if (szPvpGoTeam[j] != "0")
            {
                Num++;
                break;
            }
        }
        if (Num>0)
        {
            //请求发送pvp
            List<Card> _cardlist = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();
            List<Card> Transpond = new List<Card>();
            // Collects the picked cards in slot order, skipping ids that are no longer among the
            // player's cards.
            for (int j = 0; j < szPvpGoTeam.Length; j++)
            {
                if (szPvpGoTeam[j] != "0")
                {
                    for (int i = 0; i < _cardlist.Count; i++)
                    {
                        if (szPvpGoTeam[j] == _cardlist[i].id.ToString())
                        {
                            Transpond.Add(_cardlist[i]);
                            break;
                        }
                    }
                }
            }
            m_KKArena.m_ArenaObj[7].SetActive(false);

            // The Make label on the start button holds the rival key that OnClickChallenge copied
            // there.
            string Num1 = obj.transform.Find("Make").GetComponent<UILabel>().text;
            int num = int.Parse(Num1);
            
            protocol.Formation CsFormation = new Formation();
            List<Card> Opponent = new List<Card>();
            CsFormation.type = m_DicPeopleXmlData[num].m_ArenaFormationXmlData.XmlData_1;
            CsFormation.info = m_DicPeopleXmlData[num].m_ArenaFormationXmlData.XmlData_2;
            int arenaScore = m_DicPeopleXmlData[num].XmlData_11;
            // Opponent cards are added in the order of their keys in m_ArenaCard.
            foreach (int key in m_DicPeopleXmlData[num].m_ArenaCard.Keys)
            {

                Opponent.Add(m_DicPeopleXmlData[num].m_ArenaCard[key]);
            }
            // XmlData_10 is the target's id from the 1602 reply, and XmlData_2 is its name.
            KKBattleManager.OnNormalPvpBattle(Transpond,Opponent,
                m_DicPeopleXmlData[num].XmlData_10, m_DicPeopleXmlData[num].XmlData_2);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_153"));
        }
    }

    private void OnClickCloseGoGame(GameObject obj)
    {
        // Only hides the picker; PvpGoTeam keeps its value until the next SetGoGameUI resets it.
        m_KKArena.m_ArenaObj[7].SetActive(false);
    }

    //编辑防守队伍
    private void OnClickPvpChanges(GameObject obj)
    {
        // Opens the shared team editor for the PVP defence formation.
        KKSingleton<KKUIDataMgr>.Instance.OpenGoGameUI(GoGameStyle.GOGAME_DEFEND, GoGameOpenStyle.GOGAMEOPEN_YES, Formationtype.FORMATION_PVP, null);
    }

    /// <summary>
    /// Builds the defence team editor in m_ArenaObj[13]. It compacts PvpTeam, places the team's
    /// cards into the Pos slots of m_ArenaTrans[2], and lists all cards of level 10 or more,
    /// marking those already in the team. If none qualify, m_ArenaObj[17] is shown.
    /// </summary>
    private void SetGoGame1UI()
    {
        //List页
        foreach (int key in m_DicAwardGoGame.Keys)
        {
            if (m_DicAwardGoGame[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAwardGoGame[key]);
            }
        }
        m_DicAwardGoGame.Clear();
        //List页下拉
        foreach (int key in m_DicAwardGoGameView.Keys)
        {
            if (m_DicAwardGoGameView[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAwardGoGameView[key]);
            }
        }
        m_DicAwardGoGameView.Clear();
        //List页选中页
        foreach (int key in m_DicAwardGoGame1.Keys)
        {
            if (m_DicAwardGoGame1[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAwardGoGame1[key]);
            }
        }
        m_DicAwardGoGame1.Clear();
        Vector3 v_center = new Vector3(-44f, -15f, 0);
        Vector4 v_clip = new Vector4(0f, -18f, 760f, 258f);
        Vector3 v_offset = new Vector3(0, 54, 0);
        KKSingleton<KKUISystem>.Instance.AddScrollView(1, m_KKArena.m_ArenaObj[13].transform, v_center, v_clip, v_offset, 6, 120, 110, m_DicAwardGoGameView);

        GameObject m_prfbCardIcon = Resources.Load("Windows/ElfCenterIcon") as GameObject;

        List<Card> _cardlist = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();

        string[] szPvpGoTeam = PvpTeam.Split(',');
        int num = 0;
        // num ends equal to the total number of cards, whatever their level.
        for (int i = 0; i < _cardlist.Count; i++)
        {
            num++;
        }
        // Shifts ids left over empty slots. For example, "0,5,0,7,0,0" becomes "5,0,0,7,0,0" after
        // the first pass and "5,7,0,0,0,0" after the second.
        for (int i = 0; i < szPvpGoTeam.Length - 1; i++)
        {

            if (szPvpGoTeam[i] == "0")
            {
                for (int j = i + 1; j < szPvpGoTeam.Length; j++)
                {
                    if (szPvpGoTeam[j] != "0")
                    {
                        szPvpGoTeam[i] = szPvpGoTeam[j];
                        szPvpGoTeam[j] = "0";
                        break;
                    }
                }
            }
        }
        PvpTeam = szPvpGoTeam[0] + "," + szPvpGoTeam[1] + "," + szPvpGoTeam[2] + "," + szPvpGoTeam[3] + "," + szPvpGoTeam[4] + "," + szPvpGoTeam[5];
        List<Card> cardseq = new List<Card>();
        // Team ids that are no longer among the player's cards are left out, so the slots below
        // fill from Pos1 without gaps.
        for (int j = 0; j < szPvpGoTeam.Length; j++)
        {
            if (szPvpGoTeam[j] != "0")
            {
                for (int i = 0; i < _cardlist.Count; i++)
                {
                    if (szPvpGoTeam[j] == _cardlist[i].id.ToString())
                    {
                        cardseq.Add(_cardlist[i]);
                        break;
                    }
                }
            }
        }
        for (int j = 0; j < cardseq.Count; j++)
        {
            GameObject m_CardIcon = KKUICharacterReviewSlot.CreateByCardInfo(cardseq[j],true);
            m_CardIcon.transform.parent = m_KKArena.m_ArenaTrans[2].Find("Pos" + (j + 1).ToString()).transform; 
            m_CardIcon.transform.localPosition = new Vector3(0, 0, 0);
            m_CardIcon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            
            if (m_CardIcon.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName == "quality_bg_0")
            {
                m_CardIcon.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_1";
            }
            if (m_CardIcon.transform.Find("BgSprite").GetComponent<UISprite>().spriteName == "quality_frame_0")
            {
                m_CardIcon.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_1";
            }
            m_DicAwardGoGame1[j] = m_CardIcon;

            m_CardIcon.name = cardseq[j].id.ToString();
            UIEventListener.Get(m_CardIcon).onClick = OnClickRemovePvp1List;

        }

        int hasCard = 0;
        if (m_DicAwardGoGameView.ContainsKey(0))
        {
            m_DicAwardGoGameView[0].GetComponent<UIPanel>().depth = 111;
            // Unlike SetGoGameUI, the decision to place items by hand uses the total card count
            // num; the positions still step by the count of listed cards.
            if(num<6)
                m_DicAwardGoGameView[0].transform.Find("Grid").GetComponent<UIGrid>().enabled = false;
            for (int i = 0; i < _cardlist.Count; i++)
            {
                if (_cardlist[i].level >= 10)
                {
                hasCard++;
                GameObject m_CardIcon = KKUICharacterReviewSlot.CreateByCardInfo(_cardlist[i],true);
                GameObject prfbItem = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_prfbCardIcon, m_DicAwardGoGameView[0].transform.Find("Grid")) as GameObject;
                if(num<6)
                    prfbItem.transform.localPosition = new Vector3(-300f + (hasCard-1)*120f, 0.0f, 0.0f);
                prfbItem.name = _cardlist[i].id.ToString();
                prfbItem.GetComponent<BoxCollider>().size = new Vector3(120, 110, 0);

                prfbItem.transform.Find("Bg").gameObject.SetActive(true);
                m_CardIcon.transform.parent = prfbItem.transform;
                m_CardIcon.transform.localPosition = new Vector3(0, 0, 0);
                m_CardIcon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                m_CardIcon.GetComponent<BoxCollider>().enabled = false;
                m_CardIcon.GetComponent<KKUICharacterReviewSlot>().SetStatusSprite(null);
                if (m_CardIcon.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName == "quality_bg_0")
                {
                    m_CardIcon.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_1";
                }
                if (m_CardIcon.transform.Find("BgSprite").GetComponent<UISprite>().spriteName == "quality_frame_0")
                {
                    m_CardIcon.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_1";
                }
                for (int j = 0; j < cardseq.Count; j++)
                {
                    if (_cardlist[i].id == cardseq[j].id)
                    {
                        prfbItem.transform.Find("Select").gameObject.SetActive(true);
                        break;
                    }
                }
                // Keyed by the card's index in the full card list.
                m_DicAwardGoGame[i] = prfbItem;
                UIEventListener.Get(prfbItem).onClick = OnClickPvp1List;
                }
            }
            if (hasCard == 0)
            {
                m_KKArena.m_ArenaObj[17].SetActive(true);
            }

        }

    }

    /// <summary>
    /// Defence-team version of OnClickPvpList. It uses PvpTeam and the slots of m_ArenaTrans[2] and
    /// shows no item icons; with all six slots full, nothing is added.
    /// </summary>
    private void OnClickPvp1List(GameObject obj)
    {
        if (!obj.transform.Find("Select").gameObject.active)
        {
            string[] szPvpGoTeam = PvpTeam.Split(',');
            for (int i = 0; i < szPvpGoTeam.Length; i++)
            {

                if (szPvpGoTeam[i] == "0")
                {
                    GameObject m_CardIcon = KKSingleton<KKUISystem>.Instance.InstantiateObject(obj, m_KKArena.m_ArenaTrans[2].Find("Pos" + (i + 1).ToString()).transform) as GameObject;
                    m_CardIcon.name = obj.name;
                    szPvpGoTeam[i] = obj.name;
                    obj.transform.Find("Select").gameObject.SetActive(true);
                    UIEventListener.Get(m_CardIcon).onClick = OnClickRemovePvp1List;
                    m_DicAwardGoGame1[i] = m_CardIcon;
                    break;
                }
            }
            PvpTeam = szPvpGoTeam[0] + "," + szPvpGoTeam[1] + "," + szPvpGoTeam[2] + "," + szPvpGoTeam[3] + "," + szPvpGoTeam[4] + "," + szPvpGoTeam[5];
            
        }
        else
        {
            foreach (int key in m_DicAwardGoGame1.Keys)
            {
                if (m_DicAwardGoGame1[key] != null && m_DicAwardGoGame1[key].name == obj.name)
                {
                    OnClickRemovePvp1List(m_DicAwardGoGame1[key]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Removes a card from the defence team only while at least two slots are filled; otherwise it
    /// shows ACTIVITY_TITLE_154, so the defence team never becomes empty through this handler.
    /// </summary>
    private void OnClickRemovePvp1List(GameObject obj)
    {
        string[] szPvpGoTeam = PvpTeam.Split(',');
        int Num = 0;
        for (int j = 0; j < szPvpGoTeam.Length; j++)
        {
            if (szPvpGoTeam[j] != "0")
            {
                Num++;
            }
        }
        if (Num <= 1)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_154"));
        }
        else
        { 
            for (int j = 0; j < szPvpGoTeam.Length; j++)
            {
                // Only the first slot holding this id is cleared.
                if (szPvpGoTeam[j] == obj.name)
                {
                    szPvpGoTeam[j] = "0";
                    break;
                }

            }
            foreach (int key in m_DicAwardGoGame.Keys)
            {
                if (m_DicAwardGoGame[key].name == obj.name)
                {
                    m_DicAwardGoGame[key].transform.Find("Select").gameObject.SetActive(false);
                }
            }
            UnityEngine.Object.Destroy(obj);
            PvpTeam = szPvpGoTeam[0] + "," + szPvpGoTeam[1] + "," + szPvpGoTeam[2] + "," + szPvpGoTeam[3] + "," + szPvpGoTeam[4] + "," + szPvpGoTeam[5];
        }
    }

    /// <summary>
    /// Closes the defence editor. It compacts PvpTeam the same way as SetGoGame1UI, sends it to the
    /// server if it changed, and hides m_ArenaObj[12].
    /// </summary>
    private void OnClickClosePvpGame(GameObject obj)
    {
        string[] szPvpGoTeam = PvpTeam.Split(',');
        for (int i = 0; i < szPvpGoTeam.Length - 1; i++)
        {

            if (szPvpGoTeam[i] == "0")
            {
                for (int j = i + 1; j < szPvpGoTeam.Length; j++)
                {
                    if (szPvpGoTeam[j] != "0")
                    {
                        szPvpGoTeam[i] = szPvpGoTeam[j];
                        szPvpGoTeam[j] = "0";
                        break;
                    }
                }
            }
        }
        PvpTeam = szPvpGoTeam[0] + "," + szPvpGoTeam[1] + "," + szPvpGoTeam[2] + "," + szPvpGoTeam[3] + "," + szPvpGoTeam[4] + "," + szPvpGoTeam[5];
        UpdatePvPFormation();
        m_KKArena.m_ArenaObj[12].SetActive(false);

    }

    private void UpdatePvPFormation()
    {
        // Compares whole strings, so the same cards in a different order, such as "5,7,..."
        // against "7,5,...", count as a change and are sent.
        if (PvpTeam != KKSingleton<KKUIDataMgr>.Instance.GetFormationPVP().m_FormationInfo)
        {
            UpdateFormationCS cs = new UpdateFormationCS();
            Formation formation = new Formation();
            // Sends request 1502 with the team string as formation type 2, marked as not the PVE
            // formation.
            formation.type = 2;
            formation.info = PvpTeam;
            cs.formations.Add(formation);
            cs.usePVEFormation = false;
            HttpMgr.HttpCmdRequest<UpdateFormationCS>(KKNetworkProtocol.ProtocolId.E_UPDATE_FORMATION_1502, cs, true);
        }
    }

    //显示按天奖励  
    private void OnClickDayAwardsButton(GameObject obj)
    { //竞技场每日奖励
        // Rebuilds the list inside the open reward window. Clearing first removes the old scroll
        // view and rows, so the key-0 Add in SwtAwardList works.
        ClearUpDataAward();
            SwtAwardList(1);
    }
    //显示按月奖励
    private void OnClickMonthAwardsButton(GameObject obj)
    {   //竞技场月奖励
        // Same as the daily button, but lists the monthly reward drops.
        ClearUpDataAward();
        SwtAwardList(2);
    }

    //关闭挑战对手界面
    private void OnClickCloseRivalUI(GameObject obj)
    {
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_CLOSE);
        // The listener sits on the popup root, so obj is the whole rival detail popup.
        UnityEngine.Object.Destroy(obj);
    }

    /// <summary>
    /// Destroys and empties both shared dictionaries, which hold the reward scroll view and rows
    /// and the record window and rows. It must run before either popup is built, because those
    /// builders add keys with Add.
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

    //刷新挑战对手
    private void ClearEnemeyData()
    {
        // Destroys the rival rows and empties their dictionary so SetRefreshRival can add keys 0
        // to 2 again.
        foreach (int key in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardIcon[key]);
            }
        }
        m_DicCardIcon.Clear();
    }

    private void ClearUpDataRiva()
    {
        // Also forgets the rival data, so no old rival can be shown or challenged before the next
        // 1602 reply.
        ClearEnemeyData();
        m_DicPeopleXmlData.Clear();
    }

    private void ClearDictionaryDate()
    {

        // Used on Init and on close. It destroys the rival rows and the objects in m_DicAwardIcon,
        // empties the rival and record data and resets the honour flag; the other dictionaries are
        // left as they are.
        foreach (int key in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardIcon[key]);
            }
        }
        foreach (int key in m_DicAwardIcon.Keys)
        {
            if (m_DicAwardIcon[key] != null)
            {
                UnityEngine.Object.Destroy(m_DicAwardIcon[key]);
            }
        }
        m_DicCardIcon.Clear();
        m_DicPeopleXmlData.Clear();
        m_DicAwardIcon.Clear();
        m_ArenaRecord.Clear();
        AwardObj = null;
        m_bGetHonorData = false;
    }

    public ArenaData GetArenaData()
    {
        // Returns the live object, not a copy; 1601 replies keep updating it.
        return m_ArenaData;
    }

    //勋章商城//
    private void OnClickHonerShop(GameObject obj)
    {
        // Opens the honour shop window for the arena.
        KKRiskerShopWindow.CreateArenaShop();
    }

    public void CloseHonorShop()
    {
        // Makes the next 1601 reply be skipped: the handler sees the flag, clears it and leaves
        // the stats and labels as they were.
        m_bGetHonorData = true;
        SetResp(1, 0, 0);
    }

    /// <summary>
    /// Parses the arenaLevel table from the local level file. It walks sibling elements from the
    /// first arenaLevel child and stores each row in m_ArenaXml under its 0-based position. The
    /// do-while assumes at least one arenaLevel element exists.
    /// </summary>
    private void ArenaleXmlData()
    {
        m_ArenaXml.Clear();
        string text1 = KKFileUtils.ReadXmlFile("/Xml/RC2/arenaLevel.rc2");
        TBXML tbAiConfig = new TBXML(text1);
        TBXML.TBXMLElement tBXmlRootElement = tbAiConfig.GetRootXMLElement();
       
        TBXML.TBXMLElement tBXmlTableElement = tbAiConfig.childElement("arenaLevel", tBXmlRootElement);
        int i = 0;
        do
        {
            // A child element that is missing leaves the matching field at its default. XnlDate_1
            // to XnlDate_9 take arenaLevelId, arenaLevelName, arenaLevelIcon, arenaMinScore,
            // arenaMaxScore, arenaRankNeed, dailyReward, monthlyReward and nextArenaLv, in that
            // order.
            ArenaXml m_ArenaTemp = new ArenaXml();
            TBXML.TBXMLElement tBXmlKeyElement = tbAiConfig.childElement("arenaLevelId", tBXmlTableElement);
            if (tBXmlKeyElement != null)
            {
                m_ArenaTemp.XnlDate_1 = KKUtils.ParseInt(tbAiConfig.textForElement(tBXmlKeyElement));

            }
            tBXmlKeyElement = tbAiConfig.childElement("arenaLevelName", tBXmlTableElement);
            if (tBXmlKeyElement != null)
            {
                m_ArenaTemp.XnlDate_2 = tbAiConfig.textForElement(tBXmlKeyElement);

            }
            tBXmlKeyElement = tbAiConfig.childElement("arenaLevelIcon", tBXmlTableElement);
            if (tBXmlKeyElement != null)
            {
                m_ArenaTemp.XnlDate_3 = KKUtils.ParseInt(tbAiConfig.textForElement(tBXmlKeyElement));

            }
            tBXmlKeyElement = tbAiConfig.childElement("arenaMinScore", tBXmlTableElement);
            if (tBXmlKeyElement != null)
            {
                m_ArenaTemp.XnlDate_4 = KKUtils.ParseInt(tbAiConfig.textForElement(tBXmlKeyElement));

            }
            tBXmlKeyElement = tbAiConfig.childElement("arenaMaxScore", tBXmlTableElement);
            if (tBXmlKeyElement != null)
            {
                m_ArenaTemp.XnlDate_5 = KKUtils.ParseInt(tbAiConfig.textForElement(tBXmlKeyElement));

            }
            tBXmlKeyElement = tbAiConfig.childElement("arenaRankNeed", tBXmlTableElement);
            if (tBXmlKeyElement != null)
            {
                m_ArenaTemp.XnlDate_6 = KKUtils.ParseInt(tbAiConfig.textForElement(tBXmlKeyElement));

            }
            tBXmlKeyElement = tbAiConfig.childElement("dailyReward", tBXmlTableElement);
            if (tBXmlKeyElement != null)
            {
                m_ArenaTemp.XnlDate_7 = KKUtils.ParseInt(tbAiConfig.textForElement(tBXmlKeyElement));

            }
            tBXmlKeyElement = tbAiConfig.childElement("monthlyReward", tBXmlTableElement);
            if (tBXmlKeyElement != null)
            {
                m_ArenaTemp.XnlDate_8 = KKUtils.ParseInt(tbAiConfig.textForElement(tBXmlKeyElement));

            }
            tBXmlKeyElement = tbAiConfig.childElement("nextArenaLv", tBXmlTableElement);
            if (tBXmlKeyElement != null)
            {
                m_ArenaTemp.XnlDate_9 = KKUtils.ParseInt(tbAiConfig.textForElement(tBXmlKeyElement));

            }

            // i rises by one each pass, so keys run 0, 1, 2 in file order.
            if (!m_ArenaXml.ContainsKey(i))
            {
                m_ArenaXml.Add(i, m_ArenaTemp);
            }
            else
            {
                Debug.LogError("KKUISystem.Instance.m_RengnXmlData  Have   The  Key !!!!!!!!!");
            }
            i++;
            // Moves to the next sibling element; the loop ends when there is none.
            TBXML.TBXMLElement tempElement = tBXmlTableElement.nextSibling;
            tBXmlTableElement = tempElement;
        } while (tBXmlTableElement != null);

    }

    /// <summary>
    /// Picks a rank name from the ARENA_TITLE_18 text split on '+'. For m_Lv 1 to 8 it takes part
    /// m_Lv-1 (m_Lv 3 gives the third part); any other value gives the first part. The text must
    /// have at least m_Lv parts.
    /// </summary>
    public string GetActorLv(int m_Lv)
    {
        string str = Localization.Get("ARENA_TITLE_18");
        string[] szstr = str.Split('+');
        if (m_Lv >= 1 && m_Lv <= 8)
        {
            return szstr[m_Lv - 1];
        }
        else
        {
            return szstr[0];
        }
       
        
    }

    public void SetChartData()
    {
        // Asks again for the player's arena info.
        SetResp(1, 0, 0);
    }

    /// <summary>
    /// Sends one request: id 1 asks for arena info (1601), id 2 for challenge targets (1602) and id
    /// 4 for battle records (1605) with type date_1. Any other id sends nothing.
    /// </summary>
    public void SetResp(int id, int date_1, int date_2)
    {
        switch (id)
        {
            case 1:
                {
                    GetArenaInfoCS msgbody = new GetArenaInfoCS();
                    HttpMgr.HttpCmdRequest<GetArenaInfoCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1601, msgbody, true);
                    break;
                }
            case 2:
                {
                    GetChallengeTargetsCS msgbody = new GetChallengeTargetsCS();
                    HttpMgr.HttpCmdRequest<GetChallengeTargetsCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1602, msgbody, true);
                    break;
                }
            case 4://战报
                {
                    GetBattleRecordsCS msgbody = new GetBattleRecordsCS();
                    msgbody.type = date_1;
                    HttpMgr.HttpCmdRequest<GetBattleRecordsCS>(KKNetworkProtocol.ProtocolId.E_GET_PLUNDER_RECORD_MSG_1605, msgbody, true);
                    break;
                }
        }
    }

    /// <summary>
    /// Dispatches every network reply this manager hears by message type. For each handled type, a
    /// non-zero code shows the server's error message and skips the update; other message types are
    /// ignored.
    /// </summary>
    private void OnArenaIngResp(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1601:
                {//获取竞技场个人信息
                    if (msgCntx.code != 0)
                    {
                        ErrSC msgbody = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(msgbody.msg);//服务器错误码
                    }
                    else
                    {
                        ArenaInfoSC msgbody = new ArenaInfoSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<ArenaInfoSC>(msgbody, msgCntx.cmd);
                        //防止更新赏品数据
                        if (m_bGetHonorData)
                        {
                            m_bGetHonorData = false;
                            break;
                        }
                        m_ArenaXmlData.XmlData[0] = msgbody.ranking;
                        m_ArenaXmlData.XmlData[1] = msgbody.remainingChallengeTimes;
                        m_ArenaXmlData.XmlData[2] = msgbody.arenaLevel;
                        m_ArenaXmlData.XmlData[3] = msgbody.winRate;
                        m_ArenaXmlData.XmlData[4] = msgbody.remainingRefreshRankingsTime;
                        m_ArenaXmlData.XmlData[5] = msgbody.arenaScore;
                        m_ArenaXmlData.XmlData[6] = msgbody.remainingChallengeTime;
                        m_ArenaXmlData.XmlData[7] = msgbody.totalChallengeTimes;
                        m_ArenaXmlData.XmlData[8] = msgbody.resetTimes;
                        
                        m_ArenaData.m_ArenaIntegral = msgbody.arenaScore;
                        m_ArenaData.m_Dan = msgbody.arenaLevel;

                        // arenaLevel is 1-based. Level 1 has no previous level and level 8 has no
                        // next one; for level 3 the current, previous and next sprites come from
                        // rows 2, 1 and 3.
                        m_ArenaData.m_NowDanName = m_ArenaXml[msgbody.arenaLevel - 1].XnlDate_1.ToString();
                        if(msgbody.arenaLevel == 1)
                        {
                            m_ArenaData.m_FrontDanName =string.Empty;
                            m_ArenaData.m_NextDanName = m_ArenaXml[msgbody.arenaLevel].XnlDate_1.ToString();
                        }
                        else if(msgbody.arenaLevel == 8)
                        {
                            m_ArenaData.m_FrontDanName = m_ArenaXml[msgbody.arenaLevel - 2].XnlDate_1.ToString();
                            m_ArenaData.m_NextDanName =string.Empty;
                        }
                        else
                        {
                            m_ArenaData.m_FrontDanName = m_ArenaXml[msgbody.arenaLevel - 2].XnlDate_1.ToString();
                            m_ArenaData.m_NextDanName = m_ArenaXml[msgbody.arenaLevel].XnlDate_1.ToString();
                        }
                  
                        // Screen labels and the run component are refreshed only after all stats
                        // are stored.
                        InitDateHttp1();
                        m_KKArenaRun.InitUIData();
                    }
                    break;
                }
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1602:
                {
                            if (msgCntx.code != 0)
                            {
                                ErrSC msgbody = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                                KKPopupWindow.ShowPopupWindow(msgbody.msg);//服务器错误码
                            }
                            else
                            {
                                ChallengeTargetsSC msgbody = new ChallengeTargetsSC();
                                KKNetworkProtocol.KKProtocol.PBDeserialize<ChallengeTargetsSC>(msgbody, msgCntx.cmd);
                                    // Rivals are rebuilt keyed by reply index, so the first three
                                    // targets become the three rows.
                                    m_DicPeopleXmlData.Clear();
                            
                                for (int i = 0; i < msgbody.targets.Count; i++)
                                {
                                    ArenaPeopleXmlData m_DicPeopleTemp = new ArenaPeopleXmlData();

                                    m_DicPeopleTemp.XmlData_1 = msgbody.targets[i].playerId;
                                    m_DicPeopleTemp.XmlData_2 =msgbody.targets[i].name;
                                    m_DicPeopleTemp.XmlData_3 = msgbody.targets[i].level;
                                    m_DicPeopleTemp.XmlData_4 = msgbody.targets[i].iconUrl;
                                    m_DicPeopleTemp.XmlData_5 = msgbody.targets[i].iconFrame;
                                    m_DicPeopleTemp.XmlData_6 = msgbody.targets[i].fightingCapacity;
                                    m_DicPeopleTemp.XmlData_7 = msgbody.targets[i].ranking;
                                    m_DicPeopleTemp.XmlData_8 = msgbody.targets[i].arenaScore;
                                    m_DicPeopleTemp.XmlData_9 = msgbody.targets[i].winAddScore;
                                    // XmlData_10 is later passed to the battle call as the
                                    // opponent's id.
                                    m_DicPeopleTemp.XmlData_10 = msgbody.targets[i].id;//给唯一性
                                m_DicPeopleTemp.m_ArenaFormationXmlData.XmlData_1 = msgbody.targets[i].formation.type;
                                m_DicPeopleTemp.m_ArenaFormationXmlData.XmlData_2 = msgbody.targets[i].formation.info;
                                m_DicPeopleTemp.XmlData_11 = msgbody.targets[i].light;
                                m_DicPeopleTemp.XmlData_12 = msgbody.targets[i].vipLevel;
                                    for (int j = 0; j < msgbody.targets[i].defCards.Count; j++)
                                    {

                                        // Defence cards are keyed by list index; ShowRivalData
                                        // puts card j into holder Pos(j+1).
                                        m_DicPeopleTemp.m_ArenaCard.Add(j, msgbody.targets[i].defCards[j]);
                                    }
                                    m_DicPeopleXmlData.Add(i, m_DicPeopleTemp);
                                }
                                InitDateHttp2();
                            }
                    break;
                }
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1604:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC msgbody = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(msgbody.msg);//服务器错误码
                    }
                    else
                    {
                        // After a successful 1604 reply, it drops the rivals and asks again for
                        // info, records of type 1 and new targets.
                        ClearUpDataRiva();
                        SetResp(1, 0, 0);
                        SetResp(4, 1, 0);
                        SetResp(2, 0, 0);
                   } 
                    break;
                }
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_ARENAS_MSG_1611:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC msgbody = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(msgbody.msg);//服务器错误码
                    }
                    else
                    {
                            // After a paid reset, it raises the reset count and clears the
                            // cooldown locally instead of asking for info again, then shows
                            // "00:00" on the timer label.
                            m_ArenaXmlData.XmlData[8]++;
                            m_ArenaXmlData.XmlData[6] = 0;
                            m_KKArenaRun.InitUIData();
                            m_KKArena.m_ArenaLabel[19].text = "00:00";
                    }
                    break;
                }

            case KKNetworkProtocol.ProtocolId.E_EQUIP_1411:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC msgbody = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(msgbody.msg);//服务器错误码
                    }
                    else
                    {
                        GameObject m_prfbJob = Resources.Load("Windows/KKItemIcon") as GameObject;

                        // Acts only when an item id is waiting in KKUIDataMgr and no KKEnterGameUI
                        // is open under the UI root. The slot comes from m_GetItemIds; for slot 3
                        // the old icon under key 3 is destroyed and a new one is made on
                        // m_ArenaObj[20], since slot s uses button 17+s.
                        if (KKSingleton<KKUIDataMgr>.Instance.m_GetItemId != 0 && !KKSingleton<KKUISystem>.Instance.parentTran.Find("KKEnterGameUI"))
                        {
                            switch (m_GetItemIds)
                            {
                                case 1:
                                    foreach (int key in m_DicGetItem.Keys)
                                    {
                                        if (m_DicGetItem[key] != null && key == 1)
                                        {
                                            UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                            m_DicGetItem[key] = null;
                                            break;
                                        }
                                    }
                                    GameObject m_spritetemp = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_prfbJob, m_KKArena.m_ArenaObj[18].transform).gameObject;
                                    m_spritetemp.transform.localPosition = Vector3.zero;
                                    m_spritetemp.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);

                                    KKRegnRun m_IconItem = m_spritetemp.transform.GetComponent<KKRegnRun>();
                                    m_IconItem.Create(KKSingleton<KKUIDataMgr>.Instance.m_GetItemId);
                                    if (m_spritetemp.transform.Find("UIItemIconSet(Clone)"))
                                    {
                                        m_spritetemp.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                    }
                                    m_spritetemp.GetComponent<BoxCollider>().enabled = false;
                                    m_DicGetItem[1] = m_spritetemp;
                                    break;
                                case 2:
                                    foreach (int key in m_DicGetItem.Keys)
                                    {
                                        if (m_DicGetItem[key] != null && key == 2)
                                        {
                                            UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                            m_DicGetItem[key] = null;
                                            break;
                                        }
                                    }

                                    GameObject m_spritetemp1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_prfbJob, m_KKArena.m_ArenaObj[19].transform).gameObject;
                                    m_spritetemp1.transform.localPosition = Vector3.zero;
                                    m_spritetemp1.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);

                                    KKRegnRun m_IconItem1 = m_spritetemp1.transform.GetComponent<KKRegnRun>();
                                    m_IconItem1.Create(KKSingleton<KKUIDataMgr>.Instance.m_GetItemId);
                                    if (m_spritetemp1.transform.Find("UIItemIconSet(Clone)"))
                                    {
                                        m_spritetemp1.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                    }
                                    m_spritetemp1.GetComponent<BoxCollider>().enabled = false;
                                    m_DicGetItem[2] = m_spritetemp1;
                                    break;
                                case 3:
                                    foreach (int key in m_DicGetItem.Keys)
                                    {
                                        if (m_DicGetItem[key] != null && key == 3)
                                        {
                                            UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                            m_DicGetItem[key] = null;
                                            break;
                                        }
                                    }

                                    GameObject m_spritetemp2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_prfbJob, m_KKArena.m_ArenaObj[20].transform).gameObject;
                                    m_spritetemp2.transform.localPosition = Vector3.zero;
                                    m_spritetemp2.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);

                                    KKRegnRun m_IconItem2 = m_spritetemp2.transform.GetComponent<KKRegnRun>();
                                    m_IconItem2.Create(KKSingleton<KKUIDataMgr>.Instance.m_GetItemId);
                                    if (m_spritetemp2.transform.Find("UIItemIconSet(Clone)"))
                                    {
                                        m_spritetemp2.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                    }
                                    m_spritetemp2.GetComponent<BoxCollider>().enabled = false;
                                    m_DicGetItem[3] = m_spritetemp2;
                                    break;
                                case 4:
                                    foreach (int key in m_DicGetItem.Keys)
                                    {
                                        if (m_DicGetItem[key] != null && key == 4)
                                        {
                                            UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                            m_DicGetItem[key] = null;
                                            break;
                                        }
                                    }

                                    GameObject m_spritetemp3 = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_prfbJob, m_KKArena.m_ArenaObj[21].transform).gameObject;
                                    m_spritetemp3.transform.localPosition = Vector3.zero;
                                    m_spritetemp3.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);

                                    KKRegnRun m_IconItem3 = m_spritetemp3.transform.GetComponent<KKRegnRun>();
                                    m_IconItem3.Create(KKSingleton<KKUIDataMgr>.Instance.m_GetItemId);
                                    if (m_spritetemp3.transform.Find("UIItemIconSet(Clone)"))
                                    {
                                        m_spritetemp3.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                    }
                                    m_spritetemp3.GetComponent<BoxCollider>().enabled = false;
                                    m_DicGetItem[4] = m_spritetemp3;
                                    break;
                                case 5:
                                    foreach (int key in m_DicGetItem.Keys)
                                    {
                                        if (m_DicGetItem[key] != null && key == 5)
                                        {
                                            UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                            m_DicGetItem[key] = null;
                                            break;
                                        }
                                    }

                                    GameObject m_spritetemp4 = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_prfbJob, m_KKArena.m_ArenaObj[22].transform).gameObject;
                                    m_spritetemp4.transform.localPosition = Vector3.zero;
                                    m_spritetemp4.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);

                                    KKRegnRun m_IconItem4 = m_spritetemp4.transform.GetComponent<KKRegnRun>();
                                    m_IconItem4.Create(KKSingleton<KKUIDataMgr>.Instance.m_GetItemId);
                                    if (m_spritetemp4.transform.Find("UIItemIconSet(Clone)"))
                                    {
                                        m_spritetemp4.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                    }
                                    m_spritetemp4.GetComponent<BoxCollider>().enabled = false;
                                    m_DicGetItem[5] = m_spritetemp4;
                                    break;
                                case 6:
                                    foreach (int key in m_DicGetItem.Keys)
                                    {
                                        if (m_DicGetItem[key] != null && key == 6)
                                        {
                                            UnityEngine.Object.Destroy(m_DicGetItem[key]);
                                            m_DicGetItem[key] = null;
                                            break;
                                        }
                                    }

                                    GameObject m_spritetemp5 = KKSingleton<KKUISystem>.Instance.InstantiateObject(m_prfbJob, m_KKArena.m_ArenaObj[23].transform).gameObject;
                                    m_spritetemp5.transform.localPosition = Vector3.zero;
                                    m_spritetemp5.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);

                                    KKRegnRun m_IconItem5 = m_spritetemp5.transform.GetComponent<KKRegnRun>();
                                    m_IconItem5.Create(KKSingleton<KKUIDataMgr>.Instance.m_GetItemId);
                                    if (m_spritetemp5.transform.Find("UIItemIconSet(Clone)"))
                                    {
                                        m_spritetemp5.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
                                    }
                                    m_spritetemp5.GetComponent<BoxCollider>().enabled = false;
                                    m_DicGetItem[6] = m_spritetemp5;
                                    break;
                            }
                            // Both ids are reset even when m_GetItemIds matched no case. A later
                            // 1411 reply does nothing here until m_GetItemId is set non-zero
                            // again.
                            KKSingleton<KKUIDataMgr>.Instance.m_GetItemId = 0;
                            m_GetItemIds = 0;
                        }
                    }
                    break;
                }
            case KKNetworkProtocol.ProtocolId.E_GET_PLUNDER_RECORD_MSG_1605:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC msgbody = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(msgbody.msg);//服务器错误码
                    }
                    else
                    {
                        BattleRecordsSC msgbody = new BattleRecordsSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<BattleRecordsSC>(msgbody, msgCntx.cmd);

                        // Records are rebuilt keyed 0..n-1. m_XmlData_1 holds score, addScore,
                        // attacker id, level and frame, then defender id, level, frame and VIP at
                        // 0 to 8. m_XmlData_2 holds attacker name and icon, then defender name and
                        // icon. m_XmlData_3[0] is whether the attacker won.
                        m_ArenaRecord.Clear();
                        for (int i = 0; i < msgbody.records.Count; i++)
                        {
                            ArenaRecord m_ArenaRignRun = new ArenaRecord();

                            m_ArenaRignRun.m_XmlData_1[0] = msgbody.records[i].score;
                            m_ArenaRignRun.m_XmlData_1[2] = msgbody.records[i].attackerId;
                            m_ArenaRignRun.m_XmlData_1[3] = msgbody.records[i].attackerLevel;
                            m_ArenaRignRun.m_XmlData_1[4] = msgbody.records[i].attackerIconFrame;
                            m_ArenaRignRun.m_XmlData_1[5] = msgbody.records[i].defenderId;
                            m_ArenaRignRun.m_XmlData_1[6] = msgbody.records[i].defenderLevel;
                            m_ArenaRignRun.m_XmlData_1[7] = msgbody.records[i].defenderIconFrame;
                            m_ArenaRignRun.m_XmlData_1[8] = msgbody.records[i].defenderVipLevel;
                            m_ArenaRignRun.m_XmlData_1[1] = msgbody.records[i].addScore;
                            m_ArenaRignRun.m_XmlData_2[0] = msgbody.records[i].attackerName;
                            m_ArenaRignRun.m_XmlData_2[1] = msgbody.records[i].attackerIconUrl;
                            m_ArenaRignRun.m_XmlData_2[2] = msgbody.records[i].defenderName;
                            m_ArenaRignRun.m_XmlData_2[3] = msgbody.records[i].defenderIconUrl;
                            m_ArenaRignRun.m_XmlData_3[0] = msgbody.records[i].isAttackerWin;
                            m_ArenaRecord.Add(i, m_ArenaRignRun);
                        }
                    }
                    break;
                }
        }
    }
}
