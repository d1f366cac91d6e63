/// <summary>
/// Plain holder of platform settings. The initial values are the defaults used until
/// KKPlatformDataMgr.ParseConfig overwrites them from config text.
/// </summary>
internal class KKPlatformInfo
{
	public string m_name = "Saturn";
    public PlatformID m_id = PlatformID.E_SATURN;
    public bool m_is3rdUserSystem = false;
    public bool m_isExistLogout = true;
    public bool m_isShowCustomServer = true;
	public bool m_isSetAccessToken = false;
	public bool m_isSubmitDataWhenLogout = false;
    public string m_domain = "http://gamelogin.example";
}
