// 游戏服务器替身 (非原服务器): 新手引导的记录 (完成的引导 6604, 关键步骤 6605, 步骤日志 6606), 登录时由 6603 推回给客户端
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private void RegisterGuideHandlers()
    {
        m_handlers[ProtocolId.E_COMLETED_GUIDE_6604] = CompleteGuide;
        m_handlers[ProtocolId.E_RECORD_GUIDE_STEP_6605] = (a, p, cmd, rsp) =>
        {
            int stepId = Req<GuideStepCompleteCS>(cmd).stepId;
            GuideInfoSC guide = p.Get<GuideInfoSC>();
            if (!guide.setpIds.Contains(stepId))
            {
                guide.setpIds.Add(stepId);
                p.Put(guide);
            }
            rsp.Add(ProtocolId.E_RECORD_GUIDE_STEP_6605, null);
        };
        m_handlers[ProtocolId.E_RECORD_GUIDE_STEP_6606] = (a, p, cmd, rsp) => rsp.Add(ProtocolId.E_RECORD_GUIDE_STEP_6606, null);
    }

    // 完成一个引导; 引导 id 为 -1 时玩家跳过了全部引导
    private void CompleteGuide(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int guideId = Req<GuideCompleteCS>(cmd).guideId;
        GuideInfoSC guide = player.Get<GuideInfoSC>();
        if (guideId == -1)
        {
            guide.skipGuide = true;
        }
        else if (!guide.guideIds.Contains(guideId))
        {
            guide.guideIds.Add(guideId);
        }
        player.Put(guide);
        rsp.Add(ProtocolId.E_COMLETED_GUIDE_6604, null);
    }
}
