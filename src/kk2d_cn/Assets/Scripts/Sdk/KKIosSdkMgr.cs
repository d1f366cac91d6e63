/*
 * Holds static iOS SDK state: a login flag written by SetLoginState and read by IsLogined, while
 * the user queries return empty strings and GetIPV6 returns its input.
 */
using UnityEngine;

// 与iOS SDK交互的操作接口
public class KKIosSdkMgr : MonoBehaviour
{
	public static string m_staAccessToken;

	private static int m_currPurchaseGoodId;
	private static int m_currPurchasePrice;
	
	public static bool m_staIsBackFromLogout = false;

	/// <summary>
	/// Starts false and changes only through SetLoginState.
	/// </summary>
	private static bool m_haveLogined = false;

	private static long mStaOrderId = 0;
	
	// 判断用户是否登录
	public static bool IsLogined()
	{
		return m_haveLogined;
	}
	
	// 修改用户登录状态
	public static void SetLoginState(bool isLogined)
	{
		m_haveLogined = isLogined;
	}

	// 登录
	public static void SdkLogin()
	{
	}
	
	// 获取UID
	public static string GetUserId()
	{
		return string.Empty;
	}

	// 获取用户名
	public static string GetUserName()
	{
		return string.Empty;
	}
	
	// 在角色升级时调用
	public static void SubmitExtendData()
	{
	}

	// IPV6转换函数
	public static string GetIPV6(string ip, int port)
	{
		// The port is ignored, and the address comes back as passed.
		return ip;
	}
}
