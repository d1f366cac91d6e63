// 游戏服务器替身 (非原服务器): 竞技场排行榜 (1607): 第一条是玩家自己, 其后是有排名的玩家按排名先后; 用钻石清除挑战冷却 (1611)
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    // 排行榜的种类: 竞技场
    private const int CST_RANKING_ARENA = 1;

    private void RegisterArena()
    {
        m_handlers[ProtocolId.E_RECHARGE_ARENAS_MSG_1607] = ArenaRankings;
        m_handlers[ProtocolId.E_RECHARGE_ARENAS_MSG_1611] = ArenaReset;
    }

    private void ArenaRankings(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        List<KKServerPlayer> ranked = Players().FindAll(p => p.Get<ArenaInfoSC>().ranking > 0);
        ranked.Sort((a, b) => a.Get<ArenaInfoSC>().ranking.CompareTo(b.Get<ArenaInfoSC>().ranking));
        ranked.Insert(0, player);
        RankingTypeItem arena = new RankingTypeItem();
        arena.type = CST_RANKING_ARENA;
        foreach (KKServerPlayer p in ranked)
        {
            RankingItem item = new RankingItem();
            item.ranking = p.Get<ArenaInfoSC>().ranking;
            item.arenaScore = p.Get<ArenaInfoSC>().arenaScore;
            item.pinfo = Card(p);
            arena.rankingItems.Add(item);
        }
        RankingsSC sc = new RankingsSC();
        sc.openings = CST_RANKING_ARENA.ToString();
        sc.typeItems.Add(arena);
        rsp.Add(ProtocolId.E_RECHARGE_ARENAS_MSG_1607, sc);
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
