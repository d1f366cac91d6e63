/*
 * Bootstraps the app and then handles server responses globally. Awake runs on an object kept
 * across scene loads: it classifies the screen aspect, sets resolution and frame rate, and
 * restores player settings from PlayerPrefs. It then loads the LoginWindow scene; on Android it
 * first reads a platform config file. Every response broadcast on the global network channel
 * reaches GlobalNetworkProc, which passes it through nine handlers in a fixed order. Each handler
 * switches on the message id and, on success, deserializes the payload and hands it to a data
 * manager, or on failure mostly shows the server's error text. Login replies start or stop a
 * repeating heartbeat, and a server shutdown notice runs a one-second countdown that ends by
 * returning to the login window.
 */
using System.Collections;
using System.IO;
using KKNetworkProtocol;
using protocol;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 整个游戏app的管理类
/// </summary>
public class KKAppManager : MonoBehaviour
{
    public const string CST_GAME_VERSION = "1.0.3";
    /// <summary>
    /// PlayerPrefs key read in Awake for how many players to display; Awake remaps a stored 0 or -1
    /// before using the value.
    /// </summary>
    public const string CST_SHOW_PLAYER_AMOUNT_TAG = "ShowPlayerAmount";

    /// <summary>
    /// Awake uses this value as the fallback target frame rate, so the frame rate becomes 30
    /// whenever the stored frame setting is below 20.
    /// </summary>
    public const int CST_MAX_PLAYER_AMOUNT = 30;

    /// <summary>
    /// Set true by a successful create-player or relogin reply, and set false by a session-expired
    /// reply and by each shutdown countdown tick; SendHeartBeat sends nothing while it is false.
    /// </summary>
    public static bool m_staHadLogined = false;
    /// <summary>
    /// Cache for GetDataPath, filled on first use when empty.
    /// </summary>
    public static string mStaDataPath = string.Empty;
    /// <summary>
    /// Cache for GetInnerDataPath, filled on first use when empty.
    /// </summary>
    public static string m_staInnerDataPath = string.Empty;
    /// <summary>
    /// Default resource version; Awake replaces it with the PlayerPrefs value ResVersion when that
    /// value is positive.
    /// </summary>
    public static int m_staResVersion = 14;
    public static bool m_staLocalPlay = true;
    /// <summary>
    /// Fraction of the screen height that a 16:9 camera viewport occupies. It stays 1.0 for 16:9,
    /// Awake sets it for 4:3, 3:2 and 16:10 screens, and SetCameraViewportRect reads it as the rect
    /// height.
    /// </summary>
    public static float m_staScrHeightScale = 1.0f;
    public static int m_musicSwitch = 0;            //0音乐打开1音乐关闭
    public static int m_soundSwitch = 0;            //0音效打开1音效关闭
    public static int m_actPushNum = 0;             //活动推送提醒
    public static int m_nolPushNum = 0;             //常规推送提醒
    /// <summary>
    /// Both volumes are restored in Awake, where a stored 0 is turned into 1.0, so after Awake they
    /// hold 1.0 rather than 0.
    /// </summary>
    public static float m_musicVolumeSize = 0;
    public static float m_soundVolumeSize = 0;
    /// <summary>
    /// Stored frame-rate setting; Awake replaces values below 20, including the unset default 0,
    /// with 30.
    /// </summary>
    public static int m_frameRankNum = 0;
    /// <summary>
    /// Read through IsShowtripleAttack, where 0 means shown.
    /// </summary>
    public static int m_tripleAttackShow = 0;          //关卡结算三排攻击技能显示
	public static bool m_buildDamaged = false; //建筑受损 主城界面提示维修
	public static bool m_staIsFirstBattle = true;


    public static string m_serviceContent;
    /// <summary>
    /// Guards the shutdown countdown so that repeated shutdown notices do not start a second
    /// InvokeRepeating; cleared when the countdown reaches 0.
    /// </summary>
    private bool m_isShutDownStart = false;
    /// <summary>
    /// Seconds left before shutdown, taken from the server's notice and decremented once per
    /// StartServerCountDown tick.
    /// </summary>
    private int m_shutDownCountDown = 0;
    /// <summary>
    /// Activated in the Android startup coroutine before the platform config is fetched.
    /// </summary>
    public GameObject m_coverUIRoot;
    /// <summary>
    /// Hidden at the start of Awake and shown again only when the screen is classified as 4:3.
    /// </summary>
    public Transform updownBarTrans;
    /// <summary>
    /// DateTime ticks of the last statistics heartbeat. Because it starts at 0, the first heartbeat
    /// after login passes the three-minute check.
    /// </summary>
    private long prevTime = 0;

    /// <summary>
    /// Reads Application.persistentDataPath once and caches it in mStaDataPath. A non-empty value
    /// already placed in that public field is returned unchanged instead.
    /// </summary>
    public static string GetDataPath()
    {
        if (string.IsNullOrEmpty(mStaDataPath))
        {
            mStaDataPath = Application.persistentDataPath;
        }

        return mStaDataPath;
    }

    /// <summary>
    /// Same lazy caching as GetDataPath, but for Application.dataPath and m_staInnerDataPath.
    /// </summary>
    public static string GetInnerDataPath()
    {
        if (string.IsNullOrEmpty(m_staInnerDataPath))
        {
            m_staInnerDataPath = Application.dataPath;
        }

        return m_staInnerDataPath;
    }

    /// <summary>
    /// Runs the startup sequence. The aspect is classified from the screen size before
    /// SetScreenResolution changes it, settings are restored from PlayerPrefs, and loading the
    /// LoginWindow scene is the last step on both platform paths.
    /// </summary>
    void Awake()
    {
        // Registered first so that replies to requests sent during startup, such as device
        // activation, reach GlobalNetworkProc; OnDestroy removes the same listener.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD_GLOBAL, GlobalNetworkProc);

        // Keeps this object alive across the LoginWindow scene load below, so the listener, the
        // delayed Invoke and the heartbeat schedule keep working after the scene changes.
        DontDestroyOnLoad(gameObject);
        KKSystemInfo.GetInfo();
        GetDataPath();

        Debug.Log("Before set screen, Screen.width=" + Screen.width + ", height=" + Screen.height);
        // Width over height; for example 1920x1080 gives about 1.777, 2048x1536 gives about 1.333
        // and 2160x1440 gives 1.5.
        float fRatio = (float)Screen.width/(float)Screen.height;
        updownBarTrans.gameObject.SetActive(false);
        // Branches are tested in order with a tolerance of 0.01, except 16:10, which accepts 0.1.
        // Ratios from about 1.51 to 1.7 therefore end up as 16:10. Any ratio matching no branch,
        // wider screens included, is treated as 16:9 with height scale 1.0.
        if(Mathf.Abs(fRatio - 1.777f) < 0.01f)
        {
            KKUtils.m_staScreenAspect = ScreenAspect.SCN_ASPECT_16_9;
        }
        else if(Mathf.Abs(fRatio - 1.333f) < 0.01f)      // 4:3 
        {
            KKUtils.m_staScreenAspect = ScreenAspect.SCN_ASPECT_4_3;
            // (4/3)/(16/9) = 0.75, so a 16:9 image fills three quarters of a 4:3 screen's height.
            m_staScrHeightScale = 0.75f;
            updownBarTrans.gameObject.SetActive(true);
        }
        else if(Mathf.Abs(fRatio - (3.0f/2.0f)) < 0.01f)      // 3:2 
        {
            KKUtils.m_staScreenAspect = ScreenAspect.SCN_ASPECT_3_2;
            // (3/2)/(16/9) is 0.84375; the code uses 0.846875, and SetCameraViewportRect centers
            // that band with a bottom offset of 0.0765625.
            m_staScrHeightScale = 0.846875f;
        }
        else if(Mathf.Abs(fRatio - (16.0f/10.0f)) < 0.1f)     // 16:10 
        {
            KKUtils.m_staScreenAspect = ScreenAspect.SCN_ASPECT_16_10;
            // (16/10)/(16/9) = 0.9, leaving 0.05 of the height above and below the image.
            m_staScrHeightScale = 0.9f;
        }
        else
        {
            KKUtils.m_staScreenAspect = ScreenAspect.SCN_ASPECT_16_9;
        }
        // Provisional value; both branches of the frame-rate block further down overwrite it.
        Application.targetFrameRate = 40;        

        // Runs after classification, so KKUtils.m_staScreenAspect reflects the device's native
        // size rather than the resolution chosen here.
        SetScreenResolution();

        // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen from dimming during play.
        Screen.sleepTimeout = -1;
        // PlayerPrefs.GetInt returns 0 for a missing key. So 0 means never set and becomes 20,
        // while a stored -1 stands for an explicit choice of 0.
        KKSceneDataMgr.playerDisplayCount = PlayerPrefs.GetInt(CST_SHOW_PLAYER_AMOUNT_TAG);
        
        if (KKSceneDataMgr.playerDisplayCount == 0)
        {
            KKSceneDataMgr.playerDisplayCount = 20;
        }
        else if (KKSceneDataMgr.playerDisplayCount == -1)
        {
            KKSceneDataMgr.playerDisplayCount = 0;
        }

        // Both switches come back as 0, meaning on, when never saved.
        m_musicSwitch = PlayerPrefs.GetInt("m_musicOpenOrClose");
        m_soundSwitch = PlayerPrefs.GetInt("m_soundOpenOrClose");
        // A saved volume of 0 cannot be told apart from a missing key, so it also comes back as
        // full volume 1.0.
        m_musicVolumeSize = PlayerPrefs.GetFloat("m_musicSize");
        if (m_musicVolumeSize == 0)
        {
            m_musicVolumeSize = 1.0f;
        }
        m_soundVolumeSize = PlayerPrefs.GetFloat("m_soundSize");
        if (m_soundVolumeSize == 0)
        {
            m_soundVolumeSize = 1.0f;
        }
        m_frameRankNum = PlayerPrefs.GetInt("m_framesRank");
        m_tripleAttackShow = PlayerPrefs.GetInt("m_tripleAttackShow");
        m_actPushNum = PlayerPrefs.GetInt("m_activityPush");
        m_nolPushNum = PlayerPrefs.GetInt("m_routinePush");

        // Only a positive stored value replaces the default 14 in m_staResVersion.
        int resVersion = PlayerPrefs.GetInt("ResVersion");

        // For example, a missing key reads as 0, which is below 20, so the rate becomes 30 and is
        // written back into m_frameRankNum; a stored 60 is applied as is.
        if (m_frameRankNum < 20)
        {
            m_frameRankNum = CST_MAX_PLAYER_AMOUNT;
            Application.targetFrameRate = m_frameRankNum;
        }
        else
        {
            Application.targetFrameRate = m_frameRankNum;
        }

        if (resVersion > 0)
        {
            m_staResVersion = resVersion;
        }

        // The tips window prefab is loaded from Resources, instantiated and deactivated at once;
        // the instance reference is not kept in this class.
        GameObject warningWindowPrefab = (GameObject)Instantiate(Resources.Load("Story/ComeUpTipsWindow_UI Root"));
        warningWindowPrefab.SetActive(false);
        
        KKPlayVideo.PlayGameStartVideo();
        // On Android the platform config file is read asynchronously before anything else.
        // Elsewhere KKPlatformDataMgr is created without parsing that file, the activation request
        // is deferred by 0.1 s, and the login scene loads at once.
        if (Application.platform == RuntimePlatform.Android)
        {
            StartCoroutine("LoadPlatformInfoProc");
        }
        else
        {
            KKPlatformDataMgr.SharedInstance();
            // Invoked by method name. Because this object survives the scene load, the call still
            // fires after LoginWindow has loaded.
            Invoke("SendDeviceActiveMsg", 0.1f);
            SceneManager.LoadScene("LoginWindow");
        }
    }

    /// <summary>
    /// Removes the listener added in Awake so the messenger stops calling into a destroyed
    /// component.
    /// </summary>
    void OnDestroy()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD_GLOBAL, GlobalNetworkProc);
    }

    /// <summary>
    /// Sends the device activation request until it succeeds. DeviceActiveFlag is set to 1 only in
    /// SystemModeProc, when the 21000 reply has a success code, so a failed or unanswered request
    /// is sent again on the next launch.
    /// </summary>
    private void SendDeviceActiveMsg()
    {
        int isSended = PlayerPrefs.GetInt("DeviceActiveFlag");

        if (isSended == 0)
        {
            RegisterDeviceWCS regMsg = new RegisterDeviceWCS();
            regMsg.platform = KKPlatformDataMgr.SharedInstance().GetName();
            // The same tick value also goes into the signed string below, so both fields must come
            // from this single read.
            regMsg.regTime = System.DateTime.Now.Ticks;
            regMsg.sys = KKSystemInfo.GetInfo();
            // The signature is the MD5 of the system info, then the tick count, then a fixed
            // suffix, concatenated in that order with no separators.
            regMsg.md5 = KKUtils.GetMD5(string.Format("{0}{1}YOUR_SIGN_KEY", regMsg.sys, regMsg.regTime));

            // Sent to the login URL of the current platform with its last argument false; the
            // reply comes back through GlobalNetworkProc as id 21000.
            HttpMgr.HttpCmdRequest<RegisterDeviceWCS>(KKPlatformDataMgr.SharedInstance().GetLoginUrl(), ProtocolId.E_DEVICE_ACTIVE_21000, regMsg, false);
        }
    }

    /// <summary>
    /// Android startup coroutine, started by name from Awake. It shows a cover and waiting window,
    /// fetches the platform config, and only then activates the device and loads the login scene.
    /// </summary>
    private IEnumerator LoadPlatformInfoProc()
    {
        // Same 0.1 s delay as the non-Android activation call.
        yield return new WaitForSeconds(0.1f);

        m_coverUIRoot.SetActive(true);
        // The waiting window, shown with a 30-second argument, covers the screen while the config
        // file is fetched.
        KKWaitingWindow.ShowWaitingWindow(30.0f);

        // The streamingAssets folder on Android lies inside the APK and cannot be read with
        // System.IO, so WWW is used to load the file.
        WWW www = new WWW(Application.streamingAssetsPath + "/KKPlatform.xml");
        yield return www;

        // The config must be parsed before SendDeviceActiveMsg, which takes the platform name and
        // login URL from KKPlatformDataMgr.
        KKPlatformDataMgr.SharedInstance().ParseConfig(www.text);
        SendDeviceActiveMsg();
        SceneManager.LoadScene("LoginWindow");
    }

    /// <summary>
    /// Picks a windowed resolution from the current screen size, with tests in order. Heights above
    /// 1080 become 1920x1080 and heights below 640 become 848x480. A few exact sizes map to
    /// near-16:9 sizes of the same width, and everything else becomes 1280x720.
    /// </summary>
    public static void SetScreenResolution()
    {
        if (Screen.height > 1080)
        {
            Screen.SetResolution(1920, 1080, false);
        }
        else if (Screen.height < 640)
        {
            Screen.SetResolution(848, 480, false);
        }
        else if (Screen.height == 640 && Screen.width == 960)
        {
            // 960x640 keeps its width; 960/542 is about 1.771, close to 16:9.
            Screen.SetResolution(960, 542, false);
        }
        else if (Screen.height == 640)
        {
            // Any other 640-high screen, for example 1136x640, is set to 1136x640.
            Screen.SetResolution(1136, 640, false);
        }
        else if (Screen.width == 1024 && Screen.height == 768)
        {
            // 1024x768 (4:3) becomes 1024x576, which is exactly 16:9.
            Screen.SetResolution(1024, 576, false);
        }
        else if (Screen.width == 1216 && Screen.height == 800)
        {
            // 1216x800 becomes 1216x684; 1216/684 is about 1.778.
            Screen.SetResolution(1216, 684, false);
        }
        else
        {
            // For example, 1334x750 or 1920x1080 reach this branch and are set to 1280x720.
            Screen.SetResolution(1280, 720, false);
        }
    }

    /// <summary>
    /// Letterboxes a camera on non-16:9 screens using the aspect class and height scale that Awake
    /// computed; a null camera is ignored.
    /// </summary>
    public static void SetCameraViewportRect(Camera camera)
    {
        if (camera == null)
        {
            return;
        }

        if(KKUtils.m_staScreenAspect == ScreenAspect.SCN_ASPECT_16_9)
        {
            // 16:9 screens use the whole viewport.
            camera.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        }
        else
        {
            // Keeps the projection at 16:9 whatever the screen, so the image is not stretched
            // inside the shortened rect.
            camera.aspect = 16.0f/9.0f;
            if(KKUtils.m_staScreenAspect == ScreenAspect.SCN_ASPECT_3_2)
            {
                // The bottom offset is half the unused height: (1 - 0.846875) / 2 = 0.0765625.
                camera.rect = new Rect(0.0f, 0.0765625f, 1.0f, m_staScrHeightScale);
            }
            else if(KKUtils.m_staScreenAspect == ScreenAspect.SCN_ASPECT_4_3)
            {
                // (1 - 0.75) / 2 = 0.125, which centers the band vertically.
                camera.rect = new Rect(0.0f, 0.125f, 1.0f, m_staScrHeightScale);
            }
            else if(KKUtils.m_staScreenAspect == ScreenAspect.SCN_ASPECT_16_10)
            {
                // (1 - 0.9) / 2 = 0.05.
                camera.rect = new Rect(0.0f, 0.05f, 1.0f, m_staScrHeightScale);
            }
            else
            {
            }
        }
    }

    /// <summary>
    /// Scheduled every 10 s by InvokeRepeating after login. While logged in, it sends a heartbeat
    /// request on each call and reports to the statistics SDK at most once per 180000 ms.
    /// </summary>
    private void SendHeartBeat()
    {
        if (m_staHadLogined)
        {
            HttpMgr.HttpCmdRequest<int>(ProtocolId.E_HEART_BEAT_1000, 0, false);

            long curTicks = System.DateTime.Now.Ticks;
            // DateTime ticks are 100 ns, so multiplying the difference by 0.0001 gives
            // milliseconds. For example, 3 minutes is 1,800,000,000 ticks, which gives 180000.
            long tempCurTicks = (long)((curTicks - prevTime) * 0.0001);

            // The threshold is 180000 ms, three minutes; prevTime moves forward only when the
            // statistics heartbeat is sent.
            if (tempCurTicks > 180000)
            {
                prevTime = curTicks;
                KKStatisticsSdk.Heartbeat();
            }
        }
    }

    /// <summary>
    /// Each response passes through all nine handlers in this order, and each handler ignores ids
    /// it does not handle. An id handled by two of them, such as create player 1002, runs in both,
    /// with SystemModeProc first.
    /// </summary>
    private void GlobalNetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        SystemModeProc(msgCntx);
        PlayerDataProc(msgCntx);
        CharacterDataProc(msgCntx);
        BackpackDataProc(msgCntx);
        InstanceDataProc(msgCntx);
        CityDataProc(msgCntx);
        BuildingsMessage(msgCntx);
        BattleDataProc(msgCntx);
        FriendDataProc(msgCntx);
    }

    /// <summary>
    /// Static so it can be passed as a callback, as the session-expired dialog does. It logs out of
    /// the platform SDK only on the E_YING_YONG_BAO platform, then logs out of statistics,
    /// broadcasts the battle-close event, and loads LoginWindow through AsyncLoadingScene.
    /// </summary>
    public static void GobackToLoginWindow()
    {
        if (KKPlatformDataMgr.SharedInstance().GetID() == PlatformID.E_YING_YONG_BAO)
        {
            KKAndroidSdkMgr.SdkLogout();
        }
        KKStatisticsSdk.Logout();
        Messenger.Broadcast(KKMacro.CST_BATTLE_CLOSE_SCENE);
        AsyncLoadingScene.LoadingScene("LoginWindow");
    }

    /// <summary>
    /// Handles session and login lifecycle messages. Failures of 21000, 1002 and 1004 show the
    /// server's error text; failures of the other ids are ignored.
    /// </summary>
    private void SystemModeProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_DEVICE_ACTIVE_21000:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        // Marks activation as done so that SendDeviceActiveMsg skips it on later
                        // launches.
                        PlayerPrefs.SetInt("DeviceActiveFlag", 1);
                    }
                }
                break;

            case ProtocolId.E_SESSION_EXPIRED_101:
                {
                    // Acts only on a success code: the session is marked logged out, the heartbeat
                    // stops, and the dialog's confirm button returns to the login window.
                    if (msgCntx.code == (int)ErrorType.SUCCESS)
                    {
                        m_staHadLogined = false;
                        KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("SESSION_EXPIRED"), Localization.Get("CONFIRM"), null, GobackToLoginWindow, null, true);
                        CancelInvoke("SendHeartBeat");
                    }
                }
                break;

            case ProtocolId.E_CREATE_PLAYER_1002:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        // Starts the 10 s heartbeat after a first delay of 10 s. Cancelling first
                        // keeps a second reply from adding an overlapping schedule. PlayerDataProc
                        // then stores the player data from this same reply.
                        m_staHadLogined = true;
                        CancelInvoke("SendHeartBeat");
                        InvokeRepeating("SendHeartBeat", 10.0f, 10.0f);
                    }
                }
                break;

            case ProtocolId.E_RELOGIN_1004:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        m_staHadLogined = true;
                        // Relogin discards the previous KKPlayer and item list, then restarts the
                        // heartbeat the same way player creation does.
                        KKPlayer.Destroy();
                        KKItemDataMgr.SharedInstance().ClearPbItemList();

                        CancelInvoke("SendHeartBeat");
                        InvokeRepeating("SendHeartBeat", 10.0f, 10.0f);
                    }
                }
                break;

            case ProtocolId.E_READ_PLAYER_ALL_DATA_1005:
                {
                    if (msgCntx.code == (int)ErrorType.SUCCESS)
                    {
                        // Once all player data has loaded successfully, extended data is submitted
                        // to the Android SDK.
                        KKAndroidSdkMgr.SdkSubmitExtendData();
                    }
                }
                break;

            case ProtocolId.E_ALL_FINISHED_GUIDE_LIST_6603:
                {
                    if (msgCntx.code == (int)ErrorType.SUCCESS)
                    {
                        GuideInfoSC guideInfo = new GuideInfoSC();
                        KKProtocol.PBDeserialize(guideInfo, msgCntx.cmd);
                        KKTutorialDataMgr.SharedInstance().UpdateFinishedList(guideInfo);
                    }
                }
                break;
            case ProtocolId.E_SERVER_SHUT_DOWN_9201:
                {
                    // Only the first shutdown notice starts a countdown. Later notices are ignored
                    // until the countdown finishes and clears the flag.
                    if (!m_isShutDownStart)
                    {
                        m_isShutDownStart = true;
                        ServerStopSC shutDownInfo = new ServerStopSC();
                        KKProtocol.PBDeserialize(shutDownInfo, msgCntx.cmd);
                        m_shutDownCountDown = shutDownInfo.count_down;
                        // The first tick runs immediately and then once per second; see
                        // StartServerCountDown.
                        InvokeRepeating("StartServerCountDown",0.0f,1.0f);
                    }
                }
                break;
            case ProtocolId.E_LOGIN_LOGIN_SERVER_10002:
                {
                    if (msgCntx.code == (int)ErrorType.SUCCESS)
                    {
                        LoginWSC loginWSC = new LoginWSC();
                        KKProtocol.PBDeserialize(loginWSC, msgCntx.cmd);
                        // The shieldSys list from the login reply replaces KKFunctionOpenDataMgr's
                        // list of unopened buttons.
                        KKFunctionOpenDataMgr.m_unopenBtnList = loginWSC.shieldSys;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Handles player, VIP, recharge, month card and badge replies.
    /// </summary>
    private void PlayerDataProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_CREATE_PLAYER_1002:
                {
                    if (msgCntx.code == (int)ErrorType.SUCCESS)
                    {
                        PlayerSC playerInfo = new PlayerSC();
                        KKProtocol.PBDeserialize(playerInfo, msgCntx.cmd);
                        KKPlayer.sharedInstance().SetPlayerData(playerInfo);
                        // After SystemModeProc has marked the session logged in for this same
                        // reply, the player data is stored and all player data (id 1005) is
                        // requested. SystemModeProc handles that request's success.
                        HttpMgr.HttpCmdWaitingRequest<int>(ProtocolId.E_READ_PLAYER_ALL_DATA_1005, 0);
                    }
                }
                break;

            case ProtocolId.E_RECHARGE_Vip_MSG_7401:
                {
                    if (msgCntx.code == (int)ErrorType.SUCCESS)
                    {
                        GetVipInfoSC getInfo = new GetVipInfoSC();
                        KKProtocol.PBDeserialize(getInfo, msgCntx.cmd);
                        KKPlayer.sharedInstance().SetVipInfo(getInfo);
                        // Once VIP info changes, the trade data manager's GetTradeRemainTimes is
                        // called.
                        KKTradeDataManager.GetInstance().GetTradeRemainTimes();
                    }
                }
                break;

            case ProtocolId.E_RECHARGE_DIAMOND_MSG_7101:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)      //代表充值请求相应失败
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else    //代表充值成功
                    {
                        PrepaidSC rechargeResult = new PrepaidSC();
                        KKProtocol.PBDeserialize(rechargeResult, msgCntx.cmd);
                        // The recharge result always goes to SetVipInfo. The success dialog and
                        // statistics event appear only when crystal is positive, so a zero-crystal
                        // reply updates the data silently.
                        KKPlayer.sharedInstance().SetVipInfo(rechargeResult);
                        if (rechargeResult.crystal > 0)
                        {
                            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), string.Format(Localization.Get("CHARGING_SUCC_TIP_2"), rechargeResult.crystal), Localization.Get("CONFIRM"), null, null, null, true);

                            string sdkDesc = "获得水晶:" + rechargeResult.crystal.ToString();
                            KKStatisticsSdk.PayFinish(1, sdkDesc);//统计后台 充值成功
                        }                       
                    }
                }
                break;

            case ProtocolId.E_RECHARGE_MONTHCARD_MSG_7105:
                {
                    if (msgCntx.code == (int)ErrorType.SUCCESS)
                    {
                        BugMonthCardCS getInfo = new BugMonthCardCS();
                        KKProtocol.PBDeserialize(getInfo, msgCntx.cmd);

                        // Type 0, 1 and 2 each pick one of three localized messages; any other
                        // type value shows nothing.
                        if (getInfo.type == 0)
                        {
                            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("CHARGING_MONTH_CARD_TIP_1"), Localization.Get("CONFIRM"), null, null, null, true);
                        }
                        else if (getInfo.type == 1)
                        {
                            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("CHARGING_MONTH_CARD_TIP_2"), Localization.Get("CONFIRM"), null, null, null, true);
                        }
                        else if (getInfo.type == 2)
                        {
                            KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("CHARGING_MONTH_CARD_TIP_3"), Localization.Get("CONFIRM"), null, null, null, true);
                        }
                        
                    }
                }
                break;

            case ProtocolId.E_GET_BADGE_INFO_2400:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        BadgeInfoSyncS fishBagdeMsg = new BadgeInfoSyncS();
                        KKProtocol.PBDeserialize(fishBagdeMsg, msgCntx.cmd);
                        // badgeInfoSync 0 loads the full badge data; any other value applies an
                        // update.
                        if (fishBagdeMsg.badgeInfoSync == 0)
                        {
                            KKBadgeDataMgr.GetInstance().GetBadgeDataInfo(fishBagdeMsg);
                        }
                        else
                        {
                            KKBadgeDataMgr.GetInstance().UpdateBadgeInfo(fishBagdeMsg);
                        }
                        
                    }

                }
                break;                
        }
    }

    /// <summary>
    /// Handles friend request, friend message, chat and social red-point replies.
    /// </summary>
    private void FriendDataProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch(msgCntx.msgType)
        {
            case ProtocolId.E_WAIT_FRIEND_MSG_5204:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        GetFriendMsgSC pbTable = new GetFriendMsgSC();
                        KKProtocol.PBDeserialize(pbTable, msgCntx.cmd);
                        // The server's list replaces the stored pending-friend list reference
                        // rather than being merged into it.
                        KKFriendDataManager.GetInstance().m_waitReceiveFriendList = pbTable.msgList;
                    }
                }
                break;
            case ProtocolId.E_GET_RECVFRIEND_MSG_5210:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        RecvFriendMsgSC pbTable = new RecvFriendMsgSC();
                        KKProtocol.PBDeserialize(pbTable, msgCntx.cmd);
                        // The field is set before the two calls that follow, neither of which
                        // takes an argument.
                        KKFriendDataManager.GetInstance().m_midwayReceiveFriend = pbTable.friendMsg;
                        KKFriendDataManager.GetInstance().AddMidWayReceiveFriend();
                        KKFriendDataManager.GetInstance().AddFriendBtnRedPoint();
                    }
                }
                break;

            case ProtocolId.E_GET_CHATTING_MSG_5001:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)      
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        GetChatSC chattingMsg = new GetChatSC();
                        KKProtocol.PBDeserialize(chattingMsg, msgCntx.cmd);
                        KKChattingDataMgr.SharedInstance().UpdateChattingMsgList(chattingMsg);
                    }
                }
                break;

            case ProtocolId.E_FRIEND_REDPOINT_MSG_5213:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        FriendPush friendPush = new FriendPush();
                        KKProtocol.PBDeserialize(friendPush, msgCntx.cmd);
                        // The push state is saved to PlayerPrefs, so it persists across launches,
                        // and broadcast to SOCIAL_RED_POINT listeners.
                        PlayerPrefs.SetInt(KKPerferKeys.SocalKeyRedPoint, friendPush.pushState);
                        Messenger.Broadcast<int>(KKMacro.SOCIAL_RED_POINT,friendPush.pushState);
                    }
                }
                break;
        }       
    }

    /// <summary>
    /// Handles team formations, the character list, formation updates and bond intimacy. Failures
    /// of 1501, 1502 and 1431 are ignored.
    /// </summary>
    private void CharacterDataProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch(msgCntx.msgType)
        {
            case ProtocolId.E_GET_FORMATIONS_1501:
                {
                    if (msgCntx.code == (int)ErrorType.SUCCESS)
                    {
                        GetFormationsSC teamInfo = new GetFormationsSC();
                        KKProtocol.PBDeserialize(teamInfo, msgCntx.cmd);
                        KKTeamsData.SharedInstance().SetTeams(teamInfo);
                    }
                }
                break;

            case ProtocolId.E_GET_CHARACTER_LIST_1401:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        GetCardsSC characterSc = new GetCardsSC();
                        KKProtocol.PBDeserialize(characterSc, msgCntx.cmd);

                        // When the skill-unlock window exists, the first card in the reply is also
                        // stored for that window and applied individually before the whole list is
                        // set.
                        if (KKCharacterUnLockSkillWindow.GetInstance() != null )
                        {
                            KKCharacterUnLockSkillData.GetInstance().m_updateCardInfo = characterSc.cards[0];
                            KKCharacterDataMgr.SharedInstance().UpdatePbCharacterList(characterSc.cards[0]);
                        }
                        KKCharacterDataMgr.SharedInstance().SetPbCharacterList(characterSc.cards);
                    }
                }
                break;

            case ProtocolId.E_UPDATE_FORMATION_1502:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                    }
                    else
                    {
                        // No payload is read on success; UpdateAllRealData is called on the team
                        // data instead.
                        KKTeamsData.SharedInstance().UpdateAllRealData();
                    }
                }
                break;
            case ProtocolId.E_FETTER_INTIMACY_1431:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                    }
                    else
                    {
                        CombineSkillInfosSC msgList = new CombineSkillInfosSC();
                        KKProtocol.PBDeserialize(msgList, msgCntx.cmd);
                        KKCharacterDataMgr.SharedInstance().UpdateFetterIntimacyList(msgList);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Handles full backpack, incremental backpack and dynamic chest replies. Both backpack replies
    /// update player data, the item list and the character summon list in the same order.
    /// </summary>
    private void BackpackDataProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_GET_BACKPACK_7001:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        GetBackpackSC backpackSc = new GetBackpackSC();
                        KKProtocol.PBDeserialize(backpackSc, msgCntx.cmd);
                        KKPlayer.sharedInstance().UpdatePlayerData(backpackSc.itemList);

                        KKItemDataMgr.SharedInstance().UpdatePbItemList(backpackSc.itemList);
                        KKCharacterDataMgr.SharedInstance().ProcessCharacterSummonList();
                    }

                }
                break;

            case ProtocolId.E_UPDATE_BACKPACK_7002:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        UpdataItemMsgSC backpackSc = new UpdataItemMsgSC();
                        KKProtocol.PBDeserialize(backpackSc, msgCntx.cmd);
                        KKPlayer.sharedInstance().UpdatePlayerData(backpackSc.itemList);

                        KKItemDataMgr.SharedInstance().UpdatePbItemList(backpackSc.itemList);
                        KKCharacterDataMgr.SharedInstance().ProcessCharacterSummonList();

                        // Drop tips and the follow-up check run only outside the Battle scene, and
                        // only when showType is 0.
                        Scene scene = SceneManager.GetActiveScene();      // 判断场景平台  （城堡捕鱼等）  不是战斗场景  而且是战斗掉落类型
                        if (scene.name != "Battle" && backpackSc.showType == 0)   
                        {
                            for (int i = 0; i < backpackSc.itemList.Count; i++) 
                            {
                                // A tip is queued only for positive counts. For example, itemCount
                                // 5 gives "name x5", while item 100000001 is shown as "name 5G"
                                // instead.
                                if(backpackSc.itemList[i].itemCount > 0)
                                {
                                    if(backpackSc.itemList[i].itemId == 100000001)
                                    {
                                        KKComeResourceWindow.AddTipContent(string.Format("{0} {1}G", KKItemDataMgr.GetItemNameByQuality(backpackSc.itemList[i].itemId), backpackSc.itemList[i].itemCount), backpackSc.itemList[i].itemId);
                                    }
                                    else
                                    {
                                        KKComeResourceWindow.AddTipContent(string.Format("{0} x{1}", KKItemDataMgr.GetItemNameByQuality(backpackSc.itemList[i].itemId), backpackSc.itemList[i].itemCount), backpackSc.itemList[i].itemId);
                                    }
                                   
                                }
                                // This lookup runs for every item in the list, including items
                                // with a count of zero or less.
                                LocalDataProto.KKLocalItemInfo itemInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo(backpackSc.itemList[i].itemId);
                                // For local item type 15, when GetPetIsGet reports the icon name
                                // as obtained and the player is neither FishingReady nor
                                // IsFishing, a mount request is sent. Its mount id comes from the
                                // first m_MountList entry whose m_petId equals that icon name.
                                if(itemInfo.m_type == 15)
                                {
                                    bool isget = KKSingleton<KKUIDataMgr>.Instance.GetPetIsGet(itemInfo.m_iconName);
                                    if(isget)
                                    {
                                        if (KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.FishingReady && KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.IsFishing)
                                        {
                                            MountCS msg = new MountCS();
                                            msg.mountId = KKPersonalityDataMgr.SharedInstance().Data.m_MountList.Find(p => p.m_petId == itemInfo.m_iconName).m_mountId;
                                            HttpMgr.HttpCmdWaitingRequest<MountCS>(ProtocolId.E_MOUNT_1440, msg);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                break;

            case ProtocolId.E_DYNAMIC_CHEST_LIST_7005:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        ChestListSC backpackSc = new ChestListSC();
                        KKProtocol.PBDeserialize(backpackSc, msgCntx.cmd);

                        KKItemDataMgr.SharedInstance().UpdateDynamicChestList(backpackSc);
                    }

                }
                break;
        }
    }

    /// <summary>
    /// Handles chapter list and chapter reward replies; a failed chapter list reply is ignored.
    /// </summary>
    private void InstanceDataProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_GET_CHAPTERS_1201:
                {
                    if (msgCntx.code == (int)ErrorType.SUCCESS)
                    {
                        GetChaptersSC chapterData = new GetChaptersSC();
                        KKProtocol.PBDeserialize(chapterData, msgCntx.cmd);
                        KKInstanceDataMgr.SharedInstance().SetPbChapterList(chapterData);
                    }
                }
                break;

            case ProtocolId.E_RECEIVE_CHAPTER_REWARD_1211:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        ReceiveChapterRewardSC rewardSc = new ReceiveChapterRewardSC();
                        KKProtocol.PBDeserialize(rewardSc, msgCntx.cmd);
                        // Reward items go through the same item-list update used for backpack
                        // replies.
                        KKItemDataMgr.SharedInstance().UpdatePbItemList(rewardSc.reward);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Handles city-screen replies: notices, plunder, module unlocks, shop timers, fatigue, hero
    /// timers, first pay, activity data and character data.
    /// </summary>
    private void CityDataProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_MARQUEE_CONTENT_MSG_5006:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        GetNoticeSC getInfo = new GetNoticeSC();
                        KKProtocol.PBDeserialize(getInfo, msgCntx.cmd);
                        // Each notice creates its own marquee with its loop count; an empty list
                        // creates none.
                        if (getInfo.noticeMsgs.Count > 0)
                        {
                            for (int i = 0; i < getInfo.noticeMsgs.Count; i++)
                            {
                                KKMarqueeWindow.Create(getInfo.noticeMsgs[i].msg, getInfo.noticeMsgs[i].loopCount);
                            }
                        }
                    }
                }
                break;

            case ProtocolId.E_GET_NOIICE_MSG_6507:
                {
                    if(msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        OpenAdvertisementSC pbTable = new OpenAdvertisementSC();
                        KKProtocol.PBDeserialize(pbTable, msgCntx.cmd);
                        KKNoticeWindowData.GetInstance().SetNoticeList(pbTable.adtList);
                    }
                }
                break;
            case ProtocolId.E_GET_PLUNDER_TARGET_MSG_1622:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        PlunderTargetsSC plunderTargetCSNew = new PlunderTargetsSC();
                        KKProtocol.PBDeserialize(plunderTargetCSNew, msgCntx.cmd);
                        Scene scene = SceneManager.GetActiveScene();
                        // Plunder targets are delivered only while the Battle scene is active;
                        // otherwise the reply is dropped after it is deserialized.
                        if (scene.name == "Battle")
                        {
                            KKPlunderWindow.GetInstance().ReceivePlunderTarget(plunderTargetCSNew);
                        }
                    }
                }
                break;

            case ProtocolId.E_END_PLUNDER_1624:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        EndPlunderSC plunderTargetCSNew = new EndPlunderSC();
                        KKProtocol.PBDeserialize(plunderTargetCSNew, msgCntx.cmd);
                        // The plunder window is notified of the win only if an instance exists.
                        if (KKPlunderWindow.GetInstance() != null)
                        {
                            KKPlunderWindow.GetInstance().PlunderTargetWined();
                        }
                    }
                }
                break;

            case ProtocolId.E_GET_MODULE_MSG_6701:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        GetModuleInfoSC  getModuleInfoSC = new GetModuleInfoSC();
                        KKProtocol.PBDeserialize(getModuleInfoSC, msgCntx.cmd);
                        KKFunctionOpen.GetInstance().GetIsOpenParam(getModuleInfoSC);
                    }
                }
                break;

            case ProtocolId.E_OPEN_MODULE_MSG_6702:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        OpenModuleSC openModuleSC = new OpenModuleSC();
                        KKProtocol.PBDeserialize(openModuleSC, msgCntx.cmd);
                        KKFunctionOpen.GetInstance().StartFunctionOpen(openModuleSC);
                    }
                }
                break;

            case ProtocolId.E_MYSTICAL_SHOP_OPEN_MSG_1221:
                {
                    if(msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        GetBlackMarketStateSC limitCommodityData = new GetBlackMarketStateSC();
                        KKProtocol.PBDeserialize(limitCommodityData, msgCntx.cmd);

                        // A remaining time of zero or less is ignored. Otherwise the time is
                        // stored; when no battle entity manager exists, the city main UI countdown
                        // is also started if that UI exists.
                        if (limitCommodityData.remaining > 0)
                        {
                            if (KKBattleEntityManager.GetInstance() == null)
                            {
                                KKMysticalShopData.GetInstance().GetMysticalRemainTime(limitCommodityData.remaining);
                                if(KKCityMainUICtrl.GetInstance() != null )         
                                {
                                    KKCityMainUICtrl.GetInstance().CountDownMysticalShopTime();
                                }
                            }
                            else
                            {
                                KKMysticalShopData.GetInstance().GetMysticalRemainTime(limitCommodityData.remaining);
                            }

                        }  
                    }
                }
                break;

            case ProtocolId.E_GET_TIRED_DATA_9102:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        RecoverFatigueSC tiredData = new RecoverFatigueSC();
                        KKProtocol.PBDeserialize(tiredData, msgCntx.cmd);
                        KKGetTiredData.GetInstance().SetTiredRemainTime(tiredData.remainingRecoverTime);
                    }
                }
                break;

            case ProtocolId.E_GETHERO_STATE_MSG_6508:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        HeroGetStateSC HeroGetData = new HeroGetStateSC();
                        KKProtocol.PBDeserialize(HeroGetData, msgCntx.cmd);
                        KKGetHeroData.GetInstance().m_getHeroRemainTime = HeroGetData.playerGetTime;
                        KKGetHeroData.GetInstance().m_id = HeroGetData.id;
                        // The reference time for the countdown is recorded only while time
                        // remains. The reward button, if present, gets the remaining time, the
                        // current realtimeSinceStartup and the id.
                        if (HeroGetData.playerGetTime > 0)
                        {
                            KKGetHeroData.GetInstance().m_getHerolastTime =  Time.realtimeSinceStartup;
                        }
                        if (KKCityRewardBtn.Instance() != null)
                        {
                            KKCityRewardBtn.Instance().SetTime(KKGetHeroData.GetInstance().m_getHeroRemainTime, Time.realtimeSinceStartup, HeroGetData.id);
                        }
                        
                    }
                }
                break;

            case ProtocolId.E_FIRST_PAY_MSG_7108:
                {
                    if (msgCntx.code!= (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        FristPayEventSC firstPayData = new FristPayEventSC();
                        KKProtocol.PBDeserialize(firstPayData, msgCntx.cmd);
                        KKFirstRechargeData.GetInstance().SetFirstPay(firstPayData);
                    }
                }
                break;

            case ProtocolId.E_FLICKER_ACTIVITY_MSG_7110:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        AccPaGetEventSC FakeSecondsRecharge = new AccPaGetEventSC();
                        KKProtocol.PBDeserialize(FakeSecondsRecharge, msgCntx.cmd);
                        // The deserialized reply is kept in a static field on KKFlickerBtn rather
                        // than passed to a manager.
                        KKFlickerBtn.m_data = FakeSecondsRecharge;
                    }
                }
                break;

            case ProtocolId.E_GET_EXCHANGE_INFO_2100:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        exchangeInfo exchangeInfo = new exchangeInfo();
                        KKProtocol.PBDeserialize(exchangeInfo, msgCntx.cmd);
                        KKCharacterExchangeData.GetInstance().SetExchangeInfo(exchangeInfo);
                    }
                }
                break;

            case ProtocolId.E_CHARACTER_DATA_1400:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        CardDataSC cardDataSC = new CardDataSC();
                        KKProtocol.PBDeserialize(cardDataSC, msgCntx.cmd);
                        KKCharacterRecoverData.GetInstance().SetUseReciverTimes(cardDataSC);
                    }
                }
                break;

            case ProtocolId.E_ACTIVITY_SWITCH_7140:
                {
                    // Failures of 7140 are ignored.
                    if (msgCntx.code == (int)ErrorType.SUCCESS)
                    {
                        ActSwitchSC actSwitchSC = new ActSwitchSC();
                        KKProtocol.PBDeserialize(actSwitchSC, msgCntx.cmd);
                        KKLocalActivityDataMgr.Instance().SetActivitySwitchInfo(actSwitchSC);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Handles building, training, trading post, mall red point, tower and ore replies.
    /// </summary>
    private void BuildingsMessage(KKProtocol.RspMsgCntx msgCntx)    //建筑物的通信  
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_BUILDING_MSG_1101:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        GetBuildingsSC buildingDevelopmentMsg = new GetBuildingsSC();
                        KKProtocol.PBDeserialize(buildingDevelopmentMsg, msgCntx.cmd);

                        KKCityBuildingDataMgr.SharedInstance().SetPbBuildingList(buildingDevelopmentMsg.buildings);
                        // The same building list feeds both the building manager and the repair
                        // timers.
                        KKDestroyBuilding.GetInstance().SetRepairBuildRemainTime(buildingDevelopmentMsg.buildings);
                    }
                }
                break;

		case ProtocolId.E_GET_TRAINING_MSG_1131:
			{
				// A training success does nothing here; only failures produce a popup.
				if(msgCntx.code != (int)ErrorType.SUCCESS)
				{ 
					ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(errInfo.msg);
				}
				else
				{
				}
			}
			break;

            case ProtocolId.E_RECEIVE_TRADE_MSG_1171:
            {
                if (msgCntx.code != (int)ErrorType.SUCCESS)
                {
                    ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errInfo.msg);
                }
                else
                {
                    TradingPostInfoSC value = new TradingPostInfoSC();
                    KKProtocol.PBDeserialize(value, msgCntx.cmd);

                    // Trading post data is applied only while the LoginWindow scene is active; in
                    // other scenes the reply is deserialized and dropped.
                    if (SceneManager.GetActiveScene().name == "LoginWindow")
                    {
                        KKTradeDataManager.GetInstance().GetTradingNum(value);
                        KKTradeDataManager.GetInstance().GetTradingList(value);
                    }
                }
            }
            break;

            case ProtocolId.E_RECHARGE_LIGHTTEMPLE_MSG_7107:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        MallReadPointSC requestResult = new MallReadPointSC();
                        KKProtocol.PBDeserialize(requestResult, msgCntx.cmd);
                        KKExtractequipmentDataManager.GetInstance().SetShowSignRed(requestResult);
                    }
                }
                break;

            case ProtocolId.E_RECHARGE_LIGHTTOWER_MSG_1181:     //精灵塔
                {
                    // Failures of 1181 are ignored.
                    if (msgCntx.code == (int)ErrorType.SUCCESS)
                    {
                        GetTowerInfoSC thiermation = new GetTowerInfoSC();
                        KKProtocol.PBDeserialize(thiermation, msgCntx.cmd);
                        // The lightId number is cast straight to the LightId enum and stored in a
                        // static field.
                        KKCityBuildingDataMgr.m_staLightId = (KKCityBuildingDataMgr.LightId)thiermation.lightId;
                    }
                }
                break;

            case ProtocolId.E_GET_ORE_MSG_1164:     //元素矿
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)      
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        GetMineInfoSC min = new GetMineInfoSC();
                        KKProtocol.PBDeserialize(min, msgCntx.cmd);
                        // The bought count is written directly to the field, while the mineral
                        // count goes through SetMineralNum.
                        KKMineralData.ShareInstance().m_buyedOreTimes = min.boughtMineralTimes;
                        KKMineralData.ShareInstance().SetMineralNum(min.mineralNum);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Handles battle start and real-time PvP info replies.
    /// </summary>
    private void BattleDataProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_START_BATTLE_1202:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        StartLevelSC levelInfo = new StartLevelSC();
                        KKProtocol.PBDeserialize(levelInfo, msgCntx.cmd);
                        // Stores the start reply's reward list in the battle data manager.
                        KKBattleDataMgr.SharedInstance().SetRewardList(levelInfo.reward);
                    }

                }
                break;

            case ProtocolId.E_REAL_PVP_GET_INFO_1911:
                {
                    if (msgCntx.code != (int)ErrorType.SUCCESS)
                    {
                        ErrSC errInfo = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errInfo.msg);
                    }
                    else
                    {
                        PVPBattleSC rankCs = new PVPBattleSC();
                        KKProtocol.PBDeserialize(rankCs, msgCntx.cmd);
                        KKRealPvpDataMgr.SharedInstance().UpdateInfos(rankCs);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 0, which is also the PlayerPrefs default, means show; any other stored value hides it.
    /// </summary>
    public static bool IsShowtripleAttack()
    {
        return KKAppManager.m_tripleAttackShow == 0 ? true : false;
    }

    /// <summary>
    /// Runs each second after a shutdown notice. It marks the session logged out, shows the
    /// remaining seconds and then decrements them. For example, count_down 3 shows 3, 2 and 1; on
    /// reaching 0 it clears the guard, returns to login and stops repeating.
    /// </summary>
    private void StartServerCountDown()
    {
        m_staHadLogined = false;
        // Repeated on every tick, so a heartbeat restarted by a login reply during the countdown
        // is stopped again within a second.
        CancelInvoke("SendHeartBeat");
        KKComeUpTipsWindow.AddTipContent(string.Format(Localization.Get("SERVER_SHUT_DOWN_TIP"),m_shutDownCountDown));
        m_shutDownCountDown--;
        if (m_shutDownCountDown == 0)
        {
            m_isShutDownStart = false;
            GobackToLoginWindow();
            CancelInvoke("StartServerCountDown");
        }
    }
}
