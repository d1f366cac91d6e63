// 游戏服务器替身 (非原服务器): 新手引导的记录 (完成的引导 6604, 关键步骤 6605, 步骤日志 6606), 登录时由 6603 推回给客户端;
// 训练家升级与随之开放的系统 (6702)
using System.Collections.Generic;
using System.Reflection;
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

    // 训练家升级: 背包里的训练家经验 (当前等级内的经验) 够升级时升级 (规则 playerLevelExp, 同 userData.pb), 客户端按同一张表自己升级;
    // 升到系统的开放等级时开放它 (规则 moduleOpenLevels: GetModuleInfoSC 的字段 -> [模块 id, 等级], 0 为已开放) 并推送 6702
    private void PlayerLevelUp(KKServerPlayer player, KKReplyList rsp)
    {
        List<int> levelExp = m_state.Rule<List<int>>("playerLevelExp");
        PlayerSC info = player.Get<PlayerSC>();
        int exp = player.CountItem(KKServerPlayer.CST_PLAYER_EXP);
        int level = info.level;
        while (level < levelExp.Count && exp >= levelExp[level - 1])
        {
            exp -= levelExp[level - 1];
            level++;
        }
        if (level == info.level)
        {
            return;
        }
        player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_PLAYER_EXP, exp - player.CountItem(KKServerPlayer.CST_PLAYER_EXP)) });
        info.level = level;
        player.Put(info);

        GetModuleInfoSC modules = player.Get<GetModuleInfoSC>();
        OpenModuleSC open = new OpenModuleSC();
        foreach (KeyValuePair<string, int[]> module in m_state.Rule<Dictionary<string, int[]>>("moduleOpenLevels"))
        {
            FieldInfo field = typeof(GetModuleInfoSC).GetField(module.Key);
            if (module.Value[1] <= level && (int)field.GetValue(modules) != 0)
            {
                field.SetValue(modules, 0);
                open.moduleId.Add(module.Value[0]);
            }
        }
        if (open.moduleId.Count > 0)
        {
            player.Put(modules);
            rsp.Add(ProtocolId.E_OPEN_MODULE_MSG_6702, open);
        }
    }
}
