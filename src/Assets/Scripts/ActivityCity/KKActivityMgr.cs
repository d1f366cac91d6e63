/*
 * Builds the activity hub screen: Init subscribes to network replies, loads VIP limits, asks the
 * server for dragon-raid and zodiac data and fills a horizontal scroll view with entry tiles. The
 * PVE and PVP tab handlers tear down and rebuild that scroll view. Each tile stores its activity
 * number in a hidden "data" label, and the click handlers parse that number to pick which screen
 * to open, after a level gate looked up by the tile's localized title. Server replies arrive in
 * OnActivityResp, which refreshes the m_DragonDate1 raid state that GetIsCanSweep reads to decide
 * whether a sweep must be paid for. Close removes the listener added in Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.IO;
using LitJson;
using System.Threading;
using ProtoBuf;
using KKNetworkProtocol;
using protocol;

/// <summary>
/// Init must run before any member that touches m_KKActivity, because the view object is created
/// there; Init and Close add and remove the same network handler, so they should stay paired.
/// </summary>
public class KKActivityMgr : KKBaseUIMgr
{
    /// <summary>
    /// View object that holds the close button, the tab buttons in m_Obj and the parent transform
    /// m_Tran[0] used for the scroll view; it stays null until Init runs.
    /// </summary>
    private KKActivity m_KKActivity;

    //缓存召唤boss停止增加体力值
    private bool m_WinBack = false;

    //Vip试练龙斗等级
    public int m_DragonStyle = 0;

    //外部龙斗扫荡的钱
    public int m_OutNum = 0;

    //vip对应试练次数
    public int m_DrogTimes = 0;

    //vip
    public int m_VipId = 0;

    //星象刷次数
    public int StarTimes = 0;

    //vip等级
    public int m_VipLv = 0;

    //竞技场刷次数
    public int m_PvpTimes = 0;

    //当前免费打龙斗次数
    public int m_DragonfreeTimes = 0;

    //副本返回事件
    public delegate void ActivityBack();

    //副本返回事件
    public ActivityBack m_ActivityBack = null;

    //虚拟摄像机渲染的卡牌
    private Dictionary<int, GameObject> m_DicCardIcon = new Dictionary<int, GameObject>();
    /// <summary>
    /// Scroll view roots created by AddScrollView; entry tiles go under each root's Grid child, and
    /// every tab switch destroys and clears these roots before building new ones.
    /// </summary>
    private Dictionary<int, GameObject> m_ScrollViewobj = new Dictionary<int, GameObject>();
    //活动次数显示
    private Dictionary<int, int> m_ActivityTips = new Dictionary<int, int>();

    //试炼活动
    public Dictionary<int, ActivityXml> m_ActivityXml = new Dictionary<int, ActivityXml>();

    //星象卡牌
    private Dictionary<int, ActivityStarXml_1> m_ActivityStarXml_1 = new Dictionary<int, ActivityStarXml_1>();

    //星象卷轴
    private Dictionary<int, ActivityStarXml_2> m_ActivityStarXml_2 = new Dictionary<int, ActivityStarXml_2>();

    //龙窟三层数据
    public DragonDate1 m_DragonDate1 = new DragonDate1();

    //异常字段
    private bool m_GetActivityDate = true;

    /// <summary>
    /// Registers this manager in the UI system's manager table under KKActivity.UIName, the same
    /// name that CloseUI and CloseBzUi pass to DelUI and OpenUI.
    /// </summary>
    public KKActivityMgr()
    {
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKActivity.UIName, this);
    }

    public override void Init()
    {
        // Subscribed before the requests below are sent, so their replies reach OnActivityResp;
        // Close removes this same handler.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnActivityResp);

        // Must exist before InitData, which wires its buttons.
        m_KKActivity = new KKActivity();

        // Fills m_VipLv, m_VipId, m_DrogTimes and m_PvpTimes from the player's current VIP level.
        InitVipData();

        //副本
        SetResp(1, 0, 0);

        //星象
        SetResp(2, 0, 0);


        InitData();
    }

    /// <summary>
    /// Wires the close and tab buttons, counts the free raid sweeps and builds the PVE tab; it
    /// reads m_KKActivity, so Init must have created it first.
    /// </summary>
    public void InitData()
    {
        // Reset first so that a repeated call recounts instead of adding to the earlier total.
        m_DragonfreeTimes = 0;
        UIEventListener.Get(m_KKActivity.m_CloseButton).onClick = OnClickCloseButton;
        UIEventListener.Get(m_KKActivity.m_Obj[0]).onClick = OnClickPveButton;
        UIEventListener.Get(m_KKActivity.m_Obj[1]).onClick = OnClickPvpButton;

        //免费次数
        for (int i = 0; i < KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList.Count; ++i)
        {
            // Counts the leading rows of the price list that cost nothing and stops at the first
            // priced row; for example, raid prices 0, 0, 20, 0 give m_DragonfreeTimes = 2, because
            // the zero after the priced row is never reached.
            if (KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList[i].m_eliteFourRaidPrice <= 0)
            {
                m_DragonfreeTimes += 1;
            }
            else
            {
                break;
            }
        }
        // The screen opens on the PVE tab.
        SetActivityEnterPve();
    }

    //根据玩家的vip等级判断vip特权信息
    public void InitVipData()
    {
        m_VipLv = KKPlayer.sharedInstance().GetVipInfo().vipLv;
        for (int i = 0; i < KKVipLocalDataMgr.GetInstance().m_vipExpDataList.Count; ++i)
        {
            // Uses the first row with this VIP level to pick the privilege id; if no row matches,
            // m_VipId keeps its earlier value, which is 0 on the first call.
            if (m_VipLv == KKVipLocalDataMgr.GetInstance().m_vipExpDataList[i].m_vipLv)
            {
                m_VipId = KKVipLocalDataMgr.GetInstance().m_vipExpDataList[i].m_vipPrivilegeId;
                break;
            }
        }

        for (int i = 0; i < KKVipLocalDataMgr.GetInstance().m_vipPrivilegeDataList.Count; ++i)
        {
            if (m_VipId == KKVipLocalDataMgr.GetInstance().m_vipPrivilegeDataList[i].m_privilegeId)
            {
                break;
            }
        }

        //龙窟挑战次数
        for (int b = 0; b < KKVipLocalDataMgr.GetInstance().m_vipPrivilegeDataList.Count; ++b)
        {
            // This loop has no break, so if several privilege rows share the id, the last of them
            // sets m_DrogTimes.
            if (m_VipId == KKVipLocalDataMgr.GetInstance().m_vipPrivilegeDataList[b].m_privilegeId)
            {
                m_DrogTimes = KKVipLocalDataMgr.GetInstance().m_vipPrivilegeDataList[b].m_eliteFourRaidTimes;
            }
        }

        //PVP竞技场刷新次数
        for (int d = 0; d < KKVipLocalDataMgr.GetInstance().m_vipPrivilegeDataList.Count; ++d)
        {
            // Unlike the loop above, this one stops at the first matching row.
            if (m_VipId == KKVipLocalDataMgr.GetInstance().m_vipPrivilegeDataList[d].m_privilegeId)
            {
                m_PvpTimes = KKVipLocalDataMgr.GetInstance().m_vipPrivilegeDataList[d].m_arenaResetTimes;
                break;
            }
        }

    }

    public void InitStarDate()
    {
    }

    //获取http请求
    public void InitDateHttp()
    {
        //试练（副本）
        SetResp(1, 0, 0);
    }

    //开启的活动
    private void SetActivityEnterPve()
    {
        // Destroys whatever the previous tab built so that switching tabs does not stack scroll
        // views; each dictionary is cleared after its loop because entries can't be removed while
        // it is being enumerated.
        foreach (int p in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[p] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardIcon[p]);
            }
        }
        m_DicCardIcon.Clear();

        foreach (int q in m_ScrollViewobj.Keys)
        {
            if (m_ScrollViewobj[q] != null)
            {
                UnityEngine.Object.Destroy(m_ScrollViewobj[q]);
            }
        }
        m_ScrollViewobj.Clear();



        // Prefab for a single entry tile; every tile in this view is an instance of it.
        GameObject buttonObject = Resources.Load("Windows/KKActivityEnter") as GameObject;


        Vector3 layOutOffset = new Vector3(0, -50, 0);
        Vector4 scrollViewoffsetRegion = new Vector4(0, 0, 820, 492);
        Vector3 scrollViewoffsetPos = new Vector3(0, 115, 0);
        // AddScrollView fills m_ScrollViewobj with the new scroll view roots that the loop below
        // populates.
        KKSingleton<KKUISystem>.Instance.AddScrollView(ScrollViewType.Horizontal, m_KKActivity.m_Tran[0], layOutOffset, scrollViewoffsetRegion, scrollViewoffsetPos, 3, 250, 260, m_ScrollViewobj);

        //順序标识
        int iIndex = 0;
        // iIndex gives each created tile a running number as its name; it is declared outside this
        // loop, so it keeps counting across scroll views.
        foreach (int sv in m_ScrollViewobj.Keys)
        {
            if (m_ScrollViewobj[sv] != null)
            {
                // j runs from 1 to 8 and is written into each tile's data label, which
                // OnClickGoToPveBtn later parses to choose the activity. Values 3, 4 and 7 make no
                // tile, so j = 1, 2, 5 and 6 get normal tiles, named 1 to 4 within one scroll
                // view.
                for (int j = 1; j < 9; ++j)
                {
                    //开放活动中以下几条需要手动编辑
                    if (j < 8)
                    {
                        if (j == 3 || j == 4 || j == 7)
                        {

                        }
                        else
                        {
                            GameObject obdButton = KKSingleton<KKUISystem>.Instance.InstantiateObject(buttonObject, m_ScrollViewobj[sv].transform.Find("Grid").transform);

                            iIndex += 1;

                            obdButton.name = iIndex.ToString();
                            obdButton.transform.Find("data").GetComponent<UILabel>().text = j.ToString();

                            if (j < 5)
                            {
                                // j = 1 and 2 use PVE text and art; for j = 2 the title key is
                                // ACTIVITY_TITLE_126 and the background is trial_pve_bg02.png.
                                obdButton.transform.Find("TitleName").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_12" + (4 + j).ToString());
                                obdButton.transform.Find("Bg/Bg").GetComponent<UITexture>().mainTexture = KKFileUtils.CreateTextureFromFile("trial_pve_bg0" + j.ToString() + ".png");
                                obdButton.transform.Find("Bg/Bg").GetComponent<UITexture>().MakePixelPerfect();

                                //等級開放
                                foreach (int ls in KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml.Keys)
                                {
                                    // The lock overlay follows the first activation row whose
                                    // XnlDate_1 equals the localized title, and the tile unlocks
                                    // once the player level reaches XnlDate_2. If no row matches,
                                    // the Lock object keeps its prefab state.
                                    if (KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[ls].XnlDate_1 == obdButton.transform.Find("TitleName").GetComponent<UILabel>().text)
                                    {
                                        //获取等级判断是否开放
                                        if (KKPlayer.sharedInstance().GetLv() >= KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[ls].XnlDate_2)
                                        {
                                            obdButton.transform.Find("Lock").gameObject.SetActive(false);
                                        }
                                        else
                                        {
                                            obdButton.transform.Find("Lock").gameObject.SetActive(true);
                                        }
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // j = 5 and 6 use PVP text and art: j = 5 gives key
                                // ACTIVITY_TITLE_130 with trial_pvp_bg01.png, and j = 6 gives
                                // ACTIVITY_TITLE_131 with trial_pvp_bg02.png.
                                obdButton.transform.Find("TitleName").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_13" + (j - 5).ToString());
                                obdButton.transform.Find("Bg/Bg").GetComponent<UITexture>().mainTexture = KKFileUtils.CreateTextureFromFile("trial_pvp_bg0" + (j - 4).ToString() + ".png");
                                obdButton.transform.Find("Bg/Bg").GetComponent<UITexture>().MakePixelPerfect();

                                //等級開放
                                foreach (int ls in KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml.Keys)
                                {
                                    if (KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[ls].XnlDate_1 == obdButton.transform.Find("TitleName").GetComponent<UILabel>().text)
                                    {
                                        //获取等级判断是否开放
                                        if (KKPlayer.sharedInstance().GetLv() >= KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[ls].XnlDate_2)
                                        {
                                            obdButton.transform.Find("Lock").gameObject.SetActive(false);
                                        }
                                        else
                                        {
                                            obdButton.transform.Find("Lock").gameObject.SetActive(true);
                                        }
                                        break;
                                    }
                                }
                            }
                            // In the PVE tab, only these tiles and the one built by AddActivity
                            // get a click handler.
                            UIEventListener.Get(obdButton).onClick = OnClickGoToPveBtn;
                        }
                    }
                    else
                    {
                        // At j = 8 the running count reaches 5 within one scroll view, so
                        // AddActivity builds a tile named 5 with data 4 (key ACTIVITY_TITLE_128,
                        // art trial_pve_bg04.png). AddActivity itself adds such a tile to every
                        // scroll view in m_ScrollViewobj.
                        iIndex += 1;
                        //开发中必须加此行代码
                        AddActivity(4, iIndex);

                        // Next comes a placeholder tile with data 8: its Tip text is set and its
                        // enter button and Texture1 are hidden, but it gets no click handler and
                        // keeps the prefab's name.
                        GameObject obdButton = KKSingleton<KKUISystem>.Instance.InstantiateObject(buttonObject, m_ScrollViewobj[sv].transform.Find("Grid").transform);
                        obdButton.transform.Find("data").GetComponent<UILabel>().text = j.ToString();
                        obdButton.transform.Find("Tip").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_129");
                        obdButton.transform.Find("EnterButton").gameObject.SetActive(false);
                        obdButton.transform.Find("Bg/Texture1").gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds one PVE-style tile for each non-null scroll view. id goes into the data label and
    /// chooses the title key (ACTIVITY_TITLE_12 followed by 4 + id, so id 4 gives
    /// ACTIVITY_TITLE_128) and the art trial_pve_bg0 followed by id. Times becomes the object name.
    /// The lock overlay uses the same level-gate lookup as SetActivityEnterPve.
    /// </summary>
    private void AddActivity(int id, int Times)
    {
        GameObject buttonObject = Resources.Load("Windows/KKActivityEnter") as GameObject;
        foreach (int sv in m_ScrollViewobj.Keys)
        {
            if (m_ScrollViewobj[sv] != null)
            {
                GameObject obdButton = KKSingleton<KKUISystem>.Instance.InstantiateObject(buttonObject, m_ScrollViewobj[sv].transform.Find("Grid").transform);
                obdButton.name = Times.ToString();
                obdButton.transform.Find("data").GetComponent<UILabel>().text = id.ToString();
                obdButton.transform.Find("TitleName").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_12" + (4 + id).ToString());
                obdButton.transform.Find("Bg/Bg").GetComponent<UITexture>().mainTexture = KKFileUtils.CreateTextureFromFile("trial_pve_bg0" + id.ToString() + ".png");
                obdButton.transform.Find("Bg/Bg").GetComponent<UITexture>().MakePixelPerfect();

                //等級開放
                foreach (int ls in KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml.Keys)
                {
                    if (KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[ls].XnlDate_1 == obdButton.transform.Find("TitleName").GetComponent<UILabel>().text)
                    {
                        //获取等级判断是否开放
                        if (KKPlayer.sharedInstance().GetLv() >= KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[ls].XnlDate_2)
                        {
                            obdButton.transform.Find("Lock").gameObject.SetActive(false);
                        }
                        else
                        {
                            obdButton.transform.Find("Lock").gameObject.SetActive(true);
                        }
                        break;
                    }
                }

                // Clicks go to OnClickGoToPveBtn, which parses the data label as the OpenStyle.
                UIEventListener.Get(obdButton).onClick = OnClickGoToPveBtn;
            }
        }
    }

    //竞技场选择各个PVP活动
    private void SetActivityEnterPvp()
    {
        // Same teardown as the PVE tab, so either tab can follow the other.
        foreach (int p in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[p] != null)
            {
                UnityEngine.Object.Destroy(m_DicCardIcon[p]);
            }
        }
        m_DicCardIcon.Clear();

        foreach (int q in m_ScrollViewobj.Keys)
        {
            if (m_ScrollViewobj[q] != null)
            {
                UnityEngine.Object.Destroy(m_ScrollViewobj[q]);
            }
        }
        m_ScrollViewobj.Clear();



        GameObject buttonObject = Resources.Load("Windows/KKActivityEnter") as GameObject;


        Vector3 layOutOffset = new Vector3(0, -55, 0);
        Vector4 scrollViewoffsetRegion = new Vector4(0, 0, 820, 600);
        Vector3 scrollViewoffsetPos = new Vector3(0, 142, 0);
        KKSingleton<KKUISystem>.Instance.AddScrollView(ScrollViewType.Horizontal, m_KKActivity.m_Tran[0], layOutOffset, scrollViewoffsetRegion, scrollViewoffsetPos, 3, 250, 260, m_ScrollViewobj);

        foreach (int sv in m_ScrollViewobj.Keys)
        {
            if (m_ScrollViewobj[sv] != null)
            {
                // Builds six tiles with data 1 to 6. Tiles 1 to 3 get the title keys
                // ACTIVITY_TITLE_130 to 132 and the art trial_pvp_bg01 to 03; tiles 4 to 6 show
                // the placeholder tip with the enter button hidden.
                for (int j = 1; j < 7; ++j)
                {
                    GameObject obdButton = KKSingleton<KKUISystem>.Instance.InstantiateObject(buttonObject, m_ScrollViewobj[sv].transform.Find("Grid").transform);
                    obdButton.transform.Find("data").GetComponent<UILabel>().text = j.ToString();
                    if (j < 4)
                    {
                        obdButton.transform.Find("TitleName").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_13" + (j - 1).ToString());
                        obdButton.transform.Find("Bg/Bg").GetComponent<UITexture>().mainTexture = KKFileUtils.CreateTextureFromFile("trial_pvp_bg0" + (j).ToString() + ".png");
                        obdButton.transform.Find("Bg/Bg").GetComponent<UITexture>().MakePixelPerfect();
                    }
                    else
                    {
                        obdButton.transform.Find("Tip").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_129");
                        obdButton.transform.Find("EnterButton").gameObject.SetActive(false);
                        obdButton.transform.Find("Bg/Texture1").gameObject.SetActive(false);
                    }
                    // Unlike the PVE tab, the placeholder tiles here also get the click handler;
                    // OnClickGoToPvpBtn has an action only for data 1.
                    UIEventListener.Get(obdButton).onClick = OnClickGoToPvpBtn;
                }
            }
        }
    }

    //试练活动按钮
    private void OnClickPveButton(GameObject obj)
    {
        // Each click rebuilds the scroll view with PVE tiles.
        SetActivityEnterPve();
    }

    //pvp活动按钮
    private void OnClickPvpButton(GameObject obj)
    {
        SetActivityEnterPvp();
    }

    /// <summary>
    /// Decides whether a dragon-raid sweep costs currency by finding the price row whose
    /// m_actionTimes equals remainingBattleNum + 1. A positive price shows a confirm dialog, and
    /// the sweep runs only on Yes. A price of zero or less, or no matching row, sweeps at once.
    /// Example: remainingBattleNum 2 matches the row with m_actionTimes 3; if its price is 30 and
    /// m_DrogTimes is 5, the dialog shows 30 and a count of 3.
    /// </summary>
    public void GetIsCanSweep()
    {
        // Cleared so that a free sweep leaves 0 here rather than an earlier price.
        m_OutNum = 0;
        bool canPlay = true;
        for (int i = 0; i < KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList.Count; ++i)
        {
            if (KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList[i].m_actionTimes == m_DragonDate1.remainingBattleNum + 1)
            {
                if (KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList[i].m_eliteFourRaidPrice > 0)
                {
                    m_OutNum = KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList[i].m_eliteFourRaidPrice;


                    // Square-bracket codes are NGUI label color markup: [00FF00] starts green text
                    // and [-] ends it.
                    string sPrice = Localization.Get("KKDRAGONCORRIDOR_TITLE_58") + "\n" + Localization.Get("KKDRAGONCORRIDOR_TITLE_59") + "[00FF00]" + m_OutNum.ToString()
                + "[-]" + KKItemDataMgr.SharedInstance().GetItemName(KKVipLocalDataMgr.GetInstance().m_vipTimeToPriceList[i].m_eliteFourRaidId)
                + Localization.Get("KKDRAGONCORRIDOR_TITLE_39") + "[00FF00]" + (m_DrogTimes - m_DragonDate1.remainingBattleNum).ToString() + "[-])";

                    var onYes = new Callback(OnClickDragTipYesBtnOther);
                    // Only a Yes callback is passed, so cancelling leaves the sweep undone.
                    KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), sPrice, Localization.Get("CONFIRM"), Localization.Get("CANCEL"), onYes, null, false);
                    canPlay = false;
                    return;
                }
                else
                {
                    // A free row ends the search and falls through to a direct sweep.
                    break;
                }
            }
        }
        if (canPlay)
        {
            KKInstanceDescPanel.GetInstance().SetSweep();
        }
    }

    //缴纳后扫荡
    private void OnClickDragTipYesBtnOther()
    {
        // Runs the sweep after the player confirms the price dialog shown by GetIsCanSweep.
        KKInstanceDescPanel.GetInstance().SetSweep();
    }

    //动态渲染图片2
    public void DelayShowTex(UITexture tex, Camera ShowCamera, int x, int y)
    {
        // Each call creates a new x by y render texture with a 32-bit depth buffer, makes the
        // camera render into it and shows it on tex; ResetAspect makes the camera follow the
        // texture's aspect ratio.
        RenderTexture texC = new RenderTexture(x, y, 32, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
        ShowCamera.targetTexture = texC;
        tex.mainTexture = texC;
        ShowCamera.ResetAspect();
    }

    //关闭按钮
    private void OnClickCloseButton(GameObject obj)
    {
        CloseUI();
    }

    //关闭
    public void CloseUI()
    {
        // Removes the activity screen from the UI system by the name registered in the
        // constructor.
        KKSingleton<KKUISystem>.Instance.DelUI(KKActivity.UIName);
    }

    public override void Close()
    {
        // Pairs with the AddListener in Init, so a closed screen stops handling network replies.
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnActivityResp);
        // Reactivates the item info window when one exists.
        if (KKShowItemInfoWindow.GetInstance() != null)
        {
            KKShowItemInfoWindow.GetInstance().gameObject.SetActive(true);
        }
    }

    //重新打开活动
    public void CloseBzUi()
    {
        // Reopens the activity screen under the same name that CloseUI removes.
        KKSingleton<KKUISystem>.Instance.OpenUI(KKActivity.UIName);
    }

    public void GoZd()
    {

    }

    public void ZdOver()
    {

    }

    //点聚会打副本
    public void OnClickGoToPveBtn(GameObject obj)
    {
        // The title text also serves as the lookup key for the level gate in GoPveGame, so it must
        // exactly match XnlDate_1 in the activation table.
        string strTankName = obj.transform.Find("TitleName").GetComponent<UILabel>().text;
        // int.Parse throws if the data label is not an integer; every tile built in this class
        // writes a number there.
        int OpenStyle = int.Parse(obj.transform.Find("data").GetComponent<UILabel>().text);

        GoPveGame(strTankName, OpenStyle);
    }

    //点聚会打副本根据等级判断
    public void GoPveGame(string str, int OpenStyle)
    {
        // Only the first activation row whose XnlDate_1 matches str is checked. A player below its
        // XnlDate_2 level gets a message chosen by OpenStyle, and nothing opens. With no matching
        // row, the activity opens without a level check.
        bool gameTrue = true;
        foreach (int a in KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml.Keys)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[a].XnlDate_1 == str)
            {
                if (KKPlayer.sharedInstance().GetLv() < KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[a].XnlDate_2)
                {

                    //玩家等级不足
                    switch (OpenStyle)
                    {
                        case 1:
                            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_219"), KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[a].XnlDate_2));
                            break;
                        case 2:
                            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_221"), KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[a].XnlDate_2));
                            break;
                        case 4:
                            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_234"), KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[a].XnlDate_2));
                            break;
                        case 5:
                            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_220"), KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[a].XnlDate_2));
                            break;
                        case 6:
                            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_222"), KKSingleton<KKUIDataMgr>.Instance.m_SystemActiveXml[a].XnlDate_2));
                            break;
                    }
                    gameTrue = false;
                }
                break;
            }
        }
        if (gameTrue)
        {
            // OpenStyle picks the target: 1 shows KKHunt, 2 KKFourkings, 4 calls BackStart,
            // removes KKHunt and calls KKChampionLoadMgr.EnterScene, 5 shows KKArena, and 6
            // creates KKRealPvpWindow; other values open nothing.
            switch (OpenStyle)
            {
                case 1:
                    KKSingleton<KKUISystem>.Instance.ShowUI(KKHunt.UIName);
                    // When m_GoActivityStyle is 1, the flag is reset and this activity screen is
                    // closed after the target opens.
                    if (KKSingleton<KKUIDataMgr>.Instance.m_GoActivityStyle == 1)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_GoActivityStyle = 0;
                        KKSingleton<KKUISystem>.Instance.DelUI(KKActivity.UIName);
                    }
                    break;
                case 2:
                    KKSingleton<KKUISystem>.Instance.ShowUI(KKFourkings.UIName);
                    break;
                case 4:

                    KKSingleton<KKUISystem>.Instance.BackStart();
                    KKSingleton<KKUISystem>.Instance.DelUI(KKHunt.UIName);
                    KKChampionLoadMgr.EnterScene();
                    break;
                case 5:
                    KKSingleton<KKUISystem>.Instance.ShowUI(KKArena.UIName);
                    break;
                case 6:
                    KKRealPvpWindow.Create();
                    if (KKSingleton<KKUIDataMgr>.Instance.m_GoActivityStyle == 1)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_GoActivityStyle = 0;
                        KKSingleton<KKUISystem>.Instance.DelUI(KKActivity.UIName);
                    }
                    break;
            }
        }
    }

    //点击PVP活动选择
    public void OnClickGoToPvpBtn(GameObject obj)
    {
        // Only data 1 has an action, which shows KKArena.
        int OpenStyle = int.Parse(obj.transform.Find("data").GetComponent<UILabel>().text);

        switch (OpenStyle)
        {
            case 1:
                KKSingleton<KKUISystem>.Instance.ShowUI(KKArena.UIName);
                break;
            case 2:

                break;
            case 3:
                break;
        }
    }

    //清除
    private void ClearDictionaryDate()
    {
    }

    #region 流程


    //预读
    public void LoadTempleXmlData()
    {
        m_ActivityXml.Clear();

        // Reads the raid table file as text and parses it with TBXML; entries start at the first
        // eliteFourRaid child of the root and continue through nextSibling until it is null.
        string str = KKFileUtils.ReadXmlFile("/Xml/RC2/eliteFourRaid.rc2");
        TBXML xml = new TBXML(str);
        TBXML.TBXMLElement root = xml.GetRootXMLElement();
        TBXML.TBXMLElement sibling = xml.childElement("eliteFourRaid", root);
        int x = 0;
        do
        {
            // Any child element missing from an entry leaves the matching ActivityXml field at its
            // default value.
            ActivityXml titlestr = new ActivityXml();
            // Fields map in order, from orderId to XnlDate_1 through levelUnlockCondition_4 to
            // XnlDate_12. raidName, openDays and textDescription stay as strings; the rest go
            // through KKUtils.ParseInt.
            TBXML.TBXMLElement pTxt = xml.childElement("orderId", sibling);
            if (pTxt != null)
            {
                titlestr.XnlDate_1 = KKUtils.ParseInt(xml.textForElement(pTxt));
            }
            pTxt = xml.childElement("raidName", sibling);
            if (pTxt != null)
            {
                titlestr.XnlDate_2 = xml.textForElement(pTxt);
            }

            pTxt = xml.childElement("openDays", sibling);
            if (pTxt != null)
            {
                titlestr.XnlDate_3 = xml.textForElement(pTxt);
            }

            pTxt = xml.childElement("level_1", sibling);
            if (pTxt != null)
            {
                titlestr.XnlDate_4 = KKUtils.ParseInt(xml.textForElement(pTxt));
            }
            pTxt = xml.childElement("level_2", sibling);
            if (pTxt != null)
            {
                titlestr.XnlDate_5 = KKUtils.ParseInt(xml.textForElement(pTxt));
            }
            pTxt = xml.childElement("level_3", sibling);
            if (pTxt != null)
            {
                titlestr.XnlDate_6 = KKUtils.ParseInt(xml.textForElement(pTxt));
            }
            pTxt = xml.childElement("level_4", sibling);
            if (pTxt != null)
            {
                titlestr.XnlDate_7 = KKUtils.ParseInt(xml.textForElement(pTxt));
            }

            pTxt = xml.childElement("textDescription", sibling);
            if (pTxt != null)
            {
                titlestr.XnlDate_8 = xml.textForElement(pTxt);
            }

            pTxt = xml.childElement("levelUnlockCondition_1", sibling);
            if (pTxt != null)
            {
                titlestr.XnlDate_9 = KKUtils.ParseInt(xml.textForElement(pTxt));
            }
            pTxt = xml.childElement("levelUnlockCondition_2", sibling);
            if (pTxt != null)
            {//Text 文本内容
                titlestr.XnlDate_10 = KKUtils.ParseInt(xml.textForElement(pTxt));
            }
            pTxt = xml.childElement("levelUnlockCondition_3", sibling);
            if (pTxt != null)
            {//Text 文本内容
                titlestr.XnlDate_11 = KKUtils.ParseInt(xml.textForElement(pTxt));
            }
            pTxt = xml.childElement("levelUnlockCondition_4", sibling);
            if (pTxt != null)
            {//Text 文本内容
                titlestr.XnlDate_12 = KKUtils.ParseInt(xml.textForElement(pTxt));
            }

            // Keys are positions 0, 1, 2 and so on in file order, not orderId values.
            if (!m_ActivityXml.ContainsKey(x))
            {
                m_ActivityXml.Add(x, titlestr);
            }
            x++;
            TBXML.TBXMLElement sibSibling = sibling.nextSibling;
            sibling = sibSibling;
        } while (sibling != null);
    }

    #endregion

    #region 服务器交互

    //与服务器交互
    public void SetResp(int id, int data_1, int data_2)
    {
        // id selects the request: 1 is dragon raid info (1241), 2 is zodiac info (1261), 3 is a
        // reward claim with zodiacId = data_1 and diffLv = data_2 (1262), and 4 is a reset with
        // zodiacId = data_1 (1263). Other ids send nothing. Replies return through OnActivityResp,
        // matched by the same ProtocolId.
        switch (id)
        {

            case 1:
                {
                    //龙窟
                    GetDragonRaidInfoCS pb_msg = new GetDragonRaidInfoCS();
                    HttpMgr.HttpCmdRequest<GetDragonRaidInfoCS>(ProtocolId.E_RECHARGE_ACTIVITY_MSG_1241, pb_msg, true);
                    break;
                }
            case 2:
                {
                    //星象
                    GetZodiacInfoCS pb_msg = new GetZodiacInfoCS();
                    HttpMgr.HttpCmdRequest<GetZodiacInfoCS>(ProtocolId.E_RECHARGE_STAR_MSG_1261, pb_msg, true);
                    break;
                }
            case 3:
                {
                    //领取奖励
                    ReceiveDiffLvRewardCS pb_msg = new ReceiveDiffLvRewardCS();
                    pb_msg.zodiacId = data_1;
                    pb_msg.diffLv = data_2;
                    HttpMgr.HttpCmdRequest<ReceiveDiffLvRewardCS>(ProtocolId.E_RECHARGE_STAR_MSG_1262, pb_msg, true);
                    break;
                }
            case 4:
                {
                    //星象
                    ResetSignCS pb_msg = new ResetSignCS();
                    pb_msg.zodiacId = data_1;
                    HttpMgr.HttpCmdRequest<ResetSignCS>(ProtocolId.E_RECHARGE_STAR_MSG_1263, pb_msg, true);
                    break;
                }
        }
    }

    #endregion

    #region Http异步



    /// <summary>
    /// Receives every response broadcast on CST_NETWORK_CMD, including replies meant for other
    /// screens, which match no case in the switch on msgType. Nothing is handled while the UI
    /// system's m_bResp flag is false.
    /// </summary>
    private void OnActivityResp(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        if (!KKSingleton<KKUISystem>.Instance.m_bResp)
        {
            return;
        }
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_RECHARGE_ACTIVITY_MSG_1241:
                {
                    // A non-zero code shows the server's error text, and the raid data is left
                    // untouched.
                    if (msgCntx.code != 0)
                    {
                        var err_msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err_msg.msg);
                    }
                    else
                    {
                        //清空上次数据
                        m_DragonDate1.m_DragonDate2.Clear();

                        // The battle list was cleared just above, so the Adds below, keyed by
                        // battle id, start from an empty collection on every reply.
                        GetDragonRaidInfoSC rsp2 = new GetDragonRaidInfoSC();
                        KKProtocol.PBDeserialize<GetDragonRaidInfoSC>(rsp2, msgCntx.cmd);

                        // Normally battleNum and openingIds are copied as well. When m_WinBack is
                        // set, only the battle list is refreshed and the earlier count is kept;
                        // the flag is then cleared so the next reply updates everything.
                        if (!m_WinBack)
                        {
                            //新获取次数
                            m_DragonDate1.remainingBattleNum = rsp2.battleNum;

                            for (int b = 0; b < rsp2.openingIds.Count; ++b)
                            {
                                // openingIds is written by index, so the stored list must already
                                // have at least as many slots as the reply sends; slots beyond the
                                // reply keep their old values.
                                m_DragonDate1.openingIds[b] = rsp2.openingIds[b];
                            }

                            for (int i = 0; i < rsp2.battles.Count; ++i)
                            {
                                DragonDate2 DD2 = new DragonDate2();
                                DD2.id = rsp2.battles[i].id;
                                DD2.difficultyLevel = rsp2.battles[i].difficultyLevel;
                                m_DragonDate1.m_DragonDate2.Add(rsp2.battles[i].id, DD2);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < rsp2.battles.Count; ++i)
                            {
                                DragonDate2 DD2 = new DragonDate2();
                                DD2.id = rsp2.battles[i].id;
                                DD2.difficultyLevel = rsp2.battles[i].difficultyLevel;
                                m_DragonDate1.m_DragonDate2.Add(rsp2.battles[i].id, DD2);
                            }
                            m_WinBack = false;
                        }


                        // A successful reply clears m_bEnterDragon.
                        if (KKSingleton<KKUISystem>.Instance.m_bEnterDragon)
                        {
                            KKSingleton<KKUISystem>.Instance.m_bEnterDragon = false;
                        }
                        // If the KKFourkings screen is present under the UI root, its two web UI
                        // parts are redrawn from the new data.
                        if (KKSingleton<KKUISystem>.Instance.parentTran.Find(KKFourkings.UIName))
                        {
                            KKSingleton<KKUISystem>.Instance.m_KKFourkingsMgr.SetWebUI1();
                            KKSingleton<KKUISystem>.Instance.m_KKFourkingsMgr.SetWebUI2();
                        }
                    }
                    break;
                }
            case ProtocolId.E_RECHARGE_STAR_MSG_1261:
                {
                    if (msgCntx.code != 0)
                    {
                        var err_msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err_msg.msg);
                    }
                    else
                    {
                        ZodiacInfoSC rsp2 = new ZodiacInfoSC();
                        KKProtocol.PBDeserialize<ZodiacInfoSC>(rsp2, msgCntx.cmd);
                    }
                    break;
                }
            case ProtocolId.E_RECHARGE_STAR_MSG_1263:
                {
                    if (msgCntx.code != 0)
                    {
                        var err_msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err_msg.msg);
                    }
                    else
                    {

                    }
                    break;
                }
            case ProtocolId.E_RECHARGE_STAR_MSG_1262:
                {

                    if (msgCntx.code != 0)
                    {
                        var err_msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err_msg.msg);
                    }
                    else
                    {

                    }
                    break;
                }
        }
    }


    #endregion
}
