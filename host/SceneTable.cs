using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 场景表: 场景文件不存在, 这里记下每个场景名持有的根组件和按路径查找的对象 (代替Unity的场景)
/// </summary>
public static class SceneTable
{
    //主城与各地图区域 (场景名为区域id) 的根组件
    private static readonly Type[] m_staCityRoots = { typeof(KKSceneMgr), typeof(KKCityManager) };

    public static void Register()
    {
        //第一个场景: 整个游戏app的管理类, UI窗口管理, 音效, 多语言
        EngineHost.RegisterScene(GameHost.CST_FIRST_SCENE, typeof(KKAppManager), typeof(KKUIWindowMgr), typeof(KKSoundMgr), typeof(KKLocalization));
        //窗口都挂在 UI 管理器的 Camera/ChildRoot 下
        EngineHost.RegisterSceneObject(GameHost.CST_FIRST_SCENE, "KKUIWindowMgr/Camera/ChildRoot", true);

        EngineHost.RegisterScene("LoginWindow", typeof(KKLoginWindow));
        EngineHost.RegisterSceneObject("LoginWindow", "Main/DilogTouchScreenUIRoot/Camera", true);
        //解压内置资源只在手机上打开
        EngineHost.RegisterSceneObject("LoginWindow", "KKLoginWindow/m_unzipInnerResCS", false);

        RegisterCity("City");
        //每个有地图数据的区域一个场景
        string mapDir = Path.Combine(EngineHost.DataPath, "Xml", "RC2", "PmMap");
        if (Directory.Exists(mapDir))
        {
            foreach (string file in Directory.GetFiles(mapDir, "*.pb"))
            {
                RegisterCity(Path.GetFileNameWithoutExtension(file));
            }
        }

        EngineHost.RegisterScene("OtherCity", typeof(KKOtherPlayerCity));
        EngineHost.RegisterScene("BattleActionView", typeof(KKSkillActionReviewMgr));
    }

    //主城: 场景管理, 主界面 (CityUIRoot), 货币栏 (CurrencyUIRoot), 跟随相机, 地图, 精灵中心, 以及场景里常驻的界面与交互
    private static void RegisterCity(string name)
    {
        EngineHost.RegisterScene(name, m_staCityRoots);
        EngineHost.RegisterSceneObject(name, "CityUIRoot/Camera", true);
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMainUIController", true, typeof(KKCityMainUICtrl));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/CityMapPanel", true, typeof(KKCityBuildingMgr));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/TopDialog", true, typeof(KKTopDialog));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/MiniMap", true, typeof(KKMiniMapMgr));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/NavMeshTip", true, typeof(KKNavMeshTipPanel));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/PlayerInfo", true, typeof(KKShowPlayerInfo));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/TitleBar", true, typeof(KKShowTitleBarController));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/Interaction", true, typeof(KKInteractionController));
        EngineHost.RegisterSceneObject(name, "CityUIRoot/ChildRoot/SelfInteraction", true, typeof(KKSelfInteractionContrtller));
        EngineHost.RegisterSceneObject(name, "CurrencyUIRoot/Camera/Anchor-Top/RichesPanel", true, typeof(KKCurrencyController));
        EngineHost.RegisterSceneObject(name, "Camera/FollowCamera", true);
        EngineHost.RegisterSceneObject(name, "Map", true);
        EngineHost.RegisterSceneObject(name, "PmCenter/PokeBall", true);
        EngineHost.RegisterSceneObject(name, "PmCenter/PM_Hero_Nurse", true);
    }
}
