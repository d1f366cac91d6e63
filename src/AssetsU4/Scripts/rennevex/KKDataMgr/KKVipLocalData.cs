/*
 * Loads VIP tables into lists on a lazily created shared instance and answers lookups by linear
 * search. Level and ore rows come from rc2 XML through TBXML; the privilege, action-price and
 * gold-price lists come from a pb file. A VIP level becomes a privilege id through the level
 * table, and privilege queries match on that id. Price queries match a purchase count
 * (m_actionTimes, m_oreExtendCount or m_goldBuyTimes). LoadLocalData must run before any query,
 * since until then lookups return -1 or 0; PrepUpdateLoadLocalData empties every list and loads
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using protocol;
using LocalDataProto;

public class KKVipLocalDataMgr
{
	/// <summary>
	/// Created by the first GetInstance call. The public constructor still allows separate
	/// instances, each with its own lists.
	/// </summary>
	static KKVipLocalDataMgr m_self;

	public List<KKVipExpLocalData> m_vipExpDataList = new List<KKVipExpLocalData>();
	public List<KKBuyOreLocalData> m_buyOreDataList = new List<KKBuyOreLocalData>();

	public List<KKLocalVipPrivilegeData> m_vipPrivilegeDataList = new List<KKLocalVipPrivilegeData>(); // vip特权表
	public List<KKLocalVipTimeToPriceData> m_vipTimeToPriceList = new List<KKLocalVipTimeToPriceData>(); // 次数-价格对照表
	public List<KKLocalGoldToPriceData> m_goldToPriceList = new List<KKLocalGoldToPriceData>(); // 水晶购买金币对照

	/// <summary>
	/// Values 1 to 18 are passed as plain ints in the VipType arguments below, and several share
	/// one table column; E_MAX is 19.
	/// </summary>
	public enum VipTypePermission
	{
		E_AP = 1,
		E_ARENA = 2,
		E_ZODIAC = 3,
		E_PLUNDER = 4,
		E_DRAGIN = 5,
		E_RISKER = 6,
		E_ZODIACSHOP = 7,
		E_ARENASHOP = 8,
		E_TRADE = 9,
		E_WIPE = 10,
		E_ORE = 11,
		E_VIPSHOP = 12,
		E_PM_RECOVER = 13,
		E_PM_BUYGOLD = 14,
		E_PM_HARD_NPC_TIMES = 15,
		E_REAL_PVP_SHOP = 16,
		E_REWARD_PRICE_REFRESH = 17,
		E_FAST_FINISH_PRICE = 18,
		E_MAX,
	};

	public KKVipLocalDataMgr(){}

	public static KKVipLocalDataMgr GetInstance()
	{
		if (m_self == null)
		{
			m_self = new KKVipLocalDataMgr();
		}
		return m_self;
	}

	/// <summary>
	/// Counts rows, not the highest m_vipLv. Rows for levels 0 to 15 give 16, so this matches the
	/// top level only when levels start at 1 with no gaps.
	/// </summary>
	public int GetMaxVipLv()
	{
		return m_vipExpDataList.Count;
	}

	public void LoadLocalData()
	{
		LoadLocalVipExpData();
		LoadLocalBuyOreData();

		// The three pb lists replace the current list objects by reference, so a list obtained
		// before a reload keeps its old contents.
		KKlocalVipdataInfo vipPrivilege = new KKlocalVipdataInfo();
		KKFileUtils.ReadPbFile("/Xml/RC2/vipPrivilege.pb", vipPrivilege);
		m_vipPrivilegeDataList = vipPrivilege.m_vipPrivilegeList;
		m_vipTimeToPriceList = vipPrivilege.m_vipTimeToPriceList;
		m_goldToPriceList = vipPrivilege.m_goldToPriceList;
	}

	public void PrepUpdateLoadLocalData()
	{
		// The exp and ore loaders clear their own lists again, and the pb lists are then
		// reassigned. Anyone still holding one of the old pb lists therefore sees it empty.
		m_vipExpDataList.Clear();
		m_vipPrivilegeDataList.Clear();
		m_vipTimeToPriceList.Clear();
		m_buyOreDataList.Clear();
		m_goldToPriceList.Clear();
		LoadLocalData();
	}

	public void LoadLocalVipExpData()
	{
		m_vipExpDataList.Clear();
		string str = KKFileUtils.ReadXmlFile("/Xml/RC2/vipExp.rc2");
		TBXML tbxml = new TBXML(str);

		TBXML.TBXMLElement rootElement = tbxml.GetRootXMLElement();
		TBXML.TBXMLElement element = tbxml.childElement("vipExp", rootElement);
		// The first vipExp child and each sibling after it, whatever its name, become one row in
		// file order. A missing field keeps its default of 0 or null.
		do 
		{
			KKVipExpLocalData vipExpData = new KKVipExpLocalData();
			TBXML.TBXMLElement backElement = tbxml.childElement("vipLv", element);
			if (backElement != null)
				vipExpData.m_vipLv = KKUtils.ParseInt(tbxml.textForElement(backElement));

			backElement = tbxml.childElement("vipDescription", element);
			if (backElement != null)
				vipExpData.m_vipDescription = tbxml.textForElement(backElement);

			backElement = tbxml.childElement("vipExp", element);
			if (backElement != null)
				vipExpData.m_vipExp = KKUtils.ParseInt(tbxml.textForElement(backElement));

			backElement = tbxml.childElement("totalCrystalGet", element);
			if (backElement != null)
				vipExpData.m_totalCrystalGet = KKUtils.ParseInt(tbxml.textForElement(backElement));

			backElement = tbxml.childElement("vipPrivilegeId", element);
			if (backElement != null)
				vipExpData.m_vipPrivilegeId = KKUtils.ParseInt(tbxml.textForElement(backElement));

			m_vipExpDataList.Add(vipExpData);
			TBXML.TBXMLElement nextElement = element.nextSibling;
			element = nextElement;
		} while (element != null);
	}

	// 买矿石表：第几次购买，得到的矿石与花费的水晶
	public void LoadLocalBuyOreData()
	{
		m_buyOreDataList.Clear();
		string str = KKFileUtils.ReadXmlFile("/Xml/RC2/buyOre.rc2");
		TBXML tbxml = new TBXML(str);

		TBXML.TBXMLElement rootElement = tbxml.GetRootXMLElement();
		TBXML.TBXMLElement element = tbxml.childElement("buyOre", rootElement);
		// Same walk as the level table: one KKBuyOreLocalData per sibling, starting at the first
		// buyOre element.
		do
		{
			KKBuyOreLocalData buyOreData = new KKBuyOreLocalData();
			TBXML.TBXMLElement backElement = tbxml.childElement("oreExtendCount", element);
			if (backElement != null)
				buyOreData.m_oreExtendCount = KKUtils.ParseInt(tbxml.textForElement(backElement));

			backElement = tbxml.childElement("oreIncreaseNum", element);
			if (backElement != null)
				buyOreData.m_oreIncreaseNum = KKUtils.ParseInt(tbxml.textForElement(backElement));

			backElement = tbxml.childElement("oreCost", element);
			if (backElement != null)
				buyOreData.m_oreCost = KKUtils.ParseInt(tbxml.textForElement(backElement));

			m_buyOreDataList.Add(buyOreData);
			element = element.nextSibling;
		} while (element != null);
	}

	// 根据VIP等级得到演武场战斗次数
	public int GetVipChamResetTime(int vipLv)
	{
		// An unknown level yields -1 here; when no privilege row has id -1, the method returns 0.
		int vipId = VipPrivilegeId(vipLv);
		KKLocalVipPrivilegeData data = m_vipPrivilegeDataList.Find(p => p.m_privilegeId == vipId);
		if (data != null)
		{
			return (int)data.m_victoryRoadTimes;
		}
		return 0;
	}
	// 根据VIP等级得到Vip权限ID
	public int VipPrivilegeId(int vipLv)
	{
		// Returns the first row whose level matches. A row with m_vipLv 3 and m_vipPrivilegeId 4
		// turns level 3 into 4; an unlisted level gives -1.
		for (int i = 0; i< m_vipExpDataList.Count;i++)
		{
			if (vipLv == m_vipExpDataList[i].m_vipLv)
			{
				return m_vipExpDataList[i].m_vipPrivilegeId;
			}
		}
		return -1;
	}
	// 根据VIP权限Id得到扩充战队人物数量
	public int GetVipExtraCharacterSpace(int vipLv)
	{
		return 0;
	}
	public int GetPmRecoveryTimes(int vipLv)
	{
		// Same lookup as GetVipChamResetTime written as a loop; no match, an unknown level
		// included, returns 0.
		int vipId = VipPrivilegeId(vipLv);
		for (int i = 0; i < m_vipPrivilegeDataList.Count; i++)
		{
			if (vipId == m_vipPrivilegeDataList[i].m_privilegeId)
			{
				return m_vipPrivilegeDataList[i].m_pmRecoveryTimes;
			}
		}
		return 0;
	}
	// 根据玩家VIP等级和刷新次数，得到刷新次数限制
	public int RefreshNum(int privilegeId, int VipType)
	{
		for (int i = 0; i < m_vipPrivilegeDataList.Count; i ++)
		{
			if (privilegeId == m_vipPrivilegeDataList[i].m_privilegeId)
			{
				// E_PLUNDER, E_DRAGIN and E_RISKER share the risker column; wipe and trade share
				// m_wipeTimes, and ore and VIP shop share m_vipShopTimes. E_REWARD_PRICE_REFRESH
				// and E_FAST_FINISH_PRICE have no case, so break leaves only the switch and the
				// scan continues. The method then ends at -1 unless a later row repeats the id.
				switch (VipType)
				{
					case (int)VipTypePermission.E_AP:
						return m_vipPrivilegeDataList[i].m_apBuyTimes;
					case (int)VipTypePermission.E_ARENA:
						return m_vipPrivilegeDataList[i].m_arenaExtendChallenge;
					case (int)VipTypePermission.E_ARENASHOP:
						return m_vipPrivilegeDataList[i].m_arenaShopRefrsshTimes;
					case (int)VipTypePermission.E_PLUNDER:
					case (int)VipTypePermission.E_DRAGIN:
					case (int)VipTypePermission.E_RISKER:
						return m_vipPrivilegeDataList[i].m_riskerShopRefreshTimes;
					case (int)VipTypePermission.E_ZODIAC:
					case (int)VipTypePermission.E_ZODIACSHOP:
						return m_vipPrivilegeDataList[i].m_zodiacShopRefreshTimes;
					case (int)VipTypePermission.E_WIPE:
					case (int)VipTypePermission.E_TRADE:
						return m_vipPrivilegeDataList[i].m_wipeTimes;
					case (int)VipTypePermission.E_ORE:
					case (int)VipTypePermission.E_VIPSHOP:
						return m_vipPrivilegeDataList[i].m_vipShopTimes;
					case (int)VipTypePermission.E_PM_RECOVER:
						return m_vipPrivilegeDataList[i].m_pmExtraRecoveryTimes;
					case (int)VipTypePermission.E_PM_BUYGOLD:
						return m_vipPrivilegeDataList[i].m_pmGoldBuyTimes;
					case (int)VipTypePermission.E_PM_HARD_NPC_TIMES:
						return m_vipPrivilegeDataList[i].m_pmHardNpcTimes;
                    case (int)VipTypePermission.E_REAL_PVP_SHOP:
                        return m_vipPrivilegeDataList[i].m_allianceShopRefreshTimes;
					default:
						break;
				}
			}
		}
		return -1;
	}
	//根据玩家VIP等级和刷新次数，得到刷新所需水晶数
	public int VipExpendPrice(int Num, int VipType)
	{
		// Rows are matched on m_actionTimes, so Num=3 reads the row whose m_actionTimes is 3. A
		// count beyond the table, or a type without a case, returns -1.
		for (int i = 0; i < m_vipTimeToPriceList.Count; i ++)
		{
			if (Num == m_vipTimeToPriceList[i].m_actionTimes)
			{
				switch (VipType)
				{
					case (int)VipTypePermission.E_PLUNDER:
					case (int)VipTypePermission.E_DRAGIN:
					case (int)VipTypePermission.E_RISKER:
					case (int)VipTypePermission.E_ZODIAC:
						return m_vipTimeToPriceList[i].m_riskerShopPrice;
					case (int)VipTypePermission.E_ZODIACSHOP:
						return m_vipTimeToPriceList[i].m_zodiacShopPrice;
					case (int)VipTypePermission.E_ARENASHOP:
						return m_vipTimeToPriceList[i].m_arenaShopPrice;
					case (int)VipTypePermission.E_VIPSHOP:
							return m_vipTimeToPriceList[i].m_vipShopPrice;
					case (int)VipTypePermission.E_PM_RECOVER:
						return m_vipTimeToPriceList[i].m_pmExtendRecoveryPrice;
					case (int)VipTypePermission.E_PM_HARD_NPC_TIMES:
						return m_vipTimeToPriceList[i].m_hardNpcPrice;
					case (int)VipTypePermission.E_REAL_PVP_SHOP:
						return m_vipTimeToPriceList[i].m_realTimeArenaChallengePrice;
					default:
						break;
				}
			}
		}
		return -1;
	}
	// 根据购买矿石次数，得到购买消费的水晶数
	public int BuyOreExpendCry(int buyNum)
	{
		// Rows are matched on m_oreExtendCount; a count past the last row returns -1, as in
		// BuyOreNum below.
		for (int i = 0; i < m_buyOreDataList.Count; i++)
		{
			if (buyNum == m_buyOreDataList[i].m_oreExtendCount)
			{
				return m_buyOreDataList[i].m_oreCost;
			}
		}
		return -1;
	}
	// 根据购买矿石次数，得到购买矿石的数量
	public int BuyOreNum(int buyNum)
	{
		for (int i = 0; i < m_buyOreDataList.Count; i++)
		{
			if (buyNum == m_buyOreDataList[i].m_oreExtendCount)
			{
				return m_buyOreDataList[i].m_oreIncreaseNum;
			}
		}
		return -1;
	}

	/// <summary>
	/// Uses the same action-count rows as VipExpendPrice but mostly returns id columns. The
	/// reward-quest and fast-finish cases return their price columns, and -1 means no row or no
	/// case.
	/// </summary>
	public int VipExpendId(int Num, int VipType)
	{
		for (int i = 0; i < m_vipTimeToPriceList.Count; i++)
		{
			if (Num == m_vipTimeToPriceList[i].m_actionTimes)
			{
				switch (VipType)
				{
					case (int)VipTypePermission.E_PLUNDER:
					case (int)VipTypePermission.E_DRAGIN:
					case (int)VipTypePermission.E_RISKER:
					case (int)VipTypePermission.E_ZODIAC:
						return m_vipTimeToPriceList[i].m_riskerShopId;
					case (int)VipTypePermission.E_ZODIACSHOP:
						return m_vipTimeToPriceList[i].m_zodiacShopId;
					case (int)VipTypePermission.E_ARENASHOP:
						return m_vipTimeToPriceList[i].m_arenaShopId;
					case (int)VipTypePermission.E_REAL_PVP_SHOP:
						return m_vipTimeToPriceList[i].m_realTimeArenaChallengeId;
					case (int)VipTypePermission.E_REWARD_PRICE_REFRESH:
						return m_vipTimeToPriceList[i].m_rewardQuestPrice;
					case (int)VipTypePermission.E_FAST_FINISH_PRICE:
						return m_vipTimeToPriceList[i].m_fastfFinishStarPrice;
					default:
						break;

				}
			}
		}
		return -1;
	}

    //获取免费刷新任务总数
    public int GetFreeCount()
    {
        int num = 0;
        // Reads exactly the first 20 rows, so the list must hold at least 20 or indexing throws
        // ArgumentOutOfRangeException. Rows after the 20th are not counted.
        for (int i = 0; i < 20; i++)
        {
            if (m_vipTimeToPriceList[i].m_rewardQuestPrice == 0)
            {
                num++;
            }
            
        }
        return num;
    }

	// 根据vip购买次数得到消费水晶数量
	public int GetCostCryStalCount(int buyTimes)
	{
		// A missing count returns 0 rather than -1, the same value as a row whose cost is 0;
		// GetBuyGoldNum behaves the same way.
		for (int i = 0; i < m_goldToPriceList.Count; i ++) 
		{
			if (m_goldToPriceList[i].m_goldBuyTimes == buyTimes)
			{
				return m_goldToPriceList[i].m_costCount;
			}
		}
		return 0;
	}
	// 根据vip购买次数得到购买金币的数量
	public int GetBuyGoldNum(int buyTimes)
	{
		for (int i = 0; i < m_goldToPriceList.Count; i ++) 
		{
			if (m_goldToPriceList[i].m_goldBuyTimes == buyTimes)
			{
				return m_goldToPriceList[i].m_goldGetCount;
			}
		}
		return 0;
	}
}


/// <summary>
/// One vipExp row. m_vipPrivilegeId links a level to its privilege row through VipPrivilegeId.
/// </summary>
public class KKVipExpLocalData
{
	public int m_vipLv;
	public string m_vipDescription;
	public int m_vipExp;
	public int m_totalCrystalGet;
	public int m_vipPrivilegeId;
}
public class KKVipPrivilegeData
{
	public int m_privilegeId;// vip权限ID
	public int m_apBuyTimes; // 购买Ap次数
	public int m_oreBuyTimes; // 矿石额外购买次数
	public int m_wipeTimes; // 扫荡次数
	public int m_wipeCoolTime; // 扫荡冷却时间
	public int m_arenaCooldownCd; // 冷却减少时间
	public int m_arenaExtendChallenge; // 扩展挑战次数
	public int m_templeRefreshTimes; // 玲珑宝塔刷新次数
	public int m_warCooldownTimes; // 战役战胜次数刷新
	public int m_dragonRaidTimes; // 二龙戏珠挑战次数刷新
	public int m_tradeTimes; // 交易次数刷新
	public int m_riskerShopRefreshTimes; // 商人刷新次数
	public int m_zodiaShopRefreshTimes; // 十二星象刷新次数
	public int m_arenaShopRefrsshTimes; // 演舞商人刷新次数
	public bool IswipeFunction; // 战役扫荡功能权限
	public bool IswipeContinuousFunction; // 连续扫荡功能权限
	public bool IsquickStrengFunction; // 快速强化按钮
	public int m_bastionSpace; // 商栈开启格子数
	public int m_vipShopTimes; // 神秘商店商品限购次数
	public int m_arenaResetTimes; // 是否可重置挑战次数

	public int m_pmRecoveryTimes; // 是否回复体力次数
	public int m_pmExtraRecoveryTimes; // 体力额外回复的次数
	public int m_pmGoldBuyTimes; // 体力将金币购买为体力购买次数
	public int m_pmHardNpcTimes; // 体力挑战困难度npc的次数
}
public class KKVipTimeToPriceData
{
	public int m_actionTimes;
	public int m_templeRefreshPrice; // 玲珑宝塔刷新价格
	public int m_templeRefreshId; // 玲珑宝塔刷新资源任务获得ID
	public int m_warCooldownPrice; // 战胜CD花费价格
	public int m_warCooldownId;
	public int m_dragonRaidPrice; // 二龙戏珠刷新价格
	public int m_dragonRaidId;
	public int m_riskerShopPrice; // 商人刷新价格
	public int m_riskerShopId;
	public int m_zodiacShopPrice; // 星象商店刷新
	public int m_zodiacShopId;
	public int m_arenaShopPrice; // 演武场商店刷新
	public int m_arenaShopId;
	public int m_vipShopPrice; // VIP神秘商店刷新
	public int m_vipShopId;
	public int m_arenaResetId; // 演武场挑战次数花费消费
	public int m_arenaResetPrice;
	public int m_eliteFourRaidId; // 兄弟协战花费的消费id
	public int m_eliteFourRaidPrice;

	public int m_pmExtendRecoveryPrice; // 每次回复的花费
	public int m_pmExtendRecoveryId;
	public int m_pmHardNpcId;
	public int m_hardNpcPrice; // 困难的花费
}
/// <summary>
/// One buyOre row; m_oreExtendCount is the key matched by BuyOreExpendCry and BuyOreNum.
/// </summary>
public class KKBuyOreLocalData
{
	public int m_oreExtendCount; // 购买次数
	public int m_oreIncreaseNum; // 购买矿石的数量 
	public int m_oreCost; // 购买花费的水晶数量
}
public class KKGoldToPriceData
{
	public int m_goldBuyTimes; // 获得金币的倍数
	public int m_costId; // 消耗货币ID
	public int m_costCount; // 消耗水晶数量
	public int m_goldGetCount; // 获得金币的数量
}
