//游戏中的公用枚举
using UnityEngine;
using System;

//公用时间状态
public enum DateState
{
    DS_Today = 0,
    DS_Yesterday,
    DS_Other,
};

//皮卡丘状态
public enum eMonsterStatus
{
    eMonsterStatus_Default = 0,     //默认
    eMonsterStatus_Lucky,           //天命
    eMonsterStatus_Unlucky,         //厄运
    eMonsterStatus_Expression_0,    //生气
    eMonsterStatus_Expression_1,    //笑容一
    eMonsterStatus_Expression_2,    //笑容二
    eMonsterStatus_Expression_3,    //笑容三
    eMonsterStatus_Expression_4,    //笑容四
    eMonsterStatus_Expression_5,    //高兴
    eMonsterStatus_Sweep,           //升级
    eMonsterStatus_Dialog,          //对话
    eMonsterStatus_Eat,             //进食
    eMonsterStatus_DefaultEye,       //闭眼默认
    eMonsterStatus_Watch,            //观察
    Max
};

//玩家朝向
public enum PlayerTowards
{
    PLAYER_LEFT =0,
    PLAYER_RIGHT,
    MAX
};

//玩家状态
public enum PlayerStatus
{
    PLAYER_IDLE = 0,        //待机
    PLAYER_RUN,             //跑步
    MAX
};

//小精灵朝向
public enum PetTowards
{
    PET_LEFT = 0,
    PET_RIGHT,
    MAX
};

//打开UI特殊类型
public enum OpenUIStyle
{
    OPENUI_DAY_TASK         = 800300003,    //每天任务
    OPENUI_REWARD_TASK      = 800300015,    //悬赏任务
    OPENUI_ACH_TASK         = 800300002,    //成就
    OPENUI_EGG              = 800300013,    //蛋
    OPENUI_FOURKINGS        = 800300006,    //四大天王
    OPENUI_REALPVPREWARD    = 800300999,    //真实PVP奖励
    OPENUI_SLC              = 800300005,    //升龙尖
    OPENUI_DZZX             = 800300007,    //得桑之心
    OPENUI_LMDS             = 800300008,    //路米多斯
    OPENUI_QJJH             = 800300010,    //圈鸡鸡湖
    OPENUI_GJZL             = 800300016,    //诡迹之林
    OPENUI_GH               = 800300014,    //国会
    OPENUI_SHOP_VIPGift     = 999999999,    //微信大礼包
    OPENUI_BLOCK_SHOP       = 800300100,    //地下商店
    OPENUI_ACTIVITY_HAPPLY  = 800300101,    //周末快乐周


    MAX = -1
};

//月卡状态
public enum RegnStatus
{
    REGN_NO_NOVIP = 0,
    REGN_NO_YESVIP,
    REGN_YES_YESVIP,
    REGN_OVER_NOVIP,
    REGN_OVER_YESVIP,
    MAX
};

//红点类型
public enum RenPointStyle
{
    E_REDPOINT_MAILBOX = 1,
    E_REDPOINT_ARENACHART,
    E_REDPOINT_RWGN,
    E_REDPOINT_ACTIVITYING,
    E_REDPOINT_ACTIVITYING_1,
    E_REDPOINT_ACTIVITYING_2,
    E_REDPOINT_LIGHTTEAMPOPENBTN,
    E_REDPOINT_LIGHTTEAMPGLOD,
    E_REDPOINT_LIGHTTEAMPDIAMOND,
    E_REDPOINT_LIGHTTEAMPCITY,
    E_REDPOINT_ARENACITY,
    E_REDPOINT_GUILD,
    E_REDPOINT_GUILDBTN,
    E_MAX
};

//重置类型
public enum ResetStyle
{
    RESET_STYLE_ONE = 1,
    RESET_STYLE_TWO,
    RESET_STYLE_THREE,
    MAX
};

//称谓类型按钮
public enum TitleTypeBtns
{
    TITLE_TYPE_ALL = 0,         //全部
    TITLE_TYPE_COLLECT,         //收集
    TITLE_TYPE_FIGHT,           //战斗
    TITLE_TYPE_ACTIVE,          //活动
    TITLE_TYPE_TIMELIMIT,       //限时
    TITLE_TYPE_SYSTEM           //系统
};

//玩家平台
public enum PlatformID
{
    E_UC = 1001,                // UC
    E_YING_YONG_BAO = 1002,     // 应用宝
    E_360 = 1003,               // 360
    E_LIE_BAO = 1004,           // 猎豹
    E_BAIDU = 1005,             // 百度
    E_HUA_WEI = 1006,           // 华为
    E_XIAO_MI = 1007,           // 小米
    E_KU_PAI = 1008,            // 酷派
    E_OPPO = 1009,              // OPPO
    E_VIVO = 1010,              // VIVO
    E_LENOVO = 1011,            // 联想
    E_QIAN_BAO = 1012,          // 钱包
    E_JIN_LI = 1013,            // 金立
    E_XY = 1014,                // 幸运(XY是幸运)
    E_ZHUO_YI = 1015,           // 卓易
    E_WAN_DOU_JIA = 1016,       // 豌豆荚
    E_MU_ZHI_WAN = 1017,        // 木芷玩
    E_CHONG_CHONG = 1018,       // 虫虫
    E_JIN_RI_TOU_TIAO = 1019,   // 今日头条
    E_PPTV = 1020,              // PPTV
    E_SOU_GOU = 1021,           // 搜狗
    E_MEI_ZU = 1022,            // 魅族
    E_7659 = 1023,              // 7659
    E_GUO_PAN = 1024,           // 果盘
    E_4399 = 1025,              // 4399
    E_91WAN = 1026,             // 91玩
    E_KUAI_FA = 1027,           // 快发手机游戏
    E_KAO_PU = 1028,            // 靠谱
    E_HU_PU = 1029,             // 互普
    E_LE_HI_HI = 1030,          // 乐嗨嗨
    E_MU_MA_YI = 1031,          // 慕马易
    E_WO_NIU = 1032,            // 沃牛
    E_XIONG_MAO_WAN = 1033,     // 熊猫玩
    E_07073 = 1034,             // 07073
    E_DANG_LE = 1035,           // 当乐
    E_AN_ZHI = 1036,            // 安智
    E_YOU_KU = 1037,            // 优酷
    E_HAI_MA_WAN = 1038,        // 海马玩
    E_YOU_LONG = 1039,          // 游龙
    E_PAO_JIAO_WANG = 1040,     // 跑跑糖果
    E_JI_FENG = 1041,           // 机锋
    E_HUA_SHUO = 1042,          // 华硕
    E_HTC = 1043,               // HTC
    E_YOU_XIN = 1044,           // 优信
    E_LIU_LIAN = 1045,          // 六连
    E_YING_YONG_HUI = 1046,     // 应用汇
    E_TONG_BU_LV = 1047,        // 同步推
    E_LIU_LIAN_GZBNS = 1048,    // GZ六连
    E_AN_QU = 1049,             // 按趣
    E_17173 = 1050,             // 17173
    E_KAI_XUAN  = 1060,         // 开迅手机游戏
    E_KAIXUAN_YIJIE = 1061,     // 开迅10086商城
    E_PENG_YOU_WAN = 1200,      // 朋友玩
    E_MO_GE = 1201,             // 魔格

    E_SATURN = 1501,                // 土星
    E_SATURN_KE_XING = 1502,        // 土星-客星
    E_SATURN_XIANG_TONG = 1503,     // 土星-乡统
    E_SATURN_MAN_LE = 1504,         // 土星-漫乐
    E_SATURN_YOU_YAO_QI = 1505,     // 土星-游遥奇
    
    E_IOS_APPSTORE = 2001,    // IOS-官方IOS Store
    E_IOS_AI_SI = 2002,       // IOS-91助手/爱思助手
    E_IOS_HAI_MA = 2003,      // IOS-海马助手
    E_IOS_XY = 2004,          // IOS-XY助手
    E_IOS_PP = 2005,          // IOS-PP助手
    E_IOS_TONG_BU_TUI = 2006, // IOS-同步推
    E_IOS_7659 = 2007,        // IOS-7659助手
    E_IOS_LE8 = 2008,         // IOS-乐8助手
    E_IOS_KAI_XUAN = 2009,    // IOS-开迅

    E_MAX = 2010, // 无效的值
};

//ui音效类型
public enum UISoundEffectType
{
    E_BATTLE_EXP_COUNT = 0,     // 战斗结束，经验结算
    E_BATTLE_VICTORY = 1,       // 战斗胜利
    E_BATTLE_FAILED = 2,        // 战斗失败
    E_BATTLE_ITEM_REWARD = 3,   // 战斗获得道具
    E_BUILDING_LV_UP = 4,       // 建筑物升级
    E_BUILDING_MENU_CLOSE = 5,  // 建筑物菜单关闭
    E_BUILDING_MENU_OPEN = 6,   // 建筑物菜单打开
    E_CHARACTER_ABILITY_BREAK = 7, // 精灵技能突破
    E_CHARACTER_STRENGTHEN = 8, // 精灵强化
    E_CHARACTER_UPGRADE = 9,    // 精灵升星
    E_CHARACTER_LV_UP = 10,     // 精灵升级
    E_COMMON_ACCOUNT_LV_UP = 11,// 账户升级
    E_COMMON_BUTTON_CLICK = 12, // 按钮点击通用音效
    E_COMMON_MENU_CLOSE = 13,   // 菜单关闭
    E_COMMON_MENU_OPEN = 14,    // 菜单打开
    E_COMMON_WINDOW_CLOSE = 15, // 弹出窗口关闭效果
    E_COMMON_WINDOW_POPUP = 16, // 弹出窗口
    E_EQUIPMENT_FORGING = 17,   // 装备抽取
    E_EQUIPMENT_ITEM_LOTTERY_01 = 18, // 装备精炼_点击道具抽取按钮
    E_EQUIPMENT_ITEM_LOTTERY_02 = 19, // 装备精炼_点击道具购买按钮
    E_MINE_COLLECT = 20,        // 储矿收集
    E_QUEST_COMPLETE = 21,      // 任务完成
    E_TEMPLE_CHARACTER_SUMMON_01 = 22, // 神殿抽取精灵_单抽
    E_TEMPLE_CHARACTER_SUMMON_02 = 23, // 神殿抽取精灵_十连抽
    E_TEMPLE_CRYSTAL_EXCHANGE = 24, // 神殿精灵兑换
    E_TOWER_BLESSING=25,        //祈福
    E_ITEM_PICK_UP = 26,        //地图上拾取道具
    E_PM_RECOVER = 27,          //皮卡丘恢复体力
    E_ENEMY_APPEAR = 28,        //在野外遇到怪物
    E_PM_EVOLUTIONING = 29,      //皮卡丘进化-仪式进行中
    E_PM_EVOLUTION_SUCC = 30,   //皮卡丘进化成功
    E_PM_LEVEL_UP = 31,      //皮卡丘升级
    E_PM_LOTTERY = 32,      //皮卡丘抽奖
    E_PM_STRENGTHEN = 33,      //皮卡丘加体力
    E_PM_UPGRADE = 34,      //皮卡丘升星
    E_PM_PIKACHU_SCREAM = 35,   //皮卡丘鸣叫
    E_PM_lUCKWHEEL_GO = 36,   //点击转盘开始
    E_PM_lUCKWHEEL_Get = 37,    //捕获小精灵成功

    E_MAX,
};
