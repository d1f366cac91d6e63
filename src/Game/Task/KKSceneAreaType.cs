// 区域类型（与区域表 m_areaType 一致）
public enum KKSceneAreaType
{
    /// <summary>
    /// Starts at 1, so default(KKSceneAreaType), which is 0, names no area.
    /// </summary>
    KKSceneAreaTypeTown = 1,    // 大城市
}
