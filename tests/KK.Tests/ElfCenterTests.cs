using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// 精灵中心: 精灵培训 (训练位)
/// </summary>
public class ElfCenterTests
{
    private const string CST_CITY = "CityUIRoot/ChildRoot/CityMainUIController/";
    private const string CST_BODY = "UIWindowRoot/Camera/ChildRoot/KKUISystem/ElfCenter/Body/";
    private const string CST_PETS = CST_BODY + "Training/Right/ElfCenterMapScroll(Clone)/KKScrollViewY/Grid/";
    private const string CST_SLOTS = CST_BODY + "Training/Left/KKScrollViewY(Clone)/Grid/";

    // 精灵培训 (训练家 8 级, 5 级开启): 水泡龟放进 1 号训练位开始训练; 电光鼠占 2 号位后, 3 号位未开启, 小火没有空位
    [Fact]
    public void ElfCenterTrainsAPetUntilNoOpenSlotIsLeft()
    {
        using (GameSession game = new GameSession())
        {
            KKPlatformDataMgr.SharedInstance().ParseConfig(File.ReadAllText(Path.Combine(EngineHost.DataPath, "StreamingAssets", "KKPlatform.xml")));
            game.EnterCity();
            game.Run("click " + CST_CITY + "m_foldBtn");
            game.Run("click " + CST_CITY + "m_rightBtnNode/SpriteCenterButton(Clone)");
            game.WaitFor(() => KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining.Count == 3, "the training slots");
            game.Run("click " + CST_BODY + "Button/ElfTrainingBtn");

            game.Run("click " + CST_PETS + "3+20003");
            game.Run("click " + CST_SLOTS + "1+0/Btn/Start");
            game.WaitFor(() => KKSingleton<KKUIDataMgr>.Instance.m_ElfCenterTraining[1].petId == 20003, "the training");
            game.WaitFor(() => GameSession.Existing(CST_SLOTS + "1+0/Btn/Cancel") != null, "the training slot");
            Assert.Equal("1+20003", GameSession.Text(CST_SLOTS + "1+0/Btn/Cancel/data"));
            Assert.Equal("LV.6", GameSession.Text(CST_SLOTS + "1+0/PetNLv"));

            game.Run("click " + CST_PETS + "2+20002");
            Assert.Equal("2+20002", GameSession.Text(CST_SLOTS + "2+0/Btn/Start/data"));
            game.Run("click " + CST_PETS + "1+20001");
            Assert.Equal(Localization.Get("ACTIVITY_TITLE_76"), GameSession.Text("PopupWindow_UI Root(Clone)/m_contentLabel"));
        }
    }
}
