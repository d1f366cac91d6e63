// 狩猎界面（KKUISystem 按名字打开）
public class KKHunt
{
    /// <summary>
    /// Derived from the type name, so renaming the class changes the UI key.
    /// </summary>
    public static string UIName { get { return typeof(KKHunt).Name; } }
}
