/*
 * Tests equipment flows from two entry points: the blacksmith window opened from its building, for
 * forging and improving, and the character window opened from the HUD, for synthesis, putting gear
 * on and carried items; it also checks the backpack's equipment page. Small helpers wrap the
 * quoted click command, backpack counts by item id and pet lookups by serial id. Each opener waits
 * for a known node or label before returning, so the test can click at once. Gold, ore and item
 * assertions are sums from one starting state: 12000 gold, 300 ore and six of the forging
 * material.
 */
using protocol;
using UnityEngine;
using Xunit;

/// <summary>
/// 装备: 铁匠铺的锻造与强化, 精灵界面装备格的合成与穿上, 携带道具的更换, 背包的装备页
/// </summary>
public class EquipmentTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_SET = "CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    private const string CST_SMITH = CST_UI + "BlacksmithlWindow(Clone)/";
    private const string CST_FORGE = CST_SMITH + "ForgingPanel/";
    private const string CST_IMPROVE = CST_SMITH + "m_equipmentImprovePanel/";
    private const string CST_WIN = CST_UI + "CharacterWindow(Clone)/";
    private const string CST_SHOW = CST_WIN + "CharacterShowPanel(Clone)/";
    private const string CST_EQ_SLOT = "m_slotsRootTrans/UIEquipmentSlot(Clone)";
    private const string CST_CHOOSE = "EquipmentWindow_UI Root(Clone)/";
    private const string CST_POPUP = "PopupWindow_UI Root(Clone)/m_contentLabel";

    /// <summary>
    /// Item ids the tests count in the backpack, compare against worn equipment or match to an
    /// icon's sprite name.
    /// </summary>
    private const int CST_HEADBAND = 120100001;
    private const int CST_STONE = 130100001;
    private const int CST_CHARCOAL = 120200001;
    private const int CST_WATER = 120200002;

    private static void Click(GameSession game, string path)
    {
        // The path is always quoted, so paths with spaces such as "UI Root" reach Run whole.
        game.Run("click \"" + path + "\"");
    }

    private static int Count(int itemId)
    {
        return KKItemDataMgr.SharedInstance().GetBackpackItemAmount(itemId);
    }

    private static Card Pet(long serialId)
    {
        // Looks a pet up by serial id, such as 20001 or 20002, to read its equipment list.
        return KKCharacterDataMgr.SharedInstance().GetPbCharacter(serialId);
    }

    private static void OpenSmith(GameSession game)
    {
        game.EnterCity();
        Click(game, CST_SET + "BlackSmithItem/BuildingCollider");
        // The blacksmith is ready when its pet list has a second slot.
        game.WaitFor(() => GameHost.Find(CST_IMPROVE + "m_characterListGrid/slot001") != null, "the blacksmith");
    }

    private static void OpenCharacterWindow(GameSession game)
    {
        game.EnterCity();
        Click(game, CST_HUD + "m_foldBtn");
        Click(game, CST_HUD + "m_foldBtnNode/SpriteButton(Clone)");
        // The window is ready once the first pet's name is shown.
        game.WaitFor(() => GameSession.Text(CST_SHOW + "m_nameLabel") == "小火", "the character window");
    }

    // 锻造页: 选力量头带, 开始锻造, 进度走完后发 1141; 材料 6 个够锻两次, 第三次客户端就拒绝
    [Fact]
    public void ForgingSpendsGoldOreAndMaterialAndIsRefusedWhenMaterialRunsOut()
    {
        using (GameSession game = new GameSession())
        {
            OpenSmith(game);
            Click(game, CST_SMITH + "m_forgingToggle");
            Click(game, CST_FORGE + "m_equipmentItemGrid/slot000");
            Assert.Equal("[50ff48]力量头带[-]", GameSession.Text(CST_FORGE + "m_forgeNameLabel"));
            Assert.Equal("500", GameSession.Text(CST_FORGE + "m_ExpendGoldLabel"));
            // "6/3" reads as six held and three needed, which is enough for two forges.
            Assert.Equal("6/3", GameSession.Text(CST_FORGE + "m_materialsPosition/slot000/UIItemIconSet(Clone)/m_amountLabel"));

            Click(game, CST_FORGE + "m_stratForgingBtn");
            game.WaitFor(() => Count(CST_HEADBAND) == 1, "the forged headband");
            // 12000 − 500 = 11500 gold, 300 − 10 = 290 ore, and 6 − 3 = 3 material.
            Assert.Equal(11500, KKPlayer.sharedInstance().GetGold());
            Assert.Equal(290, KKPlayer.sharedInstance().GetCityOre());
            Assert.Equal(3, Count(CST_STONE));

            game.Step(0.2f);
            Click(game, CST_FORGE + "m_stratForgingBtn");
            game.WaitFor(() => Count(CST_HEADBAND) == 2, "the second headband");
            // The second forge uses the last three pieces of material.
            Assert.Equal(0, Count(CST_STONE));

            game.Step(0.2f);
            Click(game, CST_FORGE + "m_stratForgingBtn");
            Assert.Equal("材料不足", GameSession.Text(CST_POPUP));
            game.Step(1.0f);
            // After the refusal and one second, the progress bar stays empty.
            Assert.Equal(0f, GameHost.Find(CST_FORGE + "m_Progress").GetComponent<UISprite>().fillAmount);
            // Gold is 11000, two forges at 500 each, so the refused third forge charged nothing.
            Assert.Equal(11000, KKPlayer.sharedInstance().GetGold());
        }
    }

    // 强化页: 选电光鼠, 一键强化 (1414) 各件升一级, 再放入它的力量头带单件强化 (1413), 每级花费取强化表;
    // 到铁匠铺当前等级的上限后单件强化提示升级铁匠铺, 一键强化提示没有可强化的
    [Fact]
    public void ImprovingRaisesTheEquipmentUntilTheSmithysCap()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_PANEL = CST_IMPROVE + "m_characterImprovePanel/CharacterShowPanel(Clone)/";
            OpenSmith(game);
            Click(game, CST_IMPROVE + "m_characterListGrid/slot001");
            Click(game, CST_PANEL + "m_improveAllBtn");
            Assert.Equal("身上的装备各强化1级，需要花费：", GameSession.Text(CST_PANEL + "m_improveAllContentLabel"));
            Click(game, CST_PANEL + "m_improveAllConfirmBtn");
            game.WaitFor(() => GameSession.Text(CST_PANEL + CST_EQ_SLOT + "/m_improveLvLabel") == "+1", "level 1");
            // Improve-all cost 100 gold: 12000 → 11900.
            Assert.Equal(11900, KKPlayer.sharedInstance().GetGold());

            Click(game, CST_PANEL + CST_EQ_SLOT);
            Assert.Equal("[fffed0]金币\n300G[-]", GameSession.Text(CST_IMPROVE + "m_needGoldLabel"));
            Assert.Equal("成功率90%", GameSession.Text(CST_IMPROVE + "m_succRateLabel"));
            // WaitFor runs inside the same iteration, so the captured lv still holds that
            // iteration's value when the condition is checked.
            for (int lv = 2; lv <= 3; lv++)
            {
                game.Step(0.2f);
                Click(game, CST_IMPROVE + "m_improveBtn");
                game.WaitFor(() => GameSession.Text(CST_IMPROVE + "m_conditionTrans/UIEquipmentSlot(Clone)/m_improveLvLabel") == "+" + lv, "level " + lv);
            }
            Assert.Equal(3, Pet(20002).equipments.Find(e => e.pos == 1).strengthenLevel);
            // The two single improvements cost 1100 gold together (11900 − 10800), 300 of it for
            // level 2 as shown above.
            Assert.Equal(10800, KKPlayer.sharedInstance().GetGold());
            // The three improvements used 35 ore in all: 300 − 265.
            Assert.Equal(265, KKPlayer.sharedInstance().GetCityOre());
            Assert.Equal("装备已强化到最高等级", GameSession.Text(CST_IMPROVE + "m_selectEqTipLabel"));

            game.Step(0.2f);
            Click(game, CST_IMPROVE + "m_improveBtn");
            // At the blacksmith's cap, a single improve gives the building-level tip and
            // improve-all says nothing can be improved; gold is then checked to be still 10800.
            Assert.Equal(Localization.Get("IMPROVE_TIP_FULL_LV_WITH_BUILDING"), GameSession.Text(CST_POPUP));
            Click(game, CST_PANEL + "m_improveAllBtn");
            Assert.Equal("没有可以强化的装备", GameSession.Text(CST_POPUP));
            game.Step(0.5f);
            Assert.Equal(10800, KKPlayer.sharedInstance().GetGold());
        }
    }

    // 精灵界面: 缺的装备格可合成 (材料够), 合成面板锻出后穿上 (1411), 格子不再是灰的
    [Fact]
    public void AMissingEquipmentIsSynthesizedAndPutOnFromThePetsSlot()
    {
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            Click(game, CST_SHOW + CST_EQ_SLOT);
            Click(game, CST_WIN + "EquipmentWindow_UI Root(Clone)/m_synthesisBtn");
            // The compound window shows six of the material held against three needed.
            Assert.Equal("6/3", GameSession.Text(CST_WIN + "EquipmentCompoundWindow_UI Root(Clone)/m_compoundMateralNodeGrid/UIMateralCompoundSlot(Clone)/UIItemIconSet(Clone)/m_amountLabel"));

            Click(game, CST_WIN + "EquipmentCompoundWindow_UI Root(Clone)/m_compoundBtn");
            game.WaitFor(() => GameSession.Text(CST_WIN + "EquipmentWindow_UI Root(Clone)/m_itemAmountLabel") == "背包里有1件", "the synthesized headband");
            // The synthesis costs 500 gold, the same as a forge.
            Assert.Equal(11500, KKPlayer.sharedInstance().GetGold());

            Click(game, CST_WIN + "EquipmentWindow_UI Root(Clone)/m_equipBtn");
            game.WaitFor(() => Count(CST_HEADBAND) == 0, "the headband put on");
            Assert.Equal(CST_HEADBAND, Pet(20001).equipments.Find(e => e.pos == 1).itemId);
            // The slot background switches to the green quality frame once the headband is worn.
            Assert.Equal("sprite eq_quality_frame_green", NGUIHost.Describe(GameHost.Find(CST_SHOW + CST_EQ_SLOT + "/bg")));
        }
    }

    // 携带道具: 不选就确定被拒绝; 木炭让小火攻击变高, 换成神秘水滴 (先确认) 木炭回到背包, 攻击回落
    [Fact]
    public void ChangingTheCarriedItemReturnsTheOldOneAndTheAttackFollows()
    {
        using (GameSession game = new GameSession())
        {
            OpenCharacterWindow(game);
            // The first pet's attack before carrying anything is 62.
            Assert.Equal("[FEF7C9]62[-]", Attack());

            Click(game, CST_SHOW + "m_rightTakeBtn");
            Click(game, CST_CHOOSE + "m_confirmBtn");
            // Confirming with no item selected is refused with this popup.
            Assert.Equal("请选择要携带的道具", GameSession.Text(CST_POPUP));
            Click(game, CST_CHOOSE + "m_itemNode/m_itemSlot(Clone)");
            Click(game, CST_CHOOSE + "m_confirmBtn");
            game.WaitFor(() => Count(CST_CHARCOAL) == 0, "the charcoal carried");
            // The first pet is selected again so the attribute panel shows the new attack.
            ReselectFirstPet(game);
            // Carrying charcoal raises attack from 62 to 75.
            Assert.Equal("[FEF7C9]75[-]", Attack());

            Click(game, CST_SHOW + "m_rightItemSlot");
            Click(game, CST_CHOOSE + "m_itemNode/m_itemSlot(Clone)");
            Click(game, CST_CHOOSE + "m_confirmBtn");
            // Swapping an item that is already carried asks for confirmation first.
            Assert.Equal(Localization.Get("WEAR_ITEM_WARN"), GameSession.Text("QueryWindow_UI Root(Clone)/m_content"));
            game.Step(0.5f);
            Click(game, "QueryWindow_UI Root(Clone)/m_twoBtnRightGo");
            // The charcoal goes back to the backpack and the water drop leaves it.
            game.WaitFor(() => Count(CST_CHARCOAL) == 1, "the charcoal back in the backpack");
            Assert.Equal(0, Count(CST_WATER));
            ReselectFirstPet(game);
            // Adding "" turns the item id into a string, because the icon's sprite name is the id
            // as text.
            Assert.Equal(CST_WATER + "", GameHost.Find(CST_SHOW + "m_rightItemSlot/UIItemIconSet(Clone)/m_iconSprite").GetComponent<UISprite>().spriteName);
            Assert.Equal("[FEF7C9]62[-]", Attack());
        }
    }

    private static void ReselectFirstPet(GameSession game)
    {
        // The steps before and after the click let the card list and then the attribute panel
        // refresh.
        game.Step(0.2f);
        Click(game, CST_WIN + "m_pveCardNode/0");
        game.Step(0.2f);
    }

    // 属性栏第二项是物攻
    private static string Attack()
    {
        // GetChild(1) throws if the grid has fewer than two rows; Find returns null, and
        // GetComponent then throws, if the row has no m_valueLabel.
        return GameHost.Find(CST_WIN + "m_abilityPanel/m_attrGrid").transform.GetChild(1).Find("m_valueLabel").GetComponent<UILabel>().text;
    }

    // 背包的装备页列出精灵球, 并选中第一个
    [Fact]
    public void BackpacksEquipmentPageListsTheBalls()
    {
        using (GameSession game = new GameSession())
        {
            const string CST_BAG = CST_UI + "BackpackWindow(Clone)/";
            game.EnterCity();
            Click(game, CST_HUD + "m_foldBtn");
            Click(game, CST_HUD + "m_rightBtnNode/BagButton(Clone)");
            game.Step(0.2f);
            Click(game, CST_BAG + "m_equipmentToggle");

            int shown = 0;
            // Passing true includes inactive slots, so hidden slots are checked as well.
            foreach (KKUIBackpackSlot slot in GameHost.Find(CST_BAG + "m_allItemsGrid").GetComponentsInChildren<KKUIBackpackSlot>(true))
            {
                // A slot must be active exactly when its item's m_type is 2.
                Assert.Equal(slot.m_itemData.m_localItem.m_type == 2, slot.gameObject.activeSelf);
                shown += slot.gameObject.activeSelf ? 1 : 0;
            }
            // Two slots are shown, and the detail panel shows the first of them.
            Assert.Equal(2, shown);
            Assert.Equal("[ffffff]新手球[-]", GameSession.Text(CST_BAG + "m_showAttrPanel/m_itemNameLabel"));
        }
    }
}
