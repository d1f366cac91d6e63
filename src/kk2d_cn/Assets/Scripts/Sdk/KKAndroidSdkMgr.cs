/*
 * Connects the game to an Android SDK through Unity's JNI wrappers. On the Windows editor or
 * player, most public static methods return early or hand back fixed placeholder strings.
 * Elsewhere they fetch UnityPlayer's currentActivity and call a Java method on it by name, so each
 * name and argument list must match a method on that activity. The instance side lives across
 * scene loads and holds the login flag, the current purchase and the push key. A purchase runs
 * through GetOrderId, the 1801 response, SdkAsyncRecharge, a charging result string, VerifyOrder
 * and the 1803 response, which deletes the locally recorded order.
 */
using UnityEngine;

using KKNetworkProtocol;

// 与Android SDK交互的操作接口
public class KKAndroidSdkMgr : MonoBehaviour
{
	/// <summary>
	/// Null until SdkSetAccessToken runs. For every platform name except the one GetOrderId
	/// compares against, GetOrderId copies this into the order request's ext, so an order made
	/// before the token is set carries a null ext.
	/// </summary>
	public static string m_staAccessToken = null;

	/// <summary>
	/// Static so the static IsLogined can read it. It is set true by a "Successful" login callback
	/// or by SetLoginState, and cleared by SdkLogout and by a "Successful" logout callback.
	/// </summary>
	private static bool m_haveLogined = false;
	/// <summary>
	/// The static GetOrderId writes these two and the instance NetworkProc reads them when the 1801
	/// response arrives, which is why they are static. A second GetOrderId before that response
	/// overwrites them, so the recharge then uses the latest good and price.
	/// </summary>
	private static int m_currPurchaseGoodId;
	private static int m_currPurchasePrice;
	/// <summary>
	/// The order that the verify and delete steps act on. It is set from the 1801 response, or by
	/// VerifyOrder from a recorded order, and passed to the Java delete call as a decimal string.
	/// </summary>
	private long m_currOrderId;
	/// <summary>
	/// Raw JSON from the activity's recorded-order query; null or empty means there is no pending
	/// order to verify.
	/// </summary>
	private string m_currOrderInfoStr;
	/// <summary>
	/// Blocks a second verify request while one is in flight. VerifyOrder sets it after sending,
	/// and only the 1803 case in NetworkProc clears it, whatever the response code.
	/// </summary>
	private bool m_isVerifyNow;
	/// <summary>
	/// Empty until GetPushKeyNotify fills it, and SendPushKey sends nothing while it is empty.
	/// </summary>
	private string m_pushKey = string.Empty;

	void Awake()
	{
		// Keeps this object across scene loads so the network listener and the name-based
		// callbacks keep reaching one live instance; OnDestroy removes the same listener.
		DontDestroyOnLoad(gameObject);
		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}

	/// <summary>
	/// InvokeRepeating calls this by name after a successful 1002 response. It does nothing until
	/// logged in, then asks the activity for a recorded order and, if one exists, sends it to the
	/// server for verification.
	/// </summary>
	private void CheckPurchaseRecord()
	{
		if (!IsLogined())
		{
			return;
		}

		if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.WindowsPlayer)
		{
			using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					m_currOrderInfoStr = jo.Call<string>("GetRecordOrderInfo");
					if (!string.IsNullOrEmpty(m_currOrderInfoStr))
					{
						MsdkOrderInfo jsonObj = KKStringUtils.JsonDeserialize<MsdkOrderInfo>(m_currOrderInfoStr);
						// Joins the five auth fields with '|' in fixed order: openId "a", openKey
						// "b", payToken "c", pf "d" and pfKey "e" give "a|b|c|d|e". The result
						// becomes the verify request's ext.
						string authParam = string.Format("{0}|{1}|{2}|{3}|{4}",
														 jsonObj.openId, jsonObj.openKey, jsonObj.payToken,
														 jsonObj.pf, jsonObj.pfKey);
						// VerifyOrder makes this order the current one, so a successful 1803 reply
						// deletes this record. If a verify is already in flight the call is
						// dropped, and a later poll tries again.
						VerifyOrder(KKUtils.ParseLong(jsonObj.order), authParam);
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs after a successful 1803 reply and removes the activity's stored record for
	/// m_currOrderId, so that field must still hold the order that was verified.
	/// </summary>
	private void DeletePurchaseRecord()
	{
		if (!IsLogined())
		{
			return;
		}

		if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.WindowsPlayer)
		{
			using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("deleteFromlocal", m_currOrderId.ToString());
				}
			}
		}
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}

		// Unity reports the Android back key as Escape, and either key asks the activity to run
		// ExitSDK on every press.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
		{
			using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				// 退出游戏
				using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("ExitSDK");
				}
			}
		}
	}

	void OnDestroy()
	{
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}

	
	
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

	// 初始化
	public static void SdkInit()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("Init", "1.0.3");
			}
		}
	}

	// 登录
	public static void SdkLogin()
	{
		// Empty user name and password pass through unchanged to the Java Login method.
		KKAndroidSdkMgr.SdkLogin(string.Empty, string.Empty);
	}

	public static void SdkLogin(string userName, string password)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("Login", userName, password);
			}
		}
	}

	public static void TencentLogin(bool isQQ)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("TencentLogin", isQQ);
			}
		}
	}

	public static void SdkQuickLogin()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("QuickLogin");
			}
		}
	}

	public static void SdkSetAccessToken(string accessToken)
    {
		// The token is stored before the platform check, so editor and Windows builds still have
		// one for GetOrderId. The activity receives it only when the platform data says tokens are
		// forwarded.
		m_staAccessToken = accessToken;
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}
        if(KKPlatformDataMgr.SharedInstance().IsSetAccessToken())
        {
    		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
    		{
    			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
    			{
    				jo.Call("AccessToken", accessToken);
    			}
    		}
        }
    }

	public static void SdkSwitchAccount()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("SwitchAccount");
			}
		}
	}

	// 登出
	public static void SdkLogout()
	{
		// The flag drops before the platform check, so IsLogined turns false at once, even in the
		// editor and before any logout callback.
		m_haveLogined = false;
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
                // When the platform data asks for it, player data is submitted before the Java
                // Logout call.
                if (KKPlatformDataMgr.SharedInstance().IsSubmitDataWhenLogout())
				{
                    SdkSubmitExtendDataWhenLogout();
				}

				jo.Call("Logout");
			}
		}
	}

	// 获取UID
	public static string SdkGetUid()
	{
		// Outside Android the getters return fixed placeholder strings instead of calling Java, so
		// editor runs can get past code that needs a uid, token or key.
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return "123456";
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<string>("GetUid");
			}
		}
	}

	// 获取用户名
	public static string SdkGetUserName()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return "123456";
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<string>("GetUserName");
			}
		}
	}

	// 获取GameKey
	public static string SdkGetGameKey()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return "123456";
		}
		
		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<string>("GetGameKey");
			}
		}
	}
	
	// 获取AppChannel
	public static string SdkGetChannelId()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return "Saturn";
		}
		
		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<string>("GetChannelId");
			}
		}
	}
	
	// 获取平台用户是UID
	public static string SdkGetSdkUid()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return "123456";
		}
		
		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<string>("GetSdkUid");
			}
		}
	}
	
	// 获取平台用户的Token
	public static string SdkGetToken()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return "123456";
		}
		
		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<string>("GetToken");
			}
		}
	}
	
	// 使用平台Activity的充值界面充值
	public static void SdkAsyncRecharge(string goodId, string orderId, string price, string desc)
	{
		// All four values arrive as strings; NetworkProc converts the integer good id, order id
		// and price with ToString before calling. SdkFuncPurchaseParamInfo.Create packs them into
		// the single Java argument.
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("AsyncRecharge", SdkFuncPurchaseParamInfo.Create(goodId, orderId, price, desc));
			}
		}
	}

	public static string SdkGetChargingAuthParam()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return "123456";
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<string>("SdkGetChargingAuthParam");
			}
		}
	}
	
	public static void SdkStatisticsStartLevel(string level)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}
        
		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("StatisticsStartLevel", level);
			}
		}		
	}
	
	public static void SdkStatisticsProfileSignIn(string channel, string userId)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("StatisticsProfileSignIn", channel, userId);
			}
		}		
	}
	
	public static void SdkStatisticsPlayerLv(int level)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("StatisticsPlayerLv", level);
			}
		}				
	}

	public static void SdkLoginInfo(string account, string ext)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("setLoginInfo", account, ext);
				}
			}
		}
	}
	
	// 在进入游戏主场景，或在游戏中角色升级时调用
	public static void SdkSubmitExtendData()
	{
		// Logs before the platform check, so the player and server details show in editor runs
		// too. It reads KKLoginWindow.m_currSelectedServerInfo, so that field must be set before
		// this is called.
		KKPlayer the_player = KKPlayer.sharedInstance();
		Debug.LogWarning(string.Format("SdkSubmitExtendData, playerId={0}, name={1}, lv={2}, serverZone={3}, serverName={4}", the_player.GetId(), the_player.GetName(), the_player.GetLv(), KKLoginWindow.m_currSelectedServerInfo.section, KKLoginWindow.m_currSelectedServerInfo.srvName));
        
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}
		
		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("SendPlayerExtendData", SdkFuncSubmitDataInfo.Create());
			}
		}
	}
	
	/// <summary>
	/// Outside Android this returns before reaching SdkSubmitExtendData, so no warning is logged,
	/// unlike a direct SdkSubmitExtendData call.
	/// </summary>
	public static void SdkSubmitExtendDataWhenLogout()
	{
		KKPlayer the_player = KKPlayer.sharedInstance();
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}
		
		SdkSubmitExtendData();
	}
	
	// 创建角色时调用
	public static void SdkCreateRole()
	{
		KKPlayer the_player = KKPlayer.sharedInstance();
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("CreateRole", SdkFuncCreateRoleInfo.Create());
			}
		}
	}
	
	// 在游戏中角色升级时调用
	public static void SdkRoleLevelUp()
	{
		KKPlayer the_player = KKPlayer.sharedInstance();
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}
		
		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("RoleLevelUp", SdkFuncRoleLvUpInfo.Create());
			}
		}
	}

	public static void OpenUrl(string url)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}
		
		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("OpenUrl", url);
			}
		}
	}

	// 闯关统计
	public static void SdkStatisticsPassLevel(string level)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}
        
		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("StatisticsPassLevel", level);
			}
		}		
	}
	
	// 失败统计
	public static void SdkStatisticsFailLevel(string level)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}
        
		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("StatisticsFailLevel", level);
			}
		}		
	}

	// 自定义事件统计
	public static void SdkStatisticsCustomEvent(string eventId, string param)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return;
		}
        
		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("StatisticsCustomEvent", eventId, param);
			}
		}		
	}
	
	// 获取imei信息
	public static string SdkGetImei()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return "123456";
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<string>("GetImei");
			}
		}
	}
	
	// 获取Mac地址
	public static string SdkGetMacAddress()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return "abc...";
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<string>("GetMacAddress");
			}
		}
	}

	// 获取子平台
	public static string GetSubPlatform()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return "Saturn_Simu";
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<string>("GetSubPlatform");
			}
		}
	}

	/// <summary>
	/// Takes one string, the form Unity uses when native code sends a message to a GameObject by
	/// method name, so this method's name is part of that contract. Only "Successful" and "Failed"
	/// act; any other value is ignored.
	/// </summary>
	private void LoginNotify(string param)
	{
		switch (param)
		{
			case "Successful":
				// The flag is set before the broadcast so that listeners of the success event
				// already see IsLogined as true.
				m_haveLogined = true;
				Messenger.Broadcast(KKMacro.CST_3RD_PARTY_LOGIN_SUCC);
				break;
			case "Failed":
				Messenger.Broadcast(KKMacro.CST_3RD_PARTY_LOGIN_FAIL);
				break;
			default:
				break;
		}
	}

	private void LogoutNotify(string param)
	{
		switch (param)
		{
			// On success the flag is cleared first, then the event is broadcast, then the game
			// returns to the login window unless the "main" scene is loaded. A failure only shows
			// a localized popup and broadcasts.
			case "Successful":
				m_haveLogined = false;
				Messenger.Broadcast(KKMacro.CST_3RD_PARTY_LOGOUT_SUCC);

				// 当前不在登录场景时，返回到登录场景中
				if (Application.loadedLevelName != "main")
				{
					KKAppManager.GobackToLoginWindow();
				}
				break;
			case "Failed":
				KKPopupWindow.ShowPopupWindow(Localization.Get("LOGOUT_FAILED"));
				Messenger.Broadcast(KKMacro.CST_3RD_PARTY_LOGOUT_FAIL);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Sends a request only on the platform whose ID is E_YING_YONG_BAO and only when no verify is
	/// in flight; otherwise it ignores the call and leaves m_currOrderId unchanged. The param
	/// string becomes the request's ext.
	/// </summary>
	private void VerifyOrder(long orderId, string param)
	{
		Debug.Log(string.Format("VerifyOrder!, id={0}, m_isVerifyNow={1}, orderId={2}", KKPlatformDataMgr.SharedInstance().GetID(), m_isVerifyNow, orderId));
		if (KKPlatformDataMgr.SharedInstance().GetID() == PlatformID.E_YING_YONG_BAO && !m_isVerifyNow)
		{
			m_currOrderId = orderId;
			string orderParam = SdkGetChargingAuthParam();

			protocol.VerifyOrderCS sendCmd = new protocol.VerifyOrderCS();
			sendCmd.orderId = orderId;
			sendCmd.ext = param;
			HttpMgr.HttpCmdWaitingRequest(ProtocolId.E_CHARGING_AUTH_REQ_1803, sendCmd);
			m_isVerifyNow = true;
		}
	}

	/// <summary>
	/// Another string callback. On "Successful" it broadcasts the charging event first and then, on
	/// the E_YING_YONG_BAO platform, verifies the order taken from the last 1801 response. "Failed"
	/// only broadcasts.
	/// </summary>
	private void ChargingNotify(string param)
	{
		switch (param)
		{
			case "Successful":
				Messenger.Broadcast(KKMacro.CST_3RD_PARTY_CHARGING_SUCC);
				// 通知计费服验证当前订单的合法性
				if (KKPlatformDataMgr.SharedInstance().GetID() == PlatformID.E_YING_YONG_BAO)
				{
					string orderParam = SdkGetChargingAuthParam();
					VerifyOrder(m_currOrderId, orderParam);
				}
				break;
			case "Failed":
				Messenger.Broadcast(KKMacro.CST_3RD_PARTY_CHARGING_FAIL);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Handles the four response types this object owns, reading msgCntx.code with 0 meaning
	/// success.
	/// </summary>
	private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
	{
		switch (msgCntx.msgType)
		{
			case ProtocolId.E_CHARGING_GET_ORDER_ID_1801:
				if (msgCntx.code != 0)
				{
					// On failure the payload is decoded as an error message and shown, and no
					// recharge starts.
					protocol.ErrSC cmd = KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(cmd.msg);
				}
				else
				{
					protocol.CreateOrderSC cmd = new protocol.CreateOrderSC();
					KKProtocol.PBDeserialize(cmd, msgCntx.cmd);
					
					// Stored so that ChargingNotify can verify this same order once the SDK
					// reports payment. The server's ext is forwarded as the recharge description.
					m_currOrderId = cmd.orderId;
					Debug.Log("KKAndroidSdkMgr, orderId=" + cmd.orderId + ", price=" + m_currPurchasePrice + ", ext=" + cmd.ext);
					KKAndroidSdkMgr.SdkAsyncRecharge(m_currPurchaseGoodId.ToString(), cmd.orderId.ToString(), m_currPurchasePrice.ToString(), cmd.ext);
					KKStatisticsSdk.PayStart(m_currPurchasePrice, m_currPurchaseGoodId);
				}
				break;
			case ProtocolId.E_SEND_PUSH_KEY_1003:
				if (msgCntx.code != 0) // 上报推送id未成功,则定时重新上报
				{
					// Cancels any schedule first so repeated failures never stack timers. The
					// retry starts after 10 seconds and repeats every 30.
					CancelInvoke("SendPushKey");
					InvokeRepeating("SendPushKey", 10, 30);
				}
				else
				{
					// A success stops the upload timer, including the one GetPushKeyNotify
					// started.
					CancelInvoke("SendPushKey");
				}
				break;
			case ProtocolId.E_CHARGING_AUTH_REQ_1803:
				// Cleared before the code check, so a failed verify still lets the next poll or
				// charging result try again; only a success deletes the local record.
				m_isVerifyNow = false;
				if (msgCntx.code != 0)
				{
				}
				else
				{
					DeletePurchaseRecord();
				}
				break;
			case ProtocolId.E_CREATE_PLAYER_1002:
				if (msgCntx.code == 0)
				{
					if (KKPlatformDataMgr.SharedInstance().GetID() == PlatformID.E_YING_YONG_BAO)
					{
						// After a successful create-player reply on that platform, recorded orders
						// are checked 30 seconds later and then every 20. Cancelling first keeps a
						// second reply from adding another timer.
						CancelInvoke("CheckPurchaseRecord");
						InvokeRepeating("CheckPurchaseRecord", 30, 20);
					}
				}
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// InvokeRepeating calls this by name, so renaming it breaks the timers. It sends nothing until
	/// both a push key and KKAppManager.m_staHadLogined are present, and its timer keeps firing
	/// until a 1003 response changes the schedule.
	/// </summary>
	private void SendPushKey()
	{
		if (!string.IsNullOrEmpty(m_pushKey) && KKAppManager.m_staHadLogined)
		{
			protocol.UpChannelIdCS sendCmd = new protocol.UpChannelIdCS();
			sendCmd.channelId = m_pushKey;
			HttpMgr.HttpCmdRequest(ProtocolId.E_SEND_PUSH_KEY_1003, sendCmd, false);
		}
	}
	
	/// <summary>
	/// A new key replaces the old one and restarts the upload schedule: the first try comes after
	/// 10 seconds, then every 15, until a 1003 response cancels or reschedules it.
	/// </summary>
	private void GetPushKeyNotify(string pushKey)
	{
		m_pushKey = pushKey;
		CancelInvoke("SendPushKey");
		InvokeRepeating("SendPushKey", 10, 15);
	}
	
	/// <summary>
	/// Supplies the text that GetOrderId puts before the player id.
	/// </summary>
	public static string SdkGetPayInfo()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return "123456";
		}

		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<string>("GetPayInfo");
			}
		}
	}
	
	public static void GetOrderId(int goodId, int price)
	{
		// Saves the good and price for the 1801 handler, which starts the actual recharge once the
		// server returns an order id.
		m_currPurchaseGoodId = goodId;
		m_currPurchasePrice = price;
		protocol.CreateOrderCS sendCmd = new protocol.CreateOrderCS();
		sendCmd.goodsId = goodId;

		KKPlayer playerObj = KKPlayer.sharedInstance();
		string platformName = KKPlatformDataMgr.SharedInstance().GetName();
		// For this one platform name, ext is the pay info followed by the player id with no
		// separator: pay info "p" and id 42 give "p42". Every other platform sends the stored
		// access token.
		if (platformName.Equals("kaixuan"))
		{
			sendCmd.ext = SdkGetPayInfo() + playerObj.GetId().ToString();
		}
		else
		{
			sendCmd.ext = m_staAccessToken;
		}
		
		HttpMgr.HttpCmdWaitingRequest(ProtocolId.E_CHARGING_GET_ORDER_ID_1801, sendCmd);
	}
}
