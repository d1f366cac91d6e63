/*
 * Keeps the player's backpack as server ItemMsg entries next to static item, drop, forging,
 * improvement and lottery tables read from one protobuf file, and answers type, quality and
 * forging questions by joining the two. One lazily created shared instance owns every list.
 * LoadLocalItemsData must run before lookups that need the tables, and server changes come in
 * through UpdatePbItemList and UpdateDynamicChestList. Item lookups go through GetLocalItemInfo,
 * which searches the static table and then builds entries for server-sent chests, so most
 * classifiers see both sources. Forging checks compare a recipe's materials with backpack counts
 * and the player's gold and ore, going one recipe level down for short materials and recording
 * them in shared one-key state.
 */
using System;
using System.Collections.Generic;
using LocalDataProto;
using protocol;
using UnityEngine;
public class KKItemDataMgr
{
	/// <summary>
	/// Server-side backpack entries, at most one per itemId as UpdatePbItemList maintains it;
	/// itemCount is adjusted in place by deltas.
	/// </summary>
	private List<ItemMsg> m_pbItemList = new List<ItemMsg>();

	/// <summary>
	/// Chests defined by the server rather than the static table; GetLocalItemInfo falls back to
	/// these when an id is not in m_localItemList.
	/// </summary>
	private List<Chest2> m_dynamicChestList = new List<Chest2>();

	private List<KKLocalItemInfo> m_localItemList = new List<KKLocalItemInfo>();

	private List<KKLocalItemDrop> m_localDropList = new List<KKLocalItemDrop>();

	private List<KKLocalEquipmentForging> m_localEquipmentForgingList = new List<KKLocalEquipmentForging>();

	private List<KKEquipmentImproveCond> m_equipmentImproveCondList = new List<KKEquipmentImproveCond>();

	private List<KKBlackSmithImproveInfo> m_blackSmithImproveInfoList = new List<KKBlackSmithImproveInfo>();

	private List<KKItemLotteryInfo> m_itemLotteryInfoList = new List<KKItemLotteryInfo>();

	/// <summary>
	/// Unlike the other tables this one has no initializer, so it stays null until
	/// LoadLocalItemInfo assigns it.
	/// </summary>
	private List<KKEquipmentImproveLimit> m_equipmentImproveLimitList;

	/// <summary>
	/// Shared across all instances; DecideNextMaterialNum sets it on every call, and
	/// IsCompoundEquipment reads it to decide whether to record sub-materials.
	/// </summary>
	public static bool isOneKeyCompound;

	/// <summary>
	/// Ids of materials that IsCompoundEquipment found short but forgeable from their own recipes;
	/// this class only appends to it and never clears it.
	/// </summary>
	public List<int> m_oneKeyCompoundIdList = new List<int>();

	/// <summary>
	/// Matches the twelve ability cases handled in GetEquipmentImproveString; raising it without
	/// adding a case adds no text.
	/// </summary>
	public const int CST_MAX_EQUIPMENT_IMPROVE_ABILITY = 12;

	/// <summary>
	/// Outcome codes returned by IsCompoundEquipment; only E_COMPOUND_SUCCEED means the recipe can
	/// be forged now.
	/// </summary>
	public enum CompoundEquiType
	{
		E_GOLD_NOT_ENOUGH,
		E_MATERIAL_NOT_ENOUGH,
		E_ORE_NOT_ENOUGH,
		E_COMPOUND_SUCCEED,
		E_WHITE_EQUIPMENT,
		E_NULL
	}

	private static KKItemDataMgr m_self = null;

	public KKItemDataMgr()
	{
	}

	/// <summary>
	/// Creates the instance on first call and returns the same one afterwards; the static helpers
	/// that read m_self directly depend on this having run first.
	/// </summary>
	public static KKItemDataMgr SharedInstance()
	{
		if (m_self == null)
		{
			m_self = new KKItemDataMgr();
		}
		return m_self;
	}

	/// <summary>
	/// Matches each backpack entry against m_localItemList only, so server-sent chests, which exist
	/// only in m_dynamicChestList, are never returned here. Each entry costs a linear Find over the
	/// static table.
	/// </summary>
	public static List<ItemMsg> GetItemMsgByType(int type)
	{
		List<ItemMsg> list = new List<ItemMsg>();
		KKLocalItemInfo kKLocalItemInfo;
		foreach (ItemMsg pbItem in m_self.m_pbItemList)
		{
			ItemMsg msg = pbItem;
			kKLocalItemInfo = m_self.m_localItemList.Find((KKLocalItemInfo p) => p.m_id == msg.itemId);
			if (kKLocalItemInfo != null && kKLocalItemInfo.m_type == type)
			{
				list.Add(msg);
			}
		}
		return list;
	}

	/// <summary>
	/// Searches only the static table; types of server-sent chests are not included.
	/// </summary>
	public static List<KKLocalItemInfo> GetLocalItemByType(int type)
	{
		List<KKLocalItemInfo> list = new List<KKLocalItemInfo>();
		foreach (KKLocalItemInfo localItem in m_self.m_localItemList)
		{
			if (localItem.m_type == type)
			{
				list.Add(localItem);
			}
		}
		return list;
	}

	public void ClearPbItemList()
	{
		m_pbItemList.Clear();
	}

	/// <summary>
	/// Matching is by itemId, not by object identity, so a fresh message with an existing id counts
	/// as contained.
	/// </summary>
	public bool CheckIfContainPbItem(ItemMsg item)
	{
		if (GetPbItemInfo(item.itemId) != null)
		{
			return true;
		}
		return false;
	}

	public bool CheckIfContainPbItem(int id)
	{
		if (GetPbItemInfo(id) != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Removes only the first entry with this id, which is enough while ids stay unique in the
	/// list.
	/// </summary>
	public void RemovePbItem(int itemId)
	{
		for (int i = 0; i < m_pbItemList.Count; i++)
		{
			if (m_pbItemList[i].itemId == itemId)
			{
				m_pbItemList.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// List.Remove uses the ItemMsg's Equals, so this removes a matching stored entry, not the
	/// first one with the same id.
	/// </summary>
	public void RemovePbItem(ItemMsg item)
	{
		m_pbItemList.Remove(item);
	}

	/// <summary>
	/// Treats item.itemCount as a delta: stored 5 plus incoming -5 gives 0, and the entry is
	/// removed. An id not already stored is ignored here.
	/// </summary>
	public void UpdatePbItem(ItemMsg item)
	{
		for (int i = 0; i < m_pbItemList.Count; i++)
		{
			if (m_pbItemList[i].itemId == item.itemId)
			{
				m_pbItemList[i].itemCount += item.itemCount;
				if (m_pbItemList[i].itemCount <= 0)
				{
					m_pbItemList.RemoveAt(i);
				}
				break;
			}
		}
	}

	/// <summary>
	/// New backpack ids are stored as the incoming message object itself; known ids have their
	/// count changed by the incoming amount through UpdatePbItem.
	/// </summary>
	public void UpdatePbItemList(List<ItemMsg> itemList)
	{
		// The flag is set in both branches, so any non-empty list triggers the two broadcasts
		// below, even when it held only ids that IsBackpackItem rejects.
		bool flag = false;
		for (int i = 0; i < itemList.Count; i++)
		{
			if (IsBackpackItem(itemList[i].itemId))
			{
				if (!CheckIfContainPbItem(itemList[i]))
				{
					m_pbItemList.Add(itemList[i]);
				}
				else
				{
					UpdatePbItem(itemList[i]);
				}
				flag = true;
			}
			else
			{
				// Ids excluded by IsBackpackItem, such as gold or exp, are not stored but still
				// count as a change.
				flag = true;
			}
		}
		if (flag)
		{
			Messenger.Broadcast(KKMacro.CST_BACKPACK_ITEMS_UPDATE);
			Messenger.Broadcast(KKMacro.CST_CHARACTER_UPDATE_RED_POINT);
		}
	}

	/// <summary>
	/// Returns the live internal list, not a copy, so changes made by callers change the backpack
	/// state.
	/// </summary>
	public List<ItemMsg> GetPbItemList()
	{
		return m_pbItemList;
	}

	/// <summary>
	/// Same live list as GetPbItemList.
	/// </summary>
	public List<ItemMsg> GetBackpackList()
	{
		return m_pbItemList;
	}

	/// <summary>
	/// True when some backpack entry has a local type other than 1, the type code IsCurrency tests
	/// for.
	/// </summary>
	public bool IsBackPackHaveItem()
	{
		List<ItemMsg> list = new List<ItemMsg>();
		for (int i = 0; i < m_pbItemList.Count; i++)
		{
			KKLocalItemInfo localItemInfo = GetLocalItemInfo(m_pbItemList[i].itemId);
			if (localItemInfo.m_type != 1)
			{
				list.Add(m_pbItemList[i]);
			}
		}
		if (list.Count > 0)
		{
			return true;
		}
		return false;
	}

	public ItemMsg GetPbItemInfo(int id)
	{
		for (int i = 0; i < m_pbItemList.Count; i++)
		{
			if (m_pbItemList[i].itemId == id)
			{
				return m_pbItemList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the count of the first entry with this id, or 0 when the id is absent.
	/// </summary>
	public int GetBackpackItemAmount(int id)
	{
		for (int i = 0; i < m_pbItemList.Count; i++)
		{
			if (m_pbItemList[i].itemId == id)
			{
				return m_pbItemList[i].itemCount;
			}
		}
		return 0;
	}

	public bool IsBackpackItemExist(int id)
	{
		if (GetBackpackItemAmount(id) > 0)
		{
			return true;
		}
		return false;
	}

	public bool IsLightCrystal(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		// Type code 800 marks the items this method and GetBackpackLightCrystalDict select.
		if (localItemInfo != null && localItemInfo.m_type == 800)
		{
			return true;
		}
		return false;
	}

	public List<ItemMsg> GetBackpackLightCrystalList()
	{
		List<ItemMsg> list = new List<ItemMsg>();
		for (int i = 0; i < m_pbItemList.Count; i++)
		{
			if (IsLightCrystal(m_pbItemList[i].itemId))
			{
				list.Add(m_pbItemList[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Keys are the stored ItemMsg objects, each paired with the item info resolved by
	/// GetLocalItemInfo.
	/// </summary>
	public Dictionary<ItemMsg, KKLocalItemInfo> GetBackpackLightCrystalDict()
	{
		Dictionary<ItemMsg, KKLocalItemInfo> dictionary = new Dictionary<ItemMsg, KKLocalItemInfo>();
		for (int i = 0; i < m_pbItemList.Count; i++)
		{
			KKLocalItemInfo localItemInfo = GetLocalItemInfo(m_pbItemList[i].itemId);
			if (localItemInfo.m_type == 800)
			{
				dictionary.Add(m_pbItemList[i], localItemInfo);
			}
		}
		return dictionary;
	}

	public List<KKLocalEquipmentForging> GetEquipmentForgingList()
	{
		return m_localEquipmentForgingList;
	}

	/// <summary>
	/// Looks up a recipe by the equipment it produces; null means the id has no forging recipe.
	/// </summary>
	public KKLocalEquipmentForging GetEquipmentForgingInfo(int propertyId)
	{
		for (int i = 0; i < m_localEquipmentForgingList.Count; i++)
		{
			if (propertyId == m_localEquipmentForgingList[i].m_equipmentId)
			{
				return m_localEquipmentForgingList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the product of the first recipe whose material list contains the id, or 0 when no
	/// recipe uses it.
	/// </summary>
	public int GetForgingequipmentId(int materialId)
	{
		for (int i = 0; i < m_localEquipmentForgingList.Count; i++)
		{
			for (int j = 0; j < m_localEquipmentForgingList[i].m_matItemList.Count; j++)
			{
				if (materialId == m_localEquipmentForgingList[i].m_matItemList[j].m_id)
				{
					return m_localEquipmentForgingList[i].m_equipmentId;
				}
			}
		}
		return 0;
	}

	public List<KKItemLotteryInfo> GetItemLotteryList()
	{
		return m_itemLotteryInfoList;
	}

	/// <summary>
	/// Returns the id itself when it is a plan (type 900), and 0 otherwise.
	/// </summary>
	public int GetPlanFromItemLottery(int id)
	{
		if (IsPlan(id))
		{
			return id;
		}
		return 0;
	}

	/// <summary>
	/// Returns the id itself when IsExtractOther accepts it, and 0 otherwise.
	/// </summary>
	public int GetOtherFromItemLottery(int id)
	{
		if (IsExtractOther(id))
		{
			return id;
		}
		return 0;
	}

	public bool CheckIfContainDynamicChest(Chest2 chest)
	{
		for (int i = 0; i < m_dynamicChestList.Count; i++)
		{
			if (m_dynamicChestList[i].id == chest.id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// New chests are stored as the incoming objects. Known chests are updated in place, so any
	/// code holding the stored Chest2 sees the new values.
	/// </summary>
	public void UpdateDynamicChestList(ChestListSC list)
	{
		for (int i = 0; i < list.chest.Count; i++)
		{
			if (!CheckIfContainDynamicChest(list.chest[i]))
			{
				m_dynamicChestList.Add(list.chest[i]);
				continue;
			}
			Chest2 chest = GetDynamicChestInfo(list.chest[i].id);
			chest.chestQuality = list.chest[i].chestQuality;
			chest.description = list.chest[i].description;
			// The drop list is cleared and refilled, not appended, so an update replaces the old
			// drops entirely.
			chest.dropItem.Clear();
			for (int j = 0; j < list.chest[i].dropItem.Count; j++)
			{
				chest.dropItem.Add(list.chest[i].dropItem[j]);
			}
			chest.icon = list.chest[i].icon;
			chest.name = list.chest[i].name;
		}
	}

	public Chest2 GetDynamicChestInfo(int chestId)
	{
		for (int i = 0; i < m_dynamicChestList.Count; i++)
		{
			if (m_dynamicChestList[i].id == chestId)
			{
				return m_dynamicChestList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Reads every static table from one protobuf file and replaces the list references. Lists
	/// handed out earlier, for example by GetEquipmentForgingList, keep the old data after a
	/// reload.
	/// </summary>
	private void LoadLocalItemInfo()
	{
		KKLocalItemList item = new KKLocalItemList();
		KKFileUtils.ReadPbFile<KKLocalItemList>("/Xml/RC2/items.pb", item);
		m_localItemList = item.m_itemList;
		m_localDropList = item.m_dropList;
		m_localEquipmentForgingList = item.m_forgingList;
		m_equipmentImproveCondList = item.m_equipmentImproveCondList;
		m_blackSmithImproveInfoList = item.m_blackSmithImproveInfoList;
		m_itemLotteryInfoList = item.m_itemLotteryList;
		m_equipmentImproveLimitList = item.m_equipmentImproveLimitList;
	}

	/// <summary>
	/// Returns the m_MaxLv of the first entry whose m_quality matches, or 0 when no entry matches.
	/// </summary>
	public int GetEquipmentImproveLimitLv(int quality)
	{
		for (int i = 0; i < m_equipmentImproveLimitList.Count; i++)
		{
			if (quality == m_equipmentImproveLimitList[i].m_quality)
			{
				return m_equipmentImproveLimitList[i].m_MaxLv;
			}
		}
		return 0;
	}

	public void LoadLocalItemsData()
	{
		LoadLocalItemInfo();
	}

	/// <summary>
	/// Checks the static table first. If the id is not there, it builds a new KKLocalItemInfo from
	/// a matching server chest with type code 1200 on every call, so the result is a snapshot that
	/// later chest updates do not change. Returns null when neither source has the id.
	/// </summary>
	public KKLocalItemInfo GetLocalItemInfo(int id)
	{
		for (int i = 0; i < m_localItemList.Count; i++)
		{
			if (id == m_localItemList[i].m_id)
			{
				return m_localItemList[i];
			}
		}
		for (int j = 0; j < m_dynamicChestList.Count; j++)
		{
			if (m_dynamicChestList[j].id == id)
			{
				return new KKLocalItemInfo
				{
					m_id = id,
					m_name = m_dynamicChestList[j].name,
					m_qulity = m_dynamicChestList[j].chestQuality,
					m_type = 1200,
					m_iconName = m_dynamicChestList[j].icon,
					m_desc = m_dynamicChestList[j].description,
					m_sellPrice = m_dynamicChestList[j].chestPrice
				};
			}
		}
		return null;
	}

	/// <summary>
	/// Reverse lookup from m_characterId to item id; the first match wins and -1 means none.
	/// </summary>
	public int GetLocalItemIdByCardId(int cardId)
	{
		for (int i = 0; i < m_localItemList.Count; i++)
		{
			if (cardId == m_localItemList[i].m_characterId)
			{
				return m_localItemList[i].m_id;
			}
		}
		return -1;
	}

	/// <summary>
	/// Ids in the listed KKItem.ID cases are kept out of the backpack list; every other id,
	/// including ids outside the enum, counts as a backpack item.
	/// </summary>
	public static bool IsBackpackItem(int id)
	{
		bool result = true;
		switch ((KKItem.ID)id)
		{
		case KKItem.ID.E_GOLD:
		case KKItem.ID.E_CRYSTAL:
		case KKItem.ID.E_PLAYER_EXP:
		case KKItem.ID.E_CHARACTER_EXP:
		case KKItem.ID.E_PVP_BOOK:
		case KKItem.ID.E_FRINDSHIP:
		case KKItem.ID.E_GUILD_CERT:
		case KKItem.ID.E_STAR_CLASTIC:
		case KKItem.ID.E_CITY_ORE:
		case KKItem.ID.E_ACTION_POWER:
		case KKItem.ID.E_PVP_TICKET:
		case KKItem.ID.E_BATTLE_BUGLE:
		case KKItem.ID.E_LOST_KEY:
		case KKItem.ID.E_ACHIVEMENT:
			result = false;
			break;
		}
		return result;
	}

	public bool IsSpriteBall(KKLocalItemInfo itemInfo)
	{
		if (itemInfo != null)
		{
			if (itemInfo.m_type == 2)
			{
				return true;
			}
		}
		else
		{
			UnityEngine.Debug.LogError("The Local item is not exist, id=");
		}
		return false;
	}

	public bool IsSpriteBall(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsSpriteBall(localItemInfo);
	}

	public bool IsExpendItem(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsExpendItem(localItemInfo);
	}

	public bool IsExpendItem(KKLocalItemInfo itemInfo)
	{
		if (itemInfo != null)
		{
			// Types 4, 7, 8 and 14 all count as expendable, so every item accepted by
			// IsBattleExpendItem (4) or IsFruitItem (14) is also accepted here.
			if (itemInfo.m_type == 4 || itemInfo.m_type == 7 || itemInfo.m_type == 8 || itemInfo.m_type == 14)
			{
				return true;
			}
		}
		else
		{
			UnityEngine.Debug.LogError("The Local item is not exist, id=");
		}
		return false;
	}

	public bool IsStudyBoxItem(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsStudyBoxItem(localItemInfo);
	}

	public bool IsStudyBoxItem(KKLocalItemInfo itemInfo)
	{
		if (itemInfo != null && itemInfo.m_type == 3)
		{
			return true;
		}
		return false;
	}

	public bool IsOtherItem(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsOtherItem(localItemInfo);
	}

	public bool IsOtherItem(KKLocalItemInfo itemInfo)
	{
		// True for a known item that is not type 3 or 2, not expendable, and not a material type
		// (5 or 9). Material here means IsMaterialType, not IsMaterial with code 500.
		if (itemInfo != null && itemInfo.m_type != 3 && itemInfo.m_type != 2 && !IsExpendItem(itemInfo) && !IsMaterialType(itemInfo))
		{
			return true;
		}
		return false;
	}

	public bool IsFruitItem(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsFruitItem(localItemInfo);
	}

	public bool IsFruitItem(KKLocalItemInfo itemInfo)
	{
		if (itemInfo != null && itemInfo.m_type == 14)
		{
			return true;
		}
		return false;
	}

	public bool IsBattleExpendItem(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsBattleExpendItem(localItemInfo);
	}

	public bool IsBattleExpendItem(KKLocalItemInfo itemInfo)
	{
		if (itemInfo != null && itemInfo.m_type == 4)
		{
			return true;
		}
		return false;
	}

	public bool IsMaterialType(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsMaterialType(localItemInfo);
	}

	public bool IsMaterialType(KKLocalItemInfo itemInfo)
	{
		if (itemInfo != null)
		{
			// Types 5 and 9; this is a different set from IsMaterial, which checks code 900-range
			// type 500.
			if (itemInfo.m_type == 5 || itemInfo.m_type == 9)
			{
				return true;
			}
		}
		else
		{
			UnityEngine.Debug.LogError("The Local item is not exist, id=");
		}
		return false;
	}

	public bool IsTakeType(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsTakeType(localItemInfo);
	}

	public bool IsTakeType(KKLocalItemInfo itemInfo)
	{
		if (itemInfo != null)
		{
			if (itemInfo.m_type == 6)
			{
				return true;
			}
		}
		else
		{
			UnityEngine.Debug.LogError("The Local item is not exist, id=");
		}
		return false;
	}

	public bool IsEquipment(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsEquipment(localItemInfo);
	}

	public bool IsEquipment(KKLocalItemInfo itemInfo)
	{
		if (itemInfo != null)
		{
			if (itemInfo.m_type == 100)
			{
				return true;
			}
		}
		else
		{
			UnityEngine.Debug.LogError("The Local item is not exist, id=");
		}
		return false;
	}

	/// <summary>
	/// Logs and returns null when the id is unknown, while GetItemNameByQuality(int) returns an
	/// empty string in that case.
	/// </summary>
	public string GetItemName(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		if (localItemInfo != null)
		{
			return localItemInfo.m_name;
		}
		UnityEngine.Debug.LogError("The Local item is not exist, id=" + id);
		return null;
	}

	/// <summary>
	/// Searches the static table only, for type code 600; server chests never match.
	/// </summary>
	public bool IsTradeItem(int id)
	{
		for (int i = 0; i < m_localItemList.Count; i++)
		{
			if (id == m_localItemList[i].m_id && m_localItemList[i].m_type == 600)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns m_characterId for the item, or -1 when the id is not in the static table.
	/// </summary>
	public int GetCharacterPetId(int id)
	{
		for (int i = 0; i < m_localItemList.Count; i++)
		{
			if (id == m_localItemList[i].m_id)
			{
				return m_localItemList[i].m_characterId;
			}
		}
		return -1;
	}

	public List<ItemMsg> GetTradeItemList()
	{
		List<ItemMsg> list = new List<ItemMsg>();
		for (int i = 0; i < m_pbItemList.Count; i++)
		{
			if (IsTradeItem(m_pbItemList[i].itemId))
			{
				list.Add(m_pbItemList[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Unknown ids are logged and skipped instead of stopping the loop.
	/// </summary>
	public Dictionary<ItemMsg, KKLocalItemInfo> GetTradeItemDict()
	{
		Dictionary<ItemMsg, KKLocalItemInfo> dictionary = new Dictionary<ItemMsg, KKLocalItemInfo>();
		for (int i = 0; i < m_pbItemList.Count; i++)
		{
			KKLocalItemInfo localItemInfo = GetLocalItemInfo(m_pbItemList[i].itemId);
			if (localItemInfo != null)
			{
				if (localItemInfo.m_type == 600)
				{
					dictionary.Add(m_pbItemList[i], localItemInfo);
				}
			}
			else
			{
				UnityEngine.Debug.LogError("The Local item is not exist, id=" + m_pbItemList[i].itemId);
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Takes a type code, not an item id. 1200 is the type GetLocalItemInfo gives server chests, so
	/// those always pass.
	/// </summary>
	public bool CheckIfCanUse(int type)
	{
		if (type == 200 || type == 7 || type == 1200)
		{
			return true;
		}
		return false;
	}

	public KKLocalItemDrop GetDropInfo(int dropId)
	{
		for (int i = 0; i < m_localDropList.Count; i++)
		{
			if (m_localDropList[i].m_dropId == dropId)
			{
				return m_localDropList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null when the drop has no entries. Ids missing from both item sources add a null
	/// entry, so the list can contain nulls.
	/// </summary>
	public List<KKLocalItemInfo> GetDropItemList(int dropId)
	{
		List<KKLocalItemDrop.DropInfo> dropInfoList = GetDropInfo(dropId).m_dropInfoList;
		if (dropInfoList == null || dropInfoList.Count == 0)
		{
			return null;
		}
		List<KKLocalItemInfo> list = new List<KKLocalItemInfo>();
		for (int i = 0; i < dropInfoList.Count; i++)
		{
			KKLocalItemInfo item = GetLocalItemInfo(dropInfoList[i].m_itemId);
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// Returns whatever KKUISystem.OpenRechargeGold returns for this cost; the check itself is done
	/// there.
	/// </summary>
	public static bool IsCostGoldEnough(int costGold)
	{
		return KKSingleton<KKUISystem>.Instance.OpenRechargeGold(costGold);
	}

	public static bool IsCrystalEnough(int needCrystal)
	{
		return KKSingleton<KKUISystem>.Instance.OpenRechargeDiamond(needCrystal);
	}

	/// <summary>
	/// The IsEquipmentX helpers compare m_equipmentType with fixed slot codes 1 to 6, one code per
	/// helper.
	/// </summary>
	public bool IsEquipmentWeapon(int type)
	{
		if (type == 1)
		{
			return true;
		}
		return false;
	}

	public bool IsEquipmentWeapon(KKLocalEquipmentForging item)
	{
		return IsEquipmentWeapon(item.m_equipmentType);
	}

	public bool IsEquipmentHead(int type)
	{
		if (type == 2)
		{
			return true;
		}
		return false;
	}

	public bool IsEquipmentHead(KKLocalEquipmentForging item)
	{
		return IsEquipmentHead(item.m_equipmentType);
	}

	public bool IsEquipmentTorso(int type)
	{
		if (type == 3)
		{
			return true;
		}
		return false;
	}

	public bool IsEquipmentTorso(KKLocalEquipmentForging item)
	{
		return IsEquipmentTorso(item.m_equipmentType);
	}

	public bool IsEquipmentLeg(int type)
	{
		if (type == 4)
		{
			return true;
		}
		return false;
	}

	public bool IsEquipmentLeg(KKLocalEquipmentForging item)
	{
		return IsEquipmentLeg(item.m_equipmentType);
	}

	public bool IsEquipmentFoot(int type)
	{
		if (type == 5)
		{
			return true;
		}
		return false;
	}

	public bool IsEquipmentFoot(KKLocalEquipmentForging item)
	{
		return IsEquipmentFoot(item.m_equipmentType);
	}

	public bool IsEquipmentJewelry(int type)
	{
		if (type == 6)
		{
			return true;
		}
		return false;
	}

	public bool IsEquipmentJewelry(KKLocalEquipmentForging item)
	{
		return IsEquipmentJewelry(item.m_equipmentType);
	}

	/// <summary>
	/// lv is 1-based: lv 1 reads m_lvInfoList[0]. Returns null when no condition set has the id
	/// chosen for the current blacksmith level.
	/// </summary>
	public KKEquipmentImproveCond.LvInfo GetEquipmentImproveCostInfo(int quality, int lv)
	{
		int equipmentImproveCondId = GetEquipmentImproveCondId(quality);
		for (int i = 0; i < m_equipmentImproveCondList.Count; i++)
		{
			if (m_equipmentImproveCondList[i].m_improveCondId == equipmentImproveCondId)
			{
				return m_equipmentImproveCondList[i].m_lvInfoList[lv - 1];
			}
		}
		return null;
	}

	/// <summary>
	/// Both indexes are 1-based: blacksmith level 3 and quality 2 read
	/// m_blackSmithImproveInfoList[2].m_condIdList[1], so the table must have one row per building
	/// level in order.
	/// </summary>
	public int GetEquipmentImproveCondId(int quality)
	{
		int blackSmithBuildingLv = KKCityBuildingDataMgr.SharedInstance().GetBlackSmithBuildingLv();
		return m_blackSmithImproveInfoList[blackSmithBuildingLv - 1].m_condIdList[quality - 1];
	}

	/// <summary>
	/// Finds the row by its m_buidingLv field instead of by index, and returns 0 when no row
	/// matches the current level.
	/// </summary>
	public int GetEquipmentMaxImproveLv()
	{
		for (int i = 0; i < m_blackSmithImproveInfoList.Count; i++)
		{
			if (m_blackSmithImproveInfoList[i].m_buidingLv == KKCityBuildingDataMgr.SharedInstance().GetBlackSmithBuildingLv())
			{
				return m_blackSmithImproveInfoList[i].m_maxImproveLv;
			}
		}
		return 0;
	}

	/// <summary>
	/// Takes the last row, so it gives the highest building level only if the table is in ascending
	/// order.
	/// </summary>
	public int GetEquipmentMaxImproveLvByMaxBuildingLv()
	{
		return m_blackSmithImproveInfoList[m_blackSmithImproveInfoList.Count - 1].m_maxImproveLv;
	}

	/// <summary>
	/// Level 0 or below returns baseValue unchanged; higher levels are computed by
	/// KKCharacterDataMgr.GetEquipmentAbilityValue.
	/// </summary>
	public int GetEquipmentUpgradeValue(int baseValue, int lv, float upgradeRate)
	{
		if (lv > 0)
		{
			return KKCharacterDataMgr.GetEquipmentAbilityValue(baseValue, upgradeRate, lv);
		}
		return baseValue;
	}

	public float GetEquipmentUpgradeValue(float baseValue, int lv, float upgradeRate)
	{
		if (lv > 0)
		{
			return KKCharacterDataMgr.GetEquipmentAbilityValue(baseValue, upgradeRate, lv);
		}
		return baseValue;
	}

	/// <summary>
	/// For each ability with an upgrade rate above 0, it computes the value at lv-1 and at lv and
	/// writes the gain into that ability's localized format. At lv 1 the earlier value is the
	/// unchanged base, so the line shows the level-1 value minus base.
	/// </summary>
	public string GetEquipmentImproveString(int lv, KKLocalEquipmentInfo info)
	{
		string text = string.Empty;
		for (int i = 1; i <= CST_MAX_EQUIPMENT_IMPROVE_ABILITY; i++)
		{
			switch (i)
			{
			case 1:
				if (info.m_hpUpgradeRate > 0f)
				{
					int equipmentUpgradeValue2 = GetEquipmentUpgradeValue(info.m_hp, lv - 1, info.m_hpUpgradeRate);
					int equipmentUpgradeValue3 = GetEquipmentUpgradeValue(info.m_hp, lv, info.m_hpUpgradeRate);
					text += string.Format(Localization.Get("HP_AFFIX"), equipmentUpgradeValue3 - equipmentUpgradeValue2);
					text += "\n";
				}
				break;
			case 2:
				if (info.m_physicalDmgUpgradeRate > 0f)
				{
					int equipmentUpgradeValue6 = GetEquipmentUpgradeValue(info.m_physicalDamage, lv - 1, info.m_physicalDmgUpgradeRate);
					int equipmentUpgradeValue7 = GetEquipmentUpgradeValue(info.m_physicalDamage, lv, info.m_physicalDmgUpgradeRate);
					text += string.Format(Localization.Get("PHYSICAL_DMG_AFFIX"), equipmentUpgradeValue7 - equipmentUpgradeValue6);
					text += "\n";
				}
				break;
			case 3:
				if (info.m_magicalDmgUpgradeRate > 0f)
				{
					int equipmentUpgradeValue4 = GetEquipmentUpgradeValue(info.m_magicalDamage, lv - 1, info.m_magicalDmgUpgradeRate);
					int equipmentUpgradeValue5 = GetEquipmentUpgradeValue(info.m_magicalDamage, lv, info.m_magicalDmgUpgradeRate);
					text += string.Format(Localization.Get("MAGICAL_DMG_AFFIX"), equipmentUpgradeValue5 - equipmentUpgradeValue4);
					text += "\n";
				}
				break;
			case 4:
				if (info.m_physicalDefUpgradeRate > 0f)
				{
					int equipmentUpgradeValue = GetEquipmentUpgradeValue(info.m_physicalDefence, lv - 1, info.m_physicalDefUpgradeRate);
					int equipmentUpgradeValue8 = GetEquipmentUpgradeValue(info.m_physicalDefence, lv, info.m_physicalDefUpgradeRate);
					text += string.Format(Localization.Get("PHYSICAL_DEF_AFFIX"), equipmentUpgradeValue8 - equipmentUpgradeValue);
					text += "\n";
				}
				break;
			case 5:
				if (info.m_magicalDefUpgradeRate > 0f)
				{
					int equipmentUpgradeValue9 = GetEquipmentUpgradeValue(info.m_magicalDefence, lv - 1, info.m_magicalDefUpgradeRate);
					int equipmentUpgradeValue10 = GetEquipmentUpgradeValue(info.m_magicalDefence, lv, info.m_magicalDefUpgradeRate);
					text += string.Format(Localization.Get("MAGICAL_DEF_AFFIX"), equipmentUpgradeValue10 - equipmentUpgradeValue9);
					text += "\n";
				}
				break;
			case 6:
				if (info.m_criticalUpgradeRate > 0f)
				{
					float equipmentUpgradeValue11 = GetEquipmentUpgradeValue(info.m_criticalRate, lv - 1, info.m_criticalUpgradeRate);
					float equipmentUpgradeValue12 = GetEquipmentUpgradeValue(info.m_criticalRate, lv, info.m_criticalUpgradeRate);
					// Float abilities are rates, so the gain is multiplied by 100 for display: a
					// gain of 0.02 is shown as 2.
					text += string.Format(Localization.Get("CRITICAL_RATE_AFFIX"), (equipmentUpgradeValue12 - equipmentUpgradeValue11) * 100f);
					text += "\n";
				}
				break;
			case 7:
				if (info.m_criticalDmgUpgradeRate > 0f)
				{
					float equipmentUpgradeValue13 = GetEquipmentUpgradeValue(info.m_criticalDamage, lv - 1, info.m_criticalDmgUpgradeRate);
					float equipmentUpgradeValue14 = GetEquipmentUpgradeValue(info.m_criticalDamage, lv, info.m_criticalDmgUpgradeRate);
					text += string.Format(Localization.Get("CRITICAL_DMG_AFFIX"), (equipmentUpgradeValue14 - equipmentUpgradeValue13) * 100f);
					text += "\n";
				}
				break;
			case 8:
				if (info.m_speedUpgradeRate > 0f)
				{
					int equipmentUpgradeValue15 = GetEquipmentUpgradeValue(info.m_speed, lv - 1, info.m_speedUpgradeRate);
					int equipmentUpgradeValue16 = GetEquipmentUpgradeValue(info.m_speed, lv, info.m_speedUpgradeRate);
					text += string.Format(Localization.Get("SPEED_AFFIX"), equipmentUpgradeValue16 - equipmentUpgradeValue15);
					text += "\n";
				}
				break;
			case 9:
				if (info.m_dodgeUpgradeRate > 0f)
				{
					float equipmentUpgradeValue17 = GetEquipmentUpgradeValue(info.m_dodge, lv - 1, info.m_dodgeUpgradeRate);
					float equipmentUpgradeValue18 = GetEquipmentUpgradeValue(info.m_dodge, lv, info.m_dodgeUpgradeRate);
					text += string.Format(Localization.Get("DODGE_AFFIX"), (equipmentUpgradeValue18 - equipmentUpgradeValue17) * 100f);
					text += "\n";
				}
				break;
			case 10:
				if (info.m_weaknessAtkUpgradeRate > 0f)
				{
					float equipmentUpgradeValue19 = GetEquipmentUpgradeValue(info.m_weaknessAtkRate, lv - 1, info.m_weaknessAtkUpgradeRate);
					float equipmentUpgradeValue20 = GetEquipmentUpgradeValue(info.m_weaknessAtkRate, lv, info.m_weaknessAtkUpgradeRate);
					text += string.Format(Localization.Get("WEAKNESS_ATK_AFFIX"), (equipmentUpgradeValue20 - equipmentUpgradeValue19) * 100f);
					text += "\n";
				}
				break;
			case 11:
				if (info.m_blockUpgradeRate > 0f)
				{
					float equipmentUpgradeValue21 = GetEquipmentUpgradeValue(info.m_blockRate, lv - 1, info.m_blockUpgradeRate);
					float equipmentUpgradeValue22 = GetEquipmentUpgradeValue(info.m_blockRate, lv, info.m_blockUpgradeRate);
					text += string.Format(Localization.Get("BLOCK_AFFIX"), (equipmentUpgradeValue22 - equipmentUpgradeValue21) * 100f);
					text += "\n";
				}
				break;
			case 12:
				if (info.m_penetrationUpgradeRate > 0f)
				{
					float equipmentUpgradeValue23 = GetEquipmentUpgradeValue(info.m_penetrationRate, lv - 1, info.m_penetrationUpgradeRate);
					float equipmentUpgradeValue24 = GetEquipmentUpgradeValue(info.m_penetrationRate, lv, info.m_penetrationUpgradeRate);
					text += string.Format(Localization.Get("PENETRATION_AFFIX"), (equipmentUpgradeValue24 - equipmentUpgradeValue23) * 100f);
					text += "\n";
				}
				break;
			}
		}
		// Every added line ends in a newline, so only the last one is removed here.
		if (text.EndsWith("\n"))
		{
			text = text.Substring(0, text.Length - 1);
		}
		return text;
	}

	public bool IsPlan(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsPlan(localItemInfo);
	}

	public bool IsPlan(KKLocalItemInfo itemInfo)
	{
		if (itemInfo != null)
		{
			if (itemInfo.m_type == 900)
			{
				return true;
			}
		}
		else
		{
			UnityEngine.Debug.LogError("The Local item is not exist, id=");
		}
		return false;
	}

	/// <summary>
	/// Takes a type code, not an item id, and uses the same 900 that IsPlan checks.
	/// </summary>
	public bool IsForgingPlan(int type)
	{
		if (type == 900)
		{
			return true;
		}
		return false;
	}

	public bool IsMaterial(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsMaterial(localItemInfo);
	}

	public bool IsMaterial(KKLocalItemInfo itemInfo)
	{
		if (itemInfo != null)
		{
			if (itemInfo.m_type == 500)
			{
				return true;
			}
		}
		else
		{
			UnityEngine.Debug.LogError("The Local item is not exist, id=");
		}
		return false;
	}

	public bool IsCard(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		if (localItemInfo != null)
		{
			if (localItemInfo.m_type == 10)
			{
				return true;
			}
		}
		else
		{
			UnityEngine.Debug.LogError("The Local item is not exist, id=" + id);
		}
		return false;
	}

	public bool IsCurrency(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsCurrency(localItemInfo);
	}

	public bool IsCurrency(KKLocalItemInfo itemInfo)
	{
		if (itemInfo != null)
		{
			if (itemInfo.m_type == 1)
			{
				return true;
			}
		}
		else
		{
			UnityEngine.Debug.LogError("The Local item is not exist, id=");
		}
		return false;
	}

	public bool IsOthers(int id)
	{
		KKLocalItemInfo localItemInfo = GetLocalItemInfo(id);
		return IsOthers(localItemInfo);
	}

	/// <summary>
	/// Excludes equipment, plans, materials (500), currency and the type codes 1100 and 1000; every
	/// other type counts as other.
	/// </summary>
	public bool IsOthers(KKLocalItemInfo info)
	{
		if (!IsEquipment(info) && !IsPlan(info) && !IsMaterial(info) && !IsCurrency(info) && info.m_type != 1100 && info.m_type != 1000)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each check does its own lookup. For an id missing from both sources, every check logs and
	/// returns false, so the id counts as other.
	/// </summary>
	public bool IsExtractOther(int id)
	{
		if (!IsPlan(id) && !IsMaterial(id) && !IsCurrency(id))
		{
			return true;
		}
		return false;
	}

	public static string GetItemNameByQuality(int itemId)
	{
		KKLocalItemInfo localItemInfo = SharedInstance().GetLocalItemInfo(itemId);
		if (localItemInfo == null)
		{
			return string.Empty;
		}
		return GetItemNameByQuality(localItemInfo);
	}

	public static string GetItemNameByQuality(KKLocalItemInfo itemInfo)
	{
		return GetItemNameByQuality(itemInfo.m_name, itemInfo.m_qulity);
	}

	/// <summary>
	/// Wraps the name in a per-quality color tag closed by [-]; a quality outside the listed cases
	/// returns the name unchanged.
	/// </summary>
	public static string GetItemNameByQuality(string name, int quality)
	{
		KKItem.Quality quality2 = (KKItem.Quality)quality;
		string result = name;
		switch (quality2)
		{
		case KKItem.Quality.E_WHITE:
			result = string.Format("[ffffff]{0}[-]", name);
			break;
		case KKItem.Quality.E_GREEN:
			result = string.Format("[50ff48]{0}[-]", name);
			break;
		case KKItem.Quality.E_BLUE:
			result = string.Format("[41d7fe]{0}[-]", name);
			break;
		case KKItem.Quality.E_PURPLE:
			result = string.Format("[fc57fa]{0}[-]", name);
			break;
		case KKItem.Quality.E_ORANGE:
			result = string.Format("[ffc954]{0}[-]", name);
			break;
		case KKItem.Quality.E_RED:
			result = string.Format("[ff4040]{0}[-]", name);
			break;
		}
		return result;
	}

	/// <summary>
	/// Any quality not listed, including E_WHITE and unknown values, keeps the white frame default.
	/// </summary>
	public static string GetQualityFrameSprite(int quality)
	{
		KKItem.Quality quality2 = (KKItem.Quality)quality;
		string result = "eq_quality_frame_white";
		switch (quality2)
		{
		case KKItem.Quality.E_GREEN:
			result = "eq_quality_frame_green";
			break;
		case KKItem.Quality.E_BLUE:
			result = "eq_quality_frame_blue";
			break;
		case KKItem.Quality.E_PURPLE:
			result = "eq_quality_frame_purple";
			break;
		case KKItem.Quality.E_ORANGE:
			result = "eq_quality_frame_orange";
			break;
		case KKItem.Quality.E_RED:
			result = "eq_quality_frame_red";
			break;
		}
		return result;
	}

	/// <summary>
	/// Follows the same mapping as GetQualityFrameSprite, using the light frame variants.
	/// </summary>
	public static string GetQualityFrameLightSprite(int quality)
	{
		KKItem.Quality quality2 = (KKItem.Quality)quality;
		string result = "eq_quality_frame_light_white";
		switch (quality2)
		{
		case KKItem.Quality.E_GREEN:
			result = "eq_quality_frame_light_green";
			break;
		case KKItem.Quality.E_BLUE:
			result = "eq_quality_frame_light_blue";
			break;
		case KKItem.Quality.E_PURPLE:
			result = "eq_quality_frame_light_purple";
			break;
		case KKItem.Quality.E_ORANGE:
			result = "eq_quality_frame_light_orange";
			break;
		case KKItem.Quality.E_RED:
			result = "eq_quality_frame_light_red";
			break;
		}
		return result;
	}

	/// <summary>
	/// Collects static items with type code 8, which is one of the expendable types in
	/// IsExpendItem.
	/// </summary>
	public List<KKLocalItemInfo> GetExpPotionList()
	{
		List<KKLocalItemInfo> list = new List<KKLocalItemInfo>();
		for (int i = 0; i < m_localItemList.Count; i++)
		{
			if (m_localItemList[i].m_type == 8)
			{
				list.Add(m_localItemList[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// True only when the item has medicine effect info whose m_ppCoverType is 1.
	/// </summary>
	public bool IsRecoverAssignSkillItem(int id)
	{
		if (GetLocalItemInfo(id).m_medicineEffectInfo != null && GetLocalItemInfo(id).m_medicineEffectInfo.m_ppCoverType == 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when a forging recipe produces this id.
	/// </summary>
	public static bool IsForgingEquipment(int id)
	{
		KKLocalEquipmentForging equipmentForgingInfo = SharedInstance().GetEquipmentForgingInfo(id);
		if (equipmentForgingInfo != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Calls IsCompoundEquipment, so besides returning true only for E_COMPOUND_SUCCEED it can also
	/// change isOneKeyCompound and m_oneKeyCompoundIdList.
	/// </summary>
	public static bool CheckIfCanBeForged(int id)
	{
		CompoundEquiType compoundEquiType = SharedInstance().IsCompoundEquipment(id);
		if (compoundEquiType == CompoundEquiType.E_COMPOUND_SUCCEED)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// -1 returns E_NULL and an id with no recipe returns E_WHITE_EQUIPMENT. A recipe with no
	/// materials skips the loop and also returns E_NULL.
	/// </summary>
	public CompoundEquiType IsCompoundEquipment(int serdId)
	{
		if (serdId != -1)
		{
			// list holds the amount each material needs and list2 the backpack count for it, in
			// the same order as m_matItemList.
			List<int> list = new List<int>();
			List<int> list2 = new List<int>();
			KKLocalEquipmentForging equipmentForgingInfo = GetEquipmentForgingInfo(serdId);
			if (equipmentForgingInfo != null)
			{
				for (int i = 0; i < equipmentForgingInfo.m_matItemList.Count; i++)
				{
					list.Add(equipmentForgingInfo.m_matItemList[i].m_amount);
					list2.Add(GetBackpackItemAmount(equipmentForgingInfo.m_matItemList[i].m_id));
				}
				for (int j = 0; j < equipmentForgingInfo.m_matItemList.Count; j++)
				{
					// Gold is checked again on each material, so a gold shortfall wins over any
					// material or ore result.
					if (KKPlayer.sharedInstance().GetGold() < equipmentForgingInfo.m_forgingNeedGold)
					{
						return CompoundEquiType.E_GOLD_NOT_ENOUGH;
					}
					if (list2[j] < list[j])
					{
						// A short material is only accepted if it has its own recipe and
						// DecideNextMaterialNum finds that recipe affordable; the check goes only
						// one level down.
						KKLocalEquipmentForging kKLocalEquipmentForging = GetEquipmentForgingInfo(equipmentForgingInfo.m_matItemList[j].m_id);
						if (kKLocalEquipmentForging != null)
						{
							if (!DecideNextMaterialNum(equipmentForgingInfo.m_matItemList[j].m_id))
							{
								return CompoundEquiType.E_MATERIAL_NOT_ENOUGH;
							}
						}
						else
						{
							return CompoundEquiType.E_MATERIAL_NOT_ENOUGH;
						}
						// Reaching this point means DecideNextMaterialNum just returned true, and
						// that call sets isOneKeyCompound, so the material id is recorded.
						if (isOneKeyCompound)
						{
							m_oneKeyCompoundIdList.Add(equipmentForgingInfo.m_matItemList[j].m_id);
						}
					}
					else if (KKPlayer.sharedInstance().GetCityOre() < equipmentForgingInfo.m_forgingNeedOrc)
					{
						return CompoundEquiType.E_ORE_NOT_ENOUGH;
					}
					// Success is possible only on the last material, after all earlier ones
					// passed: three materials with enough gold and ore return success when j is 2.
					if (KKPlayer.sharedInstance().GetGold() >= equipmentForgingInfo.m_forgingNeedGold && KKPlayer.sharedInstance().GetCityOre() >= equipmentForgingInfo.m_forgingNeedOrc && j == list2.Count - 1)
					{
						return CompoundEquiType.E_COMPOUND_SUCCEED;
					}
				}
			}
			else
			{
				return CompoundEquiType.E_WHITE_EQUIPMENT;
			}
		}
		return CompoundEquiType.E_NULL;
	}

	/// <summary>
	/// Checks one sub-recipe: each material count against the backpack, plus gold and ore once per
	/// material. Any shortfall clears isOneKeyCompound and returns false. Passing every material,
	/// or having none, sets it and returns true.
	/// </summary>
	private bool DecideNextMaterialNum(int serdId)
	{
		List<int> list = new List<int>();
		List<int> list2 = new List<int>();
		KKLocalEquipmentForging equipmentForgingInfo = SharedInstance().GetEquipmentForgingInfo(serdId);
		for (int i = 0; i < equipmentForgingInfo.m_matItemList.Count; i++)
		{
			SharedInstance().GetBackpackItemAmount(equipmentForgingInfo.m_matItemList[i].m_id);
			list2.Add(SharedInstance().GetBackpackItemAmount(equipmentForgingInfo.m_matItemList[i].m_id));
			list.Add(equipmentForgingInfo.m_matItemList[i].m_amount);
			if (KKPlayer.sharedInstance().GetGold() < equipmentForgingInfo.m_forgingNeedGold)
			{
				isOneKeyCompound = false;
				return false;
			}
			if (list2[i] < list[i])
			{
				isOneKeyCompound = false;
				return false;
			}
			if (KKPlayer.sharedInstance().GetCityOre() < equipmentForgingInfo.m_forgingNeedOrc)
			{
				isOneKeyCompound = false;
				return false;
			}
		}
		isOneKeyCompound = true;
		return true;
	}
}
