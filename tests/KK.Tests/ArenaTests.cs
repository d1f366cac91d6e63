/*
 * Covers the arena screens around a challenge: editing the defence team, the ranking chart and its
 * tabs, flowers, the top player's and a rival's details, the battle records, the tier rewards, and
 * clearing a challenge cooldown with crystals. Most tests start with OpenArena, which clicks the
 * arena building on the city map. They then click buttons under the arena window by object path,
 * wait for a reply-filled window or label, and compare label text. One test reads the saved
 * formation from KKUIDataMgr instead. The cooldown test enters through the activity hall and
 * fights a whole battle with BattleTests.Fight.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// 竞技场挑战以外的部分: 防守阵容的编辑 (KKEnterGameUI, 1502), 竞技场排行榜 (KKArenaChart, 1607), 战报 (1605), 段位奖励, 对手详情
/// </summary>
public class ArenaTests
{
    /// <summary>
    /// The arena building's collider on the city map. Clicking it opens KKArena.
    /// </summary>
    private const string CST_ARENA_BUILDING = "CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/ArenaItem/BuildingCollider";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    /// <summary>
    /// Buttons under RankTime open the defence team editor, the chart, the records and the rewards.
    /// </summary>
    private const string CST_RANK_TIME = CST_UI + "KKArena/ActivityShow/Records/RankTime/";
    private const string CST_TEAM = CST_UI + "KKEnterGameUI/Body/PetIcon/";
    private const string CST_CHART = CST_UI + "KKArenaChart/Texture/";

    [Fact]
    public void DefenceTeamKeepsAtLeastOnePetAndIsSaved()
    {
        using (GameSession game = new GameSession())
        {
            OpenArena(game);
            game.Run("click " + CST_RANK_TIME + "PvpTeam");
            // Pets 20003 and 20002 are taken out of the team. The click on the last one, 20001, is
            // refused with the popup below.
            game.Run("click " + CST_TEAM + "Pos3/20003");
            game.Run("click " + CST_TEAM + "Pos2/20002");
            game.Run("click " + CST_TEAM + "Pos1/20001");
            Assert.Equal("防守阵容至少要有一只精灵", GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));

            game.Run("click " + CST_UI + "KKEnterGameUI/Body/CloseButton");
            // The team is saved when the editor closes, so the test polls for it. The saved string
            // has six slots, and only the first holds 20001.
            game.WaitFor(() => KKSingleton<KKUIDataMgr>.Instance.GetFormationPVP().m_FormationInfo == "20001,0,0,0,0,0", "the saved defence team");
            game.Run("click " + CST_RANK_TIME + "PvpTeam");
            // Reopening the editor shows the saved team: 20001 still in Pos1 and nothing named
            // 20002 in Pos2.
            Assert.NotNull(GameSession.Existing(CST_TEAM + "Pos1/20001"));
            Assert.Null(GameSession.Existing(CST_TEAM + "Pos2/20002"));
        }
    }

    [Fact]
    public void RankingChartShowsTheTopPlayersAndMyOwnRank()
    {
        using (GameSession game = new GameSession())
        {
            OpenArena(game);
            game.Run("click " + CST_RANK_TIME + "Charts");
            // The chart counts as loaded once the player's own row, named 10001, exists.
            game.WaitFor(() => GameSession.Existing(CST_CHART + "Own/10001") != null, "the ranking chart");

            // The arena tab shows first: 小霞 at the top with 610, 小刚 third. The own row shows rank
            // 120 and 560 in its Fighting label.
            Assert.Equal("小霞", GameSession.Text(CST_CHART + "Pos/Pos1/Pos/Name"));
            Assert.Equal("610", GameSession.Text(CST_CHART + "Pos/Pos1/Pos/Num1"));
            Assert.Equal("小刚", GameSession.Text(CST_CHART + "Pos/Pos3/Pos/Name"));
            Assert.Equal("120", GameSession.Text(CST_CHART + "Own/10001/Ranking"));
            Assert.Equal("560", GameSession.Text(CST_CHART + "Own/10001/Fighting"));
        }
    }

    // 排行榜的页签: 战斗力榜小智第一; 回到竞技场榜给第一名小霞送花, 她的鲜花数变成 1
    [Fact]
    public void RankingTabsShowEachRankingAndAFlowerIsCounted()
    {
        using (GameSession game = new GameSession())
        {
            OpenArena(game);
            game.Run("click " + CST_RANK_TIME + "Charts");
            game.WaitFor(() => GameSession.Existing(CST_CHART + "Own/10001") != null, "the ranking chart");

            game.Run("click " + CST_UI + "KKArenaChart/Frame/List/FightingButton");
            // On the fighting tab, 小智 leads with 900. That is the player's own name, as the
            // real-time PVP window's self label in BattleTests shows, so the own row reads rank 1.
            Assert.Equal("小智", GameSession.Text(CST_CHART + "Pos/Pos1/Pos/Name"));
            Assert.Equal("900", GameSession.Text(CST_CHART + "Pos/Pos1/Pos/Num1"));
            Assert.Equal("1", GameSession.Text(CST_CHART + "Own/10001/Ranking"));

            game.Run("click " + CST_UI + "KKArenaChart/Frame/List/ArenaButton");
            Assert.Equal("鲜花：0", GameSession.Text(CST_CHART + "Pos/Pos1/Pos/Num"));
            game.Run("click " + CST_CHART + "Pos/Pos1/Pos/GetZanBtn");
            // The flower count is polled until it reads 1. Pos1 still shows 小霞, so the flower is
            // counted on her row.
            game.WaitFor(() => GameSession.Text(CST_CHART + "Pos/Pos1/Pos/Num") == "鲜花：1", "the flower counted");
            Assert.Equal("小霞", GameSession.Text(CST_CHART + "Pos/Pos1/Pos/Name"));
        }
    }

    // 排行榜第一名的查看: 她的信息 (8100) 打开对手详情
    [Fact]
    public void RankingChartLooksAtTheTopPlayer()
    {
        using (GameSession game = new GameSession())
        {
            OpenArena(game);
            game.Run("click " + CST_RANK_TIME + "Charts");
            game.WaitFor(() => GameSession.Existing(CST_CHART + "Own/10001") != null, "the ranking chart");
            game.Run("click " + CST_CHART + "Pos/Pos1/Pos/LookData");
            // Her details open in a cloned KKArenaRoleDetailed window, which the test waits for
            // before reading her name and the fighting value 820.
            game.WaitFor(() => GameSession.Existing(CST_UI + "KKArenaRoleDetailed(Clone)/Bg2/Name/Name") != null, "her details");
            Assert.Equal("小霞", GameSession.Text(CST_UI + "KKArenaRoleDetailed(Clone)/Bg2/Name/Name"));
            Assert.Equal("820", GameSession.Text(CST_UI + "KKArenaRoleDetailed(Clone)/Bg2/Fighting/Num"));
        }
    }

    [Fact]
    public void BattleRecordsShowMyChallengesAndScore()
    {
        using (GameSession game = new GameSession())
        {
            OpenArena(game);
            game.Run("click " + CST_RANK_TIME + "PvpRecord");

            // The records window is read right after the click, with no wait. The first row shows
            // rival 训练家阿龙, score 560, and a gain of 20 in NGUI's green color markup.
            string record = CST_UI + "KKArenaRecord(Clone)/KKScrollViewVertical/Grid/KKArenaRecordSub(Clone)/";
            Assert.Equal("训练家阿龙", GameSession.Text(record + "Name1"));
            Assert.Equal("积分 560", GameSession.Text(record + "Name"));
            Assert.Equal("[00FF00]( +20 )[-]", GameSession.Text(record + "Name2"));
        }
    }

    [Fact]
    public void RewardsListDailyAndMonthlyRewardsPerLevel()
    {
        using (GameSession game = new GameSession())
        {
            OpenArena(game);
            game.Run("click " + CST_RANK_TIME + "GetAwards");

            // The first tier row is bronze and its item amount reads 50. After CrystalButton is
            // clicked, the same label reads 200.
            string level = CST_UI + "KKArenaReward(Clone)/KKScrollViewVertical(Clone)/Grid/KKArenaBattleRecordSub(Clone)/";
            string amount = level + "View/Grid/KKItemIcon(Clone)/UIItemIconSet(Clone)/AmountLabel";
            Assert.Equal("青铜段位", GameSession.Text(level + "Icon/Name"));
            Assert.Equal("50", GameSession.Text(amount));
            game.Run("click " + CST_UI + "KKArenaReward(Clone)/CrystalButton");
            Assert.Equal("200", GameSession.Text(amount));
        }
    }

    [Fact]
    public void RivalDetailsShowHisScoreAndDefenceTeam()
    {
        using (GameSession game = new GameSession())
        {
            OpenArena(game);
            // Clicking rival 1's icon, not its Challenge button, opens KKArenaRoleDetailed2. It
            // shows his name, his score of 600 and the level of his first defence pet.
            game.Run("click " + CST_UI + "KKArena/ActivityList/RolePos/1/Icon");

            string rival = CST_UI + "KKArenaRoleDetailed2(Clone)/Bg2/";
            Assert.Equal("训练家阿龙", GameSession.Text(rival + "Name/Name"));
            Assert.Equal("600", GameSession.Text(rival + "Integration/Num"));
            Assert.Equal("Lv.6", GameSession.Text(rival + "PetIcon/Pos1/UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)/LvLabel"));
        }
    }

    // 挑战过后进入冷却: 再点挑战问要不要花钻石清除冷却 (从活动大厅进竞技场时读到了 VIP 特权的次数); 确定后扣 50 钻石, 又能挑战
    [Fact]
    public void ChallengeCooldownIsClearedWithCrystals()
    {
        const string CST_ARENA = CST_UI + "KKArena/";
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_foldBtn");
            game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_foldBtnNode/PvpButton(Clone)");
            // Enters through hall cell 3 instead of OpenArena, and waits for pending replies
            // before the first challenge.
            game.WaitFor(() => GameSession.Existing(CST_UI + "KKActivity/Body/KKScrollViewX(Clone)/Grid/3") != null, "the activity hall");
            game.Run("click " + CST_UI + "KKActivity/Body/KKScrollViewX(Clone)/Grid/3");
            game.WaitFor(() => GameSession.Existing(CST_ARENA + "ActivityList/RolePos/1/Challenge") != null, "the arena");
            game.WaitForReplies();
            game.Run("click " + CST_ARENA + "ActivityList/RolePos/1/Challenge");
            // Picks pet 20001 and starts the fight. BattleTests.Fight plays it until the arena
            // result panel shows.
            game.Run("click " + CST_ARENA + "KKArenaGoGame/Bg2/KKScrollViewY(Clone)/Grid/20001");
            game.Run("click " + CST_ARENA + "KKArenaGoGame/Bg2/Challenge");
            game.WaitFor(() => GameSession.Existing("KKBattleManager/m_root(Clone)") != null, "the arena battle");
            BattleTests.Fight(game, "KKBattleManager/m_root(Clone)/BattleUIRoot/m_battleResultPanel/m_arenaPanel");
            game.Run("click KKBattleManager/m_root(Clone)/BattleUIRoot/m_battleResultPanel/m_arenaPanel/m_backBtn");
            // After the battle the count reads 3/5, the same as after the won challenge in
            // BattleTests.
            game.WaitFor(() => GameSession.Text(CST_ARENA + "ActivityShow/ChallengeTime/ChallengeTime") == "3/5", "the arena again");
            game.WaitForReplies();

            game.Run("click " + CST_ARENA + "ActivityList/RolePos/1/Challenge");
            game.WaitFor(() => GameSession.Existing("QueryWindow_UI Root(Clone)/m_twoBtnRightGo") != null, "the cooldown question");
            // One second of game time passes before the confirm click, as BattleTests waits out a
            // popup's opening before clicking it.
            game.Step(1f);
            game.Run("click \"QueryWindow_UI Root(Clone)/m_twoBtnRightGo\"");
            // 300 crystals less 50 leaves 250. The challenge window stays hidden until the next
            // Challenge click opens it.
            game.WaitFor(() => GameSession.Text("CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_crystalLabel") == "250", "the crystals paid");
            Assert.False(GameHost.Find(CST_ARENA + "KKArenaGoGame").activeInHierarchy);
            game.Run("click " + CST_ARENA + "ActivityList/RolePos/1/Challenge");
            Assert.True(GameHost.Find(CST_ARENA + "KKArenaGoGame").activeInHierarchy);
        }
    }

    /// <summary>
    /// The shared start of the tests in this class, all but the cooldown one. It enters the city,
    /// clicks the arena building, and waits for rival 1's Challenge button.
    /// </summary>
    private static void OpenArena(GameSession game)
    {
        game.EnterCity();
        game.Run("click \"" + CST_ARENA_BUILDING + "\"");
        game.WaitFor(() => GameSession.Existing(CST_UI + "KKArena/ActivityList/RolePos/1/Challenge") != null, "the arena");
    }
}
