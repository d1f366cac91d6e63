/*
 * Drives one trade-post slot. It shows a countdown and a progress bar for an item being traded,
 * and it sends speed-up, cancel and finish requests for that item to the server. The countdown
 * coroutine compares real time since m_lastTime with m_countDown and writes the time left as
 * hh:mm:ss. When the time runs out, it switches the slot to its finished view, adds the item to
 * the trade data manager's finished list and asks the trade-post window to re-sort. A separate
 * progress coroutine fills the slider from the share of trade time already spent, using the total
 * time looked up for m_tradeItemBuildLv. The static m_seleteItem is set in Start and by each
 * request, and is cleared on disable or destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using protocol;
using LitJson;

/// <summary>
/// Plain record of one trade entry: its remaining time, item id, server id and building level.
/// </summary>
public class KKTradItemSortData 
{
    public float m_remainTradTime;
    public int m_tradeItemId;
    public int m_tradeSerdId;
    public int m_tradeItemBuildLv;
}


public class KKTradingContrl : MonoBehaviour
{
    public UILabel m_unOpenLevel;
    public GameObject m_tradingSlot;
    public UILabel m_remainTimeLabel;
    public GameObject m_tradingSpeedBtn;
    public GameObject m_tradingCannelBtn;
    public UISprite m_Progress;
    public UISlider m_progress;
    public GameObject m_waitTradeUI;
    public GameObject m_tradingUI;
    public UILabel m_tradingNameLabel;
    public int m_tradingItemIndex;
    public int m_tradeItemId;
    public int m_tradeSerdId;
    public int m_tradeItemBuildLv;
    [HideInInspector]
    public int m_remainTime;
    public KKTradingContrl.TradeType m_tradeType = KKTradingContrl.TradeType.E_TYPE_OPEN;
    /// <summary>
    /// Seconds of trade time left when the countdown began; both coroutines read it every frame, so
    /// it must be set before either starts.
    /// </summary>
    public int m_countDown;
    private float progress;
    /// <summary>
    /// Reference point from Time.realtimeSinceStartup; elapsed time is measured from here, and it
    /// is reset when the countdown ends.
    /// </summary>
    public float m_lastTime;
    /// <summary>
    /// Last computed remaining seconds; OnEnable uses it to decide whether to restart the
    /// coroutines.
    /// </summary>
    public float m_leftTime;
    public static KKTradingContrl m_seleteItem;
    public GameObject m_finishTradeUI;
    public GameObject m_finishTradeBtn;
    public GameObject m_unOpenedUI;
    public GameObject m_TradpingSlotUI;
    public UILabel m_finishtradeNameLabel;

	// Use this for initialization
	void Start ()
    {
        UIEventListener.Get(m_tradingSpeedBtn).onClick = TradingSpeedListen;
        UIEventListener.Get(m_tradingCannelBtn).onClick = TradingCannelListen;
        UIEventListener.Get(m_finishTradeBtn).onClick = TradingFinishListen;
        m_seleteItem = this;
	}

    void OnDestroy()
    {
        m_seleteItem = null;
    }

    public void RepeatStartProgress()
    {
        m_countDown = m_remainTime;
        // Started by name so that StopCoroutine("_StartProgress") in StopStartProgress and in the
        // countdown can stop it.
        StartCoroutine("_StartProgress");
    }

    void OnEnable()
    {
        // Deactivating the GameObject stops its coroutines, so both are restarted here, but only
        // if time was left and the bar had already moved.
        if (m_leftTime > 0 && m_progress.value > 0)
        {
            StartCoroutine("StartTradingTimeCountDown");
            StartCoroutine("_StartProgress");
        }
    }

    IEnumerator _StartProgress()
    {
        int tradebuildLevel = m_tradeItemBuildLv;
        // Total trade time for the item's building level; it is the denominator of every ratio
        // below and is looked up once per run.
        int needTradTime = KKTradePostBuildingDataMgr.ShareInstance().GetTradePostTime(tradebuildLevel);
        while (true)
        {
            float t = 0.0f;
            if (t < 1.0f)
            {
                t += Time.deltaTime * (1f) / m_countDown;
            }
            
            if ((needTradTime - m_countDown) / (float)needTradTime > 0)
            {
                progress = progress + Mathf.Lerp(0.0f, 1.0f - (needTradTime - m_countDown) / (float)needTradTime, t);
            }
            else
            {
                progress = progress + Mathf.Lerp(0.0f, 1.0f, t);
            }
            // Base value is the share already spent plus the accumulated lerp term; e.g.
            // needTradTime 3600 and m_countDown 900 give a base of 2700/3600 = 0.75.
            m_progress.value = (needTradTime - m_countDown) / (float)needTradTime + progress;
            // The loop exits only when the bar is full and m_countDown is zero; otherwise it runs
            // once per frame until stopped by name.
            if (m_progress.value >= 1 && m_countDown == 0)
            {
                break;
            }
            yield return null;
        }
    }
    void OnDisable()
    {
        m_seleteItem = null;
    }

    void TradingSpeedListen(GameObject go)
    {
        int pbBuildLv = KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000007);
        // The crystal cost of a speed-up depends on the level returned for that building id.
        int count = KKTradePostBuildingDataMgr.ShareInstance().GetSpeedExpendCrysatl(pbBuildLv);
        // ConfirmSpeed is the callback passed along with the yes and no labels; the request is
        // sent only from there.
        KKQueryWindow.ShowQueryWindow(Localization.Get("TRAD"), string.Format(Localization.Get("EXPEND_CRYSTAL_TRADESPEED"), count), Localization.Get("YES"), Localization.Get("NO"), ConfirmSpeed);
    }

    private void ConfirmSpeed()
    {
        SpeedupTradingCS request = new SpeedupTradingCS();
        request.id = this.m_tradeSerdId;
        m_seleteItem = this;
        HttpMgr.HttpCmdRequest<SpeedupTradingCS>(KKNetworkProtocol.ProtocolId.E_SPEED_TRADING_MSG_1173, request);
    }

    void TradingCannelListen(GameObject go)
    {
        KKQueryWindow.ShowQueryWindow(Localization.Get("TRAD"), Localization.Get("CANCEL_TRADE_ITEM"), Localization.Get("YES"), Localization.Get("NO"), ConfirmCancelTrade);
    }

    private void ConfirmCancelTrade()
    {
        CancelTradingCS request = new CancelTradingCS();
        request.id = this.m_tradeSerdId;
        m_seleteItem = this;
        HttpMgr.HttpCmdRequest<CancelTradingCS>(KKNetworkProtocol.ProtocolId.E_CANNEL_TRADING_MSG_1174, request);
    }

    void TradingFinishListen(GameObject go)
    {
        // Finishing sends its request at once, without the confirmation dialog that speed-up and
        // cancel use.
        FinishTradingCS request = new FinishTradingCS();
        request.id = this.m_tradeSerdId;
        m_seleteItem = this;
        HttpMgr.HttpCmdRequest<FinishTradingCS>(KKNetworkProtocol.ProtocolId.E_FINISH_TRADING_MSG_1175, request);
    }

    public void ChangeProgress()
    {
        StartCoroutine("StartTradingTimeCountDown");
    }

    IEnumerator StartTradingTimeCountDown()
    {

        float elapsedTime = 0;

        while (true)
        {
            // Time.realtimeSinceStartup is not scaled by Time.timeScale; e.g. m_lastTime 100, now
            // 130 and m_countDown 60 leave 30 seconds, shown as 00:00:30.
            elapsedTime = Time.realtimeSinceStartup - m_lastTime;
            if (elapsedTime < m_countDown)
            {
                m_leftTime = m_countDown - elapsedTime;
                m_remainTimeLabel.text = TimeLabel(m_leftTime);
            }
            else
            {
                // Time has run out: reset the reference point and switch from the trading view to
                // the finished view.
                m_lastTime = Time.realtimeSinceStartup;

                m_tradingUI.SetActive(false);
                m_finishTradeUI.SetActive(true);
                TradingItem temp = new TradingItem();
                temp.id = m_tradeSerdId;

                // The finished entry carries only the server id.
                KKTradeDataManager.GetInstance().m_finishtradeItemList.Add(temp);
                m_finishtradeNameLabel.text = m_tradingNameLabel.text;
                m_tradeType = KKTradingContrl.TradeType.E_TYPE_FINISH;
                m_progress.value = 0;
                m_remainTimeLabel.text = 0 + string.Empty;

                // Re-sorting runs after m_tradeType is set to finished, so the window sees the new
                // state.
                KKTradePostWindow.GetInstance()._StartTradeItemSort();

                StopCoroutine("_StartProgress");
                // This coroutine stops itself, so the yield below is the last point it reaches.
                StopCoroutine("StartTradingTimeCountDown");
            }
            yield return null;
        }

    }
    string TimeLabel(float Time)
    {
        // Hours are not capped at 24; e.g. 3725 seconds gives 1, 62 % 60 = 2 and 5, shown as
        // 01:02:05.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(Time / 3600), (int)((Time / 60) % 60), (int)(Time % 60));
    }

    /// <summary>
    /// 取消进度条
    /// </summary>
    public void CancelChangemProgress()
    {
        StopCoroutine("StartTradingTimeCountDown");
    }
    /// <summary>
    /// 停止进度条
    /// </summary>
    public void StopStartProgress()
    {
        StopCoroutine("_StartProgress");
    }

    /// <summary>
    /// m_tradeType starts as E_TYPE_OPEN, and the countdown sets it to E_TYPE_FINISH when time runs
    /// out.
    /// </summary>
    public enum TradeType
    {
        E_TYPE_NONE,
        E_TYPE_OPEN,
        E_TYPE_CLOSE,
        E_TYPE_TRADING,
        E_TYPE_FINISH
    }
}
