/*
 * Runs the buy-gold dialog. _Create loads the prefab, announces a new window and calls Show, which
 * fills the prompt with the cost, gold amount and remaining purchases for the next buy and scales
 * the dialog in. Confirm sends a buy request while purchases remain; otherwise it closes the
 * dialog and either offers a recharge or reports that no buys are left. Cancel scales the dialog
 * out and destroys it. While enabled, the dialog listens for network replies and recomputes the
 * prompt when character data arrives.
 */
using UnityEngine;
using System.Collections;
using KKNetworkProtocol;
using LocalDataProto;
using protocol;

/// <summary>
/// 购买金币界面
/// </summary>
public class KKBuyGoldWindow : MonoBehaviour
{
    public UILabel m_title;
    public UILabel m_content;
    public UILabel m_twoBtnLeftLabel;
    public UILabel m_twoBtnRightLabel;
    public GameObject m_twoBtnLeftGo;
    public GameObject m_twoBtnRightGo;
    public GameObject m_camera;
    private static KKBuyGoldWindow m_self;

    private Callback m_confirmCallback;
    private Callback m_cancelCallback;

    private void Awake()
    {
        m_self = this;
        UIEventListener.Get(m_twoBtnLeftGo).onClick = BtnOnClickHandler;
        UIEventListener.Get(m_twoBtnRightGo).onClick = BtnOnClickHandler;
    }
    private void OnDestroy()
    {
        m_self = null;
    }
    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so the handler is subscribed only while the dialog
        // is enabled.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }
    private void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }
    /// <summary>
    /// 展示面板
    /// </summary>
    /// <returns>The window.</returns>
    private IEnumerator ShowWindow()
    {       
        float elapsedTime = 0.0f;
        float scaleSpeed1 = 8f;
        float scaleSpeed2 = 1.0f;
        // Scales the camera object from 0.2 up to an overshoot of 1.05 at 8 per real second, about
        // 0.1 s. It then scales back to 1 at 1 per second, about 0.05 s.
        m_camera.transform.localScale = (new Vector3(0.2f, 0.2f,1f));
        float lastRealTime = 0f;
        float deltaTime = 0f;
        while (true)
        {
            // Frame time is measured with realtimeSinceStartup, so the animation runs regardless
            // of Time.timeScale.
            lastRealTime = Time.realtimeSinceStartup;
            yield return null;
            deltaTime = Time.realtimeSinceStartup - lastRealTime;
            m_camera.transform.localScale += (new Vector3(deltaTime * scaleSpeed1, deltaTime * scaleSpeed1,1f));
            if (m_camera.transform.localScale.x >= 1.05f)
            {
                m_camera.transform.localScale = (new Vector3(1.05f, 1.05f,1f));
                break;
            }
        }

        while (true)
        {
            lastRealTime = Time.realtimeSinceStartup;
            yield return null;
            deltaTime = Time.realtimeSinceStartup - lastRealTime;
            m_camera.transform.localScale -= (new Vector3(deltaTime * scaleSpeed2, deltaTime * scaleSpeed2,1f));
            if (m_camera.transform.localScale.x < 1f)
            {
                m_camera.transform.localScale = Vector3.one;
                break;
            }
        }
    }
    /// <summary>
    /// 隐藏面板
    /// </summary>
    /// <returns>The window.</returns>
    private IEnumerator HideWindow()
    {
        float elapsedTime = 0.0f;
        float scaleSpeed1 = 10f;
        float lastRealTime = 0f;
        float deltaTime = 0f;
        while (true)
        {
            lastRealTime = Time.realtimeSinceStartup;
            yield return null;
            deltaTime = Time.realtimeSinceStartup - lastRealTime;
            // Shrinks at 10 per real second, about 0.1 s from full size, and destroys the dialog
            // once x reaches 0.
            m_camera.transform.localScale -= (new Vector3(deltaTime * scaleSpeed1, deltaTime * scaleSpeed1,1f));
            if (m_camera.transform.localScale.x <= 0f)
            {
                break;
            }
        }
        Destroy(gameObject);
    }
    /// <summary>
    /// 按钮点击回调
    /// </summary>
    private void BtnOnClickHandler(GameObject go)
    {
        // The right button confirms and the left one cancels; any other object is ignored.
        if (go == m_twoBtnRightGo)
        {
            OnConfirm(go);
        }
        else if(go == m_twoBtnLeftGo)
        {
            StartCoroutine("HideWindow");
        }
    }
    /// <summary>
    /// 购买的回调   判断购买的条件
    /// </summary>
    /// <param name="go">Go.</param>
    private void OnConfirm(GameObject go)
    {
        // CanNotBuyGold returns true when purchases remain, and in that case this branch sends the
        // buy request.
        if(CanNotBuyGold())
        {
            BuyGoldCS cs = new BuyGoldCS(); 
            HttpMgr.HttpCmdRequest<BuyGoldCS>(ProtocolId.E_BUY_GOLD_1224,cs,true);
        }
         else
         {
            ShowBuyVip();
        }
    }

    private  bool CanNotBuyGold()
    {
        int privilegeId = KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv());
        int totalTimes = KKVipLocalDataMgr.GetInstance().RefreshNum(privilegeId, 14);
        int useBuyTimes = KKCharacterRecoverData.GetInstance().m_useBuyGoldTimes;
        // Remaining purchases are the privilege's limit from RefreshNum minus the purchases
        // already used. For example, a limit of 10 with 3 used leaves 7, so the method returns
        // true.
        int remainTimes = totalTimes - useBuyTimes;
        return remainTimes >0;

    }
	/// <summary>
	/// Gets the buy gold prompt content.购买金币的提示
	/// </summary>
	/// <returns>The buy gold prompt content.</returns>
    public string GetBuyGoldPromptContent()
    {
        int privilegeId = KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv());
        int totalTimes = KKVipLocalDataMgr.GetInstance().RefreshNum(privilegeId, 14);
        int useBuyTimes = KKCharacterRecoverData.GetInstance().m_useBuyGoldTimes;
        // Cost and gold are looked up for the next purchase, useBuyTimes + 1; with 3 used, the
        // values for purchase 4 are shown.
        int costCrystalCount = KKVipLocalDataMgr.GetInstance().GetCostCryStalCount(useBuyTimes +1 );
        int getGoldCount = KKVipLocalDataMgr.GetInstance().GetBuyGoldNum(useBuyTimes +1 );
        int remainTimes = totalTimes - useBuyTimes;
        return string.Format(Localization.Get("GOLD_BUY_CONTENT"), costCrystalCount, getGoldCount, remainTimes);
    }
    /// <summary>
	/// 购买 vip 的提示  前往充值
	/// </summary>
    public void ShowBuyVip()
    {
        // The dialog closes first. A recharge prompt is offered only below the max VIP level;
        // otherwise a no-buys-left popup is shown.
        StartCoroutine("HideWindow");
        if(KKPlayer.sharedInstance().GetVipLv() < KKVipLocalDataMgr.GetInstance().GetMaxVipLv())
        {
            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("GOLD_BUY_RECHARGE_TIP"), null, null, GotoRechargeWindow, null);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("AP_BUY_NO_BUY_TIME"));
        }
    }
    /// <summary>
    /// 跳转到充值界面
    /// </summary>
    private void GotoRechargeWindow()
    {
        // If the shop UI is already open, DiamondGet is called on its manager. Otherwise the shop
        // opens with m_isTopDiamond set when m_isOpenShop is 0; any other value shows a not-open
        // popup.
        if (KKSingleton<KKUISystem>.Instance.openingUI.Contains("KKShop"))
        {
            KKSingleton<KKUISystem>.Instance.m_KKShopMgr.DiamondGet();
        }
        else
        {
            if (KKFunctionOpen.GetInstance().m_isOpenShop == 0)
            {
                KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
                KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
            }
            else
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("FUNCTION_NOTOPEN"));
            } 
        }
    }
    /// <summary>
    /// 显示面板
    /// </summary>
    private void Show()
    {
        // Stops a running close so it cannot destroy the dialog while it is being shown.
        StopCoroutine("HideWindow");
        m_content.text = GetBuyGoldPromptContent();
        m_title.text = Localization.Get("GOLD_BUY_TITLE");
        m_twoBtnLeftGo.SetActive(true);
        m_twoBtnRightGo.SetActive(true);
        m_twoBtnRightLabel.text = Localization.Get("CONFIRM");
        m_twoBtnLeftLabel.text = Localization.Get("CANCEL");
        StartCoroutine("ShowWindow");
    }
    /// <summary>
    ///创建界面
    /// </summary>
    public static void _Create()
    {
        GameObject go = Instantiate(Resources.Load("CommonWindows/BuyGoldWindow_UI Root")) as GameObject;
        // The as cast yields null when the instantiated object is not a GameObject, and in that
        // case nothing is shown.
        if (go == null)
        {
            return;
        }
        go.transform.localPosition = new Vector3(0f, 99f, -1003f);
        Messenger.Broadcast(KKMacro.CST_UIWINDOW_CREATE);
        go.GetComponent<KKBuyGoldWindow>().Show();
    }
    //监听网络消息
    #region 网络消息
    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_CHARACTER_DATA_1400:
                // Code 0 recomputes the prompt text; any other code shows the error message taken
                // from the reply.
                if (msgCntx.code == 0)
                {
                    m_content.text = GetBuyGoldPromptContent();
                }
                else
                {
                    ErrSC msg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(msg.msg);
                }
                break;

        }
    }
    #endregion
}
