using UnityEngine;
using Xunit;

/// <summary>
/// 背包: 主城右侧按钮打开, 列出服务器背包里的道具; 选中后在属性栏出售或使用 (开宝箱)
/// </summary>
public class ItemTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_GOLD = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/m_goldLabel";
    private const string CST_BAG = "UIWindowRoot/Camera/ChildRoot/KKUISystem/BackpackWindow(Clone)/";
    private const string CST_ATTR = CST_BAG + "m_showAttrPanel/";
    private const string CST_SELL = CST_ATTR + "m_sellPanel/";
    private const string CST_CHEST = "DynamicChestView_UI Root(Clone)/";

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
            Assert.False(Slot(150100001).activeInHierarchy);

            NGUIHost.Click(potion);
            game.Step(0.1f);
            Assert.Equal("[ffffff]伤药[-]", GameSession.Text(CST_ATTR + "m_itemNameLabel"));
            Assert.Equal("数量：5", GameSession.Text(CST_ATTR + "m_itemAmountLabel"));

            game.Run("click " + CST_ATTR + "m_sellBtn");
            Assert.Equal("1/5", GameSession.Text(CST_SELL + "m_sellAmountLabel"));
            game.Run("click " + CST_SELL + "m_confirmBtn");
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "12020", "the sale");
            Assert.Equal("数量：4", GameSession.Text(CST_ATTR + "m_itemAmountLabel"));
            Assert.Equal(4, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(CST_POTION));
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

            game.Run("click " + CST_SELL + "m_maxAmountBtn");
            game.Run("click " + CST_SELL + "m_addAmountBtn");
            Assert.Equal("3/3", GameSession.Text(CST_SELL + "m_sellAmountLabel"));
            Assert.Equal("90", GameSession.Text(CST_SELL + "m_totalPriceLabel"));

            game.Run("click " + CST_SELL + "m_confirmBtn");
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "12090", "the sale");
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

            game.Run("click \"" + CST_CHEST + "m_confirmBtn\"");
            game.WaitFor(() => GameSession.Text(CST_GOLD) == "12500", "the chest's gold");
            Assert.Equal(15, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(CST_BALL));
            Assert.Equal(0, KKItemDataMgr.SharedInstance().GetBackpackItemAmount(CST_CHEST_ID));
            Assert.Null(GameHost.Find(CST_CHEST.TrimEnd('/')));
        }
    }

    private static void OpenBackpack(GameSession game)
    {
        game.EnterCity();
        game.Run("click " + CST_HUD + "m_foldBtn");
        game.Run("click " + CST_HUD + "m_rightBtnNode/BagButton(Clone)");
        game.Step(0.2f);
    }

    // 背包格子按道具找 (格子按背包顺序命名)
    private static GameObject Slot(int itemId)
    {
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
