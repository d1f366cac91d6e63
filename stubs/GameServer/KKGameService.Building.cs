// 游戏服务器替身 (非原服务器): 城里的建筑: 矿场收矿 (1162: 储矿进背包), 训练营的训练 (1131 列表, 1132 开始训练)
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private const int CST_TRAINING_SCHOOL = 10000001;

    private void RegisterBuilding()
    {
        m_handlers[ProtocolId.E_RECEIVE_MINERAL_1162] = ReceiveMineral;
        m_handlers[ProtocolId.E_GET_TRAINING_MSG_1131] = (a, p, cmd, rsp) => rsp.Add(ProtocolId.E_GET_TRAINING_MSG_1131, SchoolTrainingList(p));
        m_handlers[ProtocolId.E_START_TRAINING_MSG_1132] = StartSchoolTraining;
    }

    // 收矿: 矿场攒下的矿 (GetMineInfoSC 的 mineralNum, 登录时推送 1164) 全部进背包, 矿场清零
    private void ReceiveMineral(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        GetMineInfoSC mine = player.Get<GetMineInfoSC>();
        if (mine.mineralNum <= 0)
        {
            rsp.Error(ProtocolId.E_RECEIVE_MINERAL_1162, "没有可以收的矿");
            return;
        }
        int num = mine.mineralNum;
        mine.mineralNum = 0;
        player.Put(mine);
        rsp.Add(ProtocolId.E_RECEIVE_MINERAL_1162, new ReceiveMineralSC());
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(KKServerPlayer.CST_ORE, num) }));
    }

    // 训练营开始训练 (请求同精灵中心的 StartTrainingPetCS): 精灵是自己的且不在训练, 训练营还有空位 (规则 trainingSchool: 按训练营等级的
    // [训练位数, 训练秒数]); 回包后推送训练列表 (1131)
    private void StartSchoolTraining(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        StartTrainingPetCS cs = Req<StartTrainingPetCS>(cmd);
        SchoolTrainings school = player.Get<SchoolTrainings>();
        Building building = player.Get<GetBuildingsSC>().buildings.Find(b => b.id == CST_TRAINING_SCHOOL);
        int[] level = m_state.Rule<List<int[]>>("trainingSchool")[(building == null ? 1 : building.level) - 1];
        if (!player.Get<GetCardsSC>().cards.Exists(c => c.id == cs.petId) || school.trainings.Exists(t => t.petId == cs.petId) || school.trainings.Count >= level[0])
        {
            rsp.Error(ProtocolId.E_START_TRAINING_MSG_1132, school.trainings.Count >= level[0] ? "没有空的训练位" : "不能训练这只精灵");
            return;
        }
        SchoolTraining training = new SchoolTraining();
        training.itemId = school.trainings.Count + 1;
        training.petId = cs.petId;
        training.level = building == null ? 1 : building.level;
        training.endTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + level[1];
        school.trainings.Add(training);
        player.Put(school);
        rsp.Add(ProtocolId.E_START_TRAINING_MSG_1132, null);
        rsp.Add(ProtocolId.E_GET_TRAINING_MSG_1131, SchoolTrainingList(player));
    }

    // 训练营的训练列表: 剩余秒数按结束时刻算
    private static GetTrainingsSC SchoolTrainingList(KKServerPlayer player)
    {
        GetTrainingsSC sc = new GetTrainingsSC();
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        foreach (SchoolTraining t in player.Get<SchoolTrainings>().trainings)
        {
            sc.items.Add(new TrainingItem { itemId = t.itemId, petId = t.petId, level = t.level, remainTime = (int)Math.Max(0, t.endTime - now) });
        }
        return sc;
    }

    // 训练营里训练中的精灵 (服务器自己的节; GetTrainingsSC 一节是精灵中心的训练位)
    public class SchoolTrainings
    {
        public List<SchoolTraining> trainings = new List<SchoolTraining>();
    }

    // 一次训练: 训练位, 精灵, 开始时训练营的等级, 结束时刻 (Unix 秒)
    public class SchoolTraining
    {
        public int itemId;
        public long petId;
        public int level;
        public long endTime;
    }
}
