/*
 * Plain data holders for mall pages, mall purchase operations, membership tiers, sign-in rewards
 * and light tower state. All members are public fields, and the only behavior is
 * LightXmlDate.SetInfo, which copies values from a KKLightTowerListInfo.
 */
using UnityEngine;
using protocol;

/// <summary>
/// The string fields start as empty strings rather than null, so readers can use them before any
/// value is assigned.
/// </summary>
public class MallPageModel
{
    //商城对应物品ID
    public int mallGoodsId;

    //排序ID
    public int orderId;

    //查看商城的页数显示
    public int displayPage;

    //消费类型
    public int costType;

    //消费的数量
    public int costCount;

    //sns 物品id
    public int dropId;
    
    //第二大面板数据
    public bool isSecoundPanel;

    //数量翻倍
    public bool isdouble;
    
    //大标题
    public string titleContent = string.Empty;

    //背景图资源名称
    public string bgPic = string.Empty;
}


/// <summary>
/// The cooldown, free count and last-purchase timestamp sit together here; prevTime is a long,
/// unlike the int fields.
/// </summary>
public class MallExpendModel
{
    //商城消费操作id
    public int operationId;

    //商城消费品类型
    public int expendType;
    
    //购买类型为1 为钻石 2位水晶
    public int expendCount;

    //免费总次数
    public int totalFreeTimes;

    //冷却时间
    public int cooldownTime;

    //已经购买的免费次数 
    public int freeCount;

    //上次购买的时间
    public long prevTime;

    //配置表中每一天的购买次数
    public int lastCount;

    //商城界面描述
    public string operationDescription = string.Empty;
}


public class Vip
{
    //会员等级
    public int vipLv;
    
    //获得晶体的倍数
    public float vipRate;
    
    //升级会员等级需要的晶体
    public int vipNeedCrystal;
}
public class Rengn
{
    //总共领取几次
    public int loginCount;

    //是否领取
    public int getState;
}

public class RengnXmlData
{
    //天数索引
    public int signInDays;
    
    //物品 ID
    public int signInItems;
    
    //物品 数量
    public int signInItemCount;

    //领取vip所需
    public int vipLvNeed;
    
    //额外的领取
    public int vipExtendReward;
}


public class LightTower
{
    public int lightId;
    
    public int remainTime;
    
    public float buildingRepairSpeed;
}

/// <summary>
/// Config entry for one light; its string fields start empty until SetInfo fills them.
/// </summary>
public class LightXmlDate
{
    public int lightId;
    
    public int order;

    public int lightBuffId;

    public string lightName = string.Empty;
    
    public string lightDescription = string.Empty;
    
    public string lightResIndex = string.Empty;
    
    /// <summary>
    /// Overwrites all six fields from info, so nothing from an earlier call survives. The m_orderId
    /// field feeds order, the only pair whose names differ.
    /// </summary>
    public void SetInfo(KKLightTowerListInfo info)
    {
        lightId                        = info.m_lightId;
        order                          = info.m_orderId;
        lightName                      = info.m_lightName;
        lightDescription               = info.m_lightDescription;
        lightResIndex                  = info.m_lightResIndex;
        lightBuffId                    = info.m_lightBuffId;
    }
}

public class LightTemple
{
    public int remainingExchangeNum;
    
    public int remainingTime;
}
