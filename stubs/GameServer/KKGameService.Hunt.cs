// 游戏服务器替身 (非原服务器): 狩猎场 (用探测器或契约召出一只精灵 2023, 狩猎战斗 2022) 与钓鱼 (2041); 规则取自 state.json 的 m_rules.hunt
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private const int CST_HUNT_AREA = 110001099;

    // 狩猎规则: 召出的精灵的等级, 契约 -> 契约上的精灵, 钓鱼的收获 (精灵或道具, 按几率依次判定)
    private class HuntRule
    {
        public int level;
        public Dictionary<string, int> contracts = new Dictionary<string, int>();
        public List<FishCatch> fishing = new List<FishCatch>();
    }

    private class FishCatch
    {
        public double rate;
        public int petId;
        public int itemId;
        public int itemN;
    }

    private void RegisterHuntHandlers()
    {
        m_handlers[ProtocolId.E_HUNTDETECT_USEDETECT] = UseDetector;
        m_handlers[ProtocolId.E_HUNTDETECT_BATTLE_2022] = StartHunting;
        m_handlers[ProtocolId.E_FISHINGCS_2041] = Fish;
    }

    // 在狩猎场用掉一个探测器 (探测到它那一类的一只精灵, GetHuntSC) 或契约 (契约上的精灵); 场上原有的精灵离开 (2012)
    private void UseDetector(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        int itemId = Req<HuntUsingItemCS>(cmd).itemId;
        HuntRule rule = m_state.Rule<HuntRule>("hunt");
        HuntType type = player.Get<GetHuntSC>().types.Find(t => t.typeItemId == itemId);
        int petId;
        if (type != null && type.targets.Count > 0)
        {
            petId = type.targets[m_random.Next(type.targets.Count)].petId;
        }
        else if (!rule.contracts.TryGetValue(itemId.ToString(), out petId))
        {
            rsp.Error(ProtocolId.E_HUNTDETECT_USEDETECT, "这个道具不能在狩猎场使用");
            return;
        }
        if (player.Get<SceneSC>().sceneId != CST_HUNT_AREA)
        {
            rsp.Error(ProtocolId.E_HUNTDETECT_USEDETECT, "只能在狩猎场使用");
            return;
        }
        if (player.CountItem(itemId) <= 0)
        {
            rsp.Error(ProtocolId.E_HUNTDETECT_USEDETECT, "道具不足");
            return;
        }

        SceneEnemyUpdateSC update = new SceneEnemyUpdateSC();
        update.removedEnemyIds.AddRange(player.Get<SceneEnemyUpdateSC>().enemies.ConvertAll(e => e.id));
        update.enemies.Add(NewEnemy(petId, rule.level));
        SceneEnemyUpdateSC present = new SceneEnemyUpdateSC();
        present.enemies.AddRange(update.enemies);
        player.Put(present);

        rsp.Add(ProtocolId.E_HUNTDETECT_USEDETECT, null);
        rsp.Add(ProtocolId.E_SceneEnemyUpdateSC_2012, update);
        rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(itemId, -1) }));
    }

    // 狩猎战斗: 只能打场上的那只; 它离开狩猎场 (2012), 成为战斗里遇到的精灵 (捕捉时按它的等级)
    private void StartHunting(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        long enemyId = Req<StartHuntingCS>(cmd).enemyPId;
        Enemy enemy = player.Get<SceneEnemyUpdateSC>().enemies.Find(e => e.id == enemyId);
        if (enemy == null)
        {
            rsp.Error(ProtocolId.E_HUNTDETECT_BATTLE_2022, "精灵已经离开了");
            return;
        }
        player.Put(new SceneEnemyUpdateSC());
        EnemyAppearedSC appeared = new EnemyAppearedSC();
        appeared.enemy.Add(enemy);
        player.Put(appeared);
        SceneEnemyUpdateSC left = new SceneEnemyUpdateSC();
        left.removedEnemyIds.Add(enemy.id);
        rsp.Add(ProtocolId.E_HUNTDETECT_BATTLE_2022, null);
        rsp.Add(ProtocolId.E_SceneEnemyUpdateSC_2012, left);
    }

    // 钓鱼: 按规则依次判定钓到精灵 (进入战斗) 或道具 (进背包), 都没有时空手而归
    private void Fish(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        HuntRule rule = m_state.Rule<HuntRule>("hunt");
        FishingSC sc = new FishingSC();
        FishCatch got = rule.fishing.Find(f => m_random.NextDouble() < f.rate);
        if (got != null && got.petId != 0)
        {
            sc.enemyAppearedSC = new EnemyAppearedSC();
            sc.enemyAppearedSC.enemy.Add(NewEnemy(got.petId, rule.level));
            player.Put(sc.enemyAppearedSC);
        }
        else if (got != null)
        {
            sc.itemId = got.itemId;
            sc.itemN = got.itemN;
        }
        rsp.Add(ProtocolId.E_FISHINGCS_2041, sc);
        if (sc.itemId != 0)
        {
            rsp.Add(ProtocolId.E_UPDATE_BACKPACK_7002, player.AddItems(new List<ItemMsg> { KKServerPlayer.Item(sc.itemId, sc.itemN) }));
        }
    }

    // 换区域之前: 离开狩猎场时场上的精灵跑掉; 进狩猎场时记下所在之处, 离开 (区域 0) 时回到那里
    private static EnterSceneCS LeaveScene(KKServerPlayer player, EnterSceneCS cs)
    {
        SceneSC scene = player.Get<SceneSC>();
        if (scene.sceneId == CST_HUNT_AREA)
        {
            player.Put(new SceneEnemyUpdateSC());
        }
        if (cs.sceneId == 0)
        {
            return player.Get<EnterSceneCS>();
        }
        if (cs.sceneId == CST_HUNT_AREA && scene.sceneId != CST_HUNT_AREA && scene.playerSceneInfo.Count > 0)
        {
            PlayerSceneInfo self = scene.playerSceneInfo[0];
            EnterSceneCS back = new EnterSceneCS();
            back.sceneId = scene.sceneId;
            back.x = self.x;
            back.y = self.y;
            back.z = self.z;
            back.dir = self.dir;
            back.buildingCategory = self.buildingCategory;
            player.Put(back);
        }
        return cs;
    }

    private Enemy NewEnemy(int petId, int level)
    {
        Enemy enemy = new Enemy();
        enemy.id = m_state.NextId();
        enemy.petId = petId;
        enemy.level = level;
        enemy.quality = 1;
        enemy.star = 1;
        enemy.gender = 1 + m_random.Next(2);
        enemy.personalityId = 1;
        return enemy;
    }
}
