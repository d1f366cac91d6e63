/*
 * Shows the player's three hero teams (PVE, PVP and defence) as three sets of five slots and lets
 * heroes be added to or removed from whichever team is selected. Awake builds the slots and wires
 * the toggles, and Start fills the slots from KKTeamsData. While the panel is enabled, messages
 * move heroes on or off the selected team, record the change through UpdateCacheData and refresh
 * the combat power label. The selected team lives in the static
 * KKTeamsData.m_currSelectedTeamType, which the toggle handlers set and the team lookups read.
 * Other code asks about team membership through static methods that go through the instance held
 * in m_self.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class KKUIHeroTeamsPanel : MonoBehaviour
{
    /// <summary>
    /// Each array holds five slots at indices 0 to 4, while each slot's m_slotIndex runs from 1 to
    /// 5. CreateSlots fills the arrays in Awake, so until then they hold nulls.
    /// </summary>
    private KKUICharacterTeamSlot[] m_pveHeroTeam = new KKUICharacterTeamSlot[5];
    private KKUICharacterTeamSlot[] m_pvpHeroTeam = new KKUICharacterTeamSlot[5];
    private KKUICharacterTeamSlot[] m_defenceHeroTeam = new KKUICharacterTeamSlot[5];

	public UIToggle m_pveToggle = null;
	public UIToggle m_pvpToggle = null;
    public UIToggle m_defenceToggle = null;
    public GameObject m_pveSlotsRoot = null;
    public GameObject m_pvpSlotsRoot = null;
    public GameObject m_defencesRoot = null; 
    public UILabel m_combatPowerLabel = null;

    /// <summary>
    /// Holds the last panel to run Awake. The static query methods return false while it is null,
    /// for example before Awake or after OnDestroy.
    /// </summary>
    private static KKUIHeroTeamsPanel m_self = null;

    /// <summary>
    /// The selection is reset to PVE each time a panel wakes, so lookups that follow read the PVE
    /// arrays until a toggle changes it.
    /// </summary>
    private void Awake()
    {

		EventDelegate.Add(m_pveToggle.onChange,PveOnToggle);
		EventDelegate.Add(m_pvpToggle.onChange,PvpOnToggle);
        EventDelegate.Add(m_defenceToggle.onChange, DefenceOnToggle);

		m_self = this;
		KKTeamsData.m_currSelectedTeamType = KKTeamsData.TeamType.E_TYPE_PVE;

		CreateSlots(m_pveSlotsRoot, KKTeamsData.TeamType.E_TYPE_PVE);
        CreateSlots(m_pvpSlotsRoot, KKTeamsData.TeamType.E_TYPE_PVP);

        //防守同样创建
        CreateSlots(m_defencesRoot, KKTeamsData.TeamType.E_TYPE_DEFENCE);
    }

    /// <summary>
    /// Instantiates five slot prefabs under root, numbers them 1 to 5, marks them as team slots
    /// shown empty, and places them in two columns. Slots 1 to 3 sit at x 71 with y 132, 0 and
    /// -132; slots 4 and 5 sit at x -90 with y 76 and -64. Any team type other than PVE or PVP goes
    /// into the defence array.
    /// </summary>
    private void CreateSlots(GameObject root, KKTeamsData.TeamType teamType)
    {
        for (int i = 1; i <= 5; ++i) {
            
            GameObject go = Instantiate(Resources.Load("Characters/UICharacterTeamSlot")) as GameObject;
            go.transform.parent = root.transform;
            
            // Reparenting keeps the world transform, so the local scale is reset to one here and
            // the local position is set per slot below.
            go.transform.localScale = Vector3.one;
            
            KKUICharacterTeamSlot teamSlotCS = go.GetComponent<KKUICharacterTeamSlot>();
            teamSlotCS.m_slotIndex = i;
            teamSlotCS.m_eSlotType = KKUICharacterBaseSlot.SlotType.E_TYPE_TEAM;
            teamSlotCS.ShowEmptySlot(true);
            
            switch (i) {
            case 1:
                go.transform.localPosition = new Vector3(71f,132f,0f);
                break;
            case 2:
                go.transform.localPosition = new Vector3(71f,0f,0f);
                break;
            case 3:
                go.transform.localPosition = new Vector3(71f,-132f,0f);
                break;
            case 4:
                go.transform.localPosition = new Vector3(-90f,76f,0f);
                break;
            case 5:
                go.transform.localPosition = new Vector3(-90f,-64f,0f);
                break;
            default :
                break;
            }

            if (teamType == KKTeamsData.TeamType.E_TYPE_PVE) {
                // Slot number i is stored at array index i-1, so slot 3 lands at index 2.
                m_pveHeroTeam[i-1] = teamSlotCS;
            } else if (teamType == KKTeamsData.TeamType.E_TYPE_PVP) {
                m_pvpHeroTeam[i-1] = teamSlotCS;
            } else {
                m_defenceHeroTeam[i-1] = teamSlotCS;
            }
        }
    }

    /// <summary>
    /// Runs after Awake, so all fifteen slots exist before they are filled.
    /// </summary>
    private void Start()
    {
		ShowTeams();
    }

    private void OnDestroy()
    {
        m_self = null;
    }

    /// <summary>
    /// Listeners exist only while the panel is enabled, so a hidden panel ignores on-team and
    /// off-team messages. OnDisable removes the same pair.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener<KKUIBaseSlot>(KKMacro.CST_CHARACTER_ON_TEAM, CharacterOnTeam);
        Messenger.AddListener<long>(KKMacro.CST_CHARACTER_OFF_TEAM, CharacterOffTeam);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<KKUIBaseSlot>(KKMacro.CST_CHARACTER_ON_TEAM, CharacterOnTeam);
        Messenger.RemoveListener<long>(KKMacro.CST_CHARACTER_OFF_TEAM, CharacterOffTeam);
    }

	/// <summary>
	/// Picks the hero list and slot array for type, then delegates. Any type other than PVP or
	/// defence falls back to PVE.
	/// </summary>
	private void ShowTeam(KKTeamsData.TeamType type) {

		Dictionary<int, long> heroList = KKTeamsData.SharedInstance().GetPveTeamInfo().m_heroList;
        KKUICharacterTeamSlot[] tempSlots = m_pveHeroTeam;
		if(type == KKTeamsData.TeamType.E_TYPE_PVP){
			heroList = KKTeamsData.SharedInstance().GetPvpTeamInfo().m_heroList;
            tempSlots = m_pvpHeroTeam;
        }else if( type == KKTeamsData.TeamType.E_TYPE_DEFENCE ){
            heroList = KKTeamsData.SharedInstance().GetDefenceTeamInfo().m_heroList;
            tempSlots = m_defenceHeroTeam;
        }

        ShowTeam(type, heroList, tempSlots);
    }

    /// <summary>
    /// Walks slots 0 to 4 and reads heroList at key i+1, so the dictionary must hold keys 1 to 5; a
    /// missing key throws KeyNotFoundException. Id 0 marks an empty position and clears the slot.
    /// Any other id is looked up through KKTeamsWindow.FindHeroById and the slot's icon is rebuilt.
    /// For example, {1:0, 2:42, ...} clears slot index 0 and shows hero 42 at index 1.
    /// </summary>
    private void ShowTeam(KKTeamsData.TeamType type, Dictionary<int, long> heroList, KKUICharacterTeamSlot[] tempSlots) {

        for (int i = 0; i < tempSlots.Length; ++i) {
            long serId = heroList[i+1];
            if (serId != 0L) {
				tempSlots[i].m_itemData = KKTeamsWindow.FindHeroById(serId).m_itemData;
                tempSlots[i].CreateIconSet();
            } else {
                tempSlots[i].Clear();
            }
        }
    }

    /// <summary>
    /// All three teams are drawn, but greying follows only the selected team.
    /// </summary>
    private void ShowTeams() {

        ShowTeam(KKTeamsData.TeamType.E_TYPE_PVE);
        ShowTeam(KKTeamsData.TeamType.E_TYPE_PVP);
        ShowTeam(KKTeamsData.TeamType.E_TYPE_DEFENCE);
		MarkOnTeamsHero();

    }

	private bool TeamIsContainHero(KKUICharacterTeamSlot[] tempTeam, KKUICharacterBaseSlot inSlot) {
		return TeamIsContainHero(tempTeam, inSlot.GetItemSerId());
	}

	/// <summary>
	/// Scans the slots linearly and compares each slot's serial id, returning on the first match.
	/// </summary>
	private bool TeamIsContainHero(KKUICharacterTeamSlot[] tempTeam, long serId) {

		for (int i = 0; i < tempTeam.Length; ++i) {
			if (tempTeam[i].GetItemSerId() == serId) {
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Returns true when any slot in the team reports the same class id as the given slot.
	/// CharacterOnTeam uses this to refuse a second hero of the same class.
	/// </summary>
	private bool TeamIsContainSameClass(KKUICharacterTeamSlot[] tempTeam, KKUICharacterBaseSlot slot) {

		for (int i = 0; i < tempTeam.Length; ++ i) {
			if (tempTeam[i].GetClassId() == slot.GetClassId()) {
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Chooses the team the same way ShowTeam does, but from the current selection rather than from
	/// a parameter.
	/// </summary>
	private bool _CurrTeamIsContainHero(KKUICharacterBaseSlot inSlot) {

        KKUICharacterTeamSlot[] tempTeam = m_pveHeroTeam;
		if (KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_PVP) {
            tempTeam = m_pvpHeroTeam;
        }else if(KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_DEFENCE) {
            tempTeam = m_defenceHeroTeam;
        }

        return TeamIsContainHero(tempTeam, inSlot);
	}

	/// <summary>
	/// Static entry point for other code; it returns false when no panel instance exists.
	/// </summary>
	public static bool CurrTeamIsContainHero(KKUICharacterBaseSlot inSlot) {

		if (m_self != null) {
			return m_self._CurrTeamIsContainHero(inSlot);		
		}

		return false;
	}
	
	private bool _CurrTeamIsContainSameClass(KKUICharacterBaseSlot inSlot) {
		
        KKUICharacterTeamSlot[] tempTeam = m_pveHeroTeam;
		if (KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_PVP) {
            tempTeam = m_pvpHeroTeam;
        }else if(KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_DEFENCE) {
            tempTeam = m_defenceHeroTeam;
        }

        return TeamIsContainSameClass(tempTeam, inSlot);
	}
	
	public static bool CurrTeamIsContainSameClass(KKUICharacterBaseSlot inSlot) {
		
		if (m_self != null) {
			return m_self._CurrTeamIsContainSameClass(inSlot);		
		}
		
		return false;
	}

    /// <summary>
    /// Checks PVE, then PVP, then defence, and stops at the first hit, so a hero counts as on a
    /// team if any of the three holds it.
    /// </summary>
    private bool _HeroIsOnTeam(KKUICharacterBaseSlot slot) {
        if (TeamIsContainHero(m_pveHeroTeam, slot)) {
            return true;
        }

        if (TeamIsContainHero(m_pvpHeroTeam, slot)) {
            return true;
        }

        if (TeamIsContainHero(m_defenceHeroTeam, slot)) {
            return true;
        }

        return false;
    }

    public static bool HeroIsOnTeam(KKUICharacterBaseSlot slot) {
        if (m_self != null) {
            return m_self._HeroIsOnTeam(slot);      
        }

        return false;
    }

    private bool _HeroIsOnTeam(long serId) {
        if (TeamIsContainHero(m_pveHeroTeam, serId)) {
            return true;
        }
        
        if (TeamIsContainHero(m_pvpHeroTeam, serId)) {
            return true;
        }

        if (TeamIsContainHero(m_defenceHeroTeam, serId)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike _HeroIsOnTeam, this looks only at the selected team. An unrecognised selection
    /// returns false.
    /// </summary>
    private bool _HeroIsOnCurrSelectedTeam(long serId) {

        switch (KKTeamsData.m_currSelectedTeamType) {
        case KKTeamsData.TeamType.E_TYPE_PVE:
            if (TeamIsContainHero(m_pveHeroTeam, serId)) {
                return true;
            }
            break;
        case KKTeamsData.TeamType.E_TYPE_PVP:
            if (TeamIsContainHero(m_pvpHeroTeam, serId)) {
                return true;
            }
            break;
        case KKTeamsData.TeamType.E_TYPE_DEFENCE:
            if (TeamIsContainHero(m_defenceHeroTeam, serId)) {
                return true;
            }
            break;
        default:
            break;
        }
        return false;
    }

    public static bool HeroIsOnCurrSelectedTeam(long serId) {
        if (m_self != null) {
            return m_self._HeroIsOnCurrSelectedTeam(serId);
        }
        
        return false;
    }

    public static bool HeroIsOnTeam(long serId) {
        if (m_self != null) {
            return m_self._HeroIsOnTeam(serId);
        }
        
        return false;
    }

    /// <summary>
    /// Handles the add-to-team message. The slot is cast to KKUICharacterBaseSlot, so any other
    /// slot type throws InvalidCastException. When PVP is selected, nothing happens unless
    /// KKTeamsData.CheckIfCanModifyPvpFormation allows it. The hero is skipped silently if already
    /// on the team, and refused with a popup if the team already holds its class. Otherwise it
    /// fills the first slot that reports serial id -1; a full team is left unchanged.
    /// </summary>
    private void CharacterOnTeam(KKUIBaseSlot inSlot) {

        KKUICharacterBaseSlot slot = (KKUICharacterBaseSlot)inSlot;

		KKUICharacterTeamSlot[] tempTeam = m_pveHeroTeam;

		if (KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_PVP) {

            if (!KKTeamsData.CheckIfCanModifyPvpFormation()) {
                return;
            }

			tempTeam = m_pvpHeroTeam;
        }else if(KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_DEFENCE) {
            tempTeam = m_defenceHeroTeam;
        }

        if (TeamIsContainHero(tempTeam, slot)) {
            return;
        }

        if (TeamIsContainSameClass(tempTeam, slot)) {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FORMATION_TIP_SAME_CLASS"));
            
            return;
        }

        KKUICharacterTeamSlot plate = null;

        // The first free slot wins, so slots fill from 1 to 5 regardless of removal order. For
        // example, with slots 1, 2 and 4 filled, the hero goes into slot 3.
        for(int i = 0; i < tempTeam.Length; ++ i) {
			if (tempTeam[i].GetItemSerId() == -1L) {
                plate = tempTeam[i];
                break;
            }
        }

        if (plate != null) {

            int preCombatPower = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType);

            plate.Replace(slot);
            // Stores the new hero under the slot's 1-based index, so a hero placed in slot 3 is
            // recorded as UpdateCacheData(type, 3, id).
            KKTeamsData.SharedInstance().UpdateCacheData(KKTeamsData.m_currSelectedTeamType, plate.m_slotIndex, plate.GetItemSerId());
            
            int afterCombatPower = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType);
			
			// The power is read after the cache update, so the label shows the team's new value.
			m_combatPowerLabel.text = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType).ToString();
        }
    }

    /// <summary>
    /// Handles the remove-from-team message. It finds the slot in the selected team that holds
    /// serId and returns silently if there is none. Otherwise it stores 0 for that slot index (the
    /// value ShowTeam treats as empty), un-greys the hero's icon, clears the slot and shows the
    /// change in combat power.
    /// </summary>
    private void CharacterOffTeam(long serId) {
		
		KKUICharacterTeamSlot keepCacheSlot = null;

		KKUICharacterTeamSlot[] tempTeam = m_pveHeroTeam;
		if (KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_PVP) {
            tempTeam = m_pvpHeroTeam;
        }else if(KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_DEFENCE) {
            tempTeam = m_defenceHeroTeam;
        }

        for(int i = 0; i < tempTeam.Length; ++ i) {
            if (tempTeam[i].GetItemSerId() == serId) {
                keepCacheSlot = tempTeam[i];
                break;
            }
        }
		
        if(keepCacheSlot == null) {
            return;
        }

        // The power is read before the cache update, so KKCombatPowerUpdateWindow receives
        // distinct before and after values.
        int preCombatPower = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType);
		
		KKTeamsData.SharedInstance().UpdateCacheData(KKTeamsData.m_currSelectedTeamType, keepCacheSlot.m_slotIndex, 0L);
		
		// Passing false undoes the greying that MarkOnTeamsHero applies to heroes on the selected
		// team.
		Messenger.Broadcast<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET, serId, false);
		
		keepCacheSlot.Clear();
		
		int afterCombatPower = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType);

		m_combatPowerLabel.text = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.m_currSelectedTeamType).ToString();

        KKCombatPowerUpdateWindow.Create(preCombatPower, afterCombatPower);
    }

	/// <summary>
	/// Clears every mark through KKTeamsWindow.UnMarkAllHero, then greys each hero held in the
	/// selected team's cache list. Keys are read from 1 to Count, so a five-entry cache reads keys
	/// 1 to 5 and skips positions holding id 0.
	/// </summary>
	private void MarkOnTeamsHero() {

		KKTeamsWindow.UnMarkAllHero();

        Dictionary<int, long> teamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo().m_cacheList;
		if (KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_PVP) {
            teamInfo = KKTeamsData.SharedInstance().GetPvpTeamInfo().m_cacheList;
        }else if(KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_DEFENCE) {
            teamInfo = KKTeamsData.SharedInstance().GetDefenceTeamInfo().m_cacheList;
        }

        for (int i = 0; i < teamInfo.Count; ++i) {
            long serId = teamInfo[i+1];
            if (serId != 0L) {
                Messenger.Broadcast<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET, serId, true);
            }
        }
    }

    /// <summary>
    /// Does nothing unless PVP is selected. It fills the PVP slots from the PVE team's cache list,
    /// re-greys the heroes and shows the PVP combat power.
    /// </summary>
    public void UpdatePvpTeamSlots() {

		if (KKTeamsData.m_currSelectedTeamType == KKTeamsData.TeamType.E_TYPE_PVP) {
			ShowTeam(KKTeamsData.TeamType.E_TYPE_PVP, KKTeamsData.SharedInstance().GetPveTeamInfo().m_cacheList, m_pvpHeroTeam);
			MarkOnTeamsHero();

			m_combatPowerLabel.text = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.TeamType.E_TYPE_PVP).ToString();
        }
    }

    /// <summary>
    /// onChange fires for the toggle turning off as well as the one turning on.
    /// UIToggle.current.value keeps only the one turning on, and the enabled check skips a disabled
    /// panel.
    /// </summary>
    private void PveOnToggle()
    {
        bool tempActive = UIToggle.current.value;
        
        if (enabled && tempActive) {
		
			KKTeamsData.m_currSelectedTeamType = KKTeamsData.TeamType.E_TYPE_PVE;
			MarkOnTeamsHero();

			m_combatPowerLabel.text = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.TeamType.E_TYPE_PVE).ToString();
        }
    }

    private void PvpOnToggle()
    {
        bool tempActive = UIToggle.current.value;
        
        if (enabled && tempActive) {
		
			KKTeamsData.m_currSelectedTeamType = KKTeamsData.TeamType.E_TYPE_PVP;
			// When m_isUsePveFormation is set, the PVP slots are redrawn from the PVE cache list
			// and no re-greying happens here. Otherwise only the greying is refreshed.
			if (KKTeamsData.SharedInstance().m_isUsePveFormation) {
				ShowTeam(KKTeamsData.TeamType.E_TYPE_PVP, KKTeamsData.SharedInstance().GetPveTeamInfo().m_cacheList, m_pvpHeroTeam);
			} else {
				MarkOnTeamsHero();
			}

			m_combatPowerLabel.text = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.TeamType.E_TYPE_PVP).ToString();
        }
    }

    /// <summary>
    /// Follows the same pattern as the PVE toggle, for the defence team.
    /// </summary>
    private void DefenceOnToggle()
    {
        bool tempActive = UIToggle.current.value;
        
        if (enabled && tempActive) {

            KKTeamsData.m_currSelectedTeamType = KKTeamsData.TeamType.E_TYPE_DEFENCE;
            MarkOnTeamsHero();
            
            m_combatPowerLabel.text = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.TeamType.E_TYPE_DEFENCE).ToString();
        }
    }
}
