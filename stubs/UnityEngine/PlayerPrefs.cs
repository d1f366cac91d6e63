// Stand-in for the Unity engine: PlayerPrefs, kept in the JSON file EngineHost.PrefsFile (written on every change).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // 值带类型前缀："i:"、"f:"、"s:"；按错的类型取得到默认值，和 Unity 一样
        internal static Dictionary<string, string> m_staValues;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (m_staValues == null)
                {
                    string file = EngineHost.PrefsFile;
                    m_staValues = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
                return m_staValues;
            }
        }

        private static string Get(string key, string prefix)
        {
            string value;
            return Values.TryGetValue(key, out value) && value.StartsWith(prefix) ? value.Substring(prefix.Length) : null;
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            string dir = Path.GetDirectoryName(Path.GetFullPath(EngineHost.PrefsFile));
            Directory.CreateDirectory(dir);
            // Writes the whole file on every Set, where Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllText(EngineHost.PrefsFile, JsonSerializer.Serialize(m_staValues));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "i:");
            return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key)
        {
            string v = Get(key, "f:");
            return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : 0f;
        }

        public static string GetString(string key)
        {
            return Get(key, "s:") ?? string.Empty;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s:" + value);
        }
    }
}
