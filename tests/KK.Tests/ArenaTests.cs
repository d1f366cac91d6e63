using UnityEngine;
using Xunit;

/// <summary>
/// 竞技场挑战以外的部分: 防守阵容的编辑 (KKEnterGameUI, 1502), 竞技场排行榜 (KKArenaChart, 1607), 战报 (1605), 段位奖励, 对手详情
/// </summary>
public class ArenaTests
{
    private const string CST_ARENA_BUILDING = "CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/ArenaItem/BuildingCollider";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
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
            game.Run("click " + CST_TEAM + "Pos3/20003");
            game.Run("click " + CST_TEAM + "Pos2/20002");
            game.Run("click " + CST_TEAM + "Pos1/20001");
            Assert.Equal("防守阵容至少要有一只精灵", GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));

            game.Run("click " + CST_UI + "KKEnterGameUI/Body/CloseButton");
            game.WaitFor(() => KKSingleton<KKUIDataMgr>.Instance.GetFormationPVP().m_FormationInfo == "20001,0,0,0,0,0", "the saved defence team");
            game.Run("click " + CST_RANK_TIME + "PvpTeam");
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
            game.WaitFor(() => GameSession.Existing(CST_CHART + "Own/10001") != null, "the ranking chart");

            Assert.Equal("小霞", GameSession.Text(CST_CHART + "Pos/Pos1/Pos/Name"));
            Assert.Equal("610", GameSession.Text(CST_CHART + "Pos/Pos1/Pos/Num1"));
            Assert.Equal("小刚", GameSession.Text(CST_CHART + "Pos/Pos3/Pos/Name"));
            Assert.Equal("120", GameSession.Text(CST_CHART + "Own/10001/Ranking"));
            Assert.Equal("560", GameSession.Text(CST_CHART + "Own/10001/Fighting"));
        }
    }

    [Fact]
    public void BattleRecordsShowMyChallengesAndScore()
    {
        using (GameSession game = new GameSession())
        {
            OpenArena(game);
            game.Run("click " + CST_RANK_TIME + "PvpRecord");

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
            game.Run("click " + CST_UI + "KKArena/ActivityList/RolePos/1/Icon");

            string rival = CST_UI + "KKArenaRoleDetailed2(Clone)/Bg2/";
            Assert.Equal("训练家阿龙", GameSession.Text(rival + "Name/Name"));
            Assert.Equal("600", GameSession.Text(rival + "Integration/Num"));
            Assert.Equal("Lv.6", GameSession.Text(rival + "PetIcon/Pos1/UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)/LvLabel"));
        }
    }

    private static void OpenArena(GameSession game)
    {
        game.EnterCity();
        game.Run("click \"" + CST_ARENA_BUILDING + "\"");
        game.WaitFor(() => GameSession.Existing(CST_UI + "KKArena/ActivityList/RolePos/1/Challenge") != null, "the arena");
    }
}
