/*
 * Client-side statistics reporting built on a chain of server-issued ids kept in static fields.
 * DeviceBoot and Login post event data together with a callback that stores deviceId/bootId or
 * id/loginId from the string response dictionary; LevelStart and PayStart do the same for levelId
 * and payId. Later calls check these ids: role events return early while id is not positive, each
 * finish call needs its start id, and shutdown or logout clears the id it checks. All state is
 * static and shared, so the class acts as one global session, and every request goes through Post
 * with an action name and a key/value dictionary.
 */
using System.Collections.Generic;

using UnityEngine;

public class KKStatisticsSdk
{
    // ---------------------- 默认配置 ------------------------
    protected const string url = "http://stats.example:9800";    // 统计服务器
    protected const string key = "CLIENT_KEY_PLACEHOLDER";     // 客户端密钥

    // ---------------------- 事件函数 ------------------------

    protected static long deviceId = 0;
    /// <summary>
    /// Set together with deviceId from the boot response; DeviceShutdown clears only deviceId, so
    /// bootId keeps its last value.
    /// </summary>
    protected static long bootId = 0;

    /// <summary>
    /// Role session id from the login response; any value at or below 0 means not logged in and
    /// silences every role event.
    /// </summary>
    protected static long id = 0;
    /// <summary>
    /// Sent with logout and heartbeat; Logout resets id but leaves this value.
    /// </summary>
    protected static long loginId = 0;

    /// <summary>
    /// Open chapter id, set by the LevelStart callback and cleared by LevelFinish.
    /// </summary>
    protected static long levelId = 0;

    /// <summary>
    /// Open payment id, set by the PayStart callback and cleared by PayFinish.
    /// </summary>
    protected static long payId = 0;

    /// <summary>
    /// Takes the action name, the request dictionary and an optional callback; the close, item and
    /// log events pass null.
    /// </summary>
    protected static void Post(string action, Dictionary<string, object> cs, CallBack callback)
    {
    }

    // 返回long_id
    protected static long getValueLong(Dictionary<string, string> sc, string key)
    {
        // sc must be non-null; a missing key yields 0, the same value used throughout for no id.
        if( !sc.ContainsKey(key) ){
            return 0;
        }
        string tmp = sc[key];
        try
        {
            // Parse failures of any kind end in the catch and return 0: "42" gives 42, while
            // "abc", a null value or "99999999999999999999" (beyond long range) give 0.
            return long.Parse(tmp);
        }
        catch (System.Exception)
        {}
        return 0;
    }
    protected static string getValue(Dictionary<string, string> sc, string key)
    {
        // Unlike getValueLong, a missing key gives null rather than a default; a present key
        // returns its string unchanged.
        if (!sc.ContainsKey(key)){
            return null;
        }
        return sc[key];
    }

    /// <summary>
    /// 设备启动 唯一ID deviceID bootId 是否已经被初始化
    /// </summary>
    /// <returns>true设备启动 唯一ID deviceID bootId 是否已经被初始化</returns>
    public static bool isBoot{
        // Only strictly positive ids count, so a 0 or negative deviceId from a failed parse reads
        // as not booted.
        get { return deviceId > 0; }
    }

    /// <summary>
    /// 每次启动客户端 发送启动信息
    /// </summary>
    /// <param name="code">code: 渠道包版本号（游戏版本号）int</param>
    /// <param name="info">渠道包名称 （）string</param>
    /// <param name="platform">platform: 平台ID (广告ID) string</param>
    /// <param name="version">os: 操作系统平台 （Android/IOS…）string version: 操作系统版本（V4.1…） String</param>
    /// <returns>0:成功，others：返回错误</returns>

    public static int DeviceBoot(string code, string info, string platform, string version)
    {
        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("code", code);
        cs.Add("info", info);
        cs.Add("platform", platform);
        cs.Add("version", version);
        // The callback overwrites deviceId and bootId with whatever the response holds, so a reply
        // without them sets both to 0.
        Post("deviceboot", cs, new CallBack(delegate(Dictionary<string, string> sc){
            deviceId = getValueLong(sc, "deviceId");
            bootId = getValueLong(sc, "bootId");
        }));
        // Returns 0 no matter what the request does.
        return 0;
    }

    /// <summary>
    /// 发送应用关闭通知
    /// </summary>
    public static void DeviceShutdown()
    {
        // 没有启动 直接发送应用关闭 屏蔽
        if (deviceId <= 0)
        {
            return;
        }

        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("deviceId", deviceId);
        cs.Add("bootId", bootId);
        Post("deviceshutdown", cs, null);
        // Clearing deviceId makes isBoot false and turns a second shutdown into a no-op until the
        // next boot response.
        deviceId = 0; // 发送应用关闭 关闭当前设备运行ID
    }

    #region 角色登录
    /// <summary>
    /// 角色登录 唯一ID id loginId 是否已经被初始化
    /// </summary>
    /// <returns>true角色登录成功 唯一ID id loginId 是否已经被初始化</returns>
    public static bool isLogin{
        get { return id > 0; }
    }

    /// <summary>
    /// 角色登录时 发送角色登录信息
    /// </summary>
    /// <param name="playerId">player_id: 角色ID</param>
    /// <param name="name">name: 角色名称</param>
    /// <param name="srvId">srv_id: 游戏服ID</param>
    /// <param name="platform">platform: 平台ID(广告ID)</param>
    /// <param name="lv">lv: 角色等级</param>
    /// <returns>0:成功，others：返回错误</returns>
    public static int Login(long playerId, string name, int srvId, string platform, int lv)
    {
        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("playerId", playerId);
        cs.Add("name", name);
        cs.Add("srvId", srvId);
        cs.Add("platform", platform);
        cs.Add("lv", lv);
        // As with boot, a reply missing these keys sets id and loginId to 0, which leaves the role
        // logged out.
        Post("login", cs, new CallBack(delegate(Dictionary<string, string> sc) {
            id = getValueLong(sc, "id");
            loginId = getValueLong(sc, "loginId");
        }));
        return 0;
    }

    /// <summary>
    /// 发送角色退出信息
    /// </summary>
    public static void Logout()
    {
        // 没有登录
        if (id <= 0)
        {
            return;
        }

        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("id", id);
        cs.Add("loginId", loginId);
        Post("logout", cs, null);
        // Resetting id blocks isLogin and all role events until the next login response; loginId
        // is left unchanged.
        id = 0;
    }
    #endregion
    #region 角色升级
    /// <summary>
    /// 角色升级 发送角色最新等级
    /// </summary>
    /// <param name="lv">角色升级后最新等级</param>
    /// <returns>0:成功，others：返回错误</returns>
    public static int SetPlayerLv(int lv)
    {
        // Returns 0 whether or not anything is sent.
        if (id <= 0)
        {
            return 0;
        }
        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("id", id);
        cs.Add("lv", lv);
        Post("playerlevel", cs, null);
        return 0;
    }
    #endregion

    #region 章节设置
    /// <summary>
    /// Does not check levelId, so starting again before finishing lets the new callback replace the
    /// open chapter id.
    /// </summary>
    public static int LevelStart(int level)
    {
        if (id <= 0)
        {
            return 0;
        }
        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("id", id);
        cs.Add("level", level);
        Post("levelstart", cs, new CallBack(delegate(Dictionary<string, string> sc) {
            levelId = getValueLong(sc, "levelId");
        }));
        return 0;
    }
    public static void LevelFinish(int result)
    {
        if (levelId <= 0)
        {
            return;
        }
        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("levelId", levelId);
        cs.Add("result", result);
        Post("levelfinish", cs, null);
        // Reset after sending, so a second LevelSucceed or LevelFailure for the same chapter sends
        // nothing.
        levelId = 0;
    }

    /// <summary>
    /// Result codes passed to LevelFinish by LevelFailure and LevelSucceed.
    /// </summary>
    public const int level_failure = -1;
    public const int level_succeed = 1;

    /// <summary>
    /// 章节完成成功
    /// </summary>
    public static void LevelSucceed()
    {
        LevelFinish(level_succeed);
    }

    /// <summary>
    /// 章节失败
    /// </summary>
    public static void LevelFailure()
    {
        LevelFinish(level_failure);
    }
    #endregion

    /// <summary>
    /// Requires a logged-in role; payId comes from the callback, and PayFinish sends nothing until
    /// it is positive.
    /// </summary>
    public static int PayStart(int money, int productCode)
    {
        if (id <= 0)
        {
            return 0;
        }
        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("id", id);
        cs.Add("money", money);
        cs.Add("productCode", productCode);
        Post("paystart", cs, new CallBack(delegate(Dictionary<string, string> sc) {
            payId = getValueLong(sc, "payId");
        }));
        return 0;
    }
    public static void PayFinish(int result, string ext)
    {
        if (payId <= 0)
        {
            return;
        }
        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("payId", payId);
        cs.Add("result", result);
        cs.Add("ext", ext);
        Post("payfinish", cs, null);
        // Reset after sending, so one PayStart pairs with at most one reported finish.
        payId = 0;
    }
    /// <summary>
    /// Sends with no callback, returns nothing, and does nothing while id is not positive.
    /// </summary>
    public static void ItemBuy(int itemId, int itemCount, int type, int currency, int money)
    {
        if (id <= 0)
        {
            return;
        }
        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("id", id);
        cs.Add("itemId", itemId);
        cs.Add("itemCount", itemCount);
        cs.Add("type", type);
        cs.Add("currency", currency);
        cs.Add("money", money);
        Post("itembuy", cs, null);
    }
    /// <summary>
    /// Same gate as ItemBuy, posted under the itemexpend action.
    /// </summary>
    public static void ItmeExpend(int itemId, int itemCount, int type)
    {
        if (id <= 0)
        {
            return;
        }
        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("id", id);
        cs.Add("itemId", itemId);
        cs.Add("itemCount", itemCount);
        cs.Add("type", type);
        Post("itemexpend", cs, null);
    }
    /// <summary>
    /// Posted under the eventlog action with the role id, a type and a count.
    /// </summary>
    public static void LogRecord(int type, int count)
    {
        if (id <= 0)
        {
            return;
        }
        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("id", id);
        cs.Add("type", type);
        cs.Add("count", count);
        Post("eventlog", cs, null);
    }
    public static bool Heartbeat()
    {
        // Example: after DeviceShutdown with id still 7, the heartbeat goes out with deviceId 0
        // and id 7; only when both are 0 or less does it return false and send nothing.
        if (deviceId <= 0 && id <= 0) // 要求 deviceId和id 二选一
        {
            return false;
        }

        // All four ids are sent even when some of them are 0.
        Dictionary<string, object> cs = new Dictionary<string, object>();
        cs.Add("bootId", bootId);
        cs.Add("deviceId", deviceId);
        cs.Add("id", id);
        cs.Add("loginId", loginId);
        Post("heartbeat", cs, null);
        return true;
    }

    // 统计SDK 保留 回调函数
    public delegate void CallBack(Dictionary<string, string> sc);
}
