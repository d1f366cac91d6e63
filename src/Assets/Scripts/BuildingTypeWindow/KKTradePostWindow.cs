/*
 * Runs the trade post window. It asks the server for trading-post state, fills a grid with
 * tradable backpack items padded with empty cells, and builds one platform object per configured
 * post, each marked open, trading or finished. A CST_TRADE_SHOW_ITEM_ON broadcast shows the picked
 * item in the side panel, and the start button sends a start request. Replies arrive through
 * NetworkProc and update platforms, trade counts and the item grid. Cancel, speed-up and finish
 * replies act on KKTradingContrl.m_seleteItem and then rebuild the platforms in order of remaining
 * time. A countdown coroutine asks the server for fresh state when the trade-count refresh time
 * runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LocalDataProto;
using protocol;
using KKNetworkProtocol;
using System;

/// <summary>
/// Create builds instances of this window. The static m_self is set in Start and OnEnable and
/// cleared in OnDestroy, so GetInstance returns null before the window is enabled or after it is
/// destroyed.
/// </summary>
public class KKTradePostWindow : KKUIWindow
{
    public UIGrid m_tradeItemGrid;//可交易物品网格
    public List<KKUIItemBaseSlot> m_itemBaseSlotList = new List<KKUIItemBaseSlot>();
    /// <summary>
    /// Receives the game object of each platform that SpeedTradeListen moves to the finished state.
    /// </summary>
    public List<GameObject> m_finishTradeItemList = new List<GameObject>();//Collections of finish item
    /// <summary>
    /// Replaced as a whole by ShowTradeItem and DestroyRedPoint with the item manager's current
    /// tradable list.
    /// </summary>
    public List<ItemMsg> m_tradeItemMsgReceive;//receive from server
    /// <summary>
    /// Controls of platforms that hold an item, trading or finished. SetTradePostInfo and
    /// SetTradItemSort rebuild it, StartTradeListen appends to it, and cancel and finish remove
    /// from it. On close it is handed to KKTradeDataManager.
    /// </summary>
    public List<KKTradingContrl> m_tradingItemList = new List<KKTradingContrl>();//CollectionTradingContrl()

    public UILabel m_residueTradeNumLabel;//残余交易次数
    /// <summary>
    /// Trades already used, as reported by the server's tradeNum. It rises by one on each
    /// successful start reply, and VipAddTradeNum subtracts it from the allowance.
    /// </summary>
    public int m_residueTradeNum;//残余交易次数
    /// <summary>
    /// Trades still allowed: the VIP extra plus the building default, minus m_residueTradeNum. For
    /// example, 2 + 5 - 3 shows 4. StartTradeListen only sends a request while this is above zero.
    /// </summary>
    int m_remainTradeNum;
    /// <summary>
    /// Seconds until the trade count refreshes, taken from the server and counted from m_lastTime
    /// by StartRefreshRemainTime.
    /// </summary>
    public int m_remainTradeTime;//剩余交易刷新时间
    public UILabel m_remainTradeNumTimeLabel;//交易次数刷新时间
    public UIGrid m_startTradeGrid;//开始交易区网格
    public List<GameObject> m_tradingList = new List<GameObject>();//区域生成容器
    public List<GameObject> m_tradeslotList = new List<GameObject>();//生成slot容器
    public List<GameObject> m_tradingslotList = new List<GameObject>();//区域生成slot容器
    private Dictionary<int,int> m_dic = new Dictionary<int, int>();//collection serid
    private List<GameObject> m_emptySlotList = new List<GameObject>();//背包生成空slot 容器
    /// <summary>
    /// Scratch list. TradItemSort fills it and SetTradItemSort clears it at the end, so it is empty
    /// between sort passes.
    /// </summary>
    List<KKTradItemSortData> m_tradItemSortList = new List<KKTradItemSortData>();

    /// <summary>
    /// Scratch value holding the remaining time of the platform currently being set up. It is
    /// copied into that platform's m_remainTime.
    /// </summary>
    public int m_tradingItemRemainTime;//剩余交易时间
    public GameObject m_startTradeBtn;//开始交易按钮
    public KKUIItemBaseSlot m_currShowSlot;//当前显示的Slot
    public int m_currShowSlotAmount;//当前slot数量
    public UILabel m_currentYieldLabel;//当前产率
    public UILabel m_tradeItemPriceLabel;//物品售价
    public static KKTradePostWindow m_self;//Self
    
    public GameObject m_closeTradePostPannelBtn;//关闭交易面板按钮
    public GameObject m_addTradeNumBtn;//增加交易次数按钮
    /// <summary>
    /// Set when an item is shown in the side panel and cleared by TradeItemOff.
    /// </summary>
    public bool m_create;//create buy 从商店买物品造成的bug
    public GameObject cell;//new gameObject
    /// <summary>
    /// Yield fraction from the server's increasePercent. The price label multiplies it by 100, so
    /// 0.5 shows as "50%".
    /// </summary>
    public float m_currentYield;//add %
    public UILabel m_goldYieldLabel;//金币产出率
    public GameObject m_nullTradeItemState;//空物品提示状态

    public List<GameObject> m_finishFlyEffectList = new List<GameObject>();//飞行物列表
    /// <summary>
    /// Set while the window is hidden for the shop, so SetTradeWindow knows to show it again.
    /// </summary>
    public bool m_openShop;//shop Open

    /// <summary>
    /// Realtime stamp that the trade-count countdown measures from. It is reset when server state
    /// arrives and when the countdown expires.
    /// </summary>
    float m_lastTime = 0f;
    /// <summary>
    /// Last computed countdown value. OnEnable restarts the countdown when it is positive, because
    /// deactivating a GameObject stops its coroutines.
    /// </summary>
    float leftTime = 0f;
    /// <summary>
    /// Glow on the start button. It is added when an item is first shown and destroyed once a trade
    /// starts.
    /// </summary>
    GameObject m_tradeBtnEffect;//交易按钮特效
    GameObject m_tradingItemEffect;//开始交易物品身上的特效
    GameObject m_finishGoldEffect;//物品交易完成时从飞行物上冒出金币的特效
    public GameObject m_goldEffNode;//所有交易完成时飞到钱包的物品的父节点
    public GameObject m_finishGoldPos;//金币最终飞到的位置


	public static KKTradePostWindow GetInstance()
	{
		return m_self;
	}

	/// <summary>
	/// OnEnable runs before Start in Unity, so the NetworkProc listener is already registered when
	/// this initial state request's reply comes back.
	/// </summary>
	void Start () 
    {
        UIEventListener.Get(m_startTradeBtn).onClick = new UIEventListener.VoidDelegate(StartTradeListen);
        UIEventListener.Get(m_closeTradePostPannelBtn).onClick = new UIEventListener.VoidDelegate(CloseTradePostPannelListen);
        UIEventListener.Get(m_closeTradePostPannelBtn).onClickPlaySound = ClosePanelSound;
        UIEventListener.Get(m_addTradeNumBtn).onClick = new UIEventListener.VoidDelegate(AddTradeNumListen);
        m_self = this;
        ReceiveTradMsg();
	}


    void ClosePanelSound(GameObject go)
    {
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_BUILDING_MENU_CLOSE);
    }

    /// <summary>
    /// Sends an empty TradingPostInfoCS. The reply is handled in the E_RECEIVE_TRADE_MSG_1171 case
    /// of NetworkProc, which rebuilds the whole platform area.
    /// </summary>
    void ReceiveTradMsg()
    {
        KKNetworkProtocol.ProtocolId messageId = KKNetworkProtocol.ProtocolId.E_RECEIVE_TRADE_MSG_1171;
        TradingPostInfoCS send = new TradingPostInfoCS();
        HttpMgr.HttpCmdRequest(messageId,send, true);
    }
	void OnDestroy () 
    {
	    m_self = null;
	}
    void OnEnable()
    {
        m_self = this;
        // Resumes the countdown that was stopped when the window was deactivated, for example
        // while the shop was open.
        if (leftTime > 0)
        {
            StartCoroutine("StartRefreshRemainTime");
        }
        //register event
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.AddListener<long>(KKMacro.CST_TRADE_SHOW_ITEM_OFF, TradeItemOff);
        Messenger.AddListener<KKUIItemBaseSlot>(KKMacro.CST_TRADE_SHOW_ITEM_ON, ShowTradingItem); 
        // Recomputes the remaining-trade label on every enable, so a VIP level change made while
        // the window was hidden shows up.
        VipAddTradeNum();
    }
    void OnDisable()
    {
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener<long>(KKMacro.CST_TRADE_SHOW_ITEM_OFF, TradeItemOff);
        Messenger.RemoveListener<KKUIItemBaseSlot>(KKMacro.CST_TRADE_SHOW_ITEM_ON, ShowTradingItem); 
    }

    /// <summary>
    /// VIP 特权 交易次数额外
    /// </summary>
    void VipAddTradeNum()
    {
        //当前VIP等级的额外刷新次数
        int Extra = KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv());
        //额外刷新次数等级
        int vipendnum = KKVipLocalDataMgr.GetInstance().RefreshNum(Extra, 9); 
        //建筑默认交易次数
        int remainNum = KKTradePostBuildingDataMgr.ShareInstance().GetRemainTradeNum(KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000007));
        // The allowance is the VIP extra count plus the building default for the current building
        // level. The next line subtracts the trades already used; m_residueTradeNum must be set
        // before this runs.
        m_remainTradeNum = vipendnum + remainNum;
        m_remainTradeNum = m_remainTradeNum - m_residueTradeNum;
        m_residueTradeNumLabel.text = m_remainTradeNum.ToString();
    }

    /// <summary>
    /// create window
    /// </summary>
    public static void Create() 
    { 
        // Loads and instantiates the window prefab, then registers it with the window manager.
        GameObject go = Instantiate(Resources.Load("Buildings/TradePost/TradePostWindow")) as GameObject;
        // If the window manager does not accept the new window, the fresh instance is destroyed.
        if(!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_TRADEPOST, go)) Destroy(go); 
    }

    /// <summary>
    /// 生成交易物品列表
    /// </summary>
    private void ShowTradeItem()
    {
        //获取可交易物品列表
        m_tradeItemMsgReceive = KKItemDataMgr.SharedInstance().GetTradeItemList();
        // Counts the slots actually created, so the padding loop below knows how many empty cells
        // to add.
        int k = 0;//add empty slot
        for(int i = 0;i < m_tradeItemMsgReceive.Count; i++)
        {
            //根据物品类型排除路基材料
            KKLocalItemInfo localItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(m_tradeItemMsgReceive[i].itemId);
            // Items whose local type is 3 get no slot. They still use up an index i, so slot names
            // and m_slotIndex can have gaps.
            if (localItem.m_type == 3)
            {
                continue;
            }
            //生成slot
            GameObject go = (GameObject)Instantiate(Resources.Load("Buildings/TradePost/UITradeSlot"));
            // The name uses the source index with three zero-padded digits; index 7 gives
            // "slot007".
            go.name = string.Format("slot{0:d3}", i);
            go.transform.parent = m_tradeItemGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            m_tradeslotList.Add(go);
            KKUITradeSlot uiTradeSlot = go.GetComponent<KKUITradeSlot>();
            //设置数据
            KKUIItemBaseItem itemData = new KKUIItemBaseItem();
            itemData.m_id = m_tradeItemMsgReceive[i].itemId;
            itemData.m_pbItem = m_tradeItemMsgReceive[i];
            itemData.m_localItem = localItem;
            itemData.m_iconName = "test001";
            uiTradeSlot.m_itemData = itemData;
            uiTradeSlot.m_slotIndex = i;
            uiTradeSlot.CreateIconSet();
            k++;
        }
        // Pads the grid to 16 cells. Five created slots add eleven empty ones, named slot005 to
        // slot015. With 16 or more items, no padding is added.
        for (int i = k; i < 16; i++)
        {
            GameObject go = Instantiate(Resources.Load("Backpack/UIBackpackSlot")) as GameObject;
            go.name = string.Format("slot{0:d3}", i);
            go.transform.parent = m_tradeItemGrid.gameObject.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            m_emptySlotList.Add(go);      //容器（为了销毁物体、可忽略）
            KKUIBackpackSlot slot = go.GetComponent<KKUIBackpackSlot>();
            slot.CreateEmptySlot();
        }
        // Asks the grid to lay out its new children again on its next update.
        m_tradeItemGrid.repositionNow = true;
    }


    /// <summary>
    /// Rebuilds the whole platform area from a server TradingPostInfoSC. m_tradingList must be
    /// empty on entry, because platforms are appended and then addressed from index 0; NetworkProc
    /// clears it first. The number of platform objects comes from GetLocalTradePost(5). How many of
    /// them become usable comes from GetLocalTradePost at the current building level.
    /// </summary>
    public void SetTradePostInfo(TradingPostInfoSC instance)
    {
        //交易平台数量
        int m_tradPostNum = KKTradePostBuildingDataMgr.ShareInstance().GetLocalTradePost(5);
        //城市建筑等级
        int m_tradPostLv = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000007);

        
        //显示交易列表
        KKUtils.DestroyGoList(m_tradeslotList);
        KKUtils.DestroyGoList(m_emptySlotList);
        ShowTradeItem();
        //交易剩余次数
        m_residueTradeNum = instance.tradeNum;
        //VIP交易剩余次数
        VipAddTradeNum();
        //产率
        m_currentYield = instance.increasePercent;
        //刷新剩余次数时间
        m_lastTime = Time.realtimeSinceStartup;
        m_remainTradeTime = instance.remainTime;

        KKTradePostBuildingDataMgr.ShareInstance().SetPbTradePostList(instance.trades);
        m_tradingItemList.Clear();
        for (int i = 0; i < m_tradPostNum; i++)
        {
            //生成交易平台组件
            GameObject go = (GameObject)Instantiate(Resources.Load("Buildings/TradePost/Trading"));
            KKTradingContrl contorl = go.GetComponent<KKTradingContrl>();
            go.transform.parent = m_startTradeGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            //按建筑等级生成对应区域
            m_tradingList.Add(go);

            // Platform i looks up its unlock level under key i + 1. If that level is above the
            // current building level, the lock label shows the required level.
            int m_tradPostOpenLv = KKTradePostBuildingDataMgr.ShareInstance().m_tradeDic[i + 1];
            int m_tradPostNowOpenLv = m_tradPostLv;
            if (m_tradPostOpenLv > m_tradPostNowOpenLv)
            {
                contorl.m_unOpenLevel.text = string.Format(Localization.Get("TRADE_OPEN_LV"), m_tradPostOpenLv);
            }
        }

        // When there are no trades, the first N platforms become open, where N is the usable count
        // for the building level. Otherwise trades fill platforms from index 0 in the order
        // received, and the rest up to N become open. With N = 3 and two trades, platforms 0 and 1
        // hold items and platform 2 is open. Platforms at N or above keep their prefab state.
        if (instance.trades.Count == 0)
        {
            for (int i = 0; i < KKTradePostBuildingDataMgr.ShareInstance().GetLocalTradePost(m_tradPostLv); i++)
            {
                KKTradingContrl contorl = m_tradingList[i].GetComponent<KKTradingContrl>();
                contorl.m_waitTradeUI.SetActive(true);
                contorl.m_unOpenedUI.SetActive(false);
                contorl.m_tradeType = KKTradingContrl.TradeType.E_TYPE_OPEN;
            }
        }
        else if (instance.trades.Count > 0)
        {
            // Trade i is placed on platform i, so the trade count must not exceed the number of
            // platforms built.
            for (int i = 0; i < instance.trades.Count; i++)
            {
                KKTradingContrl contorl = m_tradingList[i].GetComponent<KKTradingContrl>();
                //正在交易的物品状态
                contorl.m_tradingUI.SetActive(true);
                contorl.m_unOpenedUI.SetActive(false);
                contorl.m_waitTradeUI.SetActive(false);
                contorl.m_tradeItemId = instance.trades[i].itemId;
                contorl.m_tradeSerdId = instance.trades[i].id;
                contorl.m_tradeItemBuildLv = instance.trades[i].tradingPostLevel;
                m_tradingItemList.Add(contorl);
                //交易物品slot
                cell = (GameObject)Instantiate(Resources.Load("Buildings/TradePost/UITradingSlot"));
                // Each platform holds a single slot, so the name is always slot000.
                cell.name = string.Format("slot{0:d3}", 0);
                cell.transform.parent = contorl.m_TradpingSlotUI.transform;
                cell.transform.localScale = Vector3.one;
                cell.transform.localPosition = Vector3.zero;
                contorl.m_tradingSlot = cell;
                //slot数据
                KKUITradingSlot slot = cell.GetComponent<KKUITradingSlot>();
                KKLocalItemInfo localItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(instance.trades[i].itemId);
                KKUIItemBaseItem itemData = new KKUIItemBaseItem();
                // The slot's item message is rebuilt from the item id alone; no other fields of
                // the server trade are copied in.
                ItemMsg pbItem = new ItemMsg();
                pbItem.itemId = instance.trades[i].itemId;
                itemData.m_pbItem = pbItem;
                itemData.m_iconName = "test001";
                itemData.m_localItem = localItem;
                slot.m_itemData = itemData;
                slot.m_slotIndex = 0;
                slot.CreateIconSet();
                //物品名称
                contorl.m_tradingNameLabel.text = localItem.m_name;
                //剩余时间
                m_tradingItemRemainTime = instance.trades[i].remainTime;
                contorl.m_remainTime = m_tradingItemRemainTime;
                // A positive remaining time starts that platform's progress and adds the trading
                // animation. Zero or less shows it as finished straight away.
                if (m_tradingItemRemainTime > 0)
                {
                    contorl.m_lastTime = Time.realtimeSinceStartup;
                    contorl.RepeatStartProgress();
                    contorl.ChangeProgress();
                    contorl.m_tradeType = KKTradingContrl.TradeType.E_TYPE_TRADING;
                    AddTradingEffect(contorl.m_TradpingSlotUI);
                }
                else
                {
                    FinishTradeItem(contorl);
                }
            }
            for (int i = instance.trades.Count; i < KKTradePostBuildingDataMgr.ShareInstance().GetLocalTradePost(m_tradPostLv); i++)
            {
                KKTradingContrl contorl = m_tradingList[i].GetComponent<KKTradingContrl>();
                contorl.m_waitTradeUI.SetActive(true);
                contorl.m_unOpenedUI.SetActive(false);
                contorl.m_tradeType = KKTradingContrl.TradeType.E_TYPE_OPEN;
            }
        }

        m_startTradeGrid.repositionNow = true;
        // Resets the side panel text to "0" and "0 x 0%", because no item is shown after a
        // rebuild.
        m_currentYieldLabel.text = 0 + "" + string.Empty;
        m_tradeItemPriceLabel.text = 0 + " x " + 0 + "%"; 
        // Starts the trade-count countdown from the m_lastTime and m_remainTradeTime just set.
        StartCoroutine("StartRefreshRemainTime");
    }


//显示交易物品在右侧栏
    void ShowTradingItem(KKUIItemBaseSlot slot)
    {
        m_nullTradeItemState.SetActive(false);
        //交易按钮特效
        if (m_tradeBtnEffect == null)
        {
            AddTradeBtnEffect();
        }
        //正在点击的slot
        if (!m_currShowSlot.IsEmpty())
            Messenger.Broadcast<long>(KKMacro.CST_TRADE_SHOW_ITEM_OFF, m_currShowSlot.GetItemSerId()); 
        gameObject.SetActive(true);
        m_currShowSlot.ReCreate(slot.m_itemData);
        m_currShowSlotAmount = slot.m_itemData.m_pbItem.itemCount;
       
        // Shows the item price followed by the yield as a percentage. A price of 200 with yield
        // 0.5 gives "200x50%".
        m_tradeItemPriceLabel.text = KKTradeItemPriceMgr.GetInstance().GetTradeItemPrice(m_currShowSlot.GetItemSerId()) + "x" + m_currentYield * 100 + "%";
        m_currentYieldLabel.text = m_currentYield.ToString();
        m_create = true;
    }

    /// <summary>
    /// A destroyed Unity object compares equal to null, so after DestroyTradeBtnEffect the next
    /// item shown adds a new glow.
    /// </summary>
    public void AddTradeBtnEffect()
    {
        m_tradeBtnEffect = (GameObject)Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_TradeStationUI_tradeBtn"));
        m_tradeBtnEffect.transform.parent = m_startTradeBtn.transform;
        m_tradeBtnEffect.transform.localPosition = Vector3.zero;
        m_tradeBtnEffect.transform.localScale = Vector3.one;
    }
    public void DestroyTradeBtnEffect()
    {
        Destroy(m_tradeBtnEffect);
    }
    //关闭交易物品
    public void TradeItemOff(long serialId)
    {
        m_currentYieldLabel.text = 0 + "" + string.Empty;
        m_tradeItemPriceLabel.text = 0 + " x " + 0 + "%";
        m_currShowSlot.Clear();
        m_create = false;
    }
    //开始交易
    void StartTradeListen(GameObject go)
    {
        //是否有物品且次数未用完
        if (!m_currShowSlot.IsEmpty() && m_remainTradeNum > 0)
        {
            StartTradingCS send = new StartTradingCS();
            send.itemId =   m_currShowSlot.GetItemSerId();
            HttpMgr.HttpCmdRequest(KKNetworkProtocol.ProtocolId.E_START_TRADING_MSG_1172, send, true);
        }
        
        // The popups are checked separately from the request: one for no selected item, and one
        // when the count is exactly zero.
        if (m_currShowSlot.IsEmpty())
        {
            //请选择要交易的物品弹框
            KKPopupWindow.ShowPopupWindow(Localization.Get("TRADE_ITEM"));
        }else if (m_remainTradeNum == 0)
        {
            //今日交易次数已用完弹框
            KKPopupWindow.ShowPopupWindow(Localization.Get("TRADE_TIMES_NOTENOUGH"));
        }
    }

    //关闭交易面板
    void CloseTradePostPannelListen(GameObject go)
    {
        //关闭红点
        DestroyRedPoint();
        
        KKTradeDataManager.GetInstance().GetTradingList(m_tradingItemList);//交易中物品列表
        KKTradeDataManager.GetInstance().m_remainNullTradeItem = GetNullTradeItemNum();//闲置的交易仓位
        KKTradeDataManager.GetInstance().m_remainTradeTimes = m_remainTradeNum;//剩余交易的次数
        KKTradeDataManager.GetInstance().AddTradeRed();
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_TRADEPOST);
    }

    /// <summary>
    /// Hiding the window runs OnDisable, so the network and selection listeners are removed while
    /// the shop is shown.
    /// </summary>
    void AddTradeNumListen(GameObject go)
    {
        gameObject.SetActive(false);
        m_openShop = true;
        //跳转到shop
        KKUISystem.Instance.ShowUI("KKShop");
    }

    /// <summary>
    /// Shows the window again only if it was hidden for the shop. Re-enabling runs OnEnable, which
    /// registers the listeners again and recomputes the trade count.
    /// </summary>
    public void SetTradeWindow()
    {
        if (m_openShop == true)
        {
            gameObject.SetActive(true);
            m_openShop = false;
        }
    }

    /// <summary>
    /// 关闭红点
    /// </summary>
    public void DestroyRedPoint()
    {
        m_tradeItemMsgReceive = KKItemDataMgr.SharedInstance().GetTradeItemList();
        KKBuildingTradePostItem tradingpost = GameObject.Find("TradePostItem").GetComponent<KKBuildingTradePostItem>();
        if (KKTradeDataManager.GetInstance().m_finishtradeItemList.Count == 0)
        {
            if (tradingpost.m_tradeOpenBtnRedPoint != null && tradingpost.m_tradeLogoRedPoint != null)
            {
                Destroy(tradingpost.m_tradeOpenBtnRedPoint);
                Destroy(tradingpost.m_tradeLogoRedPoint);
                KKRedPointMoveBuild.GetInstance().SetBuildMoveState(KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION, 0);
            }
        }
    }
    
    //返回平台null数量
    public int GetNullTradeItemNum()
    {
        int nullnum = 0;
        for (int i = 0; i < m_tradingList.Count; i++)
        {
            if (m_tradingList[i].GetComponent<KKTradingContrl>().m_tradeType == KKTradingContrl.TradeType.E_TYPE_OPEN)
            {
                nullnum++;
            }
        }
        return nullnum;
    }

    /// <summary>
    /// Collects every trading or finished platform into sort data. Finished ones get time 0, so
    /// they sort first. Open platforms are left out, so after the rebuild occupied platforms come
    /// first and open ones follow.
    /// </summary>
    void TradItemSort()
    {
        //获取交易物品数据
        for (int i = 0; i < m_tradingList.Count; i++)
        {
            KKTradingContrl contorl = m_tradingList[i].GetComponent<KKTradingContrl>();
            if (contorl.m_tradeType == KKTradingContrl.TradeType.E_TYPE_TRADING ||contorl.m_tradeType == KKTradingContrl.TradeType.E_TYPE_FINISH)
            {
                KKTradItemSortData tradetimedata = new KKTradItemSortData();
                if (contorl.m_tradeType == KKTradingContrl.TradeType.E_TYPE_TRADING)
                {
                    // Uses the controller's live m_leftTime rather than the starting m_remainTime,
                    // so rebuilt platforms continue from the current countdown.
                    tradetimedata.m_remainTradTime = contorl.m_leftTime;//剩余时间
                }else
                    tradetimedata.m_remainTradTime = 0;

                tradetimedata.m_tradeItemId = contorl.m_tradeItemId;//物品ID
                tradetimedata.m_tradeSerdId = contorl.m_tradeSerdId;//SERID
                tradetimedata.m_tradeItemBuildLv = contorl.m_tradeItemBuildLv;//建筑等级
                m_tradItemSortList.Add(tradetimedata);


            }
        }
        //交易物品排序
        TradeChangeSort(m_tradItemSortList);
        //清除所有物品
        for (int i = 0; i < m_tradingList.Count; i++)
        {
            // Destroy only takes effect at the end of the frame, but the list is cleared at once,
            // so the rebuild below appends fresh objects from index 0.
            Destroy(m_tradingList[i]);
        }
        m_tradingList.Clear();
        m_tradingItemList.Clear();
        //生成交易物品
        SetTradItemSort(m_tradItemSortList);
    }
    /// <summary>
    /// Rebuilds platforms from sort data the same way SetTradePostInfo rebuilds them from a server
    /// reply. Item i goes to platform i and the remaining usable platforms become open.
    /// </summary>
    void SetTradItemSort(List<KKTradItemSortData> instance)
    {
        int m_tradPostNum = KKTradePostBuildingDataMgr.ShareInstance().GetLocalTradePost(5);
        int m_tradPostLv = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000007);

        for (int i = 0; i < m_tradPostNum; i++)
        {
            //生成交易平台组件
            GameObject go = (GameObject)Instantiate(Resources.Load("Buildings/TradePost/Trading"));
            KKTradingContrl contorl = go.GetComponent<KKTradingContrl>();
            go.transform.parent = m_startTradeGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            //按建筑等级生成对应区域
            m_tradingList.Add(go);

            int m_tradPostOpenLv = KKTradePostBuildingDataMgr.ShareInstance().m_tradeDic[i + 1];
            int m_tradPostNowOpenLv = m_tradPostLv;
            if (m_tradPostOpenLv > m_tradPostNowOpenLv)
            {
                contorl.m_unOpenLevel.text = string.Format(Localization.Get("TRADE_OPEN_LV"), m_tradPostOpenLv);
            }
        }

        if (instance.Count == 0)
        {
            for (int i = 0; i < KKTradePostBuildingDataMgr.ShareInstance().GetLocalTradePost(m_tradPostLv); i++)
            {
                KKTradingContrl contorl = m_tradingList[i].GetComponent<KKTradingContrl>();
                contorl.m_waitTradeUI.SetActive(true);
                contorl.m_unOpenedUI.SetActive(false);
                contorl.m_tradeType = KKTradingContrl.TradeType.E_TYPE_OPEN;
            }
        }
        else if (instance.Count > 0)
        {
            for (int i = 0; i < instance.Count; i++)
            {
                KKTradingContrl contorl = m_tradingList[i].GetComponent<KKTradingContrl>();
                //正在交易的物品状态
                contorl.m_tradingUI.SetActive(true);
                contorl.m_unOpenedUI.SetActive(false);
                contorl.m_waitTradeUI.SetActive(false);
                contorl.m_tradeItemId = instance[i].m_tradeItemId;
                contorl.m_tradeSerdId = instance[i].m_tradeSerdId;
                contorl.m_tradeItemBuildLv = instance[i].m_tradeItemBuildLv;
                m_tradingItemList.Add(contorl);
                //交易物品slot
                cell = (GameObject)Instantiate(Resources.Load("Buildings/TradePost/UITradingSlot"));
                cell.name = string.Format("slot{0:d3}", 0);
                cell.transform.parent = contorl.m_TradpingSlotUI.transform;
                cell.transform.localScale = Vector3.one;
                cell.transform.localPosition = Vector3.zero;
                contorl.m_tradingSlot = cell;
                //slot数据
                KKUITradingSlot slot = cell.GetComponent<KKUITradingSlot>();
                KKLocalItemInfo localItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(instance[i].m_tradeItemId);
                KKUIItemBaseItem itemData = new KKUIItemBaseItem();
                ItemMsg pbItem = new ItemMsg();
                pbItem.itemId = instance[i].m_tradeItemId;
                itemData.m_pbItem = pbItem;
                itemData.m_iconName = "test001";
                itemData.m_localItem = localItem;
                slot.m_itemData = itemData;
                slot.m_slotIndex = 0;
                slot.CreateIconSet();
                //物品名称
                contorl.m_tradingNameLabel.text = localItem.m_name;
                //剩余时间
                m_tradingItemRemainTime = (int)instance[i].m_remainTradTime;
                contorl.m_remainTime = m_tradingItemRemainTime;
                if (m_tradingItemRemainTime > 0)
                {
                    contorl.m_lastTime = Time.realtimeSinceStartup;
                    contorl.RepeatStartProgress();
                    contorl.ChangeProgress();
                    contorl.m_tradeType = KKTradingContrl.TradeType.E_TYPE_TRADING;
                    AddTradingEffect(contorl.m_TradpingSlotUI);
                }
                else
                {
                    FinishTradeItem(contorl);
                }
            }
            for (int i = instance.Count; i < KKTradePostBuildingDataMgr.ShareInstance().GetLocalTradePost(m_tradPostLv); i++)
            {
                KKTradingContrl contorl = m_tradingList[i].GetComponent<KKTradingContrl>();
                contorl.m_waitTradeUI.SetActive(true);
                contorl.m_unOpenedUI.SetActive(false);
                contorl.m_tradeType = KKTradingContrl.TradeType.E_TYPE_OPEN;
            }
        }

        // Clearing the list here means the check in StartTradeItemSort finds it empty after each
        // TradItemSort. The coroutine therefore stops after one pass.
        m_tradItemSortList.Clear();
        m_startTradeGrid.repositionNow = true;
    }

    IEnumerator StartTradeItemSort()
    {
        while (true)
        {
            // Waits at least until the next frame before sorting, so the sort runs after the
            // calling handler has finished changing the platform.
            yield return new WaitForSeconds(0.001f);
            TradItemSort();
            if (m_tradItemSortList.Count == 0)
            {
                StopCoroutine("StartTradeItemSort");
            }
            yield return null;
        }
    }
    /// <summary>
    /// 交易时间排序
    /// </summary>
    public void TradeChangeSort(List<KKTradItemSortData> list)
    {
        list.Sort(delegate(KKTradItemSortData x, KKTradItemSortData y)
        {
            if (x.m_remainTradTime == y.m_remainTradTime)
            {
                return 0;
            }
            else if (x.m_remainTradTime < y.m_remainTradTime)
            {
                return -1;
            }
            else return 1;
        });
    }
    /// <summary>
    /// 首先排序
    /// </summary>
    public void TradeStartSort(List<TradingItem> list)
    {
        list.Sort(delegate(TradingItem x, TradingItem y)
        {
            if (x.remainTime == y.remainTime)
            {
                return 0;
            }
            else if (x.remainTime < y.remainTime)
            {
                return -1;
            }
            else return 1;
        });
    }
    
    //交易排序
    public void _StartTradeItemSort()
    {
        StartCoroutine("StartTradeItemSort");
    }

    //开始交易
    void StartTradeListen(StartTradingSC instance)
    {
        m_tradingItemRemainTime = instance.tradingItem.remainTime;
        int m_tradPostLv = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000007);

        for (int i = 0; i < KKTradePostBuildingDataMgr.ShareInstance().GetLocalTradePost(m_tradPostLv); i++)
        {
            KKTradingContrl contorl = m_tradingList[i].GetComponent<KKTradingContrl>();
            if (contorl.m_tradeType == KKTradingContrl.TradeType.E_TYPE_OPEN)
            {
                //正在交易的物品状态
                contorl.m_waitTradeUI.SetActive(false);
                contorl.m_tradingUI.SetActive(true);
                contorl.m_unOpenedUI.SetActive(false);
                contorl.m_tradeItemId = m_currShowSlot.GetItemSerId();
                contorl.m_tradeSerdId = instance.tradingItem.id;
                contorl.m_tradeItemBuildLv = instance.tradingItem.tradingPostLevel;
                m_tradingItemList.Add(contorl);

                //交易物品slot
                cell = (GameObject)Instantiate(Resources.Load("Buildings/TradePost/UITradingSlot"));
                cell.name = string.Format("slot{0:d3}", 0);
                cell.transform.parent = contorl.m_TradpingSlotUI.transform;
                cell.transform.localScale = Vector3.one;
                cell.transform.localPosition = Vector3.zero;
                contorl.m_tradingSlot = cell;
                // Only this path adds trading slots to m_tradingslotList.
                m_tradingslotList.Add(cell);

                //slot数据
                KKUITradingSlot slot = cell.GetComponent<KKUITradingSlot>();
                KKUIItemBaseItem itemData = new KKUIItemBaseItem();
                KKLocalItemInfo localItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(m_currShowSlot.GetItemSerId());
                itemData.m_id = m_currShowSlot.GetItemSerId();
                itemData.m_pbItem = m_currShowSlot.m_itemData.m_pbItem;
                itemData.m_localItem = m_currShowSlot.m_itemData.m_localItem;
                itemData.m_iconName = "test001";
                slot.m_itemData = itemData;
                slot.m_slotIndex = 0;
                slot.CreateIconSet();
                //物品名称
                contorl.m_tradingNameLabel.text = localItem.m_name;

                // Cleared only after the id, item message and local info have been copied into the
                // new slot.
                m_currShowSlot.Clear();
                contorl.m_tradeType = KKTradingContrl.TradeType.E_TYPE_TRADING;
                AddTradingEffect(contorl.m_TradpingSlotUI);
                // The start time and duration are set before RepeatStartProgress and
                // ChangeProgress, which drive the platform's progress.
                contorl.m_lastTime = Time.realtimeSinceStartup;
                contorl.m_remainTime = m_tradingItemRemainTime;

                contorl.RepeatStartProgress();
                contorl.ChangeProgress();
                m_currentYieldLabel.text = 0 + "" + string.Empty;
                m_tradeItemPriceLabel.text = 0 + " x " + 0 + "%";
                // Shows the empty-panel prompt again, because the item has left the side panel.
                m_nullTradeItemState.SetActive(true);
                //取消交易按钮特效
                DestroyTradeBtnEffect();
                break;
            }
        }
    }

    /// <summary>
    /// Adds the trading animation under the given parent. Each call overwrites m_tradingItemEffect
    /// with the new instance, and DestroyTradingEffect destroys the instance held there.
    /// </summary>
    void AddTradingEffect(GameObject parent)
    {
        m_tradingItemEffect = (GameObject)Instantiate(Resources.Load("SpriteAnimations/TradingAnim"));
        m_tradingItemEffect.transform.parent = parent.transform;
        m_tradingItemEffect.transform.localPosition = Vector3.zero;
        m_tradingItemEffect.transform.localScale = Vector3.one;
    }
    void DestroyTradingEffect()
    {
        Destroy(m_tradingItemEffect);      
    }

    //取消交易
    void CancelTradeListen()
    {
        KKTradingContrl.m_seleteItem.CancelChangemProgress();
        KKTradingContrl.m_seleteItem.StopStartProgress();
        KKTradingContrl.m_seleteItem.m_progress.value = 0;
        m_tradingItemList.Remove(KKTradingContrl.m_seleteItem);
        KKTradingContrl.m_seleteItem.m_tradingUI.SetActive(false);
        KKTradingContrl.m_seleteItem.m_waitTradeUI.SetActive(true);
        Destroy(KKTradingContrl.m_seleteItem.m_tradingSlot);
        KKTradingContrl.m_seleteItem.m_tradeType = KKTradingContrl.TradeType.E_TYPE_OPEN;
        _StartTradeItemSort();
    }

    void SpeedTradeListen()
    {
        KKTradingContrl.m_seleteItem.CancelChangemProgress();
        KKTradingContrl.m_seleteItem.StopStartProgress();
        KKTradingContrl.m_seleteItem.m_progress.value = 0;
        KKTradingContrl.m_seleteItem.m_tradingUI.SetActive(false);
        KKTradingContrl.m_seleteItem.m_finishTradeUI.SetActive(true);
        KKTradingContrl.m_seleteItem.m_finishtradeNameLabel.text = KKTradingContrl.m_seleteItem.m_tradingNameLabel.text;
        // A TradingItem holding only the serial id is added to the manager's finished list.
        // DestroyRedPoint checks that list.
        KKTradingContrl.m_seleteItem.m_tradeType = KKTradingContrl.TradeType.E_TYPE_FINISH;
        TradingItem item = new TradingItem();
        item.id = KKTradingContrl.m_seleteItem.m_tradeSerdId;
        KKTradeDataManager.GetInstance().m_finishtradeItemList.Add(item);
        DestroyTradingEffect();

        KKTradingContrl.m_seleteItem.transform.parent = m_startTradeGrid.transform;
        m_finishTradeItemList.Add(KKTradingContrl.m_seleteItem.gameObject);
        _StartTradeItemSort();
       
    }

    /// <summary>
    /// Handles a successful finish reply for m_seleteItem. Because that platform is set to open
    /// first, the loop finds a non-finished platform whenever m_seleteItem is in m_tradingList. The
    /// red point is then removed and the platform leaves m_tradingItemList. If every platform is
    /// still finished, neither happens.
    /// </summary>
    private void FinishTradeListen(FinishTradingSC instance)
    {
        KKTradingContrl.m_seleteItem.m_tradeType = KKTradingContrl.TradeType.E_TYPE_OPEN;
        for (int i = 0; i < m_tradingList.Count; i++)
        {
            if (m_tradingList[i].GetComponent<KKTradingContrl>().m_tradeType == KKTradingContrl.TradeType.E_TYPE_FINISH)
            {
                continue;
            }
            KKTradeDataManager.GetInstance().RemoveRedPoint(KKTradingContrl.m_seleteItem.m_tradeSerdId);
            m_tradingItemList.Remove(KKTradingContrl.m_seleteItem);
            break;
        }
        // The reply carries the new yield, which later price labels use.
        m_currentYield = instance.increasePercent;
        KKTradingContrl.m_seleteItem.CancelChangemProgress();
        KKTradingContrl.m_seleteItem.StopStartProgress();
        KKTradingContrl.m_seleteItem.m_tradingUI.SetActive(false);
        KKTradingContrl.m_seleteItem.m_waitTradeUI.SetActive(true);
        Destroy(KKTradingContrl.m_seleteItem.m_tradingSlot);
        KKTradingContrl.m_seleteItem.m_finishTradeUI.SetActive(false);
        KKTradingContrl.m_seleteItem.m_progress.value = 0;
        KKTradingContrl.m_seleteItem.m_countDown = 0;
        // The coin flight starts from the world position of the platform's finish button.
        Vector3 vec3 = KKTradingContrl.m_seleteItem.m_finishTradeBtn.transform.position;
        FlyEffect(vec3);
        _StartTradeItemSort();
    }

    //飞行特效效果
    void FlyEffect(Vector3 parent)
    {
        for (int i = 0; i < 4; i++)
        {
            GameObject effect = (GameObject)Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_TradeStationUI_Finish_01"));
            effect.transform.parent = m_goldEffNode.transform;
            effect.transform.position = parent;
            effect.transform.localScale = Vector3.one;
            KKGOKillSelf.Create(effect, .7f);
            m_finishFlyEffectList.Add(effect);

            List<Vector3> vec3List = new List<Vector3>();
            Vector3 vec3 = m_finishGoldPos.transform.position;

            // With dx as target x minus start x, the first point's x is drawn from [-0.2dx, dx]
            // and its y is 0.8 above the start. For dx = 2, x falls in [-0.4, 2]. The second point
            // uses [0.4dx, 0.8dx] for x and a y 0.8 to 1.5 above the start. The last point is the
            // target itself.
            vec3List.Add(new Vector3(UnityEngine.Random.Range((vec3.x - effect.transform.position.x) * -.2f, (vec3.x - effect.transform.position.x) * 1), effect.transform.position.y + .8f, 0));
            vec3List.Add(new Vector3(UnityEngine.Random.Range((vec3.x - effect.transform.position.x) * .4f, (vec3.x - effect.transform.position.x) * .8f), (UnityEngine.Random.Range(effect.transform.position.y + .8f, effect.transform.position.y + 1.5f)), 0));
            vec3List.Add(vec3);

            iTween.MoveTo(effect, iTween.Hash("path", vec3List.ToArray(), "time", 0.4f,"easetype", iTween.EaseType.linear));
        }
        StartCoroutine("DelayFlyGoldEffMove");
    }

    /// <summary>
    /// Every 0.3 seconds it activates and dequeues the first queued effect and schedules
    /// AddGoldEffect 0.4 seconds later. Four effects take four passes, and the next pass with an
    /// empty list stops the coroutine.
    /// </summary>
    IEnumerator DelayFlyGoldEffMove()
    {
        while (true)
        {
            yield return new WaitForSeconds(.3f);
            if (m_finishFlyEffectList.Count > 0)
            {
                m_finishFlyEffectList[0].SetActive(true);
                m_finishFlyEffectList.Remove(m_finishFlyEffectList[0]);
                Invoke("AddGoldEffect", .4f);//延时添加金币特效
            }
            else
            {
                StopCoroutine("DelayFlyGoldEffMove");
            }
        
        }
    
    
    }

    /// <summary>
    /// The effect is parented under an object found by hierarchy path. GameObject.Find returns only
    /// active objects, so that icon must exist and be active. The lifetime passed to
    /// KKGOKillSelf.Create is 2.
    /// </summary>
    void AddGoldEffect()
    {
        m_finishGoldEffect = (GameObject)Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_TradeStationUI_Finish_02"));
        m_finishGoldEffect.transform.parent = GameObject.Find("CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/GoldSet/GlodIcon").transform;
        m_finishGoldEffect.transform.localPosition = Vector3.zero;
        m_finishGoldEffect.transform.localScale = Vector3.one;
        KKGOKillSelf.Create(m_finishGoldEffect, 2);
    
    }

    /// <summary>
    /// Used when the server reports zero or less time left. It switches the platform to its
    /// finished UI with an empty bar and a "0" time label.
    /// </summary>
    void FinishTradeItem(KKTradingContrl contrl)
    {
        contrl.m_tradingUI.SetActive(false);
        contrl.m_finishTradeUI.SetActive(true);
        contrl.m_finishtradeNameLabel.text = contrl.m_tradingNameLabel.text;
        contrl.m_tradeType = KKTradingContrl.TradeType.E_TYPE_FINISH;
        contrl.m_progress.value = 0;
        contrl.m_remainTimeLabel.text = 0 + "" + string.Empty;
    }

//交易剩余次数实时刷新
    IEnumerator StartRefreshRemainTime()
    {
        float elapsedTime = 0.0f;
        while (true)
        {
            yield return null;
            elapsedTime = Time.realtimeSinceStartup - m_lastTime;
            if (elapsedTime < m_remainTradeTime)
            {
                leftTime = m_remainTradeTime - elapsedTime;
                m_remainTradeNumTimeLabel.text = TimeLabel(leftTime);
            }
            else
            {
                m_lastTime = Time.realtimeSinceStartup;
                ReceiveTradMsg();
                StopCoroutine("StartRefreshRemainTime");
            }
        }
    }

//实时刷新时间转换
    string TimeLabel(float Time)
    {
        //计算出小时数
        int leftHour = (int)(Time / 3600);
        //计算出分钟数
        int leftMinute = (int)(Time / 60 % 60);
        //计算出秒数
        int leftsecond = (int)(Time % 60);
        return (string.Format("{0:D2}:{1:D2}:{2:D2}", leftHour, leftMinute, leftsecond));
    }
    /// <summary>
    /// Receives every network reply broadcast on CST_NETWORK_CMD and acts only on the trade and
    /// backpack ids below. For each of them a nonzero code shows the server's error text and skips
    /// the handler.
    /// </summary>
    void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
             case  KKNetworkProtocol.ProtocolId.E_START_TRADING_MSG_1172:
             {
                if (msgCntx.code != 0)
                {
                    ErrSC errmsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errmsg.msg);
                }
                else
                {
                    StartTradingSC rsp = new StartTradingSC();
                    KKProtocol.PBDeserialize<StartTradingSC>(rsp, msgCntx.cmd);
                    StartTradeListen(rsp);
                    // The counters move only after a successful start. Remaining 4 and used 3
                    // become 3 and 4, and the label shows the new remaining count.
                    m_remainTradeNum--;
                    m_residueTradeNum++;
                    m_residueTradeNumLabel.text = m_remainTradeNum.ToString();
                }
                break;
             }
             case KKNetworkProtocol.ProtocolId.E_CANNEL_TRADING_MSG_1174:
             {
                if (msgCntx.code != 0)
                {
                    ErrSC errmsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errmsg.msg);
                }
                else
                {
                    CancelTradingSC rspInfo = new CancelTradingSC();
                    KKProtocol.PBDeserialize<CancelTradingSC>(rspInfo, msgCntx.cmd);
                    CancelTradeListen();
                }
                break;
             }
             case KKNetworkProtocol.ProtocolId.E_UPDATE_BACKPACK_7002:
             {
                if (msgCntx.code != 0)
                {
                    ErrSC errmsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errmsg.msg);
                }
                else
                {
                    // Destroys the current item and padding slots, then rebuilds the grid through
                    // ShowTradeItem, which reads the item manager's current tradable list.
                    UpdataItemMsgSC rsp = new UpdataItemMsgSC();
                    KKProtocol.PBDeserialize<UpdataItemMsgSC>(rsp, msgCntx.cmd);
                    for (int i = 0; i < m_tradeslotList.Count; i++)
                    {
                        Destroy(m_tradeslotList[i]);
                    }
                    m_tradeslotList.Clear();
                    for (int i = 0; i < m_emptySlotList.Count; i++)
                    {
                        Destroy(m_emptySlotList[i]);
                    }
                    m_emptySlotList.Clear();
                    ShowTradeItem();
                }
                break;
             }
             case KKNetworkProtocol.ProtocolId.E_SPEED_TRADING_MSG_1173:
             {
                if (msgCntx.code != 0)
                {
                    ErrSC errmsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errmsg.msg);
                }
                else
                {
                    SpeedupTradingSC rspinstance = new SpeedupTradingSC();
                    KKProtocol.PBDeserialize<SpeedupTradingSC>(rspinstance, msgCntx.cmd);
                    SpeedTradeListen();
                }
                break;
             }
             case KKNetworkProtocol.ProtocolId.E_FINISH_TRADING_MSG_1175:
             {
                if (msgCntx.code != 0)
                {
                    ErrSC errmsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errmsg.msg);
                }
                else
                {
                    FinishTradingSC rsp = new FinishTradingSC();
                    KKProtocol.PBDeserialize<FinishTradingSC>(rsp, msgCntx.cmd);
                    FinishTradeListen(rsp);
                }
                break;
             }
             case KKNetworkProtocol.ProtocolId.E_RECEIVE_TRADE_MSG_1171:
             {
                if (msgCntx.code != 0)
                {
                    ErrSC errmsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errmsg.msg);
                }
                else
                {
                    TradingPostInfoSC instance = new TradingPostInfoSC();
                    KKProtocol.PBDeserialize<TradingPostInfoSC>(instance, msgCntx.cmd);
                    // Destroys the old platforms and clears the list first, because
                    // SetTradePostInfo appends new ones and indexes them from 0.
                    if (m_tradingList.Count > 0)
                    {
                        for (int i = 0; i < m_tradingList.Count; i++)
                        {
                            Destroy(m_tradingList[i]);
                        }
                        m_tradingList.Clear();
                    }
                    // Sorting before the rebuild places trades on platforms in order of ascending
                    // remaining time.
                    TradeStartSort(instance.trades);
                    SetTradePostInfo(instance);
                }
                break;
             }
             default:
                 break;
        }
    }

}
