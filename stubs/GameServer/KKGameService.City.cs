// 游戏服务器替身 (非原服务器): 主城与野外的请求处理: 用钻石买矿石, 体力, 疲劳; 疲劳恢复; 交易所的加速与收取 (交易在服务器上计时)
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    // 买矿石, 体力, 疲劳的规则: 每天可买的次数 (按 VIP 等级), 第 n 次花的钻石与得到的数量
    private class BuyRule
    {
        public List<int> times = new List<int>();
        public List<int[]> prices = new List<int[]>();

        public int Times(int vipLv)
        {
            return times[Math.Min(vipLv, times.Count - 1)];
        }

        public int[] Price(int bought)
        {
            return prices[Math.Min(bought, prices.Count - 1)];
        }
    }

    // 疲劳 (道具)
    private const int CST_FATIGUE = 100000007;

    // 区域图鉴奖励 (规则 areaRewards, 按区域 id): 区域里的精灵 (pets.pb 的 m_AttributeAreaIdList), 集齐后领的奖励 (scene.pb 的 m_AtlasRewardId 掉落组)
    private class AreaRewardRule
    {
        public List<int> pets = new List<int>();
        public List<ItemMsg> items = new List<ItemMsg>();
    }

    // 区域里可拾取的道具 (规则 pickups, 按区域 id): 拾取物的 id 与位置, 拾到的道具
    private class PickupRule
    {
        public int id;
        public float x;
        public float y;
        public float z;
        public ItemMsg item;
    }

    // 玩家 id -> 拾取过的拾取物 id
    private Dictionary<int, List<int>> m_pickedUp = new Dictionary<int, List<int>>();

    // 交易 id -> 交易结束的时刻 (毫秒), 第一次读到该交易时按它的剩余秒数记下
    private Dictionary<int, long> m_tradeEnds = new Dictionary<int, long>();

    private void RegisterCity()
    {
        m_handlers[ProtocolId.E_BUY_ORE_MSG_1163] = BuyOre;
        m_handlers[ProtocolId.E_RECHARGE_GETTILI_MSG_7104] = (a, p, cmd, rsp) => rsp.Add(ProtocolId.E_RECHARGE_GETTILI_MSG_7104, ApBuyInfo(p));
        m_handlers[ProtocolId.E_RECHARGE_PHYSICAL_MSG_7103] = BuyAp;
        m_handlers[ProtocolId.E_GET_TIRED_INFO_9103] = (a, p, cmd, rsp) => rsp.Add(ProtocolId.E_GET_TIRED_INFO_9103, FatigueBuyInfo(p));
        m_handlers[ProtocolId.E_BUY_TIRED_INFO_9104] = BuyFatigue;
        m_handlers[ProtocolId.E_GET_TIRED_DATA_9102] = RecoverFatigue;
        m_handlers[ProtocolId.E_RECEIVE_TRADE_MSG_1171] = (a, p, cmd, rsp) => rsp.Add(ProtocolId.E_RECEIVE_TRADE_MSG_1171, TradePost(p));
        m_handlers[ProtocolId.E_SPEED_TRADING_MSG_1173] = SpeedupTrade;
        m_handlers[ProtocolId.E_FINISH_TRADING_MSG_1175] = FinishTrade;
        m_handlers[ProtocolId.E_ReceiveAreaRewardCS_2011] = ReceiveAreaReward;
        m_handlers[ProtocolId.E_PickupItemCS_2009] = PickUp;
        m_handlers[ProtocolId.E_STATUE_INFO_2014] = Statues;
    }

    // 买矿石: 今天的次数 (规则 oreBuy, 已买的次数记在 GetMineInfoSC) 用完或钻石不够回 ErrSC; 推送背包变化与新的已买次数 (1164)
    private void BuyOre(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        BuyRule rule = m_state.Rule<BuyRule>("oreBuy");
        GetMineInfoSC mine = player.Get<GetMineInfoSC>();
        int[] price = rule.Price(mine.boughtMineralTimes);
        if (mine.boughtMineralTimes >= rule.Times(player.Get<GetVipInfoSC>().vipLv) || player.CountItem(KKServerPlayer.CST_CRYSTAL) < price[0])
        {
            rsp.Error(ProtocolId.E_BUY_ORE_MSG_1163, player.CountItem(KKServerPlayer.CST_CRYSTAL) < price[0] ? "钻石不足" : "今日购买次数已用完");
            return;
        }
        mine.boughtMineralTimes++;
        player.Put(mine);
        rsp.Add(ProtocolId.E_BUY_ORE_MSG_1163, null);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg>
        {
            KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -price[0]),
            KKServerPlayer.Item(KKServerPlayer.CST_ORE, price[1]),
        }));
        rsp.Add(ProtocolId.E_GET_ORE_MSG_1164, mine);
    }

    // 买体力的剩余次数与这一次的价格 (规则 apBuy); 还没买过时次数按 VIP 等级
    private GetBugPowerInfoSC ApBuyInfo(KKServerPlayer player)
    {
        BuyRule rule = m_state.Rule<BuyRule>("apBuy");
        int times = rule.Times(player.Get<GetVipInfoSC>().vipLv);
        GetBugPowerInfoSC info = player.Has(typeof(GetBugPowerInfoSC)) ? player.Get<GetBugPowerInfoSC>() : new GetBugPowerInfoSC { buyCount = times };
        int[] price = rule.Price(times - info.buyCount);
        info.needCrystal = price[0];
        info.addPower = price[1];
        return info;
    }

    // 买体力: 次数用完或钻石不够回 ErrSC; 推送背包变化, 新的体力 (9101) 与下一次的价格 (7104)
    private void BuyAp(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        GetBugPowerInfoSC info = ApBuyInfo(player);
        if (info.buyCount <= 0 || player.CountItem(KKServerPlayer.CST_CRYSTAL) < info.needCrystal)
        {
            rsp.Error(ProtocolId.E_RECHARGE_PHYSICAL_MSG_7103, info.buyCount <= 0 ? "今日购买次数已用完" : "钻石不足");
            return;
        }
        info.buyCount--;
        player.Put(info);
        GetActionPowerSC ap = player.Get<GetActionPowerSC>();
        ap.power += info.addPower;
        player.Put(ap);

        BugPowerSC sc = new BugPowerSC();
        sc.buyCount = info.buyCount;
        sc.nowPower = ap.power;
        rsp.Add(ProtocolId.E_RECHARGE_PHYSICAL_MSG_7103, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -info.needCrystal) }));
        rsp.Add(ProtocolId.E_GET_AP_DATA_9101, ap);
        rsp.Add(ProtocolId.E_RECHARGE_GETTILI_MSG_7104, ApBuyInfo(player));
    }

    // 买疲劳的剩余次数与这一次的价格 (规则 fatigueBuy); 还没买过时次数按 VIP 等级
    private GetBuyFatigueInfoSC FatigueBuyInfo(KKServerPlayer player)
    {
        BuyRule rule = m_state.Rule<BuyRule>("fatigueBuy");
        int times = rule.Times(player.Get<GetVipInfoSC>().vipLv);
        GetBuyFatigueInfoSC info = player.Has(typeof(GetBuyFatigueInfoSC)) ? player.Get<GetBuyFatigueInfoSC>() : new GetBuyFatigueInfoSC { remainingBuyTimes = times };
        int[] price = rule.Price(times - info.remainingBuyTimes);
        info.needCrystal = price[0];
        info.addFatigue = price[1];
        return info;
    }

    // 买疲劳: 次数用完或钻石不够回 ErrSC; 疲劳 (道具 100000007) 与钻石的变化随背包推送
    private void BuyFatigue(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        GetBuyFatigueInfoSC info = FatigueBuyInfo(player);
        if (info.remainingBuyTimes <= 0 || player.CountItem(KKServerPlayer.CST_CRYSTAL) < info.needCrystal)
        {
            rsp.Error(ProtocolId.E_BUY_TIRED_INFO_9104, info.remainingBuyTimes <= 0 ? "今日购买次数已用完" : "钻石不足");
            return;
        }
        info.remainingBuyTimes--;
        player.Put(info);
        BugFatigueSC sc = new BugFatigueSC();
        sc.remainingBuyTimes = info.remainingBuyTimes;
        rsp.Add(ProtocolId.E_BUY_TIRED_INFO_9104, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg>
        {
            KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -info.needCrystal),
            KKServerPlayer.Item(CST_FATIGUE, info.addFatigue),
        }));
    }

    // 疲劳恢复 (客户端倒计时结束时发): 不满上限时恢复规则 fatigueRecover 的点数, 回下一次恢复的秒数
    private void RecoverFatigue(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int[] recover = m_state.Rule<int[]>("fatigueRecover");
        int fatigue = player.CountItem(CST_FATIGUE);
        RecoverFatigueSC sc = new RecoverFatigueSC();
        sc.remainingRecoverTime = fatigue < recover[2] ? recover[0] : 0;
        rsp.Add(ProtocolId.E_GET_TIRED_DATA_9102, sc);
        if (fatigue < recover[2])
        {
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(CST_FATIGUE, Math.Min(recover[1], recover[2] - fatigue)) }));
        }
    }

    // 交易所: 各交易的剩余秒数按服务器的时钟算
    private TradingPostInfoSC TradePost(KKServerPlayer player)
    {
        TradingPostInfoSC post = player.Get<TradingPostInfoSC>();
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        foreach (TradingItem trade in post.trades)
        {
            if (!m_tradeEnds.ContainsKey(trade.id))
            {
                m_tradeEnds[trade.id] = now + trade.remainTime * 1000L;
            }
            trade.remainTime = (int)Math.Max(0, (m_tradeEnds[trade.id] - now + 999) / 1000);
        }
        return post;
    }

    // 加速交易: 花规则 tradeSpeedup 的钻石 (按交易所等级), 交易即刻完成; 没有这笔交易, 已完成或钻石不够回 ErrSC
    private void SpeedupTrade(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int id = Req<SpeedupTradingCS>(cmd).id;
        TradingItem trade = TradePost(player).trades.Find(t => t.id == id);
        Building building = player.Get<GetBuildingsSC>().buildings.Find(b => b.id == CST_TRADE_STATION);
        int cost = m_state.Rule<List<int>>("tradeSpeedup")[(building == null ? 1 : building.level) - 1];
        if (trade == null || trade.remainTime <= 0 || player.CountItem(KKServerPlayer.CST_CRYSTAL) < cost)
        {
            rsp.Error(ProtocolId.E_SPEED_TRADING_MSG_1173, trade == null ? "没有这笔交易" : (trade.remainTime <= 0 ? "交易已完成" : "钻石不足"));
            return;
        }
        m_tradeEnds[id] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        rsp.Add(ProtocolId.E_SPEED_TRADING_MSG_1173, new SpeedupTradingSC());
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -cost) }));
    }

    // 收取交易: 完成的交易离开交易位, 得到交易品的金币 (规则 tradeGold) 加上涨价 (increasePercent); 未完成回 ErrSC
    private void FinishTrade(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int id = Req<FinishTradingCS>(cmd).id;
        TradingPostInfoSC post = TradePost(player);
        TradingItem trade = post.trades.Find(t => t.id == id);
        if (trade == null || trade.remainTime > 0)
        {
            rsp.Error(ProtocolId.E_FINISH_TRADING_MSG_1175, trade == null ? "没有这笔交易" : "交易还没有完成");
            return;
        }
        int gold;
        m_state.Rule<Dictionary<string, int>>("tradeGold").TryGetValue(trade.itemId.ToString(), out gold);
        post.trades.Remove(trade);
        m_tradeEnds.Remove(id);
        player.Put(post);

        FinishTradingSC sc = new FinishTradingSC();
        sc.increasePercent = post.increasePercent;
        rsp.Add(ProtocolId.E_FINISH_TRADING_MSG_1175, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_GOLD, (int)Math.Round(gold * (1 + post.increasePercent))) }));
    }

    // 领区域图鉴奖励: 区域的精灵都有了才能领, 每个区域一次; 领过的区域以 '_' 记在 SceneSC.areaReceivedRewards
    private void ReceiveAreaReward(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int sceneId = Req<ReceiveAreaRewardCS>(cmd).sceneId;
        SceneSC scene = player.Get<SceneSC>();
        List<Card> cards = player.Get<GetCardsSC>().cards;
        bool received = ("_" + scene.areaReceivedRewards + "_").Contains("_" + sceneId + "_");
        AreaRewardRule rule;
        if (!m_state.Rule<Dictionary<string, AreaRewardRule>>("areaRewards").TryGetValue(sceneId.ToString(), out rule)
            || received || !rule.pets.TrueForAll(id => cards.Exists(c => c.cardId == id)))
        {
            rsp.Error(ProtocolId.E_ReceiveAreaRewardCS_2011, rule == null ? "这个区域没有图鉴奖励" : (received ? "奖励已领取" : "图鉴还没有集齐"));
            return;
        }
        scene.areaReceivedRewards = string.IsNullOrEmpty(scene.areaReceivedRewards) ? sceneId.ToString() : scene.areaReceivedRewards + "_" + sceneId;
        player.Put(scene);
        ReceiveAreaRewardSC sc = new ReceiveAreaRewardSC();
        sc.areaReceivedRewards = scene.areaReceivedRewards;
        rsp.Add(ProtocolId.E_ReceiveAreaRewardCS_2011, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(rule.items));
    }

    // 进入区域时 (SceneSC.pickupItem) 地上还有的拾取物: 规则 pickups 里该区域的, 去掉这个玩家拾取过的
    private List<PickupItem> Pickups(KKServerPlayer player, int sceneId)
    {
        List<PickupRule> rules;
        List<int> picked;
        m_pickedUp.TryGetValue(player.m_id, out picked);
        List<PickupItem> items = new List<PickupItem>();
        if (m_state.Rule<Dictionary<string, List<PickupRule>>>("pickups").TryGetValue(sceneId.ToString(), out rules))
        {
            rules.FindAll(r => picked == null || !picked.Contains(r.id)).ForEach(r => items.Add(new PickupItem { id = r.id, x = r.x, y = r.y, z = r.z }));
        }
        return items;
    }

    // 拾取 (2009): 所在区域地上的拾取物进背包, 不再出现; 没有这个拾取物回 ErrSC
    private void PickUp(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int id = Req<PickupItemCS>(cmd).id;
        SceneSC scene = player.Get<SceneSC>();
        List<PickupRule> rules;
        PickupRule rule = null;
        if (m_state.Rule<Dictionary<string, List<PickupRule>>>("pickups").TryGetValue(scene.sceneId.ToString(), out rules))
        {
            rule = rules.Find(r => r.id == id);
        }
        if (rule == null || !Pickups(player, scene.sceneId).Exists(p => p.id == id))
        {
            rsp.Error(ProtocolId.E_PickupItemCS_2009, "这里没有这个物品");
            return;
        }
        if (!m_pickedUp.ContainsKey(player.m_id))
        {
            m_pickedUp[player.m_id] = new List<int>();
        }
        m_pickedUp[player.m_id].Add(id);
        scene.pickupItem = Pickups(player, scene.sceneId);
        player.Put(scene);
        rsp.Add(ProtocolId.E_PickupItemCS_2009, null);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { rule.item }));
    }

    // 雕像广场的雕像 (2014): 状态里的雕像 (排行种类, 朝向, 位置, 场景里的形象); 点 "查看" 时显示的 target 取自雕像玩家的状态:
    // 名片, 公会, 防守阵容 (类型 3) 的精灵, 收到的鲜花 (点赞 1626 记在他的 PlayerInfo.loveNum)
    private void Statues(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        GetStatuesSC sc = player.Get<GetStatuesSC>();
        foreach (StatueInfo statue in sc.infos)
        {
            KKServerPlayer other = m_state.GetPlayer(statue.playerSceneInfo.id);
            PlayerInfo card = Card(other);
            ChallengeTarget target = Target(other, card);
            target.loveNum = card.loveNum;
            target.defCards = TeamCards(other, TeamOf(other, 3));
            statue.target = target;
        }
        rsp.Add(ProtocolId.E_STATUE_INFO_2014, sc);
    }
}
