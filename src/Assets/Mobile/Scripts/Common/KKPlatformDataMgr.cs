/*
 * Holds platform settings read once from KKPlatform.xml into a KKPlatformInfo, whose field
 * defaults stay in force until parsing overwrites them. SharedInstance creates the singleton and
 * calls LoadConfig on first use. LoadConfig reads the file text and passes it to ParseConfig,
 * which can also be called directly with config text. The getters only read the stored fields, and
 * GetLoginUrl builds a URL from the configured domain.
 */
using System.IO;
using UnityEngine;

public class KKPlatformDataMgr
{
    private static KKPlatformDataMgr m_self;
    private KKPlatformInfo m_platformInfo = new KKPlatformInfo();
	private string m_data;

    public KKPlatformDataMgr()
    {
    }

	public static KKPlatformDataMgr SharedInstance()
	{
		if (m_self == null) 
		{
			m_self = new KKPlatformDataMgr();
			m_self.LoadConfig ();
		}
		return m_self;
	}

	public bool IsUse3rdUserSystem ()
    {
		return m_platformInfo.m_is3rdUserSystem;
	}

	public bool IsExistLogout ()
    {
		return m_platformInfo.m_isExistLogout;
	}

	public bool IsShowCustomServer ()
    {
		return m_platformInfo.m_isShowCustomServer;
	}

	public bool IsSetAccessToken ()
    {
		return m_platformInfo.m_isSetAccessToken;
	}

	public bool IsSubmitDataWhenLogout ()
    {
		return m_platformInfo.m_isSubmitDataWhenLogout;
	}

    public PlatformID GetID()
    {
        return m_platformInfo.m_id;
    }

	public string GetName ()
    {
		return m_platformInfo.m_name;
	}

	public string GetLoginUrl ()
    {
		return m_platformInfo.m_domain + "/home/Code";
	}

	private void LoadConfig ()
    {
		FileInfo file;
		// The file location depends on the runtime platform. iOS reads from the data folder; other
		// non-Android platforms read from StreamingAssets under the data folder.
		if (Application.platform == RuntimePlatform.IPhonePlayer) 
        {
			file = new FileInfo (Application.dataPath + "/KKPlatform.xml");
			StreamReader sr = file.OpenText ();
			m_data = sr.ReadToEnd();
			sr.Close();
		} 
        else if (Application.platform == RuntimePlatform.Android) 
        {
			// On Android only the FileInfo is built and nothing is read. m_data stays empty, so
			// the defaults remain until ParseConfig is called with text.
			file = new FileInfo (Application.streamingAssetsPath + "/KKPlatform.xml");
		}
        else 
        {
			file = new FileInfo (Application.dataPath + "/StreamingAssets/KKPlatform.xml");
			StreamReader sr = file.OpenText ();
			m_data = sr.ReadToEnd();
			sr.Close();
		}

		// Parsing is skipped for empty text, which leaves every KKPlatformInfo default unchanged.
		if (!string.IsNullOrEmpty (m_data)) 
        {
			ParseConfig (m_data);
		}
	}

	public void ParseConfig (string data)
    {
		if (!string.IsNullOrEmpty (data)) 
        {
			// The text is turned into UTF-8 bytes so ByteReader can read it as key/value pairs.
			// Each setting is then looked up by its key.
			byte[] dataStream = System.Text.Encoding.UTF8.GetBytes (data);
			ByteReader reader = new ByteReader (dataStream);
			var dict = reader.ReadDictionary ();
			m_platformInfo.m_name = dict ["name"];
			// The id is parsed as an integer and cast to the PlatformID enum.
			m_platformInfo.m_id = (PlatformID)KKUtils.ParseInt(dict ["id"]);
			m_platformInfo.m_is3rdUserSystem = KKUtils.ParseBool (dict ["3rdUserSystem"]);
			m_platformInfo.m_isExistLogout = KKUtils.ParseBool (dict ["existLogout"]);
			m_platformInfo.m_isShowCustomServer = KKUtils.ParseBool (dict ["showCustomServer"]);
			m_platformInfo.m_isSetAccessToken = KKUtils.ParseBool (dict ["setAccessToken"]);
			m_platformInfo.m_isSubmitDataWhenLogout = KKUtils.ParseBool (dict ["submitDataWhenLogout"]);
			m_platformInfo.m_domain = dict ["domain"];
			Debug.Log ("content=" + data);
		}
	}

	/// <summary>
	/// Returns "Android" on every runtime platform.
	/// </summary>
	public static string GetOsName ()
    {
		return "Android";
	}
	
	public static string GetSubPlatform ()
    {
		return KKAndroidSdkMgr.SdkGetChannelId();
	}
}
