/*
 * Compile-time constants shared across the game: resource folder prefixes, prefab names for UI
 * windows and their sub-items, numeric codes for the activity and counterattack screens, fixed
 * item, card and NPC ids, input length caps, and sprite names for star stages, light towers and
 * shop entries. The class holds only constants. Because they are const, their values are copied
 * into each caller when it is compiled, so any assembly that uses them must be rebuilt after a
 * value changes.
 */
using System;
using Random = UnityEngine.Random;

//全局常量
public class KKGlobalConst
{

	/// <summary>
	/// Its own comment places this under Resources/Windows. The trailing slash lets a bare name
	/// such as a UI_NAME_ value be appended without adding a separator.
	/// </summary>
	public const string UI_DIR_PREFABS = "Windows/";		//UI的资源文件宿主:Resources/Windows
	public const string UI_DIR_TEXTUREACRIVITY = "Texture/Activity/";

	//UI的资源文件名
	public const string UI_NAME_TIP = "KKTip";						//提示
	/// <summary>
	/// Each UI_NAME_ value is a prefab name, not a path. Several pairs share one Chinese label,
	/// such as KKTip and KKTipNew or the two KKArenaRoleDetailed prefabs, so choose by the string
	/// value rather than by the label.
	/// </summary>
	public const string UI_NAME_TIPNEW = "KKTipNew";						//提示
	public const string UI_NAME_UISYSTEM = "KKUISystem";					//主页
	public const string UI_NAME_SCROLLVIEWVERTICAL = "KKScrollViewVertical";//表格UI 垂直UI
	public const string UI_NAME_SCROLLVIEWHORIZONTAL = "KKScrollViewHorizontal";//表格UI 水平UI
	public const string UI_NAME_CARDITEM = "KKCardItem";//卡牌 子项
	public const string UI_NAME_SHOP = "KKShop";//商店
	public const string UI_NAME_SHOPSUBKEY = "KKShopSubkey";//商店 子项
	public const string UI_NAME_SHOPSUBKEYNEW = "KKShopSubkeyNew";//商店 子项
	public const string UI_NAME_LOTTERYRESULT = "KKLotteryResult";//抽卡结果 
	public const string UI_NAME_LOTTERYRESULTICON = "KKLotteryResultIcon";//抽卡结果界面卡牌图标
	public const string UI_NAME_LOTTERYSUBKEY = "KKLotterySubkey";//抽卡 子项
	public const string UI_NAME_REGNMGR = "KKRegn";//地下城
	public const string UI_NAME_REGNMGRSUBKEY = "KKRegnSubkey";//地下城 子项
	public const string UI_NAME_LIGHTTOWER = "KKLightTower";//灯塔
	public const string UI_NAME_MAILBOX = "KKMailbox";//邮箱
	public const string UI_NAME_MAILBOXSUBKEY = "KKMailboxSubkey";//邮箱子项
	public const string UI_NAME_MAILBOXITEMICON = "KKMailboxItemIcon";//邮箱icon
	public const string UI_NAME_MAILBOXATTACK = "KKMailboxAttack";//邮箱 攻击进攻
	public const string UI_NAME_LIGHTTEMPLE = "KKLightTemple"; //圣光神庙
	public const string UI_NAME_LIGHTTEMPLEICON = "KKLightTempleIcon"; //圣光神庙icon
	public const string UI_NAME_ACTIVITY = "KKActivity";//活动界面
	public const string UI_NAME_ACTIVITYENTER = "KKActivityEnter";//活动——进入
	public const string UI_NAME_ACTIVITYLV = "KKActivityLv";//活动——等级
	public const string UI_NAME_ACTIVITYSTART = "KKActivityStart";//活动——开始
	public const string UI_NAME_ACTIVITYTIP = "KKActivityTip";//活动——等级
	public const string UI_NAME_ACTIVITYING = "KKActivityIng";//进行中的活动
	public const string UI_NAME_ACTIVITYINGGET = "KKActivityIngGet";//已获得活动奖励
	public const string UI_NAME_ACTIVITYINGLIST = "KKActivityIngList";//已获得奖励列表
	public const string UI_NAME_ACTIVITYINGPROGRESS = "KKActivityIngProgresst";//进行中的活动子进度条
	public const string UI_NAME_ACTIVITYINGGETSHOW = "KKActivityIngShow";//获取显示
	public const string UI_NAME_ARENA = "KKArena";//竞技场
	public const string UI_NAME_ARENAROLE = "KKArenaRole";//竞技场
	public const string UI_NAME_ARENAROLEDETAILED = "KKArenaRoleDetailed";//竞技场角色信息
	public const string UI_NAME_ARENAROLEDETAILED2 = "KKArenaRoleDetailed2";//竞技场角色信息
	public const string UI_NAME_ARENABATTLERECORD = "KKArenaBattleRecord";//战斗记录界面
	public const string UI_NAME_ARENABATTLEREWARD = "KKArenaReward";//战斗宝箱奖励
	public const string UI_NAME_ARENABATTLERECORDSUB = "KKArenaBattleRecordSub";//战斗记录子项
	public const string UI_NAME_ARENABATTLERECORDSUB_1 = "KKArenaBattleRecordSub_1";//战斗记录子项_1
	public const string UI_NAME_ARENABACHART = "KKArenaChart";//排行榜界面2
	public const string UI_NAME_ARENABACHARTSUB = "KKArenaChartSub";//排行榜子项2
	public const string UI_NAME_ARENARECORD = "KKArenaRecord";//战报界面
	public const string UI_NAME_ARENARECORDSUB = "KKArenaRecordSub";//战报子项
	public const string UI_NAME_KKSHOPVIPTIP = "KKShopVipTip"; //商店VIP 提示
	public const string UI_NAME_KKSHOPVIPTIPSUB = "KKShopVipSub";//商店VIPSUB
	public const string UI_NAME_KKSTAR = "KKStar"; //星宿征程
	public const string UI_NAME_KKSTARPOS = "KKStarPos";//星宿征程出生点
	public const string UI_NAME_KKSTARPLV = "KKStarLv";//星宿难度预览
	public const string UI_NAME_KKSTARPREWARD = "KKStarReward";//星宿达到奖励界面
	public const string UI_NAME_KKSERVERSCLECT = "KKServerSelect"; //区服选择
	public const string UI_NAME_KKSERVERSCLECTSUB = "KKServerSelectSub";//区服选择SUB
	public const string UI_NAME_KKSERVERSCLECTAGESUB = "KKServerSelectAgeSub";//区服tab
	public const string UI_NAME_KKSERVERSCLECTAGELISTSUB = "KKServerSelectListSub";//区服条目
	public const string UI_NAME_KKITEMICON = "KKItemIcon"; //Item掉落
	public const string UI_NAME_KKCALLION = "KKCallIcon";//召集令
	public const string UI_NAME_KKLOTTERYLOOK = "KKLotteryLook";//神秘商店预览界面
	public const string UI_NAME_KKLOTTERYLOOKICON = "KKLotteryLookIcon";//神秘商店预览界面cell
	public const string UI_NAME_KKREDTIP = "KKRedTip";//红点提示
	public const string UI_NAME_KKLOTTERYLOOKICON1 = "KKLotteryLookIcon1";//抽奖预览
	public const string UI_NAME_KKRULE = "KKRule";//规则
	public const string UI_NAME_KKMAILATTACKCITY = "KKMailboxAttackCity";//进攻城市cell
	public const string UI_NAME_KKSCROLVIEWY = "KKScrollViewY";
	public const string UI_NAME_KKSCROLVIEWY_TX = "KKScrollViewY_TX";
	public const string UI_NAME_KKSCROLVIEWX = "KKScrollViewX";
	public const string UI_NAME_ELFCENTER = "ElfCenter";//精灵之境中心界面
	public const string UI_NAME_ELFCENTERICON = "ElfCenterIcon";//精灵之境中心界面icon
	public const string UI_NAME_ELFCENTERMAPICON = "ElfCenterMapIcon";//精灵之境中心界面icon
	public const string UI_NAME_ELFCENTERMAPSCROLL = "ElfCenterMapScroll";//精灵之境中心界面icon
	public const string UI_NAME_ELFCENTERTRAININGICON = "ElfCenterTrainingIcon";//精灵之境中心界面selfcell
	public const string UI_NAME_FOURKINGS="KKFourkings";//四天王挑战界面
	public const string UI_NAME_HUNTWIN="KKHunt";//狩猎界面
	/// <summary>
	/// The UI_NAEM_ spelling is part of these identifiers. Renaming one means changing every place
	/// that references it.
	/// </summary>
	public const string UI_NAEM_BEASTFIND="KKBeastDetect";//异兽探测
	public const string UI_NAME_BEASTCOMPOUND="KKBeastCompound";//异兽淬炼
	public const string UI_NAEM_ENTERGAMEUI="KKEnterGameUI";//选角
	public const string UI_NAEM_GUILD="KKGuild";//勇士俱乐部
	public const string UI_NAEM_GUILDRank="KKGuildRank";//勇士俱乐部排名
	public const string UI_NAEM_GUILDADDLIST="KKGuildApplication";//勇士俱乐部成员管理
	public const string UI_NAEM_LUCKWHEEL="KKluckWheel";//幸运大转盘
	/// <summary>
	/// Item, card and NPC ids in this class are plain int constants, so callers compare against a
	/// single shared value instead of repeating the literal.
	/// </summary>
	public const int UI_ITEM_ID_SHUIJING = 100400011;  //水晶
	
	//活动界面
	public const string CST_ACTIVITYMGR_DATA = "ActivityMgrData";//活动管理数据 活动数据存储
	public const string CST_BACKATTACK_DATA = "BackAttack";//反击管理数据 反击数据存储
	/// <summary>
	/// These message codes repeat their value in their names, 101 to 105 for the activity screens
	/// and 201 and 202 for counterattack success and failure. Keep the suffix and the value equal
	/// when adding a code.
	/// </summary>
	public const int E_GET_ACTIVITY_101 = 101;  		//活动界面transform
	public const int E_GET_ACTIVITY_102 = 102;			//活动界面活动入场transform
	public const int E_GET_ACTIVITY_103 = 103;			//活动界面活动入场transform
	public const int E_GET_ACTIVITY_104 = 104;			//竞技场UI奖励界面
	public const int E_GET_ACTIVITY_105 = 105;			//竞技场按钮内部tips
	public const int E_GET_BACKATTACK_SUCCESS_201 = 201;	//反击成功
	public const int E_GET_BACKATTACK_FAIL_202 = 202;		//反击失败
	/// <summary>
	/// Caps reward claims at 20, per its own comment.
	/// </summary>
	public const int CST_MAX_ACITIVE_REWARD_COUNT = 20;	//最大领取奖励个数

	//商店
	public const int E_PET_PACK_NUM = 100000006;//精灵球
	public const int E_PET_OPENANIMATION_CARDID = 170100002; //皮皮
	public const int E_PET_LUOQIYA_CARDID = 170100250;   //露琪雅
	
	/// <summary>
	/// Length caps taken from their comments: 18 for a user name, 16 for a password and 16 for an
	/// activity name.
	/// </summary>
	public const int E_USERNAME_NUM = 18;		//用户名字数量
	public const int E_PASSWORD_NUM = 16;		//用户密码的数量
	public const int E_ACTIVITYION_NUM = 16;		//活动名字数量
	/// <summary>
	/// Arena unlock level. With a value of 10, the arena opens at player level 10.
	/// </summary>
	public const int E_PVP_LV = 10;				//竞技场解锁等级10
	/// <summary>
	/// These four NPC ids share one prefix and differ only in the last digit, 1 to 4.
	/// </summary>
	public const int ACTIVITY_SLC_NPC_ID = 119900001;
	public const int ACTIVITY_LMDS_NPC_ID = 119900002;
	public const int ACTIVITY_DZZX_NPC_ID = 119900003; //打折专享npc Id
	public const int ACTIVITY_SDTW_NPC_ID = 119900004; //神殿探秘npc Id


	//星宿
	public const string STAR_LOCKED_EASY = "Star_Locked_Easy";//锁定状态简单图片
	/// <summary>
	/// Star sprite names follow Star_&lt;state&gt;_&lt;difficulty&gt;. Only the Easy difficulty has
	/// a Locked image, while Opened and Passed each have Easy, Normal and Hard.
	/// </summary>
	public const string STAR_OPENED_EASY = "Star_Opened_Easy";//未通过状态简单图片
	public const string STAR_OPENED_NORMAL = "Star_Opened_Normal";//未通过状态普通图片
	public const string STAR_OPENED_HARD = "Star_Opened_Hard";//未通过状态困难图
	public const string STAR_PASSED_EASY = "Star_Passed_Easy";//通过的简单图片
	public const string STAR_PASSED_NORMAL = "Star_Passed_Normal";//通过的普通图片
	public const string STAR_PASSED_HARD = "Star_Passed_Hard";//通过的困难图片
	
	//圣光神庙
	public const string LIGHTTEMLE_PETCHOSE = "LightTemple_PetChoose";//背景界面
	public const string LIGHTTEMLE_PETDISAPPEAR = "LightTemple_PetDisappear";//背景小精灵翻飞动画
	
	//灯塔
	public const string LIGHTTOWER_YELLOW = "TowerYellow"; //灯塔黄色
	/// <summary>
	/// Tower sprite names. TowerSelect is the default selection image, per its comment.
	/// </summary>
	public const string LIGHTTOWER_RED = "TowerRed";//灯塔红色
	public const string LIGHTTOWER_GREEN = "TowerGreen";//灯塔绿色
	public const string LIGHTTOWER_BLUE = "TowerBlue";//灯塔蓝色
	public const string LIGHTTOWER_PURPLE = "TowerPurple";//灯塔紫色
	public const string LIGHTTOWER_SELECT = "TowerSelect"; //灯塔默认蓝色
	
	//商店显示字符串
	public const string SHOP_DIAMOND_1 = "Gold_01";
	/// <summary>
	/// The SHOP_DIAMOND_n values are "Gold_0n" and the SHOP_GolD_n values are "Diamond_0n" for n
	/// from 1 to 6. The asset loaded is the one named by the string value.
	/// </summary>
	public const string SHOP_DIAMOND_2 = "Gold_02";
	public const string SHOP_DIAMOND_3 = "Gold_03";
	public const string SHOP_DIAMOND_4 = "Gold_04";
	public const string SHOP_DIAMOND_5 = "Gold_05";
	public const string SHOP_DIAMOND_6 = "Gold_06";
	public const string SHOP_GolD_1 = "Diamond_01";
	public const string SHOP_GolD_2 = "Diamond_02";
	public const string SHOP_GolD_3 = "Diamond_03";
	public const string SHOP_GolD_4 = "Diamond_04";
	public const string SHOP_GolD_5 = "Diamond_05";
	public const string SHOP_GolD_6 = "Diamond_06";

}
