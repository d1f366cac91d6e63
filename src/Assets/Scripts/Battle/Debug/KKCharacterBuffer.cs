/*
 * Models one buff or debuff as a component on a battle character. SetInfo stores a cloned Info,
 * works out values from the owner or the creator, and pushes stat-level changes onto the owner. It
 * must run before Start, because Start's RestartBuff, the effects and the emoji all read m_owner
 * and m_info. While enabled, the component counts turn-start messages in m_turnCount and calls
 * Finished at a turn end once that count reaches m_durationTurn; DoProc instead polls the global
 * turn counter to tick damage or healing. Finished removes the visuals, tells the owner and
 * destroys the component, and OnDestroy then undoes the accumulated stat levels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LocalDataProto;

/// <summary>
/// Subclasses change behaviour through the virtual members near the end (the DoBufferAction hooks,
/// SetDuration and DoProc); the base versions are mostly empty or return true.
/// </summary>
public class KKCharacterBuffer : MonoBehaviour
{
	/// <summary>
	/// Per-buff data record that adds copying and shield-type checks to the data-table type it
	/// extends; each buffer keeps its own copy in m_info.
	/// </summary>
	public class Info : KKCharacterProfBuffInfo
	{
		public Info() : base()
		{ 
		}

		/// <summary>
		/// Goes through Create, so the -1/-2 duration mapping runs again; on an Info that is
		/// already mapped this changes nothing.
		/// </summary>
		public Info Clone()
		{
			return Create(this);
		}

		/// <summary>
		/// Builds a new Info field by field from any KKCharacterProfBuffInfo, normalizing the
		/// duration on the way.
		/// </summary>
		public static Info Create(KKCharacterProfBuffInfo buffData)
		{
			Info _buffInfo = new Info();

			_buffInfo.m_id = buffData.m_id;
			_buffInfo.m_buffType = buffData.m_buffType;
			_buffInfo.m_buffValue = buffData.m_buffValue;
			_buffInfo.m_delay = buffData.m_delay;
			_buffInfo.m_rate = buffData.m_rate;
			_buffInfo.m_durationTurn = buffData.m_durationTurn;

			// Durations -1 and -2 become 99999999, so the turn-count checks in TurnEnd and DoProc
			// in practice never end such a buff; m_turnCount would have to reach 99999999.
			if (_buffInfo.m_durationTurn == -1 || _buffInfo.m_durationTurn == -2) {
				_buffInfo.m_durationTurn = 99999999;
			}

			_buffInfo.m_isPhysical = buffData.m_isPhysical;
			_buffInfo.m_effectStart = buffData.m_effectStart;

			// Entries are appended to the new Info's own m_effectInList rather than assigning the
			// source's list object.
			for (int i = 0; i < buffData.m_effectInList.Count; ++i) {
				_buffInfo.m_effectInList.Add(buffData.m_effectInList[i]);
			}

			_buffInfo.m_effectOut = buffData.m_effectOut;
			_buffInfo.m_targetType = buffData.m_targetType;
			_buffInfo.m_addType = buffData.m_addType;
			_buffInfo.m_hitRate = buffData.m_hitRate;
			_buffInfo.m_isPassive = buffData.m_isPassive;
			_buffInfo.m_buffProperty = buffData.m_buffProperty;
            _buffInfo.m_specialArgs = buffData.m_specialArgs;
            _buffInfo.m_skillId = buffData.m_skillId;

			return _buffInfo;
		}

		/// <summary>
		/// Each of the three checks compares m_buffType with one shield type; RestartBuff uses them
		/// to choose which default stat sizes m_absorbsDamage.
		/// </summary>
		public bool IsHpLimitAbsorbsShieldBuff()
		{
			if (m_buffType == (int)KKCharacterBuffer.BuffType.E_HP_LIMIT_ABSORBS_SHIELD)
				return true;
			return false;
		}

		public bool IsPhysicalAtkAbsorbsShieldBuff()
		{
			if (m_buffType == (int)KKCharacterBuffer.BuffType.E_PHYSICAL_ABSORBS_SHIELD)
				return true;
			return false;
		}

		public bool IsMagicalAtkAbsorbsShieldBuff()
		{
			if (m_buffType == (int)KKCharacterBuffer.BuffType.E_MAGICAL_ABSORBS_SHIELD)
				return true;
			return false;
		}
	}

	/// <summary>
	/// Stat categories that a level-type buff can move; SetProperty records one, and OnDestroy
	/// reverts the owner's level for it.
	/// </summary>
	public enum Property
	{
		E_NONE = 0,
		E_ATTACK,
		E_DEFENSE,
		E_SPE_ATTACK,
		E_SPE_DEFENSE,
		E_HIT_RATE,
		E_DODGE_CHANCE,
		E_SPEED,
		E_CRITICAL_RATE,
		E_HIT_HEART_RATE,
		E_MAX
	}

	/// <summary>
	/// Numeric keys stored as int in Info.m_buffType and cast back for switches. Some names share a
	/// value: E_HOT and E_IN_FROZEN are 113002, E_FIRE_BURN and E_DOT are 113001,
	/// E_INCREASE_HIT_RATE and E_REDUCE_CRITICAL_CHANCE are 112008, and E_INCREASE_CRITICAL_CHANCE
	/// and E_REDUCE_HIT_RATE are 111008. A case label for one name therefore matches the other.
	/// </summary>
	public enum BuffType
	{
		E_START = 0,
		E_HOT = 113002,
		E_INCREASE_PHYSICAL_ATTACK = 112001,      // 提升攻击力。增加角色攻击力，buffvalue为值
		E_INCREASE_PHYSICAL_DEFEND = 112002,      // 提升防御力。增加角色防力，buffvalue为值
		E_INCREASE_MAGICAL_ATTACK = 112003,       // 提升技攻。增加角色技攻，buffvalue为值
		E_INCREASE_MAGICAL_DEFEND = 112004,       // 提升技防。增加角色技防，buffvalue为值
		E_INCREASE_SPEED = 112005,                // 提升速度。增加角色速度，IncSpeedLevel数值
		E_INCREASE_HIT_HEART_RATE = 112006,       // 命中。增加角色命中心数，buffvalue为心数
		E_INCREASE_DODGE_CHANCE = 112007,         // 闪避。增加角色闪避，DecDodgeChanceLevel数值
		E_INCREASE_HIT_RATE = 112008,             // 增加命中
		E_INCREASE_CRITICAL_CHANCE = 111008,      // 要害。增加暴击概率，加速暴击概率增长(暴击心数衰减减速)。buffvalue为值
		E_INCREASE_CRITICAL_DAMAGE = 111009,      // 要害。增加暴击伤害，加速暴击伤害增长(暴击掉血衰减减速)。buffvalue为值
		E_INCREASE_HP = 111010,                   // hp上限 buffvalue为值
		E_INCREASE_FURY = 111011,                 // 怒气增加 buffvalue为值
		E_SET_FULL_FURY = 111012,                 // 怒气条全满 buffvalue为值
		E_PHYSICAL_IMM = 111900,                  // 物理免疫 物理技能命中无法附带异常状态
		E_MAGICAL_IMM = 111901,                   // 魔法免疫 魔法技能命中无法附带异常状态
		E_THORNS = 114008,                        // 反伤 遭受攻击时，对攻击技能的发动方造成本次攻击百分之buffvalue的伤害
		E_ABSORBS= 111903,                        // 攻击吸收hp Buffvalue为攻击比例
		E_INVINSIBLE= 114012,                     // 隐身 buff存在时，物技无法命中，效果估计成和潜水一致，NA的buffvalue都是1
		E_DEF_BOMB= 111905,                       // 防爆炸 免疫生命值降至1及以下情况无法面对的效果
		E_REDUCE_PHYSICAL_ATTACK = 111001,        // 降低攻击力。buffvalue为值
		E_REDUCE_PHYSICAL_DEFEND = 111002,        // 降低防御力。buffvalue为值
		E_REDUCE_MAGICAL_ATTACK = 111003,         // 降低技巧。buffvalue为值
		E_REDUCE_MAGICAL_DEFEND = 111004,         // 降低精神。buffvalue为值
		E_REDUCE_SPEED = 111005,                  // 降低速度命中心数。buffvalue为心数
		E_REDUCE_HIT_HEART_RATE = 111006,         // 降低命中心数。buffvalue为心数
		E_REDUCE_DODGE_CHANCE = 111007,           // 降低闪避。buffvalue为值
		E_REDUCE_HIT_RATE = 111008,               // 降低命中。buffvalue为值
		E_REDUCE_CRITICAL_CHANCE = 112008,        // 降低要害 正常攻击暴击0.0625的基础点数,要害增加0.5*0.0625
		E_REDUCE_CRITICAL_DAMAGE = 112009,        // 降低制击 正常制击=2X,要害制击=2.5X
		E_REDUCE_HP = 112010,                     // hp上限 buffvalue为百分比，1为100%，0.5为50%
		E_FIRE_BURN = 113001,                     // 灼烧            DoT-灼伤
		E_IN_FROZEN = 113002,                     // 冻伤            DoT-冻结
		E_IN_NUMB = 113003,                       // 麻痹            行动可能性-50%
		E_IN_SLEEP = 113005,                      // 睡眠            不能行动
		E_IN_DEAD = 113006,                       // 死亡            生命值归零时的状态
		E_DOT = 113001,                           // 持续性生命损耗。每回合持续减少一定的生命值(受到攻击时也要Trigger)
		E_IN_TAUNT = 114003,                      // 减频
		E_IN_CHAOS = 114001,                      // 减聪            对自己攻击计算伤害之外的情况下,100%努力减聪想法攻击同一个目的地以外的目的地
		E_IN_STUN = 114101,                       // 麻痹            行动可能性-50%
		E_IN_STONE = 113004,                      // 化石            动物无法动,不受伤害,努力扁平的被攻击效果
		E_IN_SILENCE = 114002,                    // 沉默
		E_LIFE_STEAL = 114005,                    // 吸血            攻击后，根据攻击力将小于等于攻击力5%的血量劣质到随意球
		E_BLAND = 114011,                         // 易伤            增加指定精灵受到的伤害，增加X%
		E_HP_LIMIT_ABSORBS_SHIELD = 114016,       // 基于生命上限的绝对防御
		E_DIE_NOW = 114013,                       // 立刻濒死
		E_PHYSICAL_ABSORBS_SHIELD = 114015,       // 基于物理攻击的绝对防御
		E_MAGICAL_ABSORBS_SHIELD = 114014,        // 基于魔法攻击的绝对防御

		/// <summary>
		/// Status, field and weather types in the 3000–7000 ranges; ShowBuffText, OnDestroy and the
		/// IsExceptionBuffer family switch on these.
		/// </summary>
		Burn = 3001,  //烧伤	
		Freeze = 3002,  //冰冻
		Paralysis = 3003,  //麻痹
		Poison = 3004,  //中毒
		Sleep = 3005,  //睡眠
		Dead = 3006,  //死亡
		Confused = 4001,  //混乱
		PartiallyTrapped = 4002,  //受困
		MeanLook = 4003,  //瞪眼
		Curse = 4004,  //诅咒
		Flinch = 4005,  //畏缩
		Infatuated = 4006,  //着迷
		Yawn = 4007,  //发呆
		GastroAcid = 4008,  //水析
		HealBlock = 4009,  //回复封锁
		Foresight = 4010,  //看穿
		MiracleEye = 4011,  //奇迹之眼
		MindReader = 4012,  //读心术
		BadDreams = 4013,  //恶梦
		LeechSeed = 4014,  //寄生种子
		PerishSong = 4015,  //灭亡之歌
		Embargo = 4016,  //查封
		KnockOff = 4017,  //落井下石
		Taunt = 4018,  //挑衅
		Torment = 4019,  //无理取闹
		Encore = 4020,  //再来一次
		Disable = 4021,  //定身
		SmackDown = 4022,  //落地
		Telekinesis = 4023,  //念力
		Electrify = 4024,  //带电
		Powder = 4025,  //粉末
		Attract = 4026,  //着迷
		HelpingHand = 5001,  //帮手
		FocusEnergy=5002,//气势
		Substitute = 5003,  //替身
		Protect = 5004,  //守住
		QuickGuard = 5005,  //信号防守
		WideGuard = 5006,  //广域防守
		CraftyShield = 5007,  //奸计
		Mist = 5008,  //  白雾
		Minimize = 5009,  //变小
		DestinyBond = 5010,  //道连
		Grudge = 5011,  //怨恨
		Imprison = 5012,  //封印
		Rage = 5013,  //愤怒
		MagicCoat = 5014,  //魔法反射
		Ingrain = 5015,  //生根
		AquaRing = 5016,  //水流环
		Charge = 5017,  //充电
		Stockpile = 5018,  //蓄力
		MagnetRise = 5019,  //磁悬浮
		Bide = 5020,  //忍耐
		FollowMe = 5021,  //目标指定
		PowerTrick = 5022,  //变防御为攻击
		Transform = 5023,  //变身
		Fly = 5024,  //飞翔
		Dig = 5025,  //掘地
		Dive = 5026,  //潜水
		ShadowForce = 5027,  //潜灵奇袭
		EatFull = 5028,  //满腹
		Reflect = 6001,  //光墙
		LightScreen = 6002,  //反射壁
		Safeguard = 6003,  //神秘守护
		Uproar = 6004,  //吵闹
		TrickRoom = 6005,  //戏法空间
		WonderRoom = 6006,  //奇妙空间
		MagicRoom = 6007,  //魔法空间
		ElectricTerrain = 6008,  //电气场地
		GrassyTerrain = 6009,  //青草场地
		MistyTerrain = 6010,  //迷雾场地
		MudSport = 6011,  //玩泥巴
		WaterSport = 6012,  //玩水
		Sunlight = 7001,  //日照
		Rain = 7002,  //下雨
		Sandstorm = 7003,  //沙暴
		Hail = 7004,  //冰雹
		Fog = 7005,  //大雾
		IntenseSunlight = 7006,  //骄阳
		HeavyRain = 7007,  //大雨
		StrongWinds = 7008,  //乱流

		/// <summary>
		/// Stat-level types; SetProperty pairs each Decrease/Increase couple onto one owner level
		/// and adds the buff value with its sign.
		/// </summary>
		DecreasePhysicalAtkLv = 1001,     
		DecreasePhysicalDefLv = 1002,     
		IncreaseDodgeLv = 2007,           
		IncreaseSpeedLv = 2005,           
		DecreaseHitRateLv = 1008,         
		IncreaseHitRateLv = 2008,         
		DecreaseSpeedLv = 1005,           
		IncreasePhysicalDefLv = 2002,     
		DecreaseHitHeartLv = 1006,        
		DecreaseDodgeLv = 1007,           
		IncreasePhysicalAtkLv = 2001,     
		IncreaseSpecialAtkLv = 2003,      
		IncreaseHitHeartLv = 2006,        
		DecreaseSpecialDefLv = 1004,      
		IncreaseSpecialDefLv = 2004,      
		DecreaseSpecialAtkLv = 1003,      
		EnergyCharge = 9001,              
		Spikes = 6013,                    
		ContinuousSkill = 10000,          // 连续技
		Stiff = 10001,                    // 僵直状态，不可攻击也不可僵直
		Endure = 10002,                   // 持续性生命损耗。每回合之后持续减少一定的生命值
		/// <summary>
		/// Aliases take the value of the member they name, so NegativeField is 6013 and
		/// KND_VIRTUAL_SILNECE is 114002.
		/// </summary>
		NegativeField = Spikes,           // 布置在对方场地的负面场地效果
		KND_VIRTUAL_SILNECE = E_IN_SILENCE,

		/// <summary>
		/// Takes the value after KND_VIRTUAL_SILNECE, 114003, which is also E_IN_TAUNT's value;
		/// GetPassiveBuffType returns E_MAX when it has no mapping.
		/// </summary>
		E_MAX
	}

	/// <summary>
	/// Specific buff ids, matched against Info.m_id rather than m_buffType; E_MAX follows as
	/// 900102.
	/// </summary>
	public enum BuffId
	{
		E_START = 0,
        E_WHITE_NIGHT_SHIELD = 800101, // 白院护盾
		E_COMMANDER_INSPIRE = 800201, // 阿道夫【鼓舞】BUFF ID
		E_SLM_SHIELD = 900101, // Slime 护盾
		E_MAX
	}

	/// <summary>
	/// Values are set explicitly and are not in declaration order, so compare by value and not by
	/// position.
	/// </summary>
	public enum TargetType
	{
		E_TO_ENEMY = 2,	// 以敌方为对象
		E_TO_ENEMY_GROUP = 4,// 以敌方集团为对象
		E_TO_MYSELF = 1,// 以自方为对象
		E_TO_OURSELVES = 3,// 以自方集团为对象
		E_TO_BATTLE_FIELD = 5,// 以场为对象
		E_TO_WEATHER = 6,//以天气为对象
		E_TO_PARTNER = 10, // 搭档
	};

	public enum AddType
	{
		E_NONE = 0,// 无
		E_BEFORE_SKILL,// 技能之前
		E_AFTER_SKILL,// 技能之后
		E_IN_BULLET,// 子弹中
		E_MAX,
	};

	/// <summary>
	/// Last global turn count that DoProc has processed; RestartBuff resets it to the current
	/// count.
	/// </summary>
	private int m_elapsedTurn = 0;
	/// <summary>
	/// Turn limit copied from the Info by SetDuration; TurnEnd compares m_turnCount with it.
	/// </summary>
	public int m_durationTurn;
    /// <summary>
	/// 回合计数，第几次攻击。
    /// </summary>
    public int m_turnCount = 1;
	/// <summary>
	/// Buff value after SetInfo's adjustments; for E_DOT it already includes the creator's damage
	/// factor.
	/// </summary>
	public float m_buffValue;
	public KKCharacterEntity m_owner;
	public KKCharacterEntity m_creator;
    /// <summary>
    /// Global turn count when the buff was last (re)started; DoProc measures its end turn from
    /// here.
    /// </summary>
    public int m_oldTurn;
	private Info m_info = new Info();  
	/// <summary>
	/// Shield amount set by RestartBuff for the three absorb-shield types and left at 0 otherwise.
	/// </summary>
	public int m_absorbsDamage = 0;
	/// <summary>
	/// In-effect objects created by ShowInEffect; RemoveBuffEffects destroys them.
	/// </summary>
	private List<GameObject> m_effectGoList = new List<GameObject>();
	private Material[] m_srcMaterials;
	/// <summary>
	/// Renderer that received the extra effect materials, needed later to strip them again.
	/// </summary>
	private SkinnedMeshRenderer m_srcSMR;
	private List<Material> m_effectMatList = new List<Material>();

	private bool m_bufferActive = true;
	/// <summary>
	/// Stat chosen by the most recent SetProperty call; OnDestroy reverts only this one.
	/// </summary>
	private Property m_bufferProperty;
	/// <summary>
	/// Running total of every value passed to SetProperty, subtracted from the owner's level in
	/// OnDestroy.
	/// </summary>
	private int m_propertyValue = 0;
	/// <summary>
	/// Fraction of the turn at which the buff (re)started; DoProc only ticks and stops once the
	/// current turn has passed the same fraction.
	/// </summary>
	private float m_startBuffTurnPercent = 0.0f;
    /// <summary>
    /// HP-limit change applied in SetInfo (positive for E_INCREASE_HP, negative for E_REDUCE_HP),
    /// kept so other code can read how much was applied.
    /// </summary>
    public int m_incHpLimitVal = 0;
    /// <summary>
    /// Grows by the truncated buff value on each RestartBuff, so repeated restarts stack; for
    /// example, three restarts with value 1 give 3.
    /// </summary>
    public int m_buffLv = 0;

	public bool BufferActive
	{
		get{return m_bufferActive;}
		set{m_bufferActive = value;}
	}

	public Info GetInfo()
	{
		return m_info;
	}

	/// <summary>
	/// Runs on the first frame after the component is added, so SetInfo must already have set
	/// m_owner and m_info.
	/// </summary>
	protected virtual void Start()
	{
		RestartBuff();

		// Started by name so that StopCoroutine("ShowInEffect") could halt it; the effects appear
		// over the entries' delays.
		StartCoroutine("ShowInEffect");

		// Only the five IsExceptionBuffer statuses set the sad emoji.
		if (IsExceptionBuffer(GetInfo().m_buffType)) {
			m_owner.SetEmoji(KKCharacterDataMgr.EmojiType.E_SAD);
		}
	}

	/// <summary>
	/// Subscribing in OnEnable and unsubscribing in OnDisable keeps the handlers paired; Unity also
	/// calls OnDisable when the component is destroyed, so a finished buff stops receiving turn
	/// messages.
	/// </summary>
	protected virtual void OnEnable()
	{
		Messenger.AddListener<int>(KKMacro.CST_BATTLE_TURN_START, TurnStart);
		Messenger.AddListener<int>(KKMacro.CST_BATTLE_TURN_END, TurnEnd);
	}

	protected virtual void OnDisable()
	{
		Messenger.RemoveListener<int>(KKMacro.CST_BATTLE_TURN_START, TurnStart);
		Messenger.RemoveListener<int>(KKMacro.CST_BATTLE_TURN_END, TurnEnd);
	}

	/// <summary>
	/// 在Destroy之前被调用，在 this 没有被销毁掉。
	/// </summary>
	protected virtual void OnDestroy()
	{
		// Undoes SetProperty's accumulated level change on the stat it last chose. For example,
		// IncreasePhysicalAtkLv applied twice with value 2 raises AttackLevel by 4, and 4 is taken
		// back here. E_NONE reverts nothing.
		switch (m_bufferProperty) {
		case Property.E_ATTACK:
			m_owner.AttackLevel -= m_propertyValue;
			break;
		case Property.E_DEFENSE:
			m_owner.DefenseLevel -= m_propertyValue;
			break;
		case Property.E_DODGE_CHANCE:
			m_owner.EvasionLevelValue -= m_propertyValue;
			break;
		case Property.E_HIT_RATE:
			m_owner.AccuracyLevelValue -= m_propertyValue;
			break;
		case Property.E_CRITICAL_RATE:
		case Property.E_HIT_HEART_RATE:
			m_owner.VitalLevel -= m_propertyValue;
			break;
		case Property.E_SPE_ATTACK:
			m_owner.SpecAttackLevel -= m_propertyValue;
			break;
		case Property.E_SPE_DEFENSE:
			m_owner.SpecDefenseLevel -= m_propertyValue;
			break;
		case Property.E_SPEED:
			m_owner.SpeedLevel -= m_propertyValue;
			break;
		default:
			break;
		}

		// Subclass cleanup runs after the stat revert, so it sees the owner's levels without this
		// buff.
		DoBufferDestroyAction();

		BuffType type = (BuffType)m_info.m_buffType;

		// These ten types match the ones whose UPDATE message ShowBuffText sends, so listeners get
		// a paired clear message; it is sent even for passive buffs, which skip the UPDATE.
		switch ((BuffType)m_info.m_buffType) {
		case BuffType.FocusEnergy:
		case BuffType.Protect:
		case BuffType.Curse:
		case BuffType.Flinch:
		case BuffType.Fly:
		case BuffType.Dig:
		case BuffType.Reflect:
		case BuffType.LightScreen:
		case BuffType.LeechSeed:
		case BuffType.Disable:
			Messenger.Broadcast<KKCharacterEntity, BuffType>(KKMacro.CST_BATTLE_CLEAR_SPE_EXC_DEBUFF, m_owner, type);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The counter is raised before the subclass hook, so DoBufferActionRoundStart sees the new
	/// count.
	/// </summary>
	private void TurnStart(int currTurn)
	{
        m_turnCount++;
		DoBufferActionRoundStart(currTurn);
	}

	/// <summary>
	/// The subclass end-of-round action runs before the finish check, so it still fires on the
	/// final turn.
	/// </summary>
	private void TurnEnd(int currTurn)
	{
		DoBufferActionRoundEnd(currTurn);

		// With m_turnCount starting at 1 and duration 3, the buff ends at the turn end that
		// follows the second turn start; with duration 1, the first turn end finishes it even if
		// no turn start came first.
		if (m_turnCount >= m_durationTurn)	{
			this.Finished();
		}
	}

	/// <summary>
	/// Called through Invoke 0.5 seconds after each restart; passive buffs show no dialog and send
	/// no UPDATE message.
	/// </summary>
	private void ShowBuffText()
	{
		if (m_info.m_isPassive) {
			return;
		}

		BuffType type = (BuffType)m_info.m_buffType;

		// Level-type cases pass Mathf.Abs of the buff value to the localized format, so a decrease
		// of -2 is shown as 2; status cases pass only the owner's name and also broadcast the
		// status UPDATE.
		switch (type) {
		case BuffType.DecreasePhysicalDefLv:
			// XXX发动了守护の效果,physical_def 下降了YY段
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10003"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.Paralysis:
			// XXX発动了しびれひびれの效果,麻痹了
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10001"), m_owner.m_characterName));
			Messenger.Broadcast<KKCharacterEntity, BuffType>(KKMacro.CST_BATTLE_UPDATE_SPE_EXC_DEBUFF, m_owner, type);
			break;
		case BuffType.Sleep:
			// XXX陷入了睡眠状态...Z Z Zzz
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10008"), m_owner.m_characterName));
			Messenger.Broadcast<KKCharacterEntity, BuffType>(KKMacro.CST_BATTLE_UPDATE_SPE_EXC_DEBUFF, m_owner, type);
			break;
		case BuffType.Confused:
			// XXX变得混乱了
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10009"), m_owner.m_characterName));
			Messenger.Broadcast<KKCharacterEntity, BuffType>(KKMacro.CST_BATTLE_UPDATE_SPE_EXC_DEBUFF, m_owner, type);
			break;
		case BuffType.Burn:
			// XXX被灼烧脒
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10010"), m_owner.m_characterName));
			Messenger.Broadcast<KKCharacterEntity, BuffType>(KKMacro.CST_BATTLE_UPDATE_SPE_EXC_DEBUFF, m_owner, type);
			break;
		case BuffType.Freeze:
			// XXX冻结脒
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10011"), m_owner.m_characterName));
			Messenger.Broadcast<KKCharacterEntity, BuffType>(KKMacro.CST_BATTLE_UPDATE_SPE_EXC_DEBUFF, m_owner, type);
			break;
		case BuffType.Poison:
			// XXX中毒脒
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10012"), m_owner.m_characterName));
			Messenger.Broadcast<KKCharacterEntity, BuffType>(KKMacro.CST_BATTLE_UPDATE_SPE_EXC_DEBUFF, m_owner, type);
			break;
		case BuffType.PartiallyTrapped:
			// XXX陷入困境
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10029"), m_owner.m_characterName));
			Messenger.Broadcast<KKCharacterEntity, BuffType>(KKMacro.CST_BATTLE_UPDATE_SPE_EXC_DEBUFF, m_owner, type);
			break;
		case BuffType.DecreaseDodgeLv:
			// XXX发动了游动の效果,局部的下降了闪避
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10022"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.DecreaseSpecialDefLv:
			// XXX发动了レバの效果,special_def 下降了YY段
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10005"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.IncreaseHitHeartLv:
			// XXX发动了破破の峰势,
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10013"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.DecreaseHitHeartLv:
			// XXX发动了鸣叫の效果,hitHeart 下降了YY段
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10030"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.IncreaseSpecialAtkLv:
			// XXX发动了经验の效果,
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10014"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.IncreasePhysicalAtkLv:
			// XXX发动了胀破の效果,physical_atk 上升了YY段
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10015"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.IncreasePhysicalDefLv:
			// XXX发动了ゆ效果,
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10017"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.DecreaseSpeedLv:
			// XXX发动了电击の效果,
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10016"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.DecreaseHitRateLv:
			// XXX发动了砂尘の效果,
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10018"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.IncreaseSpeedLv:
			// XXX发动了愉快の効果,
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10019"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.IncreaseDodgeLv:
			// XXX发动了加速の效果,
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10020"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.DecreasePhysicalAtkLv:
			// XXX发动了プロテクト。的效果,physical_atk 下降了YY段
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10004"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		case BuffType.IncreaseSpecialDefLv:
			// XXX发动了洗涤の效果,
			Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10023"), m_owner.m_characterName, Mathf.Abs(GetInfo().m_buffValue)));
			break;
		// Types with no dialog line only broadcast the UPDATE that OnDestroy's CLEAR later pairs
		// with.
		case BuffType.Curse:
		case BuffType.Flinch:
		case BuffType.FocusEnergy:
		case BuffType.Protect:
		case BuffType.Fly:
		case BuffType.Dig:
		case BuffType.Reflect:
		case BuffType.LightScreen:
		case BuffType.LeechSeed:
		case BuffType.Disable:
			Messenger.Broadcast<KKCharacterEntity, BuffType>(KKMacro.CST_BATTLE_UPDATE_SPE_EXC_DEBUFF, m_owner, type);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 播放开始特效。
	/// </summary>
	private void ShowStartEffect()
	{
		// Spawns the one-shot start effect; it is not added to m_effectGoList, so
		// RemoveBuffEffects does not destroy it.
		Transform effectsRoot = transform.Find("EffectsRoot");

		if (null != m_info.m_effectStart) {	// 开始特效
			GameObject skillEffect = GameObject.Instantiate(Resources.Load(m_info.m_effectStart.m_path)) as GameObject;
			if (string.IsNullOrEmpty(m_info.m_effectStart.m_boneName)) {
				// With no bone name the effect hangs under the EffectsRoot child; otherwise it
				// goes under the bone that KKUtils.TransformGetChild finds.
				skillEffect.transform.parent = effectsRoot;
			} else {
				skillEffect.transform.parent = KKUtils.TransformGetChild(transform, m_info.m_effectStart.m_boneName);
			}

			// 是否设置旋转角度
			if (!m_info.m_effectStart.m_useDefaultRotate) {
				// Setting Transform.parent keeps the world pose, so unless default rotation is
				// requested the effect is snapped to the parent's origin and zero rotation.
				skillEffect.transform.localPosition = Vector3.zero;
				skillEffect.transform.eulerAngles = Vector3.zero;
				skillEffect.transform.localRotation = Quaternion.identity;
			}

			// Anchor 1 lifts the effect to the owner's height plus the parsed offset, for example
			// height 2 and offset (0, 0.5, 0) gives local (0, 2.5, 0); other anchors keep the
			// position from the previous step.
			if (1 == m_info.m_effectStart.m_anchor) {
				Vector3 offset = KKUtils.ParseVector3(m_info.m_effectStart.m_anchorOffset);

				skillEffect.transform.localPosition = new Vector3(offset.x, m_owner.m_height + offset.y, offset.z);
			}

			// Reparenting changes localScale to preserve world scale, so it is reset to the
			// prefab's own scale.
			skillEffect.transform.localScale = Vector3.one;

			// KKGOKillSelf.Create is handed the effect with 4 seconds, since this effect is not
			// tracked anywhere else.
			KKGOKillSelf.Create(skillEffect, 4f);
		}
	}

	/// <summary>
	/// 显示BUFF表现
	/// </summary>
	private IEnumerator ShowInEffect()
	{
		// Waits run one after another, so the delays add up: entries with delays 0.5 and 1.0
		// appear at 0.5 and 1.5 seconds.
		Transform effectsRoot = transform.Find("BuffEffectsRoot");

		for (int i = 0; i < m_info.m_effectInList.Count; ++i) {
			yield return new WaitForSeconds(m_info.m_effectInList[i].m_delay);

			// 不是材质贴图
			if (!m_info.m_effectInList[i].m_isMat) {
				// Object effects go under BuffEffectsRoot or a named bone, like the start effect,
				// and are kept for removal.
				GameObject skillEffect = GameObject.Instantiate(Resources.Load(m_info.m_effectInList[i].m_path)) as GameObject;
				if (string.IsNullOrEmpty(m_info.m_effectInList[i].m_boneName)) {
					skillEffect.transform.parent = effectsRoot;
				} else {
					skillEffect.transform.parent = KKUtils.TransformGetChild(transform, m_info.m_effectInList[i].m_boneName);
				}

				// 是否使用默认的角度，特效是3D时建议设置为false
				if (!m_info.m_effectInList[i].m_useDefaultRotate) {
					skillEffect.transform.localPosition = Vector3.zero;
					skillEffect.transform.eulerAngles = Vector3.zero;
					skillEffect.transform.localRotation = Quaternion.identity;
				}

				Vector3 offsetPos = KKUtils.ParseVector3(m_info.m_effectInList[i].m_anchorOffset);

				// Anchor 1 is the owner's top (height + y), anchor 2 its middle (height / 2 + y),
				// and any other value uses the offset as is; with height 2 and y 0.1 these give
				// 2.1 and 1.1.
				if (1 == m_info.m_effectInList[i].m_anchor) {
					skillEffect.transform.localPosition = new Vector3(offsetPos.x, m_owner.m_height + offsetPos.y, offsetPos.z);
				} else if (2 == m_info.m_effectInList[i].m_anchor) {
					skillEffect.transform.localPosition = new Vector3(offsetPos.x, m_owner.m_height / 2f + offsetPos.y, offsetPos.z);
				} else {
					skillEffect.transform.localPosition = offsetPos;
				}

				skillEffect.transform.localScale = Vector3.one;

				m_effectGoList.Add(skillEffect);
			} else {	// 材质贴图
				// Material entries are instantiated and appended as an extra material slot on the
				// avatar's first SkinnedMeshRenderer, so the overlay draws on top of the existing
				// materials.
				Material skillEffect = GameObject.Instantiate(Resources.Load(m_info.m_effectInList[i].m_path)) as Material;
				m_srcSMR = m_owner.m_avatar.GetComponentInChildren<SkinnedMeshRenderer>();

				// Copies the current materials into an array one longer and puts the new material
				// in the last slot, for example [body] becomes [body, glow].
				Material[] tempMats = new Material[m_srcSMR.materials.Length + 1];
				for (int j = 0; j < m_srcSMR.materials.Length; j ++ ) {
					tempMats [j] = m_srcSMR.materials [j];
				}

				tempMats [tempMats.Length - 1] = skillEffect;
				m_srcSMR.materials = tempMats;
				m_effectMatList.Add(skillEffect);
			}
		}
	}

    /// <summary>
	/// BUFF作用
	/// </summary>
    private bool CheckOnDoDotOrHot()
    {
		// Applies one DOT/HOT tick through the owner for E_FIRE_BURN (value shared with E_DOT),
		// E_HOT (shared with E_IN_FROZEN) and E_DIE_NOW, and reports whether the type is one of
		// these.
		bool isDotOrHot = false;

		switch ((BuffType)m_info.m_buffType) {
		case BuffType.E_FIRE_BURN:
		case BuffType.E_HOT:
		case BuffType.E_DIE_NOW:
			DoDotOrHot();

			isDotOrHot = true;
			break;
		default:
			break;
		}

		return isDotOrHot;
    }

	/// <summary>
	/// BUFF作用
	/// </summary>
	protected virtual IEnumerator DoProc()
	{
		// Ticks once at once, then polls every frame; the first call's result decides which stop
		// rule applies.
		bool isDotOrHot = false;

		isDotOrHot = CheckOnDoDotOrHot();

		while (true) {
			// A new tick happens only when the global turn count has moved past the last one
			// handled and the turn has reached the fraction at which the buff started, so ticks
			// land at the same point of each turn.
			if (m_elapsedTurn < KKBattleTurnMgr.m_staTurnCount && m_startBuffTurnPercent <= KKBattleTurnMgr.m_staCurrTurnPercent) {
				m_elapsedTurn = KKBattleTurnMgr.m_staTurnCount;

				m_turnCount++;

				CheckOnDoDotOrHot();
			}
            //持续回合数 调整为 真实的 技能普攻持续次数，例如 持续Hot 3次，  就是主角中了Buff后自己普攻打三个回合，对方开场战斗自己战斗处于回合71显示buff，则自己第73回合结束后 这个isDotOrHot为true，停止运行
			// 而对方战斗测处于72回合显示Buff，则自己第74回合结束后 isDotOrHot为true，停止运行
            if (isDotOrHot) {
				// For tick types with m_oldTurn 71 and duration 3, the loop ends once the count
				// reaches 73; ticks at 71, 72 and 73 give three applications, because a turn's
				// tick runs before this check in the same pass.
				if (KKBattleTurnMgr.m_staTurnCount >= m_durationTurn + m_oldTurn - 1 && m_startBuffTurnPercent <= KKBattleTurnMgr.m_staCurrTurnPercent) {
                    break;
                }
            }
            // 持续刷新类BUFF （命中类）， 主角 中了Buff后自己 普攻打三个回合，对方开场战斗自己战斗处于回合71显示buff，则自己第73回合结束后运行这句 stopBuff方法,停止运行
            // 而对方战斗测处于72回合显示Buff，则自己第74回合结束后 停止运行
			else if (KKBattleTurnMgr.m_staTurnCount > m_durationTurn + m_oldTurn && m_startBuffTurnPercent <= KKBattleTurnMgr.m_staCurrTurnPercent) {
				break;
			}

			// Yields one frame between polls so the turn manager can advance.
			yield return null;
		}

		// Ending the loop finishes the buff the same way as TurnEnd does.
		Finished();
	}

	/// <summary>
	/// DOT持续伤害，HOT持续治疗
	/// </summary>
	private void DoDotOrHot()
	{
		// The owner applies the Info, whose m_buffValue SetInfo has already scaled for E_DOT.
		m_owner.BuffProc(m_info);
	}

	/// <summary>
	/// 去除所有效果
	/// </summary>
	public void RemoveBuffEffects()
	{
		// Destroys the tracked in-effects first, then strips each effect material from the
		// renderer, then spawns the out effect.
		for (int i = 0; i < m_effectGoList.Count; ++i) {
			Destroy(m_effectGoList[i]);
		}

		m_effectGoList.Clear();

		if (m_effectMatList.Count > 0) {
			for (int i = 0; i < m_effectMatList.Count; ++i) {
				for (int j = 0; j < m_srcSMR.materials.Length; ++j) {
					// Uses Contains rather than equality because Unity adds suffixes such as
					// "(Clone)" or "(Instance)" to names; only the first matching slot per effect
					// material is removed.
					if (m_srcSMR.materials[j].name.Contains(m_effectMatList[i].name)) {
						m_srcSMR.materials[j] = null;

						// Rebuilds the array without slot j, for example [body, glow] with j = 1
						// becomes [body], and assigns it back to the renderer.
						Material[] tempMaterials = new Material[m_srcSMR.materials.Length - 1];
						int index = 0;

						for (int k = 0; k < m_srcSMR.materials.Length; k ++) {
							if (k != j) {
								tempMaterials[index++] = m_srcSMR.materials[k];
							}
						}

						m_srcSMR.materials = tempMaterials;

						break;
					}
				}
			}
		}
		m_effectMatList.Clear();

		// 移除效果
		if (null != m_info.m_effectOut) {
			// The out effect is parented to this object, placed at the parsed offset unless
			// default rotation is requested, and handed to KKGOKillSelf.Create with 1 second.
			GameObject outEffect = GameObject.Instantiate(Resources.Load(m_info.m_effectOut.m_path)) as GameObject;
			outEffect.transform.parent = transform;

			if (!m_info.m_effectOut.m_useDefaultRotate) {
				outEffect.transform.localPosition = KKUtils.ParseVector3(m_info.m_effectOut.m_anchorOffset);
				outEffect.transform.eulerAngles = Vector3.zero;
				outEffect.transform.localRotation = Quaternion.identity;
			}

			outEffect.transform.localScale = Vector3.one;

			KKGOKillSelf.Create(outEffect, 1f);
		}

		// Clearing the out effect on this clone means a second call does not spawn it again and
		// the caller's Info is untouched.
		m_info.m_effectOut = null;
	}

	/// <summary>
	/// 结束并销毁。
	/// </summary>
	public void Finished()
	{
		// Effects are removed before the owner is told, and the component is destroyed last.
		// Object.Destroy is deferred, so OnDestroy and the stat revert run later in the frame.
		RemoveBuffEffects();

		m_owner.BuffFinished(m_info.m_buffType, m_info.m_id);
		Object.Destroy(this);
	}


    /// <summary>
    /// 设置属性
    /// </summary>
    /// <param name="info">Info.</param>
	public void SetInfo(KKCharacterEntity owner, Info info,KKCharacterEntity creator)
    {
		// Stores the owner and creator first, because the value adjustments below read them.
		m_owner = owner;
		m_creator = creator;
        // Cloning keeps later edits to m_info, such as the E_DOT scaling and clearing m_effectOut,
        // off the caller's Info.
        m_info = info.Clone();
        SetDuration();

		// E_DOT multiplies the value by the creator's current damage, so creator must be non-null
		// here; 0.2 with physical damage 150 gives 30.
		if (m_info.m_buffType == (int)BuffType.E_DOT) {
			if (m_info.m_isPhysical)
				m_info.m_buffValue *= creator.GetCurrPhysicalDamage(false);
			else
				m_info.m_buffValue *= creator.GetCurrMagicalDamage(false);
		} else if (m_info.m_buffType == (int)BuffType.E_INCREASE_HP) {
            // The HP-limit change is the truncated fraction of the default limit: 0.1 of 1000 adds
            // 100, and E_REDUCE_HP with 0.5 of 1000 gives -500.
            m_incHpLimitVal = (int)(m_owner.GetDefaultHpLimit() * m_info.m_buffValue);
            m_owner.UpdateHpLimit(m_incHpLimitVal);
		} else if (m_info.m_buffType == (int)BuffType.E_REDUCE_HP) {
            m_incHpLimitVal = -(int)(m_owner.GetDefaultHpLimit() * m_info.m_buffValue);
            m_owner.UpdateHpLimit(m_incHpLimitVal);
        } else if (m_info.m_buffType == (int)BuffType.E_SET_FULL_FURY) {
			// E_SET_FULL_FURY passes 1.0 to UpdateFury whatever the buff value is.
			m_owner.UpdateFury(1.0f);
		}

		m_buffValue = m_info.m_buffValue;


        // The value is truncated toward zero, so 1.9 moves one level and -1.5 moves -1; types that
        // are not levels still add to m_propertyValue but record E_NONE.
        SetProperty(m_info.m_buffType, (int)m_buffValue);
    }

	private void RestartBuff()
	{
		// Start path: keeps the Info set by SetInfo and only refreshes the timing, texts, effects
		// and shields.
		RestartBuff(null, null);
	}

	public void RestartBuff(Info info, KKCharacterEntity creator)
	{
		// Recorded before SetInfo, so DoProc's tick timing follows the latest restart.
		m_startBuffTurnPercent = KKBattleTurnMgr.m_staCurrTurnPercent;

        if (info != null) {
			// Passing an Info re-runs SetInfo with the current owner, which stacks another
			// SetProperty change on top of the earlier ones.
			SetInfo(m_owner, info, creator);
        }

		DoBufferStartAction();

        m_buffLv += (int)m_info.m_buffValue;
        ShowStartEffect();
        // Cancelling first means rapid restarts produce one dialog, 0.5 seconds after the last
        // one.
        CancelInvoke("ShowBuffText");
        Invoke("ShowBuffText", 0.5f);
		// Restarting moves the DoProc window to begin at the current turn; m_turnCount is not
		// reset here.
		m_oldTurn = KKBattleTurnMgr.m_staTurnCount;
        m_elapsedTurn = KKBattleTurnMgr.m_staTurnCount;

		// The shield is overwritten, not added, on each restart: 0.3 with default HP 2000 gives
		// 600.
		if (IsHpLimitAbsorbsShieldBuff()) {
			m_absorbsDamage = (int)(m_info.m_buffValue * m_owner.GetDefaultHp());
		}
		else if (IsPhysicalAtkAbsorbsShieldBuff()) {
			m_absorbsDamage = (int)(m_info.m_buffValue * m_owner.GetDefaultPhysicalDamage());
		}
		else if (IsMagicalAtkAbsorbsShieldBuff()) {
			m_absorbsDamage = (int)(m_info.m_buffValue * m_owner.GetDefaultMagicalDamage());
		}
	}

	public bool IsHpLimitAbsorbsShieldBuff()
	{
		return m_info.IsHpLimitAbsorbsShieldBuff();
	}
	
	public bool IsPhysicalAtkAbsorbsShieldBuff()
	{
		return m_info.IsPhysicalAtkAbsorbsShieldBuff();
	}
	
	public bool IsMagicalAtkAbsorbsShieldBuff()
	{
		return m_info.IsMagicalAtkAbsorbsShieldBuff();
	}

	/// <summary>
	/// Casts the stored int and uses the same list as the typed overload.
	/// </summary>
	public static bool IsDebuff(int type)
	{
		return IsDebuff((BuffType)type);
	}

	public static bool IsDebuff(BuffType type)
	{
		bool isDebuff = false;

		switch (type) {
		case BuffType.E_REDUCE_PHYSICAL_ATTACK:
		case BuffType.E_REDUCE_PHYSICAL_DEFEND:
		case BuffType.E_REDUCE_MAGICAL_ATTACK:
		case BuffType.E_REDUCE_MAGICAL_DEFEND:
		case BuffType.E_REDUCE_SPEED:
		case BuffType.E_REDUCE_DODGE_CHANCE:
		// This label is value 111008, shared with E_REDUCE_HIT_RATE; likewise E_INCREASE_HIT_RATE
		// below is 112008, E_HOT is 113002 and E_FIRE_BURN is 113001, so their aliases are matched
		// as well.
		case BuffType.E_INCREASE_CRITICAL_CHANCE:
		case BuffType.E_FIRE_BURN:
        case BuffType.E_HOT:
		case BuffType.E_IN_NUMB:
		case BuffType.E_IN_SLEEP:
        case BuffType.E_INCREASE_HIT_RATE:
		case BuffType.E_REDUCE_CRITICAL_DAMAGE:
		case BuffType.E_REDUCE_HP:
		case BuffType.E_IN_CHAOS:
		case BuffType.E_IN_SILENCE:
		case BuffType.E_IN_STUN:
			isDebuff = true;
			break;
		default:
			break;
		}

		return isDebuff;
	}

    /// <summary>
    /// Maps passive attribute codes 1–10 to increase types; any other code returns E_MAX.
    /// </summary>
    public static BuffType GetPassiveBuffType(int type)
    {
        BuffType passiveType = BuffType.E_MAX;

        switch (type) {
            case 1:
                passiveType = BuffType.E_INCREASE_PHYSICAL_ATTACK;
                break;
            case 2:
                passiveType = BuffType.E_INCREASE_MAGICAL_ATTACK;
                break;
            case 3:
                passiveType = BuffType.E_INCREASE_PHYSICAL_DEFEND;
                break;
            case 4:
                passiveType = BuffType.E_INCREASE_MAGICAL_DEFEND;
                break;
            case 5:
                passiveType = BuffType.E_INCREASE_HIT_RATE;
                break;
            case 6:
                passiveType = BuffType.E_INCREASE_DODGE_CHANCE;
                break;
            case 7:
                passiveType = BuffType.E_INCREASE_SPEED;
                break;
            case 8:
                passiveType = BuffType.E_INCREASE_CRITICAL_CHANCE;
                break;
            case 9:
                passiveType = BuffType.E_INCREASE_CRITICAL_DAMAGE;
                break;
            case 10:
                passiveType = BuffType.E_INCREASE_HP;
                break;
            default:
                break;
        }

        return passiveType;
    }

    /// <summary>
    /// The ten increase types; because of shared values, 111008 and 112008 also count here under
    /// their reduce names.
    /// </summary>
    public static bool IsCommonBuff(BuffType type)
    {
        bool isCommonBuffType = false;

        switch (type) {
            case BuffType.E_INCREASE_PHYSICAL_ATTACK:
            case BuffType.E_INCREASE_PHYSICAL_DEFEND:
            case BuffType.E_INCREASE_MAGICAL_ATTACK:
            case BuffType.E_INCREASE_MAGICAL_DEFEND:
            case BuffType.E_INCREASE_SPEED:
            case BuffType.E_INCREASE_DODGE_CHANCE:
            case BuffType.E_INCREASE_HIT_RATE:
            case BuffType.E_INCREASE_CRITICAL_CHANCE:
            case BuffType.E_INCREASE_CRITICAL_DAMAGE:
            case BuffType.E_INCREASE_HP:
                isCommonBuffType = true;
                break;
            default:
                break;
        }

        return isCommonBuffType;
    }

	/// <summary>
	/// Shares 111008 and 112008 with IsCommonBuff, so those two values return true from both.
	/// </summary>
	public static bool IsCommonDebuff(BuffType type)
	{
		bool isDebuff = false;

		switch (type) {
		case BuffType.E_REDUCE_PHYSICAL_ATTACK:
		case BuffType.E_REDUCE_PHYSICAL_DEFEND:
		case BuffType.E_REDUCE_MAGICAL_ATTACK:
		case BuffType.E_REDUCE_MAGICAL_DEFEND:
		case BuffType.E_REDUCE_SPEED:
		case BuffType.E_REDUCE_DODGE_CHANCE:
		case BuffType.E_INCREASE_CRITICAL_CHANCE:
         case BuffType.E_INCREASE_HIT_RATE:
		case BuffType.E_REDUCE_CRITICAL_DAMAGE:
		case BuffType.E_REDUCE_HP:
			isDebuff = true;
			break;
		default:
			break;
		}

		return isDebuff;
	}

	/// <summary>
	/// Stiff blocks the skill; every other type allows it. The base version leaves tips unchanged.
	/// </summary>
	public virtual bool DoBufferActionBeforeSkill(int skillid, ref string tips)
	{
		if (GetInfo().m_buffType == (int)BuffType.Stiff) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// The base versions of the hooks below do nothing or return true; TurnStart, TurnEnd,
	/// RestartBuff and OnDestroy call the round, start and destroy hooks.
	/// </summary>
	public virtual bool DoBufferActionSkilling(int skillid)
	{
		return true;
	}

	public virtual void DoBufferActionAfterSkill(int skillid)
	{
	}

	public virtual void DoBufferActionRoundStart(int currentround)
	{
	}

	public virtual void DoBufferActionRoundEnd(int currentround)
	{
	}

	public virtual void DoBufferActionBeHited(KKBullet bullet)
	{
	}

	public virtual void DoBufferStartAction()
	{

	}

	public virtual void DoBufferDestroyAction()
	{
	}

	/// <summary>
	/// 可以在别的脚本中作为监听发送
	/// </summary>
	public virtual void DoBufferPreMeesageHandle()
	{
	}

	/// <summary>
	/// Adds the value to the owner's level for the matching stat; decrease and increase types share
	/// a branch, so the direction comes from the value's sign.
	/// </summary>
	public void SetProperty(int buffertype, int value)
	{
		// Accumulates before the type check, so every call adds to what OnDestroy later subtracts.
		m_propertyValue += value;

		Property bufferProperty = Property.E_NONE;

		switch ((BuffType)buffertype) {
		case BuffType.DecreasePhysicalAtkLv:
		case BuffType.IncreasePhysicalAtkLv:
			bufferProperty = Property.E_ATTACK;

			m_owner.AttackLevel += value;
			break;
		case BuffType.DecreasePhysicalDefLv:
		case BuffType.IncreasePhysicalDefLv:
			bufferProperty = Property.E_DEFENSE;

			m_owner.DefenseLevel += value;
			break;
		case BuffType.DecreaseSpecialAtkLv:
		case BuffType.IncreaseSpecialAtkLv:
			bufferProperty = Property.E_SPE_ATTACK;

			m_owner.SpecAttackLevel += value;
			break;
		case BuffType.DecreaseSpecialDefLv:
		case BuffType.IncreaseSpecialDefLv:
			bufferProperty = Property.E_SPE_DEFENSE;

			m_owner.SpecDefenseLevel += value;
			break;
		case BuffType.DecreaseDodgeLv:
		case BuffType.IncreaseDodgeLv:
			bufferProperty = Property.E_DODGE_CHANCE;

			m_owner.EvasionLevelValue += value;
			break;
		case BuffType.DecreaseSpeedLv:
		case BuffType.IncreaseSpeedLv:
			bufferProperty = Property.E_SPEED;

			m_owner.SpeedLevel += value;
			break;
		case BuffType.DecreaseHitRateLv:
		case BuffType.IncreaseHitRateLv:
			bufferProperty = Property.E_HIT_RATE;

			m_owner.AccuracyLevelValue += value;
			break;
		case BuffType.DecreaseHitHeartLv:
		case BuffType.IncreaseHitHeartLv:
			bufferProperty = Property.E_HIT_HEART_RATE;

			m_owner.VitalLevel += value;
			break;
		default:
			break;
		}

		// Overwritten on each call, so the last type set decides which stat OnDestroy reverts.
		m_bufferProperty = bufferProperty;
    }

	/// <summary>
	/// 设置持续回合数（以回合数为基准，不以时间为基准）。
	/// </summary>
	public virtual void SetDuration()
	{
		// Called from SetInfo right after cloning; overrides can supply a different limit for
		// TurnEnd.
		m_durationTurn = GetInfo().m_durationTurn;
	}

	/// <summary>
	/// The five exception statuses plus Confused.
	/// </summary>
	public static bool IsSuperExceptionBuffer(BuffType type)
    {
        bool isSuperBuffType = false;

        switch (type) {
            case BuffType.Burn:
            case BuffType.Freeze:
            case BuffType.Paralysis:
            case BuffType.Poison:
            case BuffType.Sleep:
            case BuffType.Confused:
                isSuperBuffType = true;
                break;
        }

        return isSuperBuffType;
    }

    /// <summary>
    /// Burn, Freeze, Paralysis and Poison, that is, the exception statuses without Sleep.
    /// </summary>
    public static bool IsExceptionBufferNotSleep(BuffType type)
    {
        bool isSuperBuffType = false;

        switch (type) {
            case BuffType.Burn:
            case BuffType.Freeze:
            case BuffType.Paralysis:
            case BuffType.Poison:
                isSuperBuffType = true;
                break;
        }

        return isSuperBuffType;
    }

    public static bool IsExceptionBuffer(int type)
    {
        return IsExceptionBuffer((BuffType)type);
    }
    /// <summary>
    /// Burn, Freeze, Paralysis, Poison and Sleep; Start uses this for the sad emoji.
    /// </summary>
    public static bool IsExceptionBuffer(BuffType type)
    {
        bool isExceptionBuffType = false;

        switch (type) {
            case BuffType.Burn:
            case BuffType.Freeze:
            case BuffType.Paralysis:
            case BuffType.Poison:
            case BuffType.Sleep:
                isExceptionBuffType = true;
                break;
        }

        return isExceptionBuffType;
    }

    /// <summary>
    /// Takes the stored int; DecreaseSpecialAtkLv and DecreaseHitHeartLv are not in the list and
    /// return false.
    /// </summary>
    public static bool IsReduceAbilityBuffer(int buffertype)
    {
        switch (buffertype) {
            case (int)BuffType.DecreasePhysicalAtkLv:
            case (int)BuffType.DecreasePhysicalDefLv:
            case (int)BuffType.DecreaseSpeedLv:
            case (int)BuffType.DecreaseHitRateLv:
            case (int)BuffType.DecreaseSpecialDefLv:
            case (int)BuffType.DecreaseDodgeLv:
                return true;
        }

        return false;
    }

    /// <summary>
    /// 接力棒能带给下个玩家效果
    /// </summary>
    /// <returns></returns>
    public static bool CanPassToNextPlayerByBatonPass(BuffType type)
    {
        // Only the listed statuses return true; every other type returns false.
        switch(type)
        {
            case BuffType.Confused:
            case BuffType.Curse:
            case BuffType.GastroAcid:
            case BuffType.HealBlock:
            case BuffType.MindReader:
            case BuffType.LeechSeed:
            case BuffType.PerishSong:
            case BuffType.Embargo:
            case BuffType.Ingrain:
            case BuffType.AquaRing:
            case BuffType.MagnetRise:
            case BuffType.PowerTrick:
            case BuffType.FocusEnergy:
				return true;
                default:
                return false;
        }
	}

	/// <summary>
	/// Replaces the counter that TurnEnd compares with m_durationTurn; setting it to the duration
	/// makes the next turn end finish the buff.
	/// </summary>
	public void SetExistTurnCount(int count)
	{
		m_turnCount = count;
	}
}
