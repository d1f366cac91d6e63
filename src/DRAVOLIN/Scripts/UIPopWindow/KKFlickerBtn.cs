/*
 * Drives a menu icon with a countdown from a static AccPaGetEventSC shared by every instance.
 * Awake subscribes to network and close broadcasts, then either shows the icon from the cached
 * data or hides it; a successful 7110 reply also goes through Init. Init starts a one-second
 * repeating countdown on lastTime, and when it reaches zero, or the close broadcast arrives, the
 * icon is hidden and the data dropped. Clicking the icon opens KKFlickerWin with the current data.
 */
using UnityEngine;
using protocol;
using KKNetworkProtocol;

/// <summary>
/// 翻牌本体按钮
/// </summary>
public class KKFlickerBtn : MonoBehaviour
{
    private UIGrid m_parentRootGrid;
    [HideInInspector]
    public static AccPaGetEventSC m_data;
    #region 生命周期
    private void Awake()
    {
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.AddListener(KKMacro.CST_CLOSE_MIANUI_ICON, CloseTheIcon);
        // Init runs before Start has found the parent grid, so showing or hiding the icon here
        // does not ask the grid to reposition.
        if(m_data!=null)
            Init(m_data);
        else
        {
            CloseTheIcon();  
        }
    }
    /// <summary>
    /// Listeners are removed only on destroy, so a hidden icon still handles 7110 replies and Init
    /// can show it again.
    /// </summary>
    void OnDestroy()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener(KKMacro.CST_CLOSE_MIANUI_ICON, CloseTheIcon);
    }
    private void Start()
    {
        UIEventListener.Get(gameObject).onClick = FlickerBtnClick;
        m_parentRootGrid = transform.parent.GetComponent<UIGrid>();
        
    }
    #endregion
    private void CloseTheIcon()
    {
        CancelInvoke("TimeGoFunBtn");
        IsShowBtn(false);
        m_data = null;
    }
    private void FlickerBtnClick(GameObject go)
    {
        if (m_data == null)
        {
            return;
        }
        KKFlickerWin mKKFlickerWin = KKFlickerWin.Create();
        mKKFlickerWin.InitTypeBtns(m_data);
    }

    /// <summary>
    /// 读取后台数据
    /// </summary>
    /// <param name="mAccPaGetEventSC"></param>
    private void Init(AccPaGetEventSC mAccPaGetEventSC)
    {
        // A null message changes nothing; a message without data hides the icon but keeps the
        // previous m_data.
        if (mAccPaGetEventSC == null)
        {
            return;
        }
        if (!mAccPaGetEventSC.hasData)
        {
            IsShowBtn(false);
            return;
        }

        IsShowBtn(true);
        m_data = mAccPaGetEventSC;

        if (m_data.lastTime <= 0)
        {
            CloseTheIcon();
        }
        else
        {
            CancelInvoke("TimeGoFunBtn");
            InvokeRepeating("TimeGoFunBtn", 0, 1);
        }
    }

    /// <summary>
    /// For example, lastTime 2 becomes 1 on the immediate first tick and 0 one second later, and
    /// the tick after that hides the icon.
    /// </summary>
    private void TimeGoFunBtn()
    {
        if (m_data == null)
        {
            return;
        }

        if (m_data.lastTime <= 0)
        {
            CloseTheIcon();
        }
        else
        {
            m_data.lastTime--;
        }
    }
    
    private void IsShowBtn(bool isShow)
    {
        gameObject.SetActive(isShow);
        if (m_parentRootGrid != null)
        {
            m_parentRootGrid.repositionNow = true;
        }
    }
    #region 网络回调
    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_FLICKER_ACTIVITY_MSG_7110:
                if (msgCntx.code != (int)ErrorType.SUCCESS)
                {
                    ErrSC mErrSC = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(mErrSC.msg);
                }
                else
                {
                    AccPaGetEventSC mAccPaGetEventSC = new AccPaGetEventSC();
                    KKProtocol.PBDeserialize<AccPaGetEventSC>(mAccPaGetEventSC, msgCntx.cmd);
                    Init(mAccPaGetEventSC);
                }
                break;
            default: break;
        }
    }
    #endregion
}
