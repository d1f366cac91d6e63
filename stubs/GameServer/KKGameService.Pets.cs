// 游戏服务器替身 (非原服务器): 精灵养成 (经验药水, 技能升级, 进阶, 升星, 进化, 召唤) 与精灵中心的锁定, 放生; 规则取自 state.json 的 m_rules
// 成功时回包之后推送扣除的道具 (7002) 与改动后的精灵 (1401, 只有这一只)
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private void RegisterPetHandlers()
    {
        m_handlers[ProtocolId.E_CHARACTER_USING_EXP_POTION_1402] = UseExpPotions;
        m_handlers[ProtocolId.E_ELF_CENTER_1421] = LockCards;
        m_handlers[ProtocolId.E_RECHARGE_LIGHTTEMPLE_MSG_1406] = ReleaseCards;
        m_handlers[ProtocolId.E_CHARACTER_SUMMON_1408] = SummonCard;
        m_handlers[ProtocolId.E_CHARACTER_UPGRADE_SKILL_1407] = UpgradeSkills;
        m_handlers[ProtocolId.E_STUDY_SKILL_1423] = RecallSkill;
        m_handlers[ProtocolId.E_SORT_SKILL_1425] = SortSkills;
        m_handlers[ProtocolId.E_CHARACTER_UPGRADE_QUALITY_1404] = (a, p, cmd, rsp) =>
        {
            CardUpQualityCS cs = Req<CardUpQualityCS>(cmd);
            List<KKServerPetRule> rules = m_state.Rule<List<KKServerPetRule>>("qualityUpgrade");
            UpgradeCard(p, cs.cardId, ProtocolId.E_CHARACTER_UPGRADE_QUALITY_1404, rsp, card => card.quality <= rules.Count ? rules[card.quality - 1] : null, card => card.quality++);
        };
        m_handlers[ProtocolId.E_CHARACTER_UPGRADE_STAR_1405] = (a, p, cmd, rsp) =>
        {
            CardUpStarCS cs = Req<CardUpStarCS>(cmd);
            List<KKServerPetRule> rules = m_state.Rule<List<KKServerPetRule>>("starUpgrade");
            UpgradeCard(p, cs.cardId, ProtocolId.E_CHARACTER_UPGRADE_STAR_1405, rsp, card => card.star <= rules.Count ? rules[card.star - 1] : null, card => card.star++);
        };
        m_handlers[ProtocolId.E_CHARACTER_EVOLUTION_1409] = (a, p, cmd, rsp) =>
        {
            CardEvolutionCS cs = Req<CardEvolutionCS>(cmd);
            Dictionary<string, KKServerPetRule> rules = m_state.Rule<Dictionary<string, KKServerPetRule>>("evolution");
            KKServerPetRule rule = null;
            UpgradeCard(p, cs.cardId, ProtocolId.E_CHARACTER_EVOLUTION_1409, rsp, card => rules.TryGetValue(card.cardId.ToString(), out rule) ? rule : null, card => card.cardId = rule.superiorId);
        };
        // 交精灵的主线任务: 提交成功时交出的精灵 (usingIds) 离开
        Handler submitTask = m_handlers[ProtocolId.E_SUBMIT_TASK_8002];
        m_handlers[ProtocolId.E_SUBMIT_TASK_8002] = (a, p, cmd, rsp) =>
        {
            int reply = rsp.m_list.Count;
            submitTask(a, p, cmd, rsp);
            GetCardsSC cards = p.Get<GetCardsSC>();
            if (rsp.m_list[reply].code == 0 && cards.cards.RemoveAll(c => Req<CompleteTaskCS>(cmd).usingIds.Contains(c.id)) > 0)
            {
                p.Put(cards);
            }
        };
    }

    // 经验药水: 精灵等级不超过训练家等级, 到顶时经验停在满格; 药水由客户端自己扣, 不推送 7002
    private void UseExpPotions(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        CardUpgradeCS cs = Req<CardUpgradeCS>(cmd);
        GetCardsSC cards = player.Get<GetCardsSC>();
        Dictionary<string, int> potions = m_state.Rule<Dictionary<string, int>>("expPotions");
        List<int> levelExp = m_state.Rule<List<int>>("petLevelExp");
        int playerLv = player.Get<PlayerSC>().level;
        List<ItemMsg> used = new List<ItemMsg>();
        GetCardsSC changed = new GetCardsSC();
        foreach (CardUpgradeData data in cs.datalist)
        {
            Card card = cards.cards.Find(c => c.id == data.cardId);
            if (card == null)
            {
                rsp.Error(ProtocolId.E_CHARACTER_USING_EXP_POTION_1402, "没有这只精灵");
                return;
            }
            int exp = 0;
            foreach (CardUpgradeUsingItem item in data.usingItems)
            {
                int perPotion;
                if (item.num <= 0 || !potions.TryGetValue(item.itemId.ToString(), out perPotion))
                {
                    rsp.Error(ProtocolId.E_CHARACTER_USING_EXP_POTION_1402, "不能使用这个道具");
                    return;
                }
                exp += perPotion * item.num;
                used.Add(KKServerPlayer.Item(item.itemId, -item.num));
            }
            while (card.level <= playerLv && card.level <= levelExp.Count && exp > 0)
            {
                int need = levelExp[card.level - 1] - card.exp;
                if (exp < need)
                {
                    card.exp += exp;
                    break;
                }
                exp -= need;
                if (card.level + 1 > playerLv || card.level + 1 > levelExp.Count)
                {
                    card.exp = levelExp[card.level - 1];
                    break;
                }
                card.level++;
                card.exp = 0;
            }
            changed.cards.Add(card);
        }
        if (!CanPay(player, used, ProtocolId.E_CHARACTER_USING_EXP_POTION_1402, rsp))
        {
            return;
        }
        player.AddItems(used);
        player.Put(cards);
        rsp.Add(ProtocolId.E_CHARACTER_USING_EXP_POTION_1402, null);
        rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, changed);
    }

    // 回溯技能: 精灵身上被换下的技能 (不上阵) 换掉一个上阵技能, 占它的位置; 换下的留在精灵身上
    // 学习技能: 精灵还没有的技能, 用掉规则 studySkills 里它的学习机, 学会后同样换掉一个上阵技能
    private void RecallSkill(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        CardStudySkillCS cs = Req<CardStudySkillCS>(cmd);
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == cs.cardId);
        Skill recalled = card == null ? null : card.skills.Find(s => s.skillId == cs.studySkillId && !s.@using);
        Skill replaced = card == null ? null : card.skills.Find(s => s.skillId == cs.replaceSkillId && s.@using);
        List<int> study;
        List<ItemMsg> cost = new List<ItemMsg>();
        if (card != null && replaced != null && !card.skills.Exists(s => s.skillId == cs.studySkillId)
            && m_state.Rule<Dictionary<string, List<int>>>("studySkills").TryGetValue(cs.studySkillId.ToString(), out study))
        {
            cost.Add(KKServerPlayer.Item(study[0], 1));
            if (!CanPay(player, cost, ProtocolId.E_STUDY_SKILL_1423, rsp))
            {
                return;
            }
            recalled = new Skill { skillId = cs.studySkillId, level = 1, pp = study[1] };
            card.skills.Add(recalled);
        }
        if (recalled == null || replaced == null)
        {
            rsp.Error(ProtocolId.E_STUDY_SKILL_1423, "没有这个技能");
            return;
        }
        recalled.@using = true;
        recalled.order = replaced.order;
        replaced.@using = false;
        replaced.order = 0;
        player.Put(cards);
        GetCardsSC changed = new GetCardsSC();
        changed.cards.Add(card);
        rsp.Add(ProtocolId.E_STUDY_SKILL_1423, new CardStudySkillSC());
        if (cost.Count > 0)
        {
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(cost.ConvertAll(i => KKServerPlayer.Item(i.itemId, -i.itemCount))));
        }
        rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, changed);
    }

    // 技能排序: 客户端按新顺序列出上阵技能, 依次为第 1, 2, ... 个
    private void SortSkills(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        SwapSkillOrderCS cs = Req<SwapSkillOrderCS>(cmd);
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == cs.cardId);
        if (card == null || !cs.skillId.TrueForAll(id => card.skills.Exists(s => s.skillId == id && s.@using)))
        {
            rsp.Error(ProtocolId.E_SORT_SKILL_1425, "没有这个技能");
            return;
        }
        card.skills.ForEach(s => s.order = s.@using ? cs.skillId.IndexOf(s.skillId) + 1 : 0);
        player.Put(cards);
        GetCardsSC changed = new GetCardsSC();
        changed.cards.Add(card);
        rsp.Add(ProtocolId.E_SORT_SKILL_1425, new SwapSkillOrderSC());
        rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, changed);
    }

    // 精灵中心的锁定: 列出的精灵锁定与解锁互换 (客户端只发要改的那些)
    private void LockCards(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        CardLockCS cs = Req<CardLockCS>(cmd);
        GetCardsSC cards = player.Get<GetCardsSC>();
        List<Card> locking = cards.cards.FindAll(c => cs.cardId.Contains(c.id));
        if (locking.Count != cs.cardId.Count)
        {
            rsp.Error(ProtocolId.E_ELF_CENTER_1421, "没有这只精灵");
            return;
        }
        locking.ForEach(c => c.locked = !c.locked);
        player.Put(cards);
        rsp.Add(ProtocolId.E_ELF_CENTER_1421, new CardLockSC());
    }

    // 放生: 锁定的和阵容里的不能放生; 精灵删除, 留下规则 releaseDrops 的道具
    private void ReleaseCards(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        CardDecomposeCS cs = Req<CardDecomposeCS>(cmd);
        GetCardsSC cards = player.Get<GetCardsSC>();
        string team = "," + player.Get<GetFormationsSC>().formations.Find(f => f.type == 1)?.info + ",";
        Dictionary<string, List<ItemMsg>> drops = m_state.Rule<Dictionary<string, List<ItemMsg>>>("releaseDrops");
        List<ItemMsg> gains = new List<ItemMsg>();
        foreach (long id in cs.usingCardIds)
        {
            Card card = cards.cards.Find(c => c.id == id);
            if (card == null || card.locked || team.Contains("," + id + ","))
            {
                rsp.Error(ProtocolId.E_RECHARGE_LIGHTTEMPLE_MSG_1406, card == null ? "没有这只精灵" : "这只精灵不能放生");
                return;
            }
            cards.cards.Remove(card);
            List<ItemMsg> drop;
            if (drops.TryGetValue(card.cardId.ToString(), out drop))
            {
                gains.AddRange(drop);
            }
        }
        player.Put(cards);
        // 其它阵容里的也一并撤下
        GetFormationsSC formations = player.Get<GetFormationsSC>();
        foreach (Formation formation in formations.formations)
        {
            formation.info = string.Join(",", Array.ConvertAll(formation.info.Split(','), s => cs.usingCardIds.Contains(long.Parse(s)) ? "0" : s));
        }
        player.Put(formations);
        rsp.Add(ProtocolId.E_RECHARGE_LIGHTTEMPLE_MSG_1406, null);
        if (gains.Count > 0)
        {
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(gains));
        }
        rsp.Add(ProtocolId.E_GET_FORMATIONS_1501, formations);
    }

    // 召唤: 没有这种精灵时, 付碎片得到规则 summon 里的 1 级精灵
    private void SummonCard(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int modelId = Req<SummonCardCS>(cmd).cardModelId;
        KKServerPetRule rule;
        GetCardsSC cards = player.Get<GetCardsSC>();
        if (!m_state.Rule<Dictionary<string, KKServerPetRule>>("summon").TryGetValue(modelId.ToString(), out rule) || cards.cards.Exists(c => c.cardId == modelId))
        {
            rsp.Error(ProtocolId.E_CHARACTER_SUMMON_1408, "不能召唤这只精灵");
            return;
        }
        if (!CanPay(player, rule.cost, ProtocolId.E_CHARACTER_SUMMON_1408, rsp))
        {
            return;
        }
        rule.card.id = m_state.NextId();
        cards.cards.Add(rule.card);
        player.Put(cards);
        rsp.Add(ProtocolId.E_CHARACTER_SUMMON_1408, null);
        PushCardChange(player, rule.card, rule.cost, rsp);
        PushBadgeProgress(player, rsp);
    }

    // 技能升级: 技能等级低于精灵等级; 花费按技能当前等级取规则 skillUpgradeCost 的一行
    private void UpgradeSkills(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        CardUpSkillsCS cs = Req<CardUpSkillsCS>(cmd);
        List<List<ItemMsg>> costs = m_state.Rule<List<List<ItemMsg>>>("skillUpgradeCost");
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == cs.cardId);
        List<ItemMsg> cost = new List<ItemMsg>();
        List<Skill> skills = new List<Skill>();
        foreach (int skillId in cs.skillIds)
        {
            Skill skill = card == null ? null : card.skills.Find(s => s.skillId == skillId);
            if (skill == null || skill.level >= card.level || skill.level > costs.Count)
            {
                rsp.Error(ProtocolId.E_CHARACTER_UPGRADE_SKILL_1407, skill == null ? "没有这个技能" : "技能等级已满");
                return;
            }
            cost.AddRange(costs[skill.level - 1]);
            skills.Add(skill);
        }
        if (!CanPay(player, cost, ProtocolId.E_CHARACTER_UPGRADE_SKILL_1407, rsp))
        {
            return;
        }
        skills.ForEach(s => s.level++);
        player.Put(cards);
        rsp.Add(ProtocolId.E_CHARACTER_UPGRADE_SKILL_1407, null);
        PushCardChange(player, card, cost, rsp);
    }

    // 进阶, 升星, 进化: 找到规则, 等级够, 付得起, 然后改动精灵
    private void UpgradeCard(KKServerPlayer player, long serialId, ProtocolId msgType, KKReplyList rsp, Func<Card, KKServerPetRule> findRule, Action<Card> apply)
    {
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == serialId);
        KKServerPetRule rule = card == null ? null : findRule(card);
        if (rule == null || card.level < rule.needLv)
        {
            rsp.Error(msgType, card == null ? "没有这只精灵" : rule == null ? "已经到顶了" : "精灵等级不足");
            return;
        }
        if (!CanPay(player, rule.cost, msgType, rsp))
        {
            return;
        }
        apply(card);
        player.Put(cards);
        rsp.Add(msgType, null);
        PushCardChange(player, card, rule.cost, rsp);
    }

    // 花费 (数量为正) 是否付得起, 付不起时回错误
    private static bool CanPay(KKServerPlayer player, List<ItemMsg> cost, ProtocolId msgType, KKReplyList rsp)
    {
        Dictionary<int, int> total = new Dictionary<int, int>();
        foreach (ItemMsg item in cost)
        {
            total[item.itemId] = (total.ContainsKey(item.itemId) ? total[item.itemId] : 0) + Math.Abs(item.itemCount);
        }
        foreach (KeyValuePair<int, int> item in total)
        {
            if (player.CountItem(item.Key) < item.Value)
            {
                rsp.Error(msgType, item.Key == KKServerPlayer.CST_GOLD ? "金币不足" : "材料不足");
                return false;
            }
        }
        return true;
    }

    private static void PushCardChange(KKServerPlayer player, Card card, List<ItemMsg> cost, KKReplyList rsp)
    {
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(cost.ConvertAll(i => KKServerPlayer.Item(i.itemId, -i.itemCount))));
        GetCardsSC changed = new GetCardsSC();
        changed.cards.Add(card);
        rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, changed);
    }

    // 得到精灵后: 两种精灵都有了的羁绊 (规则 fetters: 羁绊组 -> 两种精灵) 成为玩家的 1 级羁绊, 推送 1431 (客户端在窗口都关掉后弹出新羁绊)
    private void PushNewFetters(KKServerPlayer player, KKReplyList rsp)
    {
        List<Card> cards = player.Get<GetCardsSC>().cards;
        CombineSkillInfosSC fetters = player.Get<CombineSkillInfosSC>();
        CombineSkillInfosSC added = new CombineSkillInfosSC();
        foreach (KeyValuePair<string, List<int>> rule in m_state.Rule<Dictionary<string, List<int>>>("fetters"))
        {
            int groupId = int.Parse(rule.Key);
            if (!fetters.csinfos.Exists(f => f.groupId == groupId) && rule.Value.TrueForAll(id => cards.Exists(c => c.cardId == id)))
            {
                CombineSkillInfo fetter = new CombineSkillInfo();
                fetter.groupId = groupId;
                fetter.level = 1;
                added.csinfos.Add(fetter);
            }
        }
        if (added.csinfos.Count > 0)
        {
            fetters.csinfos.AddRange(added.csinfos);
            player.Put(fetters);
            rsp.Add(ProtocolId.E_FETTER_INTIMACY_1431, added);
        }
    }
}
