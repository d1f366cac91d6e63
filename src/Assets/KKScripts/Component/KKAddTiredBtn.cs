/*
 * Runs the fatigue-purchase flow when the attached object is clicked. The click sends request
 * 9103. NetworkProc, which only receives replies while the component is enabled, stores the
 * remaining purchase count, the crystal cost and the fatigue amount from the reply, then shows a
 * dialog. Confirming the dialog sends request 9104, and its reply updates only the remaining
 * count. When no purchases remain, the player is offered the recharge shop if their VIP level is
 * below the maximum, or is told that no purchases are left.
 */
using System;
using UnityEngine;
using KKNetworkProtocol;
using protocol;
public class KKAddTiredBtn : MonoBehaviour
{
    /// <summary>
    /// Remaining purchase count from the latest 9103 or 9104 reply. It is zero until the first
    /// reply arrives, and it alone decides which branch ShowBuyApWindow takes.
    /// </summary>
    private int m_leaveTime;
    private int m_needCrystal;
    private int m_sellingTiredNum;
    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable ties reply handling to the enabled
        // state, so replies that arrive while the object is disabled are not seen.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void Start()
	{
        UIEventListener.Get(gameObject).onClick = AddTiredClick;
	}

    private void AddTiredClick(GameObject go)
    {
        // No reply is handled here; the dialog appears only when NetworkProc receives the matching
        // 9103 response.
        HttpMgr.HttpCmdRequest<int>(KKNetworkProtocol.ProtocolId.E_GET_TIRED_INFO_9103, 0, true);
    }

    public void ShowBuyApWindow()
    {
        
        // The localized format receives its arguments in the order cost, fatigue amount, remaining
        // count.
        if (m_leaveTime > 0)
        {

            KKQueryWindow.ShowQueryWindow(Localization.Get("TIRED_BUY_TITLE"),
                string.Format(Localization.Get("NEED_CRYSTAL_BUY_TIRED"), m_needCrystal, m_sellingTiredNum, m_leaveTime),
                Localization.Get("BUY"), null,
                BuyTiredReq, null);
        }
        else
        {
            if (KKPlayer.sharedInstance().GetVipLv() < KKVipLocalDataMgr.GetInstance().GetMaxVipLv())
            {
                KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("TIRED_BUY_RECHARGE_TIP"), null, null, GotoRechargeWindow, null);
            }
            else
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("AP_BUY_NO_BUY_TIME"));
            }
        }

    }

    private void GotoRechargeWindow()
    {
        // If the shop is already open it is switched to diamonds rather than opened again;
        // otherwise it is opened only when m_isOpenShop equals 0.
        if (KKSingleton<KKUISystem>.Instance.openingUI.Contains("KKShop"))
        {
            KKSingleton<KKUISystem>.Instance.m_KKShopMgr.DiamondGet();
        }
        else if (KKFunctionOpen.GetInstance().m_isOpenShop == 0)
        {
            // The flag is set before ShowUI, so it is already in place when the shop is shown.
            KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
            KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FUNCTION_NOTOPEN"));
        }
    }

    private void BuyTiredReq()
    {
        HttpMgr.HttpCmdRequest<int>(KKNetworkProtocol.ProtocolId.E_BUY_TIRED_INFO_9104, 0, true);
    }

    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        ProtocolId protocolId = msgCntx.msgType;
        switch (protocolId)
        {
            case ProtocolId.E_GET_TIRED_INFO_9103:
                if (msgCntx.code == (int)ErrorType.SUCCESS)
                {
                    GetBuyFatigueInfoSC getTiredInfoSC = new GetBuyFatigueInfoSC();
                    KKProtocol.PBDeserialize<GetBuyFatigueInfoSC>(getTiredInfoSC, msgCntx.cmd);
                    m_leaveTime = getTiredInfoSC.remainingBuyTimes;
                    m_needCrystal = getTiredInfoSC.needCrystal;
                    m_sellingTiredNum = getTiredInfoSC.addFatigue;
                    // The dialog is built from the fields stored just above, so these assignments
                    // must come before this call.
                    ShowBuyApWindow();
                }
                else
                {
                    // On failure the server's error text is shown, and the stored fields keep
                    // their previous values.
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                break;
            case ProtocolId.E_BUY_TIRED_INFO_9104:
                if (msgCntx.code == (int)ErrorType.SUCCESS)
                {
                    BugFatigueSC bugFatigueSC = new BugFatigueSC();
                    KKProtocol.PBDeserialize<BugFatigueSC>(bugFatigueSC, msgCntx.cmd);
                    // Cost and amount stay as they were from the earlier 9103 reply, and no new
                    // dialog is opened after a purchase.
                    m_leaveTime = bugFatigueSC.remainingBuyTimes;
                }
                else
                {
                    ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errMsg.msg);
                }
                break;
            default:
                break;
        }
    }

}
