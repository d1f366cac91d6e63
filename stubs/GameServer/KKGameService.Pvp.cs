// 游戏服务器替身 (非原服务器): 好友切磋 (邀请 5230, 邀请的状态推送 5231, 回应 5232); 没有账号的好友由替身代答:
// 玩家的邀请在下一次心跳时被接受, 好友发给玩家的邀请 (状态里的 FriendFightStatusSC 节) 随下一次心跳推送;
// 好友总是已准备好, 玩家准备完毕后像实时 PVP 一样给出对战服务器的令牌, 对手是这位好友;
// 实时 PVP 的匹配 (1901) 过一会儿才匹配到对手, 之前可以取消 (1903)
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    // FriendFightMsg.status 与 FriendFightReplyCS.replyType: 等待回应, 拒绝, 接受, 取消, 进入对战, 准备完毕
    private const int CST_FIGHT_WAITING = 0;
    private const int CST_FIGHT_REFUSE = 1;
    private const int CST_FIGHT_ACCEPT = 2;
    private const int CST_FIGHT_CANCEL = 4;
    private const int CST_FIGHT_ENTER = 6;
    private const int CST_FIGHT_PREPARED = 7;

    // 切磋编号 -> 切磋
    private Dictionary<int, FriendFightMsg> m_friendFights = new Dictionary<int, FriendFightMsg>();
    // 实时 PVP 匹配中的玩家 -> 匹配到对手的时刻
    private Dictionary<int, DateTime> m_pvpMatching = new Dictionary<int, DateTime>();

    private void RegisterPvp()
    {
        m_handlers[ProtocolId.E_FRIEND_FIGHT_5230] = InviteFriendFight;
        m_handlers[ProtocolId.E_FRIEND_FIGHT_REPLY_5232] = ReplyFriendFight;
        m_handlers[ProtocolId.E_REAL_PVP_MATCH_1901] = (a, p, cmd, rsp) =>
        {
            m_pvpMatching[p.m_id] = DateTime.UtcNow.AddSeconds(m_state.Rule<double>("pvpMatchSeconds"));
            rsp.Add(ProtocolId.E_REAL_PVP_MATCH_1901, null);
        };
        m_handlers[ProtocolId.E_REAL_PVP_CANCEL_MATCH_1903] = (a, p, cmd, rsp) =>
        {
            m_pvpMatching.Remove(p.m_id);
            rsp.Add(ProtocolId.E_REAL_PVP_CANCEL_MATCH_1903, null);
        };
        m_handlers[ProtocolId.E_HEART_BEAT_1000] = (a, p, cmd, rsp) =>
        {
            KKReplyTable.Answer(ProtocolId.E_HEART_BEAT_1000, p, rsp);
            if (p != null)
            {
                AcceptFriendFights(p, rsp);
                PushFriendInvitations(p, rsp);
            }
        };
    }

    // 邀请好友: 推送等待对方回应的切磋 (对方的名片)
    private void InviteFriendFight(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int targetId = Req<FriendFightCS>(cmd).targetId;
        KKServerPlayer friend = m_state.GetPlayer(targetId);
        if (friend == null)
        {
            rsp.Error(ProtocolId.E_FRIEND_FIGHT_5230, "没有这个玩家");
            return;
        }
        PlayerInfo card = Card(friend);
        FriendFightMsg fight = new FriendFightMsg();
        fight.indexId = m_state.NextId();
        fight.attackeId = player.m_id;
        fight.defendId = targetId;
        fight.name = card.name;
        fight.level = card.lv;
        fight.vipLevel = card.vipLv;
        fight.iconUrl = card.iconUrl;
        fight.fightingCapacity = card.fightingCapacity;
        fight.lastTime = 60;
        m_friendFights[fight.indexId] = fight;
        rsp.Add(ProtocolId.E_FRIEND_FIGHT_5230, null);
        rsp.Add(ProtocolId.E_FRIEND_FIGHT_STATES_5231, FightStatus(fight));
    }

    // 好友接受玩家发出的, 还在等待回应的邀请
    private void AcceptFriendFights(KKServerPlayer player, KKReplyList rsp)
    {
        foreach (FriendFightMsg fight in m_friendFights.Values)
        {
            if (fight.attackeId == player.m_id && fight.status == CST_FIGHT_WAITING)
            {
                EnterFriendFight(fight, fight.defendId, rsp);
            }
        }
    }

    // 好友发给玩家的邀请: 推送一次, 之后等玩家回应
    private void PushFriendInvitations(KKServerPlayer player, KKReplyList rsp)
    {
        FriendFightStatusSC invitations = player.Get<FriendFightStatusSC>();
        if (invitations.askMsg.Count == 0)
        {
            return;
        }
        foreach (FriendFightMsg fight in invitations.askMsg)
        {
            m_friendFights[fight.indexId] = fight;
        }
        rsp.Add(ProtocolId.E_FRIEND_FIGHT_STATES_5231, invitations);
        player.Put(new FriendFightStatusSC());
    }

    // 进入对战: 推送附带好友实时 PVP 信息的切磋
    private void EnterFriendFight(FriendFightMsg fight, int friendId, KKReplyList rsp)
    {
        PVPPlayer friend = FriendOpponent(friendId);
        fight.status = CST_FIGHT_ENTER;
        fight.pvpInfo = new PvpInfo();
        fight.pvpInfo.name = friend.name;
        fight.pvpInfo.modelName = friend.modelName;
        fight.pvpInfo.score = friend.score;
        fight.pvpInfo.ranking = friend.ranking;
        fight.pvpInfo.pvpLevel = friend.pvpLevel;
        fight.pvpInfo.pvpWinStreak = friend.pvpWinStreak;
        fight.pvpInfo.serverId = friend.serverId;
        rsp.Add(ProtocolId.E_FRIEND_FIGHT_STATES_5231, FightStatus(fight));
    }

    // 回应: 接受, 拒绝好友的邀请 (推送新的状态), 取消只对还在等待的邀请有效; 进入对战后玩家准备完毕即开战 (好友总是已准备好), 对手是这位好友
    private void ReplyFriendFight(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        FriendFightReplyCS cs = Req<FriendFightReplyCS>(cmd);
        FriendFightMsg fight;
        m_friendFights.TryGetValue(cs.indexId, out fight);
        rsp.Add(ProtocolId.E_FRIEND_FIGHT_REPLY_5232, null);
        bool invited = fight != null && fight.defendId == player.m_id && fight.status == CST_FIGHT_WAITING;
        if (invited && cs.replyType == CST_FIGHT_ACCEPT)
        {
            EnterFriendFight(fight, fight.attackeId, rsp);
        }
        if (invited && cs.replyType == CST_FIGHT_REFUSE)
        {
            fight.status = CST_FIGHT_REFUSE;
            rsp.Add(ProtocolId.E_FRIEND_FIGHT_STATES_5231, FightStatus(fight));
        }
        if (fight != null && cs.replyType == CST_FIGHT_CANCEL && fight.status == CST_FIGHT_WAITING)
        {
            fight.status = CST_FIGHT_CANCEL;
        }
        if (fight != null && cs.replyType == CST_FIGHT_PREPARED && fight.status == CST_FIGHT_ENTER)
        {
            player.m_pvpOpponent = FriendOpponent(cs.targetId);
            MatchPvp(player, rsp);
        }
    }

    // 好友作为实时 PVP 的对手: 名片, 他的实时 PVP 数据与防守阵容 (类型 3)
    private PVPPlayer FriendOpponent(int friendId)
    {
        KKServerPlayer friend = m_state.GetPlayer(friendId);
        PVPBattleSC pvp = friend.Get<PVPBattleSC>();
        PVPPlayer opponent = new PVPPlayer();
        opponent.playerId = friendId;
        opponent.name = friend.Get<PlayerSC>().name;
        opponent.modelName = friend.Get<PlayerInfo>().modelName;
        opponent.serverId = 1;
        opponent.score = pvp.score;
        opponent.ranking = pvp.ranking;
        opponent.pvpLevel = pvp.level;
        opponent.pvpWinStreak = pvp.winTimes;
        opponent.defCards = TeamCards(friend, TeamOf(friend, 3));
        return opponent;
    }

    private static FriendFightStatusSC FightStatus(FriendFightMsg fight)
    {
        FriendFightStatusSC sc = new FriendFightStatusSC();
        sc.askMsg.Add(fight);
        return sc;
    }

    // 匹配中的玩家到了匹配到对手的时刻: 随这次回包推送匹配结果 (1902)
    private void PushPvpMatch(KKServerPlayer player, KKReplyList rsp)
    {
        DateTime due;
        if (m_pvpMatching.TryGetValue(player.m_id, out due) && DateTime.UtcNow >= due)
        {
            m_pvpMatching.Remove(player.m_id);
            MatchPvp(player, rsp);
        }
    }
}
