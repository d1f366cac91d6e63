/*
 * Drives a Unity client's login scene. It signs the player in through an account panel or a
 * platform SDK, picks a server from the login server's list, and checks the client and resource
 * versions. It then logs into the game server and runs the first-time character and starter-pet
 * creation. Control runs Awake, then Start (optionally after unpacking bundled resources), then
 * LoginAccountProc and LoginLoginServerReq; every server reply comes back through NetworkProc,
 * which switches on the protocol id and calls the next step. The start button leads to
 * CheckVersionAndRes, then to a resource download or PreLoginGameServer, and the game-server reply
 * picks the intro or the pet screen by user state. Static fields keep the account, chosen server
 * and server list beyond this component's life, and coroutines chain the intro by starting and
 * stopping each other by name.
 */
using UnityEngine;
using KKNetworkProtocol;
using protocol;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Most public GameObject and UIInput fields are scene references set in the inspector;
/// m_ServerSelectSpr is overwritten in Awake by a lookup under Camera/ButtonPanel.
/// </summary>
public class KKLoginWindow : MonoBehaviour
{
    public kkServerSelect m_ServerSelectSpr;
    public GameObject m_startGameBtn;
    public KKUnzipInnerResource m_unzipInnerResCS;
    public GameObject m_buttonPanel;
    public GameObject m_loginPanel;
    public GameObject m_loginConfirmBtn;
    public GameObject m_loginQuickPlayBtn;
    public UIInput m_loginUserNameInput;
    public UIInput m_loginPasswordInput;
    public GameObject m_loginRegBtn;
    public GameObject m_playerCreatorPanel;
    public GameObject m_printNamePanel;
    public GameObject m_playerCConfirmBtn;
    public GameObject m_playerCBackBtn;
    public UIInput m_playerCInput;
    public GameObject m_playerCRandNameBtn;
    public GameObject m_registerPanel;
    public GameObject m_registerConfirmBtn;
    public GameObject m_registerBackBtn;
    public UIInput m_registerUserNameInput;
    public UIInput m_registerPasswordInput;
    public UIInput m_registerConfirmPwInput;
    public UIInput m_registerActivationInput;
    public KKUpdateResPanel m_updateResPanel;
    public GameObject m_MakePlayer;
    public GameObject m_MakePlayerBoy;
    public GameObject m_MakePlayerGirl;
    public GameObject m_MakePlayerBg;
    public GameObject m_MakePlayerBoyBtn;
    public GameObject m_MakePlayerGirlBtn;
    public GameObject m_MakePlayerOKBtn;
    public GameObject m_MakePlayerPet1;
    public GameObject m_MakePlayerPet2;
    public GameObject m_MakePlayerPet3;
    public GameObject m_MakePlayerPet;
    public GameObject m_Ball1;
    public GameObject m_Ball2;
    public GameObject m_Ball3;
    public GameObject m_OpenAnimation;
    public GameObject m_OpenAnimationTake;
    private Animation m_MakePlayerBoyAnimation;
    private Animation m_MakePlayerGirlAnimation;
    private Animation m_DaMuAnimation;
    /// <summary>
    /// Which of the three balls is open (1, 2 or 3; 0 before any). SetPetData compares against it
    /// so a repeated choice does nothing, and MakePet looks up the table entry whose orederId
    /// equals it.
    /// </summary>
    private int OpenStyle = 0;
    /// <summary>
    /// Gender sent with CreatePlayerCS: 1 when the boy model is chosen, 0 for the girl; SetMakePlay
    /// and OnClickBoyBtn set 1, OnClickGirlBtn sets 0.
    /// </summary>
    private int m_PlayerGender = 0;
    /// <summary>
    /// Card id sent by PlayerCPanelConfirm; filled from the pmId of the m_MakePlayerXml entry that
    /// matches the chosen ball, starting with the orederId 2 entry in SetSelectPet.
    /// </summary>
    private int m_PlayerCardId = 0;
    /// <summary>
    /// Step counter of the intro dialogue. The label key is "ACTIVITY_TITLE_21" followed by this
    /// number, so step 0 reads ACTIVITY_TITLE_210. Reaching 2 hands over to the throw animation,
    /// AnimationTake3 moves it to 3, and reaching 8 ends the intro.
    /// </summary>
    private int m_TaskNum = 0;
    /// <summary>
    /// Pet avatar shown on the select screen, keyed by OpenStyle; SetPetData destroys and clears it
    /// before a new ball opens, and OnClickMakeDrag rotates every entry.
    /// </summary>
    private Dictionary<int, GameObject> m_DicPet = new Dictionary<int, GameObject>();
    /// <summary>
    /// Arena map instance kept under key 0, so SetMakePlay can destroy the intro's copy before
    /// loading its own, and SetSelectPet loads one only while this is empty.
    /// </summary>
    private Dictionary<int, GameObject> m_DicMap = new Dictionary<int, GameObject>();
    /// <summary>
    /// Model name sent with CreatePlayerCS, kept in step with m_PlayerGender by the same setters.
    /// </summary>
    private string m_Modename = string.Empty;
    /// <summary>
    /// Static, so it outlives this component; when true, Start loads local data but does not call
    /// LoginAccountProc.
    /// </summary>
    public static bool m_staIsBackFromFirstBattle = false;
    /// <summary>
    /// Read when a login-server (10002) reply succeeds: true stores the register inputs as the
    /// saved credentials. LoginPanelConfirm clears it.
    /// </summary>
    private bool isRegister = false;
    /// <summary>
    /// Read by the same reply: true leaves the saved credentials untouched. Set by LoginQuickPlay,
    /// cleared by LoginPanelConfirm.
    /// </summary>
    private bool isQuickPlay = false;
    public KKTencentLoginPanel m_tencentLoginPanel;
    public GameObject m_clearDataBtn;
    /// <summary>
    /// Maintenance text of the previously used server, copied from the list when its state is 2 and
    /// shown by PreLoginGameServer in place of a login.
    /// </summary>
    private string m_PreserveText = string.Empty;

    /// <summary>
    /// Login-server account id from the 10002 reply; RefreshGameServerList sends it back when
    /// polling the server list.
    /// </summary>
    public static long accountId = 0;
    public static string accountName;
    public static string serverName;

    /// <summary>
    /// Last server list received, read by GetSeverNameById; the same List object is also handed to
    /// the server selector and to KKUIDataMgr.
    /// </summary>
    private static List<ServerItem> m_staServerList = null;
    /// <summary>
    /// Server chosen by SetServerName; LoginGameServerReq and the 1002 handler read its srvId, so
    /// it must be set before the start button leads to a game-server login.
    /// </summary>
    public static ServerItem m_currSelectedServerInfo = null;
    /// <summary>
    /// prevSrvId from the 10002 reply, reused when a periodic 10001 refresh rebuilds the list so
    /// the same server stays selected.
    /// </summary>
    private static int m_preSrvId = 0;

    /// <summary>
    /// True while the game server reports an account that still needs a character (user state 1 or
    /// 2). It stops RefreshGameServerList from polling and makes the next successful 1002 reply
    /// report role creation to the SDK once.
    /// </summary>
    private static bool m_createPlayer = false;
    private bool m_isCheckingVersion = false;
    public GameObject m_blackPanel;
    public GameObject m_blackPanel2;
    public GameObject m_createCharacterCamera_1;
    public GameObject m_createCharacterCamera_2;
    Animation m_pkqAnimation;
    /// <summary>
    /// Last version reply; OpenUpdateGameUrl reads its ver.url.
    /// </summary>
    VersionWSC m_currVersionInfo = null;
    private static bool m_staHadLoadAllData = false;

    /// <summary>
    /// Runs before Start. It resets leftovers of a previous session and registers the network
    /// listener that OnDestroy removes. It also prefills the login inputs from the saved
    /// credentials and binds the character-creation buttons. The GameObject.Find path for the
    /// dialog-touch camera must exist in the scene, since SetActive is called on the result
    /// directly.
    /// </summary>
    void Awake()
    {
        KKWaitingWindow.HideWaitingWindow();
        // Replaces the inspector value with the selector found under Camera/ButtonPanel, the same
        // subtree UpdateGameServerItemList searches later.
        m_ServerSelectSpr = transform.Find("Camera/ButtonPanel").GetComponent<kkServerSelect>();
        m_buttonPanel.SetActive(false);
        // All server replies arrive through NetworkProc; registering here, before Start can send
        // the first request, means no reply is missed.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        ReleaseAllPbData();
        m_loginUserNameInput.value = KKUserAccount.SharedInstance().GetAccountId();
        m_loginPasswordInput.value = KKUserAccount.SharedInstance().GetPassword();
        // Fits the main UI camera and both character-creation cameras to the viewport rectangle
        // KKAppManager computes.
        Camera gameCamera = transform.root.GetComponentInChildren<Camera>();
        KKAppManager.SetCameraViewportRect(gameCamera);
        KKAppManager.SetCameraViewportRect(m_createCharacterCamera_1.GetComponent<Camera>());
        KKAppManager.SetCameraViewportRect(m_createCharacterCamera_2.GetComponent<Camera>());

        // The creation-stage buttons are bound here rather than in Start; the three pet objects
        // share one handler, which tells them apart by object name.
        UIEventListener.Get(m_MakePlayerBoyBtn).onClick = OnClickBoyBtn;
        UIEventListener.Get(m_MakePlayerGirlBtn).onClick = OnClickGirlBtn;
        UIEventListener.Get(m_MakePlayerOKBtn).onClick = OnClickMakeOKBtn;
        UIEventListener.Get(m_MakePlayerPet1).onClick = OnClickSelectPetBtn;
        UIEventListener.Get(m_MakePlayerPet2).onClick = OnClickSelectPetBtn;
        UIEventListener.Get(m_MakePlayerPet3).onClick = OnClickSelectPetBtn;
        // Dragging on the pet area feeds OnClickMakeDrag, which turns the shown pet.
        UIEventListener.Get(m_MakePlayerPet).onDrag = OnClickMakeDrag;
		GameObject.Find("Main/DilogTouchScreenUIRoot/Camera").SetActive(false);
        KKBgDownloadMgr.Release();
    }
    /// <summary>
    /// Removes every Messenger listener this component adds; the last four are added only by
    /// RegMsgCallback. The InvokeRepeating started there ends with the component itself.
    /// </summary>
    void OnDestroy()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener(KKMacro.CST_DOWNLOAD_FINISHED, UpdateResFinished);
        Messenger.RemoveListener(KKMacro.CST_LOGIN_GAME_SERVER_SUCC, LoginGameServerSucc);
        Messenger.RemoveListener(KKMacro.CST_3RD_PARTY_LOGIN_SUCC, Login3rdPartySucc);
        Messenger.RemoveListener(KKMacro.CST_3RD_PARTY_LOGOUT_SUCC, Logout3rdPartySucc);
    }
    /// <summary>
    /// Button-style handler forwarding to the Android SDK login; the GameObject parameter only fits
    /// the NGUI click delegate.
    /// </summary>
    void SdkLoginEvent(GameObject go)
    {
        KKAndroidSdkMgr.SdkLogin();
    }

    void SdkLogoutEvent(GameObject go)
    {
        KKAndroidSdkMgr.SdkLogout();
    }

    void SdkPurchaseEvent(GameObject go)
    {
        KKAndroidSdkMgr.GetOrderId(200100011, 1);
    }

    /// <summary>
    /// Handler for CST_LOGIN_GAME_SERVER_SUCC: shows the background, hides the creator panel and
    /// the model stage, then opens a confirmation dialog with a fixed English text.
    /// </summary>
    void LoginGameServerSucc()
    {
        m_MakePlayerBg.SetActive(true);
        m_playerCreatorPanel.SetActive(false);
        m_MakePlayer.SetActive(false);
        KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), "Login game server successful\nYou can purchase now", Localization.Get("CONFIRM"), null, null, null, true);
    }

    /// <summary>
    /// Handler for CST_3RD_PARTY_LOGIN_SUCC: once the SDK reports a sign-in, hides the SDK login
    /// panel and asks the login server for the account and server list.
    /// </summary>
    void Login3rdPartySucc()
    {
        m_buttonPanel.SetActive(true);
        m_tencentLoginPanel.gameObject.SetActive(false);
        LoginLoginServerReq();
    }

    /// <summary>
    /// Handler for CST_3RD_PARTY_LOGOUT_SUCC: restarts the sign-in choice from the beginning.
    /// </summary>
    void Logout3rdPartySucc()
    {
        LoginAccountProc();
    }

    /// <summary>
    /// Chooses how the player signs in. Without a third-party user system the account/password
    /// panel is shown and nothing is sent. With one, Android and iOS each either start the SDK
    /// login or, when already signed in, go straight to LoginLoginServerReq; any other runtime
    /// platform does nothing here.
    /// </summary>
    void LoginAccountProc()
    {
        if (!KKPlatformDataMgr.SharedInstance().IsUse3rdUserSystem())
        {
            m_loginPanel.SetActive(true);
            return;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            if (!KKAndroidSdkMgr.IsLogined())
            {
                OpenLoginPanel();
            }
            else
            {
                m_tencentLoginPanel.gameObject.SetActive(false);
                LoginLoginServerReq();
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!KKIosSdkMgr.IsLogined())
            {
                // The iOS branch never opens an in-game panel; it hands sign-in to the SDK
                // directly.
                KKIosSdkMgr.SdkLogin();
            }
            else
            {
                m_tencentLoginPanel.gameObject.SetActive(false);
                LoginLoginServerReq();
            }
        }
    }

    /// <summary>
    /// Android sign-in entry. When the SDK is not signed in, it shows one of three things: the
    /// password panel (no third-party system), the in-game SDK login panel for one platform ID, or
    /// the SDK's own login for the rest. When already signed in, only two platform IDs go on to the
    /// login-server request; the others do nothing here.
    /// </summary>
    void OpenLoginPanel()
    {
        if (!KKAndroidSdkMgr.IsLogined())
        {
            if (!KKPlatformDataMgr.SharedInstance().IsUse3rdUserSystem())
            {
                m_loginPanel.SetActive(true);
                return;
            }

            if (PlatformID.E_YING_YONG_BAO == KKPlatformDataMgr.SharedInstance().GetID())
            {
                m_tencentLoginPanel.gameObject.SetActive(true);
            }
            else
            {
                KKAndroidSdkMgr.SdkLogin();
            }
        }
        else
        {
            if (PlatformID.E_YING_YONG_BAO == KKPlatformDataMgr.SharedInstance().GetID()
                        || PlatformID.E_SOU_GOU == KKPlatformDataMgr.SharedInstance().GetID())
            {
                m_buttonPanel.SetActive(true);
                LoginLoginServerReq();
            }
        }
    }
    /// <summary>
    /// Adds the SDK, download and game-login listeners and starts polling the server list every 30
    /// seconds after a 30-second delay. Start reaches it on exactly one of its two paths, directly
    /// or through UnzipInnerResFinished.
    /// </summary>
    void RegMsgCallback()
    {
        Messenger.AddListener(KKMacro.CST_DOWNLOAD_FINISHED, UpdateResFinished);
        Messenger.AddListener(KKMacro.CST_3RD_PARTY_LOGIN_SUCC, Login3rdPartySucc);
        Messenger.AddListener(KKMacro.CST_LOGIN_GAME_SERVER_SUCC, LoginGameServerSucc);
        Messenger.AddListener(KKMacro.CST_3RD_PARTY_LOGOUT_SUCC, Logout3rdPartySucc);

        // InvokeRepeating finds the method by its string name, so renaming RefreshGameServerList
        // would stop the polling without a compile error.
        InvokeRepeating("RefreshGameServerList", 30f, 30f);
    }

    /// <summary>
    /// Closes all UI windows, binds the login, register and creation buttons, then decides whether
    /// bundled resources must be unpacked first. Example: on Android with no stored
    /// "unzipInnerResVer", or one other than "1.0.3", both panels stay hidden and
    /// UnzipInnerResFinished continues the flow later. In the editor or on desktop the unpack step
    /// is always skipped.
    /// </summary>
    void Start()
    {
        Messenger.Broadcast(KKMacro.CST_UIWINDOW_CLOSE_ALL);

        UIEventListener.Get(m_startGameBtn).onClick = StartGame;
        UIEventListener.Get(m_loginConfirmBtn).onClick = LoginPanelConfirm;
        UIEventListener.Get(m_loginQuickPlayBtn).onClick = LoginQuickPlay;
        UIEventListener.Get(m_loginRegBtn).onClick = EnterRegisterPanel;
        UIEventListener.Get(m_playerCConfirmBtn).onClick = PlayerCPanelConfirm;
        UIEventListener.Get(m_playerCBackBtn).onClick = PlayerCPanelBack;
        UIEventListener.Get(m_playerCRandNameBtn).onClick = RandPlayerName;
        UIEventListener.Get(m_registerBackBtn).onClick = RegisterBackBtnEvent;
        UIEventListener.Get(m_registerConfirmBtn).onClick = RegisterConfirmBtnEvent;
        UIEventListener.Get(m_clearDataBtn).onClick = ClearDataEvent;

        // The clear-data button is bound but kept hidden, so ClearDataEvent runs only if something
        // re-enables it.
        m_clearDataBtn.SetActive(false);

        string innerResVer = string.Empty;
        innerResVer = PlayerPrefs.GetString("unzipInnerResVer");
        if ((string.IsNullOrEmpty(innerResVer) || !innerResVer.Equals("1.0.3")) &&
            (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer))
        {
            m_buttonPanel.SetActive(false);
            m_loginPanel.SetActive(false);

            m_unzipInnerResCS.gameObject.SetActive(true);
            m_unzipInnerResCS.mOnUnzipFinished = UnzipInnerResFinished;
        }
        else
        {
            // The button panel is shown up front except when the platform name contains the marker
            // string checked here; in that case the successful 10002 reply shows it.
            if (!KKPlatformDataMgr.SharedInstance().GetName().Contains("Saturn"))
            {
                m_buttonPanel.SetActive(true);
            }

            RegMsgCallback();
            LoadAllLocalData();
            // After returning from the first battle the data is reloaded, but sign-in is not
            // restarted from here.
            if (!m_staIsBackFromFirstBattle)
            {
                LoginAccountProc();
            }
        }

        KKSoundMgr.PlayBgMsc("login_bg", true);
    }

    /// <summary>
    /// Polled every 30 seconds. While the Android SDK reports a sign-in and no character creation
    /// is in progress, it asks the login server for a fresh list. The 10001 reply is applied with
    /// the remembered m_preSrvId.
    /// </summary>
    void RefreshGameServerList()
    {
        if (KKAndroidSdkMgr.IsLogined() && !m_createPlayer)
        {
            ServerListWCS cs = new ServerListWCS();
            cs.accountId = accountId;
            cs.platform = KKPlatformDataMgr.SharedInstance().GetName();
            cs.version = "1.0.3";
            HttpMgr.HttpCmdRequest<ServerListWCS>(KKPlatformDataMgr.SharedInstance().GetLoginUrl(), ProtocolId.E_GET_GAME_SERVER_LIST_10001, cs);
        }
    }

    /// <summary>
    /// Sends the client version, sub-platform, OS name and current resource version to the login
    /// server. The 16001 reply chooses between a forced app update, a resource download and going
    /// on to the game-server login.
    /// </summary>
    void CheckVersionAndRes()
    {
        m_isCheckingVersion = true;
        VersionWCS cs = new VersionWCS();
        cs.platform = KKPlatformDataMgr.GetSubPlatform();
        cs.resplatform = KKPlatformDataMgr.GetOsName();
        cs.resversion = KKAppManager.m_staResVersion.ToString();
        cs.version = "1.0.3";
        HttpMgr.HttpCmdRequest<VersionWCS>(KKPlatformDataMgr.SharedInstance().GetLoginUrl(), ProtocolId.E_CHECK_GAME_VERSION_16001, cs);
    }

    /// <summary>
    /// Start-button handler. Unless the platform name contains the marker string, an SDK that is
    /// not signed in sends the player back through LoginAccountProc instead of checking the
    /// version.
    /// </summary>
    void StartGame(GameObject go)
    {
        if (!KKPlatformDataMgr.SharedInstance().GetName().Contains("Saturn") && !KKAndroidSdkMgr.IsLogined())
        {
            LoginAccountProc();
            return;
        }

        CheckVersionAndRes();
    }

    /// <summary>
    /// Builds the login-server request. The platform name picks which SDK values go into ext, a
    /// query-style string that starts with pt=&lt;platform&gt; in most branches. Example: the
    /// default branch with platform "p", account "a" and password "b" gives
    /// "pt=p&amp;account=a&amp;password=b". Only the first case and the default assign account,
    /// platform and password; two cases leave ext unset.
    /// </summary>
    void LoginLoginServerReq()
    {
        LoginWCS cs = new LoginWCS();
        string platform = KKPlatformDataMgr.SharedInstance().GetName();
        switch (platform)
        {
            case "uc":
                cs.account = string.Empty;
                cs.platform = string.Empty;
                cs.password = string.Empty;
                // This branch blanks the plain account fields and carries the SDK uid in ext
                // alone.
                cs.ext = string.Format("pt={0}&sid={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "baidu":
                cs.ext = string.Format("pt={0}&accesstoken={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;            
            case "xiaomi":
                cs.ext = string.Format("pt={0}&uid={1}&session={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "huawei":
                cs.ext = string.Format("pt={0}&access_token={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "jinli":
                cs.ext = string.Format("pt={0}&amigoToken={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "vivo":
                cs.ext = string.Format("pt={0}&access_token={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "lianxiang":
                cs.ext = string.Format("pt={0}&lpsust={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "wandoujia":
                cs.ext = string.Format("pt={0}&uid={1}&token={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "yijie-qianbao":
                cs.ext = string.Format("pt={0}&sdk={1}&uin={2}&sess={3}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName(), KKAndroidSdkMgr.SdkGetGameKey());
                break;
            case "xy":
                cs.ext = string.Format("pt={0}&uid={1}&token={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "zhuoyi":
                cs.ext = string.Format("pt={0}&uid={1}&access_token={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "tencent":
                // pt here is the game key's value rather than the platform name; a game key other
                // than these two leaves ext unset.
                if (KKAndroidSdkMgr.SdkGetGameKey() == "qq")
                {
                    cs.ext = string.Format("pt={0}&openid={1}&openkey={2}", "qq", KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                }
                else if (KKAndroidSdkMgr.SdkGetGameKey() == "weixin")
                {
                    cs.ext = string.Format("pt={0}&openid={1}&accessToken={2}", "weixin", KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                }
                break;
            case "dangle":
                cs.ext = string.Format("pt={0}&umid={1}&token={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "anzhi":
                cs.ext = string.Format("pt={0}&sid={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "youku":
                cs.ext = string.Format("pt={0}&sessionid={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "haima":
                cs.ext = string.Format("pt={0}&uid={1}&validateToken={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "liebao":
                cs.ext = string.Format("pt={0}&username={1}&logintime={2}&sign={3}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName(), KKAndroidSdkMgr.SdkGetGameKey());
                break;
            case "youlong":
                cs.ext = string.Format("pt={0}&token={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "yingyonghui":
                cs.ext = string.Format("pt={0}&ticket={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "jifeng":
                cs.ext = string.Format("pt={0}&token={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "huashuo":
                cs.ext = string.Format("pt={0}&roleid={1}&roletoken={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "htc":
                cs.ext = string.Format("pt={0}&userId={1}&account={2}&accountSign={3}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName(), KKAndroidSdkMgr.SdkGetGameKey());
                break;
            case "youxin":
                cs.ext = string.Format("pt={0}&token={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "liulian":
                cs.ext = string.Format("pt={0}&sid={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "liulian-gzbns":
                cs.ext = string.Format("pt={0}&sid={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "tongbulv":
                cs.ext = string.Format("pt={0}&uid={1}&token={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "anqu":
                cs.ext = string.Format("pt={0}&userid={1}&sid={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "kaixuan":
                cs.ext = string.Format("pt={0}&token={1}", platform, KKAndroidSdkMgr.SdkGetToken());
                break;
            case "yijie-istorm":
                cs.ext = string.Format("pt={0}&sdk={1}&uin={2}&sess={3}", platform, KKAndroidSdkMgr.SdkGetChannelId(), KKAndroidSdkMgr.SdkGetSdkUid(), KKAndroidSdkMgr.SdkGetToken());
                break;
            case "17173":
                cs.ext = string.Format("pt={0}&loginTime={1}&userName={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "youyaoqi":
                // This branch puts the typed username and password into ext like the default, but
                // leaves the plain account, platform and password fields unassigned.
                cs.ext = string.Format("pt={0}&account={1}&password={2}", platform, m_loginUserNameInput.value, m_loginPasswordInput.value);
                break;
            case "sanliuling":
                break;
            case "muzhiwan":
                cs.ext = string.Format("pt={0}&token={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "oppo":
                cs.ext = string.Format("pt={0}&token={1}&ssoid={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "chongchong":
                cs.ext = string.Format("pt={0}&token={1}&uid={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "jrtt":
                cs.ext = string.Format("pt={0}&uId={1}&accessToken={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "pptv":
                break;
            case "360":
                cs.ext = string.Format("pt={0}&accessToken={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "sougou":
                cs.ext = string.Format("pt={0}&userId={1}&sessionKey={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "kupai":
                cs.ext = string.Format("pt={0}&authcode={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "meizu":
                cs.ext = string.Format("pt={0}&uid={1}&sessionId={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "7659":
                cs.ext = string.Format("pt={0}&token={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "4399":
                cs.ext = string.Format("pt={0}&uid={1}&state={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "91wan":
                cs.ext = string.Format("pt={0}&uid={1}&state={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "guopan":
                cs.ext = string.Format("pt={0}&game_uin={1}&token={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "kuaifa":
                cs.ext = string.Format("pt={0}&openid={1}&token={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "kaopu":
                cs.ext = string.Format("pt={0}&url={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "hupu":
                cs.ext = string.Format("pt={0}&uid={1}&token={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "lehihi":
                cs.ext = string.Format("pt={0}&username={1}&token={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "mumayi":
                cs.ext = string.Format("pt={0}&uid={1}&token={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "paojiao":
                cs.ext = string.Format("pt={0}&token={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "woniu":
                cs.ext = string.Format("pt={0}&sessionId={1}&userid={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "xiongmaowan":
                cs.ext = string.Format("pt={0}&code={1}", platform, KKAndroidSdkMgr.SdkGetUid());
                break;
            case "07073":
                cs.ext = string.Format("pt={0}&username={1}&token={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "le8":
                // This case and the last two read user id and name from the iOS SDK manager
                // instead of the Android one.
                cs.ext = string.Format("pt={0}&uid={1}&token={2}", platform, KKIosSdkMgr.GetUserId(), KKIosSdkMgr.GetUserName());
                break;
            case "pengyouwan":
                cs.ext = string.Format("pt={0}&uid={1}&token={2}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName());
                break;
            case "moge":
                cs.ext = string.Format("pt={0}&username={1}&token={2}&sign={3}", platform, KKAndroidSdkMgr.SdkGetUid(), KKAndroidSdkMgr.SdkGetUserName(), KKAndroidSdkMgr.SdkGetGameKey());
                break;
            case "kaixuan_appstore":
                cs.ext = string.Format("pt={0}&token={1}", platform, KKIosSdkMgr.GetUserId());
                break;
            case "kaixuan_yijie":
                cs.ext = string.Format("pt={0}&token={1}", platform, KKIosSdkMgr.GetUserId());
                break; 
            // Any platform name not listed above uses the typed account and password, set in the
            // plain fields and again inside ext.
            default:
                cs.account = m_loginUserNameInput.value;
                cs.platform = platform;
                cs.password = m_loginPasswordInput.value;
                cs.ext = string.Format("pt={0}&account={1}&password={2}", platform, m_loginUserNameInput.value, m_loginPasswordInput.value);
                break;
        }
        // Version, system info and sub-platform are set after the switch, so every branch sends
        // them.
        cs.version = "1.0.3";
        cs.systemInfo = KKSystemInfo.GetInfo();
        cs.subPlatform = KKPlatformDataMgr.GetSubPlatform();
        Debug.Log("E_LOGIN_LOGIN_SERVER_10002, version=" + cs.version + ", pt=" + cs.platform + ", subPlatform=" + cs.subPlatform + ", url=" + KKPlatformDataMgr.SharedInstance().GetLoginUrl());
        HttpMgr.HttpCmdRequest<LoginWCS>(KKPlatformDataMgr.SharedInstance().GetLoginUrl(), ProtocolId.E_LOGIN_LOGIN_SERVER_10002, cs);
    }

    /// <summary>
    /// Callback from the unpack component. It shows the button panel on third-party platforms or
    /// the password panel otherwise, then records "1.0.3" so later Starts skip unpacking. It then
    /// continues like Start's normal path: listeners, local data, sign-in.
    /// </summary>
    void UnzipInnerResFinished()
    {
        if (KKPlatformDataMgr.SharedInstance().IsUse3rdUserSystem())
        {
            m_buttonPanel.SetActive(true);
        }
        else
        {
            m_loginPanel.SetActive(true);
        }

        RegMsgCallback();
        // The version is written only once unpacking has reported success, so an unpack that never
        // finishes runs again on the next launch.
        PlayerPrefs.SetString("unzipInnerResVer", "1.0.3");
        m_unzipInnerResCS.gameObject.SetActive(false);
        LoadAllLocalData();
        LoginAccountProc();
    }

    /// <summary>
    /// Server-list button handler, bound in the 10002 reply; delegates to the selector's
    /// InitDateHttp.
    /// </summary>
    void OnClickServerBtn(GameObject obj)
    {
        m_ServerSelectSpr.InitDateHttp();
    }

    /// <summary>
    /// Last gate before the game-server login. If the list marked the previous server as under
    /// maintenance (m_bIsPreserve), it shows that server's maintenance text and stops; otherwise it
    /// sends LoginGameServerReq.
    /// </summary>
    void PreLoginGameServer()
    {
        if (KKSingleton<KKUISystem>.Instance.m_bIsPreserve)
        {
            KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), m_PreserveText, Localization.Get("CONFIRM"), Localization.Get("CONFIRM"), null, null, true);
        }
        else
        {
            LoginGameServerReq();
        }
    }

    /// <summary>
    /// Handler for CST_DOWNLOAD_FINISHED: hides the update panel, shows the buttons, reloads all
    /// local tables after the download, then goes through the maintenance gate.
    /// </summary>
    void UpdateResFinished()
    {
        m_updateResPanel.gameObject.SetActive(false);
        m_buttonPanel.SetActive(true);

        LoadAllLocalData();
        PreLoginGameServer();
    }
    /// <summary>
    /// Clears state left by a previous session before a new login. Tutorial windows and the
    /// self-player object are removed every time. The manager resets run only while
    /// m_staIsFirstBattle is false, so coming back from the scripted first battle keeps that data.
    /// </summary>
    void ReleaseAllPbData()
    {
        KKTutorialMgr.DestroyWindow();
        KKWeakTutorialMgr.DestroyWindow();
        GameObject hero = GameObject.Find("SelfPlayer(Clone)");
        // Scene state is cleared only when a player object was actually found and destroyed.
        if (hero != null)
        {
            Destroy(hero);
            KKSceneDataMgr.ClearState();
        }
        if (!KKAppManager.m_staIsFirstBattle)
        {
            KKPlayer.Destroy();
            KKItemDataMgr.SharedInstance().ClearPbItemList();
            KKCharacterDataMgr.SharedInstance().ClearServerData();
            KKAppManager.m_staHadLogined = false;
            KKChattingDataMgr.SharedInstance().Release();
            TorvoNia.Singleton<KKTaskController>.GetInstance().Reset();

            KKTutorialDataMgr.SharedInstance().ClearData();
            KKCurrencyController.m_actionPowerCntx = new KKCurrencyController.ActionPowerCntx();

            KKMonoSingleton<KKUISystemRun>.Instance.m_BackAttack_1 = 0;
            KKSingleton<KKUISystem>.Instance.ResetData();
            KKTutorialMgr.Release();
            KKFunctionOpen.GetInstance().Release();
            KKTradeDataManager.GetInstance().ClearDataList();

            KKActiveRechargeData.GetInstance().RevertActivePanel();
            KKNoticeWindowData.GetInstance().ReverNoticeList();

            KKExtractequipmentDataManager.GetInstance().ResetExtractRed();
            KKMysticalShopData.GetInstance().ResetShopTime();

            KKGetHeroData.GetInstance().CleanGetHeroData();

            KKCityDecorateDataMgr.SharedInstance().Release();

            KKCharacterExchangeData.GetInstance().ClearExchangeData();
            KKCharacterExchangeData.GetInstance().ClearExchangeInfo();

            KKCharacterRecoverData.GetInstance().ClearRecoverData();

            KKGetTiredData.GetInstance().ResetTiredTime();

            KKBadgeDataMgr.GetInstance().ClearData();

            KKInteractionDataMgr.SharedInstance().ClearData();

            KKBattleDataMgr.SharedInstance().Release();
        }
    }
    /// <summary>
    /// Loads every local data table through its manager. It is reached from Start, after unpacking
    /// and after a resource update, so it can run more than once in one scene.
    /// </summary>
    void LoadAllLocalData()
    {
        KKItemDataMgr.SharedInstance().LoadLocalItemsData();
        KKCharacterDataMgr.SharedInstance().LoadLocalCharacterData();
        KKAtlasResMgr.SharedInstance().LoadAllAtlasRes();
        KKSkillDataMgr.SharedInstance().LoadLocalData();
        KKRiskerShopDataMgr.SharedInstance().LoadRiskerShopData();
        KKFunctionOpenDataMgr.GetInstance().LoadFunctionOpenData();
        KKTaskDataMgr.SharedInstance().LoadLocalData();
        KKSingleton<KKUISystem>.Instance.LoadXmlData();

        KKVipLocalDataMgr.GetInstance().LoadLocalData();
        KKTutorialDataMgr.SharedInstance().LoadData();
        KKUserDataMgr.SharedInstance().LoadLocalData();
        KKLocalization.UpdateLanguage();
        KKSceneDataMgr.SharedInstance().LoadLocalSceneData();
        KKPersonalityDataMgr.SharedInstance().LoadLocalPersonalityData();

        KKLocalActivityDataMgr.Instance().LoadLoaclActivityData();
        KKCityBuildingDataMgr.SharedInstance().LoadLocalCityBuildingData();
        KKInstanceDataMgr.SharedInstance().LoadLocalData();
        KKMineDataMgr.GetInstance().LoadMineData();
        KKPlunderGoldRewardData.GetInstance().LoadPlunderGoldRewardData();
        KKTrainingSchoolBuildingDataMgr.ShareInstance().LoadLocalTrainingData();
        KKStoryDataMgr.SharedInatance().LoadStorySetData();
        KKTradePostBuildingDataMgr.ShareInstance().LoadLocalTradePostData();
        KKTradeItemPriceMgr.GetInstance().LoadLocalTradePriceData();
    }

    /// <summary>
    /// Resets the stored resource version to 1, both in PlayerPrefs and in the static copy, so the
    /// next CheckVersionAndRes reports version 1; also zeroes the triple-attack flag the same two
    /// ways.
    /// </summary>
    void ClearDataEvent(GameObject go)
    {
        PlayerPrefs.SetInt("ResVersion", 1);
        KKAppManager.m_staResVersion = 1;

        PlayerPrefs.SetInt("m_tripleAttackShow", 0);
        KKAppManager.m_tripleAttackShow = 0;
    }

    /// <summary>
    /// Password-panel confirm. It clears the register and quick-play flags so a successful reply
    /// saves the typed credentials. An empty username shows an error; an empty password is still
    /// sent.
    /// </summary>
    void LoginPanelConfirm(GameObject go)
    {
        isRegister = false;
        isQuickPlay = false;

        if (string.IsNullOrEmpty(m_loginUserNameInput.value))
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("REGISTER_ERROR_1"));
        }
        else
        {
            LoginLoginServerReq();
        }
    }

    /// <summary>
    /// Returns from the password panel to the button panel.
    /// </summary>
    void LoginPanelBack(GameObject go)
    {
        m_buttonPanel.SetActive(true);
        m_loginPanel.SetActive(false);
    }

    /// <summary>
    /// Quick play: sends a rapid login with the SDK's MAC address as account, an empty password and
    /// a fixed platform string. It then sets isQuickPlay so the successful reply leaves the saved
    /// credentials alone.
    /// </summary>
    void LoginQuickPlay(GameObject go)
    {
        LoginWCS cs = new LoginWCS();
        cs.account = KKAndroidSdkMgr.SdkGetMacAddress();
        cs.platform = "Saturn";
        cs.rapid = true;
        cs.password = string.Empty;
        HttpMgr.HttpCmdRequest<LoginWCS>(KKPlatformDataMgr.SharedInstance().GetLoginUrl(), ProtocolId.E_LOGIN_LOGIN_SERVER_10002, cs);
        isQuickPlay = true;
    }

    /// <summary>
    /// Swaps the password panel for the register panel; RegisterBackBtnEvent reverses it.
    /// </summary>
    void EnterRegisterPanel(GameObject go)
    {
        m_loginPanel.SetActive(false);
        m_registerPanel.SetActive(true);
    }

    /// <summary>
    /// Confirms the starter pet by sending create request 1006, with m_PlayerCardId as its only
    /// formation entry; that field holds the pet last chosen on the select screen.
    /// </summary>
    void PlayerCPanelConfirm(GameObject go)
    {
        SelectRoleCS cs = new SelectRoleCS();
        cs.selectedFormationIds.Add(m_PlayerCardId);
        HttpMgr.HttpCmdRequest<SelectRoleCS>(ProtocolId.E_CREATE_PLAYER_1006, cs);
    }

    /// <summary>
    /// Asks the name generator for a new name, passing the current input, which SetOpenAnimationUI
    /// and SetSelectPet pass before the player has typed anything.
    /// </summary>
    void RandPlayerName(GameObject go)
    {
        m_playerCInput.value = KKNameRandom.SharedInstance().GetRandName(m_playerCInput.value);
    }

    /// <summary>
    /// Back from the creator: shows the button panel and background and hides the creation stage.
    /// </summary>
    void PlayerCPanelBack(GameObject go)
    {
        m_buttonPanel.SetActive(true);
        m_MakePlayerBg.SetActive(true);
        m_playerCreatorPanel.SetActive(false);
        m_MakePlayer.SetActive(false);
    }

    /// <summary>
    /// Entry for game-server user state 1; runs the intro setup.
    /// </summary>
    void ShowPlayerCPanel()
    {
        SetOpenAnimationUI();
        return;
    }

    /// <summary>
    /// Builds the intro. It hides the login panels, fills a random name and shows the intro root.
    /// Three things are placed under it: the presenter model looping "carry", the arena map from
    /// its asset bundle, and a pet model from a fixed local character entry, each with a container
    /// prefab child. It ends by starting the dialogue coroutine.
    /// </summary>
    void SetOpenAnimationUI()
    {
        UIEventListener.Get(m_OpenAnimationTake).onClick = OnClickTakeButton;
        m_buttonPanel.SetActive(false);
        m_loginPanel.SetActive(false);
        m_MakePlayerBg.SetActive(false);
        RandPlayerName(null);
        m_OpenAnimation.SetActive(true);
        GameObject prefabCharParent = (GameObject)Resources.Load("Characters/CharacterContainer");
        GameObject prefabCharParentUI = (GameObject)Resources.Load("Characters/UICharacterContainer");
        GameObject result = KKAvatarMgr.SharedInstance().CreateAvatar("PM_Hero_ProfessorOak", 0);
        // Parenting, then zero position and rotation with unit scale, puts the model exactly at
        // the Penson/penson anchor.
        result.transform.parent = m_OpenAnimation.transform.Find("Penson/penson").transform;
        result.transform.localPosition = Vector3.zero;
        result.transform.localScale = Vector3.one;
        result.transform.localEulerAngles = new Vector3(0, 0, 0);
        result.AddComponent<KKPetAnimationRecovery>();
        m_DaMuAnimation = result.GetComponent<Animation>();
        KKGameEntityUtils.PlayAnimation(m_DaMuAnimation, "carry", 0.2f, true);
        GameObject hpParentUI = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabCharParent, result.transform).gameObject;
        hpParentUI.transform.localPosition = new Vector3(0, 0.01f, 0);
        hpParentUI.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        hpParentUI.transform.localEulerAngles = new Vector3(0, 0, 0);

        AssetBundle bossBundle = KKUtils.LoadAssetBundle(KKFileUtils.GetFilePath(string.Format("/AssetBundles/Maps/{0}.assetbundle", "PM_BattleScene_PVPArea")));
        GameObject newBossGo = (GameObject)GameObject.Instantiate(bossBundle.mainAsset);
        newBossGo.transform.parent = m_OpenAnimation.transform;
        newBossGo.transform.localPosition = Vector3.zero;
        newBossGo.transform.localScale = Vector3.one;
        KKUtils.MeshRendererResetMaterials(newBossGo);
        // Stored at key 0 so SetMakePlay destroys this copy when it loads its own map.
        m_DicMap[0] = newBossGo;
        // Unload(false) releases the bundle's data but keeps the instantiated map and the assets
        // already loaded from it.
        bossBundle.Unload(false);

        LocalDataProto.KKLocalCharacterInfo localCharacter5 = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(170100002);
        GameObject result1 = KKAvatarMgr.SharedInstance().CreateUiAvatarWithAnimation(localCharacter5.m_modelName, localCharacter5.m_isFlash);
        result1.transform.parent = m_OpenAnimation.transform.Find("Pet/pet").transform;
        result1.transform.localPosition = Vector3.zero;
        result1.transform.localScale = Vector3.one;
        result1.transform.localEulerAngles = new Vector3(0, 0, 0);
        m_pkqAnimation = result1.GetComponent<Animation>();
        GameObject hpParentUI1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabCharParent, result1.transform).gameObject;
        hpParentUI1.transform.localPosition = new Vector3(0, 0.02f, 0);
        hpParentUI1.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        hpParentUI1.transform.localEulerAngles = new Vector3(0, 0, 0);

        OpenAnimationTakeUI();
    }

    /// <summary>
    /// Every coroutine here is started by its string name, which is what lets StopCoroutine with
    /// the same name stop it; each Close/Open pair restarts one so only a single instance runs.
    /// </summary>
    void OpenAnimationTakeUI()
    {
        StartCoroutine("AnimationTake");
        return;
    }

    void CloseAnimationTakeUI()
    {
        StopCoroutine("AnimationTake");
        return;
    }

    void OpenAnimationTakeUI1()
    {
        StartCoroutine("AnimationTake1");
        return;
    }

    void CloseAnimationTakeUI1()
    {
        StopCoroutine("AnimationTake1");
        return;
    }

    void OpenAnimationTakeUI2()
    {
        StartCoroutine("AnimationTake2");
        return;
    }

    void CloseAnimationTakeUI2()
    {
        StopCoroutine("AnimationTake2");
        return;
    }

    void OpenAnimationTakeUI3()
    {
        StartCoroutine("AnimationTake3");
        return;
    }

    void CloseAnimationTakeUI3()
    {
        StopCoroutine("AnimationTake3");
        return;
    }

    void OpenAnimationTakeUI4()
    {
        StartCoroutine("AnimationTake4");
        return;
    }

    void CloseAnimationTakeUI4()
    {
        StopCoroutine("AnimationTake4");
        return;
    }

    /// <summary>
    /// Dialogue loop of the intro. Each pass shows the line for m_TaskNum, replays the typewriter,
    /// waits 4 seconds and advances. Example: entering at 0 shows ACTIVITY_TITLE_210; 4 s later it
    /// shows ACTIVITY_TITLE_211; after 8 s the count reaches 2 and AnimationTake1 takes over.
    /// AnimationTake3 later sets 3 and restarts this loop, which shows steps 3 to 7 and calls
    /// GotoMakePlay at 8.
    /// </summary>
    IEnumerator AnimationTake()
    {
        bool go = true;
        GameObject Contenbj = m_OpenAnimationTake.transform.Find("Root/Content/ContentLabel").gameObject;
        TypewriterEffect ContenbjTypew = Contenbj.GetComponent<TypewriterEffect>();
        do
        {
            // Also checked on entry, because OnClickTakeButton can advance the count to 2 and
            // restart this coroutine.
            if (m_TaskNum == 2)
            {
                go = false;
                m_OpenAnimationTake.SetActive(false);
                CloseAnimationTakeUI1();
                OpenAnimationTakeUI1();
            }
            else
            {
                // Turning the box off and on resets it before the new text is set and the
                // typewriter rewinds.
                m_OpenAnimationTake.SetActive(false);
                m_OpenAnimationTake.SetActive(true);
                Contenbj.GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_21" + m_TaskNum.ToString());
                ContenbjTypew.Clear();
                ContenbjTypew.ResetToBeginning();
            }
            yield return new WaitForSeconds(4f);
            // go is already false when the entry check handed over, so the count is not advanced a
            // second time.
            if (go)
            {
                m_TaskNum++;
                // Re-enables the typewriter, which OnClickTakeButton disables when the player
                // skips to the full line.
                ContenbjTypew.enabled = true;
                if (m_TaskNum == 2)
                {
                    go = false;
                    m_OpenAnimationTake.SetActive(false);
                    CloseAnimationTakeUI1();
                    OpenAnimationTakeUI1();
                }
                else if (m_TaskNum == 8)
                {
                    go = false;
                    GotoMakePlay();
                }
            }
        } while (go);
    }

    /// <summary>
    /// Throw sequence, timed from its start. The camera animator starts at 0 s, the presenter's
    /// "drop" at 0.5 s and the throw sound at 1.0 s. The pet effect appears at 1.7 s, and
    /// AnimationTake3 reveals the pet at 2.2 s.
    /// </summary>
    IEnumerator AnimationTake1()
    {
        m_OpenAnimation.transform.Find("Camera").GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(0.5f);
        KKGameEntityUtils.PlayAnimation(m_DaMuAnimation, "drop", 0.2f, false);
        StopCoroutine("AnimationTake2");
        StartCoroutine("AnimationTake2");
		StartCoroutine("AnimationTake5");
        yield return new WaitForSeconds(1.2f);
        m_OpenAnimation.transform.Find("Pet/Effect").gameObject.SetActive(true);
        StopCoroutine("AnimationTake3");
        StartCoroutine("AnimationTake3");
		yield break;
    }

    /// <summary>
    /// Plays the throw sound half a second after it is started.
    /// </summary>
    IEnumerator AnimationTake5()
    {
        yield return new WaitForSeconds(0.5f);
        KKSoundMgr.PlaySeByAbName("base/PM_SE_Pokeball_Throw");
    }

    /// <summary>
    /// Waits frame by frame until "drop" has stopped, then loops "idle"; the do-while lets at least
    /// one frame pass before the first check.
    /// </summary>
    IEnumerator AnimationTake2()
    {
        do
        {
            yield return null;
        } while (KKGameEntityUtils.AnimationIsPlaying(m_DaMuAnimation, "drop"));
        KKGameEntityUtils.PlayAnimation(m_DaMuAnimation, "idle", 0.2f, true);
        yield break;
    }

    /// <summary>
    /// Reveals the pet, plays its "speact" once, and moves the dialogue from step 2 to 3 by
    /// restarting AnimationTake; 0.2 s later it plays the UI sound and starts the mouth animation.
    /// </summary>
    IEnumerator AnimationTake3()
    {
        yield return new WaitForSeconds(0.5f);
        m_OpenAnimation.transform.Find("Pet/pet").gameObject.SetActive(true);
        KKGameEntityUtils.PlayAnimation(m_pkqAnimation, "speact", 0.2f, false);
        m_TaskNum++;
        CloseAnimationTakeUI();
        OpenAnimationTakeUI();
        yield return new WaitForSeconds(0.2f);
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_PM_PIKACHU_SCREAM);
        StartCoroutine("PikachuSpeak");
    }

    /// <summary>
    /// Flaps the pet's mouth six times by switching the emoji on its skinned meshes between open
    /// and normal, with blinking paused. Open waits 0.15 s (0.5 s on the sixth) and closed waits
    /// 0.15 s (0.3 s after the third), about 2.3 s in all. It then waits for "speact" to end and
    /// loops "idle".
    /// </summary>
    IEnumerator PikachuSpeak()
    {
        int count = 0;
        SkinnedMeshRenderer[] smrArr = m_pkqAnimation.GetComponentsInChildren<SkinnedMeshRenderer>();
        KKUIAvatarAnimation avatarCS = m_pkqAnimation.GetComponent<KKUIAvatarAnimation>();
        if (avatarCS != null)
        {
            avatarCS.StartOrStopBlink(false);
        }
        do
        {
            KKCharacterDataMgr.SetEmoji(smrArr, KKCharacterDataMgr.EmojiType.E_SPEAK_OPEN_MOUTH);
            if (count == 5)
            {
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(0.15f);
            }
            KKCharacterDataMgr.SetEmoji(smrArr, KKCharacterDataMgr.EmojiType.E_NORMAL);
            if (count == 2)
            {
                yield return new WaitForSeconds(0.3f);
            }
            else
            {
                yield return new WaitForSeconds(0.15f);
            }
            count++;
        } while (count < 6);

        if (avatarCS != null)
        {
            avatarCS.StartOrStopBlink(true);
        }

        // Polled once per frame; idle starts with no crossfade as soon as "speact" is no longer
        // playing.
        while (true)
        {
            if (!m_pkqAnimation.IsPlaying("speact"))
            {
                KKGameEntityUtils.PlayAnimation(m_pkqAnimation, "idle", 0f, true);
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Tap on the dialogue box. If the label already shows the whole line, the step advances: at 8
    /// the box hides and the intro ends, otherwise AnimationTake restarts on the new line. If the
    /// typewriter is still typing, it is disabled and the full text shown at once, so a second tap
    /// advances.
    /// </summary>
    void OnClickTakeButton(GameObject obj)
    {
        GameObject Contenbj = m_OpenAnimationTake.transform.Find("Root/Content/ContentLabel").gameObject;
        TypewriterEffect ContenbjTypew = Contenbj.GetComponent<TypewriterEffect>();
        string strcc = Localization.Get("ACTIVITY_TITLE_21" + m_TaskNum.ToString());
        int strInt = strcc.Length;
        int strInt1 = Contenbj.GetComponent<UILabel>().text.Length;
        // Only lengths are compared; the label counts as complete once its text is as long as the
        // localized line.
        if (strInt == strInt1)
        {
            m_TaskNum++;
            ContenbjTypew.enabled = true;
            if (m_TaskNum == 8)
            {
                m_OpenAnimationTake.SetActive(false);
                GotoMakePlay();
            }
            else
            {
                CloseAnimationTakeUI();
                OpenAnimationTakeUI();
            }
        }
        else
        {
            ContenbjTypew.enabled = false;
            Contenbj.GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_21" + m_TaskNum.ToString());
        }
    }

    /// <summary>
    /// Leaves the intro by restarting the fade coroutine.
    /// </summary>
    void GotoMakePlay()
    {
        CloseAnimationTakeUI4();
        OpenAnimationTakeUI4();
    }

    /// <summary>
    /// Fade into character creation. The first black panel's alpha rises by frame time until it
    /// passes 0.5, about 31 frames at 60 fps. The intro is then hidden and the creation stage built
    /// and shown. The second black panel starts at 0.5 and fades from the overshoot value down to
    /// 0.
    /// </summary>
    IEnumerator AnimationTake4()
    {
        m_blackPanel.SetActive(true);
        MeshRenderer mr = m_blackPanel.GetComponent<MeshRenderer>();
        float alpha = 0f;
        while (true)
        {
            alpha += Time.deltaTime;
            if (alpha > 0.5f)
            {
                mr.material.color = new Color(0f, 0f, 0f, 0.5f);
                break;
            }
            mr.material.color = new Color(0f, 0f, 0f, alpha);
            yield return null;
        }
        // Stops the dialogue loop so it cannot advance m_TaskNum after the intro has closed.
        CloseAnimationTakeUI();
        m_OpenAnimationTake.SetActive(false);
        m_OpenAnimation.SetActive(false);

        SetMakePlay();
        m_MakePlayer.SetActive(true);
        m_playerCreatorPanel.SetActive(true);
        ShowPrintNamePanel();
        m_blackPanel2.SetActive(true);
        mr = m_blackPanel2.GetComponent<MeshRenderer>();
        mr.material.color = new Color(0f, 0f, 0f, 0.5f);
        yield return null;
        while (true)
        {
            // alpha continues from where the first loop stopped, slightly above 0.5, so the
            // fade-in takes about as long as the fade-out.
            alpha -= Time.deltaTime;
            if (alpha < 0f)
            {
                mr.material.color = new Color(0f, 0f, 0f, 0f);
                break;
            }
            mr.material.color = new Color(0f, 0f, 0f, alpha);
            yield return null;
        }
    }

    /// <summary>
    /// Builds the boy and girl models under their anchors with container children, selects the boy
    /// by default (gender 1 and its model name) and hides the three balls. It then replaces the
    /// intro's map with a fresh instance under the creation stage.
    /// </summary>
    void SetMakePlay()
    {
        GameObject prefabCharParent = (GameObject)Resources.Load("Characters/CharacterContainer");
        GameObject boyPbPrefab = KKEntityAppearence.CreateAppearence("PM_Hero_Calem").gameObject;
        GameObject girlPbPrefab = KKEntityAppearence.CreateAppearence("PM_Hero_Serena").gameObject;
        m_playerCreatorPanel.transform.Find("Root/Title/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_174");
        m_MakePlayer.transform.Find("Boy/boy").gameObject.SetActive(true);
        m_MakePlayer.transform.Find("Girl/girl").gameObject.SetActive(false);
        m_Ball1.SetActive(false);
        m_Ball2.SetActive(false);
        m_Ball3.SetActive(false);
        m_PlayerGender = 1;
        m_Modename = "PM_Hero_Calem";
        boyPbPrefab.transform.parent = m_MakePlayerBoy.transform;
        boyPbPrefab.transform.localPosition = Vector3.zero;
        boyPbPrefab.transform.localScale = Vector3.one;
        boyPbPrefab.transform.localEulerAngles = new Vector3(0, 0, 0);
        boyPbPrefab.AddComponent<KKPetAnimationRecovery>();
        m_MakePlayerBoyAnimation = boyPbPrefab.GetComponent<Animation>();
        GameObject c_hpParent_ui = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabCharParent, boyPbPrefab.transform).gameObject;
        c_hpParent_ui.transform.localPosition = new Vector3(0, 0.01f, 0);
        c_hpParent_ui.transform.localScale = new Vector3(0.5f, 0.5f, 0.7f);
        c_hpParent_ui.transform.localEulerAngles = new Vector3(0, 0, 0);

        girlPbPrefab.transform.parent = m_MakePlayerGirl.transform;
        girlPbPrefab.transform.localPosition = Vector3.zero;
        girlPbPrefab.transform.localScale = Vector3.one;
        girlPbPrefab.transform.localEulerAngles = new Vector3(0, 0, 0);
        girlPbPrefab.AddComponent<KKPetAnimationRecovery>();
        m_MakePlayerGirlAnimation = girlPbPrefab.GetComponent<Animation>();
        GameObject c_hpParent_ui21 = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabCharParent, girlPbPrefab.transform).gameObject;
        c_hpParent_ui21.transform.localPosition = new Vector3(0, 0.01f, 0);
        c_hpParent_ui21.transform.localScale = new Vector3(0.5f, 0.5f, 0.7f);
        c_hpParent_ui21.transform.localEulerAngles = new Vector3(0, 0, 0);
        // Destroy does not change the dictionary, so its keys can be iterated while the stored
        // maps are destroyed; Clear then empties it for the new instance.
        foreach (int key in m_DicMap.Keys)
        {
            if (m_DicMap[key] != null)
            {
                Destroy(m_DicMap[key]);
            }
        }
        m_DicMap.Clear();
        AssetBundle bossBundle = KKUtils.LoadAssetBundle(KKFileUtils.GetFilePath(string.Format("/AssetBundles/Maps/{0}.assetbundle", "PM_BattleScene_PVPArea")));
        GameObject newBossGo = (GameObject)GameObject.Instantiate(bossBundle.mainAsset);
        newBossGo.transform.parent = m_MakePlayer.transform;
        newBossGo.transform.localPosition = Vector3.zero;
        newBossGo.transform.localScale = Vector3.one;
        KKUtils.MeshRendererResetMaterials(newBossGo);
        m_DicMap[0] = newBossGo;
        bossBundle.Unload(false);
    }

    /// <summary>
    /// Acts only once SetMakePlay has created the boy's animation. It returns the girl to idle and
    /// plays the boy's "speact", with ElfCenterRuning restoring idle afterwards. It then swaps the
    /// visible model and sets gender 1 with the boy's model name.
    /// </summary>
    void OnClickBoyBtn(GameObject obj)
    {
        if (m_MakePlayerBoyAnimation != null)
        {
            if (m_MakePlayerGirlAnimation != null)
            {
                KKGameEntityUtils.PlayAnimation(m_MakePlayerGirlAnimation, "idle", 0.2f, true);
            }
            KKGameEntityUtils.PlayAnimation(m_MakePlayerBoyAnimation, "speact", 0.2f, false);
            StopCoroutine("ElfCenterRuning");
            StartCoroutine("ElfCenterRuning");
            m_MakePlayer.transform.Find("Boy/boy").gameObject.SetActive(true);
            m_MakePlayer.transform.Find("Girl/girl").gameObject.SetActive(false);
            m_PlayerGender = 1;
            m_Modename = "PM_Hero_Calem";
        }
    }

    /// <summary>
    /// Mirror of OnClickBoyBtn for the girl: the boy returns to idle, ElfCenterRuning1 restores the
    /// girl's idle, and gender becomes 0.
    /// </summary>
    void OnClickGirlBtn(GameObject obj)
    {
        if (m_MakePlayerGirlAnimation != null)
        {
            if (m_MakePlayerBoyAnimation != null)
            {
                KKGameEntityUtils.PlayAnimation(m_MakePlayerBoyAnimation, "idle", 0.2f, true);
            }
            KKGameEntityUtils.PlayAnimation(m_MakePlayerGirlAnimation, "speact", 0.2f, false);
            StopCoroutine("ElfCenterRuning1");
            StartCoroutine("ElfCenterRuning1");
            m_MakePlayer.transform.Find("Boy/boy").gameObject.SetActive(false);
            m_MakePlayer.transform.Find("Girl/girl").gameObject.SetActive(true);
            m_PlayerGender = 0;
            m_Modename = "PM_Hero_Serena";
        }
    }

    /// <summary>
    /// Name check before create request 1002: each UTF-16 unit above 127 counts 2, others 1, and
    /// totals above 16 are rejected. Example: two wide characters and three ASCII letters weigh
    /// 2·2+3 = 7; nine wide characters weigh 18 and fail, eight weigh 16 and pass. An empty name
    /// weighs 0, passes this check and is caught by the next.
    /// </summary>
    void OnClickMakeOKBtn(GameObject obj)
    {
        if (GetHanNumFromString(m_playerCInput.value) * 2 + GetABCNumFromString(m_playerCInput.value) > 16)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_177"));
            return;
        }
        if (string.IsNullOrEmpty(m_playerCInput.value))
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("REGISTER_ERROR_5"));
        }
        else
        {
            CreatePlayerCS cs = new CreatePlayerCS();
            cs.name = m_playerCInput.value;
            cs.gender = m_PlayerGender;
            cs.modelName = m_Modename;
            HttpMgr.HttpCmdRequest<CreatePlayerCS>(ProtocolId.E_CREATE_PLAYER_1002, cs);
        }
    }

    /// <summary>
    /// Entry for user state 2 and the pet-select screen. It hides the login and gender UI and
    /// defaults m_PlayerCardId to the table entry with orederId 2. The arena map is loaded only
    /// while m_DicMap is empty, then the ball drop sequence starts.
    /// </summary>
    void SetSelectPet()
    {
        m_buttonPanel.SetActive(false);
        m_loginPanel.SetActive(false);
        m_playerCreatorPanel.SetActive(true);
        m_MakePlayerBg.SetActive(false);
        m_MakePlayer.SetActive(true);
        RandPlayerName(null);
        foreach (int key in KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml.Keys)
        {
            if (KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml[key].orederId == 2)
            {
                m_PlayerCardId = KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml[key].pmId;
                break;
            }
        }
        // tt stays true only when m_DicMap has no keys; the loop body runs once per key.
        bool tt = true;
        foreach (int key in m_DicMap.Keys)
        {
            tt = false;
        }
        if (tt)
        {
            m_Ball1.SetActive(false);
            m_Ball2.SetActive(false);
            m_Ball3.SetActive(false);
            AssetBundle bossBundle = KKUtils.LoadAssetBundle(KKFileUtils.GetFilePath(string.Format("/AssetBundles/Maps/{0}.assetbundle", "PM_BattleScene_PVPArea")));
            GameObject newBossGo = (GameObject)GameObject.Instantiate(bossBundle.mainAsset);
            newBossGo.transform.parent = m_MakePlayer.transform;
            newBossGo.transform.localPosition = Vector3.zero;
            newBossGo.transform.localScale = Vector3.one;
            KKUtils.MeshRendererResetMaterials(newBossGo);
            m_DicMap[0] = newBossGo;
            bossBundle.Unload(false);
        }
        // Hides the gender models and the creation-only controls so only the pet selection
        // remains.
        m_MakePlayer.transform.Find("Boy").gameObject.SetActive(false);
        m_MakePlayer.transform.Find("Girl").gameObject.SetActive(false);
        m_playerCreatorPanel.transform.Find("Root/PlayerNameSet").gameObject.SetActive(false);
        m_playerCreatorPanel.transform.Find("Root/Sprite").gameObject.SetActive(false);
        m_playerCreatorPanel.transform.Find("Root/Sprite").gameObject.SetActive(false);
        m_playerCreatorPanel.transform.Find("Root/GirlBtn").gameObject.SetActive(false);
        m_playerCreatorPanel.transform.Find("Root/BoyBtn").gameObject.SetActive(false);
        m_playerCreatorPanel.transform.Find("Root/MakePlayButton").gameObject.SetActive(false);
        m_playerCreatorPanel.transform.Find("Root/Title/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_176");
        m_MakePlayer.transform.Find("SelectPet").gameObject.SetActive(true);
        StopCoroutine("ElfCenterRuning2");
        StartCoroutine("ElfCenterRuning2");
    }

    /// <summary>
    /// Counts UTF-16 code units above 127. A non-ASCII character in the Basic Multilingual Plane
    /// counts once, and one outside it counts twice, once per surrogate. A null string throws.
    /// </summary>
    public int GetHanNumFromString(string str)
    {
        int count = 0;
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] > 127)
                ++count;
        }
        return count;
    }

    /// <summary>
    /// Counts the remaining units, so the two counts add up to str.Length.
    /// </summary>
    public int GetABCNumFromString(string str)
    {
        int count = 0;
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] <= 127)
                ++count;
        }
        return count;
    }

    /// <summary>
    /// Pet click. The objects map in reverse: Pet3 is style 1, Pet2 is 2, Pet1 is 3. SetPetData
    /// opens that ball, and the card id becomes the pmId of the entry whose orederId matches. A
    /// name matching none leaves style 0, changes no ball and searches for orederId 0.
    /// </summary>
    void OnClickSelectPetBtn(GameObject obj)
    {
        int selStyle = 0;
        if (obj.name == "Pet3")
        {
            SetPetData(1);
            selStyle = 1;
        }
        else if (obj.name == "Pet2")
        {
            SetPetData(2);
            selStyle = 2;
        }
        else if (obj.name == "Pet1")
        {
            SetPetData(3);
            selStyle = 3;
        }
        foreach (int key in KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml.Keys)
        {
            if (selStyle == KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml[key].orederId)
            {
                m_PlayerCardId = KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml[key].pmId;
                break;
            }
        }
    }

    /// <summary>
    /// Waits until the boy's "speact" stops, then loops idle; each click restarts it so only one
    /// instance waits.
    /// </summary>
    IEnumerator ElfCenterRuning()
    {
        do
        {
            yield return null;
        } while (KKGameEntityUtils.AnimationIsPlaying(m_MakePlayerBoyAnimation, "speact"));
        KKGameEntityUtils.PlayAnimation(m_MakePlayerBoyAnimation, "idle", 0.2f, true);
        yield break;
    }

    /// <summary>
    /// Same wait for the girl's "speact" before returning her to idle.
    /// </summary>
    IEnumerator ElfCenterRuning1()
    {
        do
        {
            yield return null;
        } while (KKGameEntityUtils.AnimationIsPlaying(m_MakePlayerGirlAnimation, "speact"));
        KKGameEntityUtils.PlayAnimation(m_MakePlayerGirlAnimation, "idle", 0.2f, true);
        yield break;
    }

    /// <summary>
    /// Drops the balls in the order 2, 1, 3 at 0.5 s intervals, stopping each ball's animation
    /// first so "Drop" replays from the start, then chains ElfCenterRuning3.
    /// </summary>
    IEnumerator ElfCenterRuning2()
    {
        m_Ball2.SetActive(true);
        KKGameEntityUtils.StopAnimation(m_Ball2.GetComponent<Animation>());
        KKGameEntityUtils.PlayAnimation(m_Ball2.GetComponent<Animation>(), "Drop", 0.2f, false);
        yield return new WaitForSeconds(0.5f);
        m_Ball1.SetActive(true);
        KKGameEntityUtils.StopAnimation(m_Ball1.GetComponent<Animation>());
        KKGameEntityUtils.PlayAnimation(m_Ball1.GetComponent<Animation>(), "Drop", 0.2f, false);
        yield return new WaitForSeconds(0.5f);
        m_Ball3.SetActive(true);
        KKGameEntityUtils.StopAnimation(m_Ball3.GetComponent<Animation>());
        KKGameEntityUtils.PlayAnimation(m_Ball3.GetComponent<Animation>(), "Drop", 0.2f, false);
        StopCoroutine("ElfCenterRuning3");
        StartCoroutine("ElfCenterRuning3");
        yield break;
    }

    /// <summary>
    /// Half a second after the last drop it opens ball 2 by default through SetPetData(2), and 0.5
    /// s later plays its "Open" again and restarts its effect. It then shows the pet description
    /// and confirm button and fades both to full alpha over 0.3 s. The second "Open" runs even when
    /// SetPetData did nothing because style 2 was already open.
    /// </summary>
    IEnumerator ElfCenterRuning3()
    {
        yield return new WaitForSeconds(0.5f);
        SetPetData(2);
        yield return new WaitForSeconds(0.5f);
        KKGameEntityUtils.PlayAnimation(m_Ball2.GetComponent<Animation>(), "Open", 0.2f, false);
        m_MakePlayer.transform.Find("SelectPet/Pos2/Effect").gameObject.SetActive(false);
        m_MakePlayer.transform.Find("SelectPet/Pos2/Effect").gameObject.SetActive(true);
        GameObject c_petTitle = m_playerCreatorPanel.transform.Find("Root/SelectPet").gameObject;
        GameObject c_petTitle1 = m_playerCreatorPanel.transform.Find("Root/ConfirmButton").gameObject;
        c_petTitle.SetActive(true);
        c_petTitle1.SetActive(true);
        // The creator's root panel may have been left at alpha 0; it is set to 1 before the
        // children fade in.
        if (m_playerCreatorPanel.transform.Find("Root").GetComponent<UIPanel>().alpha == 0)
        {
            m_playerCreatorPanel.transform.Find("Root").GetComponent<UIPanel>().alpha = 1;
        }
        NGUIPanelTweenAlpha currency = c_petTitle.AddComponent<NGUIPanelTweenAlpha>();
        currency.m_toAlpha = 1;
        currency.m_time = 0.3f;
        currency.m_uiPanelCS = c_petTitle.GetComponent<UIPanel>();

        NGUIPanelTweenAlpha currency2 = c_petTitle1.AddComponent<NGUIPanelTweenAlpha>();
        currency2.m_toAlpha = 1;
        currency2.m_time = 0.3f;
        currency2.m_uiPanelCS = c_petTitle1.GetComponent<UIPanel>();
    }

    /// <summary>
    /// Restarts the pet effect 0.5 s after a ball opens and builds the pet 0.2 s later through
    /// MakePet.
    /// </summary>
    IEnumerator ElfCenterRuning4()
    {
        yield return new WaitForSeconds(0.5f);
        m_MakePlayer.transform.Find("SelectPet/Pet/Effect").gameObject.SetActive(false);
        m_MakePlayer.transform.Find("SelectPet/Pet/Effect").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        MakePet();
        yield break;
    }

    /// <summary>
    /// Switches the open ball. When Style differs from OpenStyle, the old ball plays "Close" and
    /// loses its effect, and the shown pet is destroyed. The new ball then plays "Open" with its
    /// effect restarted, and ElfCenterRuning4 builds the new pet. Example: OpenStyle 2 and Style 1
    /// close ball 2 and open ball 1; with OpenStyle 0 nothing is closed.
    /// </summary>
    void SetPetData(int Style)
    {
        if (OpenStyle != Style)
        {
            switch (OpenStyle)
            {
                case 1:
                    KKGameEntityUtils.PlayAnimation(m_Ball1.GetComponent<Animation>(), "Close", 0.2f, false);
                    m_MakePlayer.transform.Find("SelectPet/Pos1/Effect").gameObject.SetActive(false);
                    break;
                case 2:
                    KKGameEntityUtils.PlayAnimation(m_Ball2.GetComponent<Animation>(), "Close", 0.2f, false);
                    m_MakePlayer.transform.Find("SelectPet/Pos2/Effect").gameObject.SetActive(false);
                    break;
                case 3:
                    KKGameEntityUtils.PlayAnimation(m_Ball3.GetComponent<Animation>(), "Close", 0.2f, false);
                    m_MakePlayer.transform.Find("SelectPet/Pos3/Effect").gameObject.SetActive(false);
                    break;
            }
            OpenStyle = Style;
            foreach (int key in m_DicPet.Keys)
            {
                if (m_DicPet[key] != null)
                {
                    Destroy(m_DicPet[key]);
                }
            }
            m_DicPet.Clear();
            switch (Style)
            {
                case 1:
                    KKGameEntityUtils.PlayAnimation(m_Ball1.GetComponent<Animation>(), "Open", 0.2f, false);
                    // Deactivating before activating re-runs the object's enable-time behaviour
                    // even if it was already active.
                    m_MakePlayer.transform.Find("SelectPet/Pos1/Effect").gameObject.SetActive(false);
                    m_MakePlayer.transform.Find("SelectPet/Pos1/Effect").gameObject.SetActive(true);
                    break;
                case 2:
                    KKGameEntityUtils.PlayAnimation(m_Ball2.GetComponent<Animation>(), "Open", 0.2f, false);
                    m_MakePlayer.transform.Find("SelectPet/Pos2/Effect").gameObject.SetActive(false);
                    m_MakePlayer.transform.Find("SelectPet/Pos2/Effect").gameObject.SetActive(true);
                    break;
                case 3:
                    KKGameEntityUtils.PlayAnimation(m_Ball3.GetComponent<Animation>(), "Open", 0.2f, false);
                    m_MakePlayer.transform.Find("SelectPet/Pos3/Effect").gameObject.SetActive(false);
                    m_MakePlayer.transform.Find("SelectPet/Pos3/Effect").gameObject.SetActive(true);
                    break;
            }
            StopCoroutine("ElfCenterRuning4");
            StartCoroutine("ElfCenterRuning4");
        }
    }

    /// <summary>
    /// Finds the m_MakePlayerXml entry whose orederId equals OpenStyle and computes stats for a
    /// card at its defaultLv, quality 1, star 1. It fills the description labels and element
    /// badges; e.g. element types 3 and 5 use sprites element_type_3 and element_type_5. The model
    /// goes under SelectPet/Pet and into m_DicPet for SetPetData to destroy later. With no matching
    /// entry ID stays 0 and nothing changes.
    /// </summary>
    void MakePet()
    {
        int ID = 0;
        int level = 0;
        foreach (int key in KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml.Keys)
        {
            if (OpenStyle == KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml[key].orederId)
            {
                ID = KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml[key].pmId;
                level = KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml[key].defaultLv;
                break;
            }
        }
        if (ID != 0)
        {
            m_PlayerCardId = ID;
            LocalDataProto.KKLocalCharacterInfo localData = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(ID);
            Card bbd = new Card();
            bbd.cardId = ID;
            bbd.level = level;
            bbd.quality = 1;
            bbd.star = 1;
            KKCharacterAbility cccDefault = KKCharacterDataMgr.GetCharacterAbility(bbd, localData);
            m_playerCreatorPanel.transform.Find("Root/SelectPet/Des2/Title").GetComponent<UILabel>().text = localData.m_name;
            m_playerCreatorPanel.transform.Find("Root/SelectPet/Des2/Des").GetComponent<UILabel>().text = localData.m_desc;
            // A second element type above 0 switches to the two-badge layout; otherwise one badge
            // and the single label are used.
            if (localData.m_elementType2 > 0)
            {
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Texture/SxBg").gameObject.SetActive(false);
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Texture/SxBg1").gameObject.SetActive(true);
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Texture/SxBg2").gameObject.SetActive(true);
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Label").gameObject.SetActive(false);
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Texture/SxBg1").GetComponent<UISprite>().spriteName = "element_type_" + localData.m_elementType1.ToString();
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Texture/SxBg2").GetComponent<UISprite>().spriteName = "element_type_" + localData.m_elementType2.ToString();
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Texture/SxBg1/Label").GetComponent<UILabel>().text = Localization.Get("ELEMENT_TYPE_EX_" + localData.m_elementType1.ToString());
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Texture/SxBg2/Label").GetComponent<UILabel>().text = Localization.Get("ELEMENT_TYPE_EX_" + localData.m_elementType2.ToString());
            }
            else
            {
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Texture/SxBg").gameObject.SetActive(true);
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Texture/SxBg1").gameObject.SetActive(false);
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Texture/SxBg2").gameObject.SetActive(false);
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Label").gameObject.SetActive(true);
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Texture/SxBg").GetComponent<UISprite>().spriteName = "element_type_" + localData.m_elementType1.ToString();
                m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Label").GetComponent<UILabel>().text = Localization.Get("ELEMENT_TYPE_EX_" + localData.m_elementType1.ToString());
            }
            m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/No").GetComponent<UILabel>().text = string.Format(Localization.Get("ACTIVITY_TITLE_175"), localData.m_pokeIndexId);
            m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/Title").GetComponent<UILabel>().text = localData.m_name;
            m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/virtue/Title").GetComponent<UILabel>().text = Localization.Get("BASE_ATTR");
            // Each stat label joins the localized stat name, a fixed run of spaces and the
            // computed value.
            m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/virtue/Virtue1").GetComponent<UILabel>().text = Localization.Get("HP_EX") + "             " + cccDefault.m_hp.ToString();
            m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/virtue/Virtue2").GetComponent<UILabel>().text = Localization.Get("PHYSICAL_DMG_EX") + "             " + cccDefault.m_physicalDmg.ToString();
            m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/virtue/Virtue3").GetComponent<UILabel>().text = Localization.Get("PHYSICAL_DEF_EX") + "             " + cccDefault.m_physicalDef.ToString();
            m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/virtue/Virtue4").GetComponent<UILabel>().text = Localization.Get("MAGICAL_DMG_EX") + "             " + cccDefault.m_magicalDmg.ToString();
            m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/virtue/Virtue5").GetComponent<UILabel>().text = Localization.Get("MAGICAL_DEF_EX") + "             " + cccDefault.m_magicalDef.ToString();
            m_playerCreatorPanel.transform.Find("Root/SelectPet/Des1/virtue/Virtue6").GetComponent<UILabel>().text = Localization.Get("SPEED_EX") + "             " + cccDefault.m_speed.ToString();
            GameObject bbfObj = KKAvatarMgr.SharedInstance().CreateUiAvatarWithAnimation(localData.m_modelName, localData.m_isFlash);
            GameObject prefabCharParent = (GameObject)Resources.Load("Characters/CharacterContainer");
            bbfObj.transform.parent = m_MakePlayer.transform.Find("SelectPet/Pet").transform;
            bbfObj.transform.localPosition = Vector3.zero;
            bbfObj.transform.localScale = Vector3.one;
            GameObject c_hpParent_ui = KKSingleton<KKUISystem>.Instance.InstantiateObject(prefabCharParent, bbfObj.transform).gameObject;
            c_hpParent_ui.transform.localPosition = new Vector3(0, 0.01f, 0);
            c_hpParent_ui.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            c_hpParent_ui.transform.localEulerAngles = new Vector3(0, 0, 0);
            m_DicPet[OpenStyle] = bbfObj;
        }
    }

    /// <summary>
    /// Turns every shown pet about its local y axis by minus the horizontal drag: dragging 10 units
    /// right lowers its y angle by 10 degrees.
    /// </summary>
    void OnClickMakeDrag(GameObject go, Vector2 delta)
    {
        foreach (int key in m_DicPet.Keys)
        {
            if (m_DicPet[key] != null)
            {
                m_DicPet[key].transform.localEulerAngles = new Vector3(m_DicPet[key].transform.localEulerAngles.x, m_DicPet[key].transform.localEulerAngles.y - delta.x, m_DicPet[key].transform.localEulerAngles.z);
            }
        }
    }

    /// <summary>
    /// Adds a tween that fades the name panel to alpha 1 in 0.3 s; each call adds another tween
    /// component.
    /// </summary>
    void ShowPrintNamePanel()
    {
        NGUIPanelTweenAlpha currency = m_printNamePanel.AddComponent<NGUIPanelTweenAlpha>();
        currency.m_toAlpha = 1;
        currency.m_time = 0.3f;
        currency.m_uiPanelCS = m_printNamePanel.GetComponent<UIPanel>();
    }

    /// <summary>
    /// Register. It checks the username is at most 18 characters, and the password, confirmation
    /// and activation code at most 16 each; the passwords must also match. The first failure shows
    /// a popup and stops. Otherwise it sends request 10007 and sets isRegister, so a later
    /// successful 10002 reply saves these inputs. Inputs exactly at the limits pass, e.g. an
    /// 18-character username.
    /// </summary>
    void RegisterConfirmBtnEvent(GameObject go)
    {
        if (m_registerUserNameInput.value.Length > 18)
        {
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_99"), 18));
            return;
        }

        if (m_registerPasswordInput.value.Length > 16)
        {
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_100"), 16));
            return;
        }

        if (m_registerConfirmPwInput.value.Length > 16)
        {
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_100"), 16));
            return;
        }

        if (m_registerActivationInput.value.Length > 16)
        {
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_101"), 16));
            return;
        }

        if (m_registerPasswordInput.value != m_registerConfirmPwInput.value)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("REGISTER_ERROR_2"));
            return;
        }


        RegisterCS cs = new RegisterCS();
        cs.account = m_registerUserNameInput.value;
        // The confirmation field is sent; the equality check above makes it the same as the
        // password.
        cs.password = m_registerConfirmPwInput.value;
        cs.platform = KKPlatformDataMgr.SharedInstance().GetName();
        cs.version = "1.0.3";
        cs.activationCode = m_registerActivationInput.value;
        cs.subPlatform = KKPlatformDataMgr.GetSubPlatform();
        HttpMgr.HttpCmdRequest<RegisterCS>(KKPlatformDataMgr.SharedInstance().GetLoginUrl(), ProtocolId.E_REGISTER_ACCOUNT_10007, cs);
        isRegister = true;
    }

    /// <summary>
    /// Clears the username and both passwords but keeps the activation code, then returns to the
    /// password panel.
    /// </summary>
    void RegisterBackBtnEvent(GameObject go)
    {
        m_registerUserNameInput.value = string.Empty;
        m_registerPasswordInput.value = string.Empty;
        m_registerConfirmPwInput.value = string.Empty;
        m_loginPanel.SetActive(true);
        m_registerPanel.SetActive(false);
    }

    /// <summary>
    /// Builds a scripted first-battle instance with one map and one wave holding start and end
    /// dialog ids. It sets m_staIsFirstBattle before entering, so ReleaseAllPbData keeps the
    /// session data when this scene comes back.
    /// </summary>
    void StartFirstBattle()
    {
        KKInstanceItem.Info info = new KKInstanceItem.Info();
        info.m_id = 110109999;
        info.m_type = KKInstanceType.E_FIRST_BATTLE;
        info.m_mapIdNameList.Add("map_08_01");
        info.m_localLevelInfo = new LocalDataProto.KKLocalLevelInfo();
        info.m_localLevelInfo.m_id = info.m_id;
        LocalDataProto.KKLocalWaveInfo waveInfo = new LocalDataProto.KKLocalWaveInfo();
        waveInfo.m_id = 1;
        waveInfo.m_startDialog = 500020001;
        waveInfo.m_endDialog = 500020007;
        info.m_localLevelInfo.m_waveList.Add(waveInfo);
        KKAppManager.m_staIsFirstBattle = true;
        KKInstanceItem.GoBattle(info);
    }

    /// <summary>
    /// Sends game-server login 1001 with the selected server id, using as account the code stored
    /// from the 10002 reply; m_currSelectedServerInfo must already have been set by SetServerName.
    /// </summary>
    void LoginGameServerReq()
    {
        TorvoNia.Singleton<KKTaskController>.GetInstance();
        LoginCS cs = new LoginCS();
        cs.srvId = m_currSelectedServerInfo.srvId;
        cs.account = KKPlayer.m_staAccountName;
        HttpMgr.HttpCmdRequest<LoginCS>(ProtocolId.E_LOGIN_GAME_SERVER_1001, cs);
    }

    /// <summary>
    /// Makes the server the current selection and writes its name plus a localized state suffix
    /// into the label, colored by state. Normal and busy share (119, 255, 81), maintaining is grey
    /// 170 and hot is (255, 32, 63). Example: a hot server shows its name followed by HOT_1 in that
    /// red. Unknown states keep the plain name and the label's color.
    /// </summary>
    public static void SetServerName(UILabel label, ServerItem serverInfo)
    {
        m_currSelectedServerInfo = serverInfo;
        label.text = serverInfo.srvName;
        kkServerSelect.ServerState state = (kkServerSelect.ServerState)serverInfo.state;
        switch (state)
        {
            case kkServerSelect.ServerState.E_NORMAL: 
                label.color = new Color(119 / 255f, 1, 81 / 255f);
                label.text += Localization.Get("NORMAL_1");
                break;
            case kkServerSelect.ServerState.E_MAINTAINING: 
                label.color = new Color(170 / 255f, 170 / 255f, 170 / 255f);
                label.text += Localization.Get("MAINTAINING_1");
                break;
            case kkServerSelect.ServerState.E_BUSY:
                label.color = new Color(119 / 255f, 1, 81 / 255f);
                label.text += Localization.Get("BUSY_1");
                break;
            case kkServerSelect.ServerState.E_HOT:
                label.color = new Color(1, 32 / 255f, 63 / 255f);
                label.text += Localization.Get("HOT_1");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Update button of the forced-update dialog; opens the URL from the last version reply.
    /// </summary>
    void OpenUpdateGameUrl()
    {
        KKAndroidSdkMgr.OpenUrl(m_currVersionInfo.ver.url);
    }

    /// <summary>
    /// Single entry for server replies, switching on msgType. A non-zero code mostly shows the
    /// error message parsed from cmd; code -1000 on either login logs the SDK out and reruns
    /// LoginAccountProc after 0.3 s. Successful payloads are deserialized from cmd into the
    /// matching reply type.
    /// </summary>
    void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_LOGIN_GAME_SERVER_1001:
                {
                    if (msgCntx.code != 0)
                    {
                        if (msgCntx.code == -1000)
                        {
                            KKAndroidSdkMgr.SdkLogout();
                            // Invoke delays the retry by 0.3 s and finds the method by its string
                            // name.
                            Invoke("LoginAccountProc", 0.3f);
                        }
                        else
                        {
                            ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                            KKPopupWindow.ShowPopupWindow(err.msg);
                        }
                    }
                    else
                    {
                        LoginSC cs = new LoginSC();
                        KKProtocol.PBDeserialize<LoginSC>(cs, msgCntx.cmd);
                        // Reset first, so a user state other than 1 or 2 leaves no creation in
                        // progress.
                        m_createPlayer = false;
                        // State 1 plays the intro and then character creation; state 2 goes
                        // straight to the pet screen; any other value does nothing further here.
                        if (cs.userState == 1)
                        {
                            ShowPlayerCPanel();
                            m_createPlayer = true;
                        }
                        else if (cs.userState == 2)
                        {
                            SetSelectPet();
                            m_createPlayer = true;
                        }

                    }
                }
                break;

            case ProtocolId.E_CREATE_PLAYER_1002:
                {
                    if (msgCntx.code == 0)
                    {
                        // Only the first success after creation began reports role creation to the
                        // SDK.
                        if (m_createPlayer)
                        {
                            m_createPlayer = false;
                            KKAndroidSdkMgr.SdkCreateRole();
                        }
                        PlayerSC cs = new PlayerSC();
                        KKProtocol.PBDeserialize<PlayerSC>(cs, msgCntx.cmd);

                        // The statistics SDK receives the server id, offset by 1000000 for one
                        // platform ID: server 5 is reported as 1000005.
                        int srvId = m_currSelectedServerInfo.srvId;
                        if (PlatformID.E_YING_YONG_BAO == KKPlatformDataMgr.SharedInstance().GetID())
                        {
                            srvId += 1000000;
                        }

                        KKStatisticsSdk.Login(
                            cs.id,
                            cs.name,
                            srvId,
                            KKPlatformDataMgr.SharedInstance().GetName(),
                            cs.level
                        );
                    }
                    break;
                }

            case ProtocolId.E_READ_PLAYER_ALL_DATA_1005:
                //玩家数据读完，取场景数据进入主城
                if (msgCntx.code == 0)
                {
                    HttpMgr.HttpCmdWaitingRequest<int>(ProtocolId.E_GetSceneCS_2001, 0);
                }
                break;

            case ProtocolId.E_REGISTER_ACCOUNT_10007:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC cs = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(cs.msg);
                    }
                    break;
                }

            case ProtocolId.E_LOGIN_LOGIN_SERVER_10002:
                {
                    if (msgCntx.code != 0)
                    {
                        if (msgCntx.code == -1000)
                        {
                            Debug.Log("msgCntx.code == -1000");
                            KKAndroidSdkMgr.SdkLogout();
                            Invoke("LoginAccountProc", 0.3f);
                        }
                        else
                        {
                            ErrSC cs = KKProtocol.GetErrorMsg(msgCntx.cmd);
                            KKPopupWindow.ShowPopupWindow(cs.msg);
                        }
                    }
                    else
                    {
                        LoginWSC instance = new LoginWSC();
                        KKProtocol.PBDeserialize<LoginWSC>(instance, msgCntx.cmd);

                        // Saved credentials come from the register inputs after registering, from
                        // the password inputs after a normal login, and stay unchanged after quick
                        // play.
                        if (isRegister)
                        {
                            KKUserAccount.SharedInstance().SetAccountId(m_registerUserNameInput.value);
                            KKUserAccount.SharedInstance().SetPassword(m_registerConfirmPwInput.value);
                        }
                        else if (!isQuickPlay)
                        {
                            KKUserAccount.SharedInstance().SetAccountId(m_loginUserNameInput.value);
                            KKUserAccount.SharedInstance().SetPassword(m_loginPasswordInput.value);
                        }

                        KKAndroidSdkMgr.SetLoginState(true);
                        KKAndroidSdkMgr.SdkSetAccessToken(instance.ext);
                        Debug.Log("E_LOGIN_LOGIN_SERVER_10002, instance.ext received");
                        accountId = instance.accountId;
                        accountName = instance.accountName;

                        if (PlatformID.E_360 == KKPlatformDataMgr.SharedInstance().GetID()
                            || PlatformID.E_KU_PAI == KKPlatformDataMgr.SharedInstance().GetID())
                        {
                            KKAndroidSdkMgr.SdkLoginInfo(instance.accountName, instance.ext);
                        }
                        else if (PlatformID.E_LIE_BAO == KKPlatformDataMgr.SharedInstance().GetID())
                        {
                            KKAndroidSdkMgr.SdkLoginInfo(instance.accountId.ToString(), instance.ext);
                        }
                        // The reply's code becomes the account name that LoginGameServerReq sends
                        // to the game server.
                        KKPlayer.m_staAccountName = instance.code;
                        m_buttonPanel.SetActive(true);
                        m_loginPanel.SetActive(false);
                        m_registerPanel.SetActive(false);
                        // Kept so the periodic 10001 refresh can reselect the same server.
                        m_preSrvId = instance.prevSrvId;
                        Debug.Log("E_LOGIN_LOGIN_SERVER_10002, instance.srvList.count=" + instance.srvList.Count);
                        UpdateGameServerItemList(instance.srvList, instance.sectionList, instance.prevSrvId);

                        // The server-list button is bound only after a list has been installed.
                        UIEventListener.Get(transform.Find("Camera/ButtonPanel/Anchor-Bottom/ServerListBtn/Sprite").gameObject).onClick = OnClickServerBtn;
                        // A non-empty notice opens the login notice window with that text.
                        if (!string.IsNullOrEmpty(instance.notice))
                        {
                            GameObject m_loginNotice = (GameObject)Instantiate(Resources.Load("CommonWindows/LoginNoticeWindow_UI Root"));
                            KKLoginNotice kkLoginNotice = m_loginNotice.GetComponent<KKLoginNotice>();
                            m_loginNotice.transform.localPosition = Vector3.zero;
                            m_loginNotice.transform.localScale = Vector3.one;
                            kkLoginNotice.m_loginNoticetext = instance.notice;
                        }
                        if (!string.IsNullOrEmpty(instance.csIndo))
                        {
                            KKAppManager.m_serviceContent = instance.csIndo;
                        }
                    }
                    break;
                }

            case ProtocolId.E_CHECK_GAME_VERSION_16001:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC cs = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(cs.msg);
                    }
                    else
                    {
                        VersionWSC instance = new VersionWSC();
                        KKProtocol.PBDeserialize<VersionWSC>(instance, msgCntx.cmd);
                        bool needUpdateGame = false;
                        m_currVersionInfo = instance;
                        // Any version other than "1.0.3" opens the update dialog and stops here.
                        // Otherwise a non-empty res list goes to the update panel, and an empty
                        // one to PreLoginGameServer.
                        if (null != instance.ver && !instance.ver.version.Equals("1.0.3"))
                        {
                            needUpdateGame = true;
                            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), instance.ver.notice, Localization.Get("UPDATE"), null, OpenUpdateGameUrl, null, true);
                        }

                        if (!needUpdateGame)
                        {
                            if (instance.res.Count > 0)
                            {
                                m_updateResPanel.StartUpdateRes(instance);
                                m_buttonPanel.SetActive(false);
                                m_tencentLoginPanel.gameObject.SetActive(false);
                            }
                            else
                            {
                                PreLoginGameServer();
                            }
                        }
                    }
                }
                break;

            case ProtocolId.E_GET_GAME_SERVER_LIST_10001:
                {
                    if (msgCntx.code != 0)
                    {
                        ErrSC cs = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(cs.msg);
                    }
                    else
                    {
                        ServerListWSC cs = new ServerListWSC();
                        KKProtocol.PBDeserialize<ServerListWSC>(cs, msgCntx.cmd);
                        // Uses m_preSrvId because a refresh reply carries no previous server.
                        UpdateGameServerItemList(cs.srvList, cs.sectionList, m_preSrvId);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Installs a server list and picks the current server. The same srvList object is given to the
    /// selector, KKUIDataMgr and m_staServerList, so a change made through one is seen by all.
    /// m_MaxServer comes from the last entry's section, so srvList must hold at least one entry.
    /// The maintenance flag is reset, then set with its text if the previous server has state 2.
    /// </summary>
    void UpdateGameServerItemList(List<ServerItem> srvList, List<ServerSection> sectionList, int prevSrvId)
    {
        m_ServerSelectSpr.m_KKServerSelectData.Clear();
        m_ServerSelectSpr.m_KKServerSelectData = srvList;

        KKSingleton<KKUIDataMgr>.Instance.m_ServerItem.Clear();
        KKSingleton<KKUIDataMgr>.Instance.m_ServerItem = srvList;
        m_staServerList = srvList;

        m_ServerSelectSpr.m_MaxServer = srvList[srvList.Count - 1].section;
        m_ServerSelectSpr.m_KKServerData.Clear();
        m_ServerSelectSpr.m_KKServerData = sectionList;

        KKSingleton<KKUISystem>.Instance.m_bIsPreserve = false;

        if (prevSrvId != 0)
        {
            for (int i = 0; i < srvList.Count; i++)
            {
                if (srvList[i].srvId == prevSrvId)
                {
                    if (srvList[i].state == 2)
                    {
                        m_PreserveText = srvList[i].maintainText;
                        KKSingleton<KKUISystem>.Instance.m_bIsPreserve = true;
                    }
                    break;
                }
            }
        }

        // Without a previous server, the first recommended entry is chosen. With one, the exact id
        // match is used, falling back to the first recommended entry. If nothing matches, the
        // label, command URL and serverName keep their old values.
        if (prevSrvId == 0)
        {
            for (int i = 0; i < srvList.Count; i++)
            {
                if (srvList[i].recommend)
                {
                    UILabel curServerName = transform.Find("Camera/ButtonPanel/Anchor-Bottom/ServerListBtn/Label").GetComponent<UILabel>();
                    SetServerName(curServerName, srvList[i]);
                    serverName = srvList[i].srvName;
                    // HttpMgr.m_staCmdUrl switches to the chosen server's URL.
                    HttpMgr.m_staCmdUrl = srvList[i].srvUrl;
                    break;
                }
            }
        }
        else
        {
            ServerItem match = null;
            for (int i = 0; i < srvList.Count; i++)
            {
                if (prevSrvId == srvList[i].srvId)
                {
                    match = srvList[i];
                    break;
                }
            }

            if (match == null)
            {
                for (int i = 0; i < srvList.Count; i++)
                {
                    if (srvList[i].recommend)
                    {
                        match = srvList[i];
                        break;
                    }
                }
            }

            if (null != match)
            {
                UILabel curServerName = transform.Find("Camera/ButtonPanel/Anchor-Bottom/ServerListBtn/Label").GetComponent<UILabel>();

                SetServerName(curServerName, match);

                // Only this branch fills the selector's current-server text, built from the
                // section and the server name.
                m_ServerSelectSpr.m_DengRuServer = Localization.Get("SERVERSCLECT_TITLE_10") + " " + match.section + Localization.Get("SERVERSCLECT_TITLE_8") + match.srvName;
                HttpMgr.m_staCmdUrl = match.srvUrl;
                serverName = match.srvName;
            }
        }
    }

    /// <summary>
    /// Linear search of the last installed list; an unknown id, or no list yet, returns an empty
    /// string.
    /// </summary>
    public static string GetSeverNameById(int id)
    {
        if(m_staServerList != null) {
            for (int i = 0; i < m_staServerList.Count; i++)
            {
                if (m_staServerList[i].srvId == id)
                {
                    return m_staServerList[i].srvName;
                }
            }
        }
        return string.Empty;
    }
}
