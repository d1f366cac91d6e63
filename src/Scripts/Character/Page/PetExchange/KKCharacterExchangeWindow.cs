/*
 * Runs the pet exchange window, which switches between exchange, cultivate and reset panels and
 * passes server replies to them. Start registers the window as the static instance and wires the
 * buttons. Create loads the prefab, registers it with the window manager and shows the exchange
 * panel. While the window is enabled, NetworkProc receives network replies. It uses m_exchangeType
 * and m_refreshType to decide which panel gets each successful reply, and m_exchangeInstace holds
 * the last exchange reply until a delayed call hands it on.
 */
using UnityEngine;
using protocol;

//交换精灵页面控制器
public class KKCharacterExchangeWindow : KKUIWindow
{
    /// <summary>
    /// The button handlers compare m_exchangeType with this value so that clicking the current tab
    /// again does nothing. In a successful 2101 reply, E_EXCHANGE sends the result to the exchange
    /// panel and any other value sends it to the cultivate panel.
    /// </summary>
    public enum ExchangeType
    {
        E_EXCHANGE = 0,
        E_CULTIVATE = 1,
        E_RESET = 2,
    }

    /// <summary>
    /// Decides where a successful 2103 refresh goes: E_REFRESH_SINGLE goes to the reset exchange
    /// panel with a success popup, and E_REFRESH_ALL goes to the reset panel.
    /// </summary>
    public enum RefreshType
    {
        E_REFRESH_SINGLE = 0,
        E_REFRESH_ALL = 1,
    }

    public GameObject m_closeBtn;                            // 关闭按钮
    public GameObject m_exchangeBtn;                         // 交换按钮
    public GameObject m_cultivateBtn;                        // 培养按钮
    public GameObject m_resetBtn;                            // 重置按钮
    public KKCharacterExchangePanel m_exchangePanel;         // 交换界面
    public KKCharacterCultivatePanel m_cultivatePanel;       // 培养界面
    public KKCharacterResetSpritePanel m_resetPanel;         // 重置精灵界面
    public KKResetExchangePanel m_resetExchangePanel;        // 重置后的交换界面

    /// <summary>
    /// Each successful 2101 reply overwrites this. It exists because the methods started by Invoke
    /// take no arguments and read the reply from here.
    /// </summary>
    private ordinaryExchangeSC m_exchangeInstace;            // 兑换时通信数据
    public GameObject m_cultivateCheckBg;
    public GameObject m_resetCheckBg;
    public GameObject m_resetCheckState;

    public GameObject m_questPanel;
    public GameObject m_closeQuestBtn;
    public UILabel m_questTipsLabel;
    public UILabel m_contextLabel;
    public UILabel m_bigTitleLabel;

    public ExchangeType m_exchangeType;
    public RefreshType m_refreshType;
    private static KKCharacterExchangeWindow m_self;

    /// <summary>
    /// Returns the cached instance, or searches the scene when none is cached. If no such window is
    /// active, the result is null.
    /// </summary>
    public static KKCharacterExchangeWindow GetInstance()
    {
        if (m_self == null)
        {
            m_self = FindObjectOfType<KKCharacterExchangeWindow>();
        }

        return m_self;
    }

    /// <summary>
    /// Adding the listener in OnEnable and removing it in OnDisable keeps the two calls paired. The
    /// handler is registered once per enable and gets no replies while the window is inactive.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    /// <summary>
    /// Clearing the static field stops GetInstance from returning a destroyed window.
    /// </summary>
    private void OnDestroy()
    {
        m_self = null;
    }

    protected void Start()
    {
        // Sets the instance directly, replacing any value GetInstance found earlier.
        m_self = this;

        UIEventListener.Get(m_closeBtn).onClick = CloseListen;
        UIEventListener.Get(m_exchangeBtn).onClick = ExchangeListen;
        UIEventListener.Get(m_cultivateBtn).onClick = CultivateListen;
        UIEventListener.Get(m_resetBtn).onClick = ResetListen;
        UIEventListener.Get(m_closeQuestBtn).onClick = CloseQuestListen;
    }
  
    public static void Create()
    {
        // The window is registered under E_WINDOW_ID_FOURKINGS, the same ID that CloseListen uses
        // to close it.
        GameObject page = MonoBehaviour.Instantiate(Resources.Load("PetExchange/CharacterExchangeWindow")) as GameObject;

        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_FOURKINGS, page))
        {
            Destroy(page);
        }

        page.GetComponent<KKCharacterExchangeWindow>().Show();
    }

    private void Show()
    {
        m_exchangePanel.Show();

        SetBtnCheckBg();

    }

    /// <summary>
    /// For each locked feature, this disables the toggle and clears activate[0], so clicking the
    /// button cannot switch the toggled object on, and it hides the matching highlight background.
    /// Unlocked features get their target back: the cultivate panel, or the reset state object.
    /// </summary>
    private void SetBtnCheckBg()
    {
        // 培养
        if (KKFunctionOpen.GetInstance().IsCheckFunctionOpen(KKFunctionOpen.SystemType.E_FLICKER_EXCHANGE, false))
        {
            m_cultivateBtn.GetComponent<UIToggle>().enabled = true;
            m_cultivateBtn.GetComponent<UIToggledObjects>().activate[0] = m_cultivatePanel.gameObject;
        }
        else
        {
            m_cultivateBtn.GetComponent<UIToggle>().enabled = false;
            m_cultivateBtn.GetComponent<UIToggledObjects>().activate[0] = null;

            m_cultivateCheckBg.SetActive(false);
        }

        // 重置
        if (KKFunctionOpen.GetInstance().IsCheckFunctionOpen(KKFunctionOpen.SystemType.E_WONDER_EXCHANGE, false))
        {
            m_resetBtn.GetComponent<UIToggle>().enabled = true;
            m_resetBtn.GetComponent<UIToggledObjects>().activate[0] = m_resetCheckState;
        }
        else
        {
            m_resetBtn.GetComponent<UIToggle>().enabled = false;
            m_resetBtn.GetComponent<UIToggledObjects>().activate[0] = null;

            m_resetCheckBg.SetActive(false);
        }
    }

    private void CloseListen(GameObject go)
    {
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_FOURKINGS);
    }
    
    /// <summary>
    /// Unlike the other two tabs, the exchange tab has no feature-open check.
    /// </summary>
    private void ExchangeListen(GameObject go)
    {
        if (m_exchangeType == ExchangeType.E_EXCHANGE)
        {
            return;
        }
        m_exchangePanel.Show();
        m_bigTitleLabel.text = Localization.Get("WONDER_EXCHANGE");
    }

    private void CultivateListen(GameObject go)
    {
        // Uses the same feature flag that SetBtnCheckBg uses to enable this button, but passes
        // true as the second argument.
        if (KKFunctionOpen.GetInstance().IsCheckFunctionOpen(KKFunctionOpen.SystemType.E_FLICKER_EXCHANGE, true))
        {
            if (m_exchangeType == ExchangeType.E_CULTIVATE)
            {
                return;
            }
            m_cultivatePanel.Show();
            m_bigTitleLabel.text = Localization.Get("CULTIVATE");
        }
    }
    
    private void ResetListen(GameObject go)
    {
        if (KKFunctionOpen.GetInstance().IsCheckFunctionOpen(KKFunctionOpen.SystemType.E_WONDER_EXCHANGE, true))
        {
            if (m_exchangeType == ExchangeType.E_RESET)
            {
                return;
            }
            m_resetPanel.Show();
            m_bigTitleLabel.text = Localization.Get("RESET_SPRITE");
        }
    }

    /// <summary>
    /// Handles only three protocol IDs and ignores all others. For each one, a nonzero code means
    /// failure: the error is read from the payload and shown in a popup, and no panel is updated.
    /// </summary>
    private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        switch ((KKNetworkProtocol.ProtocolId)msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_ORDINARY_EXCHANGE_2101:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC errorMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errorMsg.msg);
                        
                    }
                    else
                    {
                        ordinaryExchangeSC instance = new ordinaryExchangeSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<ordinaryExchangeSC>(instance, msgCntx.cmd);
                        m_exchangeInstace = instance;

                        if (m_exchangeType == ExchangeType.E_EXCHANGE)
                        {
                            // Invoke is given the method by name, so renaming DelayExchangePanel
                            // or DelayCultivatePanel breaks this call without a compile error. The
                            // panel update runs about 0.01 seconds later, outside this callback.
                            Invoke("DelayExchangePanel", 0.01f);
                        }
                        else
                        {
                            Invoke("DelayCultivatePanel", 0.01f);
                        }
                    }
                }
                break;

            case KKNetworkProtocol.ProtocolId.E_REFRESH_EXCHANGE_2103:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC errorMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errorMsg.msg);

                    }
                    else
                    {
                        staticExchangeRefreshSC instance = new staticExchangeRefreshSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<staticExchangeRefreshSC>(instance, msgCntx.cmd);

                        // The shared exchange data is updated before either panel is told, so any
                        // panel reading that store sees the new items.
                        KKCharacterExchangeData.GetInstance().ChangeStaticExchangeItem(instance.cardTypeItems);
                        
                        if (m_refreshType == RefreshType.E_REFRESH_SINGLE)
                        {
                            m_resetExchangePanel.Show(instance.cardTypeItems, false);
                            KKPopupWindow.ShowPopupWindow(Localization.Get("REFRESH_SUCC"));
                        }
                        else
                        {
                            m_resetPanel.RefreshSucc(instance.cardTypeItems);
                        }
                    }
                }
                break;

            case KKNetworkProtocol.ProtocolId.E_RESET_EXCHANGE_2102:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC errorMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errorMsg.msg);

                    }
                    else
                    {
                        staticExchangeSC instance = new staticExchangeSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<staticExchangeSC>(instance, msgCntx.cmd);
                        
                        // On a successful reset, only the reset exchange panel is told.
                        m_resetExchangePanel.ExchangeSucc();
                    }
                }
                break;
        }
    }

    private void DelayExchangePanel()
    {
        m_exchangePanel.ExchangeSucc(m_exchangeInstace);
    }

    private void DelayCultivatePanel()
    {
        m_cultivatePanel.CultivateSucc(m_exchangeInstace);
    }

    //加载摄像机局部资源
    public void DelayShowTex(UITexture tex, Camera ShowCamera, int x, int y)
    {
        // Allocates a new x by y render target with a 32-bit depth buffer on every call. The
        // camera draws into it and the UITexture displays it.
        RenderTexture tRender = new RenderTexture(x, y, 32, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
        ShowCamera.targetTexture = tRender;
        tex.mainTexture = tRender;
        // Recomputes the camera aspect from the new target size; for example, 512 by 256 gives an
        // aspect of 2.0.
        ShowCamera.ResetAspect();
    }
    
    /// <summary>
    /// Shows the quest overlay with the given text. CloseQuestListen only hides it, so the labels
    /// keep this text until the next call.
    /// </summary>
    public void OpenQuestPanel(string tipsContext, string context)
    {
        m_questPanel.SetActive(true);
        m_questTipsLabel.text = tipsContext;
        m_contextLabel.text = context;
    }

    private void CloseQuestListen(GameObject go)
    {
        m_questPanel.SetActive(false);
    }
}
