// 游戏服务器替身 (非原服务器): 战斗的请求处理 (关卡开始与结算, 捕捉, 竞技场挑战与结算)
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    // 竞技场结算规则 (规则 arenaResult)
    private class ArenaRule
    {
        public int loseScore;
        public int winHonor;
        public int loseHonor;
        public int cooldown;
    }

    // 关卡规则 (规则 levels, 按关卡 id): 消耗的体力与通关奖励
    private class LevelRule
    {
        public int apCost;
        public List<ItemMsg> reward = new List<ItemMsg>();
    }

    private const int CST_HONOR = 100000008;

    private Random m_random = new Random();

    private void RegisterBattle()
    {
        m_handlers[ProtocolId.E_START_BATTLE_1202] = StartLevel;
        m_handlers[ProtocolId.E_BATTLE_RESULT_1203] = PassLevel;
        m_handlers[ProtocolId.E_CATCH_PET_2006] = CatchPet;
        m_handlers[ProtocolId.E_RECHARGE_ARENAS_MSG_1603] = StartChallenge;
        m_handlers[ProtocolId.E_RECHARGE_ARENAS_MSG_1604] = EndChallenge;
    }

    private LevelRule GetLevelRule(int levelId)
    {
        LevelRule rule;
        Dictionary<string, LevelRule> rules = m_state.Rule<Dictionary<string, LevelRule>>("levels");
        return rules != null && rules.TryGetValue(levelId.ToString(), out rule) ? rule : new LevelRule();
    }

    // 开始关卡: 体力不足回 ErrSC; 记下正在打的关卡, 回包带上本关奖励 (客户端分给各个敌人掉落)
    private void StartLevel(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        StartLevelCS cs = Req<StartLevelCS>(cmd);
        LevelRule rule = GetLevelRule(cs.levelId);
        GetActionPowerSC ap = player.Get<GetActionPowerSC>();
        if (ap.power < rule.apCost)
        {
            rsp.Error(ProtocolId.E_START_BATTLE_1202, "体力不足");
            return;
        }
        player.Put(cs);
        StartLevelSC sc = new StartLevelSC();
        sc.reward.AddRange(rule.reward);
        rsp.Add(ProtocolId.E_START_BATTLE_1202, sc);
    }

    // 关卡 (与野外战斗) 结算: remainCardNum 为阵亡的精灵数, -1 为失败 (或逃跑); 胜利按阵亡数给星 (0 个 3 星, 1 个 2 星, 更多 1 星),
    // 有开始的关卡时记下它的星级, 扣体力, 发奖励; 精灵的血量, 等级与经验按回报的写回
    private void PassLevel(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        PassLevelCS cs = Req<PassLevelCS>(cmd);
        StartLevelCS start = player.Get<StartLevelCS>();
        bool win = cs.remainCardNum >= 0;
        PassLevelSC sc = new PassLevelSC();
        sc.score = win ? Math.Max(1, 3 - cs.remainCardNum) : 0;

        if (start.levelId != 0)
        {
            GetChaptersSC chapters = player.Get<GetChaptersSC>();
            Level level = chapters.levels.Find(l => l.id == start.levelId);
            if (level == null)
            {
                level = new Level();
                level.id = start.levelId;
                chapters.levels.Add(level);
            }
            level.attackTimes++;
            level.passed |= win;
            level.star = Math.Max(level.star, sc.score);
            player.Put(chapters);
            player.Put(new StartLevelCS());
        }

        GetCardsSC cards = player.Get<GetCardsSC>();
        foreach (CurrCard curr in cs.currCard)
        {
            Card card = cards.cards.Find(c => c.id == curr.cardId);
            if (card != null)
            {
                card.hp = curr.hp;
                card.level = Math.Max(card.level, curr.level);
                card.exp = curr.exp;
            }
        }
        player.Put(cards);
        // 战斗中用掉的背包道具: num 为用后背包里剩下的数量 (携带的树果 cardId 不为 0, 不在背包里); 客户端已自己扣过, 不推送
        player.AddItems(cs.usedItem.FindAll(u => u.cardId == 0 && player.CountItem(u.itemId) > u.num)
            .ConvertAll(u => KKServerPlayer.Item(u.itemId, u.num - player.CountItem(u.itemId))));
        rsp.Add(ProtocolId.E_BATTLE_RESULT_1203, sc);
        if (win && start.levelId != 0)
        {
            ReachTaskTarget(player, start.levelId, rsp);
        }

        LevelRule rule = GetLevelRule(start.levelId);
        if (win && rule.apCost > 0)
        {
            GetActionPowerSC ap = player.Get<GetActionPowerSC>();
            ap.power = Math.Max(0, ap.power - rule.apCost);
            player.Put(ap);
            rsp.Add(ProtocolId.E_GET_AP_DATA_9101, ap);
        }
        if (win && rule.reward.Count > 0)
        {
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(rule.reward, 1));
        }
    }

    // 捕捉: 球不够回 ErrSC; 球用掉一个; 几率为球的捕获率 (规则 catchBalls), 对手带着异常状态时乘 1.5;
    // 抓到时遇到的精灵以回报的血量进精灵列表, 推送新的精灵列表
    private void CatchPet(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        CatchPetCS cs = Req<CatchPetCS>(cmd);
        if (player.CountItem(cs.itemId) <= 0)
        {
            rsp.Error(ProtocolId.E_CATCH_PET_2006, "没有这种精灵球");
            return;
        }
        double rate;
        m_state.Rule<Dictionary<string, double>>("catchBalls").TryGetValue(cs.itemId.ToString(), out rate);
        CatchPetSC sc = new CatchPetSC();
        sc.catchRs = m_random.NextDouble() < rate * (cs.buff.Count > 0 ? 1.5 : 1.0);
        if (sc.catchRs)
        {
            Enemy enemy = player.Get<EnemyAppearedSC>().enemy.Find(e => e.petId == cs.petId) ?? new Enemy();
            GetCardsSC cards = player.Get<GetCardsSC>();
            Card card = new Card();
            card.id = m_state.NextId();
            card.cardId = cs.petId;
            card.level = Math.Max(1, enemy.level);
            card.quality = Math.Max(1, enemy.quality);
            card.star = Math.Max(1, enemy.star);
            card.gender = enemy.gender;
            card.personalityId = enemy.personalityId;
            card.hp = cs.hp;
            cards.cards.Add(card);
            player.Put(cards);
            sc.cardId = card.id;
            rsp.Add(ProtocolId.E_CATCH_PET_2006, sc);
            rsp.Add(ProtocolId.E_GET_CHARACTER_LIST_1401, cards);
            PushBadgeProgress(player, rsp);
        }
        else
        {
            rsp.Add(ProtocolId.E_CATCH_PET_2006, sc);
        }
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(cs.itemId, -1) }, 1));
    }

    // 竞技场挑战: 次数用完回 ErrSC, 对手不在挑战列表里回 ErrSC; 记下对手
    private void StartChallenge(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        StartChallengeCS cs = Req<StartChallengeCS>(cmd);
        if (player.Get<ArenaInfoSC>().remainingChallengeTimes <= 0)
        {
            rsp.Error(ProtocolId.E_RECHARGE_ARENAS_MSG_1603, "今日挑战次数已用完");
            return;
        }
        if (!player.Get<ChallengeTargetsSC>().targets.Exists(t => t.id == cs.targetId))
        {
            rsp.Error(ProtocolId.E_RECHARGE_ARENAS_MSG_1603, "对手已不在挑战列表中");
            return;
        }
        player.Put(cs);
        rsp.Add(ProtocolId.E_RECHARGE_ARENAS_MSG_1603, null);
    }

    // 挑战结算: 用掉一次挑战 (开始挑战冷却), 胜利加对手的 winAddScore, 失败扣积分 (不低于 0), 胜负各得荣誉; 回包为结算后的积分, 段位与荣誉总数
    private void EndChallenge(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        EndChallengeCS cs = Req<EndChallengeCS>(cmd);
        ChallengeTarget target = player.Get<ChallengeTargetsSC>().targets.Find(t => t.id == player.Get<StartChallengeCS>().targetId);
        ArenaRule rule = m_state.Rule<ArenaRule>("arenaResult");
        ArenaInfoSC arena = player.Get<ArenaInfoSC>();
        int before = arena.arenaScore;
        arena.remainingChallengeTimes = Math.Max(0, arena.remainingChallengeTimes - 1);
        arena.remainingChallengeTime = rule.cooldown;
        arena.arenaScore = cs.isWin ? arena.arenaScore + (target == null ? 0 : target.winAddScore) : Math.Max(0, arena.arenaScore - rule.loseScore);
        player.Put(arena);

        int honor = cs.isWin ? rule.winHonor : rule.loseHonor;
        UpdataItemMsgSC update = player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(CST_HONOR, honor) }, 1);
        EndChallengeSC sc = new EndChallengeSC();
        sc.score = arena.arenaScore;
        sc.level = arena.arenaLevel;
        sc.glory = player.CountItem(CST_HONOR);
        rsp.Add(ProtocolId.E_RECHARGE_ARENAS_MSG_1604, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, update);

        //战报: 这次挑战排在最前, 积分记挑战前的 (客户端显示积分加变化)
        PlayerSC me = player.Get<PlayerSC>();
        BattleRecord record = new BattleRecord { attackerId = me.id, attackerName = me.name, attackerLevel = me.level, attackerIconUrl = me.iconId, isAttackerWin = cs.isWin, score = before };
        if (target != null)
        {
            record.defenderId = target.playerId;
            record.defenderName = target.name;
            record.defenderLevel = target.level;
            record.defenderIconUrl = target.iconUrl;
            record.defenderVipLevel = target.vipLevel;
            record.addScore = cs.isWin ? target.winAddScore : -rule.loseScore;
        }
        BattleRecordsSC records = player.Get<BattleRecordsSC>();
        records.records.Insert(0, record);
        player.Put(records);
    }
}
