// 游戏服务器替身 (非原服务器): 神殿与铁匠铺的抽取, 抽一次 (7201) 与十连 (7202); 奖品里的卡牌道具给出精灵 (推送 1401)
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private void RegisterLottery()
    {
        m_handlers[ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201] = SummonOne;
        m_handlers[ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202] = SummonTen;
    }

    // 抽一次: 有免费次数且冷却已过时免费, 否则付消耗;
    // 奖品按 lastCount 轮流取规则 lotteryPrizes 里该方式的 (lastCount 每抽一次减一, 到 0 后回到 9)
    private void SummonOne(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int mode = Req<SummonHeroCS>(cmd).mode;
        MallInfoSC mall = player.Get<MallInfoSC>();
        List<ItemMsg> prizes;
        MallExpend expend = FindExpend(player, mall, mode, false, ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, rsp, out prizes);
        if (expend == null)
        {
            return;
        }
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        bool free = expend.freeCount > 0 && now - expend.prevTime >= expend.cooldownTime * 1000L;
        if (!free && !CanPayExpend(player, expend, ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, rsp))
        {
            return;
        }
        ItemMsg prize = prizes[expend.lastCount % prizes.Count];
        expend.lastCount = expend.lastCount > 0 ? expend.lastCount - 1 : 9;
        if (free)
        {
            expend.freeCount--;
            expend.prevTime = now;
        }
        player.Put(mall);

        SummonHeroSC sc = new SummonHeroSC();
        sc.operationId = expend.operationId;
        sc.freeCount = expend.freeCount;
        sc.prevTime = expend.prevTime;
        sc.lastCount = expend.lastCount;
        List<ItemMsg> changes = new List<ItemMsg>();
        GetCardsSC pets = new GetCardsSC();
        sc.lottery = GivePrize(prize, changes, pets);
        if (!free)
        {
            changes.Add(KKServerPlayer.Item(PayItem(expend), -expend.expendCount));
        }
        rsp.Add(ProtocolId.E_RECHARGE_HERO_ONE_MSG_7201, sc);
        PushPrizes(player, changes, pets, rsp);
    }

    // 十连: 没有免费次数; 十个奖品按规则 lotteryPrizes 里该方式的轮流取
    private void SummonTen(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int mode = Req<SummonHeroTenCS>(cmd).mode;
        List<ItemMsg> prizes;
        MallExpend expend = FindExpend(player, player.Get<MallInfoSC>(), mode, true, ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, rsp, out prizes);
        if (expend == null || !CanPayExpend(player, expend, ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, rsp))
        {
            return;
        }
        SummonHeroTenSC sc = new SummonHeroTenSC();
        List<ItemMsg> changes = new List<ItemMsg> { KKServerPlayer.Item(PayItem(expend), -expend.expendCount) };
        GetCardsSC pets = new GetCardsSC();
        for (int i = 0; i < 10; i++)
        {
            sc.lotterys.Add(GivePrize(prizes[i % prizes.Count], changes, pets));
        }
        rsp.Add(ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, sc);
        PushPrizes(player, changes, pets, rsp);
    }

    // 抽取方式的消耗项 (expendList 的下标): 抽一次 mode 2 金币 0, 1 钻石 2, 3 VIP 4, 4-7 碎片 10-13; 十连 mode 2 为 1, 1 为 3, 3 为 5.
    // 没有该方式的奖品时不能抽; VIP 抽取要 VIP 等级到 vipOpenLv
    private MallExpend FindExpend(KKServerPlayer player, MallInfoSC mall, int mode, bool ten, ProtocolId msgType, KKReplyList rsp, out List<ItemMsg> prizes)
    {
        int index = mode >= 1 && mode <= 3 ? new[] { 2, 0, 4 }[mode - 1] + (ten ? 1 : 0) : (!ten && mode >= 4 && mode <= 7 ? mode + 6 : -1);
        if (index < 0 || index >= mall.expendList.Count || !m_state.Rule<Dictionary<string, List<ItemMsg>>>("lotteryPrizes").TryGetValue(mode.ToString(), out prizes))
        {
            prizes = null;
            rsp.Error(msgType, "不能这样抽取");
            return null;
        }
        if (mode == 3 && player.Get<GetVipInfoSC>().vipLv < mall.vipOpenLv)
        {
            rsp.Error(msgType, "VIP等级不足");
            return null;
        }
        return mall.expendList[index];
    }

    // 消耗的道具: expendType 1 金币, 2 钻石, 其余为道具 id (碎片)
    private static int PayItem(MallExpend expend)
    {
        return expend.expendType == 1 ? KKServerPlayer.CST_GOLD : (expend.expendType == 2 ? KKServerPlayer.CST_CRYSTAL : expend.expendType);
    }

    private static bool CanPayExpend(KKServerPlayer player, MallExpend expend, ProtocolId msgType, KKReplyList rsp)
    {
        if (player.CountItem(PayItem(expend)) >= expend.expendCount)
        {
            return true;
        }
        rsp.Error(msgType, expend.expendType == 1 ? "金币不足" : (expend.expendType == 2 ? "钻石不足" : "碎片不足"));
        return false;
    }

    // 一个奖品: 规则 lotteryPets 里的卡牌道具给出那只精灵 (新的编号), 其余为道具
    private LotteryMsg GivePrize(ItemMsg prize, List<ItemMsg> changes, GetCardsSC pets)
    {
        LotteryMsg lottery = new LotteryMsg();
        Card card;
        if (m_state.Rule<Dictionary<string, Card>>("lotteryPets").TryGetValue(prize.itemId.ToString(), out card))
        {
            card.id = m_state.NextId();
            pets.cards.Add(card);
            lottery.cardId = card.cardId;
            lottery.petId = card.id;
            lottery.count = 1;
            return lottery;
        }
        lottery.itemId = prize.itemId;
        lottery.count = prize.itemCount;
        changes.Add(KKServerPlayer.Item(prize.itemId, prize.itemCount));
        return lottery;
    }

    // 回包之后推送背包的变化 (7002) 与抽到的精灵 (1401)
    private static void PushPrizes(KKServerPlayer player, List<ItemMsg> changes, GetCardsSC pets, KKReplyList rsp)
    {
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(changes));
        if (pets.cards.Count > 0)
        {
            GetCardsSC cards = player.Get<GetCardsSC>();
            cards.cards.AddRange(pets.cards);
            player.Put(cards);
            rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, pets);
        }
    }
}
