/*
 * Feeds language data to the Localization system: Awake installs LoadFunction as its loader and
 * sets the starting language, and the object survives scene loads.
 */
using UnityEngine;
using System.Text;


public class KKLocalization : MonoBehaviour
{

    public string m_currLanguage;

    public TextAsset[] m_languages;

    void Awake()
    {
        Localization.loadFunction = LoadFunction;
        Localization.language = m_currLanguage;
        DontDestroyOnLoad(gameObject);
    }

    protected byte[] LoadFunction(string language)
    {

        // Returns the bytes of the first non-null TextAsset whose name matches the language
        // exactly, or null when none matches.
        for (int i = 0; i < m_languages.Length; i++)
        {
            if (m_languages[i] != null && m_languages[i].name == language)
            {

                return m_languages[i].bytes;

            }
        }
        return null;
    }

    public static void UpdateLanguage()
    {
		string relativePath = "/Xml/RC2/Chinese.rc2";
		string filePath = KKFileUtils.GetFilePath(relativePath);

		// Reloads the Chinese dictionary from the external rc2 file when it exists; otherwise the
		// current entries stay.
		if (System.IO.File.Exists(filePath))
		{
            string source = KKFileUtils.ReadXmlFile(relativePath, false);
			byte[] data = Encoding.UTF8.GetBytes(source);
			ByteReader reader = new ByteReader(data);
            Localization.Set("Chinese", reader.ReadDictionary());
        }

    }
}
