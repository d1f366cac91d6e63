// 游戏服务器替身 (非原服务器): 掠夺战的请求处理 (开始与结算)
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private void RegisterRaid()
    {
        m_handlers[ProtocolId.E_START_PLUNDER_MSG_1623] = StartPlunder;
        m_handlers[ProtocolId.E_END_PLUNDER_1624] = EndPlunder;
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
}
