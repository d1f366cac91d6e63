/*
 * Checks the backpack window end to end: it is opened through the city's fold menu, slots are
 * found by item id, and the attribute panel, sell panel, chest view and use-item window are driven
 * from there. Each fact checks both the UI labels and the client data managers KKItemDataMgr and
 * KKCharacterDataMgr. Gold expectations build on the starting 12000 shown in the city: a potion
 * sale gives 12020, a PP restore sale 12090 and the chest 12500. The plunder fact runs apart from
 * the backpack and checks that a chest without a key adds nothing to it.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// 背包: 主城右侧按钮打开, 列出服务器背包里的道具 (按住一格看道具说明); 选中后在属性栏出售或使用 (开宝箱, 对阵容里的精灵用药)
/// </summary>
public class ItemTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_GOLD = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel";
    private const string CST_BAG = "UIWindowRoot/Camera/ChildRoot/KKUISystem/BackpackWindow(Clone)/";
    private const string CST_ATTR = CST_BAG + "m_showAttrPanel/";
    private const string CST_SELL = CST_ATTR + "m_sellPanel/";
    private const string CST_CHEST = "DynamicChestView_UI Root(Clone)/";
    private const string CST_USE = "BackPackUseItemWindow_UIRoot(Clone)/";
    private const string CST_POPUP = "PopupWindow_UI Root(Clone)/m_contentLabel";

    /// <summary>
    /// Item ids shared by several facts; Slot looks them up in the grid.
    /// </summary>
    private const int CST_POTION = 100300001;
    private const int CST_CHEST_ID = 140100001;
    private const int CST_BALL = 100200001;

    [Fact]
    public void BackpackListsServerItemsAndSellsOne()
    {
        using (GameSession game = new GameSession())
        {
            OpenBackpack(game);

            // 打开时在消耗品页: 伤药 5, PP补剂 3, 新手宝箱 1
            GameObject potion = Slot(CST_POTION);
            Assert.True(potion.activeInHierarchy);
            Assert.Equal("5", potion.transform.Find("UIItemIconSet(Clone)/m_amountLabel").GetComponent<UILabel>().text);
            Assert.True(Slot(CST_CHEST_ID).activeInHierarchy);
            // Slot returns null when no slot holds the item, so this line also requires 150100001
            // to be listed, just hidden on the consumables tab.
            Assert.False(Slot(150100001).activeInHierarchy);

            // The slot is clicked on its object directly, because slot names follow backpack order
            // rather than item ids.
            NGUIHost.Click(potion);
            game.Step(0.1f);
            // The name carries NGUI color markup, [ffffff] here and [50ff48] for the shard, closed
            // by [-].
            Assert.Equal("[ffffff]伤药[-]", GameSession.Text(CST_ATTR + "m_itemNameLabel"));
            Assert.Equal("数量：5", GameSession.Text(CST_ATTR + "m_itemAmountLabel"));

            game.Run("click " + CST_ATTR + "m_sellBtn");
            Assert.Equal("1/5", GameSession.Text(CST_SELL + "m_sellAmountLabel"));
            game.Run("click " + CST_SELL + "m_confirmBtn");
            // Selling one potion at its price of 20 raises the starting 12000 to 12020.
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "12020", "the sale");
            Assert.Equal("数量：4", GameSession.Text(CST_ATTR + "m_itemAmountLabel"));
            Assert.Equal(4, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(CST_POTION));
        }
    }

    // 材料页: 只列出培养材料 (进化石碎片), 选中看它的名字和数量
    [Fact]
    public void MaterialsTabListsTheEvolutionStoneShards()
    {
        using (GameSession game = new GameSession())
        {
            OpenBackpack(game);
            game.Run("click " + CST_BAG + "m_materialToggle");
            game.Step(0.2f);
            Assert.True(Slot(130100001).activeInHierarchy);
            Assert.False(Slot(CST_POTION).activeInHierarchy);

            NGUIHost.Click(Slot(130100001));
            game.Step(0.1f);
            Assert.Equal("[50ff48]进化石碎片[-]", GameSession.Text(CST_ATTR + "m_itemNameLabel"));
            Assert.Equal("数量：6", GameSession.Text(CST_ATTR + "m_itemAmountLabel"));
        }
    }

    // 按住道具格一会儿弹出道具说明 (名字, 持有数量, 售价, 描述), 松开时收起
    [Fact]
    public void HoldingAnItemShowsItsShortcutWindowUntilReleased()
    {
        const string CST_TIP = "ItemShortcutShowWindow(Clone)/";
        using (GameSession game = new GameSession())
        {
            OpenBackpack(game);
            GameObject potion = Slot(CST_POTION);
            // OnPress(true) is sent to simulate holding the slot down; DontRequireReceiver keeps
            // the call from erroring if nothing handles it.
            potion.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            game.Step(0.5f);
            Assert.Equal("[ffffff]伤药[-]", GameSession.Text(CST_TIP + "m_itemNameLabel"));
            Assert.Equal("5", GameSession.Text(CST_TIP + "m_keepAmountLabel"));
            Assert.Equal("20", GameSession.Text(CST_TIP + "m_itemPriceLabel"));
            Assert.Equal("恢复一只精灵 20 点生命。", GameSession.Text(CST_TIP + "m_itemDescLabel"));

            potion.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            game.Step(0.1f);
            // Releasing hides the shortcut window rather than destroying it, since Find still
            // returns it.
            Assert.False(GameHost.Find(CST_TIP.TrimEnd('/')).activeSelf);
        }
    }

    [Fact]
    public void SellingIsCappedAtTheStackAndSellingAllRemovesTheItem()
    {
        using (GameSession game = new GameSession())
        {
            OpenBackpack(game);
            NGUIHost.Click(Slot(100300002));
            game.Step(0.1f);
            game.Run("click " + CST_ATTR + "m_sellBtn");

            // Max sets the amount to the whole stack of 3, and add cannot go past it; 3 at 30 each
            // totals 90, so gold becomes 12000 + 90 = 12090.
            game.Run("click " + CST_SELL + "m_maxAmountBtn");
            game.Run("click " + CST_SELL + "m_addAmountBtn");
            Assert.Equal("3/3", GameSession.Text(CST_SELL + "m_sellAmountLabel"));
            Assert.Equal("90", GameSession.Text(CST_SELL + "m_totalPriceLabel"));

            game.Run("click " + CST_SELL + "m_confirmBtn");
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "12090", "the sale");
            // Gives the client time to drop the sold-out item and close the attribute panel.
            game.Step(1.0f);
            Assert.False(KKItemDataMgr.SharedInstance().IsBackpackItemExist(100300002));
            Assert.False(GameHost.Find(CST_ATTR.TrimEnd('/')).activeSelf);
        }
    }

    [Fact]
    public void UsingAChestOpensItForItsDrops()
    {
        using (GameSession game = new GameSession())
        {
            OpenBackpack(game);
            NGUIHost.Click(Slot(CST_CHEST_ID));
            game.Step(0.1f);

            game.Run("click " + CST_ATTR + "m_useBtn");
            Assert.Equal("新手宝箱", GameSession.Text(CST_CHEST + "m_titleLabel"));
            Assert.Equal("1/1", GameSession.Text(CST_CHEST + "m_numLabel"));

            // The chest path contains a space, so it is quoted in the command.
            game.Run("click \"" + CST_CHEST + "m_confirmBtn\"");
            // Opening the chest adds 500 gold on top of the starting 12000.
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "12500", "the chest's gold");
            Assert.Equal(15, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(CST_BALL));
            Assert.Equal(0, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(CST_CHEST_ID));
            // The chest view is destroyed once the chest is opened.
            Assert.Null(GameHost.Find(CST_CHEST.TrimEnd('/')));
        }
    }

    // 伤药: 属性栏的携带按钮列出阵容里的精灵, 点小火用掉一个, 生命加 20; 用完窗口关上
    [Fact]
    public void APotionUsedOnATeamPetHealsIt()
    {
        using (GameSession game = new GameSession())
        {
            OpenBackpack(game);
            NGUIHost.Click(Slot(CST_POTION));
            game.Step(0.1f);
            game.Run("click " + CST_ATTR + "m_useTakeBtn");
            // One card for each of the three team pets; the first card shows 127 of 225 hp.
            Assert.Equal(3, GameHost.Find(CST_USE + "m_cardNode").transform.childCount);
            Assert.Equal("HP:127/225", GameSession.Text(CST_USE + "m_cardNode/m_cardItem(Clone)/m_hpLabel"));

            game.Run("click " + CST_USE + "m_cardNode/m_cardItem(Clone)");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "使用伤药成功", "the potion used");
            // 127 + 20 from the potion gives 147 hp on pet 20001.
            Assert.Equal(147, KKCharacterDataMgr.SharedInstance().GetPbCharacter(20001L).hp);
            Assert.Equal("数量：4", GameSession.Text(CST_ATTR + "m_itemAmountLabel"));
            game.Step(0.1f);
            // After a successful use the window is destroyed, not hidden.
            Assert.Null(GameSession.Existing(CST_USE.TrimEnd('/')));
        }
    }

    // PP补剂: 点精灵后选一个技能才恢复 (没选时客户端拒绝), 小火的火花 PP 15 恢复到 25
    [Fact]
    public void APpRestoreNeedsASkillChosen()
    {
        const string CST_SKILLS = CST_USE + "m_showPetSkillPanel/";
        using (GameSession game = new GameSession())
        {
            OpenBackpack(game);
            NGUIHost.Click(Slot(100300002));
            game.Step(0.1f);
            game.Run("click " + CST_ATTR + "m_useTakeBtn");
            game.Run("click " + CST_USE + "m_cardNode/m_cardItem(Clone)");
            // Child 1 of the skill list is the skill whose label shows 15 of 25 PP.
            Transform spark = GameHost.Find(CST_SKILLS + "m_skillNode").transform.GetChild(1);
            Assert.Equal("15/25", spark.Find("m_ppNumLabel").GetComponent<UILabel>().text);

            game.Run("click " + CST_SKILLS + "m_confirmRecoverBtn");
            // With no skill selected the refusal shows at once, and half a second later the item
            // count is still 3.
            Assert.Equal("请选择要恢复PP的技能", GameSession.Text(CST_POPUP));
            game.Step(0.5f);
            Assert.Equal(3, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(100300002));

            NGUIHost.Click(spark.gameObject);
            game.Run("click " + CST_SKILLS + "m_confirmRecoverBtn");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "使用PP补剂成功", "the pp restored");
            // PP rises from 15 to its maximum of 25, and one item is used, so 3 becomes 2.
            Assert.Equal(25, KKCharacterDataMgr.SharedInstance().GetPbCharacter(20001L).skills.Find(s => s.skillId == 400100004).pp);
            Assert.Equal(2, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(100300002));
        }
    }

    // 掠夺战对手城里的宝箱: 没有钥匙时点它只看里面的奖励 (2 个进化石碎片), 不打开也拿不到
    [Fact]
    public void APlunderChestWithoutAKeyOnlyShowsItsReward()
    {
        const string CST_PLUNDER = "UIWindowRoot/Camera/ChildRoot/KKUISystem/PlunderWarWindow(Clone)/";
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click CityUIRoot/ChildRoot/CityMainUIController/m_cityRightBtns/PlunderBtn");
            // The level label showing Lv2 marks that the plunder targets have arrived.
            game.WaitFor(() => GameSession.Text(CST_PLUNDER + "m_cityLevelLabel") == "Lv2", "the plunder targets");
            game.Step(0.3f);
            game.Run("click " + CST_PLUNDER + "m_plunderTargetNode/PlunderBox(Clone)");
            game.Step(1.5f);
            Assert.True(GameHost.Find(CST_PLUNDER + "m_notGetState").activeSelf);
            Assert.False(GameHost.Find(CST_PLUNDER + "m_getState").activeSelf);
            Assert.Equal("2", GameSession.Text(CST_PLUNDER + "m_rewardItemNode/slot000/UIItemIconSet(Clone)/m_amountLabel"));
            // The reward slot holds item 130100001 with an amount of 2; the box stays in the scene
            // and the backpack count stays at 6.
            Assert.Equal(130100001, GameHost.Find(CST_PLUNDER + "m_rewardItemNode/slot000").GetComponent<KKUIStartTradeSlot>().m_itemData.m_id);
            Assert.NotNull(GameSession.Existing(CST_PLUNDER + "m_plunderTargetNode/PlunderBox(Clone)"));
            Assert.Equal(6, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(130100001));
        }
    }

    private static void OpenBackpack(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "m_foldBtn");
        game.Run("click " + CST_HUD + "m_rightBtnNode/BagButton(Clone)");
        // No wait condition here; 0.2 seconds of game time lets the window build its grid.
        game.Step(0.2f);
    }

    // 背包格子按道具找 (格子按背包顺序命名)
    private static GameObject Slot(int itemId)
    {
        // The true argument includes inactive slots, so items on other tabs are found; the first
        // slot whose item data matches is returned.
        foreach (KKUIBackpackSlot slot in GameHost.Find(CST_BAG + "m_allItemsGrid").GetComponentsInChildren<KKUIBackpackSlot>(true))
        {
            if (slot.m_itemData != null && slot.m_itemData.m_id == itemId)
            {
                return slot.gameObject;
            }
        }
        return null;
    }
}
