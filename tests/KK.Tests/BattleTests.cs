/*
 * Plays whole battles through the UI and checks their results and rules. The battles are chapter
 * NPC fights, giving up, levelling up, weather, wild encounters and capture, arena challenges, and
 * real-time PVP matching. Most tests get into a battle with ChallengeYoungster, MeetWildPet or
 * OpenRealPvp, then call Fight. Fight clicks through dialogs and uses a skill once per "what to
 * do" prompt, which it counts from battle dialog messages, until a result panel or another
 * condition holds. Until and Wait step EngineHost frames directly, and a few tests also hook
 * Messenger events to record values mid-turn, removing the listener in finally.
 * TypeChartScalesSkillDamage calls the damage formula with no game session at all.
 */
using System;
using System.Threading;
using protocol;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// 战斗: 章节界面挑战 NPC (1202 开始, 回合与波次, 1203 结算, 星级与奖励), 野外遇敌与捕捉, 竞技场挑战, 实时 PVP,
/// 以及战斗规则 (属性克制, 异常状态, 捕捉的分支)
/// </summary>
public class BattleTests
{
    private const string CST_CHAPTERS = "UIWindowRoot/Camera/ChildRoot/KKUISystem/PvePrepareWindow(Clone)/";
    private const string CST_LEVELS = "UIWindowRoot/Camera/ChildRoot/KKUISystem/InstancePrepareWindow(Clone)/";
    /// <summary>
    /// The battle root, kept with a trailing slash so child paths can be appended. TrimEnd('/')
    /// gives the root itself for existence checks.
    /// </summary>
    private const string CST_BATTLE = "KKBattleManager/m_root(Clone)/";
    private const string CST_PANEL = CST_BATTLE + "BattleUIRoot/Camera/BattlePanel/";
    private const string CST_RESULT = CST_BATTLE + "BattleUIRoot/m_battleResultPanel/";
    /// <summary>
    /// Holds the dialog arrow that UntilMyTurn and Fight click to get past NPC dialog.
    /// </summary>
    private const string CST_ILLUSTRATION = CST_BATTLE + "BattleEntityManager/m_npcIlluCS/";
    private const string CST_ARENA_BUILDING = "CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/ArenaItem/BuildingCollider";
    private const string CST_ARENA = "UIWindowRoot/Camera/ChildRoot/KKUISystem/KKArena/";
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";

    [Fact]
    public void NpcBattleFromChapterScreenIsWonWithStarsAndRewards()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            ChallengeYoungster(game);

            Fight(game, CST_RESULT + "m_pvePanel");

            // The outcome is checked three ways: the win panel, stars for level 120000002 that
            // agree with the lit star sprites, and the reward. 12000 gold plus the 200G reward
            // reads 12200.
            Assert.True(Active(CST_RESULT + "m_pvePanel/m_winPanel"));
            int stars = KKInstanceDataMgr.SharedInstance().GetLevelStarNum(120000002);
            Assert.InRange(stars, 1, 3);
            Assert.Equal(stars, Lit(CST_RESULT + "m_pvePanel/m_starGrid"));
            Assert.Equal("[ffffff]金币[-]\n200G", GameSession.Text(CST_RESULT + "m_pvePanel/m_rewardGrid/UIItemRewardSlot(Clone)/m_nameLabel"));
            Assert.Equal("12200", GameSession.Text("CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel"));

            // Going back from the result destroys the battle root.
            game.Run("click " + CST_RESULT + "m_pvePanel/m_backBtn");
            Assert.Null(Existing(CST_BATTLE.TrimEnd('/')));
        }
    }

    [Fact]
    public void GivingUpAnNpcBattleLosesItWithoutStarsOrRewards()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            ChallengeYoungster(game);
            UntilMyTurn(game);

            // The pause button is clicked on the player's first turn. With no skill chosen, Fight
            // then plays on to the lose panel.
            game.Run("click " + CST_BATTLE + "BattleUIRoot/m_pauseBtnGO");
            Fight(game, CST_RESULT + "m_pvePanel");

            Assert.True(Active(CST_RESULT + "m_pvePanel/m_losePanel"));
            // A loss gives no lit stars, no reward slot, no stored stars for the level, and gold
            // stays at 12000.
            Assert.Equal(0, Lit(CST_RESULT + "m_pvePanel/m_starGrid"));
            Assert.Null(Existing(CST_RESULT + "m_pvePanel/m_rewardGrid/UIItemRewardSlot(Clone)"));
            Assert.Equal(0, KKInstanceDataMgr.SharedInstance().GetLevelStarNum(120000002));
            Assert.Equal("12000", GameSession.Text("CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel"));
        }
    }

    // 水泡龟喝两瓶经验药水到 7 级 (630/660), 章节战斗里换它上场, 水枪打倒短裤小子的火尾蜥, 得到的经验让它升级: 弹出升级窗口
    [Fact]
    public void PetLevelsUpByWinningAChapterBattle()
    {
        const string CST_PETS = CST_UI + "CharacterWindow(Clone)/";
        const string CST_POTIONS = CST_PETS + "Node/EatExpPotionPanel(Clone)/";
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_foldBtn");
            game.Run("click " + CST_HUD + "m_foldBtnNode/SpriteButton(Clone)");
            game.WaitFor(() => Active(CST_PETS + "m_pveCardNode/2"), "the pets window");
            // Card 2 is the pet that the later switch waits for by id 20003. The panel label
            // reaching 630/660 confirms both potions were taken.
            game.Run("click " + CST_PETS + "m_pveCardNode/2");
            game.Run("click " + CST_PETS + "CharacterShowPanel(Clone)/m_eatExpPotionBtn");
            game.Run("click " + CST_POTIONS + "m_grid/UIExpPotionSlot(Clone)");
            game.Run("click " + CST_POTIONS + "m_grid/UIExpPotionSlot(Clone)");
            game.Run("click " + CST_POTIONS + "m_closeBtn");
            game.WaitFor(() => GameSession.Text(CST_PETS + "CharacterShowPanel(Clone)/m_lvExpLabel") == "630/660", "level 7");
            game.Run("click " + CST_PETS + "m_closeBtn");

            ChallengeYoungster(game);
            UntilMyTurn(game);
            // Slot002 switches to that pet. The test waits for the current player entity to carry
            // id 20003 before fighting.
            game.Run("click " + CST_PANEL + "BottomRightBar/m_pmListPanel/m_gridCS/slot002");
            game.Run("click \"ShowSkillWindow_UI Root(Clone)/m_rightBtn\"");
            Until(() => KKBattleEntityManager.GetCurrPlayerEntity().m_cardInfo.id == 20003, "the switch");
            // Fights with skillBtn01 until the level-up window appears. The HP bar then shows the
            // pet's name and Lv.8.
            Fight(game, "CharacterLevelUpUIRoot(Clone)", "skillBtn01");

            Assert.Equal("水泡龟", GameSession.Text(CST_PANEL + "PlayerHpBar/m_nameLabel"));
            Assert.Equal("Lv.8", GameSession.Text(CST_PANEL + "PlayerHpBar/m_lvLabel"));
        }
    }

    // 电光鼠的沙暴: 换它上场后用出, 战场是沙暴天气, 对话框里说起沙暴
    [Fact]
    public void SandstormSkillTurnsTheBattleWeatherToSandstorm()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            ChallengeYoungster(game);
            UntilMyTurn(game);
            string said = null;
            // Keeps the text only when it equals the localized sandstorm message. Any other dialog
            // keeps the previous value, so once set it stays set.
            Callback<string> onDialog = text => said = text == Localization.Get("WEATHER_MSG_TIPS3") ? text : said;
            Messenger.AddListener(KKMacro.CST_BATTLE_UPDATE_DIALOG, onDialog);
            try
            {
                game.Run("click " + CST_PANEL + "BottomRightBar/m_pmListPanel/m_gridCS/slot001");
                game.Run("click \"ShowSkillWindow_UI Root(Clone)/m_rightBtn\"");
                Until(() => KKBattleEntityManager.GetCurrPlayerEntity().m_cardInfo.id == 20002, "the switch");
                // Uses skillBtn02 until the battle weather is sandstorm. The listener goes in
                // finally, since Messenger is called statically and would otherwise outlive a
                // failed wait.
                Fight(game, () => WeatherMgr.Instance.CurBattleWeather == WeatherMgr.BattleWeatherType.BWSandstorm, "skillBtn02");
            }
            finally
            {
                Messenger.RemoveListener(KKMacro.CST_BATTLE_UPDATE_DIALOG, onDialog);
            }
            Assert.NotNull(said);
        }
    }

    [Fact]
    public void WildPetMetInTheFieldIsCaughtWithAMasterBall()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            MeetWildPet(game);

            // The ball in slot_001 is thrown. Wait lets the capture question's popup finish
            // opening before its confirm button is clicked.
            ThrowBall(game, "slot_001");
            Wait(1f);
            game.Run("click \"QueryWindow_UI Root(Clone)/m_twoBtnRightGo\"");
            Until(() => Active("GetPetWindow_UI Root(Clone)"), "the caught pet");
            Wait(0.5f);
            game.Run("click \"GetPetWindow_UI Root(Clone)/m_confirmGetBtn\"");
            Fight(game, CST_RESULT + "m_pvePanel");

            // A win, a fourth pet in the character list, and a count of 0 left for item 100200004.
            Assert.True(Active(CST_RESULT + "m_pvePanel/m_winPanel"));
            Assert.Equal(4, KKCharacterDataMgr.SharedInstance().GetPbCharacterList().Count);
            Assert.Equal(0, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(100200004));
        }
    }

    [Fact]
    public void BallsAreRefusedInNpcBattlesAndABrokenOutPetCostsTheThrowersTurn()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            ChallengeYoungster(game);
            UntilMyTurn(game);
            // Slot_000 in an NPC battle is refused with the popup.
            ThrowBall(game, "slot_000");
            Assert.Equal("这里不能使用精灵球", GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
        }
        // The second half uses its own session, because it needs a wild battle.
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            MeetWildPet(game);
            KKCharacterEntity hero = KKBattleEntityManager.GetCurrPlayerEntity();
            KKCharacterEntity wild = KKBattleEntityManager.GetCurrEnemyEntity();

            // Calls the capture handler directly with an empty CatchPetSC and a BabyBall, skipping
            // the throw. The test then waits for the player's pet to be marked to skip its turn.
            KKBattleEntityManager.CatchPetSuccProc(new CatchPetSC(), KKItem.PokeBallId.BabyBall);
            Until(() => hero.IsSkipThisTurn(), "the pet breaking out");

            Assert.Equal("可惜！差一点就抓到了！", GameSession.Text(CST_PANEL + "DialogPanel/m_contentLabel"));
            // The wild pet is still in the enemy camp and not marked as caught.
            Assert.Contains(wild, KKBattleEntityManager.GetCharacterListByCamp(KKCharacterEntity.CampType.E_ENEMY));
            Assert.False(wild.IsBeCatched());
        }
    }

    [Fact]
    public void TypeChartScalesSkillDamage()
    {
        // Pure calculation with no session. The same context is reused, and only the element types
        // and one buffer flag change between calls.
        KKAttackCntx cntx = new KKAttackCntx();
        cntx.m_attackerLv = 10;
        cntx.m_damage = 50;
        cntx.m_targetDef = 40;
        cntx.m_skillPower = 40;
        cntx.m_stab = cntx.m_criticalFactor = cntx.m_otherFactor = 1;
        cntx.m_attackElementType = KKPMElementType.E_FIRE;
        // Neutral is fire against normal, the base for every ratio below.
        float neutral = Damage(cntx, KKPMElementType.E_NORMAL, KKPMElementType.E_NONE);

        // Fire hits grass ×2, water ×0.5, and grass+bug ×4 (2 × 2). The reseeded random makes
        // these exact to three decimals.
        Assert.Equal(neutral * 2, Damage(cntx, KKPMElementType.E_GRASS, KKPMElementType.E_NONE), 3);
        Assert.Equal(neutral / 2, Damage(cntx, KKPMElementType.E_WATER, KKPMElementType.E_NONE), 3);
        Assert.Equal(neutral * 4, Damage(cntx, KKPMElementType.E_GRASS, KKPMElementType.E_BUG), 3);
        cntx.m_attackElementType = KKPMElementType.E_ELECTRIC;
        // Electric against water+ground, and normal against ghost, both give 0. With
        // m_haveForeSightBuffer set, normal against ghost is back to neutral.
        Assert.Equal(0f, Damage(cntx, KKPMElementType.E_WATER, KKPMElementType.E_GROUND));
        cntx.m_attackElementType = KKPMElementType.E_NORMAL;
        Assert.Equal(0f, Damage(cntx, KKPMElementType.E_GHOST, KKPMElementType.E_NONE));
        cntx.m_haveForeSightBuffer = true;
        Assert.Equal(neutral, Damage(cntx, KKPMElementType.E_GHOST, KKPMElementType.E_NONE), 3);
    }

    [Fact]
    public void PoisonDrainsAnEighthAtTurnEndWhileFireTypesCannotBeBurned()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            ChallengeYoungster(game);
            UntilMyTurn(game);
            KKCharacterEntity hero = KKBattleEntityManager.GetCurrPlayerEntity();
            KKCharacterEntity enemy = KKBattleEntityManager.GetCurrEnemyEntity();

            // A fire-type enemy (the youngster's pet) gets no Burn buffer at all.
            enemy.AddBufferDynamic((int)KKCharacterBuffer.BuffType.Burn, 3, hero);
            Assert.False(enemy.IsExistBuffer(KKCharacterBuffer.BuffType.Burn));

            // 回合结束时毒在两次记录之间发作 (监听按加入的先后调用)
            long beforePoison = -1;
            long afterPoison = -1;
            Callback<int> before = turn => beforePoison = enemy.GetCurrHp();
            Callback<int> after = turn => afterPoison = enemy.GetCurrHp();
            Messenger.AddListener(KKMacro.CST_BATTLE_TURN_END, before);
            enemy.AddBufferDynamic((int)KKCharacterBuffer.BuffType.Poison, 3, hero);
            Messenger.AddListener(KKMacro.CST_BATTLE_TURN_END, after);
            try
            {
                game.Run("click " + CST_PANEL + "BottomRightBar/m_skillPanel/m_gridCS/skillBtn00");
                // Waits for the first turn end: afterPoison starts at -1, so any recorded HP stops
                // the loop.
                Until(() => afterPoison >= 0, "the turn end");
            }
            finally
            {
                Messenger.RemoveListener(KKMacro.CST_BATTLE_TURN_END, before);
                Messenger.RemoveListener(KKMacro.CST_BATTLE_TURN_END, after);
            }

            Assert.True(enemy.IsExistBuffer(KKCharacterBuffer.BuffType.Poison));
            // Both HP readings come after the skill's hit, so their difference is only the poison
            // tick. For example, a default HP of 100 gives 100 / 8f = 12.5, cast to 12.
            Assert.Equal((long)(enemy.GetDefaultHp() / 8f), beforePoison - afterPoison);
        }
    }

    // 同一个随机数种子下算伤害 (随机系数相同)
    private static float Damage(KKAttackCntx cntx, KKPMElementType target1, KKPMElementType target2)
    {
        // Sets both target types on the shared context on every call, so a call never carries the
        // previous call's second type.
        cntx.m_targetElementType1 = target1;
        cntx.m_targetElementType2 = target2;
        KKGameUtils.CreateGameRandom(1);
        return KKBattleDataMgr.CalcDamage(cntx);
    }

    // 从镇上走进一号道路, 在草丛里来回走到遇见野生精灵 (2007), 等到轮到自己
    private static void MeetWildPet(GameSession game)
    {
        const string CST_JOYSTICK = "CityUIRoot/ChildRoot/CityMainUIController/Anchor-BottomLeft/JoystickPanel/NguiJoystick";
        // Waits until both the player entity and the town's NPCs exist before steering.
        game.WaitFor(() => KKPlayerControllerEntity.SharedInstance() != null && KKSceneMgr.Instance.NpcDict.Count > 0, "the player in town");
        game.Step(0.5f);
        game.Run("drag " + CST_JOYSTICK + " -80 0 2");
        game.Run("drag " + CST_JOYSTICK + " 0 80 4");
        // Left, then up, leads into the route scene 110000003. The test waits for the scene and
        // its NPCs.
        game.WaitFor(() => SceneManager.GetActiveScene().name == "110000003" && KKSceneMgr.Instance.NpcDict.Count > 0, "the route");
        game.Step(0.5f);
        game.Run("drag " + CST_JOYSTICK + " 0 80 2");
        // The condition drags up, then down, each time it is checked, so the player paces on the
        // spot until playerState becomes EnterBattle.
        game.WaitFor(() =>
        {
            game.Run("drag " + CST_JOYSTICK + " 0 80 0.5");
            game.Run("drag " + CST_JOYSTICK + " 0 -80 0.5");
            return KKSceneDataMgr.playerState == KKSceneDataMgr.PlayerState.EnterBattle;
        }, "an encounter");
        Until(() => Active(CST_PANEL + "BottomRightBar/m_root"), "the wild battle");
    }

    // 背包面板的精灵球一栏里点一个球
    private static void ThrowBall(GameSession game, string slot)
    {
        // The poke ball tab is opened first, so the slot path exists in the item grid.
        game.Run("click " + CST_PANEL + "BottomRightBar/m_root/BackpackPanel/m_pokeballTypeBtn");
        game.Run("click " + CST_PANEL + "BottomRightBar/m_root/BackpackPanel/m_itemGrisCS/" + slot);
    }

    [Fact]
    public void ArenaChallengeIsWonForScoreAndHonor()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click \"" + CST_ARENA_BUILDING + "\"");
            game.WaitFor(() => Active(CST_ARENA + "ActivityList/RolePos/1/Challenge"), "the challenge list");
            // Waits for pending replies so the rival list is filled before its name is read.
            game.WaitForReplies();
            Assert.Equal("训练家阿龙", GameSession.Text(CST_ARENA + "ActivityList/RolePos/1/Name"));

            game.Run("click " + CST_ARENA + "ActivityList/RolePos/1/Challenge");
            game.Run("click " + CST_ARENA + "KKArenaGoGame/Bg2/KKScrollViewY(Clone)/Grid/20001");
            game.Run("click " + CST_ARENA + "KKArenaGoGame/Bg2/Challenge");
            Until(() => Active(CST_BATTLE.TrimEnd('/')), "the arena battle");
            Fight(game, CST_RESULT + "m_arenaPanel");

            // Score 560 plus 20 gives 580, and honor goes up by 30.
            Assert.Equal("当前积分：580 [00ff00](+20)[-]", GameSession.Text(CST_RESULT + "m_arenaPanel/m_scoreLabel"));
            Assert.Equal("荣誉 +30", GameSession.Text(CST_RESULT + "m_arenaPanel/m_honorLabel"));
            game.Run("click " + CST_RESULT + "m_arenaPanel/m_backBtn");
            game.WaitFor(() => GameSession.Text(CST_ARENA + "ActivityShow/ChallengeTime/ChallengeTime") == "3/5", "the challenges left");

            //战报里多了这一次
            game.Run("click " + CST_ARENA + "ActivityShow/Records/RankTime/PvpRecord");
            game.WaitFor(() => GameSession.Existing(CST_UI + "KKArenaRecord(Clone)/KKScrollViewVertical/Grid") != null, "the records");
            // Two rows now. Existing picks the first row by name, and it reads 580, while it read
            // 560 in ArenaTests before any challenge.
            Assert.Equal(2, GameSession.Existing(CST_UI + "KKArenaRecord(Clone)/KKScrollViewVertical/Grid").transform.childCount);
            Assert.Equal("积分 580", GameSession.Text(CST_UI + "KKArenaRecord(Clone)/KKScrollViewVertical/Grid/KKArenaRecordSub(Clone)/Name"));
        }
    }

    [Fact]
    public void RealTimePvpMatchIsFoughtRoundByRoundOverTcp()
    {
        using (GameSession game = new GameSession())
        {
            OpenRealPvp(game);
            game.Run("click " + CST_UI + "RealPvpWindow(Clone)/m_startMatchBtn");
            Until(() => Active(CST_BATTLE.TrimEnd('/')), "the matched battle");
            // The match opens the battle and names the opponent in the PVP window.
            Assert.Equal("训练家阿龙", GameSession.Text(CST_UI + "RealPvpWindow(Clone)/m_opponentNameLabel"));
            Fight(game, CST_RESULT + "m_realPvpPanel");

            Assert.True(Active(CST_RESULT + "m_realPvpPanel/m_winPanel"));
            game.Run("click " + CST_RESULT + "m_realPvpPanel/m_backBtn");
            // After the win and back, the battle root is gone and the start button shows again.
            Assert.Null(Existing(CST_BATTLE.TrimEnd('/')));
            Assert.True(Active(CST_UI + "RealPvpWindow(Clone)/m_startMatchBtn"));
        }
    }

    // 实时 PVP 的规则面板列出 8 个段位和各自的起始积分
    [Fact]
    public void RealTimePvpRulesListTheEightTiers()
    {
        using (GameSession game = new GameSession())
        {
            OpenRealPvp(game);
            game.Run("click " + CST_UI + "RealPvpWindow(Clone)/m_ruleBtn");
            // Tiers are labels 1 to 8. Tier 8 starts at 2200.
            Assert.Equal("新人训练家", GameSession.Text(CST_UI + "RealPvpWindow(Clone)/m_rulePanel/m_levelLabel1"));
            Assert.Equal("冠军训练家", GameSession.Text(CST_UI + "RealPvpWindow(Clone)/m_rulePanel/m_levelLabel8"));
            Assert.Equal("2200", GameSession.Text(CST_UI + "RealPvpWindow(Clone)/m_rulePanel/m_NumlLabel8"));
        }
    }

    // 匹配要等一会儿: 匹配到对手之前取消, 之后也不会开战
    [Fact]
    public void RealTimePvpMatchCancelledBeforeAnOpponentIsFound()
    {
        using (GameSession game = new GameSession())
        {
            OpenRealPvp(game);
            game.Run("click " + CST_UI + "RealPvpWindow(Clone)/m_startMatchBtn");
            // While matching, the cancel button shows. Four seconds of game time after cancelling,
            // no battle has started.
            Assert.True(Active(CST_UI + "RealPvpWindow(Clone)/m_cancelMatchBtn"));
            game.Run("click " + CST_UI + "RealPvpWindow(Clone)/m_cancelMatchBtn");
            game.Step(4f);
            Assert.Null(Existing(CST_BATTLE.TrimEnd('/')));
            Assert.True(Active(CST_UI + "RealPvpWindow(Clone)/m_startMatchBtn"));
        }
    }

    // 今天的实时 PVP 次数用完: 开始匹配只提示次数不足, 不去匹配
    [Fact]
    public void RealTimePvpMatchIsRefusedWithNoAttemptsLeft()
    {
        using (GameSession game = new GameSession())
        {
            // Edits the PVPBattleSC for 10001 to have no remaining challenges before the window is
            // opened, so the window reads the edited value.
            game.SetPaid<PVPBattleSC>(10001, pvp => pvp.remainingChallengeTimes = 0);
            OpenRealPvp(game);
            game.Run("click " + CST_UI + "RealPvpWindow(Clone)/m_startMatchBtn");
            Assert.Equal(Localization.Get("PLUNDER_NUM_NOT_ENOUGH"), GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
            Assert.True(Active(CST_UI + "RealPvpWindow(Clone)/m_startMatchBtn"));
        }
    }

    // 主城折叠按钮里的活动大厅 -> 实时对战
    private static void OpenRealPvp(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "m_foldBtn");
        game.Run("click " + CST_HUD + "m_foldBtnNode/PvpButton(Clone)");
        // Hall cell 4 is real-time PVP. The window counts as ready once the self label reads 小智.
        game.WaitFor(() => Active(CST_UI + "KKActivity/Body/KKScrollViewX(Clone)/Grid/4"), "the activity list");
        game.Run("click " + CST_UI + "KKActivity/Body/KKScrollViewX(Clone)/Grid/4");
        game.WaitFor(() => GameSession.Text(CST_UI + "RealPvpWindow(Clone)/m_selfNameLabel") == "小智", "the real-time PVP window");
    }

    // 主城小地图的关卡按钮 -> 章节 (一号道路) -> 短裤小子 -> 挑战
    private static void ChallengeYoungster(GameSession game)
    {
        game.Run("click CityUIRoot/ChildRoot/MiniMap/npcListBtn");
        game.Run("click \"" + CST_CHAPTERS + "m_preparePanel/m_chapter_01Node/m_chapterItem(Clone)/m_enterBtn\"");
        // Waits until the portrait sprite is the youngster's, so the challenge button acts on that
        // NPC.
        game.WaitFor(() => Sprite(CST_LEVELS + "m_npcPortrait") == "PM_Npc_Youngster", "the youngster selected");
        game.Run("click \"" + CST_LEVELS + "m_challengeNpcBtn\"");
        Until(() => Active(CST_BATTLE.TrimEnd('/')), "the battle scene");
    }

    // 点过开场对话, 等到技能栏出现
    internal static void UntilMyTurn(GameSession game)
    {
        // A frame in which the dialog arrow was clicked never counts as done. Only a frame with no
        // arrow and an active skill bar ends the wait.
        Until(() => Click(game, CST_ILLUSTRATION + "m_arrowGo") ? false : Active(CST_PANEL + "BottomRightBar/m_root"), "the skill panel");
    }

    // 打到出现结算面板: 点开场与结束的对话, 换下倒下的精灵, 每次问到 "要做什么" 时用第一个 (或所给的) 技能 (只点一次)
    internal static void Fight(GameSession game, string resultPanel, string skill = "skillBtn00")
    {
        // The default skill is the first button, skillBtn00.
        Fight(game, () => Active(resultPanel), skill);
    }

    // 同上, 打到 done 成立
    internal static void Fight(GameSession game, Func<bool> done, string skill)
    {
        int prompts = 0;
        int answered = 0;
        // Counts dialog texts ending in "要做什么？". Answered trails this count, so each prompt gets
        // at most one skill click.
        Callback<string> onDialog = text => prompts += text.EndsWith("要做什么？") ? 1 : 0;
        Messenger.AddListener(KKMacro.CST_BATTLE_UPDATE_DIALOG, onDialog);
        try
        {
            Until(() =>
            {
                // Short-circuit order: while not done, a dialog arrow is clicked first, then the
                // change window is closed, and only on a frame with neither is a skill used. For
                // example, with prompts 1 and answered 0 the skill is clicked and answered becomes
                // 1. Later frames click nothing until a second prompt arrives.
                if (!done() && !Click(game, CST_ILLUSTRATION + "m_arrowGo") && !Click(game, "CharacterChangeWindow_UIRoot(Clone)/m_closeBtn")
                    && prompts > answered && Active(CST_PANEL + "BottomRightBar/m_root"))
                {
                    answered = prompts;
                    Click(game, CST_PANEL + "BottomRightBar/m_skillPanel/m_gridCS/" + skill);
                }
                return done();
            }, "the battle result");
        }
        finally
        {
            Messenger.RemoveListener(KKMacro.CST_BATTLE_UPDATE_DIALOG, onDialog);
        }
    }

    // 跑一段游戏时间 (等弹窗的出现动画)
    private static void Wait(float seconds)
    {
        // Steps frames with no sleep, covering seconds of game time in steps of CST_FRAME_TIME,
        // unlike Until.
        for (float t = 0f; t < seconds; t += GameHost.CST_FRAME_TIME)
        {
            EngineHost.Frame(GameHost.CST_FRAME_TIME);
        }
    }

    // 对象在显示时点它
    private static bool Click(GameSession game, string path)
    {
        // A hidden or absent object is not clicked and gives false. UntilMyTurn and Fight use that
        // result to decide whether to keep going.
        if (!Active(path))
        {
            return false;
        }
        game.Run("click " + path);
        return true;
    }

    // 逐帧跑游戏时间 (不按真实时间等待), 网络回包在后台到达
    private static void Until(Func<bool> done, string what)
    {
        // At most 30 × 300 = 9000 frames, each after a 1 ms sleep. The limit counts frames, not
        // wall time.
        for (int i = 0; i < 30 * 300 && !done(); i++)
        {
            Thread.Sleep(1);
            EngineHost.Frame(GameHost.CST_FRAME_TIME);
        }
        // Done is checked once more for the message, so a condition that clicks can act again
        // here.
        Assert.True(done(), "timed out waiting for " + what);
    }

    // 按路径找已有的对象 (GameHost.Find 在占位对象下会补出缺的子对象)
    private static GameObject Existing(string path)
    {
        string[] names = path.Split('/');
        // Segments match child names exactly, and the first match wins. A missing segment gives
        // null rather than a new object.
        GameObject root = EngineHost.RootObjects().Find(go => go.name == names[0]);
        Transform t = root == null ? null : root.transform;
        for (int i = 1; i < names.Length && t != null; i++)
        {
            Transform found = null;
            for (int c = 0; c < t.childCount && found == null; c++)
            {
                found = t.GetChild(c).name == names[i] ? t.GetChild(c) : null;
            }
            t = found;
        }
        return t == null ? null : t.gameObject;
    }

    private static bool Active(string path)
    {
        GameObject go = Existing(path);
        // Uses activeInHierarchy, so an object under a hidden parent counts as not shown.
        return go != null && go.activeInHierarchy;
    }

    private static string Sprite(string path)
    {
        GameObject go = Existing(path);
        // Gives null when the object is missing. The object is expected to carry a UISprite.
        return go == null ? null : go.GetComponent<UISprite>().spriteName;
    }

    // 亮起的星星数
    private static int Lit(string grid)
    {
        int lit = 0;
        foreach (UISprite star in GameHost.Find(grid).GetComponentsInChildren<UISprite>())
        {
            // Only sprites named star_01 count, so a loss gives 0.
            lit += star.spriteName == "star_01" ? 1 : 0;
        }
        return lit;
    }
}
