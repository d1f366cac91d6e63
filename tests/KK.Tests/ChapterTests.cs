/*
 * Drives the live game through a GameSession to check chapter star chests, a sweep, the gold
 * purchase limit, quick recovery after a lost battle, and a get-way jump. Tests pick elements by
 * hierarchy paths, act on them with `game.Run("click …")`, and then poll with `WaitFor` or advance
 * time with `Step`. They read the result both from UI labels and from the data managers. The three
 * helpers at the end run in a fixed order for each test: log in as xiaogang, or call EnterCity,
 * then open the chapter window, then read the chest buttons.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// 章节与体力金币补充: 章节窗口的星级宝箱 (KKPveRewardPanel), 扫荡结果 (KKSweepItem), 全队倒下后的快速恢复 (KKQuickRecoveryWindow),
/// 货币栏的点金 (KKBuyGoldWindow), 精灵界面的获取途径跳转 (KKFunctionJump)
/// </summary>
public class ChapterTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    /// <summary>
    /// Every prefix ends with a slash so child names can be appended; where a test needs the object
    /// itself, it calls TrimEnd('/') to get the object's own path.
    /// </summary>
    private const string CST_PVE = CST_UI + "PvePrepareWindow(Clone)/";
    private const string CST_LEVELS = CST_UI + "InstancePrepareWindow(Clone)/";
    private const string CST_SWEEP = CST_LEVELS + "Sweep(Clone)/";
    private const string CST_ROW = CST_SWEEP + "m_sweepGrid/SweepItem(Clone)/";
    private const string CST_CHESTS = CST_PVE + "m_rewardPanel/";
    private const string CST_FIRST_CHEST = CST_CHESTS + "m_rewardItemNode/m_rewardItem(Clone)/";
    private const string CST_BATTLE = "KKBattleManager/m_root(Clone)";
    private const string CST_RESULT = CST_BATTLE + "/BattleUIRoot/m_battleResultPanel/m_pvePanel";
    private const string CST_RECOVERY = CST_UI + "QuickRecoveryWindow(Clone)/";
    private const string CST_RICHES = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/";
    private const string CST_BUY_GOLD = "BuyGoldWindow_UI Root(Clone)/";
    private const string CST_QUERY = "QueryWindow_UI Root(Clone)/";
    private const string CST_POPUP = "PopupWindow_UI Root(Clone)/m_contentLabel";

    //章节窗口一号道路的宝箱: 三档按星数领取, 小刚的短裤小子已三星通关, 第一档领到金币和伤药, 再点是已领取
    [Fact]
    public void ChapterChestIsClaimedWithEnoughStars()
    {
        using (GameSession game = new GameSession())
        {
            EnterCityAsXiaogang(game);
            OpenChests(game);
            // xiaogang's account already shows 3 stars on road one, so the first tier is claimable
            // and the second is not; the labels are read by position through ChestLabel.
            Assert.Equal("3", GameSession.Text(CST_CHESTS + "m_starNumLabel"));
            Assert.Equal("领取", ChestLabel(0));
            Assert.Equal("未达成", ChestLabel(1));

            game.Run("click " + CST_FIRST_CHEST + "m_getRewardBtn");
            game.WaitFor(() => ChestLabel(0) == "已领取", "the claimed chest");
            // The gold label and the data manager's received flag are checked separately; both
            // must agree once the button label turns to 已领取.
            Assert.Equal("3050", GameSession.Text(CST_RICHES + "m_goldLabel"));
            Assert.True(KKInstanceDataMgr.SharedInstance().IsRewardReceiveed(110000003, 0));

            // Time is advanced before the second click so that it acts on the panel as it stands
            // after the first claim.
            game.Step(0.2f);
            game.Run("click " + CST_FIRST_CHEST + "m_getRewardBtn");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "已领取", "the second claim refused");
        }
    }

    //星数不够: 小智还没打过短裤小子, 每档都未达成, 点了提示还差几颗星, 不发请求
    [Fact]
    public void ChapterChestIsRefusedWithoutEnoughStars()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            OpenChests(game);
            // A fresh account from EnterCity has 0 stars, so the popup asks for 3 more stars; this
            // matches xiaogang's 3 stars in the test above.
            Assert.Equal("0", GameSession.Text(CST_CHESTS + "m_starNumLabel"));
            Assert.Equal("未达成", ChestLabel(0));

            game.Run("click " + CST_FIRST_CHEST + "m_getRewardBtn");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "还差3颗星才能领取", "the refusal");
            // The refusal must leave the same (110000003, 0) flag unset that the claim test sets.
            Assert.False(KKInstanceDataMgr.SharedInstance().IsRewardReceiveed(110000003, 0));
        }
    }

    //货币栏金币旁的加号点金: VIP 0 的小刚一天只能买 3 次, 依次花 10, 20, 40 钻石各得 10000 金币, 第四次提示去充值提升 VIP
    [Fact]
    public void GoldPurchasesStopAtTheDailyVipLimit()
    {
        using (GameSession game = new GameSession())
        {
            EnterCityAsXiaogang(game);
            game.Run("click " + CST_RICHES + "m_addGoldBtn");
            // i counts the purchases still left, from 2 down to 0; for example, the first pass (i
            // = 2) waits for text ending in 还可购买2次）, which is purchase 3 - 2 = 1.
            for (int i = 2; i >= 0; i--)
            {
                // The path is quoted because the window name contains a space.
                game.Run("click \"" + CST_BUY_GOLD + "m_twoBtnRightGo\"");
                game.WaitFor(() => GameSession.Text(CST_BUY_GOLD + "m_content").EndsWith("还可购买" + i + "次）"), "purchase " + (3 - i));
            }
            Assert.Equal("530", GameSession.Text(CST_RICHES + "m_crystalLabel"));
            Assert.Equal("33000", GameSession.Text(CST_RICHES + "m_goldLabel"));

            game.Run("click \"" + CST_BUY_GOLD + "m_twoBtnRightGo\"");
            game.WaitFor(() => GameSession.Text(CST_QUERY + "m_content") == "今日购买次数已用完，提升VIP等级可购买更多次，是否前往充值？", "the recharge query");
            // The crystal count is unchanged from before the fourth click, so the refused purchase
            // charged nothing.
            Assert.Equal("530", GameSession.Text(CST_RICHES + "m_crystalLabel"));
        }
    }

    //关卡准备窗口里短裤小子的精灵: 等级取自敌人表 (火尾蜥 5 级, 电光鼠 4 级)
    [Fact]
    public void PrepareWindowShowsTheNpcsPetsWithTheirLevels()
    {
        using (GameSession game = new GameSession())
        {
            SelectYoungsterAsXiaogang(game);
            // Children of m_enemyNode are read in sibling order, so index 0 must be the level-5
            // pet and index 1 the level-4 one.
            Transform enemies = GameHost.Find(CST_LEVELS + "m_enemyNode").transform;
            Assert.Equal(2, enemies.childCount);
            Assert.Equal("Lv.5", enemies.GetChild(0).Find("UICharacterIconSet(Clone)/LvLabel").GetComponent<UILabel>().text);
            Assert.Equal("Lv.4", enemies.GetChild(1).Find("UICharacterIconSet(Clone)/LvLabel").GetComponent<UILabel>().text);
        }
    }

    //扫荡的结果: 每次一行, 行里的奖励逐个亮出, 亮完才有确定与再扫一次; 点确定收起结果, 扫荡按钮又能点
    [Fact]
    public void SweepResultIsRevealedThenConfirmed()
    {
        using (GameSession game = new GameSession())
        {
            SelectYoungsterAsXiaogang(game);
            game.Run("click " + CST_LEVELS + "m_sweepBtn");
            game.WaitFor(() => GameSession.Existing(CST_ROW.TrimEnd('/')) != null, "the sweep result");
            // Right after the row appears, its first reward slot and the confirm button are still
            // hidden; this shows the reveal is gradual.
            Assert.False(GameSession.Existing(CST_ROW + "m_sweepRewardNode/slot001").activeSelf);
            Assert.False(GameSession.Existing(CST_SWEEP + "m_confirmBtn").activeSelf);

            game.WaitFor(() => GameSession.Existing(CST_SWEEP + "m_confirmBtn").activeSelf, "the confirm button");
            Assert.Equal("第1次", GameSession.Text(CST_ROW + "m_sweepNumLabel"));
            Assert.Equal("X 200", GameSession.Text(CST_ROW + "m_goldLabel"));
            Assert.True(GameSession.Existing(CST_ROW + "m_sweepRewardNode/slot001").activeSelf);
            Assert.True(GameSession.Existing(CST_ROW + "m_addGold").activeSelf);
            Assert.True(GameSession.Existing(CST_SWEEP + "m_sweepAgainBtn").activeSelf);

            game.Run("click " + CST_SWEEP + "m_confirmBtn");
            game.Step(0.1f);
            // Existing returns null here, so confirming destroys the sweep result rather than just
            // hiding it.
            Assert.Null(GameSession.Existing(CST_SWEEP.TrimEnd('/')));
            // The sweep button is judged usable by its BoxCollider being enabled again.
            Assert.True(GameHost.Find(CST_LEVELS + "m_sweepBtn").GetComponent<BoxCollider>().enabled);
        }
    }

    //小刚只剩 1 点血的精灵输给短裤小子, 全队倒下: 回来时弹出快速恢复, 点恢复后出战精灵回满血
    [Fact]
    public void LosingWithTheWholeTeamFaintedOffersQuickRecovery()
    {
        using (GameSession game = new GameSession())
        {
            SelectYoungsterAsXiaogang(game);
            game.Run("click " + CST_LEVELS + "m_challengeNpcBtn");
            // The null check comes first, so activeInHierarchy is read only once the battle root
            // exists.
            game.WaitFor(() => GameSession.Existing(CST_BATTLE) != null && GameSession.Existing(CST_BATTLE).activeInHierarchy, "the battle");
            BattleTests.Fight(game, CST_RESULT);
            Assert.True(GameSession.Existing(CST_RESULT + "/m_losePanel").activeSelf);
            // The recovery window must not be there while the result panel is shown; it appears
            // only after the back button.
            Assert.Null(GameSession.Existing(CST_RECOVERY.TrimEnd('/')));

            game.Run("click " + CST_RESULT + "/m_backBtn");
            game.WaitFor(() => GameSession.Existing(CST_RECOVERY.TrimEnd('/')) != null, "the quick recovery");
            Assert.Equal("出战的精灵都倒下了，快速恢复可让它们恢复满状态（今日还可恢复3次）", GameSession.Text(CST_RECOVERY + "m_TipLabel"));
            // Card 20101 is the pet that fainted; its hp is 0 before recovery and above 0 after,
            // and the PVE formation becomes usable again.
            Assert.Equal(0, KKCharacterDataMgr.SharedInstance().GetPbCard(20101).hp);

            game.Run("click " + CST_RECOVERY + "m_QuickRecovery");
            game.WaitFor(() => KKCharacterDataMgr.SharedInstance().GetPbCard(20101).hp > 0, "the recovered team");
            Assert.True(KKTeamsData.IsPveFormationUsable());
            Assert.Null(GameSession.Existing(CST_RECOVERY.TrimEnd('/')));
        }
    }

    //精灵界面的获取途径: 点活动一项打开精彩活动
    [Fact]
    public void CharacterWindowGetWayOpensTheActivities()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_foldBtn");
            game.Run("click " + CST_HUD + "m_foldBtnNode/SpriteButton(Clone)");
            // The window opens asynchronously, so the test waits for WayItem1 to exist before
            // clicking it.
            game.WaitFor(() => GameSession.Existing(CST_UI + "CharacterWindow(Clone)/m_abilityPanel/m_selfGetWayGrid/WayItem1") != null, "the character window");
            game.Run("click " + CST_UI + "CharacterWindow(Clone)/m_abilityPanel/m_selfGetWayGrid/WayItem1");
            game.WaitFor(() => GameSession.Existing(CST_UI + "KKActivityIng/ActivityList/KKScrollViewVertical/Grid/180000001") != null, "the activities");
            Assert.Equal("累计登录", GameSession.Text(CST_UI + "KKActivityIng/ActivityShow/KKScrollViewVertical/Grid/KKActivityIngShow(Clone)/Name"));
        }
    }

    /// <summary>
    /// Logs in and treats a non-empty player name on the HUD as the sign that the city has loaded.
    /// </summary>
    private static void EnterCityAsXiaogang(GameSession game)
    {
        game.Login("xiaogang", "123456");
        game.WaitFor(() => !string.IsNullOrEmpty(GameSession.Text(CST_HUD + "m_nameLabel")), "the city");
    }

    //小刚打开章节窗口进一号道路, 选中短裤小子的关卡
    private static void SelectYoungsterAsXiaogang(GameSession game)
    {
        EnterCityAsXiaogang(game);
        game.Run("click CityUIRoot/ChildRoot/MiniMap/npcListBtn");
        game.Run("click \"" + CST_PVE + "m_preparePanel/m_chapter_01Node/m_chapterItem(Clone)/m_enterBtn\"");
        // A non-empty energy-cost label is used as proof that a level has been selected in the
        // level window.
        game.WaitFor(() => GameSession.Text(CST_LEVELS + "m_expendApLabel") != "", "the youngster selected");
    }

    //打开章节窗口, 点一号道路的宝箱
    private static void OpenChests(GameSession game)
    {
        game.Run("click CityUIRoot/ChildRoot/MiniMap/npcListBtn");
        game.Run("click \"" + CST_PVE + "m_preparePanel/m_chapter_01Node/m_chapterItem(Clone)/m_chapterBoxBtn\"");
    }

    //宝箱面板里第 index 档的领取按钮上的字 (各档同名, 按顺序取)
    private static string ChestLabel(int index)
    {
        // Picks tiers by sibling index, because every tier's child has the same name; an index
        // past the last tier makes GetChild throw.
        return GameHost.Find(CST_CHESTS + "m_rewardItemNode").transform.GetChild(index).Find("m_getRewardLabel").GetComponent<UILabel>().text;
    }
}
