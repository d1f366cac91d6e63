using UnityEngine;

public class KKItem {
	
	public enum ItemType
	{
		E_CURRENCY = 1,// 货币
		E_POKEBALL = 2,
		E_STUDY_MACHINE = 3,//学习机  技能书
		E_BATTLE_EXPEND = 4,// 战斗消耗类道具
		E_DEVELOP_EXPEND = 5,//培养消耗类道具
		E_BATTLE_EQUIPMENT = 6,//战斗装备
		E_CHEST = 7,// 宝箱
		E_EXP_POTION = 8,// 角色经验药剂
		E_TASK_PROP = 9,//任务道具
		E_CARD = 10,//卡牌
		E_CONTRACT = 12,//契约
		E_FRUIT = 14, //果实
		E_REIN = 15, //缰绳
		
		E_EQUIPMENT = 100,//装备
		E_CONSUMABLE_ITEM = 200,//使用后销毁类道具
		E_MATERIAL = 500,//材料
		E_TRADE= 600,//交易道具
        E_LIGHT_CRYSTAL = 800,//水晶
		E_PLAN = 900,//配方
		E_PLAN_PIECE = 1000,//配方碎片
		E_CHARACTER_PIECE = 1100, //英雄碎片
		E_DYNAMIC_CHEST = 1200, //动态宝箱
		E_MAX
	
	}

	public enum ID
	{
		E_GOLD = 100000001,//100000001 金币
		E_CRYSTAL = 100000002,//100000002钻石
		E_PLAYER_EXP = 100000004,
		E_CHARACTER_EXP = 100000005,
		E_CHARACTER_CAPACITY = 100000006,
		E_TIRED = 100000007,
		E_PVP_BOOK = 100000008,
		E_CITY_ORE = 110000005,//城市矿场币
		E_ACTION_POWER = 110000006,//体力
		E_PVP_TICKET = 110000007,
		E_BATTLE_BUGLE = 110000008,//战局号角
		E_HONOR_ELEMENT =    110001008,//荣誉感
		E_FRINDSHIP = 100000009,
		E_GUILD_CERT = 100000011,
		E_LOST_KEY = 110000012,//金钥匙
		E_ACHIVEMENT = 110000013,
		E_REAL_PVP_REWARD = 100000012,
		E_STAR_CLASTIC = 100000015,//星能量
		E_SKILL_BOOK = 110000022,//技能书
		E_S_SKILL_BOOK 	= 110000021,//S技能书
		E_PHYSICAL_HERO_PIECE	= 110000015,	//物理型英雄碎片
		E_MAGICAL_HERO_PIECE	= 110000016,	//魔法型英雄碎片
		E_DEFENCE_HERO_PIECE	= 110000017,	//防御型英雄碎片
		E_ALMIGHTY_HERO_PIECE  = 110000018,    //全能型英雄碎片
        E_INTIMACY  = 110000019,    //亲密度
		E_MAX = 100000013,
	}
	public static bool IsHeroPiece(int id)
	{
		ID targetId = (ID)id;
		
		bool result = false;
		switch (targetId)
		{
		case KKItem.ID.E_PHYSICAL_HERO_PIECE:
		case KKItem.ID.E_MAGICAL_HERO_PIECE:
		case KKItem.ID.E_DEFENCE_HERO_PIECE:
		case KKItem.ID.E_ALMIGHTY_HERO_PIECE:
			result = true;
			break;
		default:
			break;
		}
		
		return result;
	}
	
	
	public enum BattleUseType
	{
		E_HP_PP = 1,
		E_STATUS,
		E_BATTLE,
		E_POKEBALL,
		E_RECOVER_PP_HP = E_HP_PP,
		E_SPECIAL = E_BATTLE,
	}
	
	public enum EquipmentPart
	{
		E_WEAPON = 1,                        //武器
		E_HEAD,                                //头部
		E_TORSO,                            //躯干
		E_LEG,                                //腿
		E_FOOT,                                //脚
		E_JEWELRY,                            //饰品
		E_MAX,
	}
	
	public enum EquipmentIncAbilityType
	{
		E_NONE,
		E_INC_PHYSICAL_ATK,                //物理攻击
		E_INC_PHYSICAL_DEF,                //物理防御
		E_INC_MAGICAL_ATK,                //魔法攻击
		E_INC_MAGICAL_DEF,                //魔法防御
		E_INC_SPEED,                        //速度
		E_INC_HIT_HEART_RATE,                //会心
		E_INC_DODGE_CHANCE,                    //闪避
		E_INC_HIT_RATE,                        //命中
		E_MAX,
	}
	public enum EquipmentType
	{
		E_NONE,
		E_INC_BASE_ABILITY,                    //提高基础属性
		E_INC_SKILL_ELEMENT,                //提高技能属性
		E_BUFF_DEBUFF,                        //Debuff
		E_ATTACK_FIRST,                        //仔细鞋
		E_ESCAPE_MUST_SUCC = 7,                    //逃跑必成功
		E_FOCUS_BAND,                        //气势头带
		E_LUCKY_EGG,                        //幸运蛋
		E_EAT_LEFT_OVERS,                    //吃剩的食物
		E_CONFUSED,                            //迷惑
		E_PIKACHU_LIGHT_BALL,                //皮卡丘电球
		E_ThickClub,						//粗骨头
		E_MAX,
	}
	
	public enum HpCoverType
	{
		E_NONE = 0,//无效
		E_STATIC = 1,//固定值治疗
		E_PERCENT = 2,//百分比治疗
		E_MAX,
	}
	
	public enum PPRecoverType
	{
		E_NONE = 0,//无效
		E_ONE_SKILL = 1,//回复一个
		E_ALL_SKILL = 2,//回复所有
		E_MAX,
	}
	
	
	public enum Quality
	{
		E_WHITE = 1,
		E_GREEN,
		E_BLUE,
		E_PURPLE,
		E_ORANGE,
		E_RED,
		E_MAX
	}
	
	public enum PokeBallId
	{
		BabyBall	= 100200001, //新手球
		UltraBall	= 100200002, //超级球
		GreatBall	= 100200003, //高级球
		MasterBall	= 100200004, //大师球
		LureBall	= 100200006, //诱饵球
		TimerBall	= 100200007, //计时球
		QuickBall	= 100200008, //先机球
		DreamBall	= 100200009, //梦想球
		FastBall	= 100200010, //迅速球
		LevelBall	= 100200011, //等级球
		DuskBall	= 100200012, //黑暗球
		MoonBall	= 100200013, //月亮球
		HeavyBall	= 100200014, //沉重球
		CherishBall	= 100200015, //特殊球
		DiveBall	= 100200016, //潜水球
		NestBall	= 100200017, //巢穴球
		ParkBall	= 100200018, //游乐球
		HealBall	= 100200019, //治疗球
		PremierBall	= 100200020, //纪念球
		NetBall	= 100200021, //水球
		LuxuryBall = 100200022, //奢华球
		LoveBall = 100200023,
		Max = 100200024,
		NONE = 0,
		Ball = 100200005, //精灵球
		ScoreBall = 100200025, //积分球

	}
	
	public enum PrefabFlipType
	{
		E_PF_FLIP_ON_OWNER = 1, //随所有者朝向整体翻转
	}

	public enum SkillType
	{
		E_PHYSICS = 1, //物理
	}

	public enum ProperyItem
	{
		E_GOLD = 100000001, //金币
	}

	public enum StatusCoverType
	{
		NONE = 0,
		Burn = 1,
		Freeze = 2,
		Poison = 3,
		Sleep = 4,
		Paralysis = 5,
		All = 6,
	}
}
