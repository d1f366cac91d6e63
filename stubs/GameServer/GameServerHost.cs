// 游戏服务器替身 (非原服务器): 在 127.0.0.1 上开账号服务器与游戏服务器 (HTTP) 和实时 PVP (TCP) 三个监听, 测试可在进程内启停
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class GameServerHost
{
    public const string CST_HOST = "127.0.0.1";

    // 端口: 默认同 KKPlatform.xml (账号服务器 8701, 游戏服务器 8702) 与实时 PVP 8703; 0 为任选空闲端口; Start 之后为实际端口
    public int m_accountPort = 8701;
    public int m_gamePort = 8702;
    public int m_pvpPort = 8703;

    private HttpListener m_accountListener;
    private HttpListener m_gameListener;
    private TcpListener m_pvpListener;
    private List<TcpClient> m_pvpClients = new List<TcpClient>();
    private KKServerState m_state;
    private KKGameService m_game;
    private KKPvpService m_pvp;

    // 读状态文件, 开始监听; 返回 { 账号服务器端口, 游戏服务器端口, 实时 PVP 端口 }
    public int[] Start(string statePath)
    {
        KKServerState state = KKServerState.Load(statePath);
        m_state = state;
        m_pvpListener = new TcpListener(IPAddress.Loopback, m_pvpPort);
        m_pvpListener.Start();
        m_pvpPort = ((IPEndPoint)m_pvpListener.LocalEndpoint).Port;
        m_accountListener = Listen(ref m_accountPort);
        m_gameListener = Listen(ref m_gamePort);

        m_game = new KKGameService(state);
        m_game.m_gameUrl = "http://" + CST_HOST + ":" + m_gamePort;
        m_game.m_pvpPort = m_pvpPort;
        m_pvp = new KKPvpService(state, m_game);

        RunThread(() => HttpLoop(m_accountListener));
        RunThread(() => HttpLoop(m_gameListener));
        RunThread(PvpLoop);
        return new int[] { m_accountPort, m_gamePort, m_pvpPort };
    }

    public void Stop()
    {
        m_accountListener.Close();
        m_gameListener.Close();
        m_pvpListener.Stop();
        lock (m_pvpClients)
        {
            m_pvpClients.ForEach(c => c.Close());
            m_pvpClients.Clear();
        }
    }

    // 测试自己设下的付费状态 (如 VIP 等级, 累计充值): 替身从不确认付款, 只有进程内的测试这样改玩家的一节 (节名为消息的类型名)
    public void SetPaid<T>(int playerId, Action<T> pay) where T : new()
    {
        lock (m_state)
        {
            KKServerPlayer player = m_state.GetPlayer(playerId);
            T section = player.Get<T>();
            pay(section);
            player.Put(section);
        }
    }

    private static HttpListener Listen(ref int port)
    {
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://" + CST_HOST + ":" + port + "/");
        listener.Start();
        return listener;
    }

    private static void RunThread(ThreadStart body)
    {
        Thread thread = new Thread(body);
        thread.IsBackground = true;
        thread.Start();
    }

    // 请求逐个处理 (状态只有一份, 处理时本来就要加锁)
    private void HttpLoop(HttpListener listener)
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                // Stop 之后
                return;
            }
            try
            {
                MemoryStream body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                byte[] reply = m_game.HandleHttp(body.ToArray());
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("GameServer: http reply failed: " + e.Message);
            }
        }
    }

    private void PvpLoop()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = m_pvpListener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return;
            }
            lock (m_pvpClients)
            {
                m_pvpClients.Add(client);
            }
            RunThread(() =>
            {
                try
                {
                    m_pvp.Serve(client);
                }
                catch (Exception e)
                {
                    Console.WriteLine("GameServer: pvp connection closed: " + e.Message);
                }
                lock (m_pvpClients)
                {
                    m_pvpClients.Remove(client);
                }
            });
        }
    }
}
