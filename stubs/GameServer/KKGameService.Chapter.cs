// 游戏服务器替身 (非原服务器): 章节星级宝箱的领取与钻石点金的请求处理
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    // 章节宝箱规则 (规则 chapterRewards, 按章节 id): 章节里算星的关卡, 各档宝箱要的星数与奖励
    private class ChapterRewardRule
    {
        public List<int> levels = new List<int>();
        public List<ChapterRewardStep> steps = new List<ChapterRewardStep>();
    }

    private class ChapterRewardStep
    {
        public int needStars;
        public List<ItemMsg> items = new List<ItemMsg>();
    }

    private void RegisterChapter()
    {
        m_handlers[ProtocolId.E_RECEIVE_CHAPTER_REWARD_1211] = ReceiveChapterReward;
        m_handlers[ProtocolId.E_BUY_GOLD_1224] = BuyGoldWithCrystal;
    }

    // 领章节宝箱 (step 为第几档, 从 1 起): 章节未开启, 没有这档, 已领过或星数不够时回 ErrSC; 否则记下已领, 奖励进背包
    private void ReceiveChapterReward(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        ReceiveChapterRewardCS cs = Req<ReceiveChapterRewardCS>(cmd);
        GetChaptersSC chapters = player.Get<GetChaptersSC>();
        Chapter chapter = chapters.chapters.Find(c => c.id == cs.chapterId);
        Dictionary<string, ChapterRewardRule> rules = m_state.Rule<Dictionary<string, ChapterRewardRule>>("chapterRewards");
        ChapterRewardRule rule;
        if (chapter == null || rules == null || !rules.TryGetValue(cs.chapterId.ToString(), out rule) || cs.step < 1 || cs.step > rule.steps.Count)
        {
            rsp.Error(ProtocolId.E_RECEIVE_CHAPTER_REWARD_1211, "没有这个宝箱");
            return;
        }
        bool[] received = { chapter.receivedReward1, chapter.receivedReward2, chapter.receivedReward3 };
        if (received[cs.step - 1])
        {
            rsp.Error(ProtocolId.E_RECEIVE_CHAPTER_REWARD_1211, "宝箱已领取");
            return;
        }
        int stars = 0;
        chapters.levels.FindAll(l => rule.levels.Contains(l.id)).ForEach(l => stars += l.star);
        ChapterRewardStep step = rule.steps[cs.step - 1];
        if (stars < step.needStars)
        {
            rsp.Error(ProtocolId.E_RECEIVE_CHAPTER_REWARD_1211, "星数不足");
            return;
        }
        chapter.receivedReward1 |= cs.step == 1;
        chapter.receivedReward2 |= cs.step == 2;
        chapter.receivedReward3 |= cs.step == 3;
        player.Put(chapters);
        ReceiveChapterRewardSC sc = new ReceiveChapterRewardSC();
        sc.reward.AddRange(step.items);
        rsp.Add(ProtocolId.E_RECEIVE_CHAPTER_REWARD_1211, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(step.items));
    }

    // 点金: 第 n 次花规则 goldBuy 第 n 行的钻石得金币; 次数用完或钻石不够回 ErrSC; 推送背包变化与新的购买次数 (1400)
    private void BuyGoldWithCrystal(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        List<int[]> prices = m_state.Rule<List<int[]>>("goldBuy");
        CardDataSC times = player.Get<CardDataSC>();
        if (prices == null || times.boughtGoldTimes >= prices.Count)
        {
            rsp.Error(ProtocolId.E_BUY_GOLD_1224, "今日购买次数已用完");
            return;
        }
        int[] price = prices[times.boughtGoldTimes];
        if (player.CountItem(KKServerPlayer.CST_CRYSTAL) < price[0])
        {
            rsp.Error(ProtocolId.E_BUY_GOLD_1224, "钻石不足");
            return;
        }
        times.boughtGoldTimes++;
        player.Put(times);
        rsp.Add(ProtocolId.E_BUY_GOLD_1224, null);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg>
        {
            KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -price[0]),
            KKServerPlayer.Item(KKServerPlayer.CST_GOLD, price[1]),
        }));
        rsp.Add(ProtocolId.E_CHARACTER_DATA_1400, times);
    }
}
