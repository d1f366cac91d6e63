using UnityEngine;

/// <summary>
/// 预制体表: 预制体文件不存在, 这里记下 Resources 路径的预制体挂着哪些脚本 (代替Unity的预制体)
/// </summary>
public static class PrefabTable
{
    public static void Register()
    {
        EngineHost.RegisterPrefab("Windows/LoadingSceneWindow", typeof(AsyncLoadingScene));
    }
}
