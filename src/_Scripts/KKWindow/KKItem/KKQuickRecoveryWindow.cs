/*
 * Shows how many free recoveries remain for the player's VIP level and lets the player either
 * return to town or restore the PVE team's cards. Init stores the VIP allowance and the count
 * already used in fields that QuickRecovery and SendRecoverPet then compare. A paid recovery first
 * shows a confirmation dialog whose confirm action runs SendRecoverPet. SendRecoverPet fills
 * m_pveCardList and sends the request, and NetworkProc reads that same list when the reply
 * arrives. NetworkProc is registered only while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using protocol;
using LitJson;

//快速回复
public class KKQuickRecoveryWindow : KKUIWindow
{
    /// <summary>
    /// Cached by GetInstance and stays null until a lookup finds a window in the scene.
    /// </summary>
    static KKQuickRecoveryWindow m_self = null;

    //跳转主城
    public GameObject m_ReturnToTown;
    //快速恢复
    public GameObject m_QuickRecovery;
    public UILabel m_TipLabel;
    int privilegeId;
    int m_pmRecoverTimes;//精灵回复次数
    int m_pmExtraReciverTimes;//精灵免费回复次数
    int m_remainRecoverTimes;//剩余回复次数
    /// <summary>
    /// Filled by SendRecoverPet and read again in NetworkProc, so it must still hold the sent cards
    /// when the reply arrives.
    /// </summary>
    List<protocol.Card> m_pveCardList = new List<Card>();

    /// <summary>
    /// Searches the scene only while the cache is null, and returns null if no window exists.
    /// </summary>
    public static KKQuickRecoveryWindow GetInstance()
    {
        if (m_self == null)
        {
            m_self = FindObjectOfType<KKQuickRecoveryWindow>();
        }

        return m_self;
    }

    void Awake()
    {
        UIEventListener.Get(m_ReturnToTown).onClick = ReturnToTown;
        UIEventListener.Get(m_QuickRecovery).onClick = QuickRecovery;
    }

    /// <summary>
    /// Init runs here as well as through Show, so the counts are refreshed each time the window is
    /// enabled. The listener added here is removed in OnDisable.
    /// </summary>
    void OnEnable()
    {
        Init();

        //监听网络消息事件
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDisable()
    {
        //取消网络消息监听
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }



    public void Show()
    {
        Init();
    }

    void Init()
    {
        privilegeId = KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv());//玩家特权ID
        m_pmRecoverTimes = KKVipLocalDataMgr.GetInstance().GetPmRecoveryTimes(KKPlayer.sharedInstance().GetVipLv());//精灵回复次数
        m_pmExtraReciverTimes = KKVipLocalDataMgr.GetInstance().RefreshNum(privilegeId, (int)KKVipLocalDataMgr.VipTypePermission.E_PM_RECOVER);//精灵免费回复次数
        // The used count can exceed the allowance. For example, an allowance of 5 with 7 used
        // gives -2, which the clamp below turns into 0 for the label.
        m_remainRecoverTimes = m_pmRecoverTimes - KKCharacterRecoverData.GetInstance().m_useRecoverTimes;//剩余回复次数
        if (m_remainRecoverTimes < 0)
        {
            m_remainRecoverTimes = 0;
        }
        string remainRecoverTimes = string.Format(Localization.Get("DEAD_RECOVER_PM"), m_remainRecoverTimes);
        m_TipLabel.text = remainRecoverTimes;
    }

    void ReturnToTown(GameObject go)
    {

        // Calls TransmitNearbyPmCenter only when the current scene differs from the area's
        // auto-return scene. npcId is cleared and the window closes in both cases.
        if (KKSceneMgr.Instance.AreaInfo.m_autoReturnAreaId != KKSceneDataMgr.SharedInstance().currentSceneId)
        {
            KKSceneDataMgr.TransmitNearbyPmCenter();
        }
        KKSceneDataMgr.npcId = 0;
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_QUICKRECOVERY);
    }

    void QuickRecovery(GameObject go)
    {
        // Free path: the allowance is not yet used up, so the request is sent at once with no
        // confirmation.
        if (m_pmRecoverTimes > KKCharacterRecoverData.GetInstance().m_useRecoverTimes && m_remainRecoverTimes > 0)
        {
            SendRecoverPet();
            KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_QUICKRECOVERY);
        }
        else if (m_remainRecoverTimes <= 0 && KKCharacterRecoverData.GetInstance().m_useRecoverTimes >= m_pmRecoverTimes && m_pmExtraReciverTimes > 0)
        {
            // Paid path: the price tier is the number of the next paid recovery. For example, an
            // allowance of 3 with 4 used gives 4 - 3 + 1 = 2.
            int goldNum = KKVipLocalDataMgr.GetInstance().VipExpendPrice(KKCharacterRecoverData.GetInstance().m_useRecoverTimes - m_pmRecoverTimes + 1, (int)KKVipLocalDataMgr.VipTypePermission.E_PM_RECOVER);
            KKQueryWindow.ShowQueryWindow(Localization.Get("SPRITE_RECOVER"), string.Format(Localization.Get("EXPEND_RECOVER"), goldNum), Localization.Get("YES"), Localization.Get("NO"), SendRecoverPet, null, false);
        }

    }

    /// <summary>
    /// 发送精灵回复信息
    /// </summary>
    void SendRecoverPet()
    {
        // The price is computed the same way on both paths and checked against the player's
        // crystals. If the player has too few, the shop opens instead of sending the request.
        int goldNum = KKVipLocalDataMgr.GetInstance().VipExpendPrice(KKCharacterRecoverData.GetInstance().m_useRecoverTimes - m_pmRecoverTimes + 1, (int)KKVipLocalDataMgr.VipTypePermission.E_PM_RECOVER);
        if (KKPlayer.sharedInstance().GetCrystal() >= goldNum)
        {
            KKTeamsData.TeamInfo teamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
            // The list is cleared before refilling so cards from an earlier request are neither
            // resent nor marked recovered again.
            m_pveCardList.Clear();
            for (int i = 0; i < teamInfo.m_heroList.Count; i++)
            {
                // Entries are read with keys 1 through Count, and ids of zero or less are skipped.
                long id = teamInfo.m_heroList[i + 1];
                if (id > 0)
                {
                    m_pveCardList.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(id));
                }
            }
            // When the cards are already at full state, only a popup is shown and nothing is sent.
            // The window closes in both cases.
            if (!KKCharacterDataMgr.SharedInstance().IsPveStateMax(m_pveCardList))
            {
                CardResumeCS resumeCS = new CardResumeCS();
                if (m_pveCardList.Count > 0)
                {
                    for (int i = 0; i < m_pveCardList.Count; i++)
                    {
                        resumeCS.cardId.Add(m_pveCardList[i].id);
                    }
                }
                // The reply is handled in NetworkProc under the same protocol id.
                HttpMgr.HttpCmdRequest<CardResumeCS>(KKNetworkProtocol.ProtocolId.E_PET_RECOVER_1422, resumeCS, true);
            }
            else
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("PET_STATE_MAX"));
            }

            KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_QUICKRECOVERY);
        }
        else
        {
            BuyVipJumpShop();
        }
    }
    void BuyVipJumpShop()
    {
        KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
        KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
    }

    public static GameObject Create()
    {
        // If the window manager rejects registration under the quick-recovery id, the new object
        // is destroyed.
        GameObject obj = Instantiate(Resources.Load("UIWindows/QuickRecoveryWindow")) as GameObject;
        //将物体注册到UIManager类管理
        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_QUICKRECOVERY, obj))
        {
            Destroy(obj);
        }
        KKQuickRecoveryWindow wdt = obj.GetComponent<KKQuickRecoveryWindow>();
        wdt.Show();
        return obj;
    }


    /// <summary>
    /// 网络消息处理
    /// </summary>
    /// <param name="msgCntx"></param>
    void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_PET_RECOVER_1422:
                // A nonzero code means failure: the error message is decoded from the payload and
                // shown, and the counts are not refreshed.
                if (msgCntx.code != 0)
                {
                    ErrSC sc = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(sc.msg);
                }
                else
                {
                    // Init is invoked by name after 0.1 seconds, so renaming Init would silently
                    // stop this refresh.
                    Invoke("Init", 0.1f);
                    KKPopupWindow.ShowPopupWindow(Localization.Get("RECOVERY_SUCC"));
                    CardResumeSC sc = new CardResumeSC();
                    KKNetworkProtocol.KKProtocol.PBDeserialize(sc, msgCntx.cmd);
                    // Cards are marked recovered locally only when no character window is found.
                    if (KKCharacterWindow.GetInstance() == null)
                    {
                        for (int i = 0; i < m_pveCardList.Count; i++)
                        {
                            KKCharacterDataMgr.SharedInstance().SetPbCardRecover(m_pveCardList[i]);
                        }
                    }
                }
                break;
        }
    }
}
