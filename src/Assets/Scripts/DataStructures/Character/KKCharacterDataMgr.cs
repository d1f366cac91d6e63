/*
 * Holds the client's character data: the cards the server sends, and the static tables loaded from
 * a local protobuf file. It answers lookups, progression and red-point checks, stat formulas and
 * NGUI display formatting over both. Server batches enter through SetPbCharacterList, which merges
 * them by server id and broadcasts Messenger events for updated and newly added cards. Fetter
 * (combine skill) data is merged the same way by group id, and new groups are queued as notices.
 * LoadLocalCharacterData must run before any table lookup, because three table lists start as null
 * and the others start empty. ClearServerData resets only server-derived state, so the next
 * batches count as first loads again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalDataProto;
using protocol;

/// <summary>
/// One shared instance is reached through SharedInstance, and the static helpers below also route
/// their table lookups through it.
/// </summary>
public class KKCharacterDataMgr {

	/// <summary>
	/// Used as the fetter intimacy threshold in IsFetterIntimacyFull. Level checks use the separate
	/// m_maxLv field.
	/// </summary>
	public const int CST_MAX_LV							= 100;
	/// <summary>
	/// Caps the strengthen loop in ImproveLvUp. A card whose strengthenLevel has reached this gets
	/// an empty ExpContext.
	/// </summary>
	public const int CST_MAX_IMPROVE_LV					= 5;
	/// <summary>
	/// CheckIfCanTransfer requires a card to hold exactly this many equipment entries.
	/// </summary>
	public const int CST_MAX_EQUIPMENT_AMOUNT			= 6;
	public const int CST_MAX_STAR_LV					= 7;
	public const int CST_MAX_QUALITY_LV					= 14;
	/// <summary>
	/// GetCharacterAbility compares against this value and the next one (12 and 13) as equipment
	/// effect type codes that mark skill-damage equipment.
	/// </summary>
	public const int CST_MAX_ATTR_AMOUNT				= 12;
	/// <summary>
	/// Number of entries GetPersonalAbilityList emits, one per PBCardAblityType value.
	/// </summary>
	public const int CST_MAX_BASE_ATTR					= 6;
	public const int CST_MAX_FORMATION_PM_AMOUNT		= 6;

	/// <summary>
	/// IsImprMat compares a table row's m_type against E_TYPE_IMPR_MAT. The sprite and text helpers
	/// map the other values.
	/// </summary>
	public enum AttrType
	{
		E_TYPE_PHYSICAL_ATK			= 1,//体魄
		E_TYPE_MAGICAL_ATK			= 2,//智力
		E_TYPE_DEFENCE				= 3,//防御
		E_TYPE_SPECIAL				= 4,//速度
		E_TYPE_IMPR_MAT				= 5,//进化材料
		E_MAX						= 6,
	}

	// 属性面板上的十二项属性（按显示顺序）
	public enum AttrName
	{
		E_HP,
		E_PHYSICAL_DMG,
		E_MAGICAL_DMG,
		E_PHYSICAL_DEF,
		E_MAGICAL_DEF,
		E_SPEED,
		E_CRITICAL_RATE,
		E_CRITICAL_DMG,
		E_PENETRATION,
		E_BLOCK,
		E_WEAKNESS_ATK,
		E_DODGE,
	}

	/// <summary>
	/// SetPetRareLabel switches on the raw table m_rare value against these numbers. GetPetRankList
	/// keeps cards whose rarity is 2 or more.
	/// </summary>
	public enum RareType
	{
		E_TYPE_SS			= 1,
		E_TYPE_S			= 2,
		E_TYPE_A			= 3,
		E_TYPE_B			= 4,
		E_TYPE_C			= 5,
		E_TYPE_MAX			= 6,
	}

	/// <summary>
	/// Card and table quality ints are cast to this enum in the name helpers. The red values (15 to
	/// 18) match no case there, so names keep their default look.
	/// </summary>
	public enum Quality
	{
		E_WHITE				= 1,//白
		E_GREEN				= 2,//绿
		E_GREEN_1			= 3,//绿+1
		E_BLUE				= 4,//蓝
		E_BLUE_1			= 5,//蓝+1
		E_BLUE_2			= 6,//蓝+2
		E_PURPLE			= 7,//紫
		E_PURPLE_1			= 8,//紫+1
		E_PURPLE_2			= 9,//紫+2
		E_PURPLE_3			= 10,//紫+3
		E_ORANGE			= 11,//橙
		E_ORANGE_1			= 12,//橙+1
		E_ORANGE_2			= 13,//橙+2
		E_ORANGE_3          = 14,//橙+3
		E_RED               = 15,//红
		E_RED_1				= 16,//红+1
		E_RED_2				= 17,//红+2
		E_RED_3				= 18,//红+3
		E_MAX				= 19,
	}

	public enum MainAttrType
	{
		E_TYPE_NONE			= 0,//无
		E_TYPE_LIFE				= 1,	//HP
		E_TYPE_PHYSICAL_ATK		= 2,	//PhysicalAttack
		E_TYPE_MAGICAL_ATK		= 3,	//MagicalAttack
		E_TYPE_PHYSICAL_DEF					= 4,	//PhysicalDefense
		E_TYPE_MAGICAL_DEF						= 5,	//MagicalDefense
		E_TYPE_SPEED					= 6,//速度
		E_MAX						= 7,
	}

	/// <summary>
	/// The numeric values are matched against protocol.Ability.type in the individual and hard
	/// ability lists. They must stay in step with what the server sends.
	/// </summary>
	public enum PBCardAblityType
	{
		E_HP							= 1,//HP
		E_PHYDMG				          = 2,	//PhysicalAttack
		E_PHYDEF					= 3,	//PhysicalDefense
		E_SPECIAL_DMG					= 4,	//MagicalAttack
		E_SPECIAL_DEF						= 5,	//MagicalDefense
		E_SPEED					= 6,//速度
	}

	public enum Characteristic
	{
		NONE = 0,
		Stench = 1,
		Drizzle = 2,
		SpeedBoost = 3, 
		BattleArmor = 4,
		Sturdy = 5,
		Damp = 6,
		Limber = 7,
		SandVeil = 8,
		Static = 9,
		VoltAbsorb = 10,
		WaterAbsorb = 11,
		Oblivious = 12,
		CloudNine = 13,
		Compoundeyes = 14,
		Insomnia = 15,
		ColorChange = 16,
		Immunity = 17,
		FlashFire = 18,
		ShieldDust = 19,
		OwnTempo = 20,
		SuctionCups = 21,
		Intimidate = 22,
		ShadowTag = 23,
		RoughSkin = 24,
		WonderGuard = 25,
		Levitate = 26,
		EffectSpore = 27,
		Synchronize = 28,
		ClearBody = 29,
		NaturalCure = 30,
		Lightningrod = 31,
		SereneGrace = 32,
		SwiftSwim = 33,
		Chlorophyll = 34,
		Illuminate = 35,
		Trace = 36,
		HugePower = 37,
		PoisonPoint = 38,
		InnerFocus = 39,
		MagmaArmor = 40,
		WaterVeil = 41,
		MagnetPull = 42,
		Soundproof = 43,
		RainDish = 44,
		SandStream = 45,
		Pressure = 46,
		ThickFat = 47,
		EarlyBird = 48,
		FlameBody = 49,
		RunAway = 50,
		KeenEye = 51,
		HyperCutter = 52,
		Pickup = 53,
		Truant = 54,
		Hustle = 55,
		CuteCharm = 56,
		Plus = 57,
		Minus = 58,
		Forecast = 59,
		StickyHold = 60,
		ShedSkin = 61,
		Guts = 62,
		MarvelScale = 63,
		LiquidOoze = 64,
		Overgrow = 65,
		Blaze = 66,
		Torrent = 67,
		Swarm = 68,
		RockHead = 69,
		Drought = 70,
		ArenaTrap = 71,
		VitalSpirit = 72,
		WhiteSmoke = 73,
		PurePower = 74,
		ShellArmor = 75,
		AirLock = 76,
		TangledFeet = 77,
		MotorDrive = 78,
		Rivalry = 79,
		Steadfast = 80,
		SnowCloak = 81,
		Gluttony = 82,
		AngerPoint = 83,
		Unburden = 84,
		Heatproof = 85,
		Simple = 86,
		DrySkin = 87,
		Download = 88,
		IronFist = 89,
		PoisonHeal = 90,
		Adaptability = 91,
		SkillLink = 92,
		Hydration = 93,
		SolarPower = 94,
		QuickFeet = 95,
		Normalize = 96,
		Sniper = 97,
		MagicGuard = 98,
		NoGuard = 99,
		Stall = 100,
		Technician = 101,
		LeafGuard = 102,
		Klutz = 103,
		MoldBreaker = 104,
		SuperLuck = 105,
		Aftermath = 106,
		Anticipation = 107,
		Forewarn = 108,
		Unaware = 109,
		TintedLens = 110,
		Filter = 111,
		SlowStart = 112,
		Scrappy = 113,
		StormDrain = 114,
		IceBody = 115,
		SolidRock = 116,
		SnowWarning = 117,
		HoneyGather = 118,
		Frisk = 119,
		Reckless = 120,
		Multitype = 121,
		FlowerGift = 122,
		BadDreams = 123,
		Pickpocket = 124,
		SheerForce = 125,
		Contrary = 126,
		Unnerve = 127,
		Defiant = 128,
		Defeatist = 129,
		CursedBody = 130,
		Healer = 131,
		FriendGuard = 132,
		WeakArmor = 133,
		HeavyMetal = 134,
		LightMetal = 135,
		Multiscale = 136,
		ToxicBoost = 137,
		FlareBoost = 138,
		Harvest = 139,
		Telepathy = 140,
		Moody = 141,
		Overcoat = 142,
		PoisonTouch = 143,
		Regenerator = 144,
		BigPecks = 145,
		SandRush = 146,
		WonderSkin = 147,
		Analytic = 148,
		Illusion = 149,
		Imposter = 150,
		Infiltrator = 151,
		Mummy = 152,
		Moxie = 153,
		Justified = 154,
		Rattled = 155,
		MagicBounce = 156,
		SapSipper = 157,
		Prankster = 158,
		SandForce = 159,
		IronBarbs = 160,
		ZenMode = 161,
		VictoryStar = 162,
		Turboblaze = 163,
		Teravolt = 164,
		AromaVeil = 165,
		FlowerVeil = 166,
		CheekPouch = 167,
		Protean = 168,
		FurCoat = 169,
		Magician = 170,
		Bulletproof = 171,
		Competitive = 172,
		StrongJaw = 173,
		Refrigerate = 174,
		SweetVeil = 175,
		StanceChange = 176,
		GaleWings = 177,
		MegaLauncher = 178,
		GrassPelt = 179,
		Symbiosis = 180,
		ToughClaw = 181,
		Pixilate = 182,
		Gooey = 183,
		Aerilate = 184,
		ParentalBond = 185,
		DarkAura = 186,
		FairyAura = 187,
		AuraBreak = 188,
		PrimordialSea = 189,
		DesolateLand = 190,
		DeltaStream = 191
	}


	private class ImprMatInfo
	{
		public LocalDataProto.KKLocalCharacterInfo m_info;
		public int amount;
	}

	/// <summary>
	/// Server cards keyed by the unique server id. cardId is the table row id, and several cards
	/// may share one cardId.
	/// </summary>
	private List<protocol.Card> m_pbCharacterList			= new List<protocol.Card>();
	/// <summary>
	/// Table lists are replaced wholesale by LoadCharacterInfo. Until then they are the empty lists
	/// created here.
	/// </summary>
	private List<LocalDataProto.KKLocalCharacterInfo> m_localCharacterList			= new List<LocalDataProto.KKLocalCharacterInfo>();
	private List<LocalDataProto.KKLocalEnemyInfo> m_localEnemyList	= new List<LocalDataProto.KKLocalEnemyInfo>();
	private List<LocalDataProto.KKLocalCharacterLvExp> m_lvExpInfoList	= new List<LocalDataProto.KKLocalCharacterLvExp>();
	private List<LocalDataProto.KKLocalCharacterUpgradeCond> m_characterUpgradeCondList	= new List<LocalDataProto.KKLocalCharacterUpgradeCond>();
	private List<LocalDataProto.KKLocalCharacterImproveCond> m_characterImproveCondList	= new List<LocalDataProto.KKLocalCharacterImproveCond>();
	private List<LocalDataProto.KKLocalCharacterStarUpgradeAbility> m_starUpgradeAbilityList	= new List<LocalDataProto.KKLocalCharacterStarUpgradeAbility>();

	private List<LocalDataProto.KKLocalPersonality> m_personalityList		= new List<LocalDataProto.KKLocalPersonality>();
	private List<LocalDataProto.KKLocalCharacterEvolutionCond> m_characterEvolutionList	= new List<LocalDataProto.KKLocalCharacterEvolutionCond>();
	private List<LocalDataProto.KKLocalCharacterUpgradeAblityList> m_upgradeAblityList	= new List<LocalDataProto.KKLocalCharacterUpgradeAblityList>();
	private List<LocalDataProto.KKLocalCharacterResetInfo> m_characterResetList = new List<LocalDataProto.KKLocalCharacterResetInfo>();

	private List<LocalDataProto.KKLocalCharacterGrowSkillInfo> m_characterGrowSkillList = new List<LocalDataProto.KKLocalCharacterGrowSkillInfo>();
	private List<LocalDataProto.KKLocalCharacterStudySkillInfo> m_characterStudySkillList = new List<LocalDataProto.KKLocalCharacterStudySkillInfo>();

	/// <summary>
	/// Merged by groupId in UpdateFetterIntimacyList. Each entry is the incoming server object
	/// itself.
	/// </summary>
	public List<CombineSkillInfo> m_fetterIntimacyList	= new List<CombineSkillInfo>();

	/// <summary>
	/// These three stay null until LoadCharacterInfo runs, so any lookup over them before loading
	/// throws NullReferenceException.
	/// </summary>
	private List<LocalDataProto.KKLocalCharacterStarCond> m_characterStarCondList = null;
	private List<LocalDataProto.KKLocalCharacterLotteryInfo> m_lotteryInfoList	= null;
	private List<LocalDataProto.KKLocalCharacterStarUpgradeCntx> m_starUpgradeCntxList = null;

	private bool m_hadLoadLocalData			= false;

	/// <summary>
	/// IsCharacterLvIsMax tests equality with this value, not greater-or-equal.
	/// </summary>
	public int m_maxLv						= 100;

	private static KKCharacterDataMgr m_self = null;

	/// <summary>
	/// Static flag raised by ProcessCharacterSummonList only after its first pass, so the
	/// characters that are summonable at startup do not count as new.
	/// </summary>
	public static bool m_staHaveNewSummonCharacter				= false;

	/// <summary>
	/// The first fetter batch after a reset is taken as the baseline and queues no notices.
	/// </summary>
	private bool m_isFirstFetterDataComing						= true;

	/// <summary>
	/// Filled by UpdateFetterIntimacyList with one entry per newly seen group.
	/// ClearFetterIntimacyList replaces it.
	/// </summary>
	public List<KKNewFetterComingInfo> m_newFetterComingList	= new List<KKNewFetterComingInfo>();

	private bool m_isFirstCheckSummonCharacter					= true;

	/// <summary>
	/// Table ids already reported as summonable, so ProcessCharacterSummonList adds each id only
	/// once.
	/// </summary>
	private List<int> m_canSummonList = new List<int>();

	public KKCharacterDataMgr(){
	}

	/// <summary>
	/// Creates the instance on the first call. Every later call returns the same object.
	/// </summary>
	public static KKCharacterDataMgr SharedInstance() {
		if(m_self == null) {
			m_self = new KKCharacterDataMgr();
		}
		return m_self;
	}

	/// <summary>
	/// Assigns a new list instead of clearing, so a list obtained earlier from GetPbCharacterList
	/// keeps its old contents. The next AddPbCard sees Count 0 and treats its batch as a first
	/// load.
	/// </summary>
	public void ClearPbCharacterList() {
		m_pbCharacterList = new List<protocol.Card> ();
	}

	/// <summary>
	/// Resets the first-batch flag so the next server batch is again absorbed silently as the
	/// baseline.
	/// </summary>
	public void ClearFetterIntimacyList() {
		m_fetterIntimacyList.Clear();
		m_isFirstFetterDataComing = true;
		m_newFetterComingList = new List<KKNewFetterComingInfo>();
	}

	/// <summary>
	/// Clears cards and fetters and re-arms the first summon check. The loaded tables are kept.
	/// </summary>
	public void ClearServerData() {
		this.ClearPbCharacterList();
		this.ClearFetterIntimacyList();
		m_isFirstCheckSummonCharacter = true;
	}

	/// <summary>
	/// Matches on the server id only, not on cardId.
	/// </summary>
	private bool CheckIfContainPbCard(protocol.Card card) {
		bool isContained = false;
		
		for(int i = 0; i < m_pbCharacterList.Count; i ++) {
			if(m_pbCharacterList[i].id == card.id) {
				return true;
			}
		}

		return isContained;
	}

	/// <summary>
	/// A batch arriving while the list is empty counts as the initial load and broadcasts nothing
	/// for new cards. Afterwards, unknown ids are appended and known ones are updated in place. For
	/// example, with three stored cards and a batch of two where one id is new, one card is added
	/// and one updated (which sends its own update event). Then CST_CHARACTER_NEW_COMING is
	/// broadcast once.
	/// </summary>
	private void AddPbCard(List<protocol.Card> pbList) {
		bool isNewCharaterComming = false;

		bool isFirstLoadServerInfo = false;

		if(m_pbCharacterList.Count == 0) {
			isFirstLoadServerInfo = true;
		}

		for(int i = 0; i < pbList.Count; i ++) {
			if(!this.CheckIfContainPbCard(pbList[i])) {
				m_pbCharacterList.Add(pbList[i]);

				isNewCharaterComming = true;
			}
			else {
				// Updating rather than replacing keeps any reference held elsewhere to the stored
				// Card valid.
				this.UpdatePbCard(pbList[i]);
			}
		}

		if(!isFirstLoadServerInfo && isNewCharaterComming) {
			Messenger.Broadcast(KKMacro.CST_CHARACTER_NEW_COMING);
		}
	}

	/// <summary>
	/// Copies the scalar fields and rebuilds every repeated list onto the stored instance, then
	/// broadcasts the stored instance. An id that is not stored is ignored with no broadcast.
	/// Fields not listed here, such as gender or robotRatio, keep their old stored values.
	/// </summary>
	private void UpdatePbCard(protocol.Card card) {
		for(int i = 0; i < m_pbCharacterList.Count; i ++) {
			if(m_pbCharacterList[i].id == card.id) {
				m_pbCharacterList[i].cardId = card.cardId;
				m_pbCharacterList[i].exp = card.exp;
				m_pbCharacterList[i].star = card.star;
				m_pbCharacterList[i].level = card.level;
				m_pbCharacterList[i].strengthenExp = card.strengthenExp;
				m_pbCharacterList[i].strengthenLevel = card.strengthenLevel;
				m_pbCharacterList[i].following = card.following;
				m_pbCharacterList[i].quality = card.quality;
				m_pbCharacterList[i].following = card.following;
				m_pbCharacterList[i].individualAbilityResetTimes = card.individualAbilityResetTimes;
				m_pbCharacterList[i].name = card.name;
				m_pbCharacterList[i].hp = card.hp;
				m_pbCharacterList[i].personalityId = card.personalityId;


				// Each list is cleared before refilling, so entries the server dropped also
				// disappear locally.
				m_pbCharacterList[i].individualAbility.Clear();
				for(int j = 0; j < card.individualAbility.Count; j ++) {
					m_pbCharacterList[i].individualAbility.Add(card.individualAbility[j]);
				}

				m_pbCharacterList[i].skills.Clear();
				for(int j = 0; j < card.skills.Count; j ++) {
					m_pbCharacterList[i].skills.Add(card.skills[j]);
				}

				m_pbCharacterList[i].hardAbility.Clear();
				for(int j = 0; j < card.hardAbility.Count; j ++) {
					m_pbCharacterList[i].hardAbility.Add(card.hardAbility[j]);
				}

				m_pbCharacterList[i].individualAbilitiesHistory.Clear();
				for(int j = 0; j < card.individualAbilitiesHistory.Count; j ++) {
					m_pbCharacterList[i].individualAbilitiesHistory.Add(card.individualAbilitiesHistory[j]);
				}

				m_pbCharacterList[i].equipments.Clear();
				for(int j = 0; j < card.equipments.Count; j ++) {
					m_pbCharacterList[i].equipments.Add(card.equipments[j]);
				}

				m_pbCharacterList[i].buff.Clear();
				for(int j = 0; j < card.buff.Count; j ++) {
					m_pbCharacterList[i].buff.Add( card.buff[j] );
				}

                Messenger.Broadcast<protocol.Card>(KKMacro.CST_CHARACTER_INFO_IS_UPDATED, m_pbCharacterList[i]);
                
				break;
			}
		}
	}

	/// <summary>
	/// Restores the stored card matching card.id to full HP, refills the pp of skills in use to the
	/// table maximum, and clears its buffs. Maximum HP is computed from the passed card's own
	/// level, star and quality. The passed card's cardId must have a table row, because
	/// GetCharacterAbility reads that row's ability info.
	/// </summary>
	public void SetPbCardRecover(protocol.Card card)
	{
		KKCharacterAbility ability = GetCharacterAbility(card, this.GetLocalCharacter(card.cardId));	
		for(int i = 0; i < m_pbCharacterList.Count; i ++) 
		{
			if(card.id == m_pbCharacterList[i].id) 
			{
				m_pbCharacterList[i].hp = ability.m_hp;	
				for( int j = 0; j < m_pbCharacterList[i].skills.Count; ++ j )
				{
					// Only skills flagged as in use are refilled. The other skills keep their pp.
					if( m_pbCharacterList[i].skills[j].@using == true )
					{
						LocalDataProto.KKLocalActiveSkillInfo localSkill = KKSkillDataMgr.SharedInstance ().GetActiveSkillInfo(m_pbCharacterList[i].skills[j].skillId);
						m_pbCharacterList[i].skills[j].pp = localSkill.m_ppVal;
					}
				}
				m_pbCharacterList[i].buff.Clear();
				break;
			}
		}
	}

	public void UpdatePbCharacterList(protocol.Card card) {
		this.UpdatePbCard(card);
	}

	/// <summary>
	/// List.Remove relies on the element type's Equals, so this removes the matching stored entry
	/// only when that comparison finds it. RemovePbCard(long) matches by server id instead.
	/// </summary>
	public void RemovePbCard(protocol.Card card) {
		m_pbCharacterList.Remove(card);
	}

	public void RemovePbCard(long id) {
		for(int i = 0; i < m_pbCharacterList.Count; i ++) {
			if(m_pbCharacterList[i].id == id) {
				m_pbCharacterList.RemoveAt(i);
				break;
			}
		}
	}

	public protocol.Card GetPbCard(long id) {
		for(int i = 0; i < m_pbCharacterList.Count; i ++) {
			if(m_pbCharacterList[i].id == id) {
				return m_pbCharacterList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first stored card with that table id, or null.
	/// </summary>
	public protocol.Card GetPbCardByPetId(int petId){
		protocol.Card result = m_pbCharacterList.Find((protocol.Card p) => {
			return p.cardId == petId;
		});
		return result;
	}

	public void SetPbCharacterList(List<protocol.Card> pbList) {
		AddPbCard(pbList);
	}

	/// <summary>
	/// Existing groups get their value and level overwritten. Unseen groups are appended and also
	/// collected for notices. For each new group after the first batch, a notice is built from the
	/// combine skill info, with one first and one second character taken from its candidate lists.
	/// </summary>
	public void UpdateFetterIntimacyList(protocol.CombineSkillInfosSC instance) {
		List<CombineSkillInfo> fetterList = new List<CombineSkillInfo>();

		for(int i = 0; i < instance.csinfos.Count; i ++) {
			bool isExisted = false;

			for(int j = 0; j < m_fetterIntimacyList.Count; j ++) {
				if(instance.csinfos[i].groupId == m_fetterIntimacyList[j].groupId) {
					m_fetterIntimacyList[j].value = instance.csinfos[i].value;
					m_fetterIntimacyList[j].level = instance.csinfos[i].level;
					isExisted = true;
					break;
				}
			}

			if(!isExisted) {
				m_fetterIntimacyList.Add( instance.csinfos[i] );
				fetterList.Add( instance.csinfos[i] );
			}
		}

		if(m_isFirstFetterDataComing) {
			m_isFirstFetterDataComing = false;
		}
		else {
			if(fetterList.Count > 0) {
				for(int i = 0; i < fetterList.Count; i ++) {
					KKNewFetterComingInfo newFetterInfo = new KKNewFetterComingInfo();
					newFetterInfo.m_skillInfo = KKSkillDataMgr.SharedInstance().GetCombineSkillInfoByGroupId(fetterList[i].groupId);

					// Scans the candidates from the end and stops at the first one for which
					// GetPbCharacter finds a card and a table row exists. If none qualifies,
					// m_firstCharacter stays null.
					for(int j = newFetterInfo.m_skillInfo.m_firstCharacterInfoList.Count - 1; j >= 0; j --) {
						protocol.Card card = KKCharacterDataMgr.SharedInstance().GetPbCharacter(newFetterInfo.m_skillInfo.m_firstCharacterInfoList[j].m_id);
						if(card != null) {
							newFetterInfo.m_firstCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(newFetterInfo.m_skillInfo.m_firstCharacterInfoList[j].m_id);
							if(newFetterInfo.m_firstCharacter != null) {
								break;
							}
						}
					}

					// Same backward scan for the second slot, which stays null when no candidate
					// qualifies.
					for(int j = newFetterInfo.m_skillInfo.m_secondCharacterInfoList.Count - 1; j >= 0; j --) {
						protocol.Card card = KKCharacterDataMgr.SharedInstance().GetPbCharacter(newFetterInfo.m_skillInfo.m_secondCharacterInfoList[j].m_id);
						if(card != null) {
							newFetterInfo.m_secondCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(newFetterInfo.m_skillInfo.m_secondCharacterInfoList[j].m_id);
							if(newFetterInfo.m_secondCharacter != null) {
								break;
							}
						}
					}

					m_newFetterComingList.Add(newFetterInfo);
				}
			}
		}
	}

	public List<CombineSkillInfo> GetFetterIntimacyList() {
		return m_fetterIntimacyList;
	}

	/// <summary>
	/// Returns false only when an entry for the group has a value below 100. A group with no entry
	/// yields true. For example, value 99 gives false and value 100 gives true.
	/// </summary>
	public bool IsFetterIntimacyFull(int groupId) {
		for(int i = 0; i < m_fetterIntimacyList.Count; i ++) {
			if(m_fetterIntimacyList[i].groupId == groupId) {
				if(m_fetterIntimacyList[i].value < KKCharacterDataMgr.CST_MAX_LV)
					return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Returns 0 for a group with no entry.
	/// </summary>
	public int GetFetterSkillLv(int groupId) {
		for(int i = 0; i < m_fetterIntimacyList.Count; i ++) {
			if(m_fetterIntimacyList[i].groupId == groupId) {
				return m_fetterIntimacyList[i].level;
			}
		}

		return 0;
	}

	public List<protocol.Card> GetPbCharacterList() {
		return this.m_pbCharacterList;
	}

	/// <summary>
	/// Deserializes the pets table file into one container and adopts each of its lists by
	/// reference. It also hands the exchange tables to KKCharacterExchangeData. Calling it again
	/// replaces every list.
	/// </summary>
	private void LoadCharacterInfo() {
		KKLocalCharacterList data = new KKLocalCharacterList();
		KKFileUtils.ReadPbFile<KKLocalCharacterList>("/Xml/RC2/pets.pb", data);

		m_localCharacterList = data.m_characterList;
		m_localEnemyList = data.m_enemyList;
		m_lvExpInfoList = data.m_lvExpList;
		m_characterUpgradeCondList = data.m_upgradeCondList;
		m_characterImproveCondList = data.m_improveCondList;
		m_characterStarCondList = data.m_starCondList;
		m_lotteryInfoList = data.m_lotteryList;
		m_starUpgradeCntxList = data.m_starUpgradeCntxList;
		m_starUpgradeAbilityList = data.m_starUpgradeAbilityList;
		this.m_personalityList = data.m_personalityList;
		this.m_characterEvolutionList = data.m_characterEvolutionList;
		this.m_upgradeAblityList = data.m_upgradeAblityList;
		this.m_characterResetList = data.m_characterResetList;
		this.m_characterGrowSkillList = data.m_characterGrowSkillList;
		this.m_characterStudySkillList = data.m_characterStudySkillList;

		KKCharacterExchangeData.GetInstance().m_exchangeCostDataList = data.m_staticExchangeConfigList;
		KKCharacterExchangeData.GetInstance().m_staticExchangeDataList = data.m_staticExchangeList;
	}

	/// <summary>
	/// Returns -2 when no row has the id. GetCharacterElement2 uses the same sentinel.
	/// </summary>
	public int GetCharacterElement1(int petId){
		for(int i = 0;i< m_localCharacterList.Count;++i)
		{
			if(m_localCharacterList[i].m_id == petId)
			{
				return m_localCharacterList[i].m_elementType1;
			}
		}
		return -2;
	}

	public int GetCharacterElement2(int petId){
		for(int i = 0;i< m_localCharacterList.Count;++i)
		{
			if(m_localCharacterList[i].m_id == petId)
			{
				return m_localCharacterList[i].m_elementType2;
			}
		}
		return -2;
	}

	/// <summary>
	/// Returns -1 when the pet is not in the table.
	/// </summary>
	public int GetEvolutionConditionId(int petId){
		for(int i = 0;i< m_localCharacterList.Count;++i)
		{
			if(petId == m_localCharacterList[i].m_id)
			{
				return m_localCharacterList[i].m_evolutionCond;
			}
		}
		return -1;
	}

	/// <summary>
	/// Two-step lookup: pet row, then evolution condition. An unknown pet gives -1, which then
	/// matches a condition row only if one has id -1.
	/// </summary>
	public int GetEvolutionNeedLv(int petId){
		int evolutionId = this.GetEvolutionConditionId(petId);
		for(int i = 0;i< m_characterEvolutionList.Count;++i)
		{
			if(evolutionId == m_characterEvolutionList[i].m_evolutionCondId)
			{
				return m_characterEvolutionList[i].m_needLv;
			}
		}
		return -1;
	}

	public List<KKLocalCharacterEvolutionCond.ExpendItem> GetEvolutionExpendItemList(int petId){
		int evolutionId = this.GetEvolutionConditionId(petId);
		for(int i = 0;i< m_characterEvolutionList.Count;++i)
		{
			if(evolutionId == m_characterEvolutionList[i].m_evolutionCondId)
			{
				return m_characterEvolutionList[i].m_expendItemList;
			}
		}
		return null;
	}

	public int GetCharacterUpgradeId(int petId){
		for(int i = 0;i< m_localCharacterList.Count;++i)
		{
			if(petId == m_localCharacterList[i].m_id)
			{
				return m_localCharacterList[i].m_upgradeCond;
			}
		}
		return -1;
	}

	/// <summary>
	/// Rows are keyed by the pair of condition id and quality level. The first row matching both
	/// wins, and null is returned otherwise.
	/// </summary>
	public List<KKLocalCharacterUpgradeCond.ExpendItem> GetCharacterUpgradeExpendList(int petId,int qualityLv){
		int upgradeId = this.GetCharacterUpgradeId(petId);
		for(int i = 0;i< m_characterUpgradeCondList.Count;++i)
		{
			if(m_characterUpgradeCondList[i].m_conditionId == upgradeId &&
			   m_characterUpgradeCondList[i].m_qualityLv == qualityLv)
			{
				return m_characterUpgradeCondList[i].m_itemList;
			}
		}
		return null;
	}

	public int GetCharacterUpgradeLv(int petId,int qualityLv)
	{
		int upgradeId = this.GetCharacterUpgradeId(petId);
		for(int i = 0;i< m_characterUpgradeCondList.Count;++i)
		{
			if(m_characterUpgradeCondList[i].m_conditionId == upgradeId &&
			   m_characterUpgradeCondList[i].m_qualityLv == qualityLv)
			{
				return m_characterUpgradeCondList[i].m_needLv;
			}
		}
		return -1;
	}

	/// <summary>
	/// Tiered lookup that assumes the rows are sorted by ascending m_resetTimes. With tiers 0, 3
	/// and 10: a count of 5 fails row 0 (5 is not below 3), then matches row 1 (3 ≤ 5 &lt; 10). A
	/// count of 12 is above the last tier and gets row 10's items. A count of 10 reaches the last
	/// row through the equality branch. A count below the first tier, or an empty table, gives
	/// null.
	/// </summary>
	public List<KKLocalCharacterResetInfo.ResetItem> GetResetItemList(int resetTimes)
	{
		for (int i = 0; i < m_characterResetList.Count; i++)
		{
			if (resetTimes > m_characterResetList[m_characterResetList.Count - 1].m_resetTimes)
			{
				return m_characterResetList[m_characterResetList.Count - 1].m_resetItemList;
			}
			else
			{
				if (resetTimes >= m_characterResetList[i].m_resetTimes && i + 1 < m_characterResetList.Count && resetTimes < m_characterResetList[i+1].m_resetTimes)
				{
					return m_characterResetList[i].m_resetItemList;
				}
				else
				{
					if (resetTimes == m_characterResetList[i].m_resetTimes)
					{
						return m_characterResetList[i].m_resetItemList;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the last row for any count at or above its threshold, and otherwise only an exact
	/// match. So a count between tiers gives null here, unlike GetResetItemList. The last element
	/// is read first, so an empty table throws ArgumentOutOfRangeException.
	/// </summary>
	public KKLocalCharacterResetInfo GetResetItemListInfo(int resetTimes)
	{
		if (resetTimes >= m_characterResetList[m_characterResetList.Count - 1].m_resetTimes)
		{
			return m_characterResetList[m_characterResetList.Count - 1];
		}
		else
		{
			for (int i = 0; i < m_characterResetList.Count; i++)
			{
				if (resetTimes == m_characterResetList[i].m_resetTimes)
				{
					return m_characterResetList[i];
				}
			}
		}

		return null;
	}

	public int GetCharacterUpgradeStarId(int petId){
		for(int i = 0;i< m_localCharacterList.Count;++i)
		{
			if(petId == m_localCharacterList[i].m_id)
			{
				return m_localCharacterList[i].m_starCond;
			}
		}
		return -1;
	}


	/// <summary>
	/// Quality-level row whose rates GetCharacterAbility adds into every stat. Null when no row has
	/// that quality.
	/// </summary>
	public KKLocalCharacterUpgradeAblityList GetUpgardeAblity(int quality)
	{
		for(int i = 0;i<m_upgradeAblityList.Count;++i)
		{
			if(m_upgradeAblityList[i].m_qualityLv == quality)
			{
				return m_upgradeAblityList[i];
			}
		}
		return null;
	}

	public KKLocalPersonality GetPersonalityInfo(int id){
		
		for(int i = 0;i < m_personalityList.Count;++i)
		{
			if(id == m_personalityList[i].m_personalityId)
			{
				return m_personalityList[i];
			}
		}
		return null;
	}

	//获取需要显示的性格
	public List<KKCharacterItemData> GetCharacterItemList(protocol.Card cardInfo)
	{
		List<KKCharacterItemData> resultList = new List<KKCharacterItemData>();
		LocalDataProto.KKLocalPersonality personality = this.GetPersonalityInfo(cardInfo.personalityId);

		if (personality != null)
		{
			if (personality.m_hp > 1 || personality.m_hp < 1)
			{
				KKCharacterItemData itemData = new KKCharacterItemData();
				itemData.m_personAbility = Localization.Get("PERSON_1");
				itemData.m_num = personality.m_hp;
				resultList.Add(itemData);
			}

			if (personality.m_phyDmg > 1 || personality.m_phyDmg < 1)
			{
				KKCharacterItemData itemData = new KKCharacterItemData();
				itemData.m_personAbility = Localization.Get("PERSON_2");
				itemData.m_num = personality.m_phyDmg;
				resultList.Add(itemData);
			}

			if (personality.m_phyDef > 1 || personality.m_phyDef < 1)
			{
				KKCharacterItemData itemData = new KKCharacterItemData();
				itemData.m_personAbility = Localization.Get("PERSON_3");
				itemData.m_num = personality.m_phyDef;
				resultList.Add(itemData);
			}

			if (personality.m_specialDmg > 1 || personality.m_specialDmg < 1)
			{
				KKCharacterItemData itemData = new KKCharacterItemData();
				itemData.m_personAbility = Localization.Get("PERSON_4");
				itemData.m_num = personality.m_specialDmg;
				resultList.Add(itemData);
			}

			if (personality.m_specialDef > 1 || personality.m_specialDef < 1)
			{
				KKCharacterItemData itemData = new KKCharacterItemData();
				itemData.m_personAbility = Localization.Get("PERSON_5");
				itemData.m_num = personality.m_specialDef;
				resultList.Add(itemData);
			}

			if (personality.m_speed > 1 || personality.m_speed < 1)
			{
				KKCharacterItemData itemData = new KKCharacterItemData();
				itemData.m_personAbility = Localization.Get("PERSON_6");
				itemData.m_num = personality.m_speed;
				resultList.Add(itemData);
			}
		}

		return resultList;
	}

	//获取成长技能
	public List<LocalDataProto.KKLocalCharacterGrowSkillInfo> GetGrowSkillList(int growId)
	{
		List<LocalDataProto.KKLocalCharacterGrowSkillInfo> skillList 
			= new List<LocalDataProto.KKLocalCharacterGrowSkillInfo>();
		for (int i = 0; i < m_characterGrowSkillList.Count; i++)
		{
			if (m_characterGrowSkillList[i].m_growSkillId == growId)
			{
				skillList.Add(m_characterGrowSkillList[i]);
			}
		}

		return skillList;
	}

	//获取学习技能
	public List<LocalDataProto.KKLocalCharacterStudySkillInfo> GetStudySkillList(int studyId)
	{
		List<LocalDataProto.KKLocalCharacterStudySkillInfo> skillList 
			= new List<LocalDataProto.KKLocalCharacterStudySkillInfo>();
		for (int i = 0; i < m_characterStudySkillList.Count; i++)
		{
			if (m_characterStudySkillList[i].m_studySkillId == studyId)
			{
				skillList.Add(m_characterStudySkillList[i]);
			}
		}

		return skillList;
	}

	/// <summary>
	/// Rows still locked: demand level strictly above the card level. GetUnLockGrowSkillList
	/// returns the complement.
	/// </summary>
	public List<LocalDataProto.KKLocalCharacterGrowSkillInfo> GetLockGrowSkillList(int growId, int cardLv)
	{
		List<LocalDataProto.KKLocalCharacterGrowSkillInfo> skillList 
			= new List<LocalDataProto.KKLocalCharacterGrowSkillInfo>();
		for (int i = 0; i < m_characterGrowSkillList.Count; i++)
		{
			if (m_characterGrowSkillList[i].m_growSkillId == growId && m_characterGrowSkillList[i].m_demandLevel > cardLv)
			{
				skillList.Add(m_characterGrowSkillList[i]);
			}
		}

		return skillList;
	}

	public List<LocalDataProto.KKLocalCharacterGrowSkillInfo> GetUnLockGrowSkillList(int growId, int cardLv)
	{
		List<LocalDataProto.KKLocalCharacterGrowSkillInfo> skillList 
			= new List<LocalDataProto.KKLocalCharacterGrowSkillInfo>();
		for (int i = 0; i < m_characterGrowSkillList.Count; i++)
		{
			if (m_characterGrowSkillList[i].m_growSkillId == growId && m_characterGrowSkillList[i].m_demandLevel <= cardLv)
			{
				skillList.Add(m_characterGrowSkillList[i]);
			}
		}

		return skillList;
	}

	/// <summary>
	/// Rows newly unlocked by a level-up, with demand level in the range (oldLv, card.level]. For
	/// example, from level 9 to 12, demand levels 10, 11 and 12 are included and 9 is not. The
	/// card's cardId must have a table row.
	/// </summary>
	public List<LocalDataProto.KKLocalCharacterGrowSkillInfo> GetUnLockCardLevelUpSkillList(int oldLv, protocol.Card card)
	{
		int growid = this.GetLocalCharacter(card.cardId).m_growSkillReference;

		List<LocalDataProto.KKLocalCharacterGrowSkillInfo> skillList 
		= new List<LocalDataProto.KKLocalCharacterGrowSkillInfo>();
		for (int i = 0; i < m_characterGrowSkillList.Count; i++)
		{
			if (m_characterGrowSkillList[i].m_growSkillId == growid && m_characterGrowSkillList[i].m_demandLevel > oldLv
			    && m_characterGrowSkillList[i].m_demandLevel <= card.level)
			{
				skillList.Add(m_characterGrowSkillList[i]);
			}
		}
		
		return skillList;
	}

	public List<LocalDataProto.KKLocalCharacterStudySkillInfo> GetStudySkillList(int studyId, int cardLv)
	{
		List<LocalDataProto.KKLocalCharacterStudySkillInfo> skillList 
		= new List<LocalDataProto.KKLocalCharacterStudySkillInfo>();
		for (int i = 0; i < m_characterStudySkillList.Count; i++)
		{
			if (m_characterStudySkillList[i].m_studySkillId == studyId && cardLv >= m_characterStudySkillList[i].m_demandLevel)
			{
				skillList.Add(m_characterStudySkillList[i]);
			}
		}
		
		return skillList;
	}

	//获取同一系的三只宠物id
	public List<int> GetPetModeNameList(int cardId)
	{
		List<int> sameSetList = new List<int>();

		for (int i = 0; i < m_localCharacterList.Count; i++)
		{
			//判断对应的宠物属于在排第一的宠物
			if (m_localCharacterList[0].m_id == cardId)
			{
				sameSetList.Add(cardId);
				sameSetList.Add(m_localCharacterList[i].m_superiorId);
				sameSetList.Add(m_localCharacterList[i+1].m_superiorId);
				break;
			}
			else if(m_localCharacterList[1].m_id == cardId)
			{
				sameSetList.Add(m_localCharacterList[0].m_id);
				sameSetList.Add(cardId);
				sameSetList.Add(m_localCharacterList[2].m_id);
				break;
			}
			else if (m_localCharacterList[2].m_id == cardId)
			{
				sameSetList.Add(m_localCharacterList[0].m_id);
				sameSetList.Add(m_localCharacterList[1].m_id);
				sameSetList.Add(cardId);
				break;
			}
			else
			{
				if (i > 0)
				{
					// The previous row ends a line, so cardId is a first stage. Its later stages
					// are taken from the superior ids.
					if (m_localCharacterList[i - 1].m_superiorId == 0 
					    && m_localCharacterList[i].m_id == cardId)
					{
						sameSetList.Add(cardId);
						if (m_localCharacterList[i].m_superiorId != 0)
						{
							sameSetList.Add(m_localCharacterList[i].m_superiorId);
						}
						else
						{
							break;
						}
						
						if (m_localCharacterList[i + 1].m_superiorId == 0)
						{
							break;
						}
						else
						{
							sameSetList.Add(m_localCharacterList[i+1].m_superiorId);
							break;
						}
					}
					else if (m_localCharacterList[i - 1].m_superiorId != 0 && m_localCharacterList[i].m_id == cardId)
					{
						if (m_localCharacterList[i - 2].m_superiorId != 0)
						{
							sameSetList.Add(m_localCharacterList[i-2].m_id);
						}

						if (m_localCharacterList[i - 1].m_superiorId != 0)
						{
							sameSetList.Add(m_localCharacterList[i-1].m_id);
						}
						else
						{
							break;
						}

						sameSetList.Add(cardId);

						if (m_localCharacterList[i].m_superiorId != 0)
						{
							sameSetList.Add(m_localCharacterList[i].m_superiorId);
						}
						break;
					}
					else if (m_localCharacterList[i].m_id == cardId 
					         && m_localCharacterList[i].m_superiorId == 0 
					         && m_localCharacterList[i-1].m_superiorId == cardId)
					{
						if (m_localCharacterList[i - 2].m_superiorId != 0)
						{
							sameSetList.Add(m_localCharacterList[i-2].m_id);
						}
						else
						{
							break;
						}

						if (m_localCharacterList[i - 1].m_superiorId != 0)
						{
							sameSetList.Add(m_localCharacterList[i-1].m_id);
						}
						else
						{
							break;
						}
						
						sameSetList.Add(cardId);

						break;
					}
					else if (m_localCharacterList[i].m_id == cardId && m_localCharacterList[i].m_superiorId == 0)
					{
						sameSetList.Add(cardId);
						break;
					}
				}
			}
		}

		return sameSetList;
	}

	/// <summary>
	/// Returns a new list holding only in-use skills, sorted by ascending order. The input list is
	/// untouched. List.Sort is not stable, so skills with equal order may come back in either
	/// order.
	/// </summary>
	public static List<protocol.Skill> SortSkill(List<protocol.Skill> skillList)
	{
		List<protocol.Skill> usingList = new List<protocol.Skill>();
		
		for (int i = 0; i < skillList.Count; i++)
		{
			if (skillList[i].@using)
			{
				usingList.Add(skillList[i]);
			}
		}

		Comparison<protocol.Skill> comparison = delegate(protocol.Skill x, protocol.Skill y) {
			if (x.order == y.order)
				return 0;
			else
				return (x.order < y.order) ? -1 : 1;
		};

		usingList.Sort(comparison);
		return usingList;
	}

	/// <summary>
	/// Looks up each card's table row through the server-id overload and keeps cards whose rarity
	/// is 2 or more.
	/// </summary>
	public List<protocol.Card> GetPetRankList()
	{
		List<protocol.Card> pbList = new List<protocol.Card>();
		
		for (int i = 0; i < m_pbCharacterList.Count; i++)
		{
			KKLocalCharacterInfo local = this.GetLocalCharacter(m_pbCharacterList[i].id);
			if (local.m_rare >= 2)
			{
				pbList.Add(m_pbCharacterList[i]);
			}
		}

		return pbList;
	}

	/// <summary>
	/// Equipment at position 1. Position 2 is read by GetCharacterEquipmentItemInfo, which feeds
	/// the damage multiplier in GetCharacterAbility.
	/// </summary>
	public static KKLocalItemInfo GetCardTakeExpendItemInfo(protocol.Card card)
	{
		for (int i = 0; i < card.equipments.Count; i++) {
			if (card.equipments[i].pos == 1) {
				return KKItemDataMgr.SharedInstance ().GetLocalItemInfo (card.equipments [i].itemId);
			}
		}
		
		return null;
	}

	public static KKLocalItemInfo GetCharacterEquipmentItemInfo(protocol.Card card)
	{
		for (int i = 0;i < card.equipments.Count; i ++) {
			if(card.equipments[i].pos == 2) {
				return KKItemDataMgr.SharedInstance().GetLocalItemInfo(card.equipments[i].itemId);
			}
		}

		return null;
	}

    /// <summary>
    /// Walks the cards in order and stops at the first one with HP below its computed maximum, any
    /// buff, or a skill below full pp. It returns true only when the last card passes the full
    /// check. An empty list gives false.
    /// </summary>
    public bool IsPveStateMax(List<protocol.Card> cardList)
    {
        for (int i = 0; i < cardList.Count; ++i)
        {
            LocalDataProto.KKLocalCharacterInfo local = this.GetLocalCharacter(cardList[i].id);
            KKCharacterAbility ability = GetCharacterAbility(cardList[i], local);
            if (cardList[i].hp == ability.m_hp
                && cardList[i].buff.Count == 0
                && this.IsSkillPPMax(cardList[i])
                && i == cardList.Count - 1)
            {
                return true;
            }
            else
            {
                if (cardList[i].hp < ability.m_hp
                    || cardList[i].buff.Count != 0
                    || this.IsSkillPPMax(cardList[i]) == false)
                {
                    return false;
                }
            }
        }
        return false;
    }
    //检查当前的出战队列的宠物是否HP和pp满值
    public bool IsPveStateMax()
    {
        // Reads m_heroList by keys 1 through Count and keeps only ids greater than 0. An empty
        // team returns false without calling the list overload.
        KKTeamsData.TeamInfo teamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
        List<protocol.Card> cardList = new List<Card>();
        for (int j = 0; j < teamInfo.m_heroList.Count; j++)
        {
            long serId = teamInfo.m_heroList[j + 1];
            if (serId > 0)
            {
                cardList.Add(SharedInstance().GetPbCharacter(serId));
            }
        }
        if (cardList.Count > 0 && IsPveStateMax(cardList))
        {
            return true;
        }
        return false;
    }
	//检查该宠物寿命满值
	public bool IsSkillPPMax(protocol.Card card)
	{
		List<protocol.Skill> usingList = SortSkill(card.skills);
		
		for (int i = 0; i < usingList.Count; i++)
		{
			LocalDataProto.KKLocalActiveSkillInfo local = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(usingList[i].skillId);
			if (usingList[i].pp == local.m_ppVal && i == usingList.Count - 1)
			{
				return true;
			}
			else
			{
				if (usingList[i].pp < local.m_ppVal)
				{
					return false;
				}
			}
		}
		return false;
	}
	//获取宠物恢复剩余次数
	public int GetRemainPetRecoverTimes()
	{
		int remainTimes = 0;

		int vipLv = KKVipLocalDataMgr.GetInstance().VipPrivilegeId(KKPlayer.sharedInstance().GetVipLv());
		int vipRecoverTimes = KKVipLocalDataMgr.GetInstance().GetPmRecoveryTimes(KKPlayer.sharedInstance().GetVipLv());
		int num = KKVipLocalDataMgr.GetInstance().RefreshNum(vipLv, 13);
		
		remainTimes = vipRecoverTimes - KKCharacterRecoverData.GetInstance().m_useRecoverTimes;

		return remainTimes;
	}

	/// <summary>
	/// Must be called before any table lookup in this class.
	/// </summary>
	public void LoadLocalCharacterData() {
		this.LoadCharacterInfo();
		m_hadLoadLocalData = true;
	}

	public KKLocalCharacterStarUpgradeCntx GetStarUpgradeCntx(int upgradeId) {
		for(int i = 0; i < m_starUpgradeCntxList.Count; i ++) {
			if(m_starUpgradeCntxList[i].m_upgradeId == upgradeId) {
				return m_starUpgradeCntxList[i];
			}
		}
		return null;
	}

	public KKLocalCharacterStarUpgradeAbility GetStarUpgradeAbility(int upgradeId,int starLv) {
		return null;
	}

	/// <summary>
	/// GetCharacterAbility passes the card's star level as abilityId, so the rows' m_id values must
	/// equal star levels.
	/// </summary>
	public KKLocalCharacterStarUpgradeAbility GetStarUpgardeAbility(int abilityId)
	{
		for (int i = 0; i < m_starUpgradeAbilityList.Count; i++)
		{
			if(m_starUpgradeAbilityList[i].m_id == abilityId)
			{
				return m_starUpgradeAbilityList[i];
			}
		}
		return null;
	}

	public KKLocalCharacterStarUpgradeAbility GetStarNextLvUpAbility(int upgradeId,int currStarLv) {
		return null;
	}

	public List<LocalDataProto.KKLocalCharacterLotteryInfo> GetLotteryList() {
		return m_lotteryInfoList;
	}

	// 根据服务器的ID获取protocol信息
	public protocol.Card GetPbCharacter(long serId) {
		for(int i = 0; i < m_pbCharacterList.Count; i ++) {
			if(m_pbCharacterList[i].id == serId) {
				return m_pbCharacterList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first card of that table id. Other copies with the same cardId are reached
	/// through GetPbCardList.
	/// </summary>
	public protocol.Card GetPbCharacter(int cardId) {
		for(int i = 0; i < m_pbCharacterList.Count; i ++) {
			if(m_pbCharacterList[i].cardId == cardId) {
				return m_pbCharacterList[i];
			}
		}
		
		return null;
	}

	/// <summary>
	/// Counts owned copies of one table id, for example 2 when two cards share cardId 1001.
	/// </summary>
	public int GetPbCharacterAmount(int cardId) {
		int amount = 0;
		for(int i = 0; i < m_pbCharacterList.Count; i ++) {
			if(m_pbCharacterList[i].cardId == cardId) {
				amount += 1;
			}
		}

		return amount;
	}

	public List<protocol.Card> GetPbCardList(int cardId)
	{
		List<protocol.Card> resultList = new List<Card>();
		for(int i = 0; i < m_pbCharacterList.Count; i ++) {
			if(cardId == m_pbCharacterList[i].cardId) {
				resultList.Add(m_pbCharacterList[i]);
			}
		}
		
		return resultList;
	}

	public LocalDataProto.KKLocalCharacterInfo GetLocalCharacter(int cardId) {
		for(int i = 0; i < m_localCharacterList.Count; i ++) {
			if(cardId == m_localCharacterList[i].m_id) {
				return m_localCharacterList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Resolves the server id to its card, then to that card's table row. Null when either step
	/// misses.
	/// </summary>
	public LocalDataProto.KKLocalCharacterInfo GetLocalCharacter(long serId) {
		protocol.Card pbCharacter = this.GetPbCharacter(serId);
		if(pbCharacter != null) {
			for(int i = 0; i < m_localCharacterList.Count; i ++) {
				if(pbCharacter.cardId == m_localCharacterList[i].m_id) {
					return m_localCharacterList[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Compares with modelName.Equals, so a null argument throws NullReferenceException.
	/// </summary>
	public LocalDataProto.KKLocalCharacterInfo GetLocalCharacter(string modelName) {
		for(int i = 0; i < m_localCharacterList.Count; i ++) {
			if(modelName.Equals(m_localCharacterList[i].m_modelName)) {
				return m_localCharacterList[i];
			}
		}
		
		return null;
	}

	//传入训练前的LocalCharacterInfo（t0级的宠物），返回其最高等级LocalCharacterInfo
	public LocalDataProto.KKLocalCharacterInfo GetLocalHighestCharacter(LocalDataProto.KKLocalCharacterInfo info) {
		if (info.m_superiorId > 0) {
			int targetId = info.m_superiorId;
			while(true) {
				LocalDataProto.KKLocalCharacterInfo tempInfo = this.GetLocalCharacter(targetId);
				if (tempInfo.m_superiorId == 0) {
					return tempInfo;
				} else {
					targetId = tempInfo.m_superiorId;
				}
			}
		} else {
			return info;
		}
	}

	public List<LocalDataProto.KKLocalCharacterInfo> GetLocalCharacterList() {
		return m_localCharacterList;
	}

	public string GetLocalCharacterModelName(int cardId) {
		LocalDataProto.KKLocalCharacterInfo info = this.GetLocalCharacter (cardId);
		if (info != null) {
			return info.m_modelName;
		}
		
		return string.Empty;
	}

	public string GetLocalCharacterModelName(long serId) {
		LocalDataProto.KKLocalCharacterInfo info = this.GetLocalCharacter (serId);
		if (info != null) {
			return info.m_modelName;
		}
		
		return string.Empty;
	}

	public LocalDataProto.KKLocalEnemyInfo GetLocalEnemyInfo(int enemyId) {
		for(int i = 0; i < m_localEnemyList.Count; i ++) {
			if(m_localEnemyList[i].m_id == enemyId) {
				return m_localEnemyList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Only enemy rows of type 2 are considered.
	/// </summary>
	public List<int> GetEnemyIdByPetId(int petId) { 
		List<int> enemyIdList = new List<int> ();
		for(int i = 0;i < m_localEnemyList.Count;i ++) {
			if(m_localEnemyList[i].m_type != 2) {
				continue;
			}
			
			if(m_localEnemyList[i].m_petId == petId) {
				enemyIdList.Add (m_localEnemyList[i].m_id);
			}
		}
		return enemyIdList;
	}

	/// <summary>
	/// Exp needed to finish level lv, or -1 when the level has no row.
	/// </summary>
	public int GetCurrLvNeedExp(int lv) {
		for(int i = 0; i < m_lvExpInfoList.Count; i ++) {
			if(m_lvExpInfoList[i].m_lv == lv) {
				return m_lvExpInfoList[i].m_needExp;
			}
		}

		return -1;
	}

	public KKLocalCharacterImproveCond GetImproveCondition(int condId) {
		for(int i = 0; i < m_characterImproveCondList.Count; i ++) {
			if(m_characterImproveCondList[i].m_conditionId == condId) {
				return m_characterImproveCondList[i];
			}
		}

		return null;
	}

	public KKLocalCharacterStarCond GetStarCondition(int condId) {
		for(int i = 0; i < m_characterStarCondList.Count; i ++) {
			if(m_characterStarCondList[i].m_conditionId == condId) {
				return m_characterStarCondList[i];
			}
		}
		return null;
	}

	public float LevelUp (long serId, int exp)
	{
		protocol.Card pbCharacter = this.GetPbCharacter (serId);

		return this.LevelUp (pbCharacter, exp);
	}

	/// <summary>
	/// Adds exp to the card in place and returns the gain in fractional levels, with levels capped
	/// at the player level. Example: level 5 with 30 of 100 exp, need(6)=150, player level 10, add
	/// 200. That fills level 5 (70 used, level 6, 130 left), then 130 &lt; 150 stops with exp 130.
	/// The result is 6 + 130/150 − 5.3 ≈ 1.57.
	/// </summary>
	public float LevelUp(protocol.Card pbCharacter, int exp) {
		int currLv = pbCharacter.level;
		float currPercent = (float)pbCharacter.exp / (float)this.GetCurrLvNeedExp (currLv);
	
		float percent = 0;
	
		//玩家等级
		int playerLvl = KKPlayer.sharedInstance ().GetLv ();
	
		float sumLv = currLv + currPercent;
	
		// A card already above the player level gains nothing, though the return value is still
		// computed.
		if(currLv <= playerLvl) 
		{
			int expClone = exp;
			int time = 0;
			do {
				
				int nextLvlUpgradExp = this.GetCurrLvNeedExp(currLv);
				
				int needExp = nextLvlUpgradExp - pbCharacter.exp;
				
				if(expClone < needExp) {
					pbCharacter.exp += expClone;
					break;
				} else {
					expClone -= needExp;
					currLv += 1;
					// When the next level would pass the player level, exp is pinned at the full
					// need of the current level and the remaining exp is discarded. For example,
					// at level 10 equal to the player level with need 200, adding 500 leaves level
					// 10 with exp 200 and returns 1.0.
					if(currLv <= playerLvl)
					{
						pbCharacter.level = currLv;
						pbCharacter.exp = 0;
					}
					else
					{
						pbCharacter.exp = nextLvlUpgradExp;
						if(currLv > playerLvl)
						{
							currLv = playerLvl;
						}
						break;
					}
				}
				
				time ++;
				
			} while (currLv <= playerLvl);
		}
		
		
		// currLv was capped above, so in the pinned case this divisor is the need of the player's
		// level.
		percent = pbCharacter.level + (float)pbCharacter.exp / (float)this.GetCurrLvNeedExp (currLv) - sumLv;
		
		return percent;
	}

	/// <summary>
	/// Exact equality with m_maxLv, so a level above it reports false.
	/// </summary>
	public bool IsCharacterLvIsMax(protocol.Card cardInfo)
	{
		if (cardInfo.level == m_maxLv)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same as ImproveLvUp with write-back turned off, so the card is not changed.
	/// </summary>
	public KKCharacterDataMgr.ExpContext SimuImproveLvUp(protocol.Card pbCharacter, int exp)
	{
		//模拟计算，不会产生实际效果
		return this.ImproveLvUp (pbCharacter, exp, false);
	}

	/// <summary>
	/// Simulates or applies strengthen exp against the improve condition's m_needExpList, indexed
	/// by strengthen level. Example: level 2 with 40 of 100, needs[3]=200, needs[4]=300, add 300.
	/// Level 2 takes 60, level 3 takes 200, and 40 remains at level 4. The percent is 40/300 + 2 −
	/// 0.4 ≈ 1.73. The card's table row and improve condition must exist.
	/// </summary>
	public KKCharacterDataMgr.ExpContext ImproveLvUp (protocol.Card pbCharacter, int exp, bool isRealCalc)
	{
		LocalDataProto.KKLocalCharacterInfo localInfo = this.GetLocalCharacter (pbCharacter.cardId);
		LocalDataProto.KKLocalCharacterImproveCond improveCond = this.GetImproveCondition (localInfo.m_improvementCond);
		
		var currLv = pbCharacter.strengthenLevel;
		//强化进度为当强等级强化进度/当前等级满级进度
		var currPercent = (float)pbCharacter.strengthenExp / (float)improveCond.m_needExpList [currLv];
		
		float percent = 0;

		KKCharacterDataMgr.ExpContext resultExpContext = new KKCharacterDataMgr.ExpContext ();

		if (currLv < CST_MAX_IMPROVE_LV)
		{

			int expClone = exp;
			int time = 0;
			var improveExp = pbCharacter.strengthenExp;
			do {
				
				int nextLvlUpgradExp = improveCond.m_needExpList [currLv];
				//需强化的经验
				int needExp = nextLvlUpgradExp - improveExp;
				
				if (expClone < needExp) {
					improveExp += expClone;
					break;
				} else {
					expClone -= needExp;
					currLv += 1;
					improveExp = 0;
					
					time ++;
				}
				
			} while (currLv < CST_MAX_IMPROVE_LV);
			
			// Only a real calculation writes the new level and remainder back to the card.
			if (isRealCalc) {
				pbCharacter.strengthenLevel = currLv;
				pbCharacter.strengthenExp = improveExp;
			}
			
			
			// At the cap, currPercent is used here so it cancels below, leaving only the whole
			// levels gained. Going from level 4 with 0 exp to level 5 gives 1. Exp beyond the cap
			// is discarded.
			if (currLv < CST_MAX_IMPROVE_LV) {
				percent = (float)improveExp / (float)improveCond.m_needExpList [currLv];
			} else {
				percent = currPercent;
			}
			
			percent = percent + time;
			percent = percent - currPercent;
			
			resultExpContext.m_currExp = improveExp;
			resultExpContext.m_percent = percent;
		}


		return resultExpContext;
	}

	public float GetImproveExpPercent(protocol.Card pbCharacter)
	{
		return 0;
	}

	public int GetImproveCurrNeedExp (protocol.Card pbCharacter)
	{
		return this.GetImproveCurrNeedExp (pbCharacter, pbCharacter.strengthenLevel);
	}

	public int GetImproveCurrNeedExp (protocol.Card pbCharacter, int currLv)
	{
		return 0;
	}

	public List<LocalDataProto.KKLocalCharacterUpgradeCond.Equipment> GetLocalCharacterEquipList(int upgradeId) {
		LocalDataProto.KKLocalCharacterUpgradeCond upgradeCond = GetCharacterUpgradeCond (upgradeId);

		if (upgradeCond != null) {
			return upgradeCond.m_equipmentList;
		}
		
		return null;
	}

	public LocalDataProto.KKLocalCharacterUpgradeCond GetCharacterUpgradeCond(int upgradeId) {
		for (int i = 0; i < m_characterUpgradeCondList.Count; i ++) {
			if(upgradeId == m_characterUpgradeCondList[i].m_conditionId) {
				return m_characterUpgradeCondList[i];
			}
		}
		return null;
	}

	public bool CheckIfHaveEquipmentToUse(protocol.Card cardInfo) {
		LocalDataProto.KKLocalCharacterInfo localInfo = this.GetLocalCharacter (cardInfo.cardId);
		return this.CheckIfHaveEquipmentToUse (localInfo, cardInfo);
	}

	/// <summary>
	/// Equipment slot positions are 1-based table indexes: list entry i must sit at pos i+1.
	/// Returns true when some slot lacks its item, the player holds that item, and the card level
	/// meets the item's required level. The item's local info must exist once the player holds it.
	/// </summary>
	public bool CheckIfHaveEquipmentToUse(LocalDataProto.KKLocalCharacterInfo localCharacter, protocol.Card cardInfo) {
		List<LocalDataProto.KKLocalCharacterUpgradeCond.Equipment> equipList = GetLocalCharacterEquipList(localCharacter.m_upgradeCond);

		if (equipList != null && equipList.Count > 0) {
			for (int i = 0; i < equipList.Count; i ++) {
				bool isEquiped = false;
				for (int j = 0; j < cardInfo.equipments.Count; j ++) {
					if (cardInfo.equipments [j].itemId > 0 && cardInfo.equipments [j].itemId == equipList [i].m_id
						&& cardInfo.equipments [j].pos == i + 1) {
						isEquiped = true;
					}
				}

				if (!isEquiped && KKItemDataMgr.SharedInstance ().GetPbItemInfo (equipList [i].m_id) != null) {
					LocalDataProto.KKLocalItemInfo info = KKItemDataMgr.SharedInstance ().GetLocalItemInfo(equipList [i].m_id);
					//判断宠物等级满足
					if (cardInfo.level >= info.m_requireLv) {
						return true;
					}
				}
			}
		}

		return false;
	}

	public bool CheckIfHaveEquipmentToSynthesis(protocol.Card cardInfo) {
		LocalDataProto.KKLocalCharacterInfo localInfo = this.GetLocalCharacter (cardInfo.cardId);
		return this.CheckIfHaveEquipmentToSynthesis (localInfo, cardInfo);
	}

	/// <summary>
	/// Same slot matching, but true when an unfilled slot's item can be forged according to
	/// KKItemDataMgr.CheckIfCanBeForged.
	/// </summary>
	public bool CheckIfHaveEquipmentToSynthesis(LocalDataProto.KKLocalCharacterInfo localCharacter, protocol.Card cardInfo) {
		List<LocalDataProto.KKLocalCharacterUpgradeCond.Equipment> equipList = GetLocalCharacterEquipList(localCharacter.m_upgradeCond);

		if (equipList != null && equipList.Count > 0) {
			for (int i = 0; i < equipList.Count; i ++) {
				bool isEquiped = false;
				for (int j = 0; j < cardInfo.equipments.Count; j ++) {
					if (cardInfo.equipments [j].itemId > 0 && cardInfo.equipments [j].itemId == equipList [i].m_id
					    && cardInfo.equipments [j].pos == (i + 1)) {
						isEquiped = true;
					}
				}

				if (!isEquiped && KKItemDataMgr.CheckIfCanBeForged(equipList[i].m_id)) {
					return true;
				}
			}
		}

		return false;
	}

	public bool CheckIfCanTransfer(protocol.Card cardInfo) {
		LocalDataProto.KKLocalCharacterInfo localInfo = this.GetLocalCharacter (cardInfo.cardId);
		return this.CheckIfCanTransfer (localInfo, cardInfo);
	}

	/// <summary>
	/// Transfer needs a superior stage, all six equipment entries, the condition's level and
	/// strengthen level, and every equipment strengthened to at least the first equipment entry's
	/// m_level. A missing condition logs an error and returns false.
	/// </summary>
	public bool CheckIfCanTransfer(LocalDataProto.KKLocalCharacterInfo localCharacter, protocol.Card cardInfo) {
		int superiorId = localCharacter.m_superiorId;
		if (superiorId > 0 && cardInfo.equipments.Count == CST_MAX_EQUIPMENT_AMOUNT) {
			LocalDataProto.KKLocalCharacterUpgradeCond condition = KKCharacterDataMgr.SharedInstance().GetCharacterUpgradeCond(localCharacter.m_upgradeCond);
			
			if(condition == null) {
				Debug.LogError("CheckIfCanTransfer, can not found the condition info, name="+localCharacter.m_name);
				return false;
			}
			
			if (cardInfo.level < condition.m_needLv) {
				return false;
			}
			
			if (cardInfo.strengthenLevel < condition.m_needImproveLv) {
				return false;
			}
			
			bool isChecked = true;
			for (int i = 0; i < cardInfo.equipments.Count; i ++) {
			//进化所需等级
				if (cardInfo.equipments [i].strengthenLevel < condition.m_equipmentList[0].m_level) {
					isChecked = false;
					break;
				}
			}
			
			if(isChecked) {
				return true;
			}
		}

		return false;
	}
	
	public bool CheckIfCanStarUp(protocol.Card cardInfo) {
		LocalDataProto.KKLocalCharacterInfo localInfo = this.GetLocalCharacter (cardInfo.cardId);
		return this.CheckIfCanStarUp (localInfo, cardInfo);
	}

	public bool CheckIfCanStarUp(LocalDataProto.KKLocalCharacterInfo localCharacter, protocol.Card cardInfo) {
		KKLocalCharacterStarCond starCondition = KKCharacterDataMgr.SharedInstance ().GetStarCondition (localCharacter.m_starCond);
		return this.CheckIfCanStarUp (cardInfo, starCondition);
	}


	public bool CheckIfCanStarUp(protocol.Card cardInfo, KKLocalCharacterStarCond starCond) {

		return false;
	}

	/// <summary>
	/// True when any fetter group below the maximum combine skill level can afford its next upgrade
	/// in gold and in the fixed upgrade item. The item counts as lacking when the player holds none
	/// of it or not enough.
	/// </summary>
	public bool CheckIfFetterNeedShowRedPoint() {
		for(int i = 0; i < m_fetterIntimacyList.Count; i ++) {
			if(m_fetterIntimacyList[i].level < KKSkillDataMgr.SharedInstance().GetMaxCombineSkillLevel() ) {
				LocalDataProto.KKLocalCombineSkillUpgradeInfo upgradeInfo = KKSkillDataMgr.SharedInstance().GetCombineSkillUpgradeInfo(m_fetterIntimacyList[i].level);
				bool item1Enough = true;
				if(upgradeInfo.m_itemCost > 0) {
					ItemMsg itemInfo = KKItemDataMgr.SharedInstance().GetPbItemInfo(110000021);
					if(itemInfo == null) {	
						item1Enough = false;
					}
					else {
						if(itemInfo.itemCount < upgradeInfo.m_itemCost) {
							item1Enough = false;
						}
					}
				}
				
				if( upgradeInfo.m_goldCost <= KKPlayer.sharedInstance().GetGold() && item1Enough ) {
					return true;
				}
			}
		}

		return false;
	}
	/// <summary>
	/// The fetter and summon checks do not depend on the card, yet run inside the loop. With no
	/// cards the method returns false without running any check.
	/// </summary>
	public bool CheckIfHeroesBtnNeedShowRedPoint() {
		for (int i = 0; i < m_pbCharacterList.Count; i ++) {
			if (CheckIfFetterNeedShowRedPoint() || CheckIfCharacterNeedShowRedPonit(m_pbCharacterList[i])||CheckIfCharacterCanSummon()) {
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// A skill can be upgraded while its level is below the card level. m_costItemList is read as
	/// entry 1 for the gold amount and entry 0 for the item, so each condition row needs at least
	/// two cost entries.
	/// </summary>
	public bool CheckIfCharacterSkillCanUpgrade(protocol.Card cardInfo) {
		for (int j = 0; j < cardInfo.skills.Count; j ++) {
			if(cardInfo.skills[j].level < cardInfo.level) {
				LocalDataProto.KKLocalSkillUpgradeCondInfo skillCond = KKSkillDataMgr.SharedInstance().GetSkillUpgradeCondInfo(cardInfo.skills[j].level);
				if(skillCond != null) {
					if(KKPlayer.sharedInstance().GetGold() >= skillCond.m_costItemList[1].m_itemCount) {
						ItemMsg itemInfo = KKItemDataMgr.SharedInstance().GetPbItemInfo(skillCond.m_costItemList[0].m_itemId);
						if(itemInfo != null) {
							if(skillCond.m_costItemList[0].m_itemCount <= itemInfo.itemCount) {
								return true;
							}
						}
					}
				}
			}
		}

		return false;
	}
	/// <summary>
	/// m_cid groups table rows. Returns true if the player owns a card whose cardId is any row in
	/// that group.
	/// </summary>
	public bool IsCharacterExist (int characterKey)
	{
		List<int> cardIdList = new List<int> ();
		for (int i = 0; i < m_localCharacterList.Count; i++) {
			if (m_localCharacterList [i].m_cid == characterKey) {
				cardIdList.Add (m_localCharacterList [i].m_id);
			}
		}
		
		
		for (int i = 0; i < m_pbCharacterList.Count; i++) {
			for (int j = 0; j < cardIdList.Count; j++) {
				if (cardIdList [j] == m_pbCharacterList [i].cardId) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// A row can be summoned when it names a summon item, no card of its group is owned, and the
	/// player holds at least m_summonItemCount of that item.
	/// </summary>
	public bool CheckIfCharacterCanSummon() {
		for (int i = 0; i < m_localCharacterList.Count; i++) {
			if(m_localCharacterList[i].m_summonItemId > 0 && !IsCharacterExist(m_localCharacterList[i].m_cid))
			{
				if(KKItemDataMgr.SharedInstance().GetPbItemInfo(m_localCharacterList[i].m_summonItemId) != null && KKItemDataMgr.SharedInstance().GetPbItemInfo(m_localCharacterList[i].m_summonItemId).itemCount >= m_localCharacterList[i].m_summonItemCount) {
					return true;
				}
				
			}
		}
		return false;
	}
	
	private bool IsSummonCharacterExist(int cardId) {
		for (int j = 0; j < m_canSummonList.Count; j ++) {
			if(m_canSummonList[j] == cardId)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Same test as CheckIfCharacterCanSummon, plus skipping ids already recorded. Newly summonable
	/// ids are recorded, and after the first pass each new one raises m_staHaveNewSummonCharacter.
	/// </summary>
	public void ProcessCharacterSummonList() {
		for (int i = 0; i < m_localCharacterList.Count; i++) {
			if(m_localCharacterList[i].m_summonItemId > 0 && !IsCharacterExist(m_localCharacterList[i].m_cid) && !IsSummonCharacterExist(m_localCharacterList[i].m_id))
			{
				if(KKItemDataMgr.SharedInstance().GetPbItemInfo(m_localCharacterList[i].m_summonItemId) != null && KKItemDataMgr.SharedInstance().GetPbItemInfo(m_localCharacterList[i].m_summonItemId).itemCount >= m_localCharacterList[i].m_summonItemCount) {
						m_canSummonList.Add(m_localCharacterList[i].m_id);
						if(!m_isFirstCheckSummonCharacter)
						{
							KKCharacterDataMgr.m_staHaveNewSummonCharacter = true;
						}
				}
			}
		}
		if(m_isFirstCheckSummonCharacter)
		{
			m_isFirstCheckSummonCharacter = false;
		}
	}
	/// <summary>
	/// Any one of the per-card checks is enough to show the red point.
	/// </summary>
	public bool CheckIfCharacterNeedShowRedPonit(protocol.Card cardInfo) {
		LocalDataProto.KKLocalCharacterInfo localInfo = this.GetLocalCharacter (cardInfo.cardId);
		
		if (CheckIfHaveEquipmentToUse (localInfo, cardInfo)
		    || CheckIfCanTransfer (localInfo, cardInfo)
		    || CheckIfCanStarUp (localInfo, cardInfo)
		    || CheckIfHaveEquipmentToSynthesis (localInfo, cardInfo)
		    || CheckIfCharacterSkillCanUpgrade(cardInfo)
		    ) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Values without a case, such as E_TYPE_SPECIAL, use the default type_special sprite.
	/// </summary>
	public static string GetAttrTypeSpriteName(AttrType type) {
		
		string spriteName = "type_special";
		switch (type) {
		case AttrType.E_TYPE_DEFENCE:
			spriteName = "type_defence";
			break;
		case AttrType.E_TYPE_PHYSICAL_ATK:
			spriteName = "type_physical";
			break;
		case AttrType.E_TYPE_MAGICAL_ATK:
			spriteName = "type_magical";
			break;
		default:
			break;
		}
		return spriteName;
	}

	/// <summary>
	/// Values other than the four attack and defence types get the WRONG_TYPE text.
	/// </summary>
	public static string GetAttrTypeText (KKCharacterDataMgr.AttrType attrType)
	{
		string result = string.Empty;
		switch (attrType) {
		case KKCharacterDataMgr.AttrType.E_TYPE_PHYSICAL_ATK:
			result = Localization.Get("PHYSICAL_ATK_TYPE");
			break;
		case KKCharacterDataMgr.AttrType.E_TYPE_MAGICAL_ATK:
			result = Localization.Get("MAGICAL_ATK_TYPE");
			break;
		case KKCharacterDataMgr.AttrType.E_TYPE_DEFENCE:
			result = Localization.Get("DEFENCE_TYPE");
			break;
		case KKCharacterDataMgr.AttrType.E_TYPE_SPECIAL:
			result = Localization.Get("SPECIAL_TYPE");
			break;
		default:
			result = Localization.Get("WRONG_TYPE");
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Base plus rate times strengthen level, truncated toward zero. For example, 100 + 2.5 × 3 =
	/// 107.5 gives 107, so the int GetEquipmentImproveValue gives 7.
	/// </summary>
	public static int GetEquipmentAbilityValue(int baseValue, float increaseRate, int improveLv) {
		return (int)(baseValue + increaseRate * improveLv);
	}

	public static float GetEquipmentAbilityValue(float baseValue, float increaseRate, int improveLv) {
		return (float)(baseValue + increaseRate * improveLv);
	}
	
	public static int GetEquipmentImproveValue(int baseValue, float increaseRate, int improveLv) {
		return GetEquipmentAbilityValue (baseValue, increaseRate, improveLv) - baseValue;
	}
	
	public static float GetEquipmentImproveValue(float baseValue, float increaseRate, int improveLv) {
		return GetEquipmentAbilityValue (baseValue, increaseRate, improveLv) - baseValue;
	}

	/// <summary>
	/// Level 1 yields the base value. For example, base 50, rate 3, level 10 gives 50 + 9 × 3 = 77.
	/// </summary>
	public static int GetCardAbilityValue(int baseValue, float increaseRate, int cardLv) {
		return (int)(baseValue + (cardLv - 1) * increaseRate);
	}

	public static float GetCardAbilityValue(float baseValue, float increaseRate, int cardLv) {
		return (float)(baseValue + (cardLv - 1) * increaseRate);
	}

	public static KKCharacterAbility GetCharacterAbility(long serId){
		protocol.Card pbCard = SharedInstance ().GetPbCharacter (serId);
		LocalDataProto.KKLocalCharacterInfo localInfo = SharedInstance ().GetLocalCharacter (pbCard.cardId);
		return GetCharacterAbility (pbCard, localInfo);
	}

	public int GetPbCardAblity(protocol.Card card,PBCardAblityType type){
		return GetPersonalAbilityVal(card.individualAbility,type);
	}
	/// <summary>
	/// Adds a sixth-power bonus to the raw individual value. For example, 10 gives 10 + 10^6 /
	/// 8.875037e8 × 300 ≈ 10.34, and 20 gives about 41.6. The bonus grows steeply with the value.
	/// </summary>
	public float GetPbCardRealPersonalVal(protocol.Card card,PBCardAblityType type)
	{
		float val = this.GetPbCardAblity (card,type);
		val += Mathf.Pow (val, 6) / 8.875037e8f * 300;
		return val;
	}
	/// <summary>
	/// Reads the first history entry, so the card needs at least one individualAbilitiesHistory
	/// entry.
	/// </summary>
	public int GetPbCardCopyAblity(protocol.Card card,PBCardAblityType type){
		return GetPersonalAbilityVal(card.individualAbilitiesHistory[0].ability,type);
	}



	/// <summary>
	/// Returns the value of the first entry whose type matches, or 0 when the type is absent.
	/// </summary>
	public static int GetPersonalAbilityVal(List<protocol.Ability> abilityList,PBCardAblityType type){
		for (int i = 0; i < abilityList.Count; i ++) {
			if((int)type == abilityList[i].type){
				return abilityList[i].value;
			}
		}
		return 0;
	}
	public static LocalDataProto.KKLocalAbilityInfo GetPersonalAbility(List<protocol.Ability> abilityList){
		return new LocalDataProto.KKLocalAbilityInfo ()
		{
			m_hp = GetPersonalAbilityVal(abilityList,PBCardAblityType.E_HP),
			m_physicalDmg = GetPersonalAbilityVal(abilityList,PBCardAblityType.E_PHYDMG),
			m_physicalDef = GetPersonalAbilityVal(abilityList,PBCardAblityType.E_PHYDEF),
			m_magicalDmg = GetPersonalAbilityVal(abilityList,PBCardAblityType.E_SPECIAL_DMG),
			m_magicalDef = GetPersonalAbilityVal(abilityList,PBCardAblityType.E_SPECIAL_DEF),
			m_speed = GetPersonalAbilityVal(abilityList,PBCardAblityType.E_SPEED),
		};
	}

	/// <summary>
	/// Always emits six entries in the fixed order HP, physical attack, physical defense, special
	/// attack, special defense, speed. This is the reverse of GetPersonalAbility.
	/// </summary>
	public static List<protocol.Ability> GetPersonalAbilityList (KKLocalAbilityInfo info)
	{
		List<protocol.Ability> list = new List<protocol.Ability>();
		for(int i = 0 ; i < CST_MAX_BASE_ATTR;++i){
			protocol.Ability ability = new protocol.Ability();
			switch (i) {
			case 0:
				ability.type = (int)PBCardAblityType.E_HP;
				ability.value = info.m_hp;
				break;
			case 1:
				ability.type = (int)PBCardAblityType.E_PHYDMG;
				ability.value = info.m_physicalDmg;
				break;
			case 2:
				ability.type = (int)PBCardAblityType.E_PHYDEF;
				ability.value = info.m_physicalDef;
				break;
			case 3:
				ability.type = (int)PBCardAblityType.E_SPECIAL_DMG;
				ability.value = info.m_magicalDmg;
				break;
			case 4:
				ability.type = (int)PBCardAblityType.E_SPECIAL_DEF;
				ability.value = info.m_magicalDef;
				break;
			case 5:
				ability.type = (int)PBCardAblityType.E_SPEED;
				ability.value = info.m_speed;
				break;
			default:
				break;
			}
			list.Add(ability);
		}
		return list;
	}
	
	public int GetPbCardHardAbility(protocol.Card card,PBCardAblityType type){
		for(int i = 0;i< card.hardAbility.Count;++i){
			if((int)type == card.hardAbility[i].type){
				return card.hardAbility[i].value;
			}
		}
		return 0;
	}

	/// <summary>
	/// Rarity values 1 to 5 set an outline color and localized text. Any other value logs an error
	/// and leaves the label unchanged.
	/// </summary>
	public static void SetPetRareLabel(protocol.Card card, UILabel label){
		int rare = SharedInstance().GetLocalCharacter(card.cardId).m_rare;
		SetPetRareLabel (rare,label);
	}
	public static void SetPetRareLabel(int rare,UILabel label){
		int type = rare;
		switch (type) {
		case (int)KKCharacterDataMgr.RareType.E_TYPE_SS:
				label.effectColor = new Color(0.8f,0.8f,0.8f);
				label.text = Localization.Get("COMMON");
				break;
		case (int)KKCharacterDataMgr.RareType.E_TYPE_S:
			label.effectColor = new Color(0.37f,0.75f,0f);
				label.text = Localization.Get("RARE");
				break;
		case (int)KKCharacterDataMgr.RareType.E_TYPE_A:
			label.effectColor = new Color(0.1f,0.66f,0.87f);
				label.text = Localization.Get("RARITY");
				break;
		case (int)KKCharacterDataMgr.RareType.E_TYPE_B:
			label.effectColor = new Color(0.79f,0.12f,1f);
				label.text = Localization.Get("HIGHEST");
				break;
		case (int)KKCharacterDataMgr.RareType.E_TYPE_C:
			label.effectColor = new Color(0.99f,0.55f,0.03f);	
				label.text = Localization.Get("GOD_PET");			
				break;
		default:
			Debug.LogError("Wrong rate val="+rare);
			break;
		}
	}

	/// <summary>
	/// Sum of the six truncated computed stats. Equipment and robot ratio effects on those stats
	/// are included.
	/// </summary>
	public int GetPetPowerNum(protocol.Card card)
	{
		LocalDataProto.KKLocalCharacterInfo cloneInfo = this.GetLocalCharacter (card.cardId);
		KKCharacterAbility abilityVal = GetCharacterAbility (card, cloneInfo);

		int powerVal = 
			(int)abilityVal.m_hp 
				+ (int)abilityVal.m_physicalDef
				+ (int)abilityVal.m_physicalDmg
				+ (int)abilityVal.m_magicalDef
				+ (int)abilityVal.m_magicalDmg
				+ (int)abilityVal.m_speed;
		
		return powerVal;
	}

	public static KKCharacterAbility GetCharacterAbility (protocol.Card card, LocalDataProto.KKLocalCharacterInfo localCharacter)
	{
		return GetCharacterAbility (card, card.level, localCharacter.m_abilityInfo);
	}

	public static KKCharacterAbility GetCharacterAbility (protocol.Card card, LocalDataProto.KKLocalEnemyInfo localEnemy)
	{
		return GetCharacterAbility (card, card.level, localEnemy.m_abilityInfo);
	}

	/// <summary>
	/// Stats need an upgrade row for the card's quality and a star row whose id equals the card's
	/// star. Both are read whenever abilityInfo is not null. With null abilityInfo only level, star
	/// and quality are filled in. A missing personality counts as 1 for every stat. HP ignores
	/// personality, the damage multiplier and robotRatio.
	/// </summary>
	public static KKCharacterAbility GetCharacterAbility (protocol.Card card, int cardLevel, LocalDataProto.KKLocalAbilityInfo abilityInfo)
	{
		KKCharacterAbility ability = new KKCharacterAbility ();
		
		ability.m_lv = cardLevel;
		ability.m_starLv = card.star;
		ability.m_qualityLv = card.quality;
		KKCharacterDataMgr instance = KKCharacterDataMgr.SharedInstance ();
		KKLocalCharacterStarUpgradeAbility starAblityInfo = instance.GetStarUpgardeAbility (ability.m_starLv);
		KKLocalCharacterUpgradeAblityList upgreadeAbility = instance.GetUpgardeAblity (ability.m_qualityLv);
		if (abilityInfo != null) {
			LocalDataProto.KKLocalPersonality personality = instance.GetPersonalityInfo (card.personalityId);
			if (personality == null) {
				personality = new LocalDataProto.KKLocalPersonality();
				personality.m_hp = 1;
				personality.m_phyDef = 1;
				personality.m_phyDmg = 1;
				personality.m_specialDef = 1;
				personality.m_specialDmg = 1;
				personality.m_speed = 1;
			}
			float rateVal = 1;
			// A positive robotRatio scales every stat except HP. A value of 0 or below leaves the
			// factor at 1.
			if (card.robotRatio > 0) {
				rateVal = card.robotRatio;
			}

			//公式为：(配置表基础血量*(血量的百分比 + 品阶提升的百分比 + 星取提升的百分比) + 宠物个人属性 + 历史遗传属性 + 2*后天努力属性)*等级*0.01 + 100 + 等级*10
			float curr = instance.GetPbCardRealPersonalVal (card, PBCardAblityType.E_HP);
			// Example: base 200, quality rate 1.0, star rate 0.2, individual 10.34, hard 5, level
			// 10. That gives (240 + 10.34 + 10) × 0.1 + 100 + 100 ≈ 226.
			float currAblV = (abilityInfo.m_hp * (upgreadeAbility.m_hp + starAblityInfo.m_hpRate) + curr
			                  + instance.GetPbCardHardAbility (card, PBCardAblityType.E_HP) * 2) * ability.m_lv * 0.01f + 100 + ability.m_lv * 10;
			ability.m_hp = (int)currAblV;
			//宠物未装备宠物装备时的时候增伤系数为1
			float incValueRate = 1.0f;
			// Only the position-2 equipment can raise the damage multiplier. It must carry effect
			// type 12 or 13 and list this card's cardId. The multiplier applies to both attack
			// stats only.
			KKLocalItemInfo equipMentInfo = GetCharacterEquipmentItemInfo (card);
			if (equipMentInfo != null) {
				if (equipMentInfo.m_equipEffectInfo != null) {
					//检查是否是技能增伤宠物装备
					if (equipMentInfo.m_equipEffectInfo.m_equipmentType == CST_MAX_ATTR_AMOUNT
					    || equipMentInfo.m_equipEffectInfo.m_equipmentType == CST_MAX_ATTR_AMOUNT + 1) {
						//检查是否是宠物对应的装备
						if(equipMentInfo.m_equipEffectInfo.m_requirePokemonIdList.Contains(card.cardId)) {
							//使用增伤系数 = 1 + 宠物增伤系数
							incValueRate += equipMentInfo.m_equipEffectInfo.m_skillIncreaseCoe;
						}
					}
				}
			}
			//物攻=（配置表基础物攻*（物攻的百分比 + 品阶提升的百分比 + 攻击系数星取提升的百分比）+ 个人体魄属性+ 历史遗传体魄+ 2*后天努力体魄）*【性格系数】*等级*0.01 +50】*增伤系数*倍率系数
			curr = instance.GetPbCardRealPersonalVal (card, PBCardAblityType.E_PHYDMG);
			// Example: base 80, rates 1.0 and 0.1, individual 10.34, no hard, level 10,
			// personality 1.1, multipliers 1. That gives ((88 + 10.34) × 0.1 + 50) × 1.1 ≈ 65.8,
			// which truncates to 65.
			float currPhyDmg = ((abilityInfo.m_physicalDmg * (upgreadeAbility.m_phyDmg + starAblityInfo.m_physicalAtkRate) + curr 
			                     + instance.GetPbCardHardAbility (card, PBCardAblityType.E_PHYDMG) * 2) * ability.m_lv * 0.01f + 50) * personality.m_phyDmg * incValueRate * rateVal;
			ability.m_physicalDmg = (int)currPhyDmg;

			//物防：物防=（配置表基础物防*（物防的百分比 + 品阶提升的百分比 + 防御系数星取提升的百分比）+ 个人体魄属性+ 历史遗传体魄+ 2*后天努力体魄）*【性格系数】*等级*0.01
			curr = instance.GetPbCardRealPersonalVal (card, PBCardAblityType.E_PHYDEF);
			// Both defenses and speed leave out the equipment damage multiplier but keep
			// personality and robotRatio.
			float currPhyDef = ((abilityInfo.m_physicalDef * (upgreadeAbility.m_phyDef + starAblityInfo.m_physicalDefRate) + curr 
			                     + instance.GetPbCardHardAbility (card, PBCardAblityType.E_PHYDEF) * 2) * ability.m_lv * 0.01f + 50) * personality.m_phyDef * rateVal;
			ability.m_physicalDef = (int)currPhyDef;

			//特攻为：特攻=（配置表基础特攻*（特攻的百分比 + 品阶提升的百分比 + 攻击系数星取提升的百分比）+ 个人智力属性+ 历史遗传智力+ 2*后天努力智力）*【性格系数】*等级*0.01 +50】*增伤系数*倍率系数
			curr = instance.GetPbCardRealPersonalVal (card, PBCardAblityType.E_SPECIAL_DMG);
			float currSpecialDmg = ((abilityInfo.m_magicalDmg * (upgreadeAbility.m_specialDmg + starAblityInfo.m_magicalAtkRate) + curr
			                         + instance.GetPbCardHardAbility (card, PBCardAblityType.E_SPECIAL_DMG) * 2) * ability.m_lv * 0.01f + 50) * personality.m_specialDmg * incValueRate * rateVal;
			ability.m_magicalDmg = (int)currSpecialDmg;

			//特防：特防=（配置表基础特防*（特防的百分比 + 品阶提升的百分比 + 特防系数星取提升的百分比）+ 个人智力属性+ 历史遗传智力+ 2*后天努力智力）*【性格系数】*等级*0.01 +50】*
			curr = instance.GetPbCardRealPersonalVal (card, PBCardAblityType.E_SPECIAL_DEF);
			float currSpecialDef = ((abilityInfo.m_magicalDef * (upgreadeAbility.m_specialDef + starAblityInfo.m_magicalDefRate) + curr
			                         + instance.GetPbCardHardAbility (card, PBCardAblityType.E_SPECIAL_DEF) * 2) * ability.m_lv * 0.01f + 50) * personality.m_specialDef * rateVal;

			ability.m_magicalDef = (int)currSpecialDef;

			//速度：速度=（配置表基础速度*（速度的百分比 + 品阶提升的百分比+星取提升的百分比）+ 个人体魄属性+ 历史遗传体魄+ 2*后天努力体魄）*【性格系数】*等级*0.01 +50】*增伤系数*倍率系数
			curr = instance.GetPbCardRealPersonalVal (card, PBCardAblityType.E_SPEED);
			float currSpeed = ((abilityInfo.m_speed * (upgreadeAbility.m_speed + starAblityInfo.m_speedRate) + curr 
			                    + instance.GetPbCardHardAbility (card, PBCardAblityType.E_SPEED) * 2) * ability.m_lv * 0.01f + 50) * personality.m_speed * rateVal;
			ability.m_speed = (int)currSpeed;
		}
		
		return ability;
	}

	/// <summary>
	/// Sums the six raw table base values, with no level, quality or star factors.
	/// </summary>
	public int GetLocalAbilityTotal(protocol.Card card){
		int total = 0;
		LocalDataProto.KKLocalAbilityInfo info = this.GetLocalCharacter(card.cardId).m_abilityInfo;
		total = info.m_hp + info.m_physicalDmg + info.m_physicalDef + info.m_magicalDmg + info.m_magicalDef + info.m_speed;
		
		return total;
	}

	/// <summary>
	/// A non-empty player-given name wins over the table name.
	/// </summary>
	public static string GetNameByCard (KKLocalCharacterInfo info, protocol.Card card)
	{
		string name = info.m_name;
		if (string.IsNullOrEmpty (card.name) == false) {
			name = card.name;
		}

		return name;
	}

	public static string GetNameByQuality (KKLocalCharacterInfo info)
	{
		return GetNameByQuality (info.m_name, info.m_quality);
	}

	/// <summary>
	/// Wraps the name in an NGUI color tag chosen by quality band. Red and unknown qualities come
	/// back unchanged.
	/// </summary>
	public static string GetNameByQuality (string name, int quality)
	{
		KKCharacterDataMgr.Quality quaVal = (KKCharacterDataMgr.Quality)quality;
		string resultName = name;
		switch (quaVal) {
		case KKCharacterDataMgr.Quality.E_WHITE:
			resultName = string.Format ("[ffffff]{0}[-]", name);
			break;
		case KKCharacterDataMgr.Quality.E_GREEN:
		case KKCharacterDataMgr.Quality.E_GREEN_1:
				resultName = string.Format ("[50ff48]{0}[-]", name);
				break;
		case KKCharacterDataMgr.Quality.E_BLUE:
		case KKCharacterDataMgr.Quality.E_BLUE_1:
		case KKCharacterDataMgr.Quality.E_BLUE_2:
				resultName = string.Format ("[41d7fe]{0}[-]", name);
				break;
		case KKCharacterDataMgr.Quality.E_PURPLE:
		case KKCharacterDataMgr.Quality.E_PURPLE_1:
		case KKCharacterDataMgr.Quality.E_PURPLE_2:
		case KKCharacterDataMgr.Quality.E_PURPLE_3:
			resultName = string.Format ("[fc57fa]{0}[-]", name);
			break;
		case KKCharacterDataMgr.Quality.E_ORANGE:
		case KKCharacterDataMgr.Quality.E_ORANGE_1:
		case KKCharacterDataMgr.Quality.E_ORANGE_2:
				resultName = string.Format ("[ffc954]{0}[-]", name);
				break;
		default:
			break;
		}
		return resultName;
	}

	public static string GetNameByCard (protocol.Card card)
	{
		if (string.IsNullOrEmpty (card.name) == false) {
			return card.name;
		}

		return SharedInstance ().GetLocalCharacter (card.cardId).m_name;
	}

	public static string GetNameByCard (protocol.Card card, LocalDataProto.KKLocalCharacterInfo info)
	{
		string name = info.m_name;
		if (string.IsNullOrEmpty (card.name) == false) {
			name = card.name;
		}
		
		return name;
	}

	/// <summary>
	/// Picks the same name as GetNameByCard, then styles it by the card's quality.
	/// </summary>
	public static void SetNameByQuality (protocol.Card card, LocalDataProto.KKLocalCharacterInfo info, UILabel label)
	{
		string name = info.m_name;
		if (string.IsNullOrEmpty (card.name) == false) {
			name = card.name;
		}
		
		SetNameByQuality (name, card.quality, label);
	}

	/// <summary>
	/// Always sets an outline effect, then picks the outline color by band and appends a +N suffix
	/// for the sub-levels. Red and unknown qualities keep the label's previous effect color and
	/// show the bare name.
	/// </summary>
	public static void SetNameByQuality (string name, int quality, UILabel label)
	{
		KKCharacterDataMgr.Quality quaVal = (KKCharacterDataMgr.Quality)quality;

		string resultName = name;
		label.effectStyle = UILabel.Effect.Outline;

		switch (quaVal) {
		case KKCharacterDataMgr.Quality.E_WHITE:
				label.effectColor = new Color(0.8f,0.8f,0.8f);
				break;
		case KKCharacterDataMgr.Quality.E_GREEN:
		case KKCharacterDataMgr.Quality.E_GREEN_1:
				label.effectColor = new Color (0.37f, 0.75f, 0f);
				if( quaVal == KKCharacterDataMgr.Quality.E_GREEN_1){
						name += "+1";
				}
				break;
		case KKCharacterDataMgr.Quality.E_BLUE:
		case KKCharacterDataMgr.Quality.E_BLUE_1:
		case KKCharacterDataMgr.Quality.E_BLUE_2:
				label.effectColor = new Color(0.1f,0.66f,0.87f);
				if( quaVal == KKCharacterDataMgr.Quality.E_BLUE_1){
						name += "+1";
				}
				else if( quaVal == KKCharacterDataMgr.Quality.E_BLUE_2){
						name += "+2";
				}
				break;
		case KKCharacterDataMgr.Quality.E_PURPLE:
		case KKCharacterDataMgr.Quality.E_PURPLE_1:
		case KKCharacterDataMgr.Quality.E_PURPLE_2:
		case KKCharacterDataMgr.Quality.E_PURPLE_3:
			label.effectColor = new Color(0.79f,0.12f,1f);
				if( quaVal == KKCharacterDataMgr.Quality.E_PURPLE_1){
						name += "+1";
				}
				else if( quaVal == KKCharacterDataMgr.Quality.E_PURPLE_2){
						name += "+2";
				}
				else if( quaVal == KKCharacterDataMgr.Quality.E_PURPLE_3){
						name += "+3";
				}
				break;
		case KKCharacterDataMgr.Quality.E_ORANGE:
		case KKCharacterDataMgr.Quality.E_ORANGE_1:
		case KKCharacterDataMgr.Quality.E_ORANGE_2:
		case KKCharacterDataMgr.Quality.E_ORANGE_3:
			label.effectColor = new Color(0.99f,0.55f,0.03f);	
				if( quaVal == KKCharacterDataMgr.Quality.E_ORANGE_1){
						name += "+1";
				}
				else if( quaVal == KKCharacterDataMgr.Quality.E_ORANGE_2){
						name += "+2";
				}
				else if( quaVal == KKCharacterDataMgr.Quality.E_ORANGE_3){
						name += "+3";
				}
				break;
		default:
			break;
		}
		
		label.text = name;
	}

	/// <summary>
	/// The server id must belong to a stored card, and its table row must exist.
	/// </summary>
	public static int GetCombatPowerValue (long serId)
	{
		protocol.Card card=KKCharacterDataMgr.SharedInstance().GetPbCharacter(serId);

		return KKCharacterDataMgr.SharedInstance ().GetPetPowerNum (card);
	}

	public static int GetCombatPowerValue (KKCharacterAbility ability, protocol.Card card)
	{
		return 0;
	}

	//对卡片slot进行高品阶和高等级的冒泡排序
	public static void SortSlotByQuality (List<KKUICharacterBaseSlot> slotList)
	{
		for (int i = 0; i < slotList.Count - 1; i++) {
			for (int j = i; j < slotList.Count; j++) {
				if (slotList [i].GetQuality () < slotList [j].GetQuality ()) {
					//switch
					KKUICharacterBaseSlot tempSlot = slotList [i];
					slotList [i] = slotList [j];
					slotList [j] = tempSlot;
				} else if (slotList [i].GetQuality () == slotList [j].GetQuality ()) {
					if (slotList [i].GetQuality () < slotList [j].GetQuality ()) {
						//switch
						KKUICharacterBaseSlot tempSlot = slotList [i];
						slotList [i] = slotList [j];
						slotList [j] = tempSlot;
					} else if (slotList [i].GetQuality () == slotList [j].GetQuality () &&
					           slotList [i].GetLv () < slotList [j].GetLv ()) {
						//switch
						KKUICharacterBaseSlot tempSlot = slotList [i];
						slotList [i] = slotList [j];
						slotList [j] = tempSlot;
					}
				}
			}
		}
	}

	
	//对卡片slot进行高等级和高品阶的冒泡排序
	public static void SortSlotByLv (List<KKUICharacterBaseSlot> slotList)
	{
		for (int i = 0; i < slotList.Count - 1; i++) {
			for (int j = i; j < slotList.Count; j++) {
				if (slotList [i].GetLv () < slotList [j].GetLv ()) {
					//switch
					KKUICharacterBaseSlot tempSlot = slotList [i];
					slotList [i] = slotList [j];
					slotList [j] = tempSlot;
				} else if (slotList [i].GetLv () == slotList [j].GetLv ()) {
					if (slotList [i].GetQuality () < slotList [j].GetQuality ()) {
						//switch
						KKUICharacterBaseSlot tempSlot = slotList [i];
						slotList [i] = slotList [j];
						slotList [j] = tempSlot;
					} else if (slotList [i].GetQuality () == slotList [j].GetQuality () &&
					           slotList [i].GetStarLv () < slotList [j].GetStarLv ()) {
						//switch
						KKUICharacterBaseSlot tempSlot = slotList [i];
						slotList [i] = slotList [j];
						slotList [j] = tempSlot;
					}
				}
			}
		}
	}

	/// <summary>
	/// Same exchange sort, ordering by star level descending, then level, then quality.
	/// </summary>
	public static void SortSlotByStarLv (List<KKUICharacterBaseSlot> slotList)
	{
		for (int i = 0; i < slotList.Count - 1; i++) {
			for (int j = i; j < slotList.Count; j++) {
				if (slotList [i].GetStarLv () < slotList [j].GetStarLv ()) {
					//switch
					KKUICharacterBaseSlot tempSlot = slotList [i];
					slotList [i] = slotList [j];
					slotList [j] = tempSlot;
				} else if (slotList [i].GetStarLv () == slotList [j].GetStarLv ()) {
					if (slotList [i].GetLv () < slotList [j].GetLv ()) {
						//switch
						KKUICharacterBaseSlot tempSlot = slotList [i];
						slotList [i] = slotList [j];
						slotList [j] = tempSlot;
					} else if (slotList [i].GetLv () == slotList [j].GetLv () &&
					           slotList [i].GetQuality () < slotList [j].GetQuality ()) {
						//switch
						KKUICharacterBaseSlot tempSlot = slotList [i];
						slotList [i] = slotList [j];
						slotList [j] = tempSlot;
					}
				}
			}
		}
	}

	/// <summary>
	/// A null card or an unknown cardId gives false.
	/// </summary>
	public static bool IsImprMat (protocol.Card cardInfo)
	{
		if (cardInfo != null) {
			return IsImprMat (SharedInstance ().GetLocalCharacter (cardInfo.cardId));
		}

		return false;
	}

	public static bool IsImprMat (LocalDataProto.KKLocalCharacterInfo info)
	{
		if (info != null && info.m_type == (int)KKCharacterDataMgr.AttrType.E_TYPE_IMPR_MAT) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Fraction of the current level's exp filled. It is negative when the level has no exp row,
	/// because the lookup returns -1.
	/// </summary>
	public static float GetCurrCardExpPercent(protocol.Card card)
	{
		return (float)card.exp / (float)KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(card.level);
	}

	/// <summary>
	/// Current HP over the computed maximum HP. A level-0 card makes that maximum 100, so the
	/// division still works.
	/// </summary>
	public static float GetCurrCardHpPercent(protocol.Card card, LocalDataProto.KKLocalCharacterInfo localCharacter)
	{
		KKCharacterAbility ability = GetCharacterAbility (card, localCharacter);
		
		return (float)card.hp / (float)ability.m_hp;
	}

	/// <summary>
	/// Rows whose area list contains the current scene id, each added at most once.
	/// </summary>
	public List<LocalDataProto.KKLocalCharacterInfo> GetAreaPetInfoList()
	{
		List<LocalDataProto.KKLocalCharacterInfo> petAreaList = new List<LocalDataProto.KKLocalCharacterInfo>();
		for (int i = 0; i < m_localCharacterList.Count; i++)
		{
			List<int> areaIdList = m_localCharacterList[i].m_AttributeAreaIdList;
			for (int j = 0; j < areaIdList.Count; j++)
			{
				if (areaIdList[j] == KKSceneDataMgr.SharedInstance().currentSceneId)
				{
					petAreaList.Add(m_localCharacterList[i]);
					break;
				}
			}
		}
		return petAreaList;
	}

	/// <summary>
	/// Builds a battle card for a wave enemy. The id is the enemy table id. The six individual
	/// values are copied from the wave, and every listed skill is put in use with full table pp.
	/// </summary>
	public static protocol.Card CreateCardInfo(KKLocalWaveInfo.EnemyInfo waveEnemyInfo) {
		protocol.Card cardInfo = new protocol.Card ();
		
		cardInfo.cardId = waveEnemyInfo.m_localEnemyInfo.m_petId;
		cardInfo.level = waveEnemyInfo.m_localEnemyInfo.m_lv;
		cardInfo.personalityId = waveEnemyInfo.m_personalityId;
		cardInfo.star = waveEnemyInfo.m_localEnemyInfo.m_starLv;
		cardInfo.quality = waveEnemyInfo.m_localEnemyInfo.m_quality;
		cardInfo.id = waveEnemyInfo.m_localEnemyInfo.m_id;
		cardInfo.gender = waveEnemyInfo.m_sex;

		for (int i = 0; i < 6; i++) {
			protocol.Ability ability = new protocol.Ability();
			switch (i) {
			case 0:
				ability.type = (int)KKCharacterDataMgr.PBCardAblityType.E_HP;
				ability.value = waveEnemyInfo.m_personalAbility.m_hp;
				break;
			case 1:
				ability.type = (int)KKCharacterDataMgr.PBCardAblityType.E_PHYDMG;
				ability.value = waveEnemyInfo.m_personalAbility.m_physicalDmg;
				break;
			case 2:
				ability.type = (int)KKCharacterDataMgr.PBCardAblityType.E_PHYDEF;
				ability.value = waveEnemyInfo.m_personalAbility.m_physicalDef;
				break;
			case 3:
				ability.type = (int)KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DMG;
				ability.value = waveEnemyInfo.m_personalAbility.m_magicalDmg;
				break;
			case 4:
				ability.type = (int)KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DEF;
				ability.value = waveEnemyInfo.m_personalAbility.m_magicalDef;
				break;
			case 5:
				ability.type = (int)KKCharacterDataMgr.PBCardAblityType.E_SPEED;
				ability.value = waveEnemyInfo.m_personalAbility.m_speed;
				break;
			default:
				break;
			}
			cardInfo.individualAbility.Add (ability);
		}

		for (int i = 0; i < waveEnemyInfo.m_localEnemyInfo.m_skillIdList.Count; i++) {
			LocalDataProto.KKLocalActiveSkillInfo localSkill = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(waveEnemyInfo.m_localEnemyInfo.m_skillIdList[i]);
			protocol.Skill pbSkill = new protocol.Skill();
			pbSkill.skillId = localSkill.m_id;
			pbSkill.pp = localSkill.m_ppVal;
			pbSkill.@using = true;
			cardInfo.skills.Add (pbSkill);
		}
		return cardInfo;
	}

	/// <summary>
	/// Builds a battle card from server enemy data, turning its abilities into six fixed entries
	/// where missing types become 0. The pet's table row must exist.
	/// </summary>
	public static protocol.Card CreateCardInfo(protocol.Enemy enemyData) {
		protocol.Card cardInfo = new protocol.Card ();
		
		cardInfo.cardId = enemyData.petId;
		cardInfo.level = enemyData.level;
		cardInfo.personalityId = enemyData.personalityId;
		cardInfo.star = enemyData.star;
		cardInfo.quality = enemyData.quality;
		cardInfo.id = enemyData.id;
		cardInfo.gender = enemyData.gender;

		LocalDataProto.KKLocalAbilityInfo localAbility = GetPersonalAbility(enemyData.individualAbility);
		for (int i = 0; i < 6; i++) {
			protocol.Ability ability = new protocol.Ability();
			switch (i) {
			case 0:
				ability.type = (int)KKCharacterDataMgr.PBCardAblityType.E_HP;
				ability.value = localAbility.m_hp;
				break;
			case 1:
				ability.type = (int)KKCharacterDataMgr.PBCardAblityType.E_PHYDMG;
				ability.value = localAbility.m_physicalDmg;
				break;
			case 2:
				ability.type = (int)KKCharacterDataMgr.PBCardAblityType.E_PHYDEF;
				ability.value = localAbility.m_physicalDef;
				break;
			case 3:
				ability.type = (int)KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DMG;
				ability.value = localAbility.m_magicalDmg;
				break;
			case 4:
				ability.type = (int)KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DEF;
				ability.value = localAbility.m_magicalDef;
				break;
			case 5:
				ability.type = (int)KKCharacterDataMgr.PBCardAblityType.E_SPEED;
				ability.value = localAbility.m_speed;
				break;
			default:
				break;
			}
			cardInfo.individualAbility.Add (ability);
		}

		//获取该宠物id下对应的成长技能组
		LocalDataProto.KKLocalCharacterInfo info = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(enemyData.petId);
		List<LocalDataProto.KKLocalCharacterGrowSkillInfo> growSkillInfoList
			= KKCharacterDataMgr.SharedInstance().GetGrowSkillList(info.m_growSkillReference);
		int skillCount = 0;
		// Walks the grow skills from the last row backward and takes at most four skills unlocked
		// at the enemy's level, all in use with full pp.
		for (int i = growSkillInfoList.Count - 1; i >= 0; i --)
		{
			if (growSkillInfoList[i].m_demandLevel <= enemyData.level)
			{
				LocalDataProto.KKLocalActiveSkillInfo skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(growSkillInfoList[i].m_skillId);
				
				protocol.Skill pbSkill = new protocol.Skill();
				
				pbSkill.skillId = skillInfo.m_id;
				pbSkill.pp = skillInfo.m_ppVal;
				pbSkill.@using = true;
				
				cardInfo.skills.Add(pbSkill);
				skillCount++;
				
				if (skillCount >= 4)
				{
					break;
				}
			}
		}

		return cardInfo;
	}

	/// <summary>
	/// Copies only the identity and growth fields, and the two lists share their element objects
	/// with the source. id, exp, hp, name, skills, buffs, hardAbility and robotRatio stay at the
	/// new Card's defaults. Stats computed from a clone therefore ignore hard ability and
	/// robotRatio.
	/// </summary>
	public static protocol.Card CloneCardInfo(protocol.Card cardInfo) {
		protocol.Card cardInfoClone = new protocol.Card();
		cardInfoClone.cardId = cardInfo.cardId;
		cardInfoClone.personalityId = cardInfo.personalityId;
		cardInfoClone.individualAbility.AddRange(cardInfo.individualAbility);
		cardInfoClone.equipments.AddRange(cardInfo.equipments);
		cardInfoClone.level = cardInfo.level;
		cardInfoClone.quality = cardInfo.quality;
		cardInfoClone.star = cardInfo.star;
		cardInfoClone.gender = cardInfo.gender;
		cardInfoClone.strengthenLevel = cardInfo.strengthenLevel;
		
		return cardInfoClone;
	}

	//设置Debuff图标的显示样式
	public static void SetDebuffBgSpriteName(UISprite sprite, KKCharacterBuffer.BuffType buffType) {
		switch (buffType) {
		case KKCharacterBuffer.BuffType.Burn:
			sprite.spriteName = "element_type_9";
			break;
		case KKCharacterBuffer.BuffType.Freeze:
			sprite.spriteName = "element_type_14";
			break;
		case KKCharacterBuffer.BuffType.Sleep:
		case KKCharacterBuffer.BuffType.PartiallyTrapped:
		case KKCharacterBuffer.BuffType.Flinch:
			sprite.spriteName = "element_type_8";
			break;
		case KKCharacterBuffer.BuffType.Paralysis:
			sprite.spriteName = "element_type_12";
			break;
		case KKCharacterBuffer.BuffType.Poison:
		case KKCharacterBuffer.BuffType.Curse:
			sprite.spriteName = "element_type_3";
			break;
		case KKCharacterBuffer.BuffType.Dead:
			sprite.spriteName = "element_type_0";
			break;
		case KKCharacterBuffer.BuffType.Confused:
		case KKCharacterBuffer.BuffType.Fly:
			sprite.spriteName = "element_type_10";
			break;
		case KKCharacterBuffer.BuffType.LeechSeed:
			sprite.spriteName = "element_type_11";
			break;
		case KKCharacterBuffer.BuffType.Disable:
			sprite.spriteName = "element_type_4";
			break;
		case KKCharacterBuffer.BuffType.Protect:
			sprite.spriteName = "element_type_1";
			break;
		case KKCharacterBuffer.BuffType.Dig:
			sprite.spriteName = "element_type_4";
			break;
		case KKCharacterBuffer.BuffType.Reflect:
		case KKCharacterBuffer.BuffType.LightScreen:
			sprite.spriteName = "element_type_13";
			break;
		default:
			sprite.spriteName = "element_type_9";
			Debug.LogError("Wrong buff type=" + buffType);
			break;
		}
	}

	/// <summary>
	/// The slider's foreground widget must be a UISprite for the color change to apply.
	/// </summary>
	public static void SetHpSlider(UISlider hpSlider, float percent) {
		hpSlider.value = percent;
		KKCharacterDataMgr.SetHpBarSprite (hpSlider.foregroundWidget as UISprite, percent);
	}

	/// <summary>
	/// HP at or above 45% is green, below 15% red, and yellow between. For example, 0.3 is yellow
	/// and 0.15 is already yellow.
	/// </summary>
	public static void SetHpBarSprite(UISprite hpBarSprite, float hpPercent) {
		if(hpPercent >= 0.45f) {
			hpBarSprite.spriteName = "hp_bar_green";
		}
		else if(hpPercent < 0.15f) {
			hpBarSprite.spriteName = "hp_bar_red";
		}
		else {
			hpBarSprite.spriteName = "hp_bar_yellow";
		}
	}

	/// <summary>
	/// Result of ImproveLvUp. It stays at 0 and 0 when the card was already at CST_MAX_IMPROVE_LV.
	/// </summary>
	public  class ExpContext
	{
		public int m_currExp;
		public float m_percent;	
	}
	/// <summary>
	/// Uses the EmojiType value as an index into the emoji table, so the table order must match the
	/// enum. Only the first renderer whose object name contains Eye, and the first containing
	/// Mouth, are changed. The mouth is changed only when its UV string is not empty. Accessing
	/// Renderer.material gives each renderer its own material instance.
	/// </summary>
	public static void SetEmoji (SkinnedMeshRenderer[] smRendererArr, EmojiType type)
	{
		List<LocalDataProto.KKCharacterEmojiInfo> emojiInfoList = KKSkillDataMgr.SharedInstance().GetEmojiInfoList();
		if (emojiInfoList == null)
		{
			return;
		}
		LocalDataProto.KKCharacterEmojiInfo info = emojiInfoList[(int)type];
		
		if (smRendererArr != null)
		{
			for (int i = 0; i < smRendererArr.Length; i++)
			{
				if (smRendererArr[i].gameObject.name.Contains("Eye"))
				{
					smRendererArr[i].material.SetTextureOffset("_MainTex", KKUtils.ParseVector2(info.m_eyeUV));
					break;
				}
			}
			
			if (!string.IsNullOrEmpty(info.m_mouthUV))
			{
				for (int i = 0; i < smRendererArr.Length; i++)
				{
					if (smRendererArr[i].gameObject.name.Contains("Mouth"))
					{
						smRendererArr[i].material.SetTextureOffset("_MainTex", KKUtils.ParseVector2(info.m_mouthUV));
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Values double as indexes into the emoji info list read by SetEmoji.
	/// </summary>
	public enum EmojiType
	{
		E_NORMAL										= 	0,//正常脸
		E_PAIN											=	1,//负伤脸	
		E_EXCITING										=	2,//亢奋脸
		E_SAD											=	3,//难过脸
		E_ANGER											=	4,//激怒脸
		E_EYE_OPEN										=	5,//眼睛睁着
		E_EYE_CLOSE										= 	6,//眼睛闭着
		E_SPEAK_OPEN_MOUTH								=	7,//讲话张大嘴
		E_MAX											= 	8
	}

}
