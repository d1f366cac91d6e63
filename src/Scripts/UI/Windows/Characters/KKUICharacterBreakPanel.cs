/*
 * Drives the star-upgrade panel for one character. Show reads the character's star level and looks
 * up its star-condition table. It fills a grid with one material slot per required item and draws
 * rows for the current and next star counts. It then asks the owning character window to build
 * ability-change rows that compare current stats with those of a cloned card one star higher. The
 * upgrade button sends a star-up request only below star 7. StarLvUp plays an effect, and 0.3
 * seconds later DelayToLvUp reruns Show and broadcasts change messages.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKUICharacterBreakPanel : MonoBehaviour 
{
	#region const
		const int CST_MAX_UPGRADE_SKILL = 3;
	#endregion
	
	#region params
	public GameObject m_breakBtn;
	public UILabel m_breakTipLabel;
	
	public GameObject m_matItemPrefab;
	public UIGrid m_matGrid;
	public UILabel m_goldLabel;
	public GameObject m_redPoint;
	
	
	public UILabel m_skillNameLabel;
	public UILabel m_skillDescLabel;
	public UIToggle m_skillToggle1;
	public UIToggle m_skillToggle2;
	public UIToggle m_skillToggle3;
	public UISprite m_skillIconSprite;
	
	public GameObject m_resultPanel;
	public GameObject m_topLvSet;
	public GameObject m_attrItem;
	public UIGrid m_grid;
	/// <summary>
	/// Set by Show and read by every other method, so Show must run before DoBreakEvent,
	/// ChangeAbilityData or StarLvUp.
	/// </summary>
	public KKUICharacterBaseItem m_currCharacterSlotData;
	private int m_currCombatPower;
	private int m_currSkillIndex;
	/// <summary>
	/// Each list owns the objects it holds; the matching Clear method destroys them with
	/// DestroyImmediate before emptying the list.
	/// </summary>
	private List<KKUIBreakMatSlot> m_matSlotList = new List<KKUIBreakMatSlot>();
	private List<KKUICharacterAbilityChangeItem> m_attrItemList = new List<KKUICharacterAbilityChangeItem>();
	/// <summary>
	/// Holds the stars of both the current and the next row, so one ClearStarList call empties both
	/// rows.
	/// </summary>
	private List<GameObject> m_starItemList = new List<GameObject>();

	public UIGrid m_upgradeStarItemNode;
	public GameObject m_upgradeStarBtn;

	public UILabel m_needGoldLabel;
	public UILabel m_currNameLabel;
	public UILabel m_nextNameLabel;

	public GameObject m_starItem;
	public UIGrid m_currStarNode;
	public UIGrid m_nextStarNode;
	
	public KKCharacterWindow m_characterWindow;
	public UIGrid m_abilityNode;
	public GameObject m_abilityNull;
	public GameObject m_expendNull;
	/// <summary>
	/// PVE team combat power, recorded when the upgrade request is sent and handed to
	/// AddPowerWindow in DelayToLvUp.
	/// </summary>
	public int m_oldPowerValue;
	public GameObject m_upgradeStarBtnRed;
	public GameObject m_upgradeStarToggleRed;
	
	#endregion
	
	#region methods
	void Awake()
	{
		UIEventListener.Get(m_upgradeStarBtn).onClick = DoBreakEvent;
	}
	
	
	/// <summary>
	/// An index at or beyond the list size is ignored, and the labels and m_currSkillIndex keep
	/// their old values. The sprite name is the skill id as decimal text, for example id 1203 gives
	/// "1203".
	/// </summary>
	private void UpdateSkillToggle(int index)
	{
		if(m_upgradedSkillInfoList.Count > index)
		{
			m_skillIconSprite.spriteName = "" + m_upgradedSkillInfoList[index].m_skillId;
			m_skillNameLabel.text = m_upgradedSkillInfoList[index].m_skillName;
			m_skillDescLabel.text = m_upgradedSkillInfoList[index].m_skillDesc;
			m_currSkillIndex = index;
		}
	}
	
	void skill1OnToggle()
	{
		// UIToggle.current is the toggle that fired. Only the switch-on event of an enabled panel
		// acts, so the switch-off event of the previously selected toggle does nothing.
		bool flag = UIToggle.current.value;		
		if(enabled == true && flag == true)
		{
			UpdateSkillToggle(0);
		}	
	}	
	
	void skill2OnToggle()
	{
		bool flag = UIToggle.current.value;		
		if(enabled == true && flag == true)
		{
			UpdateSkillToggle(1);
		}	
	}	
	
	void skill3OnToggle()
	{
		bool flag = UIToggle.current.value;		
		if(enabled == true && flag == true)
		{
			UpdateSkillToggle(2);
		}	
	}
	
	private void ClearMatList()
	{
		for(int i=0;i<m_matSlotList.Count;++i)
		{
			// DestroyImmediate removes the slots at once, so a Show that follows in the same frame
			// does not reposition stale slots alongside the new ones.
			DestroyImmediate(m_matSlotList[i].gameObject);
		}
		
		m_matSlotList.Clear();
	}

	#region upgraded skill
		class UpgradeSkillInfo{
			public int m_skillId;
			public string m_skillName;
			public string m_skillDesc;			
		}

		private List<UpgradeSkillInfo> m_upgradedSkillInfoList = new List<UpgradeSkillInfo>();
	#endregion
	

	private void CheckAndAddUpgradeInfo(LocalDataProto.KKLocalActiveSkillInfo skillInfo ,int currStarLv)
	{

	}
	
	private void CheckAndAddUpgradeInfo(LocalDataProto.KKLocalPassiveSkillInfo skillInfo , int currStarLv)
	{
	}

	private void ShowUpgradedSkills()
	{
	}


	
	private List<KKUICharacterAbilityItem> m_abilityItemList = new List<KKUICharacterAbilityItem>();	
	private void CreateAttrItems ( )
	{
		// Builds the six rows only once. Later calls return at once, and the switch fixes the row
		// order: physical damage, magical damage, physical defense, magical defense, HP, speed.
		if(m_abilityItemList.Count > 0)return ;
		for(int i = 0;i < 6;i++)
		{
			GameObject itemGo = (GameObject)GameObject.Instantiate(m_attrItem);
			itemGo.transform.parent = m_grid.transform;
			itemGo.transform.localPosition = Vector3.zero;
			itemGo.transform.localScale = Vector3.one;
			itemGo.SetActive(true);
			
			KKUICharacterAbilityItem abilityitems = itemGo.GetComponent<KKUICharacterAbilityItem>();
			switch(i)
			{
			case 0:
				abilityitems.m_attrNameLabel.text = Localization.Get("PHYSICAL_DMG_INC");
				break;
			case 1:
				abilityitems.m_attrNameLabel.text = Localization.Get("MAGICAL_DMG_INC");
				break;
			case 2:
				abilityitems.m_attrNameLabel.text = Localization.Get("PHYSICAL_DEF_INC");
				break;
			case 3:
				abilityitems.m_attrNameLabel.text = Localization.Get("MAGICAL_DEF_INC");
				break;
			case 4:
				abilityitems.m_attrNameLabel.text = Localization.Get("HP_INC");
				break;
			case 5:
				abilityitems.m_attrNameLabel.text = Localization.Get("SPEED_INC");
				break;
			}
				
			m_abilityItemList.Add(abilityitems);
		}
		m_grid.repositionNow = true;
	}
	
	private void ShowUpgradeAttrInfo()
	{
		int star_lv;
		int next_star_lv;		
		star_lv = m_currCharacterSlotData.GetStarLv();
		next_star_lv = star_lv + 1;
		if(next_star_lv > 7)
			return ;
	}
	
	/// <summary>
	/// Star levels above 7 skip everything except the red-point refresh. Below 7, the panel shows
	/// materials, both star rows and ability deltas. At exactly 7, it clears the material and
	/// ability rows, shows the same count in both star rows and reveals the empty placeholders.
	/// </summary>
	public void Show(KKUICharacterBaseItem characterSlotData)
	{
		m_currCharacterSlotData = characterSlotData;
		// Clearing first keeps repeated calls, including the one after a level-up, from stacking
		// material slots.
		ClearMatList();
		int star_lv;
		
		star_lv = m_currCharacterSlotData.GetStarLv();
		if(star_lv <= 7)
		{
			m_abilityNull.SetActive(false);
			m_expendNull.SetActive(false);
			LocalDataProto.KKLocalCharacterStarCond starCond;
			starCond = KKCharacterDataMgr.SharedInstance().GetStarCondition ( m_currCharacterSlotData.GetStarCond() );
			
			if(starCond != null)
			{
				if(m_currCharacterSlotData.GetStarLv() < 7)
				{
					// The list is indexed by star level minus one, so a 3-star card uses entry 2,
					// which holds the materials needed to reach 4 stars.
					LocalDataProto.KKLocalCharacterStarCond.ItemList itemList = starCond.m_starItemList[m_currCharacterSlotData.GetStarLv()-1];
					
					for(int i=0;i<itemList.m_itemList.Count;++i)
					{
						GameObject itemGo = (GameObject)GameObject.Instantiate(m_matItemPrefab);
						itemGo.transform.parent = m_upgradeStarItemNode.transform;
						itemGo.transform.localPosition = Vector3.zero;
						itemGo.transform.localScale = Vector3.one;
						itemGo.SetActive(true);
						
						KKUIBreakMatSlot matSlot = itemGo.GetComponent<KKUIBreakMatSlot>();
						protocol.ItemMsg item = KKItemDataMgr.SharedInstance().GetPbItemInfo(itemList.m_itemList[i].m_itemId);
						
						if(item != null)
						{
							matSlot.Create(item,itemList.m_itemList[i].m_amount);
						}
						else
						{
							// An item the player does not own gets a placeholder with count 0, so
							// the slot can still show the required amount against zero held.
							item = new protocol.ItemMsg();
							item.itemId = itemList.m_itemList[i].m_itemId;
							item.itemCount = 0;
							matSlot.Create(item,itemList.m_itemList[i].m_amount);
						}
						m_matSlotList.Add(matSlot);
						
					}
					
					if(itemList.m_needGold > 0)
					{
					}
					m_upgradeStarItemNode.repositionNow = true;	
					ShowUpgradeAttrInfo ();
					
					
					
					// Old stars are removed once, then the current row gets N stars and the next
					// row gets N+1.
					ClearStarList ();
					SetStarNum (m_currCharacterSlotData.GetStarLv(),m_currStarNode.gameObject);
					SetStarNum (m_currCharacterSlotData.GetStarLv() + 1,m_nextStarNode.gameObject);
					ChangeAbilityData();
				}
				else
				{
					//clear item list
					ClearItemList ();
					
					//clear star list
					ClearStarList ();
					//set new star list
					SetStarNum (m_currCharacterSlotData.GetStarLv(),m_currStarNode.gameObject);
					// At the maximum level, the next row repeats the current count.
					SetStarNum (m_currCharacterSlotData.GetStarLv(),m_nextStarNode.gameObject);
					m_abilityNull.SetActive(true);
					m_expendNull.SetActive(true);
				}
			}
			KKCharacterDataMgr.SetNameByQuality(m_currCharacterSlotData.m_pbCharacter,m_currCharacterSlotData.m_localCharacter,m_currNameLabel);
			KKCharacterDataMgr.SetNameByQuality(m_currCharacterSlotData.m_pbCharacter,m_currCharacterSlotData.m_localCharacter,m_nextNameLabel);
		}
		// Runs for every star level, including levels above 7 that skip the rest of Show.
		SetUpgradeStarRedPoint(characterSlotData.m_pbCharacter);
	}
	private void ClearItemList()
	{
		for(int i=0;i<m_attrItemList.Count;i++)
		{
			DestroyImmediate(m_attrItemList[i].gameObject);
		}
		m_attrItemList.Clear();
	}
	/// <summary>
	/// Rows must exist before the window fills them, so creation comes first. The upgraded ability
	/// is computed from a clone with star raised by one, which leaves the real card's star
	/// unchanged.
	/// </summary>
	public void ChangeAbilityData()
	{
		//clear item list
		ClearItemList();
		m_characterWindow.CreateChangeAblityItem(m_abilityNode.gameObject,m_attrItemList);
		//change attr data
		KKCharacterAbility ability = KKCharacterDataMgr.GetCharacterAbility(m_currCharacterSlotData.m_pbCharacter,m_currCharacterSlotData.m_localCharacter);
		
		protocol.Card card = KKCharacterDataMgr.CloneCardInfo(m_currCharacterSlotData.m_pbCharacter);
		card.star+=1;
		KKCharacterAbility ability_up = KKCharacterDataMgr.GetCharacterAbility(card ,m_currCharacterSlotData.m_localCharacter);
		m_characterWindow.ChangeAbilityData(ability,ability_up,m_attrItemList);
	}
	private void ClearStarList ()
	{
		for (int i = 0; i < m_starItemList.Count; i++)
			DestroyImmediate (m_starItemList[i]);
		m_starItemList.Clear ();
	}
	/// <summary>
	/// A count above 7 draws nothing. Every star created is added to the shared m_starItemList,
	/// whichever row it belongs to.
	/// </summary>
	private void SetStarNum (int num,GameObject praent)
	{
		if(num <= 7)
		{
			for (int i = 0; i < num; i++) 
			{
				GameObject itemGo = (GameObject)GameObject.Instantiate(m_starItem);
				itemGo.transform.parent = praent.transform;
				itemGo.transform.localPosition = Vector3.zero;
				itemGo.transform.localScale = Vector3.one;
				itemGo.SetActive(true);
				
				m_starItemList.Add (itemGo);
			}
			praent.GetComponent<UIGrid>().repositionNow = true;
		}
	}
	
	/// <summary>
	/// The effect object is handed to KKGOKillSelf with 3 seconds. The delayed call is looked up by
	/// the name string, so renaming DelayToLvUp would stop it from running.
	/// </summary>
	public void StarLvUp ()
	{
		GameObject go = KKEffectProperty.CreateUiEffect(m_characterWindow.m_characterShowPanel.m_avatarRoot.transform, "Effects/UI/PM_Eff_UIEff_PmUI_StarIncrease");
		KKGOKillSelf.Create (go, 3.0f);
		Invoke ("DelayToLvUp",0.3f);
	}
	/// <summary>
	/// Show rebuilds the panel from m_currCharacterSlotData, then the messages tell other UI to
	/// refresh. The combat-power popup appears only when the value rose.
	/// </summary>
	private void DelayToLvUp()
	{
		int oldCombatPower = m_currCombatPower;
		Show(m_currCharacterSlotData);
		
		m_characterWindow.m_currCharacterData = m_currCharacterSlotData;
		Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_CHANGE_SUCC,m_currCharacterSlotData.GetItemSerId());	
		if(oldCombatPower < m_currCombatPower)
			KKCombatPowerUpdateWindow.Create(oldCombatPower,m_currCombatPower);
		Messenger.Broadcast(KKMacro.CST_UPDATE_TEAM_FORMATION);
		Messenger.Broadcast(KKMacro.CST_CHARACTER_STAR_LV_UP);
		Messenger.Broadcast(KKMacro.CST_CHARACTER_UPDATE_RED_POINT);
		
		m_characterWindow.AddPowerWindow(m_oldPowerValue);
	}
	
	/// <summary>
	/// The limit of 7 matches the maximum level that Show handles. The request carries the card's
	/// serial id, and team power is recorded right after the request is issued.
	/// </summary>
	private void DoBreakEvent(GameObject go)
	{
		if(m_currCharacterSlotData.GetStarLv() < 7)
		{
			protocol.CardUpStarCS req = new protocol.CardUpStarCS();
			req.cardId = m_currCharacterSlotData.GetItemSerId();
			HttpMgr.HttpCmdWaitingRequest(KKNetworkProtocol.ProtocolId.E_CHARACTER_UPGRADE_STAR_1405, req);
			
			m_oldPowerValue = KKTeamsData.SharedInstance().GetTeamsCombatPower(KKTeamsData.TeamType.E_TYPE_PVE);
		}	
		else
		{
			//弹框提示超过最大星级 进阶出来
			KKPopupWindow.ShowPopupWindow( Localization.Get("STAR_LV_UP") );
		}
	}
	/// <summary>
	/// One check sets both the button dot and the toggle dot. The two broadcasts are sent in either
	/// branch so other views refresh their dots too.
	/// </summary>
	public void SetUpgradeStarRedPoint ( protocol.Card card )
	{
		if( KKCharacterRedPointDataMgr.GetInstance().CheckUpgradeStarRedPoint(card) )
		{
			m_upgradeStarBtnRed.SetActive(true);
			m_upgradeStarToggleRed.SetActive(true);
		}
		else
		{
			m_upgradeStarToggleRed.SetActive(false);
			m_upgradeStarBtnRed.SetActive(false);
		}
		Messenger.Broadcast( KKMacro.CST_UPDATE_SPRITE_BTN_RED );
		Messenger.Broadcast<protocol.Card>( KKMacro.CST_UPDATE_FIELD_CARD_RED,card );
	}
	#endregion
}
