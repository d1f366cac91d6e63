/*
 * Runs a lucky-wheel screen: it fills the wheel and side panels from shared turntable data, sends
 * a spin request, and animates the spin to the prize the server returns. Server replies arrive
 * through one network listener and are routed by message type. The info reply refreshes the cached
 * wheel data and rebuilds the UI, then asks for the rank list when ranking is shown. The rank
 * reply rebuilds the scrolling rank panel, and the spin reply finds the winning slot and starts a
 * rotation tween. When the tween ends, DesTween plays the prize effect through ShowTeXiao and
 * unlocks input by clearing m_bPause.
 */
using UnityEngine;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

/// <summary>
/// Wheel size drives most layout choices: 8, 10 or 12 prizes select different blocks of m_Tran
/// slots (0-7, 8-17, 18-29), icon scales, backgrounds and angle steps. Any other prize count gets
/// no prize icons, no slot effects and a zero angle step.
/// </summary>
public class KKluckWheelMgr : KKBaseUIMgr {

    public bool                                                             m_FirstGetData = true;                              //首次获取转盘数据
    /// <summary>
    /// Set true only after the first info reply reaches SetWebUIData, so the Go button does nothing
    /// before wheel data exists.
    /// </summary>
    private bool                                                            m_StartWheel;                                       //幸运转盘默认按钮是否可点击 
    /// <summary>
    /// Set by the rank reply so SetChatUI rebuilds the panel at the saved m_Pos, m_Clip,
    /// m_UiGridPos and m_UiGridOffest instead of the default layout.
    /// </summary>
    private bool                                                            m_newScroll;                                        //幸运转盘是否新建滚动面板

    /// <summary>
    /// SetChatUI treats any value other than 1 as the reward list.
    /// </summary>
    private int                                                             m_ChatStyle = 1;                                    //幸运转盘滚动面板类型  1聊天文本界面 2奖励预览界面

    /// <summary>
    /// Holds no entries in the shown code, so its clearing loop in SetWebUIData finds nothing to
    /// destroy.
    /// </summary>
    private Dictionary<int, GameObject>                                     m_DicObjIcon1 = new Dictionary<int, GameObject>();  //幸运转盘奖励顶部动态UI
    /// <summary>
    /// SetChatUI reads the scroll panel from key 0 and its child "Grid", so the panel must be
    /// stored under that key.
    /// </summary>
    private Dictionary<int, GameObject>                                     m_DicObjIcon2 = new Dictionary<int, GameObject>();  //幸运转盘滚动面板动态UI
    /// <summary>
    /// Keyed 1 to prize count, matching m_WhitchOne, which is also 1-based.
    /// </summary>
    private Dictionary<int, GameObject>                                     m_DicObjIcon3 = new Dictionary<int, GameObject>();  //幸运转盘动态奖励图标
    /// <summary>
    /// Only key 0 is used: one icon per tip.
    /// </summary>
    private Dictionary<int, GameObject>                                     m_DicObjIcon4 = new Dictionary<int, GameObject>();  //幸运转盘详情弹窗奖励图标
    private Dictionary<int, GameObject>                                     m_DicObjIcon5 = new Dictionary<int, GameObject>();  //幸运转盘动态UI
    /// <summary>
    /// Only key 0 is used: one prize effect, replaced on each ShowTeXiao.
    /// </summary>
    private Dictionary<int, GameObject>                                     m_DicObjIcon6 = new Dictionary<int, GameObject>();  //幸运转盘动态特效

    /// <summary>
    /// 1-based position of the won item in itemAwardList, set from the spin reply; GotoWheel uses
    /// it for the target angle and ShowTeXiao uses it for the winning slot.
    /// </summary>
    private int                                                             m_WhitchOne;                                        //幸运转盘获得的道具
    /// <summary>
    /// True from spin start until DesTween runs; while set, the Go button is ignored and the close
    /// button shows a popup instead of closing.
    /// </summary>
    public bool                                                             m_bPause;                                           //幸运转盘是否暂停
    /// <summary>
    /// Set by GotoWheel and cleared by DesTween, so the prize effect plays once per spin.
    /// </summary>
    public bool                                                             m_texiaoGo;                                         //转盘停止后是否播放获奖特效

    /// <summary>
    /// Equals itemAwardList.Count after SetWebUIData and selects the 8, 10 or 12 slot layout.
    /// </summary>
    private int                                                             m_ItemNum;                                          //转盘内道具数量
    private KKluckWheel                                                     m_KKluckWheelMgr;                                   //KKluckWheel UI组件
    private KKluckWheelRun                                                  m_KKluckWheelRun;                                   //KKluckWheel 动态UI

    /// <summary>
    /// Random angle added to the slot angle so the wheel does not stop exactly at the slot's edge
    /// mark; range depends on the slot width.
    /// </summary>
    private float                                                           m_RotoMove;                                         //转盘偏移量

    private bool                                                            m_teXiaoOver = true;                                //帝王特效播放完毕

    /// <summary>
    /// Layout of the scroll panel. Init sets the defaults, and the rank reply overwrites them with
    /// the live panel's values so a rebuild keeps the user's scroll position.
    /// </summary>
    private Vector3                                                         m_Pos = Vector3.zero;                               //转盘滚动面板动态创建弹性控制面板位置初始化
    private Vector4                                                         m_Clip = Vector4.zero;                              //转盘滚动面板动态创建弹性控制面板截断范围初始化

    private Vector3                                                         m_UiGridPos = Vector3.zero;                         //转盘滚动面板动态创建UiGrid位置初始化
    /// <summary>
    /// Restored to the rebuilt panel's UIPanel.clipOffset only on the m_newScroll path.
    /// </summary>
    private Vector2                                                         m_UiGridOffest = Vector2.zero;                      //转盘滚动面板动态创建弹性控制面板偏移量初始化

    /// <summary>
    /// The TweenRotation added for the current spin; DesTween destroys it so only the template
    /// tween stays on the wheel object.
    /// </summary>
    private TweenRotation                                                   mNowTween;                                          //当前转盘旋转

    //-----------------------------------------------------------------------------------------------------------------
    public KKluckWheelMgr()
    {
        // Registers the manager in the UI system under the view's UIName at construction, before
        // Init runs.
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKluckWheel.UIName, this);
    }

    /// <summary>
    /// Must run before any network reply is handled, because every UI method reaches the view
    /// through m_KKluckWheelMgr, which is created here.
    /// </summary>
    public override void Init()
    {
        m_KKluckWheelMgr = new KKluckWheel();

        m_teXiaoOver = true;
        m_FirstGetData = true;
        m_StartWheel = false;
        m_WhitchOne = 0;
        m_ItemNum = 0;
        m_ChatStyle = 1;
        // Same values as the fallback layout in SetChatUI, so the first scroll panel build and
        // later non-rank rebuilds match.
        m_Pos = new Vector3(-415, 153, 0);
        m_Clip = new Vector4(0, -173, 280, 242);

        m_UiGridPos = new Vector3(0, -90, 0);
        m_UiGridOffest = new Vector2(0,0);
        
        // Requires a child named "KKluckWheel" under the UI root that carries a KKluckWheelRun
        // component; Find or GetComponent returns null otherwise and the later run calls fail.
        m_KKluckWheelRun = KKSingleton<KKUISystem>.Instance.parentTran.Find("KKluckWheel").GetComponent<KKluckWheelRun>();
        // Wires the button handlers once per Init; the data-driven parts wait for the server
        // reply.
        SetUIData();
    }

    public void AddWebListener()
    {
        // All network replies share this message key, so OnluckWheelResp gets every command and
        // filters by msgType.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnluckWheelResp);
    }
    public void RemoveWebListener()
    {
        // Close removes the same handler, so either path detaches the listener.
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnluckWheelResp);
    }

    //---------------------------------------UI Event------------------------------------------
    private void SetUIData()
    {
        // Clears any spin lock left from an earlier open so the close button works at once.
        m_bPause = false;

        UIEventListener.Get(m_KKluckWheelMgr.m_CloseButton).onClick = OnClickCloseButton;
        //动态加载背景
        m_KKluckWheelMgr.m_Texture[0].mainTexture = KKFileUtils.CreateTextureFromFile("luckWheel_Bg01.png");
        m_KKluckWheelMgr.m_Texture[0].MakePixelPerfect();
        m_KKluckWheelMgr.m_Texture[1].mainTexture = KKFileUtils.CreateTextureFromFile("luckWheel_Bg02.png");
        m_KKluckWheelMgr.m_Texture[1].MakePixelPerfect();

        // m_Obj slots map to fixed roles: 0 spin, 3 rank tab, 4 reward tab, 6 shop, 7 egg and 11
        // tip close; the view's array order must match these indices.
        UIEventListener.Get(m_KKluckWheelMgr.m_Obj[0]).onClick = OnClickGoButton;
        UIEventListener.Get(m_KKluckWheelMgr.m_Obj[3]).onClick = OnClickChatButton;
        UIEventListener.Get(m_KKluckWheelMgr.m_Obj[4]).onClick = OnClickRewardButton;
        UIEventListener.Get(m_KKluckWheelMgr.m_Obj[6]).onClick = OnClickShopButton;
        UIEventListener.Get(m_KKluckWheelMgr.m_Obj[7]).onClick = OnClickEggButton;
        UIEventListener.Get(m_KKluckWheelMgr.m_Obj[11]).onClick = OnClickCloseTipButton;
    }

    private void SetWebUIData()
    {
        // Counts the prizes one by one, so the result is itemAwardList.Count; for example 10
        // entries select the 10-slot layout.
        m_ItemNum = 0;
        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList.Count; i++)
        {
            m_ItemNum += 1;
        }
        // Opens the Go button only once wheel data has arrived.
        m_StartWheel = true;

        // Effects, prize icons, the rule text and the background choice are built on the first
        // info reply only; later replies refresh only the counters, labels and ranking toggle
        // below.
        if (m_FirstGetData)
        {
            GameObject KKluckIcon = Resources.Load("Windows/KKItemIcon") as GameObject;

            GameObject teXiao1 = Resources.Load("Effects/UI/PM_Eff_UI_turntable03") as GameObject;
            // Fills each of the 18 anchors texiao1 to texiao18 under m_Obj[16] with one effect
            // instance, reset to unit scale at the anchor's origin.
            for (int i = 0; i < 18; i++)
            {
                GameObject m_Item = KKSingleton<KKUISystem>.Instance.InstantiateObject(teXiao1, m_KKluckWheelMgr.m_Obj[16].transform.Find("texiao/texiao" + (i + 1).ToString() + "/texiao").transform);
                m_Item.transform.localScale = Vector3.one;
                m_Item.transform.localPosition = Vector3.zero;
            }
            // Close-then-open is the same restart pattern used for the other ElfCenter pairs in
            // UpDataMesgUI and GotoWheel.
            m_KKluckWheelRun.CloseElfCenterRune1();
            m_KKluckWheelRun.OpenElfCenterRun1();
            // Fills the winner message text before the layout is chosen, using showRank from the
            // data just copied in.
            SetWebUIData2();

            //动态创建转盘TEXT
            m_KKluckWheelMgr.m_Label[6].text = KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRule.Replace("\\n", "\n");

            // Each case shows its wheel frame, swaps the background, clears old prize icons and
            // parents one icon per prize under its slot's "Pos1" child. Slot blocks start at
            // m_Tran 0, 8 and 18, with icon scales 0.7, 0.6 and 0.5, so larger wheels get smaller
            // icons.
            switch (m_ItemNum)
            {
                case 8:
                    m_KKluckWheelMgr.m_Obj[12].SetActive(true);
                    m_KKluckWheelMgr.m_Texture[1].mainTexture = KKFileUtils.CreateTextureFromFile("luckWheel_Bg02.png");
                    m_KKluckWheelMgr.m_Texture[1].MakePixelPerfect();

                    // Destroys the icons left by an earlier build before the dictionary is
                    // cleared, so no orphaned icons stay on the wheel.
                    foreach (int k in m_DicObjIcon3.Keys)
                    {
                        if (m_DicObjIcon3[k] != null)
                        {
                            GameObject.Destroy(m_DicObjIcon3[k]);
                        }
                    }
                    m_DicObjIcon3.Clear();

                    for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList.Count; i++)
                    {
                        // Prize i goes to slot m_Tran[i]: for example prize 3 goes to slot 3 of
                        // the 0-7 block.
                        GameObject m_Item = KKSingleton<KKUISystem>.Instance.InstantiateObject(KKluckIcon, m_KKluckWheelMgr.m_Tran[i].transform.Find("Pos1").transform);
                        m_Item.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                        KKRegnRun regnRun = m_Item.transform.GetComponent<KKRegnRun>();
                        regnRun.Create(KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList[i].itemId);
                        // The amount label is filled only when KKRegnRun.Create produced the
                        // "UIItemIconSet(Clone)" child; the zero rotation keeps the icon upright
                        // inside the rotated slot.
                        if (m_Item.transform.Find("UIItemIconSet(Clone)"))
                        {
                            m_Item.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList[i].itemCount.ToString();
                            m_Item.transform.Find("UIItemIconSet(Clone)").localEulerAngles = new Vector3(0, 0, 0);                    
                        }
                        else
                        {
                        }

                        // Stored under i+1 so keys line up with the 1-based m_WhitchOne.
                        m_DicObjIcon3[i+1] = m_Item;
                    }
                    break;
                case 10:
                    m_KKluckWheelMgr.m_Obj[13].SetActive(true);
                    m_KKluckWheelMgr.m_Texture[1].mainTexture = KKFileUtils.CreateTextureFromFile("luckWheel_Bg03.png");
                    m_KKluckWheelMgr.m_Texture[1].MakePixelPerfect();

                    foreach (int k in m_DicObjIcon3.Keys)
                    {
                        if (m_DicObjIcon3[k] != null)
                        {
                            GameObject.Destroy(m_DicObjIcon3[k]);
                        }
                    }
                    m_DicObjIcon3.Clear();

                    for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList.Count; i++)
                    {
                        // Offset 8 maps prize 0 to m_Tran[8] and prize 9 to m_Tran[17].
                        GameObject m_Item = KKSingleton<KKUISystem>.Instance.InstantiateObject(KKluckIcon, m_KKluckWheelMgr.m_Tran[i + 8].transform.Find("Pos1").transform);
                        m_Item.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                        KKRegnRun regnRun = m_Item.transform.GetComponent<KKRegnRun>();
                        regnRun.Create(KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList[i].itemId);
                        if (m_Item.transform.Find("UIItemIconSet(Clone)"))
                        {
                            m_Item.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList[i].itemCount.ToString();
                            m_Item.transform.Find("UIItemIconSet(Clone)").localEulerAngles = new Vector3(0, 0, 0); 
                        }
                        else
                        {
                        }
                        m_DicObjIcon3[i+1] = m_Item;
                    }
                    break;
                case 12:
                    m_KKluckWheelMgr.m_Obj[14].SetActive(true);
                    m_KKluckWheelMgr.m_Texture[1].mainTexture = KKFileUtils.CreateTextureFromFile("luckWheel_Bg04.png");
                    m_KKluckWheelMgr.m_Texture[1].MakePixelPerfect();

                    foreach (int k in m_DicObjIcon3.Keys)
                    {
                        if (m_DicObjIcon3[k] != null)
                        {
                            GameObject.Destroy(m_DicObjIcon3[k]);
                        }
                    }
                    m_DicObjIcon3.Clear();

                    for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList.Count; i++)
                    {
                        // Offset 18 maps prize 0 to m_Tran[18] and prize 11 to m_Tran[29].
                        GameObject m_Item = KKSingleton<KKUISystem>.Instance.InstantiateObject(KKluckIcon, m_KKluckWheelMgr.m_Tran[i + 18].transform.Find("Pos1").transform);
                        m_Item.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                        KKRegnRun regnRun = m_Item.transform.GetComponent<KKRegnRun>();
                        regnRun.Create(KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList[i].itemId);
                        if (m_Item.transform.Find("UIItemIconSet(Clone)"))
                        {
                            m_Item.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList[i].itemCount.ToString();
                            m_Item.transform.Find("UIItemIconSet(Clone)").localEulerAngles = new Vector3(0, 0, 0); ;
                        }
                        else
                        {
                        }
                        m_DicObjIcon3[i+1] = m_Item;
                    }
                    break;
            }
            // Cleared here, so a second info reply keeps the slots built now even when the prize
            // count changes.
            m_FirstGetData = false;
        }

        //动态销毁
        foreach (int i in m_DicObjIcon1.Keys)
        {
            if (m_DicObjIcon1[i] != null)
            {
                GameObject.Destroy(m_DicObjIcon1[i]);
            }
        }
        // Runs on every info reply, unlike the first-data block.
        m_DicObjIcon1.Clear();

        //动态创建转盘次数钥匙等组件
        switch (KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableType)
        {
            // Types 1 and 2 both show the shop button; 3 shows the egg button instead; 4 hides
            // both. Any other type leaves the buttons and the label 2 text unchanged.
            case 1: m_KKluckWheelMgr.m_Obj[6].SetActive(true);
                m_KKluckWheelMgr.m_Obj[7].SetActive(false);
                m_KKluckWheelMgr.m_Label[2].text = string.Format(Localization.Get("ACTIVITY_TITLE_313"), KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.totalNum);
                break;
            case 2: m_KKluckWheelMgr.m_Obj[6].SetActive(true);
                m_KKluckWheelMgr.m_Obj[7].SetActive(false);                
                m_KKluckWheelMgr.m_Label[2].text = string.Format(Localization.Get("ACTIVITY_TITLE_313"), KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.totalNum);
                break;
            case 3: m_KKluckWheelMgr.m_Obj[6].SetActive(false); 
                m_KKluckWheelMgr.m_Obj[7].SetActive(true);
                m_KKluckWheelMgr.m_Label[2].text = string.Format(Localization.Get("ACTIVITY_TITLE_314"), KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.totalNum);
                break;
            case 4: m_KKluckWheelMgr.m_Obj[6].SetActive(false); 
                m_KKluckWheelMgr.m_Obj[7].SetActive(false);
                m_KKluckWheelMgr.m_Label[2].text = string.Format(Localization.Get("ACTIVITY_TITLE_315"), KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.totalNum);
                break;
        }
        // showRank 0 shows m_Obj[5] and hides the rank host m_Obj[2]; any other value does the
        // reverse. SetWebUIData2 writes to label 7 or 8 by the same flag.
        if (KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.showRank == 0)
        {
            m_KKluckWheelMgr.m_Obj[2].SetActive(false);
            m_KKluckWheelMgr.m_Obj[5].SetActive(true);
        }
        else
        {
            m_KKluckWheelMgr.m_Obj[2].SetActive(true);
            m_KKluckWheelMgr.m_Obj[5].SetActive(false);
        }

        // Counters are redrawn from cached info; the spin reply later overwrites labels 3 and 4
        // without touching this cache.
        m_KKluckWheelMgr.m_Label[3].text = string.Format(Localization.Get("ACTIVITY_TITLE_316"), KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.countSurplus);
        m_KKluckWheelMgr.m_Label[4].text = string.Format(Localization.Get("ACTIVITY_TITLE_317"), KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.crystalSurplus);
        m_KKluckWheelMgr.m_Label[5].text = KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.crystalNeed.ToString();      
        m_KKluckWheelMgr.m_Label[9].text = string.Format(Localization.Get("ACTIVITY_TITLE_319"), KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.playerRank);
    }

    /// <summary>
    /// Rebuilds the side panel in whichever tab was last chosen; the rank reply calls it after
    /// refreshing the rank list.
    /// </summary>
    private void SetWebUIData1()
    {
        SetChatUI(m_ChatStyle);
    }

    /// <summary>
    /// 幸运转盘动态创建滚动面板并赋值 排行榜或中奖名单
    /// </summary>
    private void SetChatUI(int Style)
    {
        //动态销毁
        foreach (int i in m_DicObjIcon2.Keys)
        {
            // Destroys the old scroll panel before AddScrollView puts a new one into the same
            // dictionary.
            if (m_DicObjIcon2[i] != null)
            {
                GameObject.Destroy(m_DicObjIcon2[i]);
            }
        }
        m_DicObjIcon2.Clear();

        //动态销毁
        foreach (int i in m_DicObjIcon5.Keys)
        {
            if (m_DicObjIcon5[i] != null)
            {
                GameObject.Destroy(m_DicObjIcon5[i]);
            }
        }
        // Row objects are tracked apart from the panel so each rebuild removes them explicitly.
        m_DicObjIcon5.Clear();

        // After a rank reply the panel is rebuilt at its saved place and scroll offset, then the
        // flag is dropped so a tab switch uses the fixed layout below.
        if (m_newScroll)
        {
            //动态创建滚动面板
            KKSingleton<KKUISystem>.Instance.AddScrollView(1,
            m_KKluckWheelMgr.m_Obj[2].transform,
            m_Pos,
            m_Clip,
            m_UiGridPos,
            1,
            100,
            70,
            m_DicObjIcon2);
            // Restores the saved clip offset; without it the rebuilt list would jump back to its
            // top.
            m_DicObjIcon2[0].GetComponent<UIPanel>().clipOffset = m_UiGridOffest;

            m_newScroll = false;
        }
        else
        {
            // Same default layout as Init.
            Vector3 m_Pos1 = new Vector3(-415, 153, 0);
            Vector4 m_Clip1 = new Vector4(0, -173, 280, 242);
            Vector3 m_UiGridPos1 = new Vector3(0, -90, 0);

            //动态创建滚动面板
            KKSingleton<KKUISystem>.Instance.AddScrollView(1,
            m_KKluckWheelMgr.m_Obj[2].transform,
            m_Pos1,
            m_Clip1,
            m_UiGridPos1,
            1,
            100,
            70,
            m_DicObjIcon2);
        }

        GameObject KKluckIcon = Resources.Load("Windows/KKItemIcon") as GameObject;
        // Rows are parented under the panel's "Grid" child.
        GameObject m_Grid = m_DicObjIcon2[0].transform.Find("Grid").gameObject;        
        // Style 1 lists players from the rank reply; other styles list reward tiers from the info
        // reply.
        if (Style == 1)
        {
            GameObject luckWheelIcon = Resources.Load("Windows/KKluckWheelIcon") as GameObject;
            //动态创建转盘排行榜
            for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_TurntableRankSC.turntableRankList.Count; i++)
            {
                GameObject m_Item = KKSingleton<KKUISystem>.Instance.InstantiateObject(luckWheelIcon, m_Grid.transform);

                // The first three rows get their own background and Icon1 sprites; rows from the
                // fourth on show their 1-based rank, for example index 3 shows "4".
                if (i == 0)
                {
                    m_Item.transform.Find("Bg").GetComponent<UISprite>().spriteName = "37";
                    m_Item.transform.Find("Icon1").gameObject.SetActive(true);
                }
                else if (i == 1)
                {
                    m_Item.transform.Find("Bg").GetComponent<UISprite>().spriteName = "38";
                    m_Item.transform.Find("Icon1").GetComponent<UISprite>().spriteName = "027";
                    m_Item.transform.Find("Icon1").gameObject.SetActive(true);
                }
                else if (i == 2)
                {
                    m_Item.transform.Find("Bg").GetComponent<UISprite>().spriteName = "39";
                    m_Item.transform.Find("Icon1").GetComponent<UISprite>().spriteName = "028";
                    m_Item.transform.Find("Icon1").gameObject.SetActive(true);
                }
                else
                {
                    m_Item.transform.Find("Tip").GetComponent<UILabel>().text = (i + 1).ToString();
                }
                // The icon field of each rank entry is used as an atlas sprite name, not loaded
                // from a URL.
                m_Item.transform.Find("Icon/Sprite").GetComponent<UISprite>().spriteName = KKSingleton<KKUIDataMgr>.Instance.m_TurntableRankSC.turntableRankList[i].iconUrl;
                m_Item.transform.Find("Icon/Sprite").GetComponent<UISprite>().MakePixelPerfect();
                m_Item.transform.Find("Name").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_TurntableRankSC.turntableRankList[i].name;

                m_Item.transform.Find("Num").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_TurntableRankSC.turntableRankList[i].playCount.ToString();

                // Keyed by 0-based row index.
                m_DicObjIcon5[i] = m_Item;
            }           
        }
        else
        {
            GameObject luckWheelIcon1 = Resources.Load("Windows/KKluckWheelIcon1") as GameObject;
            //动态创建转盘中奖记录
            for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList.Count; i++)
            {
                GameObject m_Item = KKSingleton<KKUISystem>.Instance.InstantiateObject(luckWheelIcon1, m_Grid.transform);

                if (i == 0)
                {
                    m_Item.transform.Find("Bg").GetComponent<UISprite>().spriteName = "37";
                    m_Item.transform.Find("Icon1").gameObject.SetActive(true);
                }
                else if (i == 1)
                {
                    m_Item.transform.Find("Bg").GetComponent<UISprite>().spriteName = "38";
                    m_Item.transform.Find("Icon1").GetComponent<UISprite>().spriteName = "027";
                    m_Item.transform.Find("Icon1").gameObject.SetActive(true);
                }
                else if (i == 2)
                {
                    m_Item.transform.Find("Bg").GetComponent<UISprite>().spriteName = "39";
                    m_Item.transform.Find("Icon1").GetComponent<UISprite>().spriteName = "028";
                    m_Item.transform.Find("Icon1").gameObject.SetActive(true);
                }
                else if(KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList[i].rankStart == KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList[i].rankEnd)
                {
                    // A tier with equal start and end shows one number; otherwise a range, for
                    // example start 4 and end 10 gives "4-10".
                    m_Item.transform.Find("Tip").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList[i].rankStart.ToString();
                }
                else
                {
                    m_Item.transform.Find("Tip").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList[i].rankStart.ToString() + "-" + KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList[i].rankEnd.ToString();
                }
   
                // Reward icons for a tier go under the row's "Pos" child, 98 units apart: icon 0
                // at x 0, icon 1 at 98, icon 2 at 196.
                for (int m = 0; m < KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList[i].dropItemList.rewardItems.Count; m++)
                {
                    GameObject m_Item2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(KKluckIcon, m_Item.transform.Find("Pos").transform);
                    m_Item2.transform.localPosition = new Vector3(0+98*m, 0, 0);
                    KKRegnRun regnRun = m_Item2.transform.GetComponent<KKRegnRun>();
                    regnRun.Create(KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList[i].dropItemList.rewardItems[m].itemId);
                    if (m_Item2.transform.Find("UIItemIconSet(Clone)"))
                    {
                        m_Item2.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList[i].dropItemList.rewardItems[m].itemCount.ToString();                      
                    }
                    else
                    {
                    }
                }

                // Only the row is tracked; its reward icons are its children and Unity destroys
                // them along with it.
                m_DicObjIcon5[i] = m_Item;
            }
        }
    }

    /// <summary>
    /// Restarts the second ElfCenter pair with the same close-then-open pattern used in Init.
    /// </summary>
    public void UpDataMesgUI()
    {
        m_KKluckWheelRun.CloseElfCenterRune2();
        m_KKluckWheelRun.OpenElfCenterRun2();
    }


    /// <summary>
    /// 幸运转盘奖励滚动显示
    /// </summary> 
    public void SetWebUIData2()
    {
        // Walks m_WheelMesg from its last entry backwards, so the newest messages come first. n
        // counts the messages seen; n < 27 keeps 26 lines in label 7 when ranking is off, and n <
        // 7 keeps 6 lines in label 8 otherwise.
        int n = 0;
        m_KKluckWheelMgr.m_Label[7].text = string.Empty;
        m_KKluckWheelMgr.m_Label[8].text = string.Empty;
        for (int i = KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg.Count - 1; i >= 0; i--)
        {
            n += 1;
            if (KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.showRank==0)
            {
                if (n < 27)
                {
                    m_KKluckWheelMgr.m_Label[7].text += KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg[i] + "\n";
                }
            }
            else
            {
                if (n < 7)
                {
                    m_KKluckWheelMgr.m_Label[8].text += KKSingleton<KKUIDataMgr>.Instance.m_WheelMesg[i] + "\n";
                }
            }
        }
    }

    //--------------------------转盘战斗------------------
    private void OnClickGoButton(GameObject obj)
    {
        // Checked before the spin lock: if label 10 shows that localized text, a popup appears and
        // nothing else happens.
        if (m_KKluckWheelMgr.m_Label[10].text == Localization.Get("ACTIVITY_TITLE_329"))
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_330"));
            return;
        }
        if (m_bPause||!m_StartWheel)
        {
            return;
        }
        
        // Uses the cached remaining count from the last info reply.
        if (KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.countSurplus <= 0)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_318"));
            return;
        }

        // OpenRechargeDiamond gets the crystal cost and its boolean result gates the request; when
        // it returns false no spin is sent.
        bool result = KKSingleton<KKUISystem>.Instance.OpenRechargeDiamond(KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.crystalNeed);
        if (result)
        {
            // The spin request carries an empty AllianceOperationCS body; the reply comes back as
            // message 7123.
            AllianceOperationCS cs = new AllianceOperationCS();
            HttpMgr.HttpCmdRequest<AllianceOperationCS>(ProtocolId.E_RECHARGE_LUCKWHEEL_MSG_7123, cs, true);
        }
    }

    private void DesTween()
    {
        // Removes the finished spin tween so the next GotoWheel adds a fresh one and the template
        // stays the only TweenRotation left on the object.
        Object.Destroy(mNowTween);
        // GotoWheel sets m_texiaoGo right after starting the tween and this clears it, so the
        // prize effect plays at most once per spin.
        if (m_texiaoGo)
        {
            ShowTeXiao();
            m_texiaoGo = false;
        }
        // Unlocks the Go and close buttons only after the wheel has stopped.
        m_bPause = false;
    }

    private void GotoWheel()
    {
        // num is the angle per slot (360 / slots). Unity's integer Random.Range excludes its
        // maximum, so offsets are -18..17 for 45 degrees, -13..12 for 36 and -10..9 for 30, each
        // under half a slot. Each case also turns off that block's slot effects from the last
        // prize.
        float num = 0;
        switch (m_ItemNum)
        {
            case 8:
                m_RotoMove = Random.Range(-18, 18);
                num = 45;
                for (int i = 0; i < 8; i++)
                {
                    m_KKluckWheelMgr.m_Tran[i].Find("TeXiao").gameObject.SetActive(false);
                }
                break;
            case 10:
                m_RotoMove = Random.Range(-13, 13);
                num = 36;
                for (int i = 8; i < 18; i++)
                {
                    m_KKluckWheelMgr.m_Tran[i].Find("TeXiao").gameObject.SetActive(false);
                }
                break;
            case 12:
                m_RotoMove = Random.Range(-10, 10);
                num = 30;
                for (int i = 18; i < 30; i++)
                {
                    m_KKluckWheelMgr.m_Tran[i].Find("TeXiao").gameObject.SetActive(false);
                }
                break;
        }

        // Locks input before the tween starts; DesTween clears it.
        m_bPause = true;

        // The TweenRotation already on the wheel only supplies the easing curve for the new tween.
        TweenRotation p = m_KKluckWheelMgr.m_Obj[1].GetComponent<TweenRotation>();
        TweenRotation tween = m_KKluckWheelMgr.m_Obj[1].AddComponent<TweenRotation>();
        Vector3 eulerAngles = m_KKluckWheelMgr.m_Obj[0].transform.localEulerAngles;
        tween.from = new Vector3(eulerAngles.x, eulerAngles.y, eulerAngles.z);
        // Target is four full turns (1440 degrees) past the prize angle. For example, 8 slots,
        // m_WhitchOne 3 and offset 5: 45 * 2 + 5 + 1440 = 1535 degrees added to the start angle.
        tween.to = new Vector3(eulerAngles.x, eulerAngles.y, eulerAngles.z + (num * (m_WhitchOne - 1) + m_RotoMove) + 1440);
        // Six-second spin; the close-button popup shows for this whole time.
        tween.duration = 6;
        tween.callWhenFinished = "DesTween";
        tween.onFinished.Add(new EventDelegate(DesTween));
        tween.animationCurve = p.animationCurve;

        tween.Play(true);

        // Kept so DesTween can destroy this exact tween.
        mNowTween = tween;

        // Turning m_Obj[16] off then on re-enables the spin effect objects built in SetWebUIData;
        // ShowTeXiao turns it off again when the prize appears.
        m_KKluckWheelMgr.m_Obj[16].SetActive(false);
        m_KKluckWheelMgr.m_Obj[16].SetActive(true);
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_PM_lUCKWHEEL_GO);
        // Arms the prize effect for DesTween.
        m_texiaoGo = true;
        m_KKluckWheelRun.CloseElfCenterRune3();
        m_KKluckWheelRun.OpenElfCenterRun3();
    }

    /// <summary>
    /// 播放帝王级特效
    /// </summary> 
    public void ShowTeXiao()
    {
        //动态销毁
        foreach (int i in m_DicObjIcon6.Keys)
        {
            if (m_DicObjIcon6[i] != null)
            {
                GameObject.Destroy(m_DicObjIcon6[i]);
            }
        }
        // Removes the previous spin's prize effect before adding a new one.
        m_DicObjIcon6.Clear();

        GameObject teXiao2 = Resources.Load("Effects/UI/PM_Eff_UI_turntable02") as GameObject;
        GameObject teXiao5 = Resources.Load("Effects/UI/PM_Eff_UI_turntable05") as GameObject;
        GameObject teXiao6 = Resources.Load("Effects/UI/PM_Eff_UI_turntable06") as GameObject;

        // Off then on re-enables m_Obj[15] even if it is still active from the last spin.
        m_KKluckWheelMgr.m_Obj[15].SetActive(false);
        m_KKluckWheelMgr.m_Obj[15].SetActive(true);
        // Maps the 1-based prize position to its slot in the block: 8 slots use m_WhitchOne - 1,
        // 10 use +7, 12 use +17. For example, on the 10-slot wheel prize 1 is m_Tran[8]. The
        // slot's "TeXiao" child, which GotoWheel turned off, is turned back on.
        switch (m_ItemNum)
        {
            case 8:
                GameObject m_teXiao1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(teXiao2, m_KKluckWheelMgr.m_Tran[m_WhitchOne - 1].Find("TeXiao").transform);
                m_DicObjIcon6[0] = m_teXiao1;
                m_KKluckWheelMgr.m_Tran[m_WhitchOne - 1].Find("TeXiao").gameObject.SetActive(true);
                break;
            case 10:
                GameObject m_teXiao2 = KKSingleton<KKUISystem>.Instance.InstantiateObject(teXiao5, m_KKluckWheelMgr.m_Tran[m_WhitchOne + 7].Find("TeXiao").transform);
                m_DicObjIcon6[0] = m_teXiao2;
                m_KKluckWheelMgr.m_Tran[m_WhitchOne + 7].Find("TeXiao").gameObject.SetActive(true);
                break;
            case 12:
                GameObject m_teXiao3 = KKSingleton<KKUISystem>.Instance.InstantiateObject(teXiao6, m_KKluckWheelMgr.m_Tran[m_WhitchOne + 17].Find("TeXiao").transform);
                m_DicObjIcon6[0] = m_teXiao3;
                m_KKluckWheelMgr.m_Tran[m_WhitchOne + 17].Find("TeXiao").gameObject.SetActive(true);
                break;
        }
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_PM_lUCKWHEEL_Get);
        m_KKluckWheelMgr.m_Obj[16].SetActive(false);
        // The prize comes from the spin reply stored in m_TurntableSC, not from m_WhitchOne.
        int itemId = KKSingleton<KKUIDataMgr>.Instance.m_TurntableSC.itemMsg.itemId;
        int num = KKSingleton<KKUIDataMgr>.Instance.m_TurntableSC.itemMsg.itemCount;
        // A zero or negative count adds no reward tip.
        if (num > 0)
        {
            // This one item id gets a "G" suffix after the amount; others use an "x" multiplier.
            if (itemId == 100000001)
            {
                KKComeResourceWindow.AddTipContent(string.Format("{0} {1}G", KKItemDataMgr.GetItemNameByQuality(itemId), num), itemId);
            }
            else
            {
                KKComeResourceWindow.AddTipContent(string.Format("{0} x{1}", KKItemDataMgr.GetItemNameByQuality(itemId), num), itemId);
            }
        }
        // Refreshes the run component's own message UI after each prize.
        m_KKluckWheelRun.UpdataMyMesgUI();
    }

    public void ShowTeXiao2()
    {
        // Looks the effect up by its path under the UI root and only hides it when it exists and
        // is active.
        if (KKSingleton<KKUISystem>.Instance.parentTran.Find("KKluckWheel/Body/Between/Bg/TeXiao"))
        {
            GameObject teXiao = KKSingleton<KKUISystem>.Instance.parentTran.Find("KKluckWheel/Body/Between/Bg/TeXiao").gameObject;
            if (teXiao.active)
            {
                teXiao.SetActive(false);
            }            
        }
    }
    //-------------------------------------转盘界面--------------------------------
    private void OnClickChatButton(GameObject obj)
    {
        // Sets the tab first so later rebuilds, such as the one after a rank reply, stay on the
        // same tab.
        m_ChatStyle = 1;
        SetChatUI(m_ChatStyle);
    }

    private void OnClickRewardButton(GameObject obj)
    {
        m_ChatStyle = 2;
        SetChatUI(m_ChatStyle);
    }

    private void OnClickShopButton(GameObject obj)
    {           
        // Opens the diamond shop without closing the wheel.
        KKSingleton<KKUISystem>.Instance.GoToShopDiamond();
    }

    private void OnClickEggButton(GameObject obj)
    {
        KKSingleton<KKUIDataMgr>.Instance.OpenUI(OpenUIStyle.OPENUI_EGG);
    }
    
    /// <summary>
    /// 弹出转盘奖励的Tip并动态创建奖励道具头像
    /// </summary> 
    private void OpenTipUI(int itemId,int Num)
    {
        // Each tip shows one item: the previous icon is destroyed and replaced under key 0.
        foreach (int i in m_DicObjIcon4.Keys)
        {
            if (m_DicObjIcon4[i] != null)
            {
                GameObject.Destroy(m_DicObjIcon4[i]);
            }
        }
        m_DicObjIcon4.Clear();

        GameObject KKluckIcon = Resources.Load("Windows/KKItemIcon") as GameObject;
     
        // The icon goes under m_Obj[10] at 0.9 scale.
        GameObject m_Item = KKSingleton<KKUISystem>.Instance.InstantiateObject(KKluckIcon, m_KKluckWheelMgr.m_Obj[10].transform);
        m_Item.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);        
        KKRegnRun regnRun = m_Item.transform.GetComponent<KKRegnRun>();
        regnRun.Create(itemId);
        if (m_Item.transform.Find("UIItemIconSet(Clone)"))
        {
            // Hides the amount label and raises depths so the background draws at 5, the icon at 6
            // and the labels at 7; the count appears in label 1 instead.
            m_Item.transform.Find("UIItemIconSet(Clone)/AmountLabel").gameObject.SetActive(false);
            m_Item.transform.Find("BgSprite").GetComponent<UISprite>().depth = 5;
            m_Item.transform.Find("UIItemIconSet(Clone)/IconSprite").GetComponent<UISprite>().depth = 6;
            m_Item.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>().depth = 7;
            m_Item.transform.Find("UIItemIconSet(Clone)/FlagSprite").GetComponent<UISprite>().depth = 7;
        }
        else
        {
        }       
        // Label 0 gets the item name and label 1 the count.
        m_KKluckWheelMgr.m_Label[0].text = KKItemDataMgr.SharedInstance().GetItemName(itemId);
        m_KKluckWheelMgr.m_Label[1].text = Num.ToString();

        m_DicObjIcon4[0] = m_Item;

        // m_Obj[8] is the tip popup; OnClickCloseTipButton hides it again.
        m_KKluckWheelMgr.m_Obj[8].SetActive(true);

        KKSingleton<KKUISystem>.Instance.AddTweenScale("TweenScale", m_KKluckWheelMgr.m_Obj[7],1f);       
    }

    //---------------------------------通用-----------------------------------

    private void OnClickCloseTipButton(GameObject obj)
    {
        // Refreshes the run component's message UI before hiding the tip.
        m_KKluckWheelRun.UpdataMyMesgUI();
        m_KKluckWheelMgr.m_Obj[8].SetActive(false);   
    }

    private void OnClickCloseButton(GameObject obj)
    {
        // Blocks closing while a spin is running and shows a localized popup instead.
        if (!m_bPause)
        {
            CloseUI();
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_322"));
        }
    }

    public void CloseUI()
    {
        // Removes the screen through the UI system under the same "KKluckWheel" name used in Init.
        KKSingleton<KKUISystem>.Instance.DelUI("KKluckWheel");
    }

    public override void Close()
    {
        // Detaches the network handler only; the objects built in the dictionaries are not
        // destroyed here.
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnluckWheelResp);
    }

    private void OnluckWheelResp(KKProtocol.RspMsgCntx msgCntx)
    {
        // Handles the three wheel replies: 7120 info, 7121 rank and 7123 spin. Other message types
        // on the shared key are ignored. A non-zero code shows the server's error text and leaves
        // the cached data unchanged.
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_RECHARGE_LUCKWHEEL_MSG_7120:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err.msg);
                    }
                    else 
                    {
                        TurntableInfoSC sc = new TurntableInfoSC();
                        // The reply is copied field by field into the shared m_TurntableInfoSC, so
                        // the same object stays in use across the UI.
                        KKProtocol.PBDeserialize<TurntableInfoSC>(sc, msgCntx.cmd);
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.startTime = sc.startTime;
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.overTime = sc.overTime;
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.countSurplus = sc.countSurplus;
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.crystalSurplus = sc.crystalSurplus;
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.crystalNeed = sc.crystalNeed;
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableType = sc.turntableType;
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.showRank = sc.showRank;
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.totalNum = sc.totalNum;
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRule = sc.turntableRule;
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.playerRank = sc.playerRank;

                        // Both lists are cleared before refill, so a repeated reply replaces
                        // entries instead of adding to them.
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList.Clear();
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList.Clear();
                        for (int i = 0; i < sc.itemAwardList.Count; i++)
                        {
                            KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList.Add(sc.itemAwardList[i]);
                        }
                        for (int i = 0; i < sc.turntableRankAwardList.Count; i++)
                        {
                            KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.turntableRankAwardList.Add(sc.turntableRankAwardList[i]);
                        }
                        // Runs SetWebUIData after the cache is filled, because it reads every
                        // field and list from it.
                        SetWebUIData();

                        // The rank list is requested only when showRank is exactly 1, while
                        // SetWebUIData treats any non-zero value as ranking on.
                        if (KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.showRank == 1)
                        {
                            AllianceOperationCS cs = new AllianceOperationCS();
                            HttpMgr.HttpCmdRequest<AllianceOperationCS>(ProtocolId.E_RECHARGE_LUCKWHEEL_MSG_7121, cs,false);
                        }
                    }
                } break;
            case ProtocolId.E_RECHARGE_LUCKWHEEL_MSG_7121:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err.msg);
                    }
                    else
                    {
                        // Replaces the shared rank list with the reply's entries.
                        TurntableRankSC sc = new TurntableRankSC();
                        KKProtocol.PBDeserialize<TurntableRankSC>(sc, msgCntx.cmd);
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableRankSC.turntableRankList.Clear();
                        for (int i = 0; i < sc.turntableRankList.Count; i++)
                        {
                            KKSingleton<KKUIDataMgr>.Instance.m_TurntableRankSC.turntableRankList.Add(sc.turntableRankList[i]);
                        }

                        // Makes the next SetChatUI rebuild at the layout captured below.
                        m_newScroll = true;
                        // Captures the current panel's place, clip range, grid position and clip
                        // offset; if no panel exists the values from Init stay in place.
                        foreach (int i in m_DicObjIcon2.Keys)
                        {
                            if (m_DicObjIcon2[i] != null)
                            {
                                m_Pos = m_DicObjIcon2[i].transform.localPosition;
                                m_Clip = m_DicObjIcon2[i].GetComponent<UIPanel>().clipRange;
                                m_UiGridPos = m_DicObjIcon2[i].transform.Find("Grid").localPosition;
                                m_UiGridOffest = m_DicObjIcon2[i].GetComponent<UIPanel>().clipOffset;       
                            }
                        }
                        // Rebuilds the side panel in the current tab with the new data.
                        SetWebUIData1();
                    }
                } break;

            case ProtocolId.E_RECHARGE_LUCKWHEEL_MSG_7123:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err.msg);
                    }
                    else
                    {
                        TurntableSC sc = new TurntableSC();
                        KKProtocol.PBDeserialize<TurntableSC>(sc, msgCntx.cmd);
                        // Shows the cached remaining count minus one and the player's current
                        // crystals. The cached count itself is not changed, so for a cached count
                        // of 5 the label shows 4 while the Go button check still reads 5.
                        m_KKluckWheelMgr.m_Label[3].text = string.Format(Localization.Get("ACTIVITY_TITLE_316"), KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.countSurplus - 1);
                        m_KKluckWheelMgr.m_Label[4].text = string.Format(Localization.Get("ACTIVITY_TITLE_317"), KKPlayer.sharedInstance().GetCrystal());

                        // Stores the prize and the server's remaining counts where ShowTeXiao
                        // reads them when the spin ends.
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableSC.itemMsg = sc.itemMsg;
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableSC.countSurplus = sc.countSurplus;
                        KKSingleton<KKUIDataMgr>.Instance.m_TurntableSC.crystalSurplus = sc.crystalSurplus;

                        // Finds the first prize entry with the won item id and stores its 1-based
                        // position; if ids repeat, the earliest slot wins.
                        for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList.Count; i++)
                        {
                            if (sc.itemMsg.itemId == KKSingleton<KKUIDataMgr>.Instance.m_TurntableInfoSC.itemAwardList[i].itemId)
                            {
                                m_WhitchOne = i + 1;
                                break;
                            }
                        }
                        // Starts the animation only after m_WhitchOne is set, since the target
                        // angle depends on it.
                        GotoWheel();
                    }
                } break;
        }
    }
}
