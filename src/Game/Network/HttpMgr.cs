/*
 * Each request is wrapped in an envelope that carries the current session. It is posted from a
 * coroutine on a hidden host object, created on first use, and its reply is handed to
 * CmdResponseProc. CmdResponseProc parses the reply list and keeps any new session. The session is
 * a single static shared by every request, so a reply received now changes what all later requests
 * send. A counter of waiting requests keeps the waiting window up until the last of them finishes.
 */
using System.Collections;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;
using UnityEngine;

// HTTP 网络管理: 把协议信封 (见 KKProtocol) POST 给服务器, 回包与推送经 Messenger 广播
// (CST_NETWORK_CMD_GLOBAL 先, CST_NETWORK_CMD 后); 连接失败广播 E_NETWORK_FAILED_4
public class HttpMgr : MonoBehaviour
{
    public delegate void HttpCallback(HttpInterface obj);

    // 一次 HTTP 请求及其结果
    public class HttpInterface
    {
        public string m_url;
        public byte[] m_postData;
        /// <summary>
        /// When true, the request adds to m_staWaitingCount and keeps the waiting window up until
        /// it completes.
        /// </summary>
        public bool m_isWaiting;
        public HttpCallback m_callback;
        // 响应体, 失败时为 null
        public byte[] m_httpData;
        public string m_error;
    }

    // 等待窗口最长显示时间(秒)
    private const float CST_MAX_WAITING_TIME = 30.0f;

    // 游戏服务器地址 (登录时取自服务器列表)
    public static string m_staCmdUrl = string.Empty;

    // 当前会话, 取自回包, 随每个请求发出
    private static string m_staSession = string.Empty;

    private static HttpMgr m_self;
    /// <summary>
    /// Number of waiting requests still in flight; the window is hidden when it drops to zero.
    /// </summary>
    private static int m_staWaitingCount = 0;

    /// <summary>
    /// Shortcut that sends to m_staCmdUrl, so that URL must be set before any call.
    /// </summary>
    public static void HttpCmdRequest<T>(ProtocolId msgType, T msg, bool isWaiting = false)
    {
        HttpCmdRequest<T>(m_staCmdUrl, msgType, msg, isWaiting);
    }

    public static void HttpCmdWaitingRequest<T>(ProtocolId msgType, T msg)
    {
        HttpCmdRequest<T>(m_staCmdUrl, msgType, msg, true);
    }

    public static void HttpCmdRequest<T>(string url, ProtocolId msgType, T msg, bool isWaiting = false)
    {
        KKProtocol.ReqMsgCntx req = new KKProtocol.ReqMsgCntx();
        req.msgType = msgType;
        // Empty until some reply carries a session; after that, the latest one received is sent.
        req.session = m_staSession;
        req.cmd = KKProtocol.PBSerialize(msg);
        // The message is serialized on its own and then again inside the envelope; the callback
        // captures msgType so a failure can be logged with it.
        HttpRequest(url, delegate(HttpInterface obj) { CmdResponseProc(msgType, obj); }, KKProtocol.PBSerialize(req), isWaiting);
    }

    public static void HttpRequest(string url, HttpCallback callback, byte[] postData, bool isWaiting)
    {
        // The first request creates the host object, which survives scene loads and runs every
        // request coroutine.
        if (m_self == null)
        {
            GameObject go = new GameObject("HttpMgr");
            DontDestroyOnLoad(go);
            m_self = go.AddComponent<HttpMgr>();
        }

        HttpInterface http = new HttpInterface();
        http.m_url = url;
        http.m_postData = postData;
        http.m_isWaiting = isWaiting;
        http.m_callback = callback;

        if (isWaiting)
        {
            m_staWaitingCount++;
            KKWaitingWindow.ShowWaitingWindow(CST_MAX_WAITING_TIME);
        }
        m_self.StartCoroutine(m_self.RequestProc(http));
    }

    private IEnumerator RequestProc(HttpInterface http)
    {
        WWW www = new WWW(http.m_url, http.m_postData);
        yield return www;

        // On failure m_httpData stays null, and CmdResponseProc reads that as a failed request.
        if (string.IsNullOrEmpty(www.error))
        {
            http.m_httpData = www.bytes;
        }
        else
        {
            http.m_error = www.error;
        }

        // Only waiting requests decrement the counter, and it is clamped at zero. With three
        // waiting requests, the window hides only after the third one completes.
        if (http.m_isWaiting && --m_staWaitingCount <= 0)
        {
            m_staWaitingCount = 0;
            KKWaitingWindow.HideWaitingWindow();
        }

        if (http.m_callback != null)
        {
            http.m_callback(http);
        }
    }

    private static void CmdResponseProc(ProtocolId msgType, HttpInterface http)
    {
        List<KKProtocol.RspMsgCntx> rspList = null;
        if (http.m_httpData != null)
        {
            try
            {
                rspList = KKProtocol.ParseRspList(http.m_httpData);
            }
            catch (System.Exception e)
            {
                http.m_error = e.Message;
            }
        }

        // Null here covers both a transport error and a body that failed to parse. Either case
        // becomes a synthetic E_NETWORK_FAILED_4 reply with code -1, carrying the error text in an
        // ErrSC.
        if (rspList == null)
        {
            Debug.LogWarning("http request failed, msgType=" + msgType + ", url=" + http.m_url + ", error=" + http.m_error);
            ErrSC err = new ErrSC();
            err.msg = http.m_error;
            KKProtocol.RspMsgCntx failed = new KKProtocol.RspMsgCntx();
            failed.msgType = ProtocolId.E_NETWORK_FAILED_4;
            failed.code = -1;
            failed.cmd = KKProtocol.PBSerialize(err);
            BroadcastRsp(failed);
            return;
        }

        // Replies are broadcast in list order. A non-empty session in any of them replaces the
        // stored one before that reply itself is broadcast.
        for (int i = 0; i < rspList.Count; i++)
        {
            if (!string.IsNullOrEmpty(rspList[i].session))
            {
                m_staSession = rspList[i].session;
            }
            BroadcastRsp(rspList[i]);
        }
    }

    private static void BroadcastRsp(KKProtocol.RspMsgCntx rsp)
    {
        Messenger.Broadcast<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD_GLOBAL, rsp);
        Messenger.Broadcast<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, rsp);
    }
}
