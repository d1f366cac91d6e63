/*
 * Keeps at most one current connection. LuanchTcpLC closes any old one, queues a login envelope
 * carrying the token, and starts a background thread. That thread connects, publishes the stream,
 * flushes queued frames and then reads frames in a loop. The lock on m_staSendQueue guards the
 * client, the stream and the closed flag, so both threads agree on which client is current, and a
 * thread whose client was replaced stops quietly. Update drains received messages on the main
 * thread and also tracks which msgTypes are awaited, to hide the waiting window.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using KKNetworkProtocol;
using UnityEngine;

// 实时 PVP 的 TCP 连接: 帧 = 4 字节大端长度 + 协议信封 (见 KKProtocol)
// 收包线程把消息放进队列, 主线程每帧取出并以 MsgNode 广播 KKMacro.TCPLC_NETWORK_CMD;
// 连接失败或断开时广播 E_TCL_LC_ERROR_444444
public class TcpLcMgr : MonoBehaviour
{
    private const float CST_MAX_WAITING_TIME = 30.0f;

    private static TcpLcMgr m_self;
    private static TcpClient m_staClient;
    private static NetworkStream m_staStream;
    /// <summary>
    /// True before any launch and after CloseNetwork or a detected disconnect; a send made while it
    /// is true gets a local error message.
    /// </summary>
    private static bool m_staClosed = true;

    // 收到的消息 (收包线程写, 主线程读)
    private static Queue<MsgNode> m_staRecvQueue = new Queue<MsgNode>();

    // 发送队列 (连接建立前的请求也先放这里)
    private static Queue<byte[]> m_staSendQueue = new Queue<byte[]>();

    // 等待回包的协议号
    private static List<int> m_staWaitingList = new List<int>();

    public static void LuanchTcpLC(string host, int port, string token)
    {
        // Closing first replaces the old client, so its thread sees it is no longer current and
        // reports nothing.
        CloseNetwork();
        if (m_self == null)
        {
            GameObject go = new GameObject("TcpLcMgr");
            DontDestroyOnLoad(go);
            m_self = go.AddComponent<TcpLcMgr>();
        }

        KKProtocol.ReqMsgCntx login = new KKProtocol.ReqMsgCntx();
        login.msgType = ProtocolId.E_REAL_PVP_LOGIN_SERVER_10001;
        login.session = token;

        TcpClient client = new TcpClient();
        // The client is set and the login queued under the lock, so once connected the thread
        // flushes the login ahead of any later request.
        lock (m_staSendQueue)
        {
            m_staClosed = false;
            m_staClient = client;
            m_staSendQueue.Clear();
            m_staSendQueue.Enqueue(KKProtocol.PBSerialize(login));
        }
        // Connect runs on this thread, so the main thread never blocks on it.
        Thread thread = new Thread(delegate() { RecvProc(client, host, port); });
        thread.IsBackground = true;
        thread.Start();
    }

    public static void SendCmdWaitingRequest<T>(ProtocolId msgType, T msg)
    {
        KKProtocol.ReqMsgCntx req = new KKProtocol.ReqMsgCntx();
        req.msgType = msgType;
        req.cmd = KKProtocol.PBSerialize(msg);

        lock (m_staSendQueue)
        {
            // The caller still gets an E_TCL_LC_ERROR_444444 through the receive queue instead of
            // waiting for a reply.
            if (m_staClosed)
            {
                PushRecv(ProtocolId.E_TCL_LC_ERROR_444444, -1, null);
                return;
            }
            m_staSendQueue.Enqueue(KKProtocol.PBSerialize(req));
            // Before the connection is up the stream is null, so the request waits in the queue
            // until RecvProc flushes it.
            if (m_staStream != null)
            {
                FlushSendQueue();
            }
        }
        // Duplicates are allowed; each matching reply removes one entry, since List.Remove drops
        // only the first match.
        m_staWaitingList.Add((int)msgType);
        KKWaitingWindow.ShowWaitingWindow(CST_MAX_WAITING_TIME);
    }

    public static void CloseNetwork()
    {
        lock (m_staSendQueue)
        {
            m_staClosed = true;
            if (m_staClient != null)
            {
                m_staClient.Close();
            }
            m_staClient = null;
            m_staStream = null;
            m_staSendQueue.Clear();
        }
        lock (m_staRecvQueue)
        {
            m_staRecvQueue.Clear();
        }
        // The window is hidden only when something was awaited, matching the show done for each
        // send.
        if (m_staWaitingList.Count > 0)
        {
            m_staWaitingList.Clear();
            KKWaitingWindow.HideWaitingWindow();
        }
    }

    void Update()
    {
        while (true)
        {
            MsgNode node;
            lock (m_staRecvQueue)
            {
                if (m_staRecvQueue.Count == 0)
                {
                    break;
                }
                node = m_staRecvQueue.Dequeue();
            }

            // A reply removes one awaited msgType and an error clears them all; once nothing is
            // awaited the window hides. Every message is broadcast, whether it was awaited or not.
            if (m_staWaitingList.Count > 0)
            {
                if (node.msgType == (int)ProtocolId.E_TCL_LC_ERROR_444444)
                {
                    m_staWaitingList.Clear();
                }
                else
                {
                    m_staWaitingList.Remove(node.msgType);
                }
                if (m_staWaitingList.Count == 0)
                {
                    KKWaitingWindow.HideWaitingWindow();
                }
            }
            Messenger.Broadcast<MsgNode>(KKMacro.TCPLC_NETWORK_CMD, node);
        }
    }

    // 收包线程: 连接, 发出登录帧, 然后逐帧读取
    private static void RecvProc(TcpClient client, string host, int port)
    {
        try
        {
            client.Connect(host, port);
            NetworkStream stream = client.GetStream();
            lock (m_staSendQueue)
            {
                // If the client was replaced during Connect, the thread exits without touching
                // shared state.
                if (client != m_staClient)
                {
                    return;
                }
                m_staStream = stream;
                FlushSendQueue();
            }

            byte[] head = new byte[4];
            while (true)
            {
                ReadFull(stream, head);
                // The length is big-endian: bytes 00 00 01 2C give 300.
                int len = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
                byte[] body = new byte[len];
                ReadFull(stream, body);

                KKProtocol.RspMsgCntx rsp = new KKProtocol.RspMsgCntx();
                // The body is merged into a fresh RspMsgCntx, so absent fields keep their
                // defaults.
                KKProtocol.PBDeserialize(rsp, body);
                lock (m_staSendQueue)
                {
                    if (client != m_staClient)
                    {
                        return;
                    }
                    PushRecv(rsp.msgType, rsp.code, rsp.cmd);
                }
            }
        }
        catch (System.Exception e)
        {
            lock (m_staSendQueue)
            {
                // Only the current, still-open connection reports a disconnect, so a deliberate
                // CloseNetwork produces no error message.
                if (client == m_staClient && !m_staClosed)
                {
                    Debug.LogWarning("tcp lc disconnected: " + e.Message);
                    m_staClosed = true;
                    m_staStream = null;
                    PushRecv(ProtocolId.E_TCL_LC_ERROR_444444, -1, null);
                }
            }
            client.Close();
        }
    }

    /// <summary>
    /// Read can return fewer bytes than asked, so this loops until the buffer is full and treats a
    /// zero-byte read as the peer closing.
    /// </summary>
    private static void ReadFull(NetworkStream stream, byte[] buffer)
    {
        int offset = 0;
        while (offset < buffer.Length)
        {
            int n = stream.Read(buffer, offset, buffer.Length - offset);
            if (n <= 0)
            {
                throw new IOException("connection closed");
            }
            offset += n;
        }
    }

    // 调用者持有 m_staSendQueue 锁; 写失败时关闭连接, 由收包线程报告断开
    private static void FlushSendQueue()
    {
        try
        {
            while (m_staSendQueue.Count > 0)
            {
                byte[] body = m_staSendQueue.Dequeue();
                // Each frame is the length then the body; a 5-byte body goes out as 00 00 00 05
                // followed by those five bytes.
                byte[] frame = new byte[4 + body.Length];
                frame[0] = (byte)(body.Length >> 24);
                frame[1] = (byte)(body.Length >> 16);
                frame[2] = (byte)(body.Length >> 8);
                frame[3] = (byte)body.Length;
                body.CopyTo(frame, 4);
                m_staStream.Write(frame, 0, frame.Length);
            }
        }
        catch (System.Exception)
        {
            m_staClient.Close();
        }
    }

    /// <summary>
    /// Only enqueues; listeners get the message in a later Update, and only once a TcpLcMgr
    /// component exists.
    /// </summary>
    private static void PushRecv(ProtocolId msgType, int retCode, byte[] msg)
    {
        MsgNode node = new MsgNode();
        node.msgType = (int)msgType;
        node.retCode = retCode;
        node.msg = msg;
        lock (m_staRecvQueue)
        {
            m_staRecvQueue.Enqueue(node);
        }
    }
}
