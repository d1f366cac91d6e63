/*
 * Drives one level entry on the world map and builds the battle setup for every kind of fight. On
 * enable, the item reads the server chapter list to mark the level as passed and draw its stars,
 * then shows or hides the optional reward. Clicking it opens the level description only if the
 * level is unlocked. Each static GoBattle overload fills an Info from one data source (local NPC,
 * server enemy, PVP match, champion target) and ends in GoBattle(Info). That method stores the
 * Info in the battle data manager and then broadcasts the scene-open message.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;
using protocol;

public class KKInstanceItem : MonoBehaviour 
{
	/// <summary>
	/// Describes one battle: where the enemies come from (waves in m_localLevelInfo or cards in
	/// m_enemyList), the player's cards, and the flags the battle reads.
	/// </summary>
	public class Info
	{
		public int m_id;
		public int m_index;
		public KKLocalLevelInfo m_localLevelInfo;
		public List<string> m_mapIdNameList = new List<string>();
		public KKInstanceType m_type;
		public string m_fieldAppearEffPath;
		public int m_targetId;
		public string m_targetName;
		public List<Card> m_playerCardList = new List<Card>();
		public List<Card> m_enemyList = new List<Card>();
		/// <summary>
		/// Stand positions keep these defaults unless the PVP overload overwrites them with each
		/// player's battleIndex.
		/// </summary>
		public int m_playerStandPos = 1;
		public int m_opponentStandPos = 2;
		public Formation m_formation;
		public int m_enemyLightId = 0; //没转职时的显示
		public KKLocalNpc m_npcInfo = null;
		/// <summary>
		/// Set by the NPC overload for four-king NPCs, by the Enemy overload from its argument, and
		/// always by the PVP overload.
		/// </summary>
		public bool m_isFullHpAndState = false;
		public bool m_isPrivatePvp = false;
	}

	public UISprite m_bgSprite;
	public UILabel m_nameLabel;
	public UISprite m_finishedSprite;
	public UIGrid m_starsGrid;
	public GameObject m_rewardItem;
	public KKUIItemBaseSlot m_rewardSlot;

	//---------
	private bool m_isPassed;
	private List<GameObject> m_starList = new List<GameObject>();
	public Info m_info = new Info();

	/// <summary>
	/// Refreshes every time the item becomes active, so the state tracks the latest chapter data.
	/// </summary>
	void OnEnable()
	{
		UpdateFinishedState();
	}

	void OnClick()
	{
		{
			if(KKInstanceDataMgr.SharedInstance().IsLevelUnlock(m_info.m_id))
			{
				// The description window is parented under the world map window found below this
				// item's root transform.
				KKInstanceDescWindow.Create(m_info, this.transform.root.GetComponentInChildren<KKWorldMapWindow>().transform);
			}
			else
			{
				KKPopupWindow.ShowPopupWindow(Localization.Get("LEVEL_IS_LOCK"));
			}
		}
	}

	/// <summary>
	/// Builds a level with a single wave and its start and end dialogs but no player cards.
	/// </summary>
	public static void TESTCASE_EnterBattle()
	{
		//user
		KKInstanceItem.Info instanceInfo = new KKInstanceItem.Info();
		instanceInfo.m_id = 110109999;
		instanceInfo.m_type = KKInstanceType.E_TYPE_NORMAL;
		instanceInfo.m_mapIdNameList.Add("map_01_01");//MapResName
		//---------------------------------------------
		//enemy
		instanceInfo.m_localLevelInfo = new KKLocalLevelInfo();
		instanceInfo.m_localLevelInfo.m_id = instanceInfo.m_id;
		{
			LocalDataProto.KKLocalWaveInfo waveInfo = new LocalDataProto.KKLocalWaveInfo();
			waveInfo.m_id = 1;
			waveInfo.m_startDialog = 500020001;
			waveInfo.m_endDialog = 500020007;
			instanceInfo.m_localLevelInfo.m_waveList.Add(waveInfo);
		}

		GoBattle(instanceInfo);
	}

	public static void TESTCASE_NpcBattle()
	{
		// If the NPC lookup returns null, GoBattle returns early and no battle starts.
		LocalDataProto.KKLocalNpc npcInfo = KKSceneDataMgr.SharedInstance().GetNpcInfo(110300005);

		GoBattle(npcInfo);
	}

	public static void GoBattle(LocalDataProto.KKLocalNpc npcInfo)
	{
		if(npcInfo == null)
			return;
		
		KKInstanceItem.Info instanceInfo = new KKInstanceItem.Info();
		instanceInfo.m_id = npcInfo.m_id;
		instanceInfo.m_type = KKInstanceType.E_TYPE_NPC;
		instanceInfo.m_mapIdNameList.Add("map_01_01");//MapResName
		//---------------------------------------------
		//enemy
		instanceInfo.m_localLevelInfo = new KKLocalLevelInfo();
		instanceInfo.m_localLevelInfo.m_id = npcInfo.m_id;
		instanceInfo.m_npcInfo = npcInfo;

		if(KKBattleDataMgr.IsFourKing(npcInfo.m_NpcResName))
		{
			instanceInfo.m_isFullHpAndState = true;
		}

		instanceInfo.m_playerCardList.AddRange(KKTeamsData.SharedInstance().GetPveTeamCardList());

		// Each pet becomes its own wave holding one enemy at position 0, so three pets give waves
		// 1, 2 and 3, fought in order.
		for(int i = 0; i < npcInfo.m_petList.Count; i++)
		{
			LocalDataProto.KKLocalWaveInfo waveInfo = new LocalDataProto.KKLocalWaveInfo();
			waveInfo.m_id = i + 1;

			LocalDataProto.KKLocalWaveInfo.EnemyInfo EnemyInfo = new LocalDataProto.KKLocalWaveInfo.EnemyInfo();
			EnemyInfo.m_id				= npcInfo.m_petList[i]; //EnemyResName prefabName; 500120001
			EnemyInfo.m_pos				= 0;
			EnemyInfo.m_localEnemyInfo = KKCharacterDataMgr.SharedInstance().GetLocalEnemyInfo(EnemyInfo.m_id);
			EnemyInfo.m_personalityId	= 0;
			// NPC enemies get an empty ability object instead of server-rolled abilities.
			EnemyInfo.m_personalAbility = new LocalDataProto.KKLocalAbilityInfo();
			waveInfo.m_enemyList.Add (EnemyInfo);

			instanceInfo.m_localLevelInfo.m_waveList.Add (waveInfo);
		}
		
		GoBattle(instanceInfo);
	}


	public static void GoBattle(KKInstanceItem.Info info)
	{
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_TEAMS);

		// The Info is stored before the scene-open broadcast, so listeners of that message can
		// read m_currInstanceInfo.
		KKBattleDataMgr.SharedInstance().m_currInstanceInfo = info;
		Messenger.Broadcast<bool>(KKMacro.CST_UIWINDOW_VISABLE, false);


		// Only dragon corridor battles also close the description window.
		if(info.m_type == KKInstanceType.E_TYPE_DRAGON_CORRIDOR)
			KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_INSTANCE_DESC);

		Messenger.Broadcast(KKMacro.CST_BATTLE_OPEN_SCENE);
	}


	public static void GoBattle(protocol.EnemyAppearedSC enemyData)
	{
		KKInstanceItem.Info instanceInfo = new KKInstanceItem.Info();
		instanceInfo.m_id = 110109999;
		instanceInfo.m_type = KKInstanceType.E_TYPE_NORMAL;
		instanceInfo.m_mapIdNameList.Add("map_01_01");//MapResName
		instanceInfo.m_playerCardList.AddRange(KKTeamsData.SharedInstance().GetPveTeamCardList());
		instanceInfo.m_localLevelInfo = new KKLocalLevelInfo();
		instanceInfo.m_localLevelInfo.m_id = instanceInfo.m_id;
		
		// Mirrors the NPC overload, one wave per server enemy, but also carries personality,
		// gender and individual ability.
		for(int i = 0; i < enemyData.enemy.Count; i++)
		{
			KKLocalWaveInfo waveInfo = new KKLocalWaveInfo();
			waveInfo.m_id = i + 1;
			
			LocalDataProto.KKLocalWaveInfo.EnemyInfo EnemyInfo = new LocalDataProto.KKLocalWaveInfo.EnemyInfo();
			EnemyInfo.m_id				= enemyData.enemy[i].enemyId; 
			EnemyInfo.m_pos				= 0;
			EnemyInfo.m_personalityId	= enemyData.enemy[i].personalityId;
			EnemyInfo.m_sex 			= enemyData.enemy[i].gender;
			EnemyInfo.m_personalAbility = KKCharacterDataMgr.GetPersonalAbility(enemyData.enemy[i].individualAbility);	
			EnemyInfo.m_localEnemyInfo = KKCharacterDataMgr.SharedInstance().GetLocalEnemyInfo(EnemyInfo.m_id);

			waveInfo.m_enemyList.Add (EnemyInfo);
			instanceInfo.m_localLevelInfo.m_waveList.Add (waveInfo);
		}
		
		GoBattle(instanceInfo);
	}


	public static void GoBattle(Enemy enemyData, bool fullState = true)
	{
		KKInstanceItem.Info instanceInfo = new KKInstanceItem.Info();
		instanceInfo.m_id = 110109999;
		instanceInfo.m_type = KKInstanceType.E_TYPE_NORMAL;
		instanceInfo.m_mapIdNameList.Add("map_01_01");//MapResName
		instanceInfo.m_localLevelInfo = new KKLocalLevelInfo();
		instanceInfo.m_localLevelInfo.m_id = instanceInfo.m_id;
		instanceInfo.m_isFullHpAndState = fullState;
		instanceInfo.m_playerCardList.AddRange(KKTeamsData.SharedInstance().GetPveTeamCardList());

		// This path uses no waves; the single enemy goes into m_enemyList as a card.
		Card cardInfo = KKCharacterDataMgr.CreateCardInfo(enemyData);
		instanceInfo.m_enemyList.Add(cardInfo);

		GoBattle(instanceInfo);
	}
	
	public static void GoBattle(PVPGetBattleSC instance, bool isPrivatePvp = false)
	{
		KKInstanceItem.Info instanceInfo = new KKInstanceItem.Info();
		instanceInfo.m_id = 110109999;
		instanceInfo.m_type = KKInstanceType.E_REAL_PVP;
		instanceInfo.m_mapIdNameList.Add("map_01_01");//MapResName
		instanceInfo.m_localLevelInfo = new KKLocalLevelInfo();
		instanceInfo.m_localLevelInfo.m_id = instanceInfo.m_id;
		instanceInfo.m_isFullHpAndState = true;
		instanceInfo.m_isPrivatePvp = isPrivatePvp;

		// 目前只插入PVP的队伍
		int playerTeamIndex = 0;
		int targetTeamIndex = 1;
		// Every player in every team is checked. A non-local player overwrites the opponent
		// position and name each time, so the last one scanned wins.
		for(int i = 0; i < instance.teams.Count; i++)
		{
			for(int j = 0; j < instance.teams[i].players.Count; j++)
			{
				if(instance.teams[i].players[j].playerId == KKPlayer.sharedInstance().GetId())
				{
					playerTeamIndex = i;
					instanceInfo.m_playerStandPos = instance.teams[i].players[j].battleIndex;
				}
				else
				{
					instanceInfo.m_opponentStandPos = instance.teams[i].players[j].battleIndex;
					instanceInfo.m_targetName = instance.teams[i].players[j].name;
				}
			}
		}

		// Assumes two teams: the target is the other index. If the local player is not found,
		// playerTeamIndex stays 0 and the target is team 1.
		if(playerTeamIndex == 1)
			targetTeamIndex = 0;

		for(int i = 0; i < instance.teams[targetTeamIndex].players.Count; i++)
		{
			// Assignment rather than AddRange, so with several players the last player's defCards
			// become the list.
			instanceInfo.m_enemyList = instance.teams[targetTeamIndex].players[i].defCards;

		}

		for(int i = 0; i < instance.teams[playerTeamIndex].players.Count; i++)
		{
			instanceInfo.m_playerCardList = instance.teams[playerTeamIndex].players[i].defCards;
			
		}

		GoBattle(instanceInfo);
	}

	public static void GoBattle(List<Card> playerCardList, ChampionTarget targetInfo)
	{
		KKInstanceItem.Info instanceInfo = new KKInstanceItem.Info();
		instanceInfo.m_id = 110109999;
		instanceInfo.m_type = KKInstanceType.E_CHAMPION;
		instanceInfo.m_mapIdNameList.Add("map_01_01");//MapResName
		instanceInfo.m_localLevelInfo = new KKLocalLevelInfo();
		instanceInfo.m_localLevelInfo.m_id = instanceInfo.m_id;
		// The formation is packed from the chosen cards using the champion team type.
		KKTeamsData.TeamInfo teamInfo = new KKTeamsData.TeamInfo(KKTeamsData.TeamType.E_TYPE_CHAMPION);
		instanceInfo.m_formation = teamInfo.PackData(playerCardList);
		instanceInfo.m_targetName = targetInfo.name;
		
		instanceInfo.m_playerCardList.AddRange(playerCardList);
		instanceInfo.m_enemyList.AddRange(targetInfo.defCards);

		GoBattle(instanceInfo);
	}

	// 更新通关状态
	public void UpdateFinishedState()
	{
	    // Finds this level's entry by id. Nothing is reset when the level is unpassed or missing,
	    // and the loop stops at the first match.
	    protocol.GetChaptersSC pbInfo = KKInstanceDataMgr.SharedInstance().GetPbChapterList();
        if (pbInfo != null && pbInfo.levels.Count > 0)
        {
            for (int i = 0; i < pbInfo.levels.Count; i++)
            {
                if (pbInfo.levels[i].id == m_info.m_id)
                {
                    if (pbInfo.levels[i].passed)
                    {
						m_isPassed = true;

						m_finishedSprite.gameObject.SetActive(true);
						m_nameLabel.gameObject.SetActive(true);

						// Stars are rebuilt only when fewer exist than earned. With 1 star drawn
						// and 3 earned, the old one is destroyed and 3 are created; a repeat call
						// with 3 does nothing.
						if(m_starList.Count < pbInfo.levels[i].star)
						{
							KKUtils.DestroyGoList(m_starList);
                        	for (int ii = 0; ii < pbInfo.levels[i].star; ii++)
							{
                            	GameObject objStar = Instantiate(Resources.Load("Instance/StarSprite")) as GameObject;
                            	objStar.transform.parent = m_starsGrid.transform;
                            	objStar.transform.localPosition = Vector3.zero;
                            	objStar.transform.localScale = Vector3.one;

								m_starList.Add(objStar);
							}
                        	// Asks the grid to lay out the new stars again.
                        	m_starsGrid.repositionNow = true;
						}
                    }

                    break;
                }
            }
        }

        // Runs after m_isPassed is set, since the reward check depends on it.
        ShowRewardItem();
	}

  	/// <summary>
  	/// 展示自选奖励
  	/// </summary>
    private void ShowRewardItem()
    {
       LocalDataProto.KKLocalLevelInfo localLevelInfo = KKInstanceDataMgr.SharedInstance().GetLocalLevelInfo(m_info.m_id);
       // Without local level data or an extend drop id, m_rewardItem keeps its current active
       // state.
       if(localLevelInfo != null && localLevelInfo.m_extendRewardDropId != 0)
       {
          LocalDataProto.KKLocalItemDrop localItemInfo = KKItemDataMgr.SharedInstance().GetDropInfo(localLevelInfo.m_extendRewardDropId);
		  if(localItemInfo.m_dropId != 0 && !m_isPassed)
		  {
			m_rewardItem.SetActive(true);

			// Every entry reuses the same slot at index 0, so each pass replaces the slot data and
			// redraws its icon.
			for(int i = 0; i < localItemInfo.m_dropInfoList.Count; i++)
			{
				KKMateralCompoundSlot cs = m_rewardSlot.GetComponent<KKMateralCompoundSlot>();
				LocalDataProto.KKLocalItemInfo localItemIconInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo(localItemInfo.m_dropInfoList[i].m_itemId);
				KKUIItemBaseItem item = new KKUIItemBaseItem();
				ItemMsg itemInfo = new ItemMsg();
				itemInfo.itemId = localItemInfo.m_dropInfoList[i].m_itemId;
				item.m_pbItem = itemInfo;
				item.m_localItem = localItemIconInfo;
				cs.m_itemData = item;
				cs.m_slotIndex = 0;
				// The amount is set on itemInfo before CreateIconSet is called.
				itemInfo.itemCount = localItemInfo.m_dropInfoList[i].m_amount;
				cs.CreateIconSet();
			}
		  }
		  else
		  {
			m_rewardItem.SetActive(false);
		  }
       }
    }
}
