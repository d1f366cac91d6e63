// 游戏服务器替身 (非原服务器): 以 NPC 为目标 (targetId) 的主线任务: 拜访该 NPC (2010) 或打赢它的战斗 (1203) 即达成
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private void RegisterTasks()
    {
        m_handlers[ProtocolId.E_VisitNPCCS_2010] = (a, p, cmd, rsp) => ReachTaskTarget(p, Req<VisitNPCCS>(cmd).npcId, rsp);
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
