using System.Collections.Generic;
using UnityEngine;
using LocalDataProto;
using protocol;


public class StarLvData
{
    public int m_FreeTimes;             // 玩家大师等级奖励每一档免费领取次数
    public int m_PayTimes;              // 下一档需要购买的价格
    public int m_StarBuyValue;          // 大师等级购买一次总值
    public int m_StarAllBuyValue;       // 大师等级购买总值
}

public class TrainingSysXml
{
    public int m_TrainingLv;            // 训练系统等级
    public int m_LevelUpCost;           // 升级费用
    public int m_ExpPerSecond;          // 每秒经验
}

public class TrainingLockXml
{
    public int m_TrainingUnitId;        // 武将Id
    public bool m_IsOpenDefaults;       // 是否默认开放
    public int m_UnlockCost;            // 解锁费用    
}

public class PmStoreXml
{
    public int m_StoreContent;          // 武将仓库数量
    public int m_UnlockGoldCost;     // 提升仓库需要的金币费用
    public int m_UnlockCrystalCost;     // 提升仓库需要的仙晶费用
}

public class ActivityunlockXml
{
    public int XnlDate_1;                // Date时间
    public int XnlDate_2;                // opem
}

public class SystemActiveXml
{
    public string XnlDate_1 = string.Empty;                // 开放等级
    public int XnlDate_2;                // CommonId
    public int XnlDate_3;                // synchro
}

public class CharacterSkinXml
{
    public int m_SkinId;                // 皮肤Id
    public int m_SkinOrder;             // 皮肤排位
    public string m_SkinName = string.Empty;		    // 皮肤名
    public int m_SkinType;              // 皮肤type 1是经验塔 2玩家 3 gm
    public string m_SkinResource = string.Empty;	    // 皮肤资源
    public int m_SkinUnlockCodition;    // 皮肤解锁条件
}

public class SkinConditionXml
{
    public int m_UnlockId;              // 条件Id
    public int m_CrystalCost;           // 解锁花费仙晶
    public int m_PriceCost;             // 解锁花费金币
    public int m_vipCondition;          // 解锁vip条件
}

public class PmResetXml
{
    public int m_PmResetOrder;          // 武将重置排位
    public int m_PmResetPrice;          // 武将重置费用
    public float m_PmResetReturn;       // 武将重置返还率
}

public class Formationinfo
{
    public Formationtype m_FormationType = Formationtype.FORMATION_PVE;
    public string m_FormationInfo = "0,0,0,0,0,0";
}

/// <summary>
/// making player element
/// </summary>
public class MakePlayerXmlData
{
    public int orederId;                // player's index in array
    public int pmId;                    // player's id
    public int defaultLv;               // player's level
}

/// <summary>
///  玩家公会日志
/// </summary>
public class GongHuiLog
{
    public List<string> Log = new List<string>();
}
