// 游戏服务器替身 (非原服务器): 精灵中心的精灵培训 (1682): 开始训练把精灵放进一个训练位, 结束训练把它领回, 结算把训练位攒下的经验交给精灵;
// 训练位在状态的 GetTrainingsSC; 回包是改动后的全部训练位, 结算时再推送升级后的精灵 (1401)
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private void RegisterElfCenter()
    {
        m_handlers[ProtocolId.E_ELF_CENTER_1682] = TrainPet;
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
}
