/*
 * Pins down the rules that the game's features lean on: message broadcasting, the request/reply
 * envelope, HttpMgr's failure and push handling, the state machine with telegrams, local tables
 * and localized text. Tests that need no running game build the pieces directly, such as a
 * KKGameService read from state.json or a Probe component driving a StateMachine. The others boot
 * a GameSession and log in whenever the server must know the player. Probe writes every state
 * callback into one shared log, so a single assert can check the whole call order.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using KKNetworkProtocol;
using MyStateMachine;
using protocol;
using UnityEngine;
using Xunit;

/// <summary>
/// 各功能所依赖的框架与网络规则: 消息中心, 协议信封, HttpMgr, 状态机, 本地表的读取, 多语言文字
/// </summary>
public class FrameworkTests
{
    //消息按名字与签名投递; 移除后不再收到; 没有监听的广播什么也不做; 回调里移除自己不影响本次广播
    [Fact]
    public void MessengerDeliversByNameAndRemovesListeners()
    {
        List<string> got = new List<string>();
        // Declared before it is assigned, so the lambda can name itself when it removes its own
        // listener.
        Callback<int> first = null;
        first = n =>
        {
            got.Add("first " + n);
            // This removal runs during the broadcast of 1; the expected log shows that second
            // still gets 1 in that same broadcast.
            Messenger.RemoveListener<int>("TEST_MSG", first);
        };
        Callback<int> second = n => got.Add("second " + n);
        Messenger.AddListener<int>("TEST_MSG", first);
        Messenger.AddListener<int>("TEST_MSG", second);
        Messenger.AddListener<int>("TEST_OTHER", n => got.Add("other " + n));

        Messenger.Broadcast<int>("TEST_MSG", 1);
        Messenger.Broadcast<int>("TEST_MSG", 2);
        Messenger.RemoveListener<int>("TEST_MSG", second);
        Messenger.Broadcast<int>("TEST_MSG", 3);
        // No listener has this name, so the broadcast must do nothing and not throw.
        Messenger.Broadcast("TEST_NOBODY");

        // Broadcast 1 reaches first and second, and first removes itself. Broadcast 2 reaches only
        // second. Second is then removed, so 3 reaches nobody, and TEST_OTHER never fires.
        Assert.Equal(new[] { "first 1", "second 1", "second 2" }, got);
    }

    //信封: 客户端的 ReqMsgCntx 交给服务器替身读, 回包列表由客户端拆开 (回包, 会话, 消息体)
    [Fact]
    public void EnvelopeRoundTripsThroughServerStandIn()
    {
        // Built from the same state.json that GameSession uses and called with raw bytes, so no
        // HTTP or port is involved.
        KKGameService server = new KKGameService(KKServerState.Load(Path.Combine(RepoRoot(), "stubs", "GameServer", "state.json")));
        LoginWCS cs = new LoginWCS();
        cs.account = "tester";
        cs.password = "123456";
        KKProtocol.ReqMsgCntx req = new KKProtocol.ReqMsgCntx();
        req.msgType = ProtocolId.E_LOGIN_LOGIN_SERVER_10002;
        // The login is serialized into cmd, and then the whole envelope is serialized again, so
        // the server unpacks two layers.
        req.cmd = KKProtocol.PBSerialize(cs);

        List<KKProtocol.RspMsgCntx> rsp = KKProtocol.ParseRspList(server.HandleHttp(KKProtocol.PBSerialize(req)));

        Assert.Equal(ProtocolId.E_LOGIN_LOGIN_SERVER_10002, rsp[0].msgType);
        Assert.Equal(0, rsp[0].code);
        // A successful reply carries code 0 and a session that later requests must send.
        Assert.False(string.IsNullOrEmpty(rsp[0].session));
        LoginWSC sc = new LoginWSC();
        KKProtocol.PBDeserialize(sc, rsp[0].cmd);
        Assert.Equal("tester", sc.accountName);
        Assert.Equal("青叶一区", sc.srvList[0].srvName);
    }

    //连接被拒: 广播 E_NETWORK_FAILED_4 (ErrSC 带原因), 等待窗口收起; 登录窗口不处理它 (没有弹窗, 没有服务器列表)
    [Fact]
    public void RefusedConnectionBecomesNetworkFailed()
    {
        using (GameSession game = new GameSession())
        {
            List<KKProtocol.RspMsgCntx> got = new List<KKProtocol.RspMsgCntx>();
            Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, r => got.Add(r));

            // Points commands at a port with no listener, so the connection is refused.
            HttpMgr.m_staCmdUrl = "http://127.0.0.1:" + ClosedPort();
            HttpMgr.HttpCmdWaitingRequest<LoginCS>(ProtocolId.E_LOGIN_GAME_SERVER_1001, new LoginCS());
            // The waiting window shows as soon as the request is sent.
            Assert.True(GameHost.Find("WaitingWindow_UI Root(Clone)").activeSelf);
            game.WaitFor(() => got.Count > 0, "the failure");

            // Assert.Single also proves the failure is reported exactly once.
            Assert.Equal(ProtocolId.E_NETWORK_FAILED_4, Assert.Single(got).msgType);
            Assert.NotEqual(0, got[0].code);
            // GetErrorMsg decodes the ErrSC held in cmd, and its msg must give a reason.
            Assert.False(string.IsNullOrEmpty(KKProtocol.GetErrorMsg(got[0].cmd).msg));
            Assert.False(GameHost.Find("WaitingWindow_UI Root(Clone)").activeSelf);
            Assert.Null(GameObject.Find("PopupWindow_UI Root(Clone)"));
            Assert.Null(KKLoginWindow.m_currSelectedServerInfo);
        }
    }

    //回包之后的推送按序到达两路监听 (全局先), 请求带着登录给的会话: 服务器认得这个玩家 (卖出伤药, 金币到账)
    [Fact]
    public void PushesFollowReplyAndSessionIsCarried()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            List<string> got = new List<string>();
            Callback<string, KKProtocol.RspMsgCntx> note = (channel, r) =>
            {
                // Only these two types are logged, so other traffic can't disturb the count of
                // four.
                if (r.msgType == ProtocolId.E_SELL_ITEM_7003 || r.msgType == ProtocolId.E_UPDATE_BACKPACK_7002)
                {
                    got.Add(channel + " " + r.msgType);
                }
            };
            Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD_GLOBAL, r => note("global", r));
            Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, r => note("cmd", r));
            SellItemCS cs = new SellItemCS();
            cs.itemId = 100300001;
            cs.itemCount = 2;

            HttpMgr.HttpCmdRequest<SellItemCS>(ProtocolId.E_SELL_ITEM_7003, cs);
            game.WaitFor(() => got.Count == 4, "the reply and the push");

            // The reply comes before the push, and each message reaches the global channel before
            // the command channel.
            Assert.Equal(new[] { "global E_SELL_ITEM_7003", "cmd E_SELL_ITEM_7003", "global E_UPDATE_BACKPACK_7002", "cmd E_UPDATE_BACKPACK_7002" }, got);
            // The total follows from the state.json starting gold plus the sale, and only moves if
            // the server tied the request to the logged-in player.
            Assert.Equal(12040, KKPlayer.sharedInstance().GetGold());
        }
    }

    //状态机: 换状态先 Exit 再 Enter, 可回到上一状态; 消息经 EntityMessageManager 按 ID 送到实体, 当前状态先处理, 没处理的交给全局状态; 没登记的接收者收不到
    [Fact]
    public void StateMachineChangesStatesAndDeliversTelegrams()
    {
        GameObject go = new GameObject("Probe");
        // AddComponent runs Probe.Awake, which sets state a and the global state.
        Probe probe = go.AddComponent<Probe>();
        Probe.Log.Clear();

        // ChangeState logs exit a then enter b; SMUpdate runs global before b; ChangeToPrevState
        // logs exit b then enter a.
        probe.m_machine.ChangeState(new Probe.Step("b"));
        probe.m_machine.SMUpdate();
        probe.m_machine.ChangeToPrevState();
        // State a returns true for 7, so the global state never sees it; for 8 it returns false
        // and the global state handles it.
        EntityMessageManager.SendMsg(0, probe.GetId(), 7, "handled by a");
        EntityMessageManager.SendMsg(0, probe.GetId(), 8, "left to global");
        // Receiver -1 was never registered, so nothing is logged.
        EntityMessageManager.SendMsg(0, -1, 7, "nobody");
        Object.DestroyImmediate(go);

        Assert.Equal(new[] { "exit a", "enter b", "global run", "run b", "exit b", "enter a", "a got 7 handled by a", "a got 8 left to global", "global got 8 left to global" }, Probe.Log);
    }

    //NPC 的状态机: 走到跟前进入对话状态, 走开超过 3 米回到待机, 当前交互的 NPC 清空
    [Fact]
    public void NpcStateMachineEndsTalkWhenPlayerWalksAway()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.WaitFor(() => KKPlayerControllerEntity.SharedInstance() != null && KKSceneMgr.Instance.NpcDict.Count > 0, "the player in town");
            game.Step(0.5f);
            const string CST_JOYSTICK = "CityUIRoot/ChildRoot/CityMainUIController/Anchor-BottomLeft/JoystickPanel/NguiJoystick";

            game.Run("drag " + CST_JOYSTICK + " -80 60 1.5");
            Assert.Equal(119900001, KKSceneDataMgr.currentInteraction.NpcId);
            // The opposite drag for the same time walks the player back out of range.
            game.Run("drag " + CST_JOYSTICK + " 80 -60 1.5");

            Assert.Null(KKSceneDataMgr.currentInteraction);
            Assert.False(GameHost.Find("CityUIRoot/ChildRoot/Interaction/IntercationBtn2").activeSelf);
        }
    }

    //本地表: .pb (KKFileUtils.ReadPbFile) 场景表, .rc2 (ReadXmlFile + TBXML) 初始精灵表, .csv 随机名字, 都由登录窗口启动时读入
    [Fact]
    public void LocalTablesLoadFromShippedFiles()
    {
        using (GameSession game = new GameSession())
        {
            // Read without logging in, because the tables are loaded once the login window has
            // started.
            LocalDataProto.KKLocalPMAreaInfo route = KKSceneDataMgr.SharedInstance().GetAreaInfo(110000003);
            Assert.Equal("一号道路", route.m_areaName);
            Assert.Equal("Portal_Town01", route.m_AreaPortalList[0].m_portalName);

            List<string> starters = new List<string>();
            foreach (MakePlayerXmlData row in KKSingleton<KKUIDataMgr>.Instance.m_MakePlayerXml.Values)
            {
                starters.Add(row.orederId + ":" + row.pmId + " Lv" + row.defaultLv);
            }
            Assert.Equal(new[] { "1:170100001 Lv5", "2:170100004 Lv5", "3:170100007 Lv5" }, starters);

            //随机名字: 一行的姓接另一行的名, 与原来的名字不同
            List<string> first = new List<string>();
            List<string> last = new List<string>();
            // GetFilePath resolves into the session's copy of the data.
            foreach (string line in File.ReadAllLines(KKFileUtils.GetFilePath("/Xml/RandomName/random_name.csv")))
            {
                // Surnames and given names are collected apart, since a generated name may pair
                // any surname with any given name.
                first.Add(line.Split(',')[0]);
                last.Add(line.Split(',')[1]);
            }
            // Twenty draws, so that one lucky random name can't make the test pass.
            for (int i = 0; i < 20; i++)
            {
                string name = KKNameRandom.SharedInstance().GetRandName("小明");
                Assert.NotEqual("小明", name);
                // Passes when some surname prefixes the name and the remainder is a listed given
                // name.
                Assert.Contains(first, f => name.StartsWith(f) && last.Contains(name.Substring(f.Length)));
            }
        }
    }

    //多语言: 中文表的键取到文字, 带参数的按 string.Format 填入, 没有的键原样返回
    [Fact]
    public void LocalizationLooksUpChineseTable()
    {
        using (GameSession game = new GameSession())
        {
            Assert.Equal("Chinese", Localization.language);
            Assert.Equal("登录已过期，请重新登录。", Localization.Get("SESSION_EXPIRED"));
            Assert.Equal("编号：25", string.Format(Localization.Get("ACTIVITY_TITLE_175"), 25));
            // An unknown key comes back unchanged.
            Assert.Equal("NO_SUCH_KEY", Localization.Get("NO_SUCH_KEY"));
        }
    }

    //按实体的用法: Awake 里取 ID、登记, 收到的消息交给状态机
    private class Probe : BaseGameEntity
    {
        /// <summary>
        /// Static, so the nested states can write to it without holding the probe.
        /// </summary>
        public static List<string> Log = new List<string>();
        public StateMachine<Probe> m_machine;

        void Awake()
        {
            // The id is set before registering, so SendMsg can reach the entity through GetId.
            SetId();
            EntityManager.Instance().RegisterEntity(this);
            m_machine = new StateMachine<Probe>(this);
            m_machine.SetCurrState(new Step("a"));
            m_machine.SetGlobalState(new Global());
        }

        public override bool HandleMessage(Telegram telegram)
        {
            return m_machine.HandleMessage(telegram);
        }

        public class Step : State<Probe>
        {
            private string m_name;

            public Step(string name)
            {
                m_name = name;
            }

            public override void Enter(Probe entity)
            {
                Log.Add("enter " + m_name);
            }

            public override void Execute(Probe entity)
            {
                Log.Add("run " + m_name);
            }

            public override void Exit(Probe entity)
            {
                Log.Add("exit " + m_name);
            }

            public override bool OnMessage(Probe entity, Telegram telegram)
            {
                Log.Add(m_name + " got " + telegram.mMsgId + " " + telegram.mUserData);
                // Only id 7 counts as handled; any other id falls through to the global state.
                return telegram.mMsgId == 7;
            }
        }

        public class Global : State<Probe>
        {
            public override void Execute(Probe entity)
            {
                Log.Add("global run");
            }

            public override bool OnMessage(Probe entity, Telegram telegram)
            {
                Log.Add("global got " + telegram.mMsgId + " " + telegram.mUserData);
                // The global state accepts every message that reaches it.
                return true;
            }
        }
    }

    private static int ClosedPort()
    {
        // Port 0 lets the OS pick a free loopback port, and stopping the listener leaves nothing
        // listening there.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    private static string RepoRoot()
    {
        // Climbs from the test binary's folder until one holds KK.sln.
        DirectoryInfo dir = new DirectoryInfo(System.AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "KK.sln")))
        {
            dir = dir.Parent;
        }
        return dir.FullName;
    }
}
