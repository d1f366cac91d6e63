// Stand-in for NGUI's Localization: the current language's key -> text table.
using System.Collections.Generic;

public static class Localization
{
    public delegate byte[] LoadFunction(string path);

    // 按语言名取文本数据（游戏的 KKLocalization 设置）
    public static LoadFunction loadFunction;

    private static string m_staLanguage;
    private static Dictionary<string, string> m_staDictionary = new Dictionary<string, string>();

    // 切换语言时经 loadFunction 读入该语言的表
    public static string language
    {
        get { return m_staLanguage; }
        set
        {
            if (m_staLanguage == value)
            {
                return;
            }
            m_staLanguage = value;
            byte[] bytes = loadFunction != null && !string.IsNullOrEmpty(value) ? loadFunction(value) : null;
            if (bytes != null)
            {
                // Swaps the table without notifying UI widgets, unlike NGUI, which broadcasts
                // OnLocalize after a language change.
                m_staDictionary = new ByteReader(bytes).ReadDictionary();
            }
        }
    }

    public static void Set(string languageName, Dictionary<string, string> dictionary)
    {
        m_staLanguage = languageName;
        m_staDictionary = dictionary ?? new Dictionary<string, string>();
    }

    // 没有该键时返回键本身
    public static string Get(string key)
    {
        string value;
        if (key != null && m_staDictionary.TryGetValue(key, out value))
        {
            return value;
        }
        return key;
    }
}
