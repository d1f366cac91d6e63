/*
 * Login panel with two buttons. Start wires the QQ button to KKAndroidSdkMgr.TencentLogin(true)
 * and the WeChat button to TencentLogin(false). HidePanel deactivates the panel's GameObject.
 */
using UnityEngine;

public class KKTencentLoginPanel : MonoBehaviour {
	
	public GameObject m_qqLoginBtn;
	public GameObject m_weiXinLoginBtn;
	
	private void Start ()
    {
		UIEventListener.Get (m_qqLoginBtn).onClick = OpenQQLoginPanel;
		UIEventListener.Get (m_weiXinLoginBtn).onClick = OpenWeiXinLoginPanel;
	}

	private void OpenQQLoginPanel(GameObject go)
    {
		KKAndroidSdkMgr.TencentLogin(true);
	}

	private void OpenWeiXinLoginPanel(GameObject go)
    {
		KKAndroidSdkMgr.TencentLogin(false);
	}

	public void HidePanel()
    {
		this.gameObject.SetActive (false);
	}
}
