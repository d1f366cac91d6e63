/*
 * Shows a recharge gift activity with three reward tiers and lets the player claim each tier.
 * Enabling the window subscribes NetworkProc to network replies and, unless StartFromOther is set,
 * requests the activity list. The list reply is stored through DataInit and drawn by ShowWindow.
 * Each claim button sends a collect request carrying tier index 0, 1 or 2. A successful reply
 * marks that tier as claimed in m_data and redraws only that tier. A static m_self holds the live
 * instance from Awake until OnDestroy.
 */
using System;
using UnityEngine;
using protocol;

public class KKEveryPackageWindow : KKUIWindow
{
    #region viriable
    /// <summary>
    /// Day markers, where element i stands for day i+1. ShowDays sets the sprite and size only for
    /// the first dayTerms[1] of them and shows them; the rest keep their prefab state.
    /// </summary>
    public UISprite[] m_highLightDaySprite = new UISprite[7];

    /// <summary>
    /// Each parent holds at most one item slot, so the four entries cap how many awards a tier can
    /// show.
    /// </summary>
    public UnityEngine.GameObject[] m_oneDaySlotsParent = new UnityEngine.GameObject[4];
    public UnityEngine.GameObject[] m_threeDaySlotsParent = new UnityEngine.GameObject[4];
    public UnityEngine.GameObject[] m_fiveDaySlotsParent = new UnityEngine.GameObject[4];

    public UITexture m_bgTexture;

    public UILabel m_daysDes;
    public UILabel m_allCharageDes;
    public UILabel m_activityTimeDes;
    public UILabel m_detailDes;

    public UIButton m_oneDayGetGiftBtn;
    public UIButton m_threeDayGetGiftBtn;
    public UIButton m_fiveDayGetGiftBtn;

    public UILabel m_detailDes2;

    public GameObject m_closeBtn;
    public GameObject m_recharageBtn;

    public UILabel m_titleOne;
    public UILabel m_titleTwo;
    public UILabel m_titleThree;

    public UISprite m_oneDayGetGiftBg;
    public UISprite m_threeDayGetGiftBg;
    public UISprite m_fiveDayGetGiftBg;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null whenever no window exists.
    /// </summary>
    private static KKEveryPackageWindow m_self;
    /// <summary>
    /// Last activity list received. It stays null until a list reply arrives or DataInit is called,
    /// which is why each Show method checks it first.
    /// </summary>
    private DdGiftPackSC m_data;
    /// <summary>
    /// When true, OnEnable sends no list request, so the data must come in through DataInit and
    /// ShowWindow. Start resets it to false, so later enables fetch from the server again.
    /// </summary>
    [HideInInspector]
    public bool StartFromOther = false;

    public static KKEveryPackageWindow Instance
    {
        get
        {
            return m_self;
        }
    }
    #endregion

    /// <summary>
    /// Loads the prefab from Resources, creates an instance and registers it with the window
    /// manager under the every-package ID. If the manager refuses it, the object is destroyed. The
    /// component is still read from the instance afterwards.
    /// </summary>
    public static KKEveryPackageWindow CreateWindow()
    {
        KKEveryPackageWindow window = null;

        GameObject winGo = Instantiate(Resources.Load("EveryPackage/EveryPackageWindow")) as GameObject;
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_EVERYPACKAGE_WINDOW, winGo))
        {
            GameObject.Destroy(winGo);
        }
        window = winGo.GetComponent<KKEveryPackageWindow>();
        return window;
    }

    /// <summary>
    /// Binds all five buttons. Claims go to the three tier handlers, and close and recharge go to
    /// their own handlers.
    /// </summary>
    void Awake()
    {
        m_self = this;
        UIEventListener.Get(m_oneDayGetGiftBtn.gameObject).onClick = this.GetOndDayGift;
        UIEventListener.Get(m_threeDayGetGiftBtn.gameObject).onClick = this.GetThreeDayGift;
        UIEventListener.Get(m_fiveDayGetGiftBtn.gameObject).onClick = this.GetFiveDayGift;
        UIEventListener.Get(m_closeBtn).onClick = this.CloseWin;
        UIEventListener.Get(m_recharageBtn).onClick = this.GoRecharge;
    }

    /// <summary>
    /// Clears the static instance and the three claim-button handlers.
    /// </summary>
    void OnDestroy()
    {
        m_self = null;
        UIEventListener.Get(m_oneDayGetGiftBtn.gameObject).onClick = null;
        UIEventListener.Get(m_threeDayGetGiftBtn.gameObject).onClick = null;
        UIEventListener.Get(m_fiveDayGetGiftBtn.gameObject).onClick = null;
    }

    /// <summary>
    /// Start runs after the first OnEnable, so resetting StartFromOther here affects only later
    /// enables.
    /// </summary>
    void Start() 
    {
        ShowBg();
        StartFromOther = false;
    }

    /// <summary>
    /// The subscription is paired with the removal in OnDisable, so reopening the window never adds
    /// a second handler. The list request carries 0 as its payload.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        if (StartFromOther != true)
        {
            HttpMgr.HttpCmdRequest<int>(KKNetworkProtocol.ProtocolId.E_EVERYDAYGIFT_LIST_MSG_7112, 0, true);
        }
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    #region function

    /// <summary>
    /// Reads the background from a file. If loading returns null, the texture set in the prefab is
    /// kept.
    /// </summary>
    private void ShowBg()
    {
        Texture2D tex = KKFileUtils.CreateTextureFromFile("everypackage_bg.png");
        if (tex != null)
        {
            m_bgTexture.mainTexture = tex;
        }
    }

    private void ShowActivityTimeDes()
    {
        if (m_data != null)
        {
            m_activityTimeDes.text = string.Format(Localization.Get("ACTIVITY_TIME"), m_data.actTime);
        }
    }

    /// <summary>
    /// Both texts need two day terms, because DETAIL_DES_2 formats dayTerms[0] and dayTerms[1].
    /// With fewer than two terms, both labels are left unchanged.
    /// </summary>
    private void ShowDetailDes()
    {
        if (m_data != null && m_data.dayTerms.Count > 1)
        {
            string temp = string.Format(Localization.Get("DETAIL_DES_1"), m_data.minAmount);
            m_detailDes.text = temp;
            temp = string.Format(Localization.Get("DETAIL_DES_2"), m_data.dayTerms[0], m_data.dayTerms[1]);
            m_detailDes2.text = temp;
        }
    }

    /// <summary>
    /// Maps a tier's collect state onto its button and background. State 0 gives a gray, disabled
    /// button; state 1 gives an enabled claim button; state 2 gives a gray, disabled claimed
    /// button. Index 0, 1 or 2 picks the one-day, three-day or five-day background. For example,
    /// state 1 with index 2 enables the button and sets the five-day background to map_btn1. Any
    /// other state leaves the button untouched.
    /// </summary>
    private void ShowDayGiftBtn(UIButton button, int state,int index)
    {
        if (state == 0)
        {
            button.normalSprite = "EveryPk_GetGray";
            button.mSprite.MakePixelPerfect();
            button.isEnabled = false;
            if (index == 0)
            {
                this.m_oneDayGetGiftBg.spriteName = "CharageGray";
                this.m_oneDayGetGiftBg.MakePixelPerfect();
            }
            else if (index == 1)
            {
                this.m_threeDayGetGiftBg.spriteName = "CharageGray";
                this.m_threeDayGetGiftBg.MakePixelPerfect();
            }
            else if (index == 2)
            {
                this.m_fiveDayGetGiftBg.spriteName = "CharageGray";
                this.m_fiveDayGetGiftBg.MakePixelPerfect();
            }
        }
        else if (state == 1)
        {
            button.normalSprite = "EveryPK_Get";
            button.mSprite.MakePixelPerfect();
            if (index == 0)
            {
                this.m_oneDayGetGiftBg.spriteName = "map_btn1";
                this.m_oneDayGetGiftBg.MakePixelPerfect();
            }
            else if (index == 1)
            {
                this.m_threeDayGetGiftBg.spriteName = "map_btn1";
                this.m_threeDayGetGiftBg.MakePixelPerfect();
            }
            else if (index == 2)
            {
                this.m_fiveDayGetGiftBg.spriteName = "map_btn1";
                this.m_fiveDayGetGiftBg.MakePixelPerfect();
            }
            button.isEnabled = true;
        }
        else if (state == 2)
        {
            button.normalSprite = "EveryPk_HadGetGray";
            button.mSprite.MakePixelPerfect();
            button.isEnabled = false;
            if (index == 0)
            {
                this.m_oneDayGetGiftBg.spriteName = "CharageGray";
                this.m_oneDayGetGiftBg.MakePixelPerfect();
            }
            else if (index == 1)
            {
                this.m_threeDayGetGiftBg.spriteName = "CharageGray";
                this.m_threeDayGetGiftBg.MakePixelPerfect();
            }
            else if (index == 2)
            {
                this.m_fiveDayGetGiftBg.spriteName = "CharageGray";
                this.m_fiveDayGetGiftBg.MakePixelPerfect();
            }
        }
    }

    private void CloseWin(GameObject go)
    {
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_EVERYPACKAGE_WINDOW);
    }

    /// <summary>
    /// If the shop UI is already open, it calls DiamondGet on the shop manager instead of opening
    /// it again. Otherwise, when m_isOpenShop is 0, it sets m_isTopDiamond before ShowUI opens the
    /// shop. In every other case it shows the function-not-open popup.
    /// </summary>
    private void GoRecharge(GameObject go)
    {
        if (KKSingleton<KKUISystem>.Instance.openingUI.Contains("KKShop"))
        {
            KKSingleton<KKUISystem>.Instance.m_KKShopMgr.DiamondGet();
        }
        else if (KKFunctionOpen.GetInstance().m_isOpenShop == 0)
        {
            KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
            KKSingleton<KKUISystem>.Instance.ShowUI("KKShop"); 
        }
        else
            KKPopupWindow.ShowPopupWindow(Localization.Get("FUNCTION_NOTOPEN"));
    }

    /// <summary>
    /// The three claim handlers differ only in the index they send. The index in the reply decides
    /// which tier NetworkProc redraws.
    /// </summary>
    private void GetOndDayGift(GameObject go)
    {
        DdGiftPackCollectCS data = new DdGiftPackCollectCS();
        data.index = 0;
        HttpMgr.HttpCmdRequest<DdGiftPackCollectCS>(KKNetworkProtocol.ProtocolId.E_EVERYDAYGIFT_GIFT_MSG_7113, data, true);
    }

    private void GetThreeDayGift(GameObject go)
    {
        DdGiftPackCollectCS data = new DdGiftPackCollectCS();
        data.index = 1;
        HttpMgr.HttpCmdRequest<DdGiftPackCollectCS>(KKNetworkProtocol.ProtocolId.E_EVERYDAYGIFT_GIFT_MSG_7113, data, true);
    }

    private void GetFiveDayGift(GameObject go)
    {
        DdGiftPackCollectCS data = new DdGiftPackCollectCS();
        data.index = 2;
        HttpMgr.HttpCmdRequest<DdGiftPackCollectCS>(KKNetworkProtocol.ProtocolId.E_EVERYDAYGIFT_GIFT_MSG_7113, data, true);
    }

    /// <summary>
    /// Draws tier 0. The loop stops at whichever is smaller, the slot count or the award count: six
    /// awards fill four slots, and two awards leave slots 2 and 3 empty. A parent that already has
    /// a slot is skipped, so redrawing after a claim adds no duplicate items, but the existing item
    /// is not refreshed either.
    /// </summary>
    private void ShowOneDayContent()
    {
        if (m_data != null)
        {
            if (m_data.packInfo.Count <= 0)
            {
                return;
            }
            DdPackInfo infoList = m_data.packInfo[0];
            if (infoList.award.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < m_oneDaySlotsParent.Length && i < infoList.award.Count; ++i)
            {
                var pro_slot = m_oneDaySlotsParent[i].GetComponentInChildren<KKUIItemReviewSlot>();
                if (pro_slot != null) continue;
                pro_slot = KKUIItemReviewSlot.Create(m_oneDaySlotsParent[i].transform, Vector3.zero, false, infoList.award[i]);
                pro_slot.GetIconSetCS().m_amountLabel.enabled = true;
            }
            ShowDayGiftBtn(m_oneDayGetGiftBtn, (int)infoList.collectState,0);
        }
    }

    /// <summary>
    /// Same as the one-day tier, using packInfo[1]. Its title takes the day-count word for
    /// dayTerms[0].
    /// </summary>
    private void ShowThreeDayContent()
    {

        if (m_data != null)
        {
            if (m_data.packInfo.Count <= 0)
            {
                return;
            }
            DdPackInfo infoList = m_data.packInfo[1];
            if (infoList.award.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < m_threeDaySlotsParent.Length && i < infoList.award.Count; ++i)
            {
                var pro_slot = m_threeDaySlotsParent[i].GetComponentInChildren<KKUIItemReviewSlot>();
                if (pro_slot != null) continue;
                pro_slot = KKUIItemReviewSlot.Create(m_threeDaySlotsParent[i].transform, Vector3.zero, false, infoList.award[i]);
                pro_slot.GetIconSetCS().m_amountLabel.enabled = true;
            }
            ShowDayGiftBtn(m_threeDayGetGiftBtn, (int)infoList.collectState,1);
            m_titleTwo.text = string.Format(Localization.Get("TITLE_2"), GetChineseNumberWord(m_data.dayTerms[0]));
        }
    }

    /// <summary>
    /// Same as the one-day tier, using packInfo[2]. Its title uses the same TITLE_2 key with the
    /// word for dayTerms[1].
    /// </summary>
    private void ShowFiveDayContent()
    {
        if (m_data != null)
        {
            if (m_data.packInfo.Count <= 0)
            {
                return;
            }
            DdPackInfo infoList = m_data.packInfo[2];
            if (infoList.award.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < m_fiveDaySlotsParent.Length && i < infoList.award.Count; ++i)
            {
                var pro_slot = m_fiveDaySlotsParent[i].GetComponentInChildren<KKUIItemReviewSlot>();
                if (pro_slot != null) continue;
                pro_slot = KKUIItemReviewSlot.Create(m_fiveDaySlotsParent[i].transform, Vector3.zero, false, infoList.award[i]);
                pro_slot.GetIconSetCS().m_amountLabel.enabled = true;
            }
            ShowDayGiftBtn(m_fiveDayGetGiftBtn, (int)infoList.collectState,2);
            m_titleThree.text = string.Format(Localization.Get("TITLE_2"), GetChineseNumberWord(m_data.dayTerms[1]));
        }
    }

    /// <summary>
    /// The number of markers drawn is dayTerms[1], or 0 when there are fewer than two terms. Day
    /// i+1 is filled when rechargeCount is at least i+1. It is drawn at 45x45 when it equals either
    /// term and at 30x30 otherwise. For example, with terms [3,5] and rechargeCount 2, markers 0–4
    /// are shown: 0 and 1 use pm_ball_01, 2 to 4 use pm_ball_02, and markers 2 and 4 are enlarged.
    /// </summary>
    private void ShowDays()
    {
        if (m_data != null && m_data.rechargeDays != null)
        {
            int targetDayNum = m_data.dayTerms.Count > 1 ? m_data.dayTerms[1] : 0;
            for (int i = 0; i < targetDayNum; ++i)
            {
                if (m_data.rechargeCount >= i + 1)
                {
                    m_highLightDaySprite[i].spriteName = "pm_ball_01";
                }
                else 
                {
                    m_highLightDaySprite[i].spriteName = "pm_ball_02";
                }
                if (m_data.dayTerms[0] == i + 1 || m_data.dayTerms[1] == i + 1)
                {
                    m_highLightDaySprite[i].SetDimensions(45, 45);
                }
                else
                {
                    m_highLightDaySprite[i].SetDimensions(30, 30);
                }
                m_highLightDaySprite[i].gameObject.SetActive(true);
            }
        }
    }

    private void RefreshData()
    {
    }

    /// <summary>
    /// Receives every network reply and acts only on the two gift messages. A nonzero code shows
    /// the error text for that command.
    /// </summary>
    private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_EVERYDAYGIFT_GIFT_MSG_7113:
                {
                    if (msgCntx.code != 0)
                    {
                        var errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errMsg.msg);
                    }
                    else
                    {
                        // After a successful claim, the tier is set to state 2 locally instead of
                        // fetching the list again. Only the claimed tier is redrawn.
                        DdGiftPackCollectSC collectSC = new DdGiftPackCollectSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize(collectSC, msgCntx.cmd);
                        m_data.packInfo[collectSC.index].collectState = 2;
                        if (collectSC.index == 0)
                        {
                            ShowOneDayContent();
                        }
                        else if (collectSC.index == 1)
                        {
                            ShowThreeDayContent();
                        }
                        else if (collectSC.index == 2)
                        {
                            ShowFiveDayContent();
                        }
                    }
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_EVERYDAYGIFT_LIST_MSG_7112:
                {
                    if (msgCntx.code != 0)
                    {
                        var errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errMsg.msg);
                    }
                    else
                    {
                        // A list reply replaces m_data and redraws the whole window.
                        DdGiftPackSC dataSC = new DdGiftPackSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize(dataSC, msgCntx.cmd);
                        DataInit(dataSC);
                        ShowWindow();
                    }
                }
                break;
            default:
                break;
        }
    }

    private void ShowHaveRechargeDays()
    {
        if (m_data != null)
        {
            m_daysDes.text = string.Format(Localization.Get("HAD_RECHAGE"), m_data.rechargeCount);
        }
    }

    private void ShowOneDayALlCharges()
    {
        if (m_data != null)
        {
            m_allCharageDes.text = string.Format(Localization.Get("DAY_ALL_RECHARAGE"), m_data.tdRechargeNum);
        }
    }

    /// <summary>
    /// Returns the localized word for 1 to 7 and string.Empty for any other value, in which case
    /// the title is formatted with an empty word.
    /// </summary>
    private string GetChineseNumberWord(int number)
    {
        switch (number)
        { 
            case 1:
                return Localization.Get("ONE");
            case 2:
                return Localization.Get("TWO");
            case 3:
                return Localization.Get("THREE");
            case 4:
                return Localization.Get("FOUR");
            case 5:
                return Localization.Get("FIVE");
            case 6:
                return Localization.Get("SIX");
            case 7:
                return Localization.Get("SEVEN");
            default:
                return string.Empty;
        }
    }

    #endregion

    #region interface

    /// <summary>
    /// Redraws every section from m_data. Each helper checks for missing data itself, so calling
    /// this before any data has arrived changes nothing.
    /// </summary>
    public void ShowWindow()
    {
        ShowHaveRechargeDays();
        ShowOneDayALlCharges();
        ShowDays();
        ShowDetailDes();
        ShowActivityTimeDes();
        ShowOneDayContent();
        ShowThreeDayContent();
        ShowFiveDayContent();
    }

    /// <summary>
    /// Stores the reference only. ShowWindow must be called afterwards for the change to appear.
    /// </summary>
    public void DataInit(DdGiftPackSC data)
    {
        m_data = data; 
    }
    #endregion
}
