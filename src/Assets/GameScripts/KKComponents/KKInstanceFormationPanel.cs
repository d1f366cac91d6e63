/*
 * Drives a team-formation screen: it builds a scrollable grid of the player's character cards and
 * five fixed team slots, and keeps those slots, the shared team data and the combat-power label in
 * step as characters join or leave the team. Awake builds the card list and team slots once and
 * applies the quality sort. OnEnable subscribes to the on-team and off-team messages and redraws
 * the formation for the currently selected team type. The type toggles show or hide card slots and
 * resize the row bars behind them. The sort buttons rename the card objects so that team members
 * come first. A static self-reference lets other code ask whether the current team already holds a
 * given hero or class.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;
using protocol;
using System;

public class KKInstanceFormationPanel : MonoBehaviour
{
	public GameObject m_startBattleBtn;

	public UIGrid m_slotBarGrid;
	public UIGrid m_heroesGrid;
	public GameObject m_slotBarGO;
	public GameObject m_teamSlotsRoot;

	public UILabel m_combatPowerLabel;

	public GameObject m_sortMethodBtn;
	public Transform m_sortBtnListParent;
	public UIToggle m_typeAllToggle;
	public UIToggle m_typePhysicalToggle;
	public UIToggle m_typeMagicalToggle;
	public UIToggle m_typeDefenceToggle;
	public UIToggle m_typeSpecialToggle;


	public UIToggle m_usePveFormationToggle;

	private KKInstanceItem.Info m_currSelectedInstance;
	//---------------
	private static KKInstanceFormationPanel m_self;
	private KKUICharacterSortBtnList m_sorBtnListCS;
	private List<KKUICharacterBaseSlot> m_characterSlotList = new List<KKUICharacterBaseSlot>();
	private List<GameObject> m_slotsBarGoList = new List<GameObject>();
	/// <summary>
	/// Team slots in display order; index i holds the slot whose m_slotIndex is i+1.
	/// </summary>
	private KKUICharacterTeamSlot[] m_teamSlots = new KKUICharacterTeamSlot[5];
	//-------------
	private UIPanel m_slotListPanelCS;
	/// <summary>
	/// Scroll panel position and clipping captured in Awake; FilterByType writes them back so the
	/// list returns to its starting view after each filter change.
	/// </summary>
	private Vector3 m_slotListPanelPos;
	private Vector2 m_slotListPanelClipOffset;
	private Vector4 m_slotListPanelClipRange;

	void Awake()
	{
		UIEventListener.Get(m_sortMethodBtn).onClick = SortBtnsOnFold;
		EventDelegate.Add(m_typeAllToggle.onChange, TypeAllOnToggle);
		EventDelegate.Add(m_typePhysicalToggle.onChange, TypePhysicalOnToggle);
		EventDelegate.Add(m_typeMagicalToggle.onChange, TypeMagicalOnToggle);
		EventDelegate.Add(m_typeDefenceToggle.onChange, TypeDefenceOnToggle);
		EventDelegate.Add(m_typeSpecialToggle.onChange, TypeSpecialOnToggle);
		EventDelegate.Add(m_usePveFormationToggle.onChange, UsePveFormationOnToggle);

		// The three callbacks are wired to the sort buttons; the list is then built before
		// SortByQuality runs, because the sort works on m_characterSlotList.
		m_sorBtnListCS = KKUICharacterSortBtnList.Create(m_sortBtnListParent, new Vector3(-136.0f, 189.0f, 0.0f), SortByQuality, SortByLv, SortByStar);
		CreateCharacterList();
		CreateSlots();
		SortByQuality();
		// Lets the static queries reach this panel; OnDestroy clears it, and the queries then
		// answer false.
		m_self = this;

		m_slotListPanelCS = m_heroesGrid.transform.parent.transform.GetComponent<UIPanel>();
		m_slotListPanelPos = m_slotListPanelCS.transform.localPosition;
		m_slotListPanelClipOffset = m_slotListPanelCS.clipOffset;
		m_slotListPanelClipRange = m_slotListPanelCS.baseClipRegion;

		m_usePveFormationToggle.value = KKTeamsData.SharedInstance().m_isUsePveFormation;
	}

	void OnDestroy()
	{
		m_self = null;
	}

	void OnEnable()
	{
		Messenger.AddListener<KKUIBaseSlot>(KKMacro.CST_CHARACTER_ON_TEAM, CharacterOnTeam);
		Messenger.AddListener<long>(KKMacro.CST_CHARACTER_OFF_TEAM, CharacterOffTeam);
		// Redraws on every enable, since the selected team type can change while the panel is
		// hidden.
		this.ShowFormation();
	}

	void OnDisable()
	{
		// Removes the handlers added in OnEnable so that a hidden panel ignores on-team and
		// off-team messages.
		Messenger.RemoveListener<KKUIBaseSlot>(KKMacro.CST_CHARACTER_ON_TEAM, CharacterOnTeam);
		Messenger.RemoveListener<long>(KKMacro.CST_CHARACTER_OFF_TEAM, CharacterOffTeam);
	}

	/// <summary>
	/// Turning the toggle on copies the PVE formation into the PVP cache, redraws from that cache
	/// and shows the power-change window only if combat power changed. Turning it off only stores
	/// the flag and leaves the displayed formation as it is.
	/// </summary>
	private void UsePveFormationOnToggle()
	{
		bool isOn = UIToggle.current.value;
		
		if (enabled)
		{
			KKTeamsData.SharedInstance().m_isUsePveFormation = isOn;
			if(isOn)
			{
				int priorCombatPower = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType);
				KKTeamsData.SharedInstance().UpdatePvpCacheDataByPve();
				this.ShowFormation(KKTeamsData.SharedInstance().GetPvpTeamInfo().m_cacheList);
				int currentCombatPower = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType);

				if(currentCombatPower != priorCombatPower)
					KKCombatPowerUpdateWindow.Create(priorCombatPower, currentCombatPower);
			}
		}
	}

	private void TypeAllOnToggle()
	{
		bool isOn = UIToggle.current.value;
		
		if (enabled && isOn)
		{
			// E_MAX serves as the "all types" value; FilterByType matches every slot when it
			// receives it.
			FilterByType(KKCharacterDataMgr.AttrType.E_MAX);
		}
	}


	private void TypePhysicalOnToggle()
	{
		bool isOn = UIToggle.current.value;
		if (enabled && isOn)
		{
			FilterByType(KKCharacterDataMgr.AttrType.E_TYPE_PHYSICAL_ATK);
		}
	}

	private void TypeMagicalOnToggle()
	{
		bool isOn = UIToggle.current.value;
		if (enabled && isOn)
		{
			FilterByType(KKCharacterDataMgr.AttrType.E_TYPE_MAGICAL_ATK);
		}
	}

	private void TypeDefenceOnToggle()
	{
		bool isOn = UIToggle.current.value;
		if (enabled && isOn)
		{
			FilterByType(KKCharacterDataMgr.AttrType.E_TYPE_DEFENCE);
		}
	}


	private void TypeSpecialOnToggle()
	{
		bool isOn = UIToggle.current.value;
		if (enabled && isOn)
		{
			FilterByType(KKCharacterDataMgr.AttrType.E_TYPE_SPECIAL);
		}
	}


	private void FilterByType(KKCharacterDataMgr.AttrType type)
	{
		int showCount = 0;
		for (int i = 0; i < m_characterSlotList.Count; i++)
		{
			if(type == KKCharacterDataMgr.AttrType.E_MAX  || m_characterSlotList[i].GetAttrType() == (int)type)
			{
				m_characterSlotList[i].gameObject.SetActive(true);
				showCount ++;
			}
			else
			{
				m_characterSlotList[i].gameObject.SetActive(false);
			}
		}

		m_heroesGrid.repositionNow = true;

		// Rows of four, rounded up, never fewer than three. For example, 9 shown slots give 2 + 1
		// = 3 bars and 13 give 3 + 1 = 4; any extra bars are hidden.
		int barCount = showCount / 4  + (showCount % 4 != 0 ? 1 : 0);
		if(barCount < 3)
			barCount = 3;

		for(int i = 0; i < m_slotsBarGoList.Count; i++)
		{
			if(i < barCount)
			{
				m_slotsBarGoList[i].SetActive(true);
			}
			else
				m_slotsBarGoList[i].SetActive(false);
		}

		{
			// Restores the panel state saved in Awake, so a shorter filtered list is not left
			// scrolled past its end.
			m_slotListPanelCS.transform.localPosition = m_slotListPanelPos;
			m_slotListPanelCS.clipOffset = m_slotListPanelClipOffset;
			m_slotListPanelCS.baseClipRegion = m_slotListPanelClipRange;
		}
	}

	void SortBtnsOnFold(GameObject go)
	{
		 m_sorBtnListCS.OnFoldEvent();
	}

	/// <summary>
	/// sort slot order, place team character on top(before all other characters).
	/// Should be call after sort slots by other characters, eg quality, level.
	/// </summary>
	private void SortByOnTeam()
	{
		//remain slot on team orderly.
		List<KKUICharacterBaseSlot> sortSlotList = new List<KKUICharacterBaseSlot>();
		// Collects the current formation's members in their present sorted order, so the earlier
		// sort still decides their order among themselves.
		for(int i = 0; i < m_characterSlotList.Count; i++)
		{
			if(KKTeamsData.SharedInstance().IsInCurrSelectedFormation(m_characterSlotList[i].GetItemSerId()))
			{
				sortSlotList.Add(m_characterSlotList[i]);
			}
		}

		for(int i = 0; i < sortSlotList.Count; i++)
		{
			// Names use three zero-padded digits so that formation members come first: slot000,
			// slot001 and so on.
			sortSlotList[i].gameObject.name = string.Format("slot{0:d3}", i);
		}

		int count = sortSlotList.Count;
		// Every other slot is numbered after the team members, keeping its order from the
		// preceding sort.
		for(int i = 0; i < m_characterSlotList.Count; i++)
		{
			bool isContain = false;
			for(int j = 0; j < sortSlotList.Count; j++)
				if(sortSlotList[j] == m_characterSlotList[i])
					isContain = true;

			if(!isContain)
			{
				m_characterSlotList[i].gameObject.name = string.Format("slot{0:d3}", count++);
			}
			
		}
	}

	private void SortByQuality()
	{
		// SortByOnTeam has to run after this sort, because it reads the order this sort has just
		// produced.
		KKCharacterDataMgr.SortSlotByQuality(m_characterSlotList);

		SortByOnTeam();
		m_heroesGrid.repositionNow = true;
	}

	private void SortByStar()
	{
		KKCharacterDataMgr.SortSlotByStarLv(m_characterSlotList);

		SortByOnTeam();
		m_heroesGrid.repositionNow = true;
	}

	private void SortByLv()
	{
		KKCharacterDataMgr.SortSlotByLv(m_characterSlotList);

		SortByOnTeam();
		m_heroesGrid.repositionNow = true;
	}

	/// <summary>
	/// Reads the saved hero list of the selected team type, whereas the PVE toggle redraws from the
	/// PVP cache list.
	/// </summary>
	private void ShowFormation()
	{
		Dictionary<int, long> heroList = null;

		if(KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_PVE)
		{
			heroList = KKTeamsData.SharedInstance().GetPveTeamInfo().m_heroList;
		}
		else
		{
			heroList = KKTeamsData.SharedInstance().GetPvpTeamInfo().m_heroList;
		}

		ShowFormation(heroList);
	}
	
	private void ShowFormation(Dictionary<int, long> heroList)
	{
		for(int i = 0; i < m_teamSlots.Length; i++)
		{
			// Slot keys are 1 to 5; the indexer throws if a key is absent. A ser id of 0 marks an
			// empty slot.
			long serId = heroList[i+1];
			if(serId != 0L)
			{
				KKUICharacterBaseItem heroSlot = new KKUICharacterBaseItem();
	
				Card pbCharacter = KKCharacterDataMgr.SharedInstance().GetPbCharacter(serId);
				heroSlot.m_pbCharacter = pbCharacter;
				heroSlot.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(pbCharacter.cardId);
				m_teamSlots[i].m_itemData = heroSlot;
				m_teamSlots[i].CreateIconSet();
			}
			else
				m_teamSlots[i].Clear();
		}

		m_combatPowerLabel.text = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType).ToString();
	}

	private void CreateSlots()
	{
		// Slots 1 to 3 form a column at x = 38 spaced 130 apart; slots 4 and 5 sit at x = -117, at
		// y = 75 and y = -75.
		for(int i = 1; i <= 5; i++)
		{
			GameObject go = (GameObject)Instantiate(Resources.Load("Characters/UICharacterTeamSlot"));
			go.transform.parent = m_teamSlotsRoot.transform;
			go.transform.localScale = Vector3.one;
			KKUICharacterTeamSlot cs = go.GetComponent<KKUICharacterTeamSlot>();
			// The 1-based number is the key passed to UpdateCacheData and the key looked up in the
			// hero lists.
			cs.m_slotIndex = i;
			cs.m_eSlotType = KKUICharacterBaseSlot.SlotType.E_TYPE_TEAM;
			cs.ShowEmptySlot(true);
			
			switch (i) 
			{
				case 1:
					go.transform.localPosition = new Vector3(38.0f, 130.0f, 0.0f);
				break;
				case 2:
					go.transform.localPosition = new Vector3(38.0f, 0.0f, 0.0f);
				break;
				case 3:
					go.transform.localPosition = new Vector3(38.0f, -130.0f, 0.0f);
				break;
				case 4:
					go.transform.localPosition = new Vector3(-117.0f, 75.0f, 0.0f);
				break;
				case 5:
					go.transform.localPosition = new Vector3(-117.0f, -75.0f, 0.0f);
				break;
				default:
				break;
			}
			
			m_teamSlots[i-1] = cs;
		}
	}
	
	private void CreateCharacterList()
	{
		List<Card> pbCharacterList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();

		for (int i = 0; i < pbCharacterList.Count; ++i)
		{
			//skip impregnably material
			if(KKCharacterDataMgr.IsImprMat(pbCharacterList[i]))
				continue;
			
			GameObject go = (GameObject)Instantiate(Resources.Load("Characters/UICharacterStorageSlot"));
			// This two-digit name is only temporary; SortByOnTeam renames every slot with three
			// digits when Awake runs its first sort.
			go.name = string.Format("slot{0:d2}", i);
			go.transform.parent = m_heroesGrid.gameObject.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			
			KKUICharacterStorageSlot cs = go.GetComponent<KKUICharacterStorageSlot>();
			KKUICharacterBaseItem heroSlot = new KKUICharacterBaseItem();
			heroSlot.m_pbCharacter = pbCharacterList[i];
			heroSlot.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(pbCharacterList[i].cardId);
			cs.m_itemData = heroSlot;
			cs.m_slotIndex = i;
			cs.CreateIconSet();

			m_heroesGrid.AddChild(go.transform);
			m_heroesGrid.repositionNow = true;

			m_characterSlotList.Add(cs);
		}

		// Counted from the whole character list, including skipped materials, with a minimum of
		// three; for example, 10 cards give 2 + 1 = 3 bars.
		int barCount = pbCharacterList.Count / 4  + (pbCharacterList.Count % 4 != 0 ? 1 : 0);
		if(barCount < 3)
			barCount = 3;
		for(int i = 0; i < barCount; i++)
		{
			GameObject itemBar = Instantiate(m_slotBarGO) as GameObject;
			itemBar.transform.parent = m_slotBarGrid.transform;
			itemBar.transform.localPosition = Vector3.zero;
			itemBar.transform.localScale = Vector3.one;
			itemBar.SetActive(true);
			itemBar.name = string.Format("bar{0:D2}", i);
			// Even-numbered bars are tinted white, giving alternating row colours.
			if(i % 2 == 0)
			{
				UISprite spr = itemBar.GetComponent<UISprite>();
				spr.color = Color.white;
			}

			m_slotsBarGoList.Add(itemBar);
		}
		m_slotBarGrid.repositionNow = true;

		//on team char, grey.
		Dictionary<int, long> cacheDatList = KKTeamsData.SharedInstance().GetPveTeamInfo().m_cacheList;
		if(KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_PVP)
			cacheDatList = KKTeamsData.SharedInstance().GetPvpTeamInfo().m_cacheList;

		for(int i = 0; i < cacheDatList.Count; i++)
		{
			long serId = cacheDatList[i+1];
			if(serId != 0L)
			{
				Messenger.Broadcast<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET, serId, true);
			}
		}
	}

	/// <summary>
	/// Stores the chosen instance; the PVE-formation toggle is shown only for a PVP team, and it is
	/// set from the saved flag.
	/// </summary>
	public void Show(KKInstanceItem.Info instanceInfo)
	{
		m_currSelectedInstance = instanceInfo;

		if(KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_PVP)
		{
			m_usePveFormationToggle.gameObject.SetActive(true);
			m_usePveFormationToggle.value = KKTeamsData.SharedInstance().m_isUsePveFormation;
		}
		else
			m_usePveFormationToggle.gameObject.SetActive(false);
	}

	/// <summary>
	/// Puts the character into the first team slot that reports ser id -1. If no slot is free,
	/// nothing changes. Otherwise the cache is updated with that slot's 1-based number and the
	/// character's ser id, and the label is refreshed.
	/// </summary>
	private void CharacterOnTeam(KKUIBaseSlot inSlot)
	{
		KKUICharacterBaseSlot cs = (KKUICharacterBaseSlot)inSlot;
		KKUICharacterTeamSlot candidateSlot = null;

		for(int i = 0; i < m_teamSlots.Length; i ++)
		{
			if(m_teamSlots[i].GetItemSerId() == -1)
			{
				candidateSlot = m_teamSlots[i];
				break;
			}
		}

		if(candidateSlot != null)
		{
			candidateSlot.Replace(cs);
			KKTeamsData.SharedInstance().UpdateCacheData(KKTeamsData.m_currSelectedTeamType, candidateSlot.m_slotIndex, candidateSlot.GetItemSerId());
			m_combatPowerLabel.text = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType).ToString();
		}
	}

	/// <summary>
	/// Finds the team slot holding serId and returns if there is none. It records combat power,
	/// writes 0 into that slot's cache entry, un-greys the icon, clears the slot and refreshes the
	/// label. The power-change window then always opens, even when the value is unchanged.
	/// </summary>
	private void CharacterOffTeam(long serId)
	{
		KKUICharacterTeamSlot slot = null;
		for(int i = 0; i < m_teamSlots.Length; i ++)
		{
			if(m_teamSlots[i].GetItemSerId() == serId)
			{
				slot = m_teamSlots[i];
				break;
			}
		}

		if(slot == null)
			return;
		
		int priorCombatPower = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType);
		KKTeamsData.SharedInstance().UpdateCacheData(KKTeamsData.m_currSelectedTeamType, slot.m_slotIndex, 0L);
		Messenger.Broadcast<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET, serId, false);
		slot.Clear();
		m_combatPowerLabel.text = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType).ToString();

		int currentCombatPower = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType);
		KKCombatPowerUpdateWindow.Create(priorCombatPower, currentCombatPower);
	}


	/// <summary>
	/// Matches on ser id, so it finds this exact character instance.
	/// </summary>
	private bool _CurrTeamIsContainHero(KKUICharacterBaseSlot inSlot)
	{
		for(int i = 0; i < m_teamSlots.Length; i ++)
		{
			if(m_teamSlots[i].GetItemSerId() == inSlot.GetItemSerId())
				return true;
		}
		return false;
	}

	/// <summary>
	/// Static entry point for other components; it returns false while no panel exists.
	/// </summary>
	public static bool CurrTeamIsContainHero(KKUICharacterBaseSlot inSlot)
	{
		if(m_self != null)
			return m_self._CurrTeamIsContainHero(inSlot);
		return false;
	}

	/// <summary>
	/// Matches on class id, so a different copy of the same character also counts.
	/// </summary>
	private bool _CurrTeamIsContainSameClass(KKUICharacterBaseSlot inSlot)
	{
		for(int i = 0; i < m_teamSlots.Length; i ++)
		{
			if(m_teamSlots[i].GetClassId() == inSlot.GetClassId())
				return true;
		}
		return false;
	}

	public static bool CurrTeamIsContainSameClass(KKUICharacterBaseSlot inSlot)
	{
		if(m_self != null)
			return m_self._CurrTeamIsContainSameClass(inSlot);
		return false;
	}
}
