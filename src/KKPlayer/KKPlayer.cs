/*
 * Singleton of the local player's profile and currencies. SetPlayerData fills identity fields from
 * the login response, and UpdatePlayerData routes reward item lists to the matching Add methods.
 * Many adders and setters broadcast CST_UPDATE_CURRENCY with the item id and the value before the
 * change, so listeners can read the new value from the getters. Experience goes through LevelUp,
 * which walks the level table and announces level-ups. Destroy drops the instance so the next
 * sharedInstance call starts from defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;

public class KKPlayer
{
	/// <summary>
	/// 玩家id，标识玩家的唯一标示，不可修改
	/// </summary>
	private int m_id;
	/// <summary>
	/// Placeholder until SetPlayerData or SetName runs.
	/// </summary>
	private string m_name = "PlayerXX";
	private int m_lv;
	private int m_gold;
	private int m_crystal;
	private int m_currExp;
	private int m_maxExp;
	private int m_ap;
	private int m_cityOre;
	private int m_honorEle;
	private int m_starClastic;
	// 玩家头像
	private string m_portrait;
	// 遗失钥匙
	private int m_lostKey;
	// 友情点
	private int m_friendShip;
	private long m_createTime;
	private int m_tired;
	private int m_pvpBook;
	private int m_realPvpMedal;
	// VIP
	private GetVipInfoSC m_vipInfo;
	// 公会名称
	private string m_guildName = string.Empty;
	// PetId
	private int m_petId;
	/// <summary>
	/// Ridden pet id; the mount panel compares it with each mount to choose Ride or Cancel.
	/// </summary>
	private int m_mountPetId;
	private int m_characterCapacity;
    // 外观ID
    public string m_avatarName;
    // 队伍成员serdIdList
    private List<long> m_petFollowSerdIdList = new List<long>();


	private static KKPlayer m_self;
	public static KKPlayer sharedInstance()
	{
		if (m_self == null)
		{
			m_self = new KKPlayer();
		}
		return m_self;
	}

    /// <summary>
    /// Static, so Destroy leaves it intact.
    /// </summary>
    public static string m_staAccountName = string.Empty;

	/// <summary>
	/// Only drops the reference; the next sharedInstance call builds a new object with default
	/// fields.
	/// </summary>
	public static void Destroy()
	{
		m_self = null;
	}

	/// <summary>
	/// 保存用户登录信息
	/// </summary>
	/// <param name="data"></param>
	public void SetPlayerData(PlayerSC data)
	{
		// Level goes through SetLv so the character max level follows; fields absent from the
		// message keep their values.
		m_id = data.id;
		SetLv(data.level);
		m_name = data.name;
		SetPortrait(data.iconId);
		m_createTime = data.createTime;
		m_guildName = data.allianceName;
    }


	/// <summary>
	/// Each item adds its itemCount to its counter, so a gold item of 100 calls AddGold(100);
	/// action power and unknown ids are ignored.
	/// </summary>
	public void UpdatePlayerData(List<ItemMsg> itemList)
	{
		for (int i = 0; i < itemList.Count; ++ i)
		{
			switch ((KKItem.ID)itemList[i].itemId)
			{
			case KKItem.ID.E_GOLD:
				AddGold(itemList[i].itemCount);
				break;
			case KKItem.ID.E_CRYSTAL:
				AddCrystal(itemList[i].itemCount);
				break;
			case KKItem.ID.E_PLAYER_EXP:
				AddCurrExp(itemList[i].itemCount);
				break;
			case KKItem.ID.E_ACTION_POWER:
				break;
			case KKItem.ID.E_CITY_ORE:
				AddCityOre(itemList[i].itemCount);
				break;
			case KKItem.ID.E_LOST_KEY:
				AddLostKey(itemList[i].itemCount);
				break;
			case KKItem.ID.E_HONOR_ELEMENT:
				AddHonorEle(itemList[i].itemCount);
				break;
			case KKItem.ID.E_STAR_CLASTIC:
				AddStarClastic(itemList[i].itemCount);
				break;
			case KKItem.ID.E_FRINDSHIP:
				AddFriendShip(itemList[i].itemCount);
				break;
			case KKItem.ID.E_CHARACTER_CAPACITY:
				AddCapacity(itemList[i].itemCount);
				break;
			case KKItem.ID.E_TIRED:
				AddTired(itemList[i].itemCount);
				break;
			case KKItem.ID.E_PVP_BOOK:
				AddPvpBook(itemList[i].itemCount);
				break;
			case KKItem.ID.E_REAL_PVP_REWARD:
				AddRealPvpMedal(itemList[i].itemCount);
				break;
			default:
				break;
			}
		}
	}

	public int GetId()
	{
		return m_id;
	}
	/// <summary>
	/// Also copies the level to KKCharacterDataMgr.m_maxLv, including each level set by LevelUp.
	/// </summary>
	public void SetLv(int lv)
	{
		m_lv = lv;
		KKCharacterDataMgr.SharedInstance().m_maxLv = lv;
	}
	public int GetLv()
	{
		return m_lv;
	}
	public void SetName(string name)
	{
		m_name = name;
	}
	public string GetName()
	{
		return m_name;
	}
	public void SetCrystal(int crystal)
	{
		int oldCrystal = m_crystal;
		m_crystal = crystal;
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_CRYSTAL, oldCrystal);
	}
	/// <summary>
	/// Clamped at 0: subtracting 50 from 30 leaves 0 while the broadcast reports 30 as the old
	/// value.
	/// </summary>
	public void SubCrystal(int sub)
	{
		int oldCrystal = m_crystal;
		m_crystal -= sub;
		if (m_crystal < 0)
		{
			m_crystal = 0;
		}
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_CRYSTAL, oldCrystal);
	}
	public void AddCrystal(int add)
	{
		int oldCrystal = m_crystal;
		m_crystal += add;
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_CRYSTAL, oldCrystal);
	}
	public int GetCrystal()
	{
		return m_crystal;
	}

	/// <summary>
	/// SetGold and SubGold change gold without a broadcast, unlike AddGold.
	/// </summary>
	public void SetGold(int gold)
	{
		m_gold = gold;
	}
	public void SubGold(int sub)
	{
		m_gold -= sub;
		if (m_gold < 0)
		{
			m_gold = 0;
		}
	}
	public void AddGold(int add)
	{
		int oldGold = m_gold;
		m_gold += add;
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_GOLD, oldGold);
	}

	/// <summary>
	/// Capacity changes share the currency channel under E_CHARACTER_CAPACITY.
	/// </summary>
	public void AddCapacity(int add)
	{
		int oldCap = m_characterCapacity;
		m_characterCapacity += add;
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_CHARACTER_CAPACITY, oldCap);
	}
	public int GetGold()
	{
		return m_gold;
	}

	public void SetAp(int ap)
	{
		int old = m_ap;
		m_ap = ap;
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_ACTION_POWER, old);
	}
	public void AddAp(int ap)
	{
		int old = m_ap;
		m_ap += ap;
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_ACTION_POWER, old);
	}
	public int GetAp()
	{
		return m_ap;
	}
	/// <summary>
	/// Sets exp directly, with no leveling or broadcast.
	/// </summary>
	public void SetCurrExp(int exp)
	{
		m_currExp = exp;
	}
	public void AddCurrExp(int exp)
	{
		LevelUp(exp);
	}
	/// <summary>
	/// Adds exp level by level from the table returned by GetUserLvExpList, then always broadcasts
	/// CST_UPDATE_PLAYER_DATA.
	/// </summary>
	private void LevelUp(int exp)
	{
		bool upgrade = false;
		// 获取曾经获得的经验
		// 先加上原有的数值，然后检查是否升级，接着获取还剩余的经验值
		List<KKLocalUserLvExpInfo> userLvExpList = KKUserDataMgr.SharedInstance().GetUserLvExpList();
		// At or above the table's last level, exp is not added at all.
		if (m_lv < userLvExpList.Count)
		{
			int remainExp = exp;
			do
			{
				// 获得升级需要的经验值
				int nextNeedExp = userLvExpList[m_lv - 1].m_exp;
				// 计算出升级需要获取的经验值
				int needExp = nextNeedExp - m_currExp;
				if (remainExp >= needExp)
				{
					m_lv ++;
					// 剩余的经验值
					remainExp -= needExp;
					m_currExp = 0;
					upgrade = true;
				}
				else
				{
					// 增加经验值
					m_currExp += remainExp;
					break;
				}
			}
			while (m_lv < userLvExpList.Count);
		}
		SetLv(m_lv);

		Messenger.Broadcast(KKMacro.CST_UPDATE_PLAYER_DATA);
		// Level-up events fire once, with the final level, even when several levels are gained.
		if (upgrade)
		{
			Messenger.Broadcast<int>(KKMacro.CST_PLAYER_LEVEL_UP,m_lv);
			// 计费信息
			KKAndroidSdkMgr.SdkRoleLevelUp();
			// 统计信息
			KKStatisticsSdk.SetPlayerLv(m_lv);
		}
	}
	public int GetCurrExp()
	{
		return m_currExp;
	}
	public void SetMaxExp(int exp)
	{
		m_maxExp = exp;
	}
	public int GetMaxExp()
	{
		return m_maxExp;
	}
	
	public void SetCityOre(int ore)
	{
		int old = m_cityOre;
		m_cityOre = ore;
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_CITY_ORE, old);
	}
	/// <summary>
	/// Clamped at 0; the broadcast carries the value before the change.
	/// </summary>
	public void AddCityOre(int add)
	{
		int old = m_cityOre;
		m_cityOre += add;
		if (m_cityOre < 0)
		{
			m_cityOre = 0;
		}
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_CITY_ORE, old);
	}
	public int GetCityOre()
	{
		return m_cityOre;
	}

	public void SetPortrait(string portrait)
	{
		m_portrait = portrait;
	}

	public string GetPortrait()
	{
		return m_portrait;
	}
	public void SetFollowPetId(int id)
	{
		m_petId = id;
	}
	public int GetFollowPetId()
	{
		return m_petId;
	}

	public void SetMountPetId(int id)
	{
		m_mountPetId = id;
	}
	public int GetMountPetId()
	{
		return m_mountPetId;
	}

	/// <summary>
	/// Copies the elements, so later changes to the caller's list do not reach this one; the getter
	/// returns the internal list itself.
	/// </summary>
	public void SetPetFollowSerdId(List<long> serdIdList)
	{
		m_petFollowSerdIdList.Clear();
		for (int i = 0; i < serdIdList.Count; ++ i)
		{
			m_petFollowSerdIdList.Add(serdIdList[i]);
		}
	}
	public List<long> GetPetFollowSerdId()
	{
		return m_petFollowSerdIdList;
	}

	/// <summary>
	/// Clamped at 0 and, unlike most counters, not broadcast.
	/// </summary>
	public void AddLostKey(int keyAmount)
	{
		m_lostKey += keyAmount;
		if (m_lostKey < 0)
		{
			m_lostKey = 0;
		}
	}
	public int GetLostKey()
	{
		return m_lostKey;
	}

	public void AddHonorEle(int honor)
	{
		int old = m_honorEle;
		m_honorEle += honor;
		if (m_honorEle < 0)
		{
			m_honorEle = 0;
		}
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_HONOR_ELEMENT, old);
	}
	public int GetHonorEle()
	{
		return m_honorEle;
	}
	
	public void AddStarClastic(int starClastic)
	{
		int old = m_starClastic;
		m_starClastic += starClastic;
		if (m_starClastic < 0)
		{
			m_starClastic = 0;
		}
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_STAR_CLASTIC, old);
	}
	public int GetStarClastic()
	{
		return m_starClastic;
	}
	
	/// <summary>
	/// Clamped at 0 and reported on CST_UPDATE_TIRED, which carries no arguments.
	/// </summary>
	public void AddTired(int tired)
	{
		int old = m_tired;
		m_tired += tired;
		if (m_tired < 0)
		{
			m_tired = 0;
		}
		Messenger.Broadcast(KKMacro.CST_UPDATE_TIRED);
	}

	/// <summary>
	/// The threshold check itself lives in KKUserDataMgr.
	/// </summary>
	public bool IsEnoughTiredTrigPM()
	{
		return KKUserDataMgr.SharedInstance().IsEnoughTiredTrigPM(m_tired);
	}
	
	public int GetTired()
	{
		return m_tired;
	}
	
	public void AddFriendShip(int friendShip)
	{
		int old = m_friendShip;
		m_friendShip += friendShip;
		if (m_friendShip < 0)
		{
			m_friendShip = 0;
		}
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_FRINDSHIP, old);
	}
	
	public void AddRealPvpMedal(int pvpBook)
	{
		int old = m_realPvpMedal;
		m_realPvpMedal += pvpBook;
		if (m_realPvpMedal < 0)
		{
			m_realPvpMedal = 0;
		}
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_REAL_PVP_REWARD, old);
	}
	public int GetRealPvpMedal()
	{
		return m_realPvpMedal;
	}

	public void AddPvpBook(int pvpBook)
	{
		int old = m_pvpBook;
		m_pvpBook += pvpBook;
		if (m_pvpBook < 0)
		{
			m_pvpBook = 0;
		}
		Messenger.Broadcast<KKItem.ID, int>(KKMacro.CST_UPDATE_CURRENCY, KKItem.ID.E_PVP_BOOK, old);
	}
	public int GetPvpBook()
	{
		return m_pvpBook;
	}

	public int GetFriendShip()
	{
		return m_friendShip;
	}
	
	public void SetVipInfo(GetVipInfoSC info)
	{
		m_vipInfo = info;
		Messenger.Broadcast(KKMacro.CST_UPDATE_VIP_LV);
	}
	/// <summary>
	/// 充值更新VIP信息
	/// </summary>
	/// <param name="instance"></param>
	public void SetVipInfo(PrepaidSC instance)
	{
		m_vipInfo.vipLv = instance.vipLv;
		m_vipInfo.vipNeedCrystal = instance.vipNeedCrystal;
		m_vipInfo.vipRate = instance.vipRate;

		Messenger.Broadcast(KKMacro.CST_UPDATE_VIP_LV);
	}
	/// <summary>
	/// Returns -1 before any VIP info is set.
	/// </summary>
	public int GetVipLv()
	{
		if (m_vipInfo != null)
		{
			return m_vipInfo.vipLv;
		}
		return -1;
	}

	public GetVipInfoSC GetVipInfo()
	{
		return m_vipInfo;
	}

	public string GetGuildName()
	{
		return m_guildName;
	}
	public int GetCharacterCapacity()
	{
		return m_characterCapacity;
	}

	/// <summary>
	/// Raw numeric value as text, with no date formatting.
	/// </summary>
	public string GetCreateTime()
	{
		return m_createTime.ToString ();
	}

	public void SetGuildInfo(AllianceInfo info)
	{
		m_guildName = info.allianceName;
	}
}
