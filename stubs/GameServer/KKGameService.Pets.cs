// 游戏服务器替身 (非原服务器): 精灵养成 (经验药水, 技能升级, 进阶, 升星, 进化, 召唤, 个体值改造与备份, 羁绊技能升级), 精灵恢复与精灵中心的锁定, 放生; 规则取自 state.json 的 m_rules
// 成功时回包之后推送扣除的道具 (7002) 与改动后的精灵 (1401, 只有这一只)
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    // 个体值改造第 n 次的花费 (规则 ivReset 第 n 行, 之后都按最后一行): 改造本身, 锁定 k 项时另加 lockCost 第 k 行
    private class IvResetRule
    {
        public List<ItemMsg> cost = new List<ItemMsg>();
        public List<List<ItemMsg>> lockCost = new List<List<ItemMsg>>();
    }

    // 精灵满血的算法所需的表 (规则 petHp): 各精灵的基础生命, 按品质 (0 起) 与星级 (1 起) 的生命系数
    private class PetHpRule
    {
        public Dictionary<string, int> baseHp = new Dictionary<string, int>();
        public List<float> quality = new List<float>();
        public List<float> star = new List<float>();
    }

    // 精灵恢复 (规则 petRecover): 按 VIP 等级每天免费的次数与付费的额外次数, 第 n 次额外恢复的钻石; 在这些区域 (有精灵中心的城镇) 恢复不限次数也不计数
    private class RecoverRule
    {
        public List<int[]> times = new List<int[]>();
        public List<int> prices = new List<int>();
        public List<int> centreAreas = new List<int>();
    }

    private void RegisterPetHandlers()
    {
        m_handlers[ProtocolId.E_CHARACTER_USING_EXP_POTION_1402] = UseExpPotions;
        m_handlers[ProtocolId.E_ELF_CENTER_1421] = LockCards;
        m_handlers[ProtocolId.E_RECHARGE_LIGHTTEMPLE_MSG_1406] = ReleaseCards;
        m_handlers[ProtocolId.E_CHARACTER_SUMMON_1408] = SummonCard;
        m_handlers[ProtocolId.E_CHARACTER_UPGRADE_SKILL_1407] = UpgradeSkills;
        m_handlers[ProtocolId.E_STUDY_SKILL_1423] = RecallSkill;
        m_handlers[ProtocolId.E_CHARACTER_RESET_1410] = ResetAbilities;
        m_handlers[ProtocolId.E_COPY_ABILITY_1426] = BackupAbilities;
        m_handlers[ProtocolId.E_RESTORE_ABILITY_1427] = RestoreAbilities;
        m_handlers[ProtocolId.E_UPGRADE_COMBINE_SKILL_1432] = UpgradeFetter;
        m_handlers[ProtocolId.E_PET_RECOVER_1422] = HealCards;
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
    private void RecallSkill(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        CardStudySkillCS cs = Req<CardStudySkillCS>(cmd);
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == cs.cardId);
        Skill recalled = card == null ? null : card.skills.Find(s => s.skillId == cs.studySkillId && !s.@using);
        Skill replaced = card == null ? null : card.skills.Find(s => s.skillId == cs.replaceSkillId && s.@using);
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

    // 个体值改造: 没锁定的各项 (类型 1..6) 重新随机为 0..31, 锁定的不变, 改造次数加一; 花费按规则 ivReset, 锁定太多项回 ErrSC
    private void ResetAbilities(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        CardResetIndividualAbilityCS cs = Req<CardResetIndividualAbilityCS>(cmd);
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == cs.cardId);
        List<IvResetRule> rules = m_state.Rule<List<IvResetRule>>("ivReset");
        IvResetRule rule = rules[Math.Min(card == null ? 0 : card.individualAbilityResetTimes, rules.Count - 1)];
        if (card == null || cs.lockAttrs.Count > rule.lockCost.Count)
        {
            rsp.Error(ProtocolId.E_CHARACTER_RESET_1410, card == null ? "没有这只精灵" : "不能锁定这么多项");
            return;
        }
        List<ItemMsg> cost = new List<ItemMsg>(rule.cost);
        if (cs.lockAttrs.Count > 0)
        {
            cost.AddRange(rule.lockCost[cs.lockAttrs.Count - 1]);
        }
        if (!CanPay(player, cost, ProtocolId.E_CHARACTER_RESET_1410, rsp))
        {
            return;
        }
        List<Ability> abilities = new List<Ability>();
        for (int type = 1; type <= 6; type++)
        {
            Ability old = card.individualAbility.Find(a => a.type == type);
            abilities.Add(new Ability { type = type, value = cs.lockAttrs.Contains(type) && old != null ? old.value : m_random.Next(32) });
        }
        card.individualAbility = abilities;
        card.individualAbilityResetTimes++;
        player.Put(cards);
        rsp.Add(ProtocolId.E_CHARACTER_RESET_1410, new CardResetIndividualAbilitySC());
        PushCardChange(player, card, cost, rsp);
    }

    // 个体值备份: 当前的个体值成为精灵唯一的一份备份 (individualAbilitiesHistory), 不花费
    private void BackupAbilities(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == Req<BackupIndividualAbilitiesCS>(cmd).cardId);
        if (card == null)
        {
            rsp.Error(ProtocolId.E_COPY_ABILITY_1426, "没有这只精灵");
            return;
        }
        AbilitiesHistory backup = new AbilitiesHistory();
        backup.ability.AddRange(card.individualAbility);
        card.individualAbilitiesHistory = new List<AbilitiesHistory> { backup };
        player.Put(cards);
        rsp.Add(ProtocolId.E_COPY_ABILITY_1426, new BackupIndividualAbilitiesSC());
        PushCardChange(player, card, new List<ItemMsg>(), rsp);
    }

    // 个体值还原: 备份的个体值成为当前的 (备份留着); 没有备份回 ErrSC
    private void RestoreAbilities(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        GetCardsSC cards = player.Get<GetCardsSC>();
        Card card = cards.cards.Find(c => c.id == Req<RestoreIndividualAbilitiesCS>(cmd).cardId);
        if (card == null || card.individualAbilitiesHistory.Count == 0)
        {
            rsp.Error(ProtocolId.E_RESTORE_ABILITY_1427, card == null ? "没有这只精灵" : "还没有备份");
            return;
        }
        card.individualAbility = new List<Ability>(card.individualAbilitiesHistory[0].ability);
        player.Put(cards);
        rsp.Add(ProtocolId.E_RESTORE_ABILITY_1427, new RestoreIndividualAbilitiesSC());
        PushCardChange(player, card, new List<ItemMsg>(), rsp);
    }

    // 羁绊技能升级: 玩家有这个羁绊, 技能等级低于训练家等级且未到顶 (规则 fetterUpgradeCost 的行数); 花费按当前等级取一行, 推送扣除与升级后的羁绊 (1431)
    private void UpgradeFetter(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int groupId = Req<UpCombineSkillCS>(cmd).groupId;
        List<List<ItemMsg>> costs = m_state.Rule<List<List<ItemMsg>>>("fetterUpgradeCost");
        CombineSkillInfosSC fetters = player.Get<CombineSkillInfosSC>();
        CombineSkillInfo fetter = fetters.csinfos.Find(f => f.groupId == groupId);
        if (fetter == null || fetter.level >= player.Get<PlayerSC>().level || fetter.level >= costs.Count)
        {
            rsp.Error(ProtocolId.E_UPGRADE_COMBINE_SKILL_1432, fetter == null ? "还没有这个羁绊" : "羁绊技能等级已满");
            return;
        }
        List<ItemMsg> cost = costs[fetter.level - 1];
        if (!CanPay(player, cost, ProtocolId.E_UPGRADE_COMBINE_SKILL_1432, rsp))
        {
            return;
        }
        fetter.level++;
        player.Put(fetters);
        CombineSkillInfosSC changed = new CombineSkillInfosSC();
        changed.csinfos.Add(fetter);
        rsp.Add(ProtocolId.E_UPGRADE_COMBINE_SKILL_1432, null);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(cost.ConvertAll(i => KKServerPlayer.Item(i.itemId, -i.itemCount))));
        rsp.Add(ProtocolId.E_FETTER_INTIMACY_1431, changed);
    }

    // 精灵恢复: 所列精灵回满血 (MaxHp), 上阵技能回满 PP (规则 skillPp), 清除异常状态; 客户端自己算同样的满值, 不推送精灵
    // 在有精灵中心的城镇里免费且不计数; 别处先用今天的免费次数, 用完后按价付钻石用额外次数, 都用完回 ErrSC; 计数推送 1400
    private void HealCards(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        CardResumeCS cs = Req<CardResumeCS>(cmd);
        GetCardsSC cards = player.Get<GetCardsSC>();
        List<Card> healed = cards.cards.FindAll(c => cs.cardId.Contains(c.id));
        if (healed.Count != cs.cardId.Count)
        {
            rsp.Error(ProtocolId.E_PET_RECOVER_1422, "没有这只精灵");
            return;
        }
        RecoverRule rule = m_state.Rule<RecoverRule>("petRecover");
        CardDataSC times = player.Get<CardDataSC>();
        bool counted = !rule.centreAreas.Contains(player.Get<SceneSC>().sceneId);
        int[] vipTimes = rule.times[Math.Min(player.Get<GetVipInfoSC>().vipLv, rule.times.Count - 1)];
        int extra = times.resumeTimes - vipTimes[0];
        List<ItemMsg> cost = new List<ItemMsg>();
        if (counted && extra >= 0)
        {
            if (extra >= vipTimes[1] || extra >= rule.prices.Count)
            {
                rsp.Error(ProtocolId.E_PET_RECOVER_1422, "今天的恢复次数已用完");
                return;
            }
            cost.Add(KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, rule.prices[extra]));
            if (!CanPay(player, cost, ProtocolId.E_PET_RECOVER_1422, rsp))
            {
                return;
            }
        }
        Dictionary<string, int> pp = m_state.Rule<Dictionary<string, int>>("skillPp");
        foreach (Card card in healed)
        {
            card.hp = MaxHp(card);
            card.buff.Clear();
            card.skills.FindAll(s => s.@using && pp.ContainsKey(s.skillId.ToString())).ForEach(s => s.pp = pp[s.skillId.ToString()]);
        }
        player.Put(cards);
        rsp.Add(ProtocolId.E_PET_RECOVER_1422, new CardResumeSC());
        if (cost.Count > 0)
        {
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(cost.ConvertAll(i => KKServerPlayer.Item(i.itemId, -i.itemCount))));
        }
        if (counted)
        {
            times.resumeTimes++;
            player.Put(times);
            rsp.Add(ProtocolId.E_CHARACTER_DATA_1400, times);
        }
    }

    // 满血, 与客户端 KKCharacterDataMgr.GetCharacterAbility 同一算法 (单精度):
    // (基础生命 * (品质系数 + 星级系数) + 个体值 (v + v^6 / 8.875037e8 * 300) + 2 * 努力值) * 等级 * 0.01 + 100 + 等级 * 10
    private int MaxHp(Card card)
    {
        PetHpRule rule = m_state.Rule<PetHpRule>("petHp");
        Ability iv = card.individualAbility.Find(a => a.type == 1);
        Ability hard = card.hardAbility.Find(a => a.type == 1);
        float personal = iv == null ? 0 : iv.value;
        personal += (float)Math.Pow(personal, 6) / 8.875037e8f * 300;
        int baseHp = rule.baseHp[card.cardId.ToString()];
        float hp = (baseHp * (rule.quality[card.quality] + rule.star[card.star - 1]) + personal + (hard == null ? 0 : hard.value) * 2) * card.level * 0.01f + 100 + card.level * 10;
        return (int)hp;
    }
}
