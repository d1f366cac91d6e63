/*
 * Tests the elf center reached from the city HUD: the fold button reveals the right-hand buttons,
 * SpriteCenterButton opens the center, and the tab buttons under Body switch between training,
 * rebirth, home and the pet store. Three tests start through EnterCity; two log in to other
 * accounts with Login and wait for the city name label to fill. Grid children carry names such as
 * "3+20003" or "1+0", and the tests click them by those names, so changing how they are named
 * breaks the paths. The counts and levels checked come from server replies, so every check after
 * an action waits with WaitFor.
 */
using System.Collections.Generic;
using protocol;
using UnityEngine;
using Xunit;

/// <summary>
/// 精灵中心: 精灵培训 (训练位), 重生池, 大自然 (图鉴), 仓库扩容
/// </summary>
public class ElfCenterTests
{
    private const string CST_CITY = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_BODY = "UIWindowRoot/Camera/ChildRoot/KKUISystem/ElfCenter/Body/";
    /// <summary>
    /// The pet list on the right of the training tab.
    /// </summary>
    private const string CST_PETS = CST_BODY + "Training/Right/ElfCenterMapScroll(Clone)/KKScrollViewY/Grid/";
    /// <summary>
    /// The training slots on the left of the training tab.
    /// </summary>
    private const string CST_SLOTS = CST_BODY + "Training/Left/KKScrollViewY(Clone)/Grid/";

    // 精灵培训 (训练家 8 级, 5 级开启): 水泡龟放进 1 号训练位开始训练; 电光鼠占 2 号位后, 3 号位未开启, 小火没有空位; 结束培训让出训练位
    [Fact]
    public void ElfCenterTrainsAPetUntilNoOpenSlotIsLeft()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_CITY + "m_foldBtn");
            game.Run("click " + CST_CITY + "m_rightBtnNode/SpriteCenterButton(Clone)");
            // Three slot entries in KKUIDataMgr show the slot reply has arrived, so the tab can be
            // opened with data behind it.
            game.WaitFor(() => KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining.Count == 3, "the training slots");
            game.Run("click " + CST_BODY + "Button/ElfTrainingBtn");

            game.Run("click " + CST_PETS + "3+20003");
            // Picking a pet first fills slot 1+0, and Start then sends the training request.
            game.Run("click " + CST_SLOTS + "1+0/Btn/Start");
            // Entry 1 of the slot list holding pet 20003 is the data side of the start; the next
            // wait is for the Cancel button that replaces Start.
            game.WaitFor(() => KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[1].petId == 20003, "the training");
            game.WaitFor(() => GameSession.Existing(CST_SLOTS + "1+0/Btn/Cancel") != null, "the training slot");
            // The Cancel button's data label now carries "1+20003".
            Assert.Equal("1+20003", GameSession.Text(CST_SLOTS + "1+0/Btn/Cancel/data"));
            Assert.Equal("LV.6", GameSession.Text(CST_SLOTS + "1+0/PetNLv"));

            game.Run("click " + CST_PETS + "2+20002");
            // Clicking a second pet only fills slot 2's Start button with "2+20002"; no training
            // starts.
            Assert.Equal("2+20002", GameSession.Text(CST_SLOTS + "2+0/Btn/Start/data"));
            game.Run("click " + CST_PETS + "1+20001");
            // With slots 1 and 2 taken and slot 3 not open, the third pet gets the
            // ACTIVITY_TITLE_76 popup.
            Assert.Equal(Localization.Get("ACTIVITY_TITLE_76"), GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));

            //结束培训: 水泡龟离开 1 号训练位
            game.Run("click " + CST_SLOTS + "1+0/Btn/Cancel");
            game.WaitFor(() => KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[1].petId == 0, "the training ended");
            // Once the training has ended, the pet list shows the pet at level 6.
            Assert.Equal("Lv.6", GameSession.Text(CST_PETS + "3+20003/UICharacterReviewSlot(Clone)/UICharacterIconSet(Clone)/LvLabel"));
        }
    }

    // 精灵培训的结算 (小光 16 级): 1 号训练位的火尾蜥攒了 700 经验, 从 2 级升到 5 级学会火花; 它已带满 4 个技能, 弹出解锁技能窗口:
    // 没选要换掉的技能不能确定; 选撞击后确定, 火花上阵, 撞击换下
    [Fact]
    public void SettlingATrainedPetWithFourSkillsOffersTheUnlockedSkill()
    {
        // The path ends with '/' so children can be appended; the window node itself is checked
        // with TrimEnd('/').
        const string CST_UNLOCK = "UnLockSkillWindow_UI Root(Clone)/m_replaceNode/m_replaceItem(Clone)/";
        using (GameSession game = new GameSession())
        {
            game.Login("xiaoguang", "123456");
            game.WaitFor(() => !string.IsNullOrEmpty(GameSession.Text(CST_CITY + "m_nameLabel")), "the city");
            game.Run("click " + CST_CITY + "m_foldBtn");
            game.Run("click " + CST_CITY + "m_rightBtnNode/SpriteCenterButton(Clone)");
            game.WaitFor(() => KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining.Count == 3, "the training slots");
            game.Run("click " + CST_BODY + "Button/ElfTrainingBtn");
            // Billing under the slot's Cancel button settles the training, which opens the skill
            // window.
            game.Run("click " + CST_SLOTS + "1+0/Btn/Cancel/Billing");
            game.WaitFor(() => GameSession.Existing(CST_UNLOCK.TrimEnd('/')) != null, "the unlock skill window");
            game.Step(0.5f);
            // The slot shows LV.5 after the 700 experience take the pet from level 2 to 5.
            Assert.Equal("LV.5", GameSession.Text(CST_SLOTS + "1+0/PetNLv"));
            Assert.Equal("要让火尾蜥学会火花，换掉哪个技能？", GameSession.Text(CST_UNLOCK + "m_replaceLabel"));
            Transform skills = GameHost.Find(CST_UNLOCK + "m_skillNode").transform;
            Assert.Equal(4, skills.childCount);

            // Confirming with no skill chosen must give the PLEASE_REPLACE_SKILL popup and keep
            // the window open.
            game.Run("click \"" + CST_UNLOCK + "m_confirmBtn\"");
            Assert.Equal(Localization.Get("PLEASE_REPLACE_SKILL"), GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
            // The first child of m_skillNode is clicked as the skill to give up.
            NGUIHost.Click(skills.GetChild(0).gameObject);
            game.Run("click \"" + CST_UNLOCK + "m_confirmBtn\"");
            game.WaitFor(() => GameSession.Existing("UnLockSkillWindow_UI Root(Clone)") == null, "the window closed");
            List<Skill> usingSkills = KKCharacterDataMgr.SortSkill(KKCharacterDataMgr.SharedInstance().GetPbCard(20601).skills);
            // The ids are compared in the order SortSkill returns, so order matters as well as the
            // set of ids.
            Assert.Equal(new[] { 400100004, 400100002, 400100003, 400100005 }, usingSkills.ConvertAll(k => k.skillId));
        }
    }

    // 重生池 (小刚): 点不在阵容里的 3 级叶芽兽预览返还 (1 瓶经验药水), 确认后付 20 钻石, 它回到 1 级, 药水进背包
    [Fact]
    public void RebirthPaysCrystalsAndTakesThePetBackToLevelOne()
    {
        const string CST_RESET = CST_BODY + "Reset/";
        using (GameSession game = new GameSession())
        {
            game.Login("xiaogang", "123456");
            game.WaitFor(() => !string.IsNullOrEmpty(GameSession.Text(CST_CITY + "m_nameLabel")), "the city");
            game.Run("click " + CST_CITY + "m_foldBtn");
            game.Run("click " + CST_CITY + "m_rightBtnNode/SpriteCenterButton(Clone)");
            game.WaitFor(() => GameSession.Existing(CST_BODY + "Button/ElfResetBtn") != null, "the elf center");
            game.Run("click " + CST_BODY + "Button/ElfResetBtn");
            // Grid child "1" carries pet 20103, the pet whose level is checked after the rebirth.
            Assert.Equal("20103", GameSession.Text(CST_RESET + "Right/ElfCenterMapScroll(Clone)/KKScrollViewY/Grid/1/data"));

            game.Run("click " + CST_RESET + "Right/ElfCenterMapScroll(Clone)/KKScrollViewY/Grid/1");
            game.WaitFor(() => GameSession.Existing(CST_RESET + "Left/KKScrollViewY_TX(Clone)/Grid/0") != null, "the returned items");
            // The preview lists one returned item.
            Assert.Equal("1", GameSession.Text(CST_RESET + "Left/KKScrollViewY_TX(Clone)/Grid/0/UIItemIconSet(Clone)/AmountLabel"));
            game.Run("click " + CST_RESET + "Left/Btn/ResetBtn");
            game.Step(0.2f);
            // The query window here is confirmed after a 0.2-second step, not the one second the
            // other tests use.
            game.Run("click \"QueryWindow_UI Root(Clone)/m_twoBtnRightGo\"");
            game.WaitFor(() => KKCharacterDataMgr.SharedInstance().GetPbCard(20103).level == 1, "the rebirth");
            // 580 crystals, after the 20-crystal price, means this account started with 600.
            Assert.Equal(580, KKPlayer.sharedInstance().GetCrystal());
            Assert.Equal(1, KKItemDataMgr.SharedInstance().GetPbItemInfo(100400001).itemCount);
        }
    }

    // 大自然: 图鉴 (1660) 按玩家拥有的精灵点亮, 小智有的电光鼠显示名字, 没有的叶芽兽是问号
    [Fact]
    public void ElfHomeNamesThePetsThePlayerOwns()
    {
        const string CST_HOME = CST_BODY + "Home/Right/";
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_CITY + "m_foldBtn");
            game.Run("click " + CST_CITY + "m_rightBtnNode/SpriteCenterButton(Clone)");
            game.WaitFor(() => GameSession.Existing(CST_BODY + "Button/ElfHomeBtn") != null, "the elf center");
            //图鉴 (1660) 与训练位 (1681) 同时请求: 回包到了以后点开的大自然才按它点亮
            game.WaitFor(() =>
            {
                // The condition has a side effect: each poll clicks the home tab again, until a
                // click made after the handbook reply shows HaveGetNum at 3.
                game.Run("click " + CST_BODY + "Button/ElfHomeBtn");
                return GameSession.Text(CST_HOME + "HaveGetNum") == "3";
            }, "the handbook");
            // Grid child 2 is named because the player owns that pet; child 1 shows question marks
            // because the player does not.
            Assert.Equal("电光鼠", GameSession.Text(CST_HOME + "ElfCenterMapScroll_Home(Clone)/KKScrollViewY/Grid/2/Name"));
            Assert.Equal("？ ？ ？", GameSession.Text(CST_HOME + "ElfCenterMapScroll_Home(Clone)/KKScrollViewY/Grid/1/Name"));
        }
    }

    // 仓库扩容 (7006): 点锁住的格子, 付金币扩到下一档 (pmStore: 30 格, 5000 金币), 容量与金币随推送 (7002) 更新
    [Fact]
    public void ExpandingThePetStorePaysGoldForTheNextTier()
    {
        const string CST_COMPUTER = CST_BODY + "MyComputer/";
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_CITY + "m_foldBtn");
            game.Run("click " + CST_CITY + "m_rightBtnNode/SpriteCenterButton(Clone)");
            // The store label reads the localized title plus " 0/20" before expanding.
            game.WaitFor(() => GameSession.Text(CST_COMPUTER + "Right/MapHome") == Localization.Get("ACTIVITY_TITLE_44") + " 0/20", "the pet store");
            game.Run("click " + CST_COMPUTER + "Right/KKScrollViewY_TX(Clone)/Grid/ElfCenterIcon(Clone)");
            // Quoted because the path contains spaces; YesBtn1 confirms the expansion.
            game.Run("click \"" + CST_COMPUTER + "OpenBackPack/Body/QueryWindow_UI Root/CommonUI_Frame_03/Anchor-Bottom/TwoButtonPanel/YesBtn1\"");
            game.WaitFor(() => GameSession.Text(CST_COMPUTER + "Right/MapHome") == Localization.Get("ACTIVITY_TITLE_44") + " 0/30", "the larger store");
            Assert.Equal(30, KKPlayer.sharedInstance().GetCharacterCapacity());
            // Capacity goes 20 → 30, and gold 12000 − 5000 = 7000.
            Assert.Equal(7000, KKPlayer.sharedInstance().GetGold());
        }
    }
}
