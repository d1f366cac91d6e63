// 游戏服务器替身 (非原服务器): 实时 PVP 的 TCP 服务 (帧 = 4 字节大端长度 + 信封), 对手是共用节 PVPPlayer 里的机器人 (好友切磋时是那位好友)
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using KKNetworkProtocol;
using protocol;

public class KKPvpService
{
    // 战斗位置: 玩家 1, 对手 2
    private const int CST_SELF_INDEX = 1;
    private const int CST_OPPONENT_INDEX = 2;
    // PVPAction.type: 使用技能, 更换精灵, 回合结束 (KKBattleActionType)
    private const int CST_ACTION_USE_SKILL = 1;
    private const int CST_ACTION_CHANGE_PM = 2;
    private const int CST_ACTION_TURN_END = 4;
    // PVPBattleEndCS.result: 1 赢 2 输 3 平
    private const int CST_RESULT_WIN = 1;

    private KKServerState m_state;
    private KKGameService m_game;

    public KKPvpService(KKServerState state, KKGameService game)
    {
        m_state = state;
        m_game = game;
    }

    // 一个连接: 先是登录帧 (10001, session 为匹配令牌), 之后逐帧应答; 连接断开或登录失败时返回
    public void Serve(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            KKServerPlayer player = null;
            byte[] body;
            while ((body = ReadFrame(stream)) != null)
            {
                KKProtocol.ReqMsgCntx req = new KKProtocol.ReqMsgCntx();
                KKProtocol.PBDeserialize(req, body);
                KKReplyList rsp = new KKReplyList();
                lock (m_state)
                {
                    if (player == null)
                    {
                        player = Login(req, rsp);
                    }
                    else
                    {
                        Handle(player, req, rsp);
                    }
                }
                foreach (KKProtocol.RspMsgCntx frame in rsp.m_list)
                {
                    WriteFrame(stream, KKProtocol.PBSerialize(frame));
                }
                if (player == null)
                {
                    return;
                }
            }
        }
    }

    private KKServerPlayer Login(KKProtocol.ReqMsgCntx req, KKReplyList rsp)
    {
        KKServerPlayer player = req.msgType == ProtocolId.E_REAL_PVP_LOGIN_SERVER_10001 ? m_game.TakePvpToken(req.session) : null;
        if (player == null)
        {
            rsp.Error(ProtocolId.E_REAL_PVP_LOGIN_SERVER_10001, "匹配令牌无效");
        }
        else
        {
            rsp.Add(ProtocolId.E_REAL_PVP_LOGIN_SERVER_10001, new PVPLoginSC());
        }
        return player;
    }

    private void Handle(KKServerPlayer player, KKProtocol.ReqMsgCntx req, KKReplyList rsp)
    {
        switch (req.msgType)
        {
            case ProtocolId.E_REAL_PVP_TEAMS_INFO_10011:
                rsp.Add(req.msgType, Teams(player));
                break;
            case ProtocolId.E_REAL_PVP_ACTION_REQ_10013:
                {
                    PVPActionCS cs = new PVPActionCS();
                    KKProtocol.PBDeserialize(cs, req.cmd);
                    rsp.Add(req.msgType, new PVPActionSC());
                    rsp.Add(ProtocolId.E_REAL_PVP_ACTION_LIST_10014, Round(player, cs));
                }
                break;
            case ProtocolId.E_REAL_PVP_BATTLE_END_10021:
                {
                    PVPBattleEndCS cs = new PVPBattleEndCS();
                    KKProtocol.PBDeserialize(cs, req.cmd);
                    EndBattle(player, cs.result);
                    rsp.Add(req.msgType, null);
                }
                break;
            default:
                // 10012 准备完毕等: 成功
                rsp.Add(req.msgType, null);
                break;
        }
    }

    // 双方队伍: 玩家用实时 PVP 阵容 (类型 3), 没有时用 PVE 阵容 (类型 1)
    private PVPGetBattleSC Teams(KKServerPlayer player)
    {
        PlayerSC info = player.Get<PlayerSC>();
        PVPBattleSC pvp = player.Get<PVPBattleSC>();
        PVPPlayer self = new PVPPlayer();
        self.playerId = player.m_id;
        self.name = info.name;
        self.battleIndex = CST_SELF_INDEX;
        self.score = pvp.score;
        self.ranking = pvp.ranking;
        self.pvpLevel = pvp.level;
        self.pvpWinStreak = pvp.winTimes;
        self.defCards = FormationCards(player, 3);
        if (self.defCards.Count == 0)
        {
            self.defCards = FormationCards(player, 1);
        }
        List<PlayerSceneInfo> scene = player.Get<SceneSC>().playerSceneInfo;
        if (scene.Count > 0)
        {
            self.modelName = scene[0].modelName;
        }

        PVPPlayer robot = player.m_pvpOpponent ?? player.Get<PVPPlayer>();
        robot.battleIndex = CST_OPPONENT_INDEX;

        PVPGetBattleSC sc = new PVPGetBattleSC();
        foreach (PVPPlayer one in new PVPPlayer[] { self, robot })
        {
            PVPTeam team = new PVPTeam();
            team.players.Add(one);
            sc.teams.Add(team);
        }
        return sc;
    }

    private List<Card> FormationCards(KKServerPlayer player, int type)
    {
        List<Card> result = new List<Card>();
        Formation formation = player.Get<GetFormationsSC>().formations.Find(f => f.type == type);
        List<Card> cards = player.Get<GetCardsSC>().cards;
        if (formation != null && formation.info != null)
        {
            foreach (string id in formation.info.Split(','))
            {
                Card card = cards.Find(c => c.id.ToString() == id.Trim());
                if (card != null)
                {
                    result.Add(card);
                }
            }
        }
        return result;
    }

    // 一回合: 回合结束原样回给客户端; 否则是玩家的行动加上机器人场上精灵 (客户端报来的对方精灵) 的第一个技能;
    // 它倒下后 (不论玩家这回合做什么) 机器人换上下一只
    private PVPRoundActionsSC Round(KKServerPlayer player, PVPActionCS cs)
    {
        PVPRoundActionsSC sc = new PVPRoundActionsSC();
        PVPAction mine = new PVPAction();
        mine.type = cs.type;
        if (cs.type == CST_ACTION_TURN_END)
        {
            sc.actions.Add(mine);
            return sc;
        }
        mine.actionBattleIndex = CST_SELF_INDEX;
        mine.cardId = cs.cardId;
        mine.skillId = cs.skillId;
        sc.actions.Add(mine);

        List<Card> robotCards = (player.m_pvpOpponent ?? player.Get<PVPPlayer>()).defCards;
        int current = cs.targetState == null ? 0 : robotCards.FindIndex(c => c.id == cs.targetState.cardId);
        current = current < 0 ? 0 : current;
        PVPAction robot = new PVPAction();
        robot.actionBattleIndex = CST_OPPONENT_INDEX;
        if (cs.targetState != null && cs.targetState.hp <= 0 && current + 1 < robotCards.Count)
        {
            robot.type = CST_ACTION_CHANGE_PM;
            robot.cardId = robotCards[current + 1].id;
            sc.actions.Add(robot);
        }
        else if (current < robotCards.Count && robotCards[current].skills.Count > 0)
        {
            robot.type = CST_ACTION_USE_SKILL;
            robot.skillId = robotCards[current].skills[0].skillId;
            sc.actions.Add(robot);
        }
        return sc;
    }

    // 结算: 记入玩家的实时 PVP 数据, 结果 (1904) 随下一次 HTTP 回包推送
    private void EndBattle(KKServerPlayer player, int result)
    {
        player.m_pvpOpponent = null;
        PVPBattleSC pvp = player.Get<PVPBattleSC>();
        if (result == CST_RESULT_WIN)
        {
            pvp.winTimes++;
            pvp.score += 20;
        }
        player.Put(pvp);

        PVPBattleResult sc = new PVPBattleResult();
        sc.result = result;
        KKReplyList push = new KKReplyList();
        push.Add(ProtocolId.E_REAL_PVP_BATTLE_RESULT_1904, sc);
        player.m_pending.AddRange(push.m_list);
    }

    private static byte[] ReadFrame(NetworkStream stream)
    {
        byte[] head = ReadFull(stream, 4);
        if (head == null)
        {
            return null;
        }
        return ReadFull(stream, (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3]);
    }

    // 连接关闭时返回 null
    private static byte[] ReadFull(NetworkStream stream, int length)
    {
        byte[] buffer = new byte[length];
        int offset = 0;
        try
        {
            while (offset < length)
            {
                int n = stream.Read(buffer, offset, length - offset);
                if (n <= 0)
                {
                    return null;
                }
                offset += n;
            }
        }
        catch (IOException)
        {
            return null;
        }
        return buffer;
    }

    private static void WriteFrame(NetworkStream stream, byte[] body)
    {
        byte[] frame = new byte[4 + body.Length];
        frame[0] = (byte)(body.Length >> 24);
        frame[1] = (byte)(body.Length >> 16);
        frame[2] = (byte)(body.Length >> 8);
        frame[3] = (byte)body.Length;
        body.CopyTo(frame, 4);
        stream.Write(frame, 0, frame.Length);
    }
}
