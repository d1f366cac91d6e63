// Stand-in for NGUI's ByteReader: reads "key = value" lines of a text file into a dictionary.
using System.Collections.Generic;
using System.Text;

public class ByteReader
{
    private readonly string m_text;

    public ByteReader(byte[] bytes)
    {
        m_text = bytes == null ? "" : Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    }

    // 跳过空行与 // 注释；值里的 \n 换成换行
    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        foreach (string raw in m_text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("//"))
            {
                continue;
            }
            int eq = line.IndexOf('=');
            if (eq < 0)
            {
                continue;
            }
            string key = line.Substring(0, eq).Trim();
            dict[key] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
        return dict;
    }
}
