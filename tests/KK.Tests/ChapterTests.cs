using UnityEngine;
using Xunit;

/// <summary>
/// 章节与体力金币补充: 章节窗口的星级宝箱 (KKPveRewardPanel), 货币栏的点金 (KKBuyGoldWindow)
/// </summary>
public class ChapterTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_PVE = "UIWindowRoot/Camera/ChildRoot/KKUISystem/PvePrepareWindow(Clone)/";
    private const string CST_CHESTS = CST_PVE + "m_rewardPanel/";
    private const string CST_FIRST_CHEST = CST_CHESTS + "m_rewardItemNode/m_rewardItem(Clone)/";
    private const string CST_RICHES = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/";
    private const string CST_BUY_GOLD = "BuyGoldWindow_UI Root(Clone)/";
    private const string CST_POPUP = "PopupWindow_UI Root(Clone)/m_contentLabel";

    //章节窗口一号道路的宝箱: 三档按星数领取, 小刚的短裤小子已三星通关, 第一档领到金币和伤药, 再点是已领取
    [Fact]
    public void ChapterChestIsClaimedWithEnoughStars()
    {
        using (GameSession game = new GameSession())
        {
            game.Login("xiaogang", "123456");
            game.WaitFor(() => !string.IsNullOrEmpty(GameSession.Text(CST_HUD + "m_nameLabel")), "the city");
            OpenChests(game);
            Assert.Equal("3", GameSession.Text(CST_CHESTS + "m_starNumLabel"));
            Assert.Equal("领取", ChestLabel(0));
            Assert.Equal("未达成", ChestLabel(1));

            game.Run("click " + CST_FIRST_CHEST + "m_getRewardBtn");
            game.WaitFor(() => ChestLabel(0) == "已领取", "the claimed chest");
            Assert.Equal("3050", GameSession.Text(CST_RICHES + "m_goldLabel"));
            Assert.True(KKInstanceDataMgr.SharedInstance().IsRewardReceiveed(110000003, 0));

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
            Assert.Equal("0", GameSession.Text(CST_CHESTS + "m_starNumLabel"));
            Assert.Equal("未达成", ChestLabel(0));

            game.Run("click " + CST_FIRST_CHEST + "m_getRewardBtn");
            game.WaitFor(() => GameSession.Text(CST_POPUP) == "还差3颗星才能领取", "the refusal");
            Assert.False(KKInstanceDataMgr.SharedInstance().IsRewardReceiveed(110000003, 0));
        }
    }

    //货币栏金币旁的加号: 第一次花 10 钻石买 10000 金币, 窗口随即显示第二次的价钱
    [Fact]
    public void GoldIsBoughtWithCrystalsFromTheCurrencyBar()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_RICHES + "m_addGoldBtn");
            Assert.Equal("花费10钻石购买10000金币？（今日还可购买8次）", GameSession.Text(CST_BUY_GOLD + "m_content"));

            game.Run("click \"" + CST_BUY_GOLD + "m_twoBtnRightGo\"");
            game.WaitFor(() => GameSession.Text(CST_RICHES + "m_goldLabel") == "22000", "the bought gold");
            Assert.Equal("290", GameSession.Text(CST_RICHES + "m_crystalLabel"));
            game.WaitFor(() => GameSession.Text(CST_BUY_GOLD + "m_content") == "花费20钻石购买10000金币？（今日还可购买7次）", "the next price");
        }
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
        return GameHost.Find(CST_CHESTS + "m_rewardItemNode").transform.GetChild(index).Find("m_getRewardLabel").GetComponent<UILabel>().text;
    }
}
