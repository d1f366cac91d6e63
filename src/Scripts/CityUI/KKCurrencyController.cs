/*
 * Keeps the city screen's currency bar in step with the player's totals and runs the local
 * action-power regeneration timer. Awake fills the labels, subscribes to messenger events and
 * sends two requests for action-power data; the replies come back through NetworkProc, which
 * stores server values in the static ActionPowerCntx. UpdateCurrencyById redraws one label per
 * change event, and ApCountDownProc counts down in real time, credits recovered points and stops
 * once the total goes above the cap. The purchase paths for action power, ore and crystal open
 * confirmation windows whose callbacks either send purchase requests or open the shop.
 */
using System.Collections;
using protocol;
using UnityEngine;
using System;
using System.Collections.Generic;

public class KKCurrencyController : MonoBehaviour
{
    #region Public classes

    /// <summary>
    /// Server-supplied action-power state. It is held in a static field, so it outlives any one
    /// controller and a recreated panel carries on the same countdown.
    /// </summary>
    public class ActionPowerCntx
    {
        public int m_currAp;
        /// <summary>
        /// Seconds left until the next point, measured from m_lastRealTime; zero or less makes
        /// ApCountDownProc reload it from the level's recovery time.
        /// </summary>
        public float m_countDownTime;
        public int m_maxAp;
        public int m_sellingApAmount;
        public int m_needCrystal;
        public int m_leftBuyTime;
        /// <summary>
        /// Time.realtimeSinceStartup at which the current countdown started; 0 is read as "not set
        /// yet" and replaced with the current time.
        /// </summary>
        public float m_lastRealTime;
    }

    #endregion

    #region Members
    /// <summary>
    /// Shared by every instance and never reset in OnDestroy, so time that passes while the panel
    /// is gone is still counted on the next run.
    /// </summary>
    public static ActionPowerCntx m_actionPowerCntx = new ActionPowerCntx();
    public UILabel m_goldLabel = null;
    public UILabel m_crystalLabel = null;
    public UILabel m_apLabel = null;
    public UILabel m_oreLabel = null;
    public UILabel m_honorLabel = null;
    public UILabel m_starClasticLabel = null;
    public UILabel m_apCountDownLabel = null;
    public UILabel m_friendNumLabel = null;
    public UILabel m_pvpBookNumLabel = null;
    public UILabel m_realPvpNumLabel = null;

    public GameObject m_addGoldBtn = null;
    public GameObject m_addCrystalBtn = null;
    public GameObject m_addApBtn = null;
    public GameObject m_addOreBtn = null;
    public GameObject m_oreBarSet = null;
    public GameObject m_honorBarSet = null;
    public GameObject m_starClasticBarSet = null;
    public GameObject m_friendNumBarset = null;
    public GameObject m_pvpBookSet = null;
    public GameObject m_apSet = null;
    public GameObject m_realPvpSet = null;
    /// <summary>
    /// Ore value the label shows now; LerpNum animates from here and updates it each frame, so a
    /// later animation starts from what is on screen.
    /// </summary>
    private int m_startOreNum = 0;
    /// <summary>
    /// True while ApCountDownProc runs; the start paths check it so that only one countdown runs at
    /// a time.
    /// </summary>
    private bool m_isApCountDown = false;
    private static KKCurrencyController m_self;
    private Camera m_camera = null;

    #endregion

    #region Life cycle

    void Awake()
    {
        // Seeds the cap from local level data so the first label reads "ap/max"; the
        // E_GET_AP_DATA_9101 reply overwrites it with the server's value.
        m_actionPowerCntx.m_maxAp = KKUserDataMgr.SharedInstance().GetCurrLvMaxAp(KKPlayer.sharedInstance().GetLv());

        UpdateAllCurrency();

        Messenger.AddListener<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, UpdateCurrencyById);
        Messenger.AddListener<bool>(KKMacro.CST_SHOW_HONOR_CURRENCY, ShowHonorCurrency);
        Messenger.AddListener<bool>(KKMacro.CST_SHOW_STAR_CLASTIC_CURRENCY, ShowStarClasticCurrency);
        Messenger.AddListener<bool>(KKMacro.CST_SHOW_PVP_CURRENCY, ShowPvpCurrency);

        Messenger.AddListener(KKMacro.CST_SHOW_BUY_AP_WINDOW, ShowBuyApWindow);
        Messenger.AddListener(KKMacro.CST_SHOW_BUY_ORE_WINDOW, ShowBuyOrePanel);
        Messenger.AddListener<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, HidePanel);

        Messenger.AddListener<bool>(KKMacro.CAST_SHOW_REAL_PVP_SHOP, ShowRealPvpCurrency);

        UIEventListener.Get(m_addGoldBtn).onClick = OnClickBuyGoldBtn;
        UIEventListener.Get(m_addCrystalBtn).onClick = OnClickBuyDiamondBtn;
        UIEventListener.Get(m_addApBtn).onClick = OnClickBuyApBtn;
        UIEventListener.Get(m_addOreBtn).onClick = OnClickAddOreBtn;

        // Registered before the two requests below are sent, so their replies have a handler.
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(
            KKMacro.CST_NETWORK_CMD, NetworkProc);

        GetActionPowerCS msg = new GetActionPowerCS();
        HttpMgr.HttpCmdRequest(KKNetworkProtocol.ProtocolId.E_GET_AP_DATA_9101, msg,false);

        GetBugPowerInfoCS bug = new GetBugPowerInfoCS();
        HttpMgr.HttpCmdRequest(KKNetworkProtocol.ProtocolId.E_RECHARGE_GETTILI_MSG_7104, bug, false);
        // Cleared until the countdown coroutine writes a time into it.
        m_apCountDownLabel.text = string.Empty;

        m_camera = transform.root.GetComponentInChildren<Camera>();
        KKAppManager.SetCameraViewportRect(m_camera);

        Messenger.AddListener(KKMacro.CST_BATTLE_OPEN_SCENE, DoOpenBattleSceneEvent);
        Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, DoCloseBattleSceneEvent);

        // Set last, once all setup in Awake has run.
        m_self = this;
    }

    public static KKCurrencyController GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKCurrencyController();
        }
        return m_self;
    }

    void Start ()
    {
	    // Starts regeneration only when below the cap and when no countdown is already running
	    // from an earlier call.
	    if ((KKPlayer.sharedInstance().GetAp() < m_actionPowerCntx.m_maxAp) &&(!m_isApCountDown))
	    {
            // Started by name so that StopCoroutine("ApCountDownProc") in UpdateCurrencyById can
            // stop it.
            StartCoroutine("ApCountDownProc");
	    }
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, UpdateCurrencyById);

        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(
            KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener<bool>(KKMacro.CST_SHOW_HONOR_CURRENCY, ShowHonorCurrency);
        Messenger.RemoveListener<bool>(KKMacro.CST_SHOW_STAR_CLASTIC_CURRENCY, ShowStarClasticCurrency);
        Messenger.RemoveListener(KKMacro.CST_SHOW_BUY_AP_WINDOW, ShowBuyApWindow);
        Messenger.RemoveListener<bool>(KKMacro.CST_HIDE_CURRENCY_PANEL, HidePanel);
        Messenger.RemoveListener(KKMacro.CST_SHOW_BUY_ORE_WINDOW, ShowBuyOrePanel);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_OPEN_SCENE, DoOpenBattleSceneEvent);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, DoCloseBattleSceneEvent);
        Messenger.RemoveListener<bool>(KKMacro.CST_SHOW_PVP_CURRENCY, ShowPvpCurrency);
        Messenger.RemoveListener<bool>(KKMacro.CAST_SHOW_REAL_PVP_SHOP, ShowRealPvpCurrency);

        // Clears the static reference so GetInstance does not hand out a destroyed controller.
        m_self = null;
    }

    void DoOpenBattleSceneEvent()
    {
        m_camera.enabled = false;
    }

    void DoCloseBattleSceneEvent()
    {
        m_camera.enabled = true;
    }

    #endregion

    #region Public methods
    private void HidePanel(bool isHide)
    {
        // Deactivating the GameObject also stops its coroutines in Unity, which is why the
        // countdown flag is cleared when hiding: the next show can then start a fresh countdown.
        gameObject.SetActive(!isHide);
        if (isHide)
        {
            m_isApCountDown = false;
        }
        else if ((KKPlayer.sharedInstance().GetAp() < m_actionPowerCntx.m_maxAp) && (!m_isApCountDown))
        {
            StartCoroutine("ApCountDownProc");
        }
    }

    /// <summary>
    /// Picks one of three prompts: a purchase confirmation while buys remain, a recharge offer when
    /// none remain and VIP is below the highest level, otherwise a notice that no buys are left.
    /// </summary>
    public void ShowBuyApWindow()
    {
        if (m_actionPowerCntx.m_leftBuyTime > 0) //购买剩余次数大于0
        {
            // Fills the content with crystal cost, points gained and buys left, in that order,
            // from the 7104 reply; confirming sends BuyApReq.
            KKQueryWindow.ShowQueryWindow(Localization.Get("AP_BUY_TITLE"),
                string.Format(Localization.Get("AP_BUY_CONTENT"), m_actionPowerCntx.m_needCrystal, 
                m_actionPowerCntx.m_sellingApAmount, m_actionPowerCntx.m_leftBuyTime), Localization.Get("BUY"), null,
                new Callback(BuyApReq), null);
        }
        else if (KKPlayer.sharedInstance().GetVipLv() < KKVipLocalDataMgr.GetInstance().GetMaxVipLv())  //没有购买次数，而且当前vip等级小于最高vip等级
        {
            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"),
                Localization.Get("AP_BUY_RECHARGE_TIP"), null, null,
                new Callback(GotoRechargeWindow), null);
        }
        else  //没有购买次数，而且是最高vip等级
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("AP_BUY_NO_BUY_TIME"));
        }
    }
    #endregion

    #region Btn callbacks
    public void OnClickBuyGoldBtn(GameObject obj)
    {
        KKBuyGoldWindow._Create();
    }

    void OnClickBuyDiamondBtn(GameObject obj)
    {
        GotoRechargeWindow();
    }
    /// <summary>
    /// If the shop is already open it only switches to its diamond section; otherwise it opens the
    /// shop with the diamond flag set when m_isOpenShop is 0, else it shows the feature-locked
    /// popup.
    /// </summary>
    private void GotoRechargeWindow()
    {
        if (KKSingleton<KKUISystem>.Instance.openingUI.Contains("KKShop"))
            KKSingleton<KKUISystem>.Instance.m_KKShopMgr.DiamondGet();
        else if (KKFunctionOpen.GetInstance().m_isOpenShop == 0)
        {
            KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
            KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
        }
        else //商店功能没有开启
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FUNCTION_NOTOPEN"));
        }
    }
    void OnClickBuyApBtn(GameObject obj)
    {
        ShowBuyApWindow();
    }

    void BuyApReq()
    {
        // The reply arrives as E_RECHARGE_PHYSICAL_MSG_7103 in NetworkProc, which updates the
        // current action power and the buys left.
        HttpMgr.HttpCmdRequest(KKNetworkProtocol.ProtocolId.E_RECHARGE_PHYSICAL_MSG_7103, 0, true);
    }

    void OnClickAddOreBtn(GameObject go)
    {
        ShowBuyOrePanel();
    }

    /// <summary>
    /// Price and amount are looked up for the next purchase, buyedTimes + 1. For example, with 2
    /// buys done out of 5, leftTimes is 3 and the third purchase's cost is shown.
    /// </summary>
    private void ShowBuyOrePanel()
    {
        int buyedTimes = KKMineralData.ShareInstance().m_buyedOreTimes;
        int userVip = KKPlayer.sharedInstance().GetVipLv();
        int vipPri = KKVipLocalDataMgr.GetInstance().VipPrivilegeId(userVip);
        int totalTimes = KKVipLocalDataMgr.GetInstance().RefreshNum(vipPri, 11);
        int leftTimes = totalTimes - buyedTimes;
        int expendCry = KKVipLocalDataMgr.GetInstance().BuyOreExpendCry(buyedTimes + 1);
        int buynum = KKVipLocalDataMgr.GetInstance().BuyOreNum(buyedTimes + 1);

        // Checked before leftTimes, so a player short of crystal gets the recharge prompt even
        // when no ore buys remain.
        if (KKPlayer.sharedInstance().GetCrystal() < expendCry)
        {
            KKQueryWindow.ShowQueryWindow(Localization.Get("ORE_BUY_TIPS"), 
                string.Format(Localization.Get("NEED_CRYSTAL_BUY_ORE"), expendCry, buynum),
                Localization.Get("YES"), Localization.Get("NO"), new Callback(ConfirmBuyCry), null, false);
            return;
        }

        if (leftTimes > 0)
        {
            KKQueryWindow.ShowQueryWindow(Localization.Get("ORE_BUY_TIPS"),
                string.Format(Localization.Get("ORE_BUY"), expendCry, buynum, leftTimes),
                Localization.Get("YES"), Localization.Get("NO"), new Callback(ConfirmBuyOre), null, false);
        }
        else //没有购买次数
        {
            // With no buys left, players below VIP 15 are offered the shop; others only see the
            // no-buys notice.
            if (KKPlayer.sharedInstance().GetVipLv() < 15) //vip等级小于15
            {
                KKQueryWindow.ShowQueryWindow(Localization.Get("ORE_BUY_TIPS"), 
                    string.Format(Localization.Get("ORE_BUY_RECHARGE_TIP")),
                    Localization.Get("YES"), Localization.Get("NO"), new Callback(ConfirmBuyCry), null, false);
            }
            else //已满vip等级
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("AP_BUY_NO_BUY_TIME"));
            }
        }
    }

    void ConfirmBuyCry()
    {
        KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
        KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
    }

    void ConfirmBuyOre()
    {
        buyMineralCS cs = new buyMineralCS();
        // Only a failed reply is handled in NetworkProc; a successful one shows nothing here.
        HttpMgr.HttpCmdRequest(KKNetworkProtocol.ProtocolId.E_BUY_ORE_MSG_1163, cs, true);
    }
    #endregion
    #region private methods
    /// <summary>
    /// Refreshes gold, crystal, action power and ore together and resets the ore animation baseline
    /// to the current total.
    /// </summary>
    private void UpdateAllCurrency()
    {
        m_goldLabel.text = KKPlayer.sharedInstance().GetGold().ToString();
        m_crystalLabel.text = KKPlayer.sharedInstance().GetCrystal().ToString();
        m_apLabel.text = string.Format("{0}/{1}", KKPlayer.sharedInstance().GetAp(), m_actionPowerCntx.m_maxAp);
        m_oreLabel.text = KKPlayer.sharedInstance().GetCityOre().ToString();
        // Sets the baseline directly so the next ore change animates from this value and not from
        // an older one.
        m_startOreNum = KKPlayer.sharedInstance().GetCityOre();
    }

    /// <summary>
    /// Redraws only the label for the changed item; items with no case here are ignored.
    /// </summary>
    private void UpdateCurrencyById(KKItem.ID id, int lastValue)
    {
        switch (id)
        {
            case KKItem.ID.E_GOLD:
                m_goldLabel.text = KKPlayer.sharedInstance().GetGold().ToString();
                break;
            case KKItem.ID.E_CRYSTAL:
                m_crystalLabel.text = KKPlayer.sharedInstance().GetCrystal().ToString();
                break;
            case KKItem.ID.E_ACTION_POWER:
                m_apLabel.text = string.Format("{0}/{1}", KKPlayer.sharedInstance().GetAp(), m_actionPowerCntx.m_maxAp);
                // Below the cap a countdown is started unless one is already running; at or above
                // it the countdown is stopped, cleared and marked idle.
                if (KKPlayer.sharedInstance().GetAp() < m_actionPowerCntx.m_maxAp)
                {
                    if(!m_isApCountDown)
                    {
                        StartCoroutine("ApCountDownProc");
                    }
                    
                }
                else
                {
                    StopCoroutine("ApCountDownProc");
                    m_apCountDownLabel.text = string.Empty;
                    m_isApCountDown = false;
                }
                break;

            case KKItem.ID.E_CITY_ORE:

                // Deferred by 0.6 s, then DelayLerpNum animates over 0.5 s from the shown value to
                // the new total.
                Invoke("DelayLerpNum", 0.6f);
                break;
            case KKItem.ID.E_STAR_CLASTIC:
                m_starClasticLabel.text = KKPlayer.sharedInstance().GetStarClastic().ToString();
                break;
            case KKItem.ID.E_FRINDSHIP:
                m_friendNumLabel.text = KKPlayer.sharedInstance().GetFriendShip().ToString();
                break;
            case KKItem.ID.E_PVP_BOOK:
                m_pvpBookNumLabel.text = KKPlayer.sharedInstance().GetPvpBook().ToString();
                break;
            case KKItem.ID.E_REAL_PVP_REWARD:
                m_realPvpNumLabel.text = KKPlayer.sharedInstance().GetRealPvpMedal().ToString();
                break;
            default:
                break;
        }
    }

    private void DelayLerpNum()
    {
        StartCoroutine(LerpNum(m_startOreNum, KKPlayer.sharedInstance().GetCityOre(), 0.5f));
    }

    /// <summary>
    /// Moves the shown number linearly from firstNum to lastNum over time seconds. Example: 100 to
    /// 200 over 0.5 s gives speed 200 per second, about 3.3 per frame at 60 fps, ending after about
    /// 30 frames; equal values stop on the first frame.
    /// </summary>
    IEnumerator LerpNum(int firstNum, int lastNum, float time)
    {
        bool Move = true;
        double speed = (lastNum - firstNum) / time;
        double curNum = firstNum;
        
        while (Move)
        {
            curNum += speed * Time.deltaTime;
            // The direction test lets one check cover both rising and falling totals; the value is
            // clamped to lastNum so the label never goes past the target.
            if ((speed >= 0 && curNum >= lastNum) || (speed < 0 && curNum <= lastNum))
            {
                curNum = lastNum;
                Move = false;
            }

            m_oreLabel.text = ((int)curNum).ToString();
            m_startOreNum = (int)curNum;
            yield return null;
        }
    }

    /// <summary>
    /// Swaps the ore bar for the honor bar and back; honor is read from the player only when shown.
    /// </summary>
    private void ShowHonorCurrency(bool isShow)
    {
        if (isShow)
        {
            m_oreBarSet.SetActive(false);
            m_honorBarSet.SetActive(true);
            m_honorLabel.text = KKPlayer.sharedInstance().GetHonorEle().ToString();
        }
        else
        {
            m_oreBarSet.SetActive(true);
            m_honorBarSet.SetActive(false);
        }
    }

    /// <summary>
    /// The AP slot holds one of four displays; showing a mode turns on its set and hides the other
    /// three, and hiding restores the AP set.
    /// </summary>
    private void ShowRealPvpCurrency(bool isShow)
    {
        if (isShow)
        {
            m_apSet.SetActive(false);
            m_pvpBookSet.SetActive(false);
            m_starClasticBarSet.SetActive(false);
            m_realPvpSet.SetActive(true);
            m_realPvpNumLabel.text = KKPlayer.sharedInstance().GetRealPvpMedal().ToString();
        }
        else
        {
            m_apSet.SetActive(true);
            m_pvpBookSet.SetActive(false);
            m_starClasticBarSet.SetActive(false);
            m_realPvpSet.SetActive(false);
        }
    }

    private void ShowPvpCurrency(bool isShow)
    {
        if (isShow)
        {
            m_apSet.SetActive(false);
            m_pvpBookSet.SetActive(true);
            m_starClasticBarSet.SetActive(false);
            m_realPvpSet.SetActive(false);
            m_pvpBookNumLabel.text = KKPlayer.sharedInstance().GetPvpBook().ToString();
        }
        else
        {
            m_apSet.SetActive(true);
            m_pvpBookSet.SetActive(false);
            m_starClasticBarSet.SetActive(false);
            m_realPvpSet.SetActive(false);
        }
    }

    private void ShowStarClasticCurrency(bool isShow)
    {
        if (isShow)
        {
            m_apSet.SetActive(false);
            m_pvpBookSet.SetActive(false);
            m_starClasticBarSet.SetActive(true);
            m_realPvpSet.SetActive(false);
            m_starClasticLabel.text = KKPlayer.sharedInstance().GetStarClastic().ToString();
        }
        else
        {
            m_apSet.SetActive(true);
            m_pvpBookSet.SetActive(false);
            m_starClasticBarSet.SetActive(false);
            m_realPvpSet.SetActive(false);
        }
    }

    private void ShowFriendNumCurrency(bool isShow)
    {
        if (isShow)
        {
            m_oreBarSet.SetActive(false);
            m_friendNumBarset.SetActive(true);
            m_friendNumLabel.text = KKPlayer.sharedInstance().GetFriendShip().ToString();
        }
        else
        {
            m_oreBarSet.SetActive(true);
            m_friendNumBarset.SetActive(false);
        }
    }

    /// <summary>
    /// Runs each frame until the cap is passed or the recovery time is zero. While time remains it
    /// shows mm:ss; once the countdown expires it counts how many points were earned since
    /// m_lastRealTime, adds them and sets the time to the next point.
    /// </summary>
    private IEnumerator ApCountDownProc()
    {
        float elapsedTime = 0f;
        float leftTime = 0f;

        m_isApCountDown = true;
        
        // A non-zero value left from the server reply or an earlier run is kept, so the countdown
        // resumes instead of starting over.
        if (m_actionPowerCntx.m_countDownTime <= 0f)
        {
            m_actionPowerCntx.m_countDownTime = KKUserDataMgr.SharedInstance().GetApRecoverTime(KKPlayer.sharedInstance().GetLv());
        }

        while (true)
        {
            if (m_actionPowerCntx.m_lastRealTime == 0f)
            {
                m_actionPowerCntx.m_lastRealTime = Time.realtimeSinceStartup;
            }

            elapsedTime = Time.realtimeSinceStartup - m_actionPowerCntx.m_lastRealTime;
            if (elapsedTime < m_actionPowerCntx.m_countDownTime)
            {
                leftTime = m_actionPowerCntx.m_countDownTime - elapsedTime;
                // Minutes and seconds of the whole seconds left, e.g. 125.7 s gives "02:05".
                m_apCountDownLabel.text = string.Format("{0:D2}:{1:D2}", (int) leftTime/60, (int) leftTime%60);
            }
            else
            {
                // The new reference is now; the leftover time computed below is folded into
                // m_countDownTime.
                m_actionPowerCntx.m_lastRealTime = Time.realtimeSinceStartup;
                int count = 0;
                int recoverTime = KKUserDataMgr.SharedInstance().GetApRecoverTime(KKPlayer.sharedInstance().GetLv());

                // A zero recovery time would make the loop below never end, so the coroutine exits
                // instead.
                if (recoverTime == 0)
                {
                    Debug.LogError("!!!  if (recoverTime == 0)");
                    break;
                }

                // Example: countdown 100, recovery 300, elapsed 750. Passes take 100, 300, then
                // 300, leaving 50 and count 3; since 50 is under 300, the next countdown becomes
                // 300 - 50 = 250.
                float left = elapsedTime;
                do
                {
                    if (left >= m_actionPowerCntx.m_countDownTime)
                    {
                        ++count;
                        left -= m_actionPowerCntx.m_countDownTime;
                        if (left < recoverTime)
                        {
                            // A leftover below one second is dropped and a full recovery period is
                            // used.
                            if (left >= 1)
                            {
                                m_actionPowerCntx.m_countDownTime = recoverTime - left;
                            }
                            else
                            {
                                m_actionPowerCntx.m_countDownTime = recoverTime;
                            }
                            break;
                        }
                    }

                    // After the first countdown, each further point needs a full recovery period.
                    m_actionPowerCntx.m_countDownTime = recoverTime;
                }
                while (left >= m_actionPowerCntx.m_countDownTime);

                KKPlayer.sharedInstance().AddAp(count);

                // Ends the countdown only when the total is above the cap after clamping; a total
                // exactly at the cap does not end it here.
                if (KKPlayer.sharedInstance().GetAp() > m_actionPowerCntx.m_maxAp)
                {
                    KKPlayer.sharedInstance().SetAp(m_actionPowerCntx.m_maxAp);
                    break;
                }
            }

            yield return null;
        }

        m_apCountDownLabel.text = string.Empty;
        m_isApCountDown = false;
    }

    /// <summary>
    /// Routes network replies by protocol id; any non-zero code shows the server's error text and
    /// leaves the local state as it was.
    /// </summary>
    private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_PHYSICAL_MSG_7103:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    BugPowerSC msg = new BugPowerSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize(msg, msgCntx.cmd);
                    // Stores the post-purchase values from the reply; the AP label is not redrawn
                    // in this case.
                    m_actionPowerCntx.m_currAp = msg.nowPower;
                    m_actionPowerCntx.m_leftBuyTime = msg.buyCount;
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_RECHARGE_GETTILI_MSG_7104:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    GetBugPowerInfoSC msg = new GetBugPowerInfoSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize(msg, msgCntx.cmd);
                    // These three values fill the purchase prompt in ShowBuyApWindow, so it shows
                    // zeros until this reply has arrived.
                    m_actionPowerCntx.m_leftBuyTime = msg.buyCount;
                    m_actionPowerCntx.m_needCrystal = msg.needCrystal;
                    m_actionPowerCntx.m_sellingApAmount = msg.addPower;
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_GET_AP_DATA_9101:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                else
                {
                    GetActionPowerSC msg = new GetActionPowerSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize(msg, msgCntx.cmd);
                    m_actionPowerCntx.m_currAp = msg.power;
                    // The server countdown plus 5 seconds, restarted from now by the next line;
                    // the cap and player total are replaced, then all labels are redrawn.
                    m_actionPowerCntx.m_countDownTime = msg.countTime + 5;
                    m_actionPowerCntx.m_maxAp = msg.maxPower;
                    m_actionPowerCntx.m_lastRealTime = Time.realtimeSinceStartup;
                    KKPlayer.sharedInstance().SetAp(msg.power);
                    UpdateAllCurrency();
                }
                break;
            // The cases from here on only report failures; a successful reply makes no change in
            // this method.
            case KKNetworkProtocol.ProtocolId.E_BUY_ORE_MSG_1163:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_BUY_GOLD_1224:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                break;
            case KKNetworkProtocol.ProtocolId.E_CHARACTER_DATA_1400:
                if (msgCntx.code != 0)
                {
                    ErrSC msg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                break;
            default:
                break;
        }
    }

    #endregion

}
