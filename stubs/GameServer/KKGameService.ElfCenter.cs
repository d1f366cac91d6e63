// 游戏服务器替身 (非原服务器): 精灵中心的精灵培训 (1682): 开始训练把精灵放进一个训练位, 结束训练把它领回; 训练位在状态的 GetTrainingsSC
// 回包是改动后的全部训练位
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
        rsp.Add(ProtocolId.E_ELF_CENTER_1682, trainings);
    }
}
