/*
 * Drives a settings window with account, settings and other tabs. Start caches a few widgets by
 * hierarchy path, wires the buttons to click handlers and fills the account tab from KKPlayer.
 * Most actions either flip a value held in KKAppManager and save it to PlayerPrefs at once, or
 * send an HTTP request through HttpMgr; the reply comes back on the CST_NETWORK_CMD message and
 * NetworkProc handles it by protocol id. Closing takes two steps: CloseWindow sends the push
 * settings, and the window destroys itself only when the 6001 reply succeeds. Popup lists for
 * portraits, frames and the blacklist are instantiated when opened and destroyed when closed, each
 * tracked in its own list.
 */
using UnityEngine;
using System.Collections.Generic;
using KKNetworkProtocol;
using LocalDataProto;
using protocol;

public class KKSystemSettingWindow : MonoBehaviour
{
    public GameObject m_closeBtn;
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so GetInstance returns null before Start first runs
    /// and after the window is destroyed.
    /// </summary>
    static KKSystemSettingWindow m_self;
    static bool m_isPressMusic = true;
    static bool m_isPressSound = true;
    public static int m_framesRank = 40;
    /// <summary>
    /// Shared constant 30. It sets the number of portraits built, the scale of the player-count
    /// slider and the low frame-rate setting.
    /// </summary>
    const int m_portraitCount = 30;
    //账户
    public UISprite m_accountPortrait;
    public UILabel m_accountName;
    public UILabel m_accountLevel;
    public UILabel m_playerPromoteLvLabel;
    public UILabel m_accountId;
    public UILabel m_playerLevel;
    public UILabel m_playerExp;
    public UISlider m_expProgress;
    public GameObject m_renameBtn;
    public GameObject m_renamePannel;
    public UIInput m_renameInput;
    public GameObject m_randomBtn;
    public GameObject m_confirmRenameBtn;
    public GameObject m_cancelRenameBtn;
    public GameObject m_coverBackgroundRename;
    //系统
    public GameObject m_accountBtn;
    public GameObject m_settingBtn;
    public GameObject m_otherBtn;
    public GameObject m_accClick;
    public GameObject m_accUnClick;
    public GameObject m_setClick;
    public GameObject m_setUnClick;
    public GameObject m_othClick;
    public GameObject m_othUnClick;   
    public GameObject m_accountPannel;
    public GameObject m_settingPannel;
    public GameObject m_otherPannel;
    public GameObject m_activityPushBtn;
    public GameObject m_routinePushBtn;
    int m_activityNum;
    int m_routineNum;
    bool m_isActivity;
    bool m_isroutine;
    int m_rememberActivityNum;
    int m_rememberRoutineNum;
    //兑换CDKEY
    public GameObject m_exchangeBg;
    public GameObject m_exchangeCDkeyBtn;
    public GameObject m_exchangeCDkeyPannel;
    public GameObject m_confirmExchangeBtn;
    public GameObject m_cancelExchangeBtn;
    public UIInput m_CDkeyInput;
    public GameObject m_coverBackgroundCDKey;
    //Bug反馈
    public GameObject m_bugFeedbackBtn;
    public GameObject m_bugFeedPannel;
    public GameObject m_submitBtn;
    public GameObject m_cancelBtn;
    public UIInput m_bugFeedbackInput;
    public GameObject m_bugCoverBackground;
    //修改头像
    public GameObject m_modifyPortraitBtn;
    public GameObject m_modifyPortraitPannel;
    public GameObject m_modifyCoverBackground;
    public UIGrid m_portraitNode;
    [HideInInspector]
    public string m_portraitName;
    public UISprite m_playerPortrait;
    //修改相框
    public GameObject m_modifyFrameBtn;
    public GameObject m_modifyFramePannel;
    public GameObject m_frameCoverBackground;
    public UIGrid m_frameNode;
    [HideInInspector]
    public int m_frameUrl;
    //黑名单
    public GameObject m_blackListBtn;
    public GameObject m_blackListPannel;
    public UIGrid m_blackListNode;
    [HideInInspector]
    public System.Collections.Generic.List<GameObject> m_blackList = new System.Collections.Generic.List<GameObject>();
    public GameObject m_closeBlackListBtn;
    public GameObject m_blackCoverBackground;
    //设置
    public GameObject m_musicBtn;
    public GameObject m_soundBtn;
    public GameObject m_musicRegulation;
    public GameObject m_soundRegulation;
    public static int m_musicOpenOrClose;
    public static int m_soundOpenOrClose;
    public static int m_activityPush;
    public static int m_routinePush;
    public GameObject m_lowFrames;
    public GameObject m_middleFrames;
    public GameObject m_highFrames;
    public GameObject m_logOutBtn;
    public GameObject m_haemalSwtichBtn;
    public GameObject m_serviceBtn;
    public GameObject m_servicePannel;
    public GameObject m_closeServiceBtn;
    public UIInput m_serviceInput;
    public GameObject m_serviceSendBtn;
    public GameObject m_jumpGameUrlBtn;

    //版本号
    public UILabel m_versionNumLabel;

    /// <summary>
    /// These four are found by path in Start rather than assigned in the inspector, so they stay
    /// null until Start has run.
    /// </summary>
    private UILabel m_playerAmountLabel;
    private UILabel m_showOrHideControllerLabel;
    private UISlider m_playerAmountSlider;
    private UIToggle m_showOrHideControllerToggle;

    public static KKSystemSettingWindow GetInstance()
    {
        return m_self;
    }

    void Start()
    {
        m_self = this;
        // transform.Find returns null if the prefab hierarchy no longer matches these paths.
        // GetComponent would then throw and stop the rest of Start, including all the button
        // wiring below.
        m_playerAmountLabel = transform.Find("Anchor-Center/SettingPanel/Scroll View/BaseSettingPanel/OtherSet/PlayerAmountLabel"
            ).GetComponent<UILabel>();
        m_showOrHideControllerLabel = transform.Find("Anchor-Center/SettingPanel/Scroll View/BaseSettingPanel/GameControllerSet/Label"
            ).GetComponent<UILabel>();
        m_playerAmountSlider = transform.Find("Anchor-Center/SettingPanel/Scroll View/BaseSettingPanel/OtherSet/Slider").GetComponent<UISlider>();
        m_showOrHideControllerToggle = transform.Find("Anchor-Center/SettingPanel/Scroll View/BaseSettingPanel/GameControllerSet/Toggle").GetComponent<UIToggle>();
        // AMOUNT_EX_2 is a format string that takes the count; UpdatePlayerAmountData fills the
        // same label the same way.
        m_playerAmountLabel.text = string.Format(Localization.Get("AMOUNT_EX_2"), KKSceneDataMgr.playerDisplayCount);
        // Maps the stored count onto the slider's 0 to 1 range by dividing by 30. For example, 15
        // players gives 0.5, and PlayerAmountSlider reverses this.
        m_playerAmountSlider.value = KKSceneDataMgr.playerDisplayCount / (float)m_portraitCount;
        m_showOrHideControllerLabel.text = Localization.Get("Controller_Touch");
        // The handler is added before the toggle value is set, so the assignment below may fire
        // it. JoystickOnToggle acts only when the toggle differs from KKSceneDataMgr.isJoystick,
        // so mirroring the current state here causes no mode switch.
        EventDelegate.Add(m_showOrHideControllerToggle.onChange, JoystickOnToggle);
        if (KKSceneDataMgr.isJoystick)
        {
            m_showOrHideControllerToggle.value = true;
        }
        else
        {
            m_showOrHideControllerToggle.value = false;
        }
        // Snapshot used by CloseWindow; only a change from this value sends the 2013 request. The
        // slider does not update it.
        m_oldPlayerCount = KKSceneDataMgr.playerDisplayCount;
        UIEventListener.Get(m_closeBtn).onClick = CloseWindow;
        UIEventListener.Get(m_renameBtn).onClick = renameListen;
        UIEventListener.Get(m_randomBtn).onClick = RandomNameListen;
        UIEventListener.Get(m_confirmRenameBtn).onClick = ConfirmRenameListen;
        UIEventListener.Get(m_cancelRenameBtn).onClick = CancelRanemListen;
        // Cover backgrounds share the cancel handlers, so tapping outside a popup closes it
        // exactly like its cancel button and also clears its input.
        UIEventListener.Get(m_coverBackgroundRename).onClick = CancelRanemListen;
        UIEventListener.Get(m_accountBtn).onClick = AccountListen;
        UIEventListener.Get(m_settingBtn).onClick = SettingListen;
        UIEventListener.Get(m_otherBtn).onClick = OtherListen;
        UIEventListener.Get(m_activityPushBtn).onClick = ActivityPushListen;
        UIEventListener.Get(m_routinePushBtn).onClick = RoutinePushListen;
        UIEventListener.Get(m_exchangeCDkeyBtn).onClick = ExchangeCDkeyListen;
        UIEventListener.Get(m_confirmExchangeBtn).onClick = ConfirmExchangeListen;
        UIEventListener.Get(m_cancelExchangeBtn).onClick = CancelExchangeListen;
        UIEventListener.Get(m_coverBackgroundCDKey).onClick = CancelExchangeListen;
        UIEventListener.Get(m_bugFeedbackBtn).onClick = BugFeedbackListen;
        UIEventListener.Get(m_submitBtn).onClick = SubmitListen;
        UIEventListener.Get(m_cancelBtn).onClick = CancelListen;
        UIEventListener.Get(m_bugCoverBackground).onClick = CancelListen;
        UIEventListener.Get(m_modifyPortraitBtn).onClick = ModifyPortraitListen;
        UIEventListener.Get(m_modifyCoverBackground).onClick = CancelModifyPortraitListen;
        UIEventListener.Get(m_modifyFrameBtn).onClick = ModifyFrameListen;
        UIEventListener.Get(m_frameCoverBackground).onClick = CancelModityFrameListen;
        UIEventListener.Get(m_blackListBtn).onClick = BlackListListen;
        UIEventListener.Get(m_blackCoverBackground).onClick = CloseBlackListen;
        UIEventListener.Get(m_musicBtn).onClick = MusicListen;
        UIEventListener.Get(m_soundBtn).onClick = SoundListen;
        UIEventListener.Get(m_lowFrames).onClick = LowFramesListen;
        UIEventListener.Get(m_middleFrames).onClick = MiddleFramesListen;
        UIEventListener.Get(m_highFrames).onClick = HighFramesListen;
        UIEventListener.Get(m_logOutBtn).onClick = LogoutListen;
        UIEventListener.Get(m_haemalSwtichBtn).onClick = HaemalSwitchListen;
        UIEventListener.Get(m_serviceBtn).onClick = ServiceListen;
        UIEventListener.Get(m_closeServiceBtn).onClick = CloseServiceListen;
        UIEventListener.Get(m_jumpGameUrlBtn).onClick = JumpGameListen;


        //账户
        m_accountName.text = KKPlayer.sharedInstance().GetName();
        m_accountLevel.text = "Lv." + KKPlayer.sharedInstance().GetLv().ToString();
        m_accountId.text = string.Format(Localization.Get("ACCOUNT_ID"), KKPlayer.sharedInstance().GetId());
        m_playerLevel.text = string.Format(Localization.Get("ACCOUNT_LEVEL"), KKPlayer.sharedInstance().GetLv());
        int needExp = KKUserDataMgr.SharedInstance().GetLvNeedExp(KKPlayer.sharedInstance().GetLv());
        m_playerExp.text = KKPlayer.sharedInstance().GetCurrExp() + "/" + needExp;
        // Progress is current experience over the experience needed for the current level, e.g.
        // 150 of 300 gives 0.5.
        m_expProgress.value = (float)KKPlayer.sharedInstance().GetCurrExp() / (float)needExp;
        m_playerPromoteLvLabel.text = string.Format(Localization.Get("TOP_LEVEL"), KKPlayer.sharedInstance().GetLv());
        m_accountPortrait.spriteName = KKPlayer.sharedInstance().GetPortrait();
        m_accountPortrait.MakePixelPerfect();
        m_exchangeBg.SetActive(true);
        //退出登入
        if (!KKPlatformDataMgr.SharedInstance().IsExistLogout())
        {
            // Hides the logout button when the platform data manager reports no logout.
            m_logOutBtn.SetActive(false);
        }

        //官网 客服中心 cdkey功能是否开启
        if (!KKFunctionOpenDataMgr.IsFuncOpen(KKFunctionOpenDataMgr.FuncType.E_OFFICE_WEBSITE))
        {
            // Each gated feature hides the button's parent, not the button itself, so anything
            // sharing that parent disappears with it.
            m_jumpGameUrlBtn.transform.parent.gameObject.SetActive(false);
        }
        if (!KKFunctionOpenDataMgr.IsFuncOpen(KKFunctionOpenDataMgr.FuncType.E_SERVICE_CENTER))
        {
            m_serviceBtn.transform.parent.gameObject.SetActive(false);
        }
        if(!KKFunctionOpenDataMgr.IsFuncOpen(KKFunctionOpenDataMgr.FuncType.E_EXCHANGE_CODE))
        {
            m_exchangeCDkeyBtn.transform.parent.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        m_self = null;
    }

    void OnEnable()
    {
        // Paired with the removals in OnDisable. A disabled window receives no network replies and
        // is not closed when a battle scene opens.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.AddListener(KKMacro.CST_BATTLE_OPEN_SCENE, CloseWindow);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_OPEN_SCENE, CloseWindow);
    }

    void JoystickOnToggle()
    {
        // UIToggle.current is the toggle whose change is being dispatched.
        bool isJoystick = UIToggle.current.value;
        // Changes made while the component is disabled are ignored.
        if (enabled)
        {
            if (KKSceneDataMgr.isJoystick != isJoystick)
            {
                // SwitchControllerMode takes no target value, so it is called only when the toggle
                // disagrees with the current mode.
                KKPlayerControllerEntity.SharedInstance().SwitchControllerMode();
            }
        }
    }

    void CloseWindow()
    {
        // Parameterless overload for the CST_BATTLE_OPEN_SCENE message, which carries no
        // GameObject.
        CloseWindow(gameObject);
    }

    void CloseWindow( GameObject go )
    {
        // Always sends the current push flags. The window is not destroyed here but in NetworkProc
        // when the 6001 reply succeeds. A failed reply shows an error popup, and the window stays
        // open.
        SettingCS settingCs = new SettingCS();
        settingCs.actPush = KKAppManager.m_actPushNum;
        settingCs.nolPush = KKAppManager.m_nolPushNum;
        HttpMgr.HttpCmdRequest(ProtocolId.E_SETTING_PUSH_MSG_6001, settingCs);

        // The visible player count is sent only when it changed since Start; going from 10 and
        // back to 10 sends nothing.
        if (m_oldPlayerCount != KKSceneDataMgr.playerDisplayCount)
        {
            SetSceneVisiblePlayersCS cs = new SetSceneVisiblePlayersCS();
            cs.n = KKSceneDataMgr.playerDisplayCount;
            HttpMgr.HttpCmdRequest(ProtocolId.E_SET_VISABLE_PLAYER_AMOUNT_2013, cs, false);
        }
    }

    public static void Create()
    {
        // The as cast yields null if the loaded resource is not a GameObject, and the next line
        // would then throw.
        GameObject go = Object.Instantiate(Resources.Load("Windows/SystemSetting_Root")) as GameObject;
        go.transform.localPosition = new Vector3(0, 500, 0);
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        // Create broadcasts CST_UIWINDOW_CREATE; CreateSettingPanel does not.
        Messenger.Broadcast(KKMacro.CST_UIWINDOW_CREATE);
    }

    //直接点击设置，特殊窗口打开 client not network
    public static void CreateSettingPanel()
    {
        GameObject go = Object.Instantiate(Resources.Load("Windows/SystemSetting_Root")) as GameObject;
        go.transform.localPosition = new Vector3(0, 500, 0);
        go.transform.localScale = Vector3.one;
        go.SetActive(true);

        // Opens straight on the settings tab. Start has not yet run on the new instance at this
        // point, so SettingListen relies only on inspector-assigned references, which it does.
        go.GetComponent<KKSystemSettingWindow>().SettingListen(null);
    }

    void renameListen( GameObject go )
    {
        m_renamePannel.SetActive(true);
    }

    void RandomNameListen( GameObject go )
    {
        // Passes the current name to the random generator, and the result replaces whatever was
        // typed.
        m_renameInput.value = KKNameRandom.SharedInstance().GetRandName(KKPlayer.sharedInstance().GetName());
    }

    void ConfirmRenameListen( GameObject go )
    {
        // Empty input shows a prompt instead of sending a request. The typed value must stay in
        // the input until the 6002 reply, because NetworkProc takes the new name from the input,
        // not from the reply.
        if (!string.IsNullOrEmpty(m_renameInput.value))
        {
            ResetNameCS resetNameCs = new ResetNameCS();
            resetNameCs.resetName = m_renameInput.value;
            HttpMgr.HttpCmdRequest(ProtocolId.E_CONFIRM_RENAME_MSG_6002, resetNameCs);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLEASE_INPUT_RENAME"));
        }
    }

    void CancelRanemListen( GameObject go )
    {
        m_renamePannel.SetActive(false);
        // Clears the input so the next open starts empty.
        m_renameInput.value = string.Empty;
    }

    void AccountListen( GameObject go )
    {
        // Each tab handler shows its own highlighted button and panel, and the plain buttons of
        // the other two tabs, so exactly one tab looks selected.
        m_setClick.SetActive(false);
        m_setUnClick.SetActive(true);
        m_accClick.SetActive(true);
        m_accUnClick.SetActive(false);
        m_othClick.SetActive(false);
        m_othUnClick.SetActive(true);
        m_accountPannel.SetActive(true);
        m_settingPannel.SetActive(false);
        m_otherPannel.SetActive(false);
    }

    int m_oldPlayerCount;

    void SettingListen( GameObject go )
    {
        m_accClick.SetActive(false);
        m_accUnClick.SetActive(true);
        m_setClick.SetActive(true);
        m_setUnClick.SetActive(false);
        m_othClick.SetActive(false);
        m_othUnClick.SetActive(true);
        m_accountPannel.SetActive(false);
        m_settingPannel.SetActive(true);
        m_otherPannel.SetActive(false);

        // Switch values use 0 for on and 1 for off, so 0 checks the toggle. The push flags below
        // follow the same rule.
        if (KKAppManager.m_musicSwitch == 0)
        {
            m_musicBtn.GetComponent<UIToggle>().value = true;
        }
        else
        {
            m_musicBtn.GetComponent<UIToggle>().value = false;
        }

        if (KKAppManager.m_soundSwitch == 0)
        {
            m_soundBtn.GetComponent<UIToggle>().value = true;
        }
        else
        {
            m_soundBtn.GetComponent<UIToggle>().value = false;
        }

        if (KKAppManager.m_actPushNum == 0)
        {
            m_activityPushBtn.GetComponent<UIToggle>().value = true;
        }
        else
        {
            m_activityPushBtn.GetComponent<UIToggle>().value = false;
        }

        if (KKAppManager.m_nolPushNum == 0)
        {
            m_routinePushBtn.GetComponent<UIToggle>().value = true;
        }
        else
        {
            m_routinePushBtn.GetComponent<UIToggle>().value = false;
        }

        if (KKAppManager.IsShowtripleAttack())
        {
            m_haemalSwtichBtn.GetComponent<UIToggle>().value = true;
        }
        else
        {
            m_haemalSwtichBtn.GetComponent<UIToggle>().value = false;
        }

        // The sliders take the stored volumes directly, so those values are read as the 0 to 1
        // slider range.
        m_musicRegulation.GetComponent<UISlider>().value = KKAppManager.m_musicVolumeSize;
        m_soundRegulation.GetComponent<UISlider>().value = KKAppManager.m_soundVolumeSize;

        // Only 30, 40 and 50 select a toggle, and each of these branches also reapplies the frame
        // rate and saves it again. Any other stored value leaves the toggles and
        // Application.targetFrameRate unchanged.
        if (KKAppManager.m_frameRankNum == m_portraitCount)
        {
            m_lowFrames.GetComponent<UIToggle>().value = true;
            Application.targetFrameRate = m_portraitCount;
            KKAppManager.m_frameRankNum = Application.targetFrameRate;
            PlayerPrefs.SetInt("m_framesRank", KKAppManager.m_frameRankNum);
        }
        else if (KKAppManager.m_frameRankNum == 40)
        {
            m_middleFrames.GetComponent<UIToggle>().value = true;
            Application.targetFrameRate = 40;
            KKAppManager.m_frameRankNum = Application.targetFrameRate;
            PlayerPrefs.SetInt("m_framesRank", KKAppManager.m_frameRankNum);
        }
        else if (KKAppManager.m_frameRankNum == 50)
        {
            m_highFrames.GetComponent<UIToggle>().value = true;
            Application.targetFrameRate = 50;
            KKAppManager.m_frameRankNum = Application.targetFrameRate;
            PlayerPrefs.SetInt("m_framesRank", KKAppManager.m_frameRankNum);
        }
    }

    //音乐滑动条
    public void MusicSide()
    {
        // A slider at 0 is pushed to 0.01 before it is read, so the saved and applied volume never
        // drops below 0.01. Muting is done through MusicListen instead.
        if (m_musicRegulation.GetComponent<UISlider>().value == 0)
        {
            m_musicRegulation.GetComponent<UISlider>().value = 0.01f;
        }
        KKAppManager.m_musicVolumeSize = m_musicRegulation.GetComponent<UISlider>().value;
        PlayerPrefs.SetFloat("m_musicSize", KKAppManager.m_musicVolumeSize);
        KKSoundMgr.SetMusicVolume(KKAppManager.m_musicVolumeSize);
    }

    //音效滑动条
    public void SoundSide()
    {
        // Same 0.01 lower bound as MusicSide, applied to sound effects.
        if (m_soundRegulation.GetComponent<UISlider>().value == 0)
        {
            m_soundRegulation.GetComponent<UISlider>().value = 0.01f;
        }
        KKAppManager.m_soundVolumeSize = m_soundRegulation.GetComponent<UISlider>().value;
        PlayerPrefs.SetFloat("m_soundSize", KKAppManager.m_soundVolumeSize);
        KKSoundMgr.SetSoundVolume(KKAppManager.m_soundVolumeSize);
    }

    public void PlayerAmountSlider()
    {
        // The cast truncates toward zero: a value of 0.49 times 30 is 14.7, which gives 14, and
        // the far end of the slider gives 30.
        int amount = (int)(m_playerAmountSlider.value * m_portraitCount);
        UpdatePlayerAmountData(amount);
    }

    private void UpdatePlayerAmountData(int amount)
    {
        m_playerAmountLabel.text = string.Format(Localization.Get("AMOUNT_EX_2"), amount);
        KKSceneDataMgr.playerDisplayCount = amount;
        // PlayerPrefs stores -1 in place of 0, so the saved value is never 0 even though the
        // in-memory count can be.
        int newAmount = amount == 0 ? -1 : amount;
        PlayerPrefs.SetInt("ShowPlayerAmount", newAmount);
    }

    void OtherListen( GameObject go )
    {
        m_accClick.SetActive(false);
        m_accUnClick.SetActive(true);
        m_setClick.SetActive(false);
        m_setUnClick.SetActive(true);
        m_othClick.SetActive(true);
        m_othUnClick.SetActive(false);
        m_accountPannel.SetActive(false);
        m_settingPannel.SetActive(false);
        m_otherPannel.SetActive(true);
        // The version label is refilled each time this tab opens.
        m_versionNumLabel.text = string.Format(Localization.Get("GAME_VERSION"), "1.0.3");
    }

    void ActivityPushListen( GameObject go )
    {
        // Flips the activity push flag between 0 (toggle checked) and 1 (unchecked) and saves it
        // locally; the server receives it only when CloseWindow runs. Values other than 0 or 1 are
        // left alone.
        if (KKAppManager.m_actPushNum == 0)
        {
            m_activityPushBtn.GetComponent<UIToggle>().value = false;
            PlayerPrefs.SetInt("m_activityPush", 1);
            KKAppManager.m_actPushNum = 1;
        }
        else if (KKAppManager.m_actPushNum == 1)
        {
            m_activityPushBtn.GetComponent<UIToggle>().value = true;
            PlayerPrefs.SetInt("m_activityPush", 0);
            KKAppManager.m_actPushNum = 0;
        }
    }

    void RoutinePushListen( GameObject go )
    {
        // Same scheme as ActivityPushListen, for the routine push flag under m_routinePush.
        if (KKAppManager.m_nolPushNum == 0)
        {
            m_routinePushBtn.GetComponent<UIToggle>().value = false;
            PlayerPrefs.SetInt("m_routinePush", 1);
            KKAppManager.m_nolPushNum = 1;
        }
        else if (KKAppManager.m_nolPushNum == 1)
        {
            m_routinePushBtn.GetComponent<UIToggle>().value = true;
            PlayerPrefs.SetInt("m_routinePush", 0);
            KKAppManager.m_nolPushNum = 0;
        }
    }

    void ExchangeCDkeyListen( GameObject go )
    {
        m_exchangeCDkeyPannel.SetActive(true);
    }

    void ConfirmExchangeListen( GameObject go )
    {
        // An empty key shows a prompt. Otherwise the key is sent as typed, and the 6101 case in
        // NetworkProc handles the reply.
        if (!string.IsNullOrEmpty(m_CDkeyInput.value))
        {
            SendCDKeyCS sendCDKeyCs = new SendCDKeyCS();
            sendCDKeyCs.cdkey = m_CDkeyInput.value;
            HttpMgr.HttpCmdRequest(ProtocolId.E_EXCHANGE_CDKEY_MSG_6101, sendCDKeyCs);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLEASE_PRINT_CDKEY"));
        }
    }

    void CancelExchangeListen( GameObject go )
    {
        m_exchangeCDkeyPannel.SetActive(false);
        m_CDkeyInput.value = string.Empty;
    }

    void BugFeedbackListen( GameObject go )
    {
        m_bugFeedPannel.SetActive(true);
    }

    void SubmitListen( GameObject go )
    {
        // The text is kept until a successful 6201 reply clears it, so a failed submit leaves it
        // in place to send again.
        if (!string.IsNullOrEmpty(m_bugFeedbackInput.value))
        {
            SendBugMsgCS cs = new SendBugMsgCS();
            cs.bugStr = m_bugFeedbackInput.value;
            HttpMgr.HttpCmdRequest(ProtocolId.E_SUBNIT_BUG_MSG_6201, cs);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLESSE_INPUT_BUG"));
        }
    }

    void CancelListen( GameObject go )
    {
        m_bugFeedPannel.SetActive(false);
        m_bugFeedbackInput.value = string.Empty;
    }

    //头像列表
    [HideInInspector]
    public System.Collections.Generic.List<GameObject> m_portraitList = new System.Collections.Generic.List<GameObject>();

    void ModifyPortraitListen( GameObject go )
    {
        m_modifyPortraitPannel.SetActive(true);
        // Builds 30 entries from the HeroPortrait prefab each time the panel opens, and
        // CancelModifyPortraitListen destroys them. Entry i gets portrait number i+1 and the name
        // i, so entry 0 holds portrait 1.
        for (int i = 0; i < m_portraitCount; i++)
        {
            GameObject portrait = (GameObject)Object.Instantiate(Resources.Load("Windows/HeroPortrait"));
            portrait.transform.parent = m_portraitNode.transform;
            portrait.transform.localPosition = Vector3.zero;
            portrait.transform.localScale = Vector3.one;

            KKModifyPortrait kkPortrait = portrait.GetComponent<KKModifyPortrait>();
            kkPortrait.m_portraitNum = i + 1;
            portrait.name = i.ToString();
            // Asks the grid to lay out its children again on its next update.
            m_portraitNode.repositionNow = true;
            m_portraitList.Add(portrait);
        }
    }

    void ConfirmModifyPortraitListen( GameObject go )
    {
        // Sends the selected portrait name, or shows a prompt when nothing has been chosen.
        if (!string.IsNullOrEmpty(m_portraitName))
        {
            ResetIconCS cs = new ResetIconCS();
            cs.iconUrl = m_portraitName;
            HttpMgr.HttpCmdRequest(ProtocolId.E_MODIFY_PORTRAIT_MSG_6003, cs);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("PLEASE_CHOOSE_PORTRAIT"));
        }
    }

    void CancelModifyPortraitListen( GameObject go )
    {
        // Every tracked object is destroyed before the list drops its references, so no entry is
        // left behind in the grid.
        for (int i = 0; i < m_portraitList.Count; i++)
        {
            Destroy(m_portraitList[i]);
        }
        m_portraitList.Clear();
        m_modifyPortraitPannel.SetActive(false);
    }

    //相框列表
    [HideInInspector]
    public System.Collections.Generic.List<GameObject> m_frameList = new System.Collections.Generic.List<GameObject>();

    void ModifyFrameListen( GameObject go )
    {
        m_modifyFramePannel.SetActive(true);
        // Builds 4 frame entries from the same HeroPortrait prefab, using its KKModifyFrame
        // component with frame numbers 1 to 4.
        for (int i = 0; i < 4; i++)
        {
            GameObject frame = (GameObject)Object.Instantiate(Resources.Load("Windows/HeroPortrait"));
            frame.transform.parent = m_frameNode.transform;
            frame.transform.localPosition = Vector3.zero;
            frame.transform.localScale = Vector3.one;
            frame.GetComponent<KKModifyFrame>().m_frameNum = i + 1;
            m_frameList.Add(frame);
            m_frameNode.repositionNow = true;
        }
    }

    public void ConfirmModifyFrameListen( GameObject go )
    {
        ResetIconFrameCS cs = new ResetIconFrameCS();
        cs.iconFrame = m_frameUrl;
        HttpMgr.HttpCmdRequest(ProtocolId.E_MODIFY_FRAME_MSG_6004, cs);
    }

    void CancelModityFrameListen( GameObject go )
    {
        for (int i = 0; i < m_frameList.Count; i++)
        {
            Destroy(m_frameList[i]);
        }
        m_frameList.Clear();
        m_modifyFramePannel.SetActive(false);
    }

    void BlackListListen( GameObject go )
    {
        // The panel opens at once, but its rows are filled only when the 5005 reply arrives.
        m_blackListPannel.SetActive(true);
        GetBlacklistListCS cs = new GetBlacklistListCS();
        HttpMgr.HttpCmdRequest(ProtocolId.E_BLACK_LIST_MSG_5005, cs);
    }

    void CloseBlackListen( GameObject go )
    {
        for (int i = 0; i < m_blackList.Count; i++)
        {
            Destroy(m_blackList[i]);
        }
        m_blackList.Clear();
        m_blackListPannel.SetActive(false);
    }

    void MusicListen( GameObject go )
    {
        // Music switch: 0 means playing with the toggle checked, and 1 means muted. Each click
        // flips the value, saves it under m_musicOpenOrClose and mutes or unmutes through
        // KKSoundMgr.
        if (KKAppManager.m_musicSwitch == 0)
        {
            m_musicBtn.GetComponent<UIToggle>().value = false;
            PlayerPrefs.SetInt("m_musicOpenOrClose", 1);
            KKAppManager.m_musicSwitch = 1;
            KKSoundMgr.SetMusicMute(true);
        }
        else if (KKAppManager.m_musicSwitch == 1)
        {
            m_musicBtn.GetComponent<UIToggle>().value = true;
            PlayerPrefs.SetInt("m_musicOpenOrClose", 0);
            KKAppManager.m_musicSwitch = 0;
            KKSoundMgr.SetMusicMute(false);
        }
    }

    void SoundListen( GameObject go )
    {
        // Same scheme for sound effects, saved under m_soundOpenOrClose.
        if (KKAppManager.m_soundSwitch == 0)
        {
            m_soundBtn.GetComponent<UIToggle>().value = false;
            PlayerPrefs.SetInt("m_soundOpenOrClose", 1);
            KKAppManager.m_soundSwitch = 1;
            KKSoundMgr.SetSoundMute(true);
        }
        else if (KKAppManager.m_soundSwitch == 1)
        {
            m_soundBtn.GetComponent<UIToggle>().value = true;
            KKAppManager.m_soundSwitch = 0;
            PlayerPrefs.SetInt("m_soundOpenOrClose", 0);
            KKSoundMgr.SetSoundMute(false);
        }
    }

    /// <summary>
    /// Static, so it can be called without an open window. It writes 1 to both PlayerPrefs and
    /// KKAppManager.
    /// </summary>
    public static void SetCombineSkillAnimClose()
    {
        PlayerPrefs.SetInt("m_tripleAttackShow", 1);
        KKAppManager.m_tripleAttackShow = 1;
    }

    void HaemalSwitchListen( GameObject go )
    {
        // Clicking while the animation is shown stores 1 through SetCombineSkillAnimClose;
        // otherwise it stores 0. The toggle follows the new state.
        if (KKAppManager.IsShowtripleAttack())
        {
            m_haemalSwtichBtn.GetComponent<UIToggle>().value = false;
            SetCombineSkillAnimClose();
        }
        else
        {
            m_haemalSwtichBtn.GetComponent<UIToggle>().value = true;
            PlayerPrefs.SetInt("m_tripleAttackShow", 0);
            KKAppManager.m_tripleAttackShow = 0;
        }
    }

    void LowFramesListen( GameObject go )
    {
        // The low setting uses the constant 30 as the frame rate. Each frame handler applies its
        // rate, copies it into KKAppManager and saves it under m_framesRank.
        m_lowFrames.GetComponent<UIToggle>().value = true;
        Application.targetFrameRate = m_portraitCount;
        KKAppManager.m_frameRankNum = Application.targetFrameRate;
        PlayerPrefs.SetInt("m_framesRank", KKAppManager.m_frameRankNum);
    }

    void MiddleFramesListen( GameObject go )
    {
        m_middleFrames.GetComponent<UIToggle>().value = true;
        Application.targetFrameRate = 40;
        KKAppManager.m_frameRankNum = Application.targetFrameRate;
        PlayerPrefs.SetInt("m_framesRank", KKAppManager.m_frameRankNum);
    }

    void HighFramesListen( GameObject go )
    {
        m_highFrames.GetComponent<UIToggle>().value = true;
        Application.targetFrameRate = 50;
        KKAppManager.m_frameRankNum = Application.targetFrameRate;
        PlayerPrefs.SetInt("m_framesRank", KKAppManager.m_frameRankNum);
    }

    void LogoutListen( GameObject go )
    {
        // Logs out of both the platform SDK and the statistics SDK. This window does not close
        // itself here.
        KKAndroidSdkMgr.SdkLogout();
        KKStatisticsSdk.Logout();
    }

    //客服中心
    void ServiceListen( GameObject go )
    {
        // Shows the service text in a query window; m_servicePannel is not opened here.
        KKQueryWindow.ShowQueryWindow(Localization.Get("SERVICE"), KKAppManager.m_serviceContent, Localization.Get("CLOSE"), null);
    }

    void CloseServiceListen( GameObject go )
    {
        m_servicePannel.SetActive(false);
    }

    //官网
    void JumpGameListen( GameObject go )
    {
        Application.OpenURL("http://www.game-site.example");
    }

    /// <summary>
    /// Card from the 1401 reply and the last successful 6101 reply. DelayShowCard reads both, and
    /// ClearCardInfo resets both.
    /// </summary>
    protocol.Card m_cardInfo;
    protocol.SendCDKeySC m_instance;

    private void ClearCardInfo()
    {
        // Passed as both callbacks to KKGetCharacterWindow.Create, so the stored card is dropped
        // whichever way that window calls back.
        m_cardInfo = null;
        m_instance = null;
    }

    private void DelayShowCard()
    {
        // Runs through Invoke 0.1 seconds after a successful 6101 reply with a nonzero cardId. It
        // passes m_cardInfo, which only the 1401 case sets, from the first card in that reply.
        KKLocalCharacterInfo localCharacterInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_instance.cardId);
        KKGetCharacterWindow.Create(m_cardInfo, localCharacterInfo.m_name, ClearCardInfo, ClearCardInfo);
    }

    void NetworkProc( KKProtocol.RspMsgCntx msgCntx )
    {
        // Every reply passes through this switch by message id. For each handled id, a nonzero
        // code shows the server's error text in a popup and skips the rest of the case. Ids not
        // listed are ignored.
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_CONFIRM_RENAME_MSG_6002:
                if (msgCntx.code != 0)
                {
                    ErrSC errSc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errSc.msg);
                }
                else
                {
                    ResetNameSC resetNameSc = new ResetNameSC();
                    KKProtocol.PBDeserialize(resetNameSc, msgCntx.cmd);
                    // Takes the new name from the input rather than the reply, then updates this
                    // window and the city main UI label; KKCityMainUICtrl.GetInstance() must
                    // return an instance at this point.
                    KKPlayer.sharedInstance().SetName(m_renameInput.value);
                    m_accountName.text = KKPlayer.sharedInstance().GetName();
                    KKCityMainUICtrl.GetInstance().m_nameLabel.text = KKPlayer.sharedInstance().GetName();
                    m_renameInput.value = string.Empty;
                    m_renamePannel.SetActive(false);
                    KKPopupWindow.ShowPopupWindow(Localization.Get("RENAME_SUCCEFUL"));
                }
                break;
            case ProtocolId.E_SETTING_PUSH_MSG_6001:
                if (msgCntx.code != 0)
                {
                    ErrSC errSc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errSc.msg);
                }
                else
                {
                    SettingSC setSc = new SettingSC();
                    KKProtocol.PBDeserialize(setSc, msgCntx.cmd);
                    // Destroying here completes the close started by CloseWindow; OnDisable then
                    // removes the listeners.
                    Destroy(gameObject);
                }
                break;
            case ProtocolId.E_GET_SETTING_PUSH_MSG_6005:
                if (msgCntx.code != 0)
                {
                    ErrSC errSc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errSc.msg);
                }
                else
                {
                    GetSettingInfoSC getSettingInfoSc = new GetSettingInfoSC();
                    KKProtocol.PBDeserialize(getSettingInfoSc, msgCntx.cmd);
                    m_activityNum = getSettingInfoSc.actPush;
                    m_rememberActivityNum = getSettingInfoSc.actPush;
                    m_routineNum = getSettingInfoSc.nolPush;
                    m_rememberRoutineNum = getSettingInfoSc.nolPush;
                    // In this reply 1 checks the toggle, and values other than 0 or 1 leave the
                    // toggles as they are.
                    if (m_activityNum == 1)
                    {
                        m_activityPushBtn.GetComponent<UIToggle>().value = true;
                        m_isActivity = true;
                    }
                    else if (m_activityNum == 0)
                    {
                        m_activityPushBtn.GetComponent<UIToggle>().value = false;
                        m_isActivity = false;
                    }
                    if (m_routineNum == 1)
                    {
                        m_routinePushBtn.GetComponent<UIToggle>().value = true;
                        m_isroutine = true;
                    }
                    else if (m_routineNum == 0)
                    {
                        m_routinePushBtn.GetComponent<UIToggle>().value = false;
                        m_isroutine = false;
                    }
                }
                break;
            case ProtocolId.E_EXCHANGE_CDKEY_MSG_6101:
                if (msgCntx.code != 0)
                {
                    ErrSC errSc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errSc.msg);
                }
                else
                {
                    SendCDKeySC sendCDKeySc = new SendCDKeySC();
                    KKProtocol.PBDeserialize(sendCDKeySc, msgCntx.cmd);
                    // The input is cleared, but the panel stays open.
                    m_CDkeyInput.value = string.Empty;

                    m_instance = sendCDKeySc;
                    // A cardId of zero means there is no card to show; otherwise the card window
                    // opens after a 0.1 second Invoke.
                    if (sendCDKeySc.cardId != 0)
                    {
                        Invoke("DelayShowCard", 0.1f);
                    }

                }
                break;
            case ProtocolId.E_GET_CHARACTER_LIST_1401:
                 if (msgCntx.code != 0)
                {
                    ErrSC errSc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errSc.msg);
                }
                else
                {
                    GetCardsSC getCardsSC = new GetCardsSC();
                    KKProtocol.PBDeserialize(getCardsSC, msgCntx.cmd);
                    // Keeps only the first card; an empty card list would throw an index error
                    // here.
                    m_cardInfo = getCardsSC.cards[0];
                }
                break;

            case ProtocolId.E_SUBNIT_BUG_MSG_6201:
                if (msgCntx.code != 0)
                {
                    ErrSC errSc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errSc.msg);
                }
                else
                {
                    SendBugMsgSC sendBugSc = new SendBugMsgSC();
                    KKProtocol.PBDeserialize(sendBugSc, msgCntx.cmd);
                    m_bugFeedbackInput.value = string.Empty;
                    KKPopupWindow.ShowPopupWindow(Localization.Get("SUBMIT_BUG_SUCCESS"));
                }
                break;
            case ProtocolId.E_BLACK_LIST_MSG_5005:
                if (msgCntx.code != 0)
                {
                    ErrSC errSc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errSc.msg);
                }
                else
                {
                    GetBlacklistListSC getBlacklistSc = new GetBlacklistListSC();
                    KKProtocol.PBDeserialize(getBlacklistSc, msgCntx.cmd);
                    // An empty list shows a notice, and the loop below then builds nothing.
                    if (getBlacklistSc.list.Count == 0)
                    {
                        KKPopupWindow.ShowPopupWindow(Localization.Get("NO_REMOVE_BLACKLIST"));
                    }
                    for (int i = 0; i < getBlacklistSc.list.Count; i++)
                    {
                        // Each row gets the level, name, id, portrait and its index in the reply.
                        // Rows are added to the grid and tracked so CloseBlackListen can destroy
                        // them.
                        GameObject go = (GameObject)Object.Instantiate(Resources.Load("Windows/BlcakListItem"));
                        go.transform.parent = m_blackListNode.transform;
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localScale = Vector3.one;

                        KKBlackListItem kkBlackListItem = go.GetComponent<KKBlackListItem>();
                        kkBlackListItem.m_playerLv = getBlacklistSc.list[i].lv;
                        kkBlackListItem.m_playerName = getBlacklistSc.list[i].name;
                        kkBlackListItem.m_playerId = getBlacklistSc.list[i].id;
                        kkBlackListItem.m_playerPortrait = getBlacklistSc.list[i].iconUrl;
                        kkBlackListItem.m_indexNum = i;

                        m_blackList.Add(go);
                        m_blackListNode.repositionNow = true;
                    }
                }
                break;
            case ProtocolId.E_SEND_BLACKLIST_MSG_5003:
                if (msgCntx.code != 0)
                {
                    ErrSC errSc = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errSc.msg);
                }
                else
                {
                    SetBlacklistSC setBlacklistSc = new SetBlacklistSC();
                    KKProtocol.PBDeserialize(setBlacklistSc, msgCntx.cmd);
                    // KKBlackListItem.m_blackSeleteItem is the row chosen for removal. Destroy
                    // takes effect at the end of the frame, so Remove still finds the reference.
                    // The remaining rows are then reparented and the grid is asked to reposition.
                    Destroy(KKBlackListItem.m_blackSeleteItem);
                    m_blackList.Remove(KKBlackListItem.m_blackSeleteItem);
                    for (int i = 0; i < m_blackList.Count; i++)
                    {
                        m_blackList[i].transform.parent = m_blackListNode.transform;
                        m_blackList[i].transform.localScale = Vector3.one;
                        m_blackList[i].transform.localPosition = Vector3.zero;
                        m_blackListNode.repositionNow = true;
                    }
                }
                break;
        }
    }
}
