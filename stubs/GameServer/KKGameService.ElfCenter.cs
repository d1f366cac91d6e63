// 游戏服务器替身 (非原服务器): 精灵中心的精灵培训 (1682): 开始训练把精灵放进一个训练位, 结束训练把它领回, 结算把训练位攒下的经验交给精灵;
// 训练位在状态的 GetTrainingsSC; 回包是改动后的全部训练位, 结算时再推送升级后的精灵 (1401)
// 还有重生池 (1429), 精灵图鉴 (1660, 大自然与区域图鉴共用) 与精灵仓库扩容 (7006), 规则取自 state.json 的 m_rules
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    // 精灵仓库容量 (背包里的道具)
    private const int CST_PET_CAPACITY = 100000006;

    // 重生的一种方式 (规则 rebirth, 按方式 type 从 1 数): 花的钻石, 经验的返还率
    private class RebirthRule
    {
        public int price;
        public float returnRate;
    }

    private void RegisterElfCenter()
    {
        m_handlers[ProtocolId.E_ELF_CENTER_1682] = TrainPet;
        m_handlers[ProtocolId.E_ELF_CENTER_1429] = RebirthCard;
        m_handlers[ProtocolId.E_ELF_CENTER_1660] = PetIllustrations;
        m_handlers[ProtocolId.E_ELF_CENTER_7006] = ExtendPetStore;
    }

    // 开始 (type 1): 训练位已开启 (等级大于 0) 且空着, 精灵是自己的且不在别的训练位; 结束 (type 2): 训练位空出来
    private void TrainPet(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        StartTrainingPetCS cs = Req<StartTrainingPetCS>(cmd);
        GetTrainingsSC trainings = player.Get<GetTrainingsSC>();
        TrainingItem item = trainings.items.Find(t => t.itemId == cs.itemId);
        if (cs.type == 1 && (item == null || item.level <= 0 || item.petId != 0 || trainings.items.Exists(t => t.petId == cs.petId)
            || !player.Get<GetCardsSC>().cards.Exists(c => c.id == cs.petId)))
        {
            rsp.Error(ProtocolId.E_ELF_CENTER_1682, "不能在这个训练位训练这只精灵");
            return;
        }
        if (cs.type == 2 && (item == null || item.petId != cs.petId))
        {
            rsp.Error(ProtocolId.E_ELF_CENTER_1682, "这只精灵不在训练");
            return;
        }
        if (item != null && cs.type <= 2)
        {
            item.petId = cs.type == 1 ? cs.petId : 0;
            item.exp = 0;
            player.Put(trainings);
        }
        GetCardsSC changed = new GetCardsSC();
        if (cs.type >= 3)
        {
            // 结算 (type 3 一个训练位, type 4 全部): 经验按规则 petLevelExp 升级, 不超过训练家等级;
            // 升级学会规则 growSkills 的技能, 上阵技能已满 4 个时不上阵 (客户端弹出解锁技能窗口让玩家换上)
            List<int> levelExp = m_state.Rule<List<int>>("petLevelExp");
            int playerLv = player.Get<PlayerSC>().level;
            GetCardsSC cards = player.Get<GetCardsSC>();
            foreach (TrainingItem settled in trainings.items.FindAll(t => t.petId != 0 && (cs.type == 4 || t.itemId == cs.itemId)))
            {
                Card card = cards.cards.Find(c => c.id == settled.petId);
                int oldLevel = card.level;
                for (long exp = settled.exp; exp > 0 && card.level < playerLv && card.level <= levelExp.Count; )
                {
                    int need = levelExp[card.level - 1] - card.exp;
                    card.exp += (int)System.Math.Min(exp, need);
                    exp -= need;
                    if (card.exp == levelExp[card.level - 1])
                    {
                        card.level++;
                        card.exp = 0;
                    }
                }
                List<int[]> grow;
                if (m_state.Rule<Dictionary<string, List<int[]>>>("growSkills").TryGetValue(card.cardId.ToString(), out grow))
                {
                    foreach (int[] learnt in grow.FindAll(g => g[0] > oldLevel && g[0] <= card.level && !card.skills.Exists(s => s.skillId == g[1])))
                    {
                        int usingCount = card.skills.FindAll(s => s.@using).Count;
                        card.skills.Add(new Skill { skillId = learnt[1], level = 1, pp = learnt[2], @using = usingCount < 4, order = usingCount < 4 ? usingCount + 1 : 0 });
                    }
                }
                settled.exp = 0;
                changed.cards.Add(card);
            }
            player.Put(cards);
            player.Put(trainings);
        }
        rsp.Add(ProtocolId.E_ELF_CENTER_1682, trainings);
        if (changed.cards.Count > 0)
        {
            rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, changed);
        }
    }

    // 重生: 不锁定, 不在阵容与训练位里, 不是 1 级 0 经验的精灵; 预览 (confirm 为 false) 只回返还的道具,
    // 确认时付规则 rebirth 的钻石, 精灵回到 1 级满血, 攒下的经验 (规则 petLevelExp) 按返还率折成经验药水 (规则 expPotions 的第一种, 不足一瓶按一瓶)
    private void RebirthCard(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        CardResetCS cs = Req<CardResetCS>(cmd);
        List<RebirthRule> rules = m_state.Rule<List<RebirthRule>>("rebirth");
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == cs.cardPId);
        string used = "," + string.Join(",", player.Get<GetFormationsSC>().formations.ConvertAll(f => f.info)) + ","
            + string.Join(",", player.Get<GetTrainingsSC>().items.ConvertAll(t => t.petId)) + ",";
        if (card == null || card.locked || used.Contains("," + card.id + ",") || (card.level <= 1 && card.exp == 0) || cs.type < 1 || cs.type > rules.Count)
        {
            rsp.Error(ProtocolId.E_ELF_CENTER_1429, card == null ? "没有这只精灵" : cs.type < 1 || cs.type > rules.Count ? "没有这种重生方式" : "这只精灵不能重生");
            return;
        }
        RebirthRule rule = rules[cs.type - 1];
        List<int> levelExp = m_state.Rule<List<int>>("petLevelExp");
        long exp = card.exp;
        for (int lv = 1; lv < card.level && lv <= levelExp.Count; lv++)
        {
            exp += levelExp[lv - 1];
        }
        KeyValuePair<string, int> potion = new List<KeyValuePair<string, int>>(m_state.Rule<Dictionary<string, int>>("expPotions"))[0];
        CardResetSC sc = new CardResetSC();
        sc.reward.Add(KKServerPlayer.Item(int.Parse(potion.Key), (int)Math.Ceiling(exp * rule.returnRate / potion.Value)));
        if (!cs.confirm)
        {
            rsp.Add(ProtocolId.E_ELF_CENTER_1429, sc);
            return;
        }
        if (!CanPay(player, new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, rule.price) }, ProtocolId.E_ELF_CENTER_1429, rsp))
        {
            return;
        }
        List<ItemMsg> changes = new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -rule.price) };
        changes.AddRange(sc.reward);
        card.level = 1;
        card.exp = 0;
        card.hp = MaxHp(card);
        player.Put(cards);
        GetCardsSC changed = new GetCardsSC();
        changed.cards.Add(card);
        rsp.Add(ProtocolId.E_ELF_CENTER_1429, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(changes));
        rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, changed);
    }

    // 精灵图鉴 (精灵中心的大自然, 地图的区域图鉴): 玩家拥有的各种精灵 (客户端按区域自己筛选)
    private void PetIllustrations(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        GetPetIllustrationsSC sc = new GetPetIllustrationsSC();
        foreach (Card card in player.Get<GetCardsSC>().cards)
        {
            if (!sc.caughtPetIds.Contains(card.cardId))
            {
                sc.caughtPetIds.Add(card.cardId);
                sc.petIds.Add(card.cardId.ToString());
            }
        }
        rsp.Add(ProtocolId.E_ELF_CENTER_1660, sc);
    }

    // 精灵仓库扩容 (规则 petStore, 同 pmStore.rc2: 容量, 金币, 钻石): 扩到比现有容量大的下一档, costType 1 付金币, 2 付钻石;
    // 这一档不收这种货币 (价格为 0) 或已到顶回 ErrSC; 推送扣除与加大的容量 (7002)
    private void ExtendPetStore(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        ExtendBakcsackCS cs = Req<ExtendBakcsackCS>(cmd);
        int capacity = player.CountItem(CST_PET_CAPACITY);
        int[] next = m_state.Rule<List<int[]>>("petStore").Find(t => t[0] > capacity);
        int price = next == null || cs.costType < 1 || cs.costType > 2 ? 0 : next[cs.costType];
        if (price <= 0)
        {
            rsp.Error(ProtocolId.E_ELF_CENTER_7006, next == null ? "精灵仓库已到上限" : "不能这样扩容");
            return;
        }
        List<ItemMsg> cost = new List<ItemMsg> { KKServerPlayer.Item(cs.costType == 1 ? KKServerPlayer.CST_GOLD : KKServerPlayer.CST_CRYSTAL, price) };
        if (!CanPay(player, cost, ProtocolId.E_ELF_CENTER_7006, rsp))
        {
            return;
        }
        rsp.Add(ProtocolId.E_ELF_CENTER_7006, null);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(cost[0].itemId, -price), KKServerPlayer.Item(CST_PET_CAPACITY, next[0] - capacity) }));
    }
}
