// 游戏服务器替身 (非原服务器): 掠夺战 (开始与结算), 四天王挑战 (挑战天王的关卡时收门票), 关卡扫荡与冠军之路的请求处理
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    // 四天王规则 (规则 eliteFourRaid)
    private class EliteFourRule
    {
        public List<int> npcs = new List<int>();
        public List<int> prices = new List<int>();
    }

    private void RegisterRaid()
    {
        m_handlers[ProtocolId.E_START_PLUNDER_MSG_1623] = StartPlunder;
        m_handlers[ProtocolId.E_END_PLUNDER_1624] = EndPlunder;
        m_handlers[ProtocolId.E_START_SWEEP_MSG_1213] = StartWipe;
        m_handlers[ProtocolId.E_CHAMPION_INFO_2501] = (a, p, cmd, rsp) => rsp.Add(ProtocolId.E_CHAMPION_INFO_2501, Champion(p));
        m_handlers[ProtocolId.E_CHAMPION_BATTLE_START_2502] = StartChampionBattle;
        m_handlers[ProtocolId.E_CHAMPION_BATTLE_END_2503] = EndChampionBattle;
        m_handlers[ProtocolId.E_CHAMPION_RESET_FORMATION_2507] = UpdateChampionFormation;
        // 挑战天王也是开始关卡 (1202), 先收门票
        Handler startLevel = m_handlers[ProtocolId.E_START_BATTLE_1202];
        m_handlers[ProtocolId.E_START_BATTLE_1202] = (a, p, cmd, rsp) =>
        {
            if (StartEliteFour(p, Req<StartLevelCS>(cmd).levelId, rsp))
            {
                startLevel(a, p, cmd, rsp);
            }
        };
    }

    // 挑战天王: 天王今天不开放, 次数用完或钻石不够回 ErrSC; 否则扣下今天第 n 次的钻石, 次数加一, 推送新的四天王数据。不是天王时照常开始
    private bool StartEliteFour(KKServerPlayer player, int npcId, KKReplyList rsp)
    {
        EliteFourRule rule = m_state.Rule<EliteFourRule>("eliteFourRaid");
        int king = rule == null ? -1 : rule.npcs.IndexOf(npcId);
        if (king < 0)
        {
            return true;
        }
        GetDragonRaidInfoSC raid = player.Get<GetDragonRaidInfoSC>();
        if (!raid.openingIds.Contains(king + 1))
        {
            rsp.Error(ProtocolId.E_START_BATTLE_1202, "这位天王今天不接受挑战");
            return false;
        }
        if (raid.battleNum >= rule.prices.Count)
        {
            rsp.Error(ProtocolId.E_START_BATTLE_1202, "今日挑战次数已用完");
            return false;
        }
        int price = rule.prices[raid.battleNum];
        if (player.CountItem(KKServerPlayer.CST_CRYSTAL) < price)
        {
            rsp.Error(ProtocolId.E_START_BATTLE_1202, "钻石不足");
            return false;
        }
        raid.battleNum++;
        player.Put(raid);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -price) }));
        rsp.Add(ProtocolId.E_RECHARGE_ACTIVITY_MSG_1241, raid);
        return true;
    }

    // 开始掠夺: 次数用完, 对手不在列表里或已被掠夺过回 ErrSC; 记下对手
    private void StartPlunder(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        StartPlunderCS cs = Req<StartPlunderCS>(cmd);
        PlunderTarget target = player.Get<PlunderTargetsSC>().targets.Find(t => t.id == cs.targetId);
        if (player.Get<PlunderInfoSC>().remainingPlunderTimes <= 0)
        {
            rsp.Error(ProtocolId.E_START_PLUNDER_MSG_1623, "今日掠夺次数已用完");
            return;
        }
        if (target == null || target.isPlundered)
        {
            rsp.Error(ProtocolId.E_START_PLUNDER_MSG_1623, "这个对手已经掠夺过了");
            return;
        }
        player.Put(cs);
        rsp.Add(ProtocolId.E_START_PLUNDER_MSG_1623, null);
    }

    // 掠夺结算: 用掉一次 (开始恢复计时), 胜利时对手记为已掠夺, 得到他的金币与矿石, 连胜加一; 失败连胜清零
    private void EndPlunder(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        EndPlunderCS cs = Req<EndPlunderCS>(cmd);
        PlunderInfoSC info = player.Get<PlunderInfoSC>();
        info.remainingPlunderTimes = Math.Max(0, info.remainingPlunderTimes - 1);
        info.remainingRecoverTime = m_state.Rule<int>("plunderRecoverTime");
        info.plunderTimes++;
        info.winTimes += cs.isWin ? 1 : 0;
        info.winStreak = cs.isWin ? info.winStreak + 1 : 0;
        player.Put(info);

        PlunderTargetsSC targets = player.Get<PlunderTargetsSC>();
        PlunderTarget target = targets.targets.Find(t => t.id == player.Get<StartPlunderCS>().targetId);
        rsp.Add(ProtocolId.E_END_PLUNDER_1624, new EndPlunderSC());
        if (cs.isWin && target != null)
        {
            target.isPlundered = true;
            player.Put(targets);
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(target.reward, 1));
        }
        player.Put(new StartPlunderCS());
    }

    // 扫荡: 没通关的关卡或体力不够 n 次回 ErrSC; 每次扣关卡的体力, 得关卡的奖励, 记一次挑战; 回包为每次的奖励, 再推送扫荡次数
    private void StartWipe(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        StartWipeCS cs = Req<StartWipeCS>(cmd);
        int n = Math.Max(1, cs.n);
        GetChaptersSC chapters = player.Get<GetChaptersSC>();
        Level level = chapters.levels.Find(l => l.id == cs.levelId);
        LevelRule rule = GetLevelRule(cs.levelId);
        GetActionPowerSC ap = player.Get<GetActionPowerSC>();
        if (level == null || !level.passed)
        {
            rsp.Error(ProtocolId.E_START_SWEEP_MSG_1213, "通关后才能扫荡");
            return;
        }
        if (ap.power < rule.apCost * n)
        {
            rsp.Error(ProtocolId.E_START_SWEEP_MSG_1213, "体力不足");
            return;
        }
        ap.power -= rule.apCost * n;
        player.Put(ap);
        level.attackTimes += n;
        player.Put(chapters);
        WipeInfoSC wipe = player.Get<WipeInfoSC>();
        wipe.wipeTimes += n;
        player.Put(wipe);

        StartWipeSC sc = new StartWipeSC();
        for (int i = 0; i < n; i++)
        {
            WipeResult result = new WipeResult();
            result.reward.AddRange(rule.reward);
            sc.wipeResults.Add(result);
        }
        rsp.Add(ProtocolId.E_START_SWEEP_MSG_1213, sc);
        rsp.Add(ProtocolId.E_GET_SWEEP_MSG_1212, wipe);
        rsp.Add(ProtocolId.E_GET_AP_DATA_9101, ap);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(rule.reward.ConvertAll(r => KKServerPlayer.Item(r.itemId, r.itemCount * n)), 1));
    }

    // 冠军之路: 第一次进入时出战的精灵取自玩家的精灵, 阵容取自 PVE 阵容; 当前的对手是下一个没打败的
    private GetChampionInfoSC Champion(KKServerPlayer player)
    {
        GetChampionInfoSC info = player.Get<GetChampionInfoSC>();
        if (info.alivePet.Count == 0)
        {
            info.alivePet.AddRange(player.Get<GetCardsSC>().cards);
            info.formation = player.Get<GetFormationsSC>().formations.Find(f => f.type == 1);
        }
        info.tartget = info.lastPassId < info.tartgets.targets.Count ? info.tartgets.targets[info.lastPassId] : null;
        player.Put(info);
        return info;
    }

    // 挑战冠军之路的对手: 只能挑战下一个没打败的, 出战的精灵要还能战斗
    private void StartChampionBattle(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        EnterChampionBattleCS cs = Req<EnterChampionBattleCS>(cmd);
        GetChampionInfoSC info = Champion(player);
        if (cs.enterId != info.lastPassId || info.tartget == null)
        {
            rsp.Error(ProtocolId.E_CHAMPION_BATTLE_START_2502, "请先打败前面的挑战者");
            return;
        }
        if (!info.alivePet.Exists(c => cs.petIs.Contains(c.id) && c.hp > 0))
        {
            rsp.Error(ProtocolId.E_CHAMPION_BATTLE_START_2502, "你的精灵都已经无法战斗了");
            return;
        }
        rsp.Add(ProtocolId.E_CHAMPION_BATTLE_START_2502, null);
    }

    // 冠军之路结算: 出战精灵的血量按回报的写回 (倒下的不回复), 胜利时打败的个数加一, 对手换成下一个
    private void EndChampionBattle(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        EndChampionBattleCS cs = Req<EndChampionBattleCS>(cmd);
        GetChampionInfoSC info = Champion(player);
        foreach (Card state in cs.myPetState)
        {
            Card pet = info.alivePet.Find(c => c.id == state.id);
            if (pet != null)
            {
                pet.hp = state.hp;
            }
        }
        info.lastPassId += cs.isWin ? 1 : 0;
        player.Put(info);
        rsp.Add(ProtocolId.E_CHAMPION_BATTLE_END_2503, Champion(player));
    }

    // 冠军之路的出战阵容
    private void UpdateChampionFormation(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        GetChampionInfoSC info = Champion(player);
        info.formation = Req<UpdateMyChampionFormationCS>(cmd).formation;
        player.Put(info);
        UpdateMyChampionFormationSC sc = new UpdateMyChampionFormationSC();
        sc.formation = info.formation;
        rsp.Add(ProtocolId.E_CHAMPION_RESET_FORMATION_2507, sc);
    }
}
