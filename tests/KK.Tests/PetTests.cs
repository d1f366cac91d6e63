/*
 * Drives a running game session through the pet screens and checks what the UI shows against the
 * player data held by the client's singleton managers. Each test opens its own GameSession in a
 * using block and reaches the city through EnterCity or a login. It then sends click, drag, type
 * and show commands addressed by hierarchy path and waits on predicates until the effect appears.
 * Path constants are concatenated into longer paths, and small helpers read labels, sprites, item
 * counts and pet records so that assertions compare plain strings and numbers.
 */
using System.Collections.Generic;
using System.IO;
using protocol;
using UnityEngine;
using Xunit;

/// <summary>
/// 精灵: 主城的精灵界面 (详情, 经验药水, 技能升级, 升星, 进阶, 进化), 阵容窗口, 精灵中心, 图鉴, 交精灵的任务, 训练营, 战斗中换精灵
/// </summary>
public class PetTests
{
    private const string CST_CITY = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_WIN = "UIWindowRoot/Camera/ChildRoot/KKUISystem/CharacterWindow(Clone)/";
    /// <summary>
    /// The detail panel sits under the character window, so its paths are built on CST_WIN and
    /// break together with it if the window's path changes.
    /// </summary>
    private const string CST_SHOW = CST_WIN + "CharacterShowPanel(Clone)/";
    private const string CST_POPUP = "PopupWindow_UI Root(Clone)/m_contentLabel";
    private const string CST_GOLD = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel";
    private const string CST_CRYSTAL = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_crystalLabel";
    /// <summary>
    /// This is the material item whose remaining count the upgrade, star, quality and evolution
    /// tests read through Count after each payment.
    /// </summary>
    private const int CST_STONE = 130100001;
    private const string CST_TEAM = "UIWindowRoot/Camera/ChildRoot/KKUISystem/TeamsWindow(Clone)/";
    private const string CST_ELF = "UIWindowRoot/Camera/ChildRoot/KKUISystem/ElfCenter/Body/MyComputer/";
    /// <summary>
    /// The trailing "1" addresses the first cell of the stored-pet grid; after StorePet it holds
    /// the pet moved into the computer.
    /// </summary>
    private const string CST_ELF_STORED = CST_ELF + "Right/KKScrollViewY_TX(Clone)/Grid/1";
    private const string CST_AVATARS = "CityUIRoot/ChildRoot/CityMapPanel/m_teamHeroesRoot";
    /// <summary>
    /// The escaped quotes are part of the value because the path contains spaces. Elsewhere, paths
    /// with spaces are wrapped in quotes where they are built into a Run command.
    /// </summary>
    private const string CST_BASTION = "\"CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/BastionItem/BuildingCollider\"";

    // 进主城 (平台配置是静态缓存的: 先按本局的数据副本重读, 才连得上本局的服务器)
    private static void EnterCity(GameSession game)
    {
        // ParseConfig must run before EnterCity. Otherwise the statically cached configuration
        // from an earlier session would still point the client at that session's server.
        KKPlatformDataMgr.SharedInstance().ParseConfig(File.ReadAllText(Path.Combine(EngineHost.DataPath, "StreamingAssets", "KKPlatform.xml")));
        game.EnterCity();
    }

    // 主城 HUD: 展开按钮, 再点精灵按钮
    private static void OpenCharacterWindow(GameSession game)
    {
        EnterCity(game);
        game.Run("click " + CST_CITY + "m_foldBtn");
        game.Run("click " + CST_CITY + "m_foldBtnNode/SpriteButton(Clone)");
        // The window counts as open only once the detail panel names the first team pet. Clicks
        // made before that would hit controls that do not exist yet.
        game.WaitFor(() => GameSession.Text(CST_SHOW + "m_nameLabel") == "小火", "the character window");
    }

    /// <summary>
    /// Reads the client's current record for a pet by its serial id. Tests poll it inside WaitFor,
    /// so they see server replies as soon as the manager applies them.
    /// </summary>
    private static Card Pet(long serialId)
    {
        return KKCharacterDataMgr.SharedInstance().GetPbCharacter(serialId);
    }

    /// <summary>
    /// An item the player no longer holds has no entry. It reads as 0, so a fully spent material
    /// can be asserted with Equal(0, ...) instead of failing on null.
    /// </summary>
    private static int Count(int itemId)
    {
        ItemMsg item = KKItemDataMgr.SharedInstance().GetPbItemInfo(itemId);
        return item == null ? 0 : item.itemCount;
    }

    // 同名子对象中的第 index 个下的文字
    private static string ChildText(string parent, int index, string path)
    {
        // GetChild is zero-based in sibling order, so index 1 is the second clone under the
        // parent. This works where several children share a name and a plain path would match only
        // one of them.
        return GameHost.Find(parent).transform.GetChild(index).Find(path).GetComponent<UILabel>().text;
    }

    private static string Sprite(string path)
    {
        // Returns the atlas sprite name, not the displayed text, which is how icons and quality
        // frames are checked.
        return GameHost.Find(path).GetComponent<UISprite>().spriteName;
    }

    // 个体值 (类型 1..6 依次) 连成一行
    private static string Values(List<Ability> abilities)
    {
        // Joining all six values into one string lets a whole set of individual values be compared
        // in one equality. The order is that of the list, so two sets match only if they are also
        // in the same type order.
        return string.Join(",", abilities.ConvertAll(a => a.value));
    }

    private static void WaitPopup(GameSession game, string text)
    {
        // Waits on the popup text rather than asserting it at once, because some popups appear
        // only after a server reply.
        game.WaitFor(() => GameSession.Text(CST_POPUP) == text, "the popup " + text);
    }

    [Fact]
    public void CharacterWindowListsTeamPetsAndShowsTheFirstOnesDetails()
    {
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);

            // The pet list is zero-based: node 1 is the second team pet and node 2 the third. Node
            // 0 is the pet shown first in the detail panel.
            Assert.Equal("电光鼠", GameSession.Text(CST_WIN + "m_pveCardNode/1/m_characterSlot/UICharacterIconSet(Clone)/m_nameLabel"));
            Assert.Equal("Lv.6", GameSession.Text(CST_WIN + "m_pveCardNode/2/m_characterSlot/UICharacterIconSet(Clone)/LvLabel"));
            Assert.Equal("Lv.12", GameSession.Text(CST_SHOW + "m_lvLabel"));
            Assert.Equal("300/1700", GameSession.Text(CST_SHOW + "m_lvExpLabel"));
            Assert.Equal("[ffffff]火尾蜥[-]", GameSession.Text(CST_WIN + "m_abilityPanel/m_nameLabel"));
            Assert.Equal("127/225", GameSession.Text(CST_WIN + "m_abilityPanel/m_hpLabel"));
            Assert.Equal("火花", ChildText(CST_WIN + "m_skillPanel/m_skillItemGrid", 1, "m_skillNameLab"));
            // Six slot children are expected; the formation strings elsewhere also carry six
            // positions.
            Assert.Equal(6, GameHost.Find(CST_SHOW + "m_slotsRootTrans").transform.childCount);

            // 点第三只: 详情换成它
            game.Run("click " + CST_WIN + "m_pveCardNode/2");
            // Clicking a list node has to refresh the detail panel. A stale panel would still show
            // the first pet's name and experience.
            Assert.Equal("水泡龟", GameSession.Text(CST_SHOW + "m_nameLabel"));
            Assert.Equal("150/520", GameSession.Text(CST_SHOW + "m_lvExpLabel"));
        }
    }

    // 能力页的战力: 按当前精灵的六项能力算 (小火 508), 换精灵跟着换 (水泡龟 425)
    [Fact]
    public void AbilityPanelShowsTheShownPetsCombatPower()
    {
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            Assert.Equal("508", GameSession.Text(CST_WIN + "m_abilityPanel/m_powerLabel"));

            game.Run("click " + CST_WIN + "m_pveCardNode/2");
            Assert.Equal("425", GameSession.Text(CST_WIN + "m_abilityPanel/m_powerLabel"));
        }
    }

    // 能力页的属性问号: 打开属性说明图 (贴图包的 character_property.jpg), 点背景关上
    [Fact]
    public void PropertyHelpShowsItsPictureAndClosesOnTheBackground()
    {
        const string CST_HELP = "CharacterPropetyWindow_UI Root(Clone)";
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_WIN + "m_abilityPanel/m_PropetyQuestBtn");
            // Gives the help window time to load and assign its texture before the texture's width
            // is read.
            game.Step(0.2f);
            Assert.Equal(256, GameHost.Find(CST_HELP + "/m_setTexture").GetComponent<UITexture>().mainTexture.width);

            game.Run("click \"" + CST_HELP + "/m_CloseBg\"");
            game.Step(0.2f);
            // Existing returns null once the object is gone, so this proves the window was
            // destroyed and not merely hidden.
            Assert.Null(GameSession.Existing(CST_HELP));
        }
    }

    // 技能页的回溯: 列出还没解锁的成长技能 (水泡龟 12 级学会猛撞), 关上后回到技能页
    [Fact]
    public void RecallPanelListsTheGrowSkillsStillLocked()
    {
        const string CST_RECALL = CST_WIN + "m_skillPanel/m_recallSkillPanel/";
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_WIN + "m_pveCardNode/2");
            game.Run("click " + CST_WIN + "m_skillToggle");
            game.Run("click " + CST_WIN + "m_skillPanel/m_recallSkillBtn");
            Assert.Equal("猛撞", GameSession.Text(CST_RECALL + "m_skillItemNode/m_unlockSkillItem(Clone)/m_skillNameLab"));
            Assert.Equal("Lv.12 解锁", GameSession.Text(CST_RECALL + "m_skillItemNode/m_unlockSkillItem(Clone)/m_lockLabel"));

            game.Step(0.2f);
            game.Run("click " + CST_RECALL + "m_closeBtn");
            // The recall panel is only deactivated, not destroyed, so the check reads activeSelf
            // on the object Find still returns.
            Assert.False(GameHost.Find(CST_RECALL.TrimEnd('/')).activeSelf);
        }
    }

    // 回溯换下的技能 (电光鼠的猛撞): 回溯面板点它, 替换面板里选要换下的上阵技能 (没选时不能替换), 换下电击后猛撞上阵 (1423), 电击进回溯列表
    [Fact]
    public void RecallingAReplacedSkillSwapsItWithTheChosenOne()
    {
        const string CST_SKILLS = CST_WIN + "m_skillPanel/";
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_WIN + "m_pveCardNode/1");
            game.Run("click " + CST_WIN + "m_skillToggle");
            game.Run("click " + CST_SKILLS + "m_recallSkillBtn");
            Assert.Equal("猛撞", GameSession.Text(CST_SKILLS + "m_recallSkillPanel/m_skillItemNode/m_recallSkillItem(Clone)/m_skillNameLab"));
            game.Step(0.1f);
            // The 0.1 second step before this click lets the recall list finish building, so the
            // button exists when the click lands.
            game.Run("click " + CST_SKILLS + "m_recallSkillPanel/m_skillItemNode/m_recallSkillItem(Clone)/m_recallBtn");
            Assert.Equal("要让电光鼠学会猛撞，换掉哪个技能？", GameSession.Text(CST_SKILLS + "m_replaceSkillPanel/m_replaceLabel"));

            game.Step(0.1f);
            game.Run("click " + CST_SKILLS + "m_replaceSkillPanel/m_replaceBtn");
            // Without a selection, the replace button is refused on the client and only a prompt
            // appears, so the popup can be asserted immediately.
            Assert.Equal("请选择要换掉的技能", GameSession.Text(CST_POPUP));
            // NGUIHost.Click on the transform child chooses the second equipped skill, the one
            // named in the test's comment, which has no unique path of its own.
            NGUIHost.Click(GameHost.Find(CST_SKILLS + "m_replaceSkillPanel/m_usingSkillNode").transform.GetChild(1).gameObject);
            game.Run("click " + CST_SKILLS + "m_replaceSkillPanel/m_replaceBtn");
            WaitPopup(game, "替换成功");
            game.Step(0.3f);
            // The replaced skill stays in the pet's record with its using flag cleared. That is
            // why it reappears in the recall list below instead of disappearing.
            Assert.False(Pet(20002).skills.Find(s => s.skillId == 400100002).@using);
            Assert.Equal("猛撞", ChildText(CST_SKILLS + "m_skillItemGrid", 1, "m_skillNameLab"));
            Assert.Equal("电击", GameSession.Text(CST_SKILLS + "m_recallSkillPanel/m_skillItemNode/m_recallSkillItem(Clone)/m_skillNameLab"));
        }
    }

    // 学习机学技能: 学习面板里点有学习机的猛撞, 替换面板里换下撞击 (1423), 学习机用掉, 猛撞上阵
    [Fact]
    public void LearningASkillFromItsMachineSpendsTheMachine()
    {
        const string CST_SKILLS = CST_WIN + "m_skillPanel/";
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_WIN + "m_skillToggle");
            game.Run("click " + CST_SKILLS + "m_studySkillBtn");
            game.Run("click " + CST_SKILLS + "m_studyBoxSkillNode/m_growSkillItemPrefab(Clone)");
            Assert.Equal("要让火尾蜥学会猛撞，换掉哪个技能？", GameSession.Text(CST_SKILLS + "m_replaceSkillPanel/m_replaceLabel"));

            game.Step(0.1f);
            // Child 0 is the first equipped skill; afterwards grid slot 0 holds the new skill in
            // its place.
            NGUIHost.Click(GameHost.Find(CST_SKILLS + "m_replaceSkillPanel/m_usingSkillNode").transform.GetChild(0).gameObject);
            game.Run("click " + CST_SKILLS + "m_replaceSkillPanel/m_replaceBtn");
            WaitPopup(game, "替换成功");
            game.Step(0.3f);
            // The machine's count drops to 0 here, which Count reports through its null case, so
            // exactly one machine was held and spent.
            Assert.Equal(0, Count(150100001));
            Assert.Equal("猛撞", ChildText(CST_SKILLS + "m_skillItemGrid", 0, "m_skillNameLab"));
        }
    }

    // 喝药水: 点药水格若干次, 关面板时提交 (1402), 等级经验以回复为准; 精灵到训练家等级 (8 级) 后不能再喝
    [Fact]
    public void ExpPotionsLevelThePetUpUntilTheTrainersLevel()
    {
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_WIN + "m_pveCardNode/2");

            Feed(game, 2);
            // The label is polled because the level changes only when the reply to the submission
            // sent on closing the panel arrives.
            game.WaitFor(() => GameSession.Text(CST_SHOW + "m_lvLabel") == "Lv.7", "level 7");
            // The figures fit 500 experience per potion: 150 + 2 × 500 = 1150, less the 520 needed
            // for level 6, leaves 630 of 660 at level 7.
            Assert.Equal("630/660", GameSession.Text(CST_SHOW + "m_lvExpLabel"));
            Assert.Equal(3, Count(100400001));

            // Three clicks at 630/660 use only one potion: 630 + 500 = 1130, minus 660 is 470 of
            // 820 at level 8. The trainer's level stops the rest, so the count goes from 3 to 2
            // and not to 0.
            Feed(game, 3);
            game.WaitFor(() => GameSession.Text(CST_SHOW + "m_lvLabel") == "Lv.8", "level 8");
            Assert.Equal("470/820", GameSession.Text(CST_SHOW + "m_lvExpLabel"));
            Assert.Equal(2, Count(100400001));

            // The pet is now at the trainer's level 8, so the button is refused before the panel
            // opens and a localized message is shown.
            game.Run("click " + CST_SHOW + "m_eatExpPotionBtn");
            Assert.Equal(Localization.Get("CHARACTER_IS_TOP_LV"), GameSession.Text(CST_POPUP));
        }
    }

    /// <summary>
    /// Clicks the first potion slot once per potion and then closes the panel. Closing is what
    /// submits the choice, so the pet's level changes only after this returns and the reply
    /// arrives.
    /// </summary>
    private static void Feed(GameSession game, int potions)
    {
        const string CST_PANEL = CST_WIN + "Node/EatExpPotionPanel(Clone)/";
        game.Run("click " + CST_SHOW + "m_eatExpPotionBtn");
        for (int i = 0; i < potions; i++)
        {
            game.Run("click " + CST_PANEL + "m_grid/UIExpPotionSlot(Clone)");
        }
        game.Run("click " + CST_PANEL + "m_closeBtn");
    }

    // 技能升级: 花费按技能等级取技能表的一行 (2 级: 2 个进化石碎片, 1000 金币); 材料不够时客户端拒绝, 不发请求
    [Fact]
    public void SkillUpgradeSpendsTheSkillTablesCostAndStopsWhenMaterialRunsOut()
    {
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_WIN + "m_skillToggle");
            string upgrade = "click " + CST_WIN + "m_skillPanel/m_skillItemGrid/m_skillItemPrefab(Clone)/m_upgradeBtn";

            game.Run(upgrade);
            // Paying the 1000 gold of the level-2 row leaves 11000, so the session starts with
            // 12000. Six pieces minus the row's 2 leaves the 4 asserted below.
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "11000", "the gold paid");
            Assert.Equal(3, Pet(20001).skills.Find(s => s.skillId == 400100001).level);
            Assert.Equal(4, Count(CST_STONE));

            // The 0.7 second step separates the first upgrade's reply from the second click.
            game.Step(0.7f);
            game.Run(upgrade);
            // The skill is now at level 3 and only 4 pieces remain, so the client rejects the next
            // row on its own. The unchanged gold and level below show that nothing reached the
            // server.
            WaitPopup(game, Localization.Get("MAT_NOT_ENOUGH"));
            game.Step(0.5f);
            Assert.Equal("11000", GameSession.Text(CST_GOLD));
            Assert.Equal(3, Pet(20001).skills.Find(s => s.skillId == 400100001).level);
        }
    }

    // 升星: 花费按星级取升星表的一行, 客户端不查, 服务器查; 材料不够时回错误, 星级不变
    [Fact]
    public void StarUpPaysTheStarRowAndIsRefusedWhenMaterialIsShort()
    {
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_WIN + "m_breakToggle");
            game.Run("click " + CST_WIN + "m_breakPanel/m_upgradeStarBtn");
            // Here the refusal comes back from the server as a popup, unlike the client-side
            // refusal in the skill test, and the first pet keeps star 2.
            WaitPopup(game, "材料不足");
            Assert.Equal(2, Pet(20001).star);

            // The star panel is reopened for the second pet, because selecting another pet in the
            // list does not keep the break tab shown.
            game.Run("click " + CST_WIN + "m_pveCardNode/1");
            game.Run("click " + CST_WIN + "m_breakToggle");
            game.Run("click " + CST_WIN + "m_breakPanel/m_upgradeStarBtn");
            game.WaitFor(() => Pet(20002).star == 2, "star 2");
            game.Step(0.5f);
            Assert.Equal(2, GameHost.Find(CST_WIN + "m_breakPanel/m_currStarNode").transform.childCount);
            // This row costs 1000 gold and 5 pieces: 12000 drops to 11000 and 6 pieces to 1.
            Assert.Equal("11000", GameSession.Text(CST_GOLD));
            Assert.Equal(1, Count(CST_STONE));
        }
    }

    // 进阶 (突破按钮): 品质加一, 图标框换成新品质
    [Fact]
    public void QualityUpRaisesTheQualityAndPaysTheUpgradeRow()
    {
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_WIN + "m_pveCardNode/2");
            game.Run("click " + CST_WIN + "m_tupoBtn");
            game.Run("click " + CST_WIN + "m_upgradePanel/m_breakbtn");
            game.WaitFor(() => Pet(20003).quality == 2, "quality 2");
            game.Step(0.5f);
            // The frame sprite name carries the quality number, so quality 2 reads as
            // quality_frame_2 on the third list slot.
            Assert.Equal("quality_frame_2", Sprite(CST_WIN + "m_pveCardNode/2/m_characterSlot/bg"));
            Assert.Equal("11000", GameSession.Text(CST_GOLD));
            // The quality row costs 1000 gold and 2 pieces: 12000 drops to 11000 and 6 pieces to
            // 4.
            Assert.Equal(4, Count(CST_STONE));
        }
    }

    // 进化: 火尾蜥 12 级进化成火焰蜥 (进化动画看完点继续), 扣 3000 金币与 3 个碎片
    [Fact]
    public void EvolutionTurnsThePetIntoItsSuperiorForm()
    {
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_WIN + "m_transferToggle");
            game.Run("click " + CST_WIN + "m_trasferPanel/m_confirmEvolutionBtn");
            game.WaitFor(() => GameHost.Find("EvolutionPanel(Clone)") != null, "the evolution window");
            game.Step(0.2f);
            // The first click on the story button starts the evolution sequence. EngineHost.Run
            // then advances ten seconds so the animation finishes before the second click
            // continues.
            game.Run("click EvolutionPanel(Clone)/m_storyBtn");
            EngineHost.Run(10.0f);
            game.Run("click EvolutionPanel(Clone)/m_storyBtn");

            // The pet keeps serial id 20001 while its card id changes, so the record, the name and
            // the icon all move to the evolved form.
            Assert.Equal(170100005, Pet(20001).cardId);
            Assert.Equal("[ffffff]火焰蜥[-]", GameSession.Text(CST_WIN + "m_abilityPanel/m_nameLabel"));
            Assert.Equal("PM_005", Sprite(CST_WIN + "m_pveCardNode/0/m_characterSlot/UICharacterIconSet(Clone)/m_iconSprite"));
            // Paying 3000 gold from 12000 leaves 9000, and 3 of the 6 pieces leaves 3.
            Assert.Equal("9000", GameSession.Text(CST_GOLD));
            Assert.Equal(3, Count(CST_STONE));
        }
    }

    // 关上主城打开的精灵界面: 按出战列表 (每格高 85) 发送阵容 (1502) 与跟随精灵 (2008), 阵容的回包后窗口关上; 客户端先清掉登录时的阵容, 关窗后的阵容是服务器收下后随回包推回的 (1501)
    [Fact]
    public void ClosingTheCharacterWindowSendsTheTeamAndCloses()
    {
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            // If the login formation were not cleared, the assertion below would pass even if
            // nothing had been sent on closing.
            KKSingleton<KKUIDataMgr>.Instance.SetFormationPVE("");
            game.Run("click " + CST_WIN + "m_closeBtn");
            game.WaitFor(() => GameSession.Existing(CST_WIN.TrimEnd('/')) == null, "the character window to close");
            // Six comma-separated serial ids in list order, with 0 for each empty position.
            Assert.Equal("20001,20002,20003,0,0,0", KKSingleton<KKUIDataMgr>.Instance.GetFormationPVE().m_FormationInfo);
        }
    }

    // 技能页里把第一个技能 (撞击) 拖到第二个 (火花, 路径 Name[2]) 上松开: 格子按位置排成 火花, 撞击, 关窗口时发送新的顺序 (1425), 再打开时火花排在撞击前面
    [Fact]
    public void SkillsReorderedByDragAreSavedOnClose()
    {
        const string CST_GRID = CST_WIN + "m_skillPanel/m_skillItemGrid/";
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_WIN + "m_skillToggle");
            // The show command returns a description that includes the label text. It confirms
            // that index [2] of the path syntax is the second skill before the drag relies on it.
            Assert.Contains("label \"火花\"", game.Run("show " + CST_GRID + "m_skillItemPrefab(Clone)[2]/m_skillNameLab"));
            game.Run("drag " + CST_GRID + "m_skillItemPrefab(Clone)[1] " + CST_GRID + "m_skillItemPrefab(Clone)[2]");
            game.Step(0.5f);
            // GetChildList returns the grid's children in their sorted order, so this checks the
            // on-screen order after the drop and not the sibling order in the hierarchy.
            Assert.Equal(new[] { "火花", "撞击" }, GameHost.Find(CST_WIN + "m_skillPanel/m_skillItemGrid").GetComponent<UIGrid>().GetChildList().ConvertAll(t => t.Find("m_skillNameLab").GetComponent<UILabel>().text));
            Assert.Equal(new[] { 400100004, 400100001 }, GameHost.Find(CST_WIN.TrimEnd('/')).GetComponent<KKCharacterWindow>().m_skillPanel.m_sortSkillIdList);
            game.Run("click " + CST_WIN + "m_closeBtn");
            game.WaitFor(() => GameSession.Existing(CST_WIN.TrimEnd('/')) == null, "the character window to close");
            // After the close, SortSkill over the stored skills must put the moved skill first, so
            // the new order lives in the pet data and not only in the window.
            Assert.Equal(400100004, KKCharacterDataMgr.SortSkill(Pet(20001).skills)[0].skillId);

            // Only the sprite button is clicked here; the HUD was already expanded by
            // OpenCharacterWindow in this session.
            game.Run("click " + CST_CITY + "m_foldBtnNode/SpriteButton(Clone)");
            game.WaitFor(() => GameSession.Text(CST_SHOW + "m_nameLabel") == "小火", "the character window");
            game.Run("click " + CST_WIN + "m_skillToggle");
            Assert.Equal("火花", ChildText(CST_WIN + "m_skillPanel/m_skillItemGrid", 0, "m_skillNameLab"));
        }
    }

    // 阵容窗口 (主城据点): 点列表里的水泡龟让它下阵, 关窗口时发送阵容, 主城的队伍形象随之变化
    [Fact]
    public void TeamsWindowSendsTheChangedFormationAndTheCityTeamFollows()
    {
        using (GameSession game = new GameSession())
        {
            EnterCity(game);
            // The city shows one avatar per team pet, three at the start.
            Assert.Equal(3, GameHost.Find(CST_AVATARS).transform.childCount);
            game.Run("click " + CST_BASTION);
            game.WaitFor(() => GameHost.Find(CST_TEAM + "m_heroesGrid/slot002") != null, "the teams window");
            game.Step(0.3f);
            Assert.Equal("水泡龟", GameSession.Text(CST_TEAM + "m_heroesGrid/slot002/UICharacterIconSet(Clone)/m_nameLabel"));

            game.Run("click " + CST_TEAM + "m_heroesGrid/slot002");
            game.Run("click " + CST_TEAM + "m_closeBtn");
            // The avatar count is polled because it only drops to 2 after the formation sent on
            // closing is answered.
            game.WaitFor(() => GameHost.Find(CST_AVATARS).transform.childCount == 2, "the city team");
            Assert.Equal("20001,20002,0,0,0,0", KKSingleton<KKUIDataMgr>.Instance.GetFormationPVE().m_FormationInfo);
            game.Step(0.2f);
            // The short step lets the window finish closing before checking that no KKTeamsWindow
            // component is left in the scene.
            Assert.Null(Object.FindObjectOfType(typeof(KKTeamsWindow)));
        }
    }

    // 阵容窗口的防守页: 防守阵容里的电光鼠显示在防守位上, 点列表里的它让它下阵
    [Fact]
    public void TeamsWindowDefenceTabTakesAPetOffTheDefenceTeam()
    {
        using (GameSession game = new GameSession())
        {
            EnterCity(game);
            game.Run("click " + CST_BASTION);
            game.WaitFor(() => GameHost.Find(CST_TEAM + "m_heroesGrid/slot001") != null, "the teams window");
            game.Step(0.3f);
            Assert.Equal("电光鼠", GameSession.Text(CST_TEAM + "m_heroesGrid/slot001/UICharacterIconSet(Clone)/m_nameLabel"));

            game.Run("click " + CST_TEAM + "m_defenceToggle");
            game.Run("click " + CST_TEAM + "m_heroesGrid/slot001");
            // After the pet in list slot 1 is taken off the defence team, position 1 of the cached
            // defence team still holds 20001 and position 2 is emptied to 0.
            Assert.Equal(20001L, KKTeamsData.SharedInstance().GetDefenceTeamInfo().m_cacheList[1]);
            Assert.Equal(0L, KKTeamsData.SharedInstance().GetDefenceTeamInfo().m_cacheList[2]);
        }
    }

    // 精灵中心 (主城右侧按钮): 水泡龟放进电脑, 阵容立刻更新; 锁定后不能放生
    [Fact]
    public void ElfCenterStoresATeamPetAndALockedPetCannotBeReleased()
    {
        using (GameSession game = new GameSession())
        {
            StorePet(game);
            Assert.Equal("电脑容量 1/20", GameSession.Text(CST_ELF + "Right/MapHome"));
            // Moving a team pet into the computer also removes it from the team, so the city drops
            // from three avatars to two with no separate formation step.
            game.WaitFor(() => GameHost.Find(CST_AVATARS).transform.childCount == 2, "the city team");
            Assert.Equal("20001,20002,0,0,0,0", KKSingleton<KKUIDataMgr>.Instance.GetFormationPVE().m_FormationInfo);

            game.Run("click " + CST_ELF_STORED);
            game.Run("click " + CST_ELF + "Right/ElfLockBtn");
            // The lock is polled on the pet record, then the stored cell's lock icon is checked to
            // confirm that the view followed the data.
            game.WaitFor(() => Pet(20003).locked, "the lock");
            Assert.True(GameHost.Find(CST_ELF_STORED + "/IconLock").activeSelf);

            game.Run("click " + CST_ELF_STORED);
            game.Run("click " + CST_ELF + "Right/ElfReleaseBtn");
            Assert.Equal(Localization.Get("ACTIVITY_TITLE_55"), GameSession.Text(CST_POPUP));
            // Refusing to release a locked pet leaves its record in place, so Pet still finds it.
            Assert.NotNull(Pet(20003));
        }
    }

    // 放生水泡龟留下 10 个碎片; 之后关掉一个窗口时主城提示可以召唤, 确认后进图鉴 (精灵列表): 召唤回水泡龟, 点未获得的叶芽兽看它的满级详情
    [Fact]
    public void NewSummonablePetLeadsFromTheCityToTheHeroesWindow()
    {
        const string CST_LIST = "UIWindowRoot/Camera/ChildRoot/KKUISystem/HeroesWindow(Clone)/m_characterListPanelCS/";
        using (GameSession game = new GameSession())
        {
            StorePet(game);
            game.Run("click " + CST_ELF_STORED);
            game.Run("click " + CST_ELF + "Right/ElfReleaseBtn");
            // Release is confirmed through the query window's Yes button, whose path contains
            // spaces and is therefore quoted.
            game.Run("click \"" + CST_ELF + "OpenPetBreak/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Bottom/TwoButtonPanel/YesBtn\"");
            // Waiting for the 10 pieces and then checking that Pet returns null shows that the
            // release both paid out pieces and removed the record.
            game.WaitFor(() => Count(110100007) == 10, "the pieces");
            Assert.Null(Pet(20003));
            game.Run("click UIWindowRoot/Camera/ChildRoot/KKUISystem/ElfCenter/Body/CloseButton");

            game.Run("click " + CST_BASTION);
            game.Step(0.3f);
            // The summon prompt appears only when a window is closed, so the teams window is
            // opened and closed just to trigger it.
            game.Run("click " + CST_TEAM + "m_closeBtn");
            game.WaitFor(() => GameHost.Find("QueryWindow_UI Root(Clone)") != null, "the summon tip");
            game.Step(0.5f);
            game.Run("click \"QueryWindow_UI Root(Clone)/m_twoBtnRightGo\"");
            // 2/4 counts the pets still owned out of the four listed. The summon below raises it
            // to 3/4.
            game.WaitFor(() => GameSession.Text(CST_LIST + "m_amountLabel") == "2/4", "the heroes window");
            Assert.Equal("[ffffff]水泡龟[-]", GameSession.Text(CST_LIST + "UnsummonItem004/m_nameLabel"));

            game.Run("click " + CST_LIST + "UnsummonItem004/m_summonBtn");
            game.WaitFor(() => GameSession.Text(CST_LIST + "m_amountLabel") == "3/4", "the summon");
            Assert.Equal(1, KKCharacterDataMgr.SharedInstance().GetPbCardList(170100007)[0].level);
            // Summoning spends all 10 pieces, so the new card arrives at level 1 and the piece
            // count returns to 0.
            Assert.Equal(0, Count(110100007));

            game.Run("click " + CST_LIST + "UnsummonItem000/m_bgCollider");
            Assert.Equal("[ffffff]叶芽兽[-]", GameSession.Text(CST_WIN + "m_abilityPanel/m_nameLabel"));
            Assert.Equal("Lv. 90", GameSession.Text(CST_WIN + "m_abilityPanel/m_lvLabel"));
            // An unowned pet's detail hides the evolution toggle, leaving only its data at level
            // 90 to view.
            Assert.False(GameHost.Find(CST_WIN + "m_transferToggle").activeSelf);
        }
    }

    // 交精灵的主线任务 (小刚: 把一只水泡龟交给青木博士): 任务栏带到博士跟前, 说完弹出提交窗口, 列出不在阵容里的两只水泡龟;
    // 没选时不能确定, 选够后不能再选; 确定后提交 (8002) 领奖, 交出的那只离开
    [Fact]
    public void ASubmitPetTaskHandsOverTheChosenPet()
    {
        const string CST_BAR = "CityTaskWindow_UI Root(Clone)/m_mainTaskItem/";
        const string CST_SUBMIT = "TaskSubmitWindow_UI Root(Clone)/";
        const string CST_REWARD = "TaskRewardWindow_UI Root(Clone)";
        using (GameSession game = new GameSession())
        {
            // Logs in with a different account instead of EnterCity, so the same configuration
            // reload is repeated here before the login.
            KKPlatformDataMgr.SharedInstance().ParseConfig(File.ReadAllText(Path.Combine(EngineHost.DataPath, "StreamingAssets", "KKPlatform.xml")));
            game.Login("xiaogang", "123456");
            // The task button only works once the player entity exists, NPCs are loaded and the
            // task bar is built, so all three are waited for together.
            game.WaitFor(() => KKPlayerControllerEntity.SharedInstance() != null && KKSceneMgr.Instance.NpcDict.Count > 0 && GameSession.Existing(CST_BAR.TrimEnd('/')) != null, "the task bar");
            game.Step(0.5f);
            game.Run("click \"" + CST_BAR + "m_taskBtn\"");
            game.WaitFor(() => GameSession.Text("CityUIRoot/ChildRoot/TopDialog/TopDialog/DialogLabel") == "欢迎来到精灵的世界！我是青木博士。", "the professor");
            // Each of the two passes waits 2 seconds and then taps the dialogue backdrop to
            // advance; after the second tap the submit window opens.
            for (int i = 0; i < 2; i++)
            {
                game.Step(2f);
                game.Run("click Main/DilogTouchScreenUIRoot/m_bgCollider");
            }
            game.WaitFor(() => GameSession.Existing(CST_SUBMIT + "m_cardItemNode") != null, "the submit window");
            game.Step(0.2f);
            Transform cards = GameHost.Find(CST_SUBMIT + "m_cardItemNode").transform;
            // Only pets outside the team are offered; two qualify here.
            Assert.Equal(2, cards.childCount);
            Assert.Equal("还需要交出1只精灵", GameSession.Text(CST_SUBMIT + "m_submitNumLabel"));

            game.Run("click \"" + CST_SUBMIT + "m_confirmBtn\"");
            Assert.Equal("请选择要交出的精灵", GameSession.Text(CST_POPUP));
            NGUIHost.Click(cards.GetChild(0).gameObject);
            // One selection meets the required number, so the remaining count reads 0. Any further
            // selection is refused with a popup and changes nothing.
            Assert.Equal("还需要交出0只精灵", GameSession.Text(CST_SUBMIT + "m_submitNumLabel"));
            NGUIHost.Click(cards.GetChild(1).gameObject);
            Assert.Equal("已经选够要交出的精灵了", GameSession.Text(CST_POPUP));

            game.Run("click \"" + CST_SUBMIT + "m_confirmBtn\"");
            game.WaitFor(() => GameSession.Existing(CST_REWARD) != null, "the task reward");
            game.Step(0.5f);
            game.Run("click \"" + CST_REWARD + "/m_coverBackg\"");
            // The hand-over is visible only after the reward window is dismissed: the card list
            // for that card id goes down to one entry.
            game.WaitFor(() => KKCharacterDataMgr.SharedInstance().GetPbCardList(170100007).Count == 1, "the pet handed over");
            Assert.True(KKTaskController.GetInstance().isCompleted(100003));
        }
    }

    // 训练营 (2 级, 一次 7200 经验): 选水泡龟 (6 级) 去训练, 预计等级不超过训练家等级 (8 级), 经验只算到那一级;
    // 点待训练格放回列表; 关窗口时记下空着的训练位
    [Fact]
    public void TrainingSchoolPredictsUpToTheTrainersLevelAndPutsThePetBack()
    {
        const string CST_SCHOOL = "UIWindowRoot/Camera/ChildRoot/KKUISystem/TrainingSchoolWindow(Clone)/";
        using (GameSession game = new GameSession())
        {
            EnterCity(game);
            game.Run("click \"CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/TrainingSchoolItem/BuildingCollider\"");
            game.Step(0.5f);
            Assert.Equal("水泡龟", GameSession.Text(CST_SCHOOL + "m_heroesGrid/slot002/UICharacterIconSet(Clone)/m_nameLabel"));

            game.Run("click " + CST_SCHOOL + "m_heroesGrid/slot002");
            Assert.Equal("PM_007", Sprite(CST_SCHOOL + "m_readytrainingSlot/UICharacterIconSet(Clone)/m_iconSprite"));
            Assert.Equal("150/520", GameSession.Text(CST_SCHOOL + "m_characterExpProgressLabel"));
            // The prediction stops at the trainer's level 8 even though 7200 experience would
            // carry the pet further.
            Assert.Equal("预计从 Lv.6 升到 Lv.8", GameSession.Text(CST_SCHOOL + "m_predictLvLabel"));
            // Experience is counted only up to the top of level 8: 370 to finish level 6 (520 −
            // 150), 660 for level 7 and 820 for level 8 make 1850.
            Assert.Equal("1850", GameSession.Text(CST_SCHOOL + "m_trainingExperienceLabel"));
            Assert.False(GameHost.Find(CST_SCHOOL + "m_nullHero").activeSelf);

            game.Run("click " + CST_SCHOOL + "m_readytrainingSlot");
            // Clicking the ready slot empties it and returns the pet to the list, so the
            // prediction text and the empty-hero marker come back.
            Assert.True(GameHost.Find(CST_SCHOOL + "m_readytrainingSlot").GetComponent<KKReadyTrainingSlot>().IsEmpty());
            Assert.Equal("预计提升等级", GameSession.Text(CST_SCHOOL + "m_predictLvLabel"));
            Assert.True(GameHost.Find(CST_SCHOOL + "m_nullHero").activeSelf);

            game.Run("click " + CST_SCHOOL + "m_CloseTrainingBtn");
            game.Step(0.5f);
            Assert.Null(GameSession.Existing(CST_SCHOOL.TrimEnd('/')));
            // Closing the window records three empty training slots in the manager.
            Assert.Equal(3, KKTrainingDataManager.GetInstance().m_nullTrainingItemNum);
        }
    }

    // 战斗中点精灵栏换精灵: 正在战斗的不能点; 点电光鼠先看它的技能, 确定更换后它上场
    [Fact]
    public void SwitchingPetsInABattleShowsTheNewPetsSkillsFirst()
    {
        const string CST_LEVELS = "UIWindowRoot/Camera/ChildRoot/KKUISystem/InstancePrepareWindow(Clone)/";
        const string CST_PETS = "KKBattleManager/m_root(Clone)/BattleUIRoot/Camera/BattlePanel/BottomRightBar/m_pmListPanel/m_gridCS/";
        const string CST_SWITCH = "ShowSkillWindow_UI Root(Clone)/";
        using (GameSession game = new GameSession())
        {
            EnterCity(game);
            game.Run("click CityUIRoot/ChildRoot/MiniMap/npcListBtn");
            game.Run("click \"UIWindowRoot/Camera/ChildRoot/KKUISystem/PvePrepareWindow(Clone)/m_preparePanel/m_chapter_01Node/m_chapterItem(Clone)/m_enterBtn\"");
            game.WaitFor(() => Sprite(CST_LEVELS + "m_npcPortrait") == "PM_Npc_Youngster", "the youngster selected");
            game.Run("click \"" + CST_LEVELS + "m_challengeNpcBtn\"");
            game.WaitFor(() => GameSession.Existing(CST_PETS + "slot001") != null, "the battle");
            // UntilMyTurn is called from the battle tests so that the pet bar accepts clicks.
            BattleTests.UntilMyTurn(game);

            game.Run("click " + CST_PETS + "slot000");
            // Slot 0 is the pet already fighting, so it is refused with a popup and no skill
            // window opens.
            Assert.Equal("这只精灵正在战斗中", GameSession.Text(CST_POPUP));
            game.Run("click " + CST_PETS + "slot001");
            Assert.Equal("更换精灵", GameSession.Text(CST_SWITCH + "m_tipsLabel"));
            Assert.Equal("电击", ChildText(CST_SWITCH + "m_skillItemNode", 1, "m_skillNameLab"));

            game.Run("click \"" + CST_SWITCH + "m_rightBtn\"");
            // Polls until the battle's current player entity carries the chosen pet's id, then
            // checks that the skill window has gone.
            game.WaitFor(() => KKBattleEntityManager.GetCurrPlayerEntity().m_cardInfo.id == 20002, "the switch");
            Assert.Null(GameSession.Existing(CST_SWITCH.TrimEnd('/')));
        }
    }

    // 个体值改造 (1410): 第一次付 20 钻石, 六项重新随机; 锁定生命再改造, 付第二次的 40 加锁定一项的 20, 生命不变
    [Fact]
    public void IvResetPaysTheResetRowAndKeepsTheLockedValue()
    {
        const string CST_RESET = CST_WIN + "m_resetPanel/";
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_RESET + "m_resetBtn");
            game.WaitFor(() => Pet(20001).individualAbilityResetTimes == 1, "the reset");
            // Crystals start at 300; the first reset's 20 leaves 280.
            Assert.Equal("280", GameSession.Text(CST_CRYSTAL));
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Pet(20001).individualAbility.ConvertAll(a => a.type));
            // The new values are only checked to lie in 0..31, since each of the six types is
            // randomly re-rolled.
            Assert.True(Pet(20001).individualAbility.TrueForAll(a => a.value >= 0 && a.value <= 31));
            int hp = Pet(20001).individualAbility[0].value;

            game.Step(0.5f);
            // Clicking the HP label locks the HP value, type 1, which is first in the list and
            // read through index 0 above.
            game.Run("click " + CST_RESET + "m_hpLabel");
            game.Run("click " + CST_RESET + "m_resetBtn");
            game.WaitFor(() => Pet(20001).individualAbilityResetTimes == 2, "the second reset");
            // The second reset costs 40 plus 20 for the one locked value: 280 − 60 = 220.
            Assert.Equal("220", GameSession.Text(CST_CRYSTAL));
            Assert.Equal(hp, Pet(20001).individualAbility[0].value);
        }
    }

    // 个体值备份 (1426) 与还原 (1427): 改造过的个体值备份到精灵上, 再改造一次后还原回备份的值
    [Fact]
    public void BackedUpValuesAreRestoredAfterAnotherReset()
    {
        const string CST_RESET = CST_WIN + "m_resetPanel/";
        const string CST_QUERY = "\"QueryWindow_UI Root(Clone)/m_twoBtnRightGo\"";
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_RESET + "m_resetBtn");
            game.WaitFor(() => Pet(20001).individualAbilityResetTimes == 1, "the reset");
            game.Step(0.5f);
            // The backup confirms through a query window, so each confirmation click follows a
            // step that lets that window open.
            game.Run("click " + CST_RESET + "m_copyBtn");
            game.Run("click " + CST_RESET + "m_copyValue/m_copyValueBtn");
            game.Step(0.5f);
            game.Run("click " + CST_QUERY);
            game.WaitFor(() => Pet(20001).individualAbilitiesHistory.Count == 1, "the backup");
            string backup = Values(Pet(20001).individualAbilitiesHistory[0].ability);
            // The backup must equal the values that are current at that moment; compared as one
            // string, it keeps both the order and the values.
            Assert.Equal(backup, Values(Pet(20001).individualAbility));

            game.Run("click " + CST_RESET + "m_resetBtn");
            game.WaitFor(() => Pet(20001).individualAbilityResetTimes == 2, "the second reset");
            game.Step(0.5f);
            game.Run("click " + CST_RESET + "m_copyBtn");
            game.Run("click " + CST_RESET + "m_copyValue/m_restoreValueBtn");
            game.Step(0.5f);
            game.Run("click " + CST_QUERY);
            // After the second reset has changed the values, restoring must bring back the stored
            // string exactly.
            game.WaitFor(() => Values(Pet(20001).individualAbility) == backup, "the restore");
            // Restoring leaves the history at one entry, so it does not consume the backup and
            // does not add another one.
            Assert.Equal(1, Pet(20001).individualAbilitiesHistory.Count);
        }
    }

    // 能力页的 "?": 个体值弹窗按生命, 特攻, 特防, 速度, 物防, 物攻显示精灵改造出的六项个体值
    [Fact]
    public void AbilityHelpShowsThePetsSixIndividualValues()
    {
        const string CST_VALUE = "CharacterShowAbilityWindow_UI Root(Clone)/m_valueLabel";
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            game.Run("click " + CST_WIN + "m_resetPanel/m_resetBtn");
            game.WaitFor(() => Pet(20001).individualAbilityResetTimes == 1, "the reset");
            game.Step(0.5f);
            game.Run("click " + CST_WIN + "m_abilityPanel/m_abilityQuestBtn");
            // Label i + 1 shows type types[i]: for example label 1 shows type 1 and label 5 shows
            // type 3, the order of the popup's rows.
            int[] types = { 1, 4, 5, 6, 3, 2 };
            for (int i = 0; i < types.Length; i++)
            {
                // Each expected value comes from the pet record after the reset, so the test does
                // not depend on which values the random reset produced.
                Assert.Equal(Pet(20001).individualAbility.Find(a => a.type == types[i]).value.ToString(), GameSession.Text(CST_VALUE + (i + 1)));
            }
        }
    }

    // 羁绊技能升级 (1432): 兑换码得到叶芽兽成了羁绊, 从新羁绊窗口进羁绊页升到 2 级, 付 1000 金币与 5 本 S技能书 (8 本剩 3), 等级记在羁绊上
    [Fact]
    public void FetterSkillUpgradePaysTheLevelRowAndKeepsTheLevel()
    {
        const string CST_FETTER = "NewFetterWindow_UI Root(Clone)/";
        const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
        using (GameSession game = new GameSession())
        {
            EnterCity(game);
            game.Run("click " + CST_CITY + "m_portraitBtn");
            game.Step(0.2f);
            game.Run("click \"SystemSetting_Root(Clone)/m_exchangeCDkeyBtn\"");
            // The type command enters a redemption code that grants the pet forming the bond.
            game.Run("type \"SystemSetting_Root(Clone)/m_CDkeyInput\" PIKAPIKA");
            game.Run("click \"SystemSetting_Root(Clone)/m_confirmExchangeBtn\"");
            // The new bond is queued in m_newFetterComingList and only shown after a window
            // closes, so the bag is opened and closed below to trigger it.
            game.WaitFor(() => KKCharacterDataMgr.SharedInstance().m_newFetterComingList.Count == 1, "the new fetter");
            game.Run("click " + CST_CITY + "m_foldBtn");
            game.Run("click " + CST_CITY + "m_rightBtnNode/BagButton(Clone)");
            game.Step(0.2f);
            game.Run("click " + CST_UI + "BackpackWindow(Clone)/m_closeBtn");
            game.WaitFor(() => GameSession.Existing(CST_FETTER.TrimEnd('/')) != null, "the new fetter window");
            game.Step(0.1f);
            game.Run("click \"" + CST_FETTER + "m_viewBtn\"");
            game.Step(0.2f);

            game.Run("click " + CST_UI + "HeroesWindow(Clone)/m_fetterPanelCS/m_itemGrid/NewFetterCollectedItem_000/m_upgradeBtn");
            // The upgrade is awaited on the bond record's level rather than on the pet, because
            // the level belongs to the bond.
            game.WaitFor(() => KKCharacterDataMgr.SharedInstance().GetFetterIntimacyList()[0].level == 2, "the upgrade");
            Assert.Equal("11000", GameSession.Text(CST_GOLD));
            // The skill books drop from 8 to 3 after paying 5.
            Assert.Equal("x3", GameSession.Text(CST_UI + "HeroesWindow(Clone)/m_fetterPanelCS/m_upgradeMatTotalLabel"));
            Assert.Equal("森林之火 Lv.2", GameSession.Text(CST_UI + "HeroesWindow(Clone)/m_fetterPanelCS/m_itemGrid/NewFetterCollectedItem_000/m_skillNameLabel"));
        }
    }

    // 主城右侧展开, 进精灵中心, 把阵容第三只 (水泡龟) 放进电脑
    private static void StorePet(GameSession game)
    {
        // StorePet waits for the formation string because moving the pet to the computer is what
        // takes it out of the team. Callers can therefore rely on a two-pet team afterwards.
        EnterCity(game);
        game.Run("click " + CST_CITY + "m_foldBtn");
        game.Run("click " + CST_CITY + "m_rightBtnNode/SpriteCenterButton(Clone)");
        // Left-side entries are named by team position and serial id, so "3+20003" is the third
        // team pet.
        game.WaitFor(() => GameHost.Find(CST_ELF + "Left/3+20003") != null, "the elf center");
        game.Run("click " + CST_ELF + "Left/3+20003");
        game.Run("click " + CST_ELF + "Left/UpComputerBtn");
        game.WaitFor(() => KKSingleton<KKUIDataMgr>.Instance.GetFormationPVE().m_FormationInfo == "20001,20002,0,0,0,0", "the formation");
        game.Step(0.5f);
    }
}
