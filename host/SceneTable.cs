using UnityEngine;

/// <summary>
/// 场景表: 场景文件不存在, 这里记下每个场景名持有的根组件 (代替Unity的场景)
/// </summary>
public static class SceneTable
{
    public static void Register()
    {
        //第一个场景: 整个游戏app的管理类
        EngineHost.RegisterScene(GameHost.CST_FIRST_SCENE, typeof(KKAppManager));
        EngineHost.RegisterScene("LoginWindow", typeof(KKLoginWindow));
        EngineHost.RegisterSceneObject("LoginWindow", "Main/DilogTouchScreenUIRoot/Camera", true);
        //解压内置资源只在手机上打开
        EngineHost.RegisterSceneObject("LoginWindow", "KKLoginWindow/m_unzipInnerResCS", false);
        EngineHost.RegisterScene("City", typeof(KKSceneMgr), typeof(KKCityManager), typeof(KKCityMainUICtrl), typeof(KKCityBuildingMgr));
        EngineHost.RegisterScene("OtherCity", typeof(KKOtherPlayerCity));
        EngineHost.RegisterScene("BattleActionView", typeof(KKSkillActionReviewMgr));
    }
}
