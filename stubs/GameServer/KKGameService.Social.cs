// 游戏服务器替身 (非原服务器): 社交的请求处理 (好友的搜索, 申请与体力, 聊天, 公会)
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    // 各聊天频道保留的条数
    private const int CST_CHAT_KEEP = 30;
    // 公会职位: 会长, 副会长, 成员
    private const int CST_GUILD_HEAD = 2;
    private const int CST_GUILD_VICE = 1;
    private const int CST_GUILD_MEMBER = 0;

    private void RegisterSocial()
    {
        m_handlers[ProtocolId.E_SEARCH_FRIENDS_MSG_5202] = FindFriends;
        m_handlers[ProtocolId.E_APPLY_FRIENDS_MSG_5203] = ApplyFriend;
        m_handlers[ProtocolId.E_SEND_PHYPOWER_MSG_5211] = GiveVit;
        m_handlers[ProtocolId.E_GET_PHYPOWER_MSG_5212] = GainVit;
        m_handlers[ProtocolId.E_SEND_CHATTING_MSG_5002] = SendChat;
        m_handlers[ProtocolId.E_GET_CHATTING_MSG_5001] = GetChat;
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9001] = CreateGuild;
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9002] = GuildInfo;
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9003] = (a, p, cmd, rsp) => rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9003, JoinList(p, null));
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9015] = (a, p, cmd, rsp) => rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9015, JoinList(p, Trim(Req<AllianceSearchCS>(cmd).keyWord)));
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9005] = ApplyGuild;
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9014] = CancelGuildApply;
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9007] = GuildApplies;
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9006] = AnswerGuildApply;
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9011] = SetGuildJoinLevel;
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9012] = GuildRanking;
        // 撤回已发的好友申请也是拒绝 (5206): 已发的与对方收到的这条申请一起删去
        Handler reject = m_handlers[ProtocolId.E_REFUSE_FRIEND_MSG_5206];
        m_handlers[ProtocolId.E_REFUSE_FRIEND_MSG_5206] = (a, p, cmd, rsp) =>
        {
            CancelFriendApply(p, Req<RejectFriendMsgCS>(cmd).msgId);
            reject(a, p, cmd, rsp);
        };
        // 移出黑名单 (enable 0; 拉黑用的私聊面板 PrivateUI 没有代码打开它)
        m_handlers[ProtocolId.E_SEND_BLACKLIST_MSG_5003] = (a, p, cmd, rsp) =>
        {
            SetBlacklistCS cs = Req<SetBlacklistCS>(cmd);
            GetBlacklistListSC black = p.Get<GetBlacklistListSC>();
            black.list.RemoveAll(b => cs.enable == 0 && b.id == cs.playerId);
            p.Put(black);
            rsp.Add(ProtocolId.E_SEND_BLACKLIST_MSG_5003, new SetBlacklistSC());
        };
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9009] = ChangeGuildIcon;
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9008] = GuildOperation;
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9010] = SetGuildNotice;
        m_handlers[ProtocolId.E_RECHARGE_GUILD_MSG_9013] = (a, p, cmd, rsp) => rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9013, GuildOf(p) == null ? new AllianceLogListSC() : GuildOf(p).Get<AllianceLogListSC>());
        // 换头像框: 记在名片 (PlayerInfo 节) 上
        m_handlers[ProtocolId.E_MODIFY_FRAME_MSG_6004] = (a, p, cmd, rsp) =>
        {
            PlayerInfo card = p.Get<PlayerInfo>();
            card.iconFrame = Req<ResetIconFrameCS>(cmd).iconFrame;
            p.Put(card);
            rsp.Add(ProtocolId.E_MODIFY_FRAME_MSG_6004, new ResetIconFrameSC());
        };
    }

    // 玩家的名片 (好友, 申请, 搜索结果, 聊天里显示的)
    private static PlayerInfo Card(KKServerPlayer p)
    {
        PlayerSC info = p.Get<PlayerSC>();
        // 服务器不计算的部分 (战斗力, 模型) 取自状态里他的 PlayerInfo 节
        PlayerInfo card = p.Get<PlayerInfo>();
        card.id = p.m_id;
        card.name = info.name;
        card.lv = info.level;
        card.iconUrl = info.iconId;
        card.vipLv = p.Get<GetVipInfoSC>().vipLv;
        return card;
    }

    private List<KKServerPlayer> Players()
    {
        List<KKServerPlayer> players = new List<KKServerPlayer>();
        foreach (string id in m_state.m_players.Keys)
        {
            players.Add(m_state.GetPlayer(int.Parse(id)));
        }
        return players;
    }

    #region 好友

    // 搜索: 名字里有关键字或 id 相同的别的玩家, 没找到时报错; 没有关键字时推荐还不是好友的玩家
    private void FindFriends(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        string key = Trim(Req<FindFriendCS>(cmd).findStr);
        List<FriendData> friends = player.Get<GetFriendListSC>().friendList;
        FindFriendSC sc = new FindFriendSC();
        foreach (KKServerPlayer other in Players())
        {
            string name = other.Get<PlayerSC>().name;
            if (other.m_id != player.m_id && !string.IsNullOrEmpty(name) && !friends.Exists(f => f.friendId == other.m_id)
                && (key.Length == 0 || name.Contains(key) || other.m_id.ToString() == key))
            {
                FriendData data = new FriendData();
                data.friendId = other.m_id;
                data.friendInfo = Card(other);
                sc.friendList.Add(data);
            }
        }
        if (key.Length > 0 && sc.friendList.Count == 0)
        {
            rsp.Error(ProtocolId.E_SEARCH_FRIENDS_MSG_5202, "没有找到这个玩家");
            return;
        }
        rsp.Add(ProtocolId.E_SEARCH_FRIENDS_MSG_5202, sc);
    }

    // 申请加好友: 对方的待处理申请 (GetFriendMsgSC) 与自己已发的申请 (GetSendFriendMsgSC) 各记一条
    private void ApplyFriend(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int friendId = Req<ApplyFriendCS>(cmd).friendId;
        KKServerPlayer other = m_state.GetPlayer(friendId);
        GetSendFriendMsgSC sent = player.Get<GetSendFriendMsgSC>();
        string error = other == null || other.m_id == player.m_id ? "没有这个玩家"
            : player.Get<GetFriendListSC>().friendList.Exists(f => f.friendId == friendId) ? "对方已经是你的好友"
            : sent.msgList.Exists(m => m.friendId == friendId) ? "已经申请过了" : null;
        if (error != null)
        {
            rsp.Error(ProtocolId.E_APPLY_FRIENDS_MSG_5203, error);
            return;
        }
        FriendMsg msg = FriendApplication(m_state.NextId(), other);
        sent.msgList.Add(msg);
        player.Put(sent);
        GetFriendMsgSC inbox = other.Get<GetFriendMsgSC>();
        inbox.msgList.Add(FriendApplication(msg.msgId, player));
        other.Put(inbox);

        ApplyFriendSC sc = new ApplyFriendSC();
        sc.sendMsg = msg;
        rsp.Add(ProtocolId.E_APPLY_FRIENDS_MSG_5203, sc);
    }

    // 撤回: 这条已发的申请不在时 (是别人发来的申请) 不做什么
    private void CancelFriendApply(KKServerPlayer player, int msgId)
    {
        GetSendFriendMsgSC sent = player.Get<GetSendFriendMsgSC>();
        FriendMsg msg = sent.msgList.Find(m => m.msgId == msgId);
        if (msg == null)
        {
            return;
        }
        sent.msgList.Remove(msg);
        player.Put(sent);
        KKServerPlayer other = m_state.GetPlayer(msg.friendId);
        GetFriendMsgSC inbox = other.Get<GetFriendMsgSC>();
        inbox.msgList.RemoveAll(m => m.msgId == msgId);
        other.Put(inbox);
    }

    private static FriendMsg FriendApplication(int msgId, KKServerPlayer who)
    {
        FriendMsg msg = new FriendMsg();
        msg.msgId = msgId;
        msg.friendId = who.m_id;
        msg.friendInfo = Card(who);
        msg.msgTime = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return msg;
    }

    // 赠送体力: 今天还能送的次数 (vitGiveCount) 与对这个好友还能送的 (vitGiveSurplus); 对方是玩家时他那边可以领取
    private void GiveVit(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int friendId = Req<FriendVitGiveCS>(cmd).friendId;
        GetFriendListSC friends = player.Get<GetFriendListSC>();
        FriendData friend = friends.friendList.Find(f => f.friendId == friendId);
        if (friend == null || friend.vitGiveSurplus <= 0 || friends.vitGiveCount <= 0)
        {
            rsp.Error(ProtocolId.E_SEND_PHYPOWER_MSG_5211, "今天不能再送体力了");
            return;
        }
        friend.vitGiveSurplus--;
        friends.vitGiveCount--;
        player.Put(friends);
        KKServerPlayer other = m_state.GetPlayer(friendId);
        GetFriendListSC theirs = other == null ? null : other.Get<GetFriendListSC>();
        FriendData me = theirs == null ? null : theirs.friendList.Find(f => f.friendId == player.m_id);
        if (me != null)
        {
            me.vitGainSurplus = Math.Max(me.vitGainSurplus, 0) + 1;
            other.Put(theirs);
        }

        FriendVitGiveSC sc = new FriendVitGiveSC();
        sc.friendId = friendId;
        sc.friendSurplusCount = friend.vitGiveSurplus;
        sc.surplusCount = friends.vitGiveCount;
        rsp.Add(ProtocolId.E_SEND_PHYPOWER_MSG_5211, sc);
    }

    // 领取好友送的体力 (vitGainSurplus, 今天还能领的次数 vitGainCount): 体力加规则 friendVitGain, 推送新的体力
    private void GainVit(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int friendId = Req<FriendVitGainCS>(cmd).friendId;
        GetFriendListSC friends = player.Get<GetFriendListSC>();
        FriendData friend = friends.friendList.Find(f => f.friendId == friendId);
        if (friend == null || friend.vitGainSurplus <= 0 || friends.vitGainCount <= 0)
        {
            rsp.Error(ProtocolId.E_GET_PHYPOWER_MSG_5212, "没有可以领取的体力");
            return;
        }
        friend.vitGainSurplus--;
        friends.vitGainCount--;
        player.Put(friends);
        GetActionPowerSC ap = player.Get<GetActionPowerSC>();
        ap.power += m_state.Rule<int>("friendVitGain");
        player.Put(ap);

        FriendVitGainSC sc = new FriendVitGainSC();
        sc.friendId = friendId;
        sc.friendSurplusCount = friend.vitGainSurplus;
        sc.surplusCount = friends.vitGainCount;
        rsp.Add(ProtocolId.E_GET_PHYPOWER_MSG_5212, sc);
        rsp.Add(ProtocolId.E_GET_AP_DATA_9101, ap);
    }

    #endregion

    #region 聊天

    // 发言 (chatType 0 世界, 1 私聊, 2 公会): 世界频道记在共用节 GetChatSC, 私聊记在双方的, 公会聊天记在公会的
    private void SendChat(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        SendChatCS cs = Req<SendChatCS>(cmd);
        KKServerPlayer target = cs.chatType == 1 ? m_state.GetPlayer(cs.toplayerId) : null;
        KKServerPlayer guild = GuildOf(player);
        string error = Trim(cs.chatStr).Length == 0 ? "请输入聊天内容"
            : cs.chatType == 1 && (target == null || target.m_id == player.m_id) ? "没有这个玩家"
            : cs.chatType == 2 && guild == null ? "你还没有加入公会" : null;
        if (error != null)
        {
            rsp.Error(ProtocolId.E_SEND_CHATTING_MSG_5002, error);
            return;
        }
        ChatMsg msg = new ChatMsg();
        msg.chatStr = cs.chatStr;
        msg.chatTime = (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        msg.sendID = player.m_id;
        msg.recvID = cs.toplayerId;
        msg.playerInfo = Card(player);
        if (cs.chatType == 1)
        {
            KeepChat(player, c => c.playerChatList, msg);
            KeepChat(target, c => c.playerChatList, msg);
        }
        else
        {
            KeepChat(cs.chatType == 2 ? guild : new KKServerPlayer(0, m_state.m_common, new JsonObject()), c => cs.chatType == 2 ? c.guidChatList : c.worldChatList, msg);
        }

        SendChatSC sc = new SendChatSC();
        sc.chatStr = msg.chatStr;
        sc.chatTime = msg.chatTime;
        rsp.Add(ProtocolId.E_SEND_CHATTING_MSG_5002, sc);
    }

    private static void KeepChat(KKServerPlayer holder, Func<GetChatSC, List<ChatMsg>> channel, ChatMsg msg)
    {
        GetChatSC chat = holder.Get<GetChatSC>();
        List<ChatMsg> list = channel(chat);
        list.Add(msg);
        list.RemoveRange(0, Math.Max(0, list.Count - CST_CHAT_KEEP));
        holder.Put(chat);
    }

    // 最近的聊天: 世界频道的最后 maxCount 条, 自己的私聊, 公会聊天
    private void GetChat(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int max = Req<GetChatCS>(cmd).maxCount;
        GetChatSC sc = new GetChatSC();
        List<ChatMsg> world = new KKServerPlayer(0, m_state.m_common, new JsonObject()).Get<GetChatSC>().worldChatList;
        sc.worldChatList = world.GetRange(Math.Max(0, world.Count - max), Math.Min(max, world.Count));
        sc.playerChatList = player.Get<GetChatSC>().playerChatList;
        KKServerPlayer guild = GuildOf(player);
        if (guild != null)
        {
            sc.guidChatList = guild.Get<GetChatSC>().guidChatList;
        }
        rsp.Add(ProtocolId.E_GET_CHATTING_MSG_5001, sc);
    }

    #endregion

    #region 公会

    // 玩家所在的公会 (他的 AllianceInfo 节), 没有时为 null
    private KKServerPlayer GuildOf(KKServerPlayer player)
    {
        AllianceInfo info = player.Get<AllianceInfo>();
        return info.allianceId == 0 ? null : m_state.GetGuild(info.allianceId);
    }

    private static AllianceMember Member(KKServerPlayer p, int postion)
    {
        PlayerSC info = p.Get<PlayerSC>();
        AllianceMember member = new AllianceMember();
        member.id = p.m_id;
        member.name = info.name;
        member.level = info.level;
        member.iconUrl = info.iconId;
        member.vipLv = p.Get<GetVipInfoSC>().vipLv;
        member.postion = postion;
        member.arenaScore = p.Get<ArenaInfoSC>().arenaScore;
        member.pvpScore = p.Get<PVPBattleSC>().score;
        return member;
    }

    // 加入公会: 他的 AllianceInfo 与角色数据里的公会名, 他对各公会的入会申请作废
    private void JoinGuild(KKServerPlayer p, AllianceInfoSC guild, int postion)
    {
        AllianceInfo mine = new AllianceInfo();
        mine.allianceId = guild.id;
        mine.allianceName = guild.name;
        mine.postion = postion;
        p.Put(mine);
        PlayerSC info = p.Get<PlayerSC>();
        info.allianceName = guild.name;
        p.Put(info);
        foreach (string id in m_state.m_guilds.Keys)
        {
            KKServerPlayer other = m_state.GetGuild(int.Parse(id));
            ApplyForAllianceListSC applies = other.Get<ApplyForAllianceListSC>();
            applies.items.RemoveAll(a => a.playerId == p.m_id);
            other.Put(applies);
        }
    }

    private static AllianceJoinItem JoinItem(KKServerPlayer guild, KKServerPlayer player)
    {
        AllianceInfoSC info = guild.Get<AllianceInfoSC>();
        AllianceMember head = info.memberList.Find(m => m.postion == CST_GUILD_HEAD);
        AllianceJoinItem item = new AllianceJoinItem();
        item.id = info.id;
        item.name = info.name;
        item.handName = head == null ? string.Empty : head.name;
        item.iconId = info.iconId;
        item.level = info.level;
        item.currnetPop = info.memberList.Count;
        item.applyLimit = info.applyLimit;
        item.notice = info.annoucement;
        item.applyed = guild.Get<ApplyForAllianceListSC>().items.Exists(a => a.playerId == player.m_id);
        return item;
    }

    // 公会列表 (只有一页, key 不为 null 时只列名字里有它的); hasApply 是自己申请了的公会数
    private AllianceJoinListSC JoinList(KKServerPlayer player, string key)
    {
        AllianceJoinListSC sc = new AllianceJoinListSC();
        sc.curPage = 1;
        sc.maxPage = 1;
        foreach (string id in m_state.m_guilds.Keys)
        {
            AllianceJoinItem item = JoinItem(m_state.GetGuild(int.Parse(id)), player);
            if (key == null || item.name.Contains(key))
            {
                sc.alliances.Add(item);
            }
            sc.hasApply += item.applyed ? 1 : 0;
        }
        return sc;
    }

    // 建公会: 没有公会, 等级与钻石够 (规则 guildCreate), 名字不为空且没人用; 扣钻石, 自己当会长
    private void CreateGuild(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        string name = Trim(Req<CreateAllianceCS>(cmd).name);
        Dictionary<string, int> rule = m_state.Rule<Dictionary<string, int>>("guildCreate");
        string error = GuildOf(player) != null ? "你已经加入了公会"
            : player.Get<PlayerSC>().level < rule["level"] ? "等级不够"
            : player.CountItem(KKServerPlayer.CST_CRYSTAL) < rule["crystal"] ? "钻石不足"
            : name.Length == 0 ? "公会名字不能为空"
            : JoinList(player, null).alliances.Exists(g => g.name == name) ? "公会名字已被使用" : null;
        if (error != null)
        {
            rsp.Error(ProtocolId.E_RECHARGE_GUILD_MSG_9001, error);
            return;
        }
        AllianceInfoSC info = new AllianceInfoSC();
        info.id = m_state.NextId();
        info.name = name;
        info.level = 1;
        info.applyLimit = 1;
        info.iconId = 1;
        info.iconNum = rule["icons"];
        info.annoucement = string.Empty;
        info.memberList.Add(Member(player, CST_GUILD_HEAD));
        info.currentPop = 1;
        m_state.m_guilds[info.id.ToString()] = new JsonObject();
        m_state.GetGuild(info.id).Put(info);
        JoinGuild(player, info, CST_GUILD_HEAD);

        rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9001, player.Get<AllianceInfo>());
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -rule["crystal"]) }));
    }

    // 换会徽: 会长才能换, 只能换成公会有的会徽 (1 到 iconNum)
    private void ChangeGuildIcon(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int icon = Req<ChangeAllianceIconCS>(cmd).iconIndex;
        KKServerPlayer guild = GuildOf(player);
        AllianceInfoSC info = guild == null ? null : guild.Get<AllianceInfoSC>();
        if (info == null || player.Get<AllianceInfo>().postion != CST_GUILD_HEAD || icon < 1 || icon > info.iconNum)
        {
            rsp.Error(ProtocolId.E_RECHARGE_GUILD_MSG_9009, "没有权限");
            return;
        }
        info.iconId = icon;
        guild.Put(info);
        rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9009, info);
    }

    // 公会管理 (operType 1 转让会长, 2 升副会长, 3 退出, 4 降为成员, 5 开除): 会长转让, 升降职位, 会长与副会长开除职位比自己低的;
    // 会长只有一个人时才能退出 (公会解散); 退出的玩家推送 9000 (不在公会里了)
    private void GuildOperation(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        AllianceOperationCS cs = Req<AllianceOperationCS>(cmd);
        KKServerPlayer guild = GuildOf(player);
        AllianceInfoSC info = guild == null ? null : guild.Get<AllianceInfoSC>();
        AllianceMember self = info == null ? null : info.memberList.Find(m => m.id == player.m_id);
        AllianceMember target = cs.operType == 3 ? self : (info == null ? null : info.memberList.Find(m => m.id == cs.targetId));
        string error = self == null ? "你还没有加入公会"
            : target == null ? "对方不在公会里"
            : cs.operType == 3 ? (self.postion == CST_GUILD_HEAD && info.memberList.Count > 1 ? "会长要先转让会长才能退出" : null)
            : cs.operType == 5 ? (self.postion <= target.postion ? "没有权限" : null)
            : self.postion != CST_GUILD_HEAD || target == self ? "没有权限"
            : cs.operType == 2 ? (target.postion != CST_GUILD_MEMBER ? "只能提升成员" : null)
            : cs.operType == 4 ? (target.postion != CST_GUILD_VICE ? "只能降职副会长" : null)
            : cs.operType != 1 ? "没有这个操作" : null;
        if (error != null)
        {
            rsp.Error(ProtocolId.E_RECHARGE_GUILD_MSG_9008, error);
            return;
        }
        if (cs.operType == 3 || cs.operType == 5)
        {
            info.memberList.Remove(target);
            info.currentPop = info.memberList.Count;
            LeaveGuild(target.id);
        }
        else
        {
            target.postion = cs.operType == 1 ? CST_GUILD_HEAD : (cs.operType == 2 ? CST_GUILD_VICE : CST_GUILD_MEMBER);
            SetGuildPostion(target.id, target.postion);
            if (cs.operType == 1)
            {
                self.postion = CST_GUILD_MEMBER;
                SetGuildPostion(self.id, self.postion);
            }
        }
        if (info.memberList.Count == 0)
        {
            m_state.m_guilds.Remove(info.id.ToString());
        }
        else
        {
            guild.Put(info);
        }
        rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9008, null);
        if (cs.operType == 3)
        {
            rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9000, player.Get<AllianceInfo>());
        }
    }

    // 离开公会的玩家 (没有这个玩家时不用改): AllianceInfo 与角色数据里的公会名清空
    private void LeaveGuild(int playerId)
    {
        KKServerPlayer p = m_state.GetPlayer(playerId);
        if (p != null)
        {
            AllianceInfo none = new AllianceInfo();
            none.allianceName = string.Empty;
            p.Put(none);
            PlayerSC info = p.Get<PlayerSC>();
            info.allianceName = string.Empty;
            p.Put(info);
        }
    }

    private void SetGuildPostion(int playerId, int postion)
    {
        KKServerPlayer p = m_state.GetPlayer(playerId);
        if (p != null)
        {
            AllianceInfo mine = p.Get<AllianceInfo>();
            mine.postion = postion;
            p.Put(mine);
        }
    }

    // 公会公告: 会长才能改, 不能为空
    private void SetGuildNotice(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        string notice = Trim(Req<SetAllianceNoticeCS>(cmd).notice);
        KKServerPlayer guild = GuildOf(player);
        if (guild == null || player.Get<AllianceInfo>().postion != CST_GUILD_HEAD || notice.Length == 0)
        {
            rsp.Error(ProtocolId.E_RECHARGE_GUILD_MSG_9010, notice.Length == 0 ? "公告不能为空" : "没有权限");
            return;
        }
        AllianceInfoSC info = guild.Get<AllianceInfoSC>();
        info.annoucement = notice;
        guild.Put(info);
        rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9010, info);
    }

    private void GuildInfo(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        KKServerPlayer guild = GuildOf(player);
        if (guild == null)
        {
            rsp.Error(ProtocolId.E_RECHARGE_GUILD_MSG_9002, "你还没有加入公会");
            return;
        }
        rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9002, guild.Get<AllianceInfoSC>());
    }

    // 申请入会: 还没有公会, 等级不低于公会的入会等级 (applyLimit), 没申请过
    private void ApplyGuild(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        KKServerPlayer guild = m_state.GetGuild(Req<ApplyForAllianceCS>(cmd).allianceId);
        ApplyForAllianceListSC applies = guild == null ? null : guild.Get<ApplyForAllianceListSC>();
        string error = guild == null ? "没有这个公会"
            : GuildOf(player) != null ? "你已经加入了公会"
            : player.Get<PlayerSC>().level < guild.Get<AllianceInfoSC>().applyLimit ? "等级不够"
            : applies.items.Exists(a => a.playerId == player.m_id) ? "已经申请过了" : null;
        if (error != null)
        {
            rsp.Error(ProtocolId.E_RECHARGE_GUILD_MSG_9005, error);
            return;
        }
        ApplyForAllianceItem item = new ApplyForAllianceItem();
        item.playerId = player.m_id;
        item.playerName = player.Get<PlayerSC>().name;
        item.level = player.Get<PlayerSC>().level;
        applies.items.Add(item);
        guild.Put(applies);
        GuildApplyReply(ProtocolId.E_RECHARGE_GUILD_MSG_9005, guild, player, rsp);
    }

    private void CancelGuildApply(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        KKServerPlayer guild = m_state.GetGuild(Req<ApplyForAllianceCS>(cmd).allianceId);
        if (guild == null)
        {
            rsp.Error(ProtocolId.E_RECHARGE_GUILD_MSG_9014, "没有这个公会");
            return;
        }
        ApplyForAllianceListSC applies = guild.Get<ApplyForAllianceListSC>();
        applies.items.RemoveAll(a => a.playerId == player.m_id);
        guild.Put(applies);
        GuildApplyReply(ProtocolId.E_RECHARGE_GUILD_MSG_9014, guild, player, rsp);
    }

    private void GuildApplyReply(ProtocolId msgType, KKServerPlayer guild, KKServerPlayer player, KKReplyList rsp)
    {
        ApplyForAllianceSC sc = new ApplyForAllianceSC();
        sc.changeItem = JoinItem(guild, player);
        sc.hasApply = JoinList(player, null).hasApply;
        rsp.Add(msgType, sc);
    }

    // 会长与副会长管入会申请; 没有权限时为 null
    private KKServerPlayer ManagedGuild(KKServerPlayer player, ProtocolId msgType, KKReplyList rsp)
    {
        KKServerPlayer guild = GuildOf(player);
        if (guild == null || player.Get<AllianceInfo>().postion == CST_GUILD_MEMBER)
        {
            rsp.Error(msgType, "只有会长和副会长可以管理入会申请");
            return null;
        }
        return guild;
    }

    private void GuildApplies(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        KKServerPlayer guild = ManagedGuild(player, ProtocolId.E_RECHARGE_GUILD_MSG_9007, rsp);
        if (guild != null)
        {
            rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9007, guild.Get<ApplyForAllianceListSC>());
        }
    }

    // 处理入会申请 (targetId 为 0 时是全部): 同意的成为成员 (公会满员 (规则 guildMembers, 按公会等级) 时留着), 拒绝的删除
    private void AnswerGuildApply(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        ApplyForAllianceRetCS cs = Req<ApplyForAllianceRetCS>(cmd);
        KKServerPlayer guild = ManagedGuild(player, ProtocolId.E_RECHARGE_GUILD_MSG_9006, rsp);
        if (guild == null)
        {
            return;
        }
        AllianceInfoSC info = guild.Get<AllianceInfoSC>();
        List<int> sizes = m_state.Rule<List<int>>("guildMembers");
        foreach (ApplyForAllianceItem item in guild.Get<ApplyForAllianceListSC>().items.FindAll(a => cs.targetId == 0 || a.playerId == cs.targetId))
        {
            KKServerPlayer other = m_state.GetPlayer(item.playerId);
            if (cs.accept && info.memberList.Count >= sizes[Math.Min(info.level, sizes.Count) - 1])
            {
                rsp.Error(ProtocolId.E_RECHARGE_GUILD_MSG_9006, "公会人数已满");
                return;
            }
            if (cs.accept && other != null && GuildOf(other) == null)
            {
                info.memberList.Add(Member(other, CST_GUILD_MEMBER));
                info.currentPop = info.memberList.Count;
                guild.Put(info);
                JoinGuild(other, info, CST_GUILD_MEMBER);
            }
            ApplyForAllianceListSC applies = guild.Get<ApplyForAllianceListSC>();
            applies.items.RemoveAll(a => a.playerId == item.playerId);
            guild.Put(applies);
        }
        rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9006, new ApplyForAllianceRetSC());
    }

    private void SetGuildJoinLevel(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        KKServerPlayer guild = ManagedGuild(player, ProtocolId.E_RECHARGE_GUILD_MSG_9011, rsp);
        if (guild != null)
        {
            AllianceInfoSC info = guild.Get<AllianceInfoSC>();
            info.applyLimit = Req<SetAllianceJoinLimitCS>(cmd).joinLevel;
            guild.Put(info);
            rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9011, info);
        }
    }

    // 公会排行: 按成员实时对战积分 (getType 1) 或竞技场积分 (getType 2) 之和从高到低; 只有一个区服, 本服 (scope 0) 与全服 (scope 1) 相同
    private void GuildRanking(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        AllianceRankingSC sc = new AllianceRankingSC();
        for (int type = 1; type <= 2; type++)
        {
            List<AllianceRankingInfo.RankingItem> items = new List<AllianceRankingInfo.RankingItem>();
            foreach (string id in m_state.m_guilds.Keys)
            {
                AllianceInfoSC info = m_state.GetGuild(int.Parse(id)).Get<AllianceInfoSC>();
                AllianceJoinItem join = JoinItem(m_state.GetGuild(info.id), player);
                AllianceRankingInfo.RankingItem item = new AllianceRankingInfo.RankingItem();
                item.areaId = account.m_lastSrvId;
                item.name = info.name;
                item.handName = join.handName;
                item.iconId = info.iconId;
                item.level = info.level;
                item.currnetPop = info.memberList.Count;
                info.memberList.ForEach(m => item.rankScore += type == 1 ? m.pvpScore : m.arenaScore);
                items.Add(item);
            }
            items.Sort((a, b) => b.rankScore.CompareTo(a.rankScore));
            for (int i = 0; i < items.Count; i++)
            {
                items[i].sort = i + 1;
            }
            for (int scope = 0; scope <= 1; scope++)
            {
                AllianceRankingInfo page = new AllianceRankingInfo();
                page.getType = type;
                page.scope = scope;
                page.rankings.AddRange(items);
                sc.items.Add(page);
            }
        }
        rsp.Add(ProtocolId.E_RECHARGE_GUILD_MSG_9012, sc);
    }

    #endregion
}
