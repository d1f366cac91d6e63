// 游戏服务器替身 (非原服务器): 神殿/铁匠铺的十连抽取 (7202)
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private void RegisterLottery()
    {
        m_handlers[ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202] = SummonTen;
    }

    // 十连: mode 2 金币 (消耗项 1), mode 1 钻石 (消耗项 3), 没有免费次数; 十个奖品按规则 lotteryPrizes 里该方式的轮流取
    private void SummonTen(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int mode = Req<SummonHeroTenCS>(cmd).mode;
        MallInfoSC mall = player.Get<MallInfoSC>();
        int index = mode == 2 ? 1 : (mode == 1 ? 3 : -1);
        List<ItemMsg> prizes;
        if (index < 0 || index >= mall.expendList.Count || !m_state.Rule<Dictionary<string, List<ItemMsg>>>("lotteryPrizes").TryGetValue(mode.ToString(), out prizes))
        {
            rsp.Error(ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, "不能这样抽取");
            return;
        }
        MallExpend expend = mall.expendList[index];
        int payItem = expend.expendType == 1 ? KKServerPlayer.CST_GOLD : KKServerPlayer.CST_CRYSTAL;
        if (player.CountItem(payItem) < expend.expendCount)
        {
            rsp.Error(ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, expend.expendType == 1 ? "金币不足" : "钻石不足");
            return;
        }
        SummonHeroTenSC sc = new SummonHeroTenSC();
        List<ItemMsg> changes = new List<ItemMsg> { KKServerPlayer.Item(payItem, -expend.expendCount) };
        for (int i = 0; i < 10; i++)
        {
            ItemMsg prize = prizes[i % prizes.Count];
            LotteryMsg lottery = new LotteryMsg();
            lottery.itemId = prize.itemId;
            lottery.count = prize.itemCount;
            sc.lotterys.Add(lottery);
            changes.Add(KKServerPlayer.Item(prize.itemId, prize.itemCount));
        }
        rsp.Add(ProtocolId.E_RECHARGE_HERO_TEN_MSG_7202, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(changes));
    }
}
