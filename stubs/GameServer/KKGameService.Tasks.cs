// 游戏服务器替身 (非原服务器): 以 NPC 为目标 (targetId) 的主线任务: 拜访该 NPC (2010) 或打赢它的战斗 (1203) 即达成;
// 每日宝箱 (8004), 成就点奖励 (8005), 悬赏任务的领奖 (8007) 与快速完成 (8009), 规则取自 state.json 的 m_rules
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    // 每日宝箱: 要提交的每日任务数, 第 n 个宝箱的奖励
    private class DailyChestRule
    {
        public int count;
        public List<List<ItemMsg>> rewards = new List<List<ItemMsg>>();
    }

    // 成就点奖励的一档: 要的成就点, 奖励
    private class AchievementRewardRule
    {
        public int points;
        public List<ItemMsg> items = new List<ItemMsg>();
    }

    private void RegisterTasks()
    {
        m_handlers[ProtocolId.E_VisitNPCCS_2010] = (a, p, cmd, rsp) => ReachTaskTarget(p, Req<VisitNPCCS>(cmd).npcId, rsp);
        m_handlers[ProtocolId.E_GET_AWARD_TOTLALTASK_8004] = ClaimDailyChest;
        m_handlers[ProtocolId.E_GET_AWARD_TOTLALACH_8005] = ClaimAchievementReward;
        m_handlers[ProtocolId.E_FINISH_REWARD_TASK_8007] = (a, p, cmd, rsp) => FinishBounty(p, false, ProtocolId.E_FINISH_REWARD_TASK_8007, rsp);
        m_handlers[ProtocolId.E_QUICK_FINISH_TASK_8009] = (a, p, cmd, rsp) => FinishBounty(p, true, ProtocolId.E_QUICK_FINISH_TASK_8009, rsp);
    }

    // 每日宝箱: 今天提交的每日任务满规则 dailyChest 的数目时领第 taskIndex 个宝箱的奖励 (之后的都按最后一个), 计数从头开始
    private void ClaimDailyChest(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        DailyChestRule rule = m_state.Rule<DailyChestRule>("dailyChest");
        GetTaskListSC tasks = player.Get<GetTaskListSC>();
        if (tasks.taskCount < rule.count)
        {
            rsp.Error(ProtocolId.E_GET_AWARD_TOTLALTASK_8004, "完成的每日任务还不够");
            return;
        }
        List<ItemMsg> items = rule.rewards[Math.Min(tasks.taskIndex, rule.rewards.Count - 1)];
        tasks.taskCount = 0;
        tasks.taskIndex++;
        player.Put(tasks);
        GetTaskTotalAwardSC sc = new GetTaskTotalAwardSC();
        sc.taskCount = tasks.taskCount;
        rsp.Add(ProtocolId.E_GET_AWARD_TOTLALTASK_8004, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(items));
        rsp.Add(ProtocolId.E_UPDATE_TASKLIST_8003, tasks);
    }

    // 成就点奖励: 成就点够规则 achievementRewards 第 achIndex 档时领这一档, 接着是下一档; 领完最后一档后不再能领
    private void ClaimAchievementReward(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        List<AchievementRewardRule> rules = m_state.Rule<List<AchievementRewardRule>>("achievementRewards");
        GetTaskListSC tasks = player.Get<GetTaskListSC>();
        if (tasks.achIndex >= rules.Count || tasks.achCount < rules[tasks.achIndex].points)
        {
            rsp.Error(ProtocolId.E_GET_AWARD_TOTLALACH_8005, tasks.achIndex >= rules.Count ? "成就奖励已全部领取" : "成就点不够");
            return;
        }
        List<ItemMsg> items = rules[tasks.achIndex].items;
        tasks.achIndex++;
        player.Put(tasks);
        GetAchTotalAwardSC sc = new GetAchTotalAwardSC();
        sc.achCount = tasks.achCount;
        sc.achIndex = tasks.achIndex;
        rsp.Add(ProtocolId.E_GET_AWARD_TOTLALACH_8005, sc);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(items));
    }

    // 悬赏任务: 领奖 (8007) 交掉一个已达成的, 快速完成 (8009) 花钻石 (规则 bountyQuickFinish, 按今天第几个) 交掉一个进行中的;
    // 交掉的任务不再列出, 奖励同任务奖励 (规则 taskRewards), 今天完成的悬赏数加一
    private void FinishBounty(KKServerPlayer player, bool quick, ProtocolId msgType, KKReplyList rsp)
    {
        GetTaskListSC tasks = player.Get<GetTaskListSC>();
        TaskData task = tasks.taskList.Find(t => t.type == 4 && t.state == 0 && (t.progress >= t.target) != quick);
        List<int> prices = m_state.Rule<List<int>>("bountyQuickFinish");
        int price = quick ? prices[Math.Min(tasks.optionalCount, prices.Count - 1)] : 0;
        if (task == null || player.CountItem(KKServerPlayer.CST_CRYSTAL) < price)
        {
            rsp.Error(msgType, task == null ? (quick ? "没有进行中的悬赏任务" : "没有完成的悬赏任务") : "钻石不足");
            return;
        }
        task.state = 1;
        tasks.optionalCount++;
        player.Put(tasks);
        List<ItemMsg> changes = new List<ItemMsg>();
        List<ItemMsg> rewards;
        if (m_state.Rule<Dictionary<string, List<ItemMsg>>>("taskRewards").TryGetValue(task.taskId.ToString(), out rewards))
        {
            changes.AddRange(rewards);
        }
        if (price > 0)
        {
            changes.Add(KKServerPlayer.Item(KKServerPlayer.CST_CRYSTAL, -price));
        }
        rsp.Add(msgType, new CompleteOptionalTaskSC());
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(changes, 1));
        rsp.Add(ProtocolId.E_UPDATE_TASKLIST_8003, tasks);
    }

    // 未提交的主线任务目标是这个 NPC 时记为达成, 推送更新后的任务列表 (8003)
    private void ReachTaskTarget(KKServerPlayer player, int npcId, KKReplyList rsp)
    {
        GetTaskListSC tasks = player.Get<GetTaskListSC>();
        List<TaskData> reached = tasks.taskList.FindAll(t => t.type == 1 && t.state == 0 && t.targetId == npcId && t.progress < t.target);
        if (reached.Count == 0)
        {
            return;
        }
        reached.ForEach(t => t.progress = t.target);
        player.Put(tasks);
        rsp.Add(ProtocolId.E_UPDATE_TASKLIST_8003, tasks);
    }
}
