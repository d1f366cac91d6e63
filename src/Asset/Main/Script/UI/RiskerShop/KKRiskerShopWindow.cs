/*
 * Runs a shop window that holds an adventurer shop panel and an honor shop panel, switched by two
 * toggles. Create and CreateArenaShop instantiate the same prefab and register it with the window
 * manager, and destroy it if registration fails. CreateArenaShop then switches the window to the
 * honor panel. While the window is enabled it listens on the shared network channel: a successful
 * buy reply (1122) marks the selected shop item as sold out, and a successful refresh reply (1123)
 * destroys every object in the three tracking lists. Awake sets the static instance reference and
 * OnDestroy clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using protocol;
using KKNetworkProtocol;
using LocalDataProto;



public class KKRiskerShopWindow : KKUIWindow
{
    [HideInInspector]
    public int m_riskerUpdatetime;

    [HideInInspector]
    public int m_updateNum;
    private int m_extraNum = 0;
    public GameObject m_closeRiskerShopPanelBtn;

    [HideInInspector]
    public int m_buyItemId;

    public LocalDataProto.KKLocalItemInfo m_receiveItem;

    public UIGrid m_whitePointNode;

    public GameObject m_whitePage;

    [HideInInspector]
    public List<GameObject> m_riskerItemList = new List<GameObject>();
    private List<GameObject> m_pagesNodeList = new List<GameObject>();
    private List<GameObject> m_whiteList = new List<GameObject>();
    private int count;

    public GameObject m_whiteBackground;

    private long prevTime;
    private float m_TimeGo = 0;

    private DateTime nextDayDate;
    private int countDown;

    private int m_vipremainTimes;

    private float m_lastTime;

    private float leftTime;
    public int m_costGoldNum;

    public GameObject m_vipEnterBtn;

    private static KKRiskerShopWindow m_self;
    /// <summary>
    /// Returns null when no window exists, because OnDestroy clears the reference.
    /// </summary>
    public static KKRiskerShopWindow GetInstance() {
        return m_self;
    }

    #region unity lifecycle func

    void OnDestroy()
    {
        m_self = null;
    }

    void Awake()
    {
        m_self = this;
    }
    void Start ()
    {
        UIEventListener.Get(m_closeRiskerShopPanelBtn).onClick = this.CloseRiskerShopListen;
        UIEventListener.Get(m_closeRiskerShopPanelBtn).onClickPlaySound = ClosePanelSound;
        // The VIP button opens the VIP shop window directly, and ShowVipShopBtn controls whether
        // the button is visible.
        UIEventListener.Get(m_vipEnterBtn).onClick = go => KKVipShopWindow.Create();
	}



    public KKHonorShopWindow m_arenaShopPanel;
    public GameObject m_riskerShopPanel;

    public UIToggle m_riskerToggle;
    public UIToggle m_arenaToggle;

    /// <summary>
    /// The button shows only for VIP level 1 and above, so a level of 0 hides it.
    /// </summary>
    public void ShowVipShopBtn()
    {
        if (KKPlayer.sharedInstance().GetVipLv() > 0)
        {
            m_vipEnterBtn.SetActive(true);
        }
        else
        {
            m_vipEnterBtn.SetActive(false);
        }
    }
    void ClosePanelSound(GameObject go)
    {
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_BUILDING_MENU_CLOSE);
    }
    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable means replies that arrive while the
    /// window is inactive are not processed.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    #endregion

    #region user action
    /// <summary>
    /// Sends a buy request for m_buyItemId only when KKItemDataMgr reports enough gold for
    /// m_costGoldNum, so both fields must be set before this is called. Otherwise nothing is sent.
    /// </summary>
    public void ConfirmItemListen()
    {
        if (KKItemDataMgr.IsCostGoldEnough(m_costGoldNum))
        {
            protocol.BuyItemCS cs = new BuyItemCS();
            cs.id = m_buyItemId;
            HttpMgr.HttpCmdRequest(ProtocolId.E_BUY_RISKER_ITEM_MSG_1122, cs);
        }
    }

    /// <summary>
    /// Destroys each object in the item, white and page lists, then empties all three lists so a
    /// later fill starts from zero.
    /// </summary>
    private void CleanData()
    {
        for (int i = 0; i < m_riskerItemList.Count; i++)
        {
            Destroy(m_riskerItemList[i]);
        }
        m_riskerItemList.Clear();
        for (int i = 0; i < m_whiteList.Count; i++)
        {
            Destroy(m_whiteList[i]);
        }
        m_whiteList.Clear();
        for (int i = 0; i < m_pagesNodeList.Count; i++)
        {
            Destroy(m_pagesNodeList[i]);
        }
        m_pagesNodeList.Clear();
    }

    /// <summary>
    /// Broadcasts false on the PvP currency channel, then closes the window through the window
    /// manager by its id.
    /// </summary>
    private void CloseRiskerShopListen(GameObject go)
    {
        Messenger.Broadcast<bool>(KKMacro.CST_SHOW_PVP_CURRENCY, false);
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_RISKERSHOP);
    }

    private void ExpendCrystalRefresh()
    {
        protocol.RefreshAdventurerShopCS cs = new RefreshAdventurerShopCS();
        HttpMgr.HttpCmdRequest(ProtocolId.E_UPDATE_ADVENTURE_SHOPPING_LIST_ITEM_1123, cs);
    }

    private void BuyVipJumpShop()
    {
        KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
        KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
    }

    #endregion
    public static void Create()
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("RiskerShop/RiskerShopWindow"));
        // Places the window 45 units below its parent's origin.
        go.transform.localPosition = new Vector3(0, -45, 0);
        // If the window manager refuses the window, the new instance is destroyed so that no
        // unregistered copy remains.
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_RISKERSHOP, go))
        {
            Destroy(go);
            return;
        }

    }
    public static void CreateArenaShop()
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("RiskerShop/RiskerShopWindow"));
        go.transform.localPosition = new Vector3(0, -45, 0);
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_RISKERSHOP, go))
        {
            Destroy(go);
            return;
        }
        // Activates the honor panel, hides the risker panel and sets the two toggles to match.
        go.GetComponent<KKRiskerShopWindow>().m_arenaShopPanel.gameObject.SetActive(true);
        go.GetComponent<KKRiskerShopWindow>().m_riskerShopPanel.SetActive(false);
        go.GetComponent<KKRiskerShopWindow>().m_riskerToggle.GetComponent<UIToggle>().value = false;
        go.GetComponent<KKRiskerShopWindow>().m_arenaToggle.GetComponent<UIToggle>().value = true;
    }

    private void BuyItemListen()
    {
        // Returns without changes when no shop item is selected.
        if (KKRiskerShopItem.m_staCurrSelectedItem == null)
        {
            return;
        }
        // Marks the selected item as sold out: it shows the item's empty marker, sets its amount
        // label and slot amount to 0, and sets m_isSellNull.
        KKRiskerShopItem.m_staCurrSelectedItem.GetComponent<KKRiskerShopItem>().m_sellNull.SetActive(true);
        KKRiskerShopItem.m_staCurrSelectedItem.GetComponent<KKRiskerShopItem>().m_itemAmountLabel.text = 0 + string.Empty;
        KKRiskerShopItem.m_staCurrSelectedItem.GetComponent<KKRiskerShopItem>().m_isSellNull = true;
        KKRiskerShopItem.m_staCurrSelectedItem.GetComponent<KKRiskerShopItem>().m_itemslot.UpdateSlotItemAmount(0);
    }

    /// <summary>
    /// Each reply is handled the same way: a non-zero code shows the server's error message in a
    /// popup, and only a code of 0 is deserialized and acted on.
    /// </summary>
    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_BUY_RISKER_ITEM_MSG_1122:
                if (msgCntx.code != 0)
                {
                    ErrSC errsc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errsc.msg);
                }
                else
                {
                    BuyItemSC data = new BuyItemSC();
                    KKProtocol.PBDeserialize(data, msgCntx.cmd);
                    BuyItemListen();
                }
                break;
            case ProtocolId.E_UPDATE_ADVENTURE_SHOPPING_LIST_ITEM_1123:
                if (msgCntx.code != 0)
                {
                    ErrSC errsc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errsc.msg);
                }
                else
                {
                    RefreshAdventurerShopSC data = new RefreshAdventurerShopSC();
                    KKProtocol.PBDeserialize(data, msgCntx.cmd);
                    CleanData();
                }
                break;
            case ProtocolId.E_RISKER_SHOP_MSG_1121:
                if (msgCntx.code != 0)
                {
                    ErrSC errsc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errsc.msg);
                }
                else
                {
                    AdventurerShopSC data = new AdventurerShopSC();
                    KKProtocol.PBDeserialize(data, msgCntx.cmd);
                }
                break;
        }
    }
}
