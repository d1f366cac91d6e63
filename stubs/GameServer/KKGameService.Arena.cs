// 游戏服务器替身 (非原服务器): 排行榜 (1607): 每个榜第一条是玩家自己, 其后是榜上的玩家按名次先后; 送花 (1626); 用钻石清除竞技场挑战冷却 (1611)
using System;
using System.Collections.Generic;
using System.Linq;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    // 排行榜的种类 (排行榜页签的 Mark): 竞技场, 战斗力, 精灵收集, 等级, 实时 PVP 积分
    private const int CST_RANKING_ARENA = 1;
    private const int CST_RANKING_FIGHTING = 2;
    private const int CST_RANKING_PETS = 3;
    private const int CST_RANKING_LEVEL = 4;
    private const int CST_RANKING_PVP = 8;

    private void RegisterArena()
    {
        m_handlers[ProtocolId.E_RECHARGE_ARENAS_MSG_1607] = ArenaRankings;
        m_handlers[ProtocolId.E_RECHARGE_ARENAS_MSG_1611] = ArenaReset;
        m_handlers[ProtocolId.E_RECHARGE_ARENAS_MSG_1626] = GiveFlower;
    }

    // 各排行榜: 竞技场按状态里的排名; 其余为全部玩家按该项从高到低
    private void ArenaRankings(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        List<KKServerPlayer> ranked = Players().FindAll(p => p.Get<ArenaInfoSC>().ranking > 0);
        ranked.Sort((a, b) => a.Get<ArenaInfoSC>().ranking.CompareTo(b.Get<ArenaInfoSC>().ranking));
        ranked.Insert(0, player);
        RankingTypeItem arena = new RankingTypeItem();
        arena.type = CST_RANKING_ARENA;
        foreach (KKServerPlayer p in ranked)
        {
            arena.rankingItems.Add(RankingOf(p, p.Get<ArenaInfoSC>().ranking));
        }
        RankingsSC sc = new RankingsSC();
        sc.openings = CST_RANKING_ARENA.ToString();
        sc.typeItems.Add(arena);
        sc.typeItems.Add(Ranking(player, CST_RANKING_FIGHTING, p => p.Get<PlayerInfo>().fightingCapacity));
        sc.typeItems.Add(Ranking(player, CST_RANKING_PETS, PetKinds));
        sc.typeItems.Add(Ranking(player, CST_RANKING_LEVEL, p => p.Get<PlayerSC>().level));
        sc.typeItems.Add(Ranking(player, CST_RANKING_PVP, p => p.Get<PVPBattleSC>().score));
        rsp.Add(ProtocolId.E_RECHARGE_ARENAS_MSG_1607, sc);
    }

    // 第一条是玩家自己 (名次为他在榜上的位置), 其后是全部玩家按 value 从高到低
    private RankingTypeItem Ranking(KKServerPlayer player, int type, Func<KKServerPlayer, int> value)
    {
        List<KKServerPlayer> ranked = Players().OrderByDescending(value).ToList();
        RankingTypeItem list = new RankingTypeItem();
        list.type = type;
        list.rankingItems.Add(RankingOf(player, ranked.FindIndex(p => p.m_id == player.m_id) + 1));
        for (int i = 0; i < ranked.Count; i++)
        {
            list.rankingItems.Add(RankingOf(ranked[i], i + 1));
        }
        return list;
    }

    private RankingItem RankingOf(KKServerPlayer p, int ranking)
    {
        RankingItem item = new RankingItem();
        item.ranking = ranking;
        item.arenaScore = p.Get<ArenaInfoSC>().arenaScore;
        item.pvpScore = p.Get<PVPBattleSC>().score;
        item.petsGetCount = PetKinds(p);
        item.allCardsTotal = m_state.Rule<int>("handbookPets");
        item.pinfo = Card(p);
        // 状态里没有形象的玩家回空串 (客户端按默认形象显示)
        item.pinfo.modelName = item.pinfo.modelName ?? "";
        return item;
    }

    private static int PetKinds(KKServerPlayer p)
    {
        return new HashSet<int>(p.Get<GetCardsSC>().cards.ConvertAll(c => c.cardId)).Count;
    }

    // 送花: 没有这个玩家回 ErrSC; 他的鲜花数加一, 再推送排行榜 (榜上显示鲜花数)
    private void GiveFlower(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        KKServerPlayer target = m_state.GetPlayer(Req<FallInLoveWithCS>(cmd).playerId);
        if (target == null)
        {
            rsp.Error(ProtocolId.E_RECHARGE_ARENAS_MSG_1626, "没有这个玩家");
            return;
        }
        PlayerInfo info = target.Get<PlayerInfo>();
        info.loveNum++;
        target.Put(info);
        rsp.Add(ProtocolId.E_RECHARGE_ARENAS_MSG_1626, null);
        ArenaRankings(account, player, cmd, rsp);
    }

    // 清除挑战冷却: 今天的次数用完或钻石不够回 ErrSC; 扣今天第 n 次的价格 (规则 arenaResetPrices), 冷却归零
    private void ArenaReset(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        List<int> prices = m_state.Rule<List<int>>("arenaResetPrices");
        ArenaInfoSC arena = player.Get<ArenaInfoSC>();
        if (arena.resetTimes >= prices.Count)
        {
            rsp.Error(ProtocolId.E_RECHARGE_ARENAS_MSG_1611, "今日重置次数已用完");
            return;
        }
        int price = prices[arena.resetTimes];
        if (player.CountItem(KKServerPlayer.CST_CRYSTAL) < price)
        {
            rsp.Error(ProtocolId.E_RECHARGE_ARENAS_MSG_1611, "钻石不足");
            return;
        }
        arena.resetTimes++;
        arena.remainingChallengeTime = 0;
        player.Put(arena);
        rsp.Add(ProtocolId.E_RECHARGE_ARENAS_MSG_1611, null);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -price) }));
    }
}
