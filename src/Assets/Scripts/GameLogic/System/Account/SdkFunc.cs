/*
 * Builds JSON payloads for SDK account events: a purchase, a general data submit, role creation
 * and role level-up. Each payload class is a flat set of string fields, and its static Create
 * fills a new instance from the KKPlayer singleton and the static login state on KKLoginWindow,
 * turns numbers into text with ToString, and returns the result of KKStringUtils.JsonSerialize.
 * Nothing is cached, so every call reflects the player and the selected server at the moment of
 * the call. MsdkOrderInfo has no builder and only holds order-related strings.
 */
using UnityEngine;

/// <summary>
/// Payment payload; unlike the other builders it mixes caller-supplied order data with a snapshot
/// of the role, its balance, a game version and extra data.
/// </summary>
public class SdkFuncPurchaseParamInfo
{
    public string orderId; // 交易订单号
    public string goodId; // 道具代码
    public string price; // 此次消费总额

    /// <summary>
    /// Filled from GetGold at Create time, the same source the other payloads use for goldLeft.
    /// </summary>
    public string balance; // 游戏账户的角色余额  反馈的余额
    public string userId; // 玩家ID
    public string userName; // 玩家名字
    public string roleId; // 角色ID
    public string roleName; // 角色名称
    public string roleLv; // 角色等级
    public string vipLv; // 角色VIP等级
    /// <summary>
    /// Taken from the selected server's section, while serverId comes from its srvId.
    /// </summary>
    public string zoneId; // 区服ID
    public string zoneName; // 区服名称
    public string serverId; // 游戏服Id
    public string serverName; // 游戏服名称
    public string guildName; // 公会名称
    public string gameVer; // 游戏的版本信息
    public string extraData; // 商品描述 任意字段多个

    public string roleCreateTime;   //创建时间/ 转职时间

    /// <summary>
    /// The four arguments are copied as given with no checks, so a null price or extraData stays
    /// null in the object handed to the serializer.
    /// </summary>
    public static string Create(string goodId, string orderId, string price, string extraData)
    {
        // zoneName is set to string.Empty here, whereas the other builders copy srvName into it;
        // gameVer is the fixed literal below rather than a value read at run time.
        SdkFuncPurchaseParamInfo info = new SdkFuncPurchaseParamInfo
        {
            orderId = orderId,
            goodId = goodId,
            price = price,
            extraData = extraData,

            balance = KKPlayer.sharedInstance().GetGold().ToString(),
            userName = KKLoginWindow.accountName,
            userId = KKLoginWindow.accountId.ToString(),
            roleId = KKPlayer.sharedInstance().GetId().ToString(),
            roleName = KKPlayer.sharedInstance().GetName(),
            roleLv = KKPlayer.sharedInstance().GetLv().ToString(),
            vipLv = KKPlayer.sharedInstance().GetVipLv().ToString(),
            zoneId = KKLoginWindow.m_currSelectedServerInfo.section.ToString(),
            zoneName = string.Empty,
            serverId = KKLoginWindow.m_currSelectedServerInfo.srvId.ToString(),
            serverName = KKLoginWindow.m_currSelectedServerInfo.srvName,
            guildName = KKPlayer.sharedInstance().GetGuildName(),
            gameVer = "1.0.3",
            roleCreateTime = KKPlayer.sharedInstance().GetCreateTime()
        };
        return KKStringUtils.JsonSerialize(info);
    }
}

/// <summary>
/// Role snapshot for a general data submit; carries both currency balances but no order fields.
/// </summary>
public class SdkFuncSubmitDataInfo
{
    public string userId; // 玩家ID
    public string userName; // 玩家名字
    public string roleId; // 角色ID
    public string roleName; // 角色名称
    public string roleLv; // 角色等级
    public string vipLv; // 角色VIP等级
    public string zoneId; // 区服ID
    public string zoneName; // 区服名称
    public string serverId; // 游戏服Id
    public string serverName; // 游戏服名称
    public string guildName; // 公会名称

    /// <summary>
    /// goldLeft and crystalLeft come from GetGold and GetCrystal, converted with ToString.
    /// </summary>
    public string goldLeft;  // 金币
    public string crystalLeft;  // 水晶

    public string roleCreateTime; // 创建时间

    /// <summary>
    /// Takes no arguments; every value is read from KKPlayer and KKLoginWindow at call time, with
    /// zoneName and serverName both set to srvName.
    /// </summary>
    public static string Create()
    {
        SdkFuncSubmitDataInfo info = new SdkFuncSubmitDataInfo
        {
            userName = KKLoginWindow.accountName,
            userId = KKLoginWindow.accountId.ToString(),
            roleId = KKPlayer.sharedInstance().GetId().ToString(),
            roleName = KKPlayer.sharedInstance().GetName(),
            roleLv = KKPlayer.sharedInstance().GetLv().ToString(),
            vipLv = KKPlayer.sharedInstance().GetVipLv().ToString(),
            zoneId = KKLoginWindow.m_currSelectedServerInfo.section.ToString(),
            zoneName = KKLoginWindow.m_currSelectedServerInfo.srvName,
            serverId = KKLoginWindow.m_currSelectedServerInfo.srvId.ToString(),
            serverName = KKLoginWindow.m_currSelectedServerInfo.srvName,
            guildName = KKPlayer.sharedInstance().GetGuildName(),

            goldLeft = KKPlayer.sharedInstance().GetGold().ToString(),
            crystalLeft = KKPlayer.sharedInstance().GetCrystal().ToString(),

            roleCreateTime = KKPlayer.sharedInstance().GetCreateTime()
        };

        return KKStringUtils.JsonSerialize(info);
    }
}

// 角色创建时
public class SdkFuncCreateRoleInfo
{
    public string userId; // 玩家ID
    public string userName; // 玩家名字
    public string roleId; // 角色ID
    public string roleName; // 角色名称
    public string zoneId; // 区服ID
    public string zoneName; // 区服名称
    public string serverId; // 游戏服Id
    public string serverName; // 游戏服名称

    public string roleCreateTime; // 创建时间

    /// <summary>
    /// Smallest payload: identity, server and creation time only, with no level, VIP, guild or
    /// currency values.
    /// </summary>
    public static string Create()
    {
        SdkFuncCreateRoleInfo info = new SdkFuncCreateRoleInfo
        {
            userName = KKLoginWindow.accountName,
            userId = KKLoginWindow.accountId.ToString(),
            roleId = KKPlayer.sharedInstance().GetId().ToString(),
            roleName = KKPlayer.sharedInstance().GetName(),
            zoneId = KKLoginWindow.m_currSelectedServerInfo.section.ToString(),
            zoneName = KKLoginWindow.m_currSelectedServerInfo.srvName,
            serverId = KKLoginWindow.m_currSelectedServerInfo.srvId.ToString(),
            serverName = KKLoginWindow.m_currSelectedServerInfo.srvName,

            roleCreateTime = KKPlayer.sharedInstance().GetCreateTime()
        };

        return KKStringUtils.JsonSerialize(info);
    }
}

//角色升级时
public class SdkFuncRoleLvUpInfo
{
    public string userId; // 玩家ID
    public string userName; // 玩家名字
    public string roleId; // 角色ID
    public string roleName; // 角色名称
    public string zoneId; // 区服ID
    public string zoneName; // 区服名称
    public string serverId; // 游戏服Id
    public string serverName; // 游戏服名称

    public string roleLv; // 角色等级
    public string guildName; // 公会名称

    public string goldLeft; // 金币
    public string crystalLeft;  // 水晶

    public string roleCreateTime; // 创建时间
    /// <summary>
    /// Filled from GetVipLv in Create, like the submit payload.
    /// </summary>
    public string vipLv;

    /// <summary>
    /// roleLv is read from GetLv at call time, so the new level is reported only if KKPlayer
    /// already holds it when this runs.
    /// </summary>
    public static string Create()
    {
        SdkFuncRoleLvUpInfo info = new SdkFuncRoleLvUpInfo
        {
            userName = KKLoginWindow.accountName,
            userId = KKLoginWindow.accountId.ToString(),
            roleId = KKPlayer.sharedInstance().GetId().ToString(),
            roleName = KKPlayer.sharedInstance().GetName(),
            roleLv = KKPlayer.sharedInstance().GetLv().ToString(),
            zoneId = KKLoginWindow.m_currSelectedServerInfo.section.ToString(),
            zoneName = KKLoginWindow.m_currSelectedServerInfo.srvName,
            serverId = KKLoginWindow.m_currSelectedServerInfo.srvId.ToString(),
            serverName = KKLoginWindow.m_currSelectedServerInfo.srvName,
            guildName = KKPlayer.sharedInstance().GetGuildName(),
            goldLeft = KKPlayer.sharedInstance().GetGold().ToString(),
            crystalLeft = KKPlayer.sharedInstance().GetCrystal().ToString(),
            roleCreateTime = KKPlayer.sharedInstance().GetCreateTime(),
            vipLv = KKPlayer.sharedInstance().GetVipLv().ToString()
        };

        return KKStringUtils.JsonSerialize(info);
    }
}

/// <summary>
/// Plain holder with no builder: five platform credential strings plus the order text, none of
/// which this file fills.
/// </summary>
public class MsdkOrderInfo
{
    public string openId; // 米大师
    public string openKey; // 米大师
    public string payToken; // 米大师
    public string pf; // 米大师
    public string pfKey; // 米大师

    public string order; // 订单消息   玩家购买后  自己判断
}
