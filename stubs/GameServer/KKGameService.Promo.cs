// 游戏服务器替身 (非原服务器): 主城的推广与收集窗口 (累计充值 7111, 每日充值礼包 7113, 兑换码 6101), 限时领精灵 (6505), 成长基金 (6509), 收集类徽章的进度 (2400), 收集窗口的角色形象 (2301) 与坐骑 (1440), 精灵交换 (2101), 精灵重置 (2102, 2103)
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private void RegisterPromo()
    {
        m_handlers[ProtocolId.E_FLICKER_ACTIVITY_CHOOSE_7111] = ClaimAccPay;
        m_handlers[ProtocolId.E_EVERYDAYGIFT_GIFT_MSG_7113] = CollectDailyPack;
        m_handlers[ProtocolId.E_EXCHANGE_CDKEY_MSG_6101] = ExchangeCdKey;
        m_handlers[ProtocolId.E_PLAYERSELECT_2301] = ChangeSkin;
        m_handlers[ProtocolId.E_MOUNT_1440] = Ride;
        m_handlers[ProtocolId.E_ORDINARY_EXCHANGE_2101] = ExchangePets;
        m_handlers[ProtocolId.E_RESET_EXCHANGE_2102] = ResetPet;
        m_handlers[ProtocolId.E_REFRESH_EXCHANGE_2103] = RefreshReset;
        m_handlers[ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6506] = (a, p, cmd, rsp) => rsp.Add(ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6506, ActivityStates(p));
        m_handlers[ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6509] = BuyGrowthFund;
        // 限时领精灵的活动 (规则 freePets) 另行处理, 其余活动照常
        Handler claimActivity = m_handlers[ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6505];
        m_handlers[ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6505] = (a, p, cmd, rsp) =>
        {
            KKServerPetRule pet;
            int activityId = Req<GetActivityAwardCS>(cmd).activityId;
            if (m_state.Rule<Dictionary<string, KKServerPetRule>>("freePets").TryGetValue(activityId.ToString(), out pet))
            {
                ClaimFreePet(p, pet.card, rsp);
            }
            else
            {
                claimActivity(a, p, cmd, rsp);
            }
        };
    }

    // 累计充值领奖: 第 index 档 (从 0 数) 的金额已达到且没领过时记为已领 (2), 该档奖励进背包;
    // 替身从不确认付款, 累计金额 accpayMoney 只来自状态
    private void ClaimAccPay(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int index = Req<AccPayGetAwardCS>(cmd).index;
        AccPaGetEventSC acc = player.Get<AccPaGetEventSC>();
        if (index < 0 || index >= acc.accpayNeedMoney.Count || acc.accpayMoney < acc.accpayNeedMoney[index])
        {
            rsp.Error(ProtocolId.E_FLICKER_ACTIVITY_CHOOSE_7111, "累计充值还没有达到");
            return;
        }
        if (acc.accpay[index] == (int)FisrtPayID.KOPT_GETAWARD_FINISH)
        {
            rsp.Error(ProtocolId.E_FLICKER_ACTIVITY_CHOOSE_7111, "奖励已领取");
            return;
        }
        acc.accpay[index] = (int)FisrtPayID.KOPT_GETAWARD_FINISH;
        player.Put(acc);
        rsp.Add(ProtocolId.E_FLICKER_ACTIVITY_CHOOSE_7111, new AccPayGetAwardSC());
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(acc.dropList[index].rewardItems));
    }

    // 每日充值礼包: 第 index 档可领 (collectState 1) 时记为已领 (2), 奖励进背包
    private void CollectDailyPack(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int index = Req<DdGiftPackCollectCS>(cmd).index;
        DdGiftPackSC packs = player.Get<DdGiftPackSC>();
        DdPackInfo pack = index >= 0 && index < packs.packInfo.Count ? packs.packInfo[index] : null;
        if (pack == null || pack.collectState != 1)
        {
            rsp.Error(ProtocolId.E_EVERYDAYGIFT_GIFT_MSG_7113, pack != null && pack.collectState == 2 ? "礼包已领取" : "充值天数还不够");
            return;
        }
        pack.collectState = 2;
        player.Put(packs);
        DdGiftPackCollectSC sc = new DdGiftPackCollectSC();
        sc.index = index;
        rsp.Add(ProtocolId.E_EVERYDAYGIFT_GIFT_MSG_7113, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(pack.award));
    }

    // 兑换码: 规则 cdKeys 里的码 (不分大小写) 每个玩家只能用一次; 给道具 (cost 为得到的道具) 与精灵 (card), 得到的精灵推送 1401
    private void ExchangeCdKey(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        string key = Trim(Req<SendCDKeyCS>(cmd).cdkey).ToUpperInvariant();
        KKServerPetRule gift;
        if (!m_state.Rule<Dictionary<string, KKServerPetRule>>("cdKeys").TryGetValue(key, out gift))
        {
            rsp.Error(ProtocolId.E_EXCHANGE_CDKEY_MSG_6101, "兑换码无效");
            return;
        }
        UsedCdKeys used = player.Get<UsedCdKeys>();
        if (used.keys.Contains(key))
        {
            rsp.Error(ProtocolId.E_EXCHANGE_CDKEY_MSG_6101, "兑换码已使用");
            return;
        }
        used.keys.Add(key);
        player.Put(used);
        SendCDKeySC sc = new SendCDKeySC();
        sc.cardId = gift.card == null ? 0 : gift.card.cardId;
        rsp.Add(ProtocolId.E_EXCHANGE_CDKEY_MSG_6101, sc);
        if (gift.cost.Count > 0)
        {
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(gift.cost));
        }
        if (gift.card != null)
        {
            GetCardsSC cards = player.Get<GetCardsSC>();
            gift.card.id = m_state.NextId();
            cards.cards.Add(gift.card);
            player.Put(cards);
            GetCardsSC added = new GetCardsSC();
            added.cards.Add(gift.card);
            rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, added);
            PushBadgeProgress(player, rsp);
        }
    }

    // 活动进度: 限时领精灵的活动只对有计时的玩家开放, 领奖状态随计时 (计时中 0 未达成, 结束 1 可领, -1 已领 2)
    private GetActivityStateSC ActivityStates(KKServerPlayer player)
    {
        GetActivityStateSC states = player.Get<GetActivityStateSC>();
        int time = player.Get<HeroGetStateSC>().playerGetTime;
        foreach (string id in m_state.Rule<Dictionary<string, KKServerPetRule>>("freePets").Keys)
        {
            ActivityState state = states.activityState.Find(a => a.activityId.ToString() == id);
            if (state != null)
            {
                state.isOpen = player.Has(typeof(HeroGetStateSC));
                state.awardState[0] = time == 0 ? 1 : (time < 0 ? 2 : 0);
            }
        }
        // 成长基金: 进度是训练家等级, 买下后到了等级的档可领
        int level = player.Get<PlayerSC>().level;
        foreach (string id in m_state.Rule<Dictionary<string, int>>("growthFund").Keys)
        {
            ActivityState state = states.activityState.Find(a => a.activityId.ToString() == id);
            ActivityInfo info = player.Get<GetActivityListSC>().activityList.Find(a => a.activityId.ToString() == id);
            if (state != null && info != null)
            {
                state.progress = level;
                for (int i = 0; i < state.awardState.Count && i < info.rewardRequire.Count; i++)
                {
                    state.awardState[i] = state.awardState[i] == 2 ? 2 : (state.ext != 0 && level >= info.rewardRequire[i] ? 1 : 0);
                }
            }
        }
        return states;
    }

    // 买成长基金: VIP 等级够 (规则 growthFund), 还没买过且钻石够 activitySpeArgs 时扣钻石, 记为已买 (ext 1); 回包是请求本身
    private void BuyGrowthFund(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        ActivityExtActionCS cs = Req<ActivityExtActionCS>(cmd);
        int needVip;
        GetActivityStateSC states = ActivityStates(player);
        ActivityState state = states.activityState.Find(a => a.activityId == cs.activityId);
        ActivityInfo info = player.Get<GetActivityListSC>().activityList.Find(a => a.activityId == cs.activityId);
        string error = state == null || info == null || !m_state.Rule<Dictionary<string, int>>("growthFund").TryGetValue(cs.activityId.ToString(), out needVip) ? "没有这个活动"
            : state.ext != 0 ? "已经购买过了"
            : player.Get<GetVipInfoSC>().vipLv < needVip ? "VIP等级不足"
            : player.CountItem(KKServerPlayer.CST_CRYSTAL) < info.activitySpeArgs ? "钻石不足" : null;
        if (error != null)
        {
            rsp.Error(ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6509, error);
            return;
        }
        state.ext = 1;
        player.Put(states);
        rsp.Add(ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6509, cs);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -info.activitySpeArgs) }));
    }

    // 限时领精灵: 计时结束 (playerGetTime 0) 时得到精灵 (推送 1401), 之后为 -1 (已领, 主城的领奖按钮藏起)
    private void ClaimFreePet(KKServerPlayer player, Card card, KKReplyList rsp)
    {
        HeroGetStateSC state = player.Get<HeroGetStateSC>();
        if (!player.Has(typeof(HeroGetStateSC)) || state.playerGetTime != 0)
        {
            rsp.Error(ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6505, state.playerGetTime > 0 ? "计时还没有结束" : "已经领过了");
            return;
        }
        state.playerGetTime = -1;
        player.Put(state);
        GetCardsSC cards = player.Get<GetCardsSC>();
        card.id = m_state.NextId();
        cards.cards.Add(card);
        player.Put(cards);
        GetCardsSC added = new GetCardsSC();
        added.cards.Add(card);
        rsp.Add(ProtocolId.E_RECHARGE_ACTIVITYING_MSG_6505, null);
        rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, added);
        rsp.Add(ProtocolId.E_GETHERO_STATE_MSG_6508, state);
        PushBadgeProgress(player, rsp);
    }

    // 角色形象: 有的形象换上 (titleId); 没有的按规则 skins (钻石, 要求的 VIP 等级, 同 ElfCenter.pb 的解锁条件) 买下, 不换上;
    // 回包带玩家 id (场景里的角色跟着换形象)
    private void ChangeSkin(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int skinId = Req<ChangeSkinIdCS>(cmd).skinId;
        SkinInfoSyncS skins = player.Get<SkinInfoSyncS>();
        skins.skinInfo = skins.skinInfo ?? new SkinInfo();
        skins.playerId = player.m_id;
        int[] price = null;
        if (skins.skinInfo.skinIds.Contains(skinId))
        {
            skins.skinInfo.titleId = skinId;
        }
        else if (!m_state.Rule<Dictionary<string, int[]>>("skins").TryGetValue(skinId.ToString(), out price))
        {
            rsp.Error(ProtocolId.E_PLAYERSELECT_2301, "没有这个形象");
            return;
        }
        else if (player.Get<GetVipInfoSC>().vipLv < price[1] || player.CountItem(KKServerPlayer.CST_CRYSTAL) < price[0])
        {
            rsp.Error(ProtocolId.E_PLAYERSELECT_2301, player.CountItem(KKServerPlayer.CST_CRYSTAL) < price[0] ? "钻石不足" : "VIP等级不足");
            return;
        }
        else
        {
            skins.skinInfo.skinIds.Add(skinId);
        }
        player.Put(skins);
        rsp.Add(ProtocolId.E_PLAYERSELECT_2301, skins);
        if (price != null)
        {
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -price[0]) }));
        }
    }

    // 骑上坐骑 (规则 mounts: 坐骑 -> 精灵, 缰绳): 要有缰绳和这只精灵; mountId 0 为下来; 回包带玩家 id (场景里的角色跟着骑上)
    private void Ride(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int mountId = Req<MountCS>(cmd).mountId;
        MountSC sc = new MountSC();
        sc.playerId = player.m_id;
        if (mountId != 0)
        {
            int[] mount;
            if (!m_state.Rule<Dictionary<string, int[]>>("mounts").TryGetValue(mountId.ToString(), out mount) || player.CountItem(mount[1]) <= 0)
            {
                rsp.Error(ProtocolId.E_MOUNT_1440, "还没有这个坐骑");
                return;
            }
            if (!player.Get<GetCardsSC>().cards.Exists(c => c.cardId == mount[0]))
            {
                rsp.Error(ProtocolId.E_MOUNT_1440, "还没有这只精灵");
                return;
            }
            sc.mountingPetId = mount[0];
        }
        player.Put(sc);
        rsp.Add(ProtocolId.E_MOUNT_1440, sc);
    }

    // 精灵交换 (exchangeSysType): 1 四只换一只, 2 一对同种异性的精灵培育出一只同种的 (用掉一次培育次数); 得到的精灵为规则 exchangeResults;
    // 交出的精灵要是自己的, 不在 PVE 阵容里, 从别的阵容里撤下
    private void ExchangePets(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        ordinaryExchangeCS cs = Req<ordinaryExchangeCS>(cmd);
        GetCardsSC cards = player.Get<GetCardsSC>();
        exchangeInfo info = player.Get<exchangeInfo>();
        string team = "," + player.Get<GetFormationsSC>().formations.Find(f => f.type == 1)?.info + ",";
        List<Card> given = cards.cards.FindAll(c => cs.petIds.Contains(c.id) && !c.locked && !team.Contains("," + c.id + ","));
        Card result;
        bool breeding = cs.type == (int)exchangeSysType.EXCHANGE_TYPE_BAOLUD;
        if (given.Count != cs.petIds.Count || given.Count != (breeding ? 2 : 4) || !m_state.Rule<Dictionary<string, Card>>("exchangeResults").TryGetValue(cs.type.ToString(), out result))
        {
            rsp.Error(ProtocolId.E_ORDINARY_EXCHANGE_2101, "这些精灵不能交换");
            return;
        }
        if (breeding && (given[0].cardId != given[1].cardId || given[0].gender == given[1].gender || info.shiningLeftTimes <= 0))
        {
            rsp.Error(ProtocolId.E_ORDINARY_EXCHANGE_2101, info.shiningLeftTimes <= 0 ? "培育次数已用完" : "要一对同种异性的精灵");
            return;
        }
        if (breeding)
        {
            result.cardId = given[0].cardId;
            info.shiningLeftTimes--;
            player.Put(info);
        }
        given.ForEach(c => cards.cards.Remove(c));
        result.id = m_state.NextId();
        cards.cards.Add(result);
        player.Put(cards);
        GetFormationsSC formations = player.Get<GetFormationsSC>();
        foreach (Formation formation in formations.formations)
        {
            formation.info = string.Join(",", Array.ConvertAll(formation.info.Split(','), s => cs.petIds.Contains(long.Parse(s)) ? "0" : s));
        }
        player.Put(formations);

        ordinaryExchangeSC sc = new ordinaryExchangeSC();
        sc.getPetId = result.id;
        sc.shiningLeftTimes = info.shiningLeftTimes;
        GetCardsSC added = new GetCardsSC();
        added.cards.Add(result);
        rsp.Add(ProtocolId.E_ORDINARY_EXCHANGE_2101, sc);
        rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, added);
        rsp.Add(ProtocolId.E_GET_FORMATIONS_1501, formations);
    }

    // 精灵重置 (itemId 为重置类型): 放入不同的三只, 依次是这一档 cardIds 的精灵, 不在 PVE 阵容里; 第一只换成 targetId, 后两只交出
    private void ResetPet(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        staticExchangeCS cs = Req<staticExchangeCS>(cmd);
        staticExchangeItem item = ResetItem(player.Get<exchangeInfo>(), cs.itemId);
        GetCardsSC cards = player.Get<GetCardsSC>();
        string team = "," + player.Get<GetFormationsSC>().formations.Find(f => f.type == 1)?.info + ",";
        List<Card> given = cs.petIds.ConvertAll(id => cards.cards.Find(c => c.id == id && !c.locked && !team.Contains("," + c.id + ",")));
        bool fits = item != null && given.Count == 3 && new HashSet<long>(cs.petIds).Count == 3;
        for (int i = 0; fits && i < given.Count; i++)
        {
            fits = given[i] != null && given[i].cardId == item.cardIds[i];
        }
        if (!fits)
        {
            rsp.Error(ProtocolId.E_RESET_EXCHANGE_2102, "放入的精灵不对");
            return;
        }
        given[0].cardId = item.targetId;
        cards.cards.Remove(given[1]);
        cards.cards.Remove(given[2]);
        player.Put(cards);
        GetCardsSC changed = new GetCardsSC();
        changed.cards.Add(given[0]);
        rsp.Add(ProtocolId.E_RESET_EXCHANGE_2102, new staticExchangeSC());
        rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, changed);
    }

    // 重置的刷新 (规则 staticExchange, 同精灵表的兑换花费): type 1 换这一档的目标精灵, 花钻石攒能量, 能量满时可以祈愿指定目标 (replaceCardId);
    // type 2 花这一档的单刷花费换要放入的第 singleTypeId 只; 目标与要放入的精灵依次轮换
    private void RefreshReset(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        staticExchangeRefreshCS cs = Req<staticExchangeRefreshCS>(cmd);
        exchangeInfo info = player.Get<exchangeInfo>();
        staticExchangeItem item = ResetItem(info, cs.typeId);
        StaticExchangeRule rule;
        if (item == null || !m_state.Rule<Dictionary<string, StaticExchangeRule>>("staticExchange").TryGetValue(cs.typeId.ToString(), out rule)
            || (cs.type == 2 && (cs.singleTypeId < 1 || cs.singleTypeId >= item.cardIds.Count)))
        {
            rsp.Error(ProtocolId.E_REFRESH_EXCHANGE_2103, "不能刷新");
            return;
        }
        bool wish = cs.type == 1 && cs.replaceCardId != 0;
        if (wish && (item.staticChangeEnergy < rule.maxEnergy || !rule.targets.Contains(cs.replaceCardId)))
        {
            rsp.Error(ProtocolId.E_REFRESH_EXCHANGE_2103, "能量还不够祈愿");
            return;
        }
        int costItem = cs.type == 2 ? item.refreshSingleCostItemId : KKServerPlayer.CST_CRYSTAL;
        int cost = wish ? 0 : (cs.type == 2 ? item.refreshSingleCostNum : rule.cost);
        if (player.CountItem(costItem) < cost)
        {
            rsp.Error(ProtocolId.E_REFRESH_EXCHANGE_2103, "钻石不足");
            return;
        }
        if (wish)
        {
            item.targetId = cs.replaceCardId;
            item.staticChangeEnergy = 0;
        }
        else if (cs.type == 1)
        {
            item.targetId = rule.targets[(rule.targets.IndexOf(item.targetId) + 1) % rule.targets.Count];
            item.staticChangeEnergy = Math.Min(rule.maxEnergy, item.staticChangeEnergy + rule.gain);
        }
        else
        {
            item.cardIds[cs.singleTypeId] = rule.pets[(rule.pets.IndexOf(item.cardIds[cs.singleTypeId]) + 1) % rule.pets.Count];
        }
        player.Put(info);
        staticExchangeRefreshSC sc = new staticExchangeRefreshSC();
        sc.cardTypeItems = item;
        rsp.Add(ProtocolId.E_REFRESH_EXCHANGE_2103, sc);
        if (cost > 0)
        {
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(costItem, -cost) }));
        }
    }

    private static staticExchangeItem ResetItem(exchangeInfo info, int type)
    {
        return type == 1 ? info.cardType1Items : type == 2 ? info.cardType2Items : type == 3 ? info.cardType3Items : null;
    }

    // 精灵重置的一档: 刷新花的钻石, 能量上限, 每次刷新攒的能量, 轮换的目标精灵与要放入的精灵
    public class StaticExchangeRule
    {
        public int cost;
        public int maxEnergy;
        public int gain;
        public List<int> targets = new List<int>();
        public List<int> pets = new List<int>();
    }

    // 得到精灵后: 收集类徽章 (规则 collectBadges: 徽章 -> 要收集的精灵种数) 的进度为拥有的精灵种数, 只升不降;
    // 还没完成的徽章进度升高时推送 2400 (badgeInfoSync 1), 达到要求时客户端弹出得到徽章的窗口
    private void PushBadgeProgress(KKServerPlayer player, KKReplyList rsp)
    {
        int kinds = new HashSet<int>(player.Get<GetCardsSC>().cards.ConvertAll(c => c.cardId)).Count;
        BadgeInfoSyncS badges = player.Get<BadgeInfoSyncS>();
        BadgeInfoSyncS sync = new BadgeInfoSyncS();
        sync.badgeInfoSync = 1;
        foreach (KeyValuePair<string, int> rule in m_state.Rule<Dictionary<string, int>>("collectBadges"))
        {
            BadgeInfo badge = badges.badgeInfo.Find(b => b.badgeId.ToString() == rule.Key);
            if (badge != null && badge.progress < rule.Value && kinds > badge.progress)
            {
                badge.progress = kinds;
                sync.badgeInfo.Add(badge);
            }
        }
        if (sync.badgeInfo.Count > 0)
        {
            player.Put(badges);
            rsp.Add(ProtocolId.E_GET_BADGE_INFO_2400, sync);
        }
        PushNewFetters(player, rsp);
    }

    // 玩家用过的兑换码 (服务器自己的节)
    public class UsedCdKeys
    {
        public List<string> keys = new List<string>();
    }
}
