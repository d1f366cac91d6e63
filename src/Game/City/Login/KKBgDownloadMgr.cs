/*
 * A single persistent object created after entering the city. Start sends a version check to the
 * login URL and listens for network replies, and the first successful reply that lists resource
 * packages starts DownloadMgr. Update polls the shared static status and, once it reports
 * finished, saves the newest version to PlayerPrefs and KKAppManager. Release sets the static quit
 * flag if a download is still running and destroys the object, whose OnDestroy removes the
 * listener.
 */
using UnityEngine;
using KKNetworkProtocol;
using protocol;

// 后台资源更新：进主城后再查一次资源版本，有新资源包就在后台静默下载解压；回登录界面时停止
public class KKBgDownloadMgr : MonoBehaviour
{
    private static KKBgDownloadMgr m_self;
    private DownloadMgr m_downloadMgr;
    private int m_newResVersion;

    public static void Create()
    {
        // Repeated calls keep the first instance.
        if (m_self != null)
        {
            return;
        }
        GameObject go = new GameObject("KKBgDownloadMgr");
        // Survives scene loads until Release destroys it.
        DontDestroyOnLoad(go);
        m_self = go.AddComponent<KKBgDownloadMgr>();
    }

    public static void Release()
    {
        if (m_self == null)
        {
            return;
        }
        // Asks DownloadMgr to quit only when a download was started and has not finished.
        if (m_self.m_downloadMgr != null && DownloadMgr.mStaStatus != DownloadMgr.State.E_DOWNLOAD_FINISHED)
        {
            DownloadMgr.mStaForceToQuit = true;
        }
        Destroy(m_self.gameObject);
        m_self = null;
    }

    void Start()
    {
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        VersionWCS cs = new VersionWCS();
        cs.platform = KKPlatformDataMgr.GetSubPlatform();
        cs.resplatform = KKPlatformDataMgr.GetOsName();
        // Reports the installed resource version; Update overwrites it once a download finishes.
        cs.resversion = KKAppManager.m_staResVersion.ToString();
        cs.version = "1.0.3";
        HttpMgr.HttpCmdRequest<VersionWCS>(KKPlatformDataMgr.SharedInstance().GetLoginUrl(), ProtocolId.E_CHECK_GAME_VERSION_16001, cs, false);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void Update()
    {
        // m_downloadMgr is null when nothing started or the result is already saved, so the save
        // happens once per download.
        if (m_downloadMgr == null || DownloadMgr.mStaStatus != DownloadMgr.State.E_DOWNLOAD_FINISHED)
        {
            return;
        }
        PlayerPrefs.SetInt("ResVersion", m_newResVersion);
        KKAppManager.m_staResVersion = m_newResVersion;
        m_downloadMgr = null;
    }

    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        // Ignores other messages, error codes and any reply after a download has begun, so each
        // instance starts at most one download.
        if (msgCntx.msgType != ProtocolId.E_CHECK_GAME_VERSION_16001 || msgCntx.code != 0 || m_downloadMgr != null)
        {
            return;
        }
        VersionWSC instance = new VersionWSC();
        KKProtocol.PBDeserialize<VersionWSC>(instance, msgCntx.cmd);
        if (instance.res.Count == 0)
        {
            return;
        }
        // The last listed package's version becomes the new version; for example, packages 12, 13
        // and 14 give 14.
        m_newResVersion = KKUtils.ParseInt(instance.res[instance.res.Count - 1].version);
        m_downloadMgr = new DownloadMgr();
        m_downloadMgr.Main(instance);
    }
}
