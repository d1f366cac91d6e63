using UnityEngine;
using Xunit;

/// <summary>
/// 主城: 建筑地图与建筑升级, 各建筑的窗口, 系统设置
/// </summary>
public class CityTests
{
    private const string CST_HUD = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_SETTING = "SystemSetting_Root(Clone)/";
    private const string CST_SET = "CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/";
    private const string CST_UI = "UIWindowRoot/Camera/ChildRoot/KKUISystem/";
    private const string CST_RICHES = "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel/";

    [Fact]
    public void AllNineBuildingsShowTheirNameAndLevel()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            Assert.Equal("据点", GameSession.Text(CST_SET + "BastionItem/m_buildLogolabel"));
            Assert.Equal("Lv.2", GameSession.Text(CST_SET + "BastionItem/m_buildLvLabel"));
            Assert.Equal("商店", GameSession.Text(CST_SET + "RiskShopItem/m_buildLogolabel"));
            foreach (string item in new string[] { "MineItem", "BlackSmithItem", "TrainingSchoolItem", "ArenaItem", "LightTowerItem", "LightTempleItem", "TradePostItem" })
            {
                Assert.NotEqual(string.Empty, GameSession.Text(CST_SET + item + "/m_buildLogolabel"));
            }
        }
    }

    //建筑菜单 (返回/升级/进入) 的按钮由建筑建好但没有显示它们的代码: 直接按下据点菜单的升级按钮
    private static void PressUpgrade(GameSession game, string buildingId)
    {
        GameObject button = GameHost.Find("BottomRightButton_" + buildingId + "_1");
        UIEventListener.Get(button).onClick(button);
        game.Step(0.2f);
    }

    [Fact]
    public void UpgradingSpendsGoldAndOreAndTooLittleGoldIsRefused()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            PressUpgrade(game, "10000000");
            Assert.Equal("4000", GameSession.Text(CST_UI + "BuildingUpdatePanel(Clone)/m_expendGoldNum"));
            Assert.Equal("100", GameSession.Text(CST_UI + "BuildingUpdatePanel(Clone)/m_expendOreNum"));

            game.Run("click " + CST_UI + "BuildingUpdatePanel(Clone)/m_confirmUpdateBtn");
            game.WaitFor(() => KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000000) == 3, "the bastion at level 3");
            game.WaitFor(() => GameSession.Text(CST_SET + "BastionItem/m_buildLvLabel") == "Lv.3", "the bastion's level label");
            Assert.Equal(8000, KKPlayer.sharedInstance().GetGold());
            Assert.Equal(200, KKPlayer.sharedInstance().GetCityOre());

            //升到 4 级要 9000 金币: 只有 8000, 不发请求
            PressUpgrade(game, "10000000");
            Assert.Equal("9000", GameSession.Text(CST_UI + "BuildingUpdatePanel(Clone)/m_expendGoldNum"));
            game.Run("click " + CST_UI + "BuildingUpdatePanel(Clone)/m_confirmUpdateBtn");
            Assert.Equal("金币不足", GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
            game.Step(1.0f);
            Assert.Equal(3, KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel(10000000));
            Assert.Equal(8000, KKPlayer.sharedInstance().GetGold());
        }
    }

    [Fact]
    public void SettingsMusicAndSoundSwitchesAreKeptInPrefs()
    {
        using (GameSession game = new GameSession())
        {
            game.EnterCity();
            game.Run("click " + CST_HUD + "m_portraitBtn");
            Assert.Equal("小智", GameSession.Text(CST_SETTING + "m_accountName"));

            game.Run("click " + CST_SETTING + "m_musicBtn");
            Assert.Equal(1, PlayerPrefs.GetInt("m_musicOpenOrClose"));
            Assert.False(GameHost.Find(CST_SETTING + "m_musicBtn").GetComponent<UIToggle>().value);
            Assert.Equal(0, PlayerPrefs.GetInt("m_soundOpenOrClose"));

            game.Run("click " + CST_SETTING + "m_soundBtn");
            game.Run("click " + CST_SETTING + "m_musicBtn");
            Assert.Equal(0, PlayerPrefs.GetInt("m_musicOpenOrClose"));
            Assert.Equal(1, PlayerPrefs.GetInt("m_soundOpenOrClose"));
        }
    }
}
