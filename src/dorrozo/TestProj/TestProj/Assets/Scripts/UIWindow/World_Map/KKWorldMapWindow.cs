/*
 * Runs the world map window. On wake it builds three map lists, one per difficulty value 0 to 2,
 * and shows only the list holding the first unpassed level. It also places a marker and a stage
 * effect on that level's item. Chapter data, from the instance data manager or from a chapters
 * reply in NetworkProc, goes through ShowMapListStateInfos to refresh chests, finished states and
 * page visibility in every list. OnEnable adds the network, chest and difficulty listeners and
 * OnDisable removes them, while the info listener lives from Awake to OnDestroy. A static self
 * reference lets other code ask for the stage after the current battle's stage while the window
 * exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKWorldMapWindow : KKUIWindow
{
	public GameObject m_closeWindowBtn;
	public GameObject m_instanceDescPanel;
	public UIGrid m_mapPageUIGrid;
	public GameObject m_prevPageBtn;
	public GameObject m_nextPageBtn;
	public UIScrollView m_scrollView;
	public UICenterOnChild m_centerOnChild;
	
	public UIPopupList m_difficultyPopupList;
	public KKInstanceChestRewardPanel m_chestRewardPanel;
	public KKInstanceDifficultyItem m_difficultyFoldBtn;
	
	public GameObject m_newStageArrow;
	public GameObject m_normalStageEffParent;
	/// <summary>
	/// Index into m_mapPageList for the page buttons; GoNextPage and GoPrevPage clamp it to
	/// 0..Count-1.
	/// </summary>
	int m_currPageIndex = 0;
	
	/// <summary>
	/// When set, the next OnEnable refreshes from the cached chapter list; Awake, OnEnable and
	/// OnDestroy clear it.
	/// </summary>
	public static bool m_needToRefresh = false;
	[HideInInspector]
	public bool m_isOpenByShortcut = false;
	/// <summary>
	/// Level last jumped to as newest; NetworkProc moves the view only when a reply's first
	/// unpassed level differs from it.
	/// </summary>
	int m_newestLevelId = 0;
	
	public GameObject m_normalStageEff;
	public GameObject m_bossStageEff;
	
	List<GameObject> m_mapPageList = new List<GameObject>();
	List<KKInstanceItem> m_instanceItemList = new List<KKInstanceItem>();
	List<KKInstanceMapList> m_instanceMapListList = new List<KKInstanceMapList>();
	/// <summary>
	/// DifficultyOnChange ignores its first call and clears this flag, so only later popup changes
	/// switch the map list.
	/// </summary>
	bool m_popupFirstTime = true;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so GetNextStageItem returns null when no window
	/// exists.
	/// </summary>
	static KKWorldMapWindow m_self = null;
	
	void Awake ()
	{
		UIEventListener.Get(m_closeWindowBtn).onClick = CloseWindow;
		
		m_self = this;
		m_needToRefresh = false;
		UpdateLeaderAvatar(false);
		
		// Both effects sit under one parent, so moving that parent in SetLeaderAvatarTrans moves
		// both; they stay hidden until ShowLeaderAvatarByLevelId picks one.
		m_normalStageEff = KKEffectProperty.CreateUiEffect(m_normalStageEffParent.transform, "Effects/UI/SH_Eff_UI_Map_Selection_01");
		m_normalStageEff.transform.localPosition = new Vector3(0, -68, 0);
		m_normalStageEff.SetActive(false);
		
		m_bossStageEff = KKEffectProperty.CreateUiEffect(m_normalStageEffParent.transform, "Effects/UI/SH_Eff_UI_Map_Selection_02");
		m_bossStageEff.transform.localPosition = new Vector3(0, -55, 0);
		m_bossStageEff.SetActive(false);
		
		// The loop index doubles as the difficulty, so the list at position i holds difficulty i;
		// ActiveMapList and GotoChapterPage rely on this order.
		for (int i = 0; i < 3; i++)
		{
			GameObject instanceMapList = (GameObject)GameObject.Instantiate(Resources.Load("Instance/InstanceMapList"));
			instanceMapList.transform.parent = transform;
			instanceMapList.transform.localPosition = Vector3.zero;
			instanceMapList.transform.localScale = Vector3.one;
			// D2 pads the index, giving names ending _00, _01 and _02.
			instanceMapList.gameObject.name = string.Format("InstanceMapList_{0:D2}", i);
			KKInstanceMapList instanceMapListCmp = instanceMapList.GetComponent<KKInstanceMapList>();
			
			instanceMapListCmp.Show((KKInstanceDataMgr.Difficulty)i);
			m_instanceMapListList.Add(instanceMapListCmp);
		}
		
		protocol.GetChaptersSC instance = KKInstanceDataMgr.SharedInstance().GetPbChapterList();
		bool foundNewest = false;
		if (instance != null)
		{
			// The first unpassed level in server order counts as newest: passed, passed, unpassed
			// jumps to the third.
			for (int i = 0; i < instance.levels.Count; i++)
			{
				if (!instance.levels[i].passed)
				{
					GotoChapterPage(instance.levels[i].id);
					m_newestLevelId = instance.levels[i].id;
					foundNewest = true;
					break;
				}
			}
			// If every level is passed, the last level's chapter is shown; with no levels the easy
			// list is shown with an error popup.
			if (!foundNewest)
			{
				if (instance.levels.Count > 0)
				{
					GotoChapterPage(instance.levels[instance.levels.Count - 1].id);
				}
				else
				{
					ActiveMapList(KKInstanceDataMgr.Difficulty.E_EASY);
					KKPopupWindow.ShowPopupWindow("Wrong Map Data !!!!");
				}
			}
			ShowMapListStateInfos(instance);
		}
		
		Messenger.AddListener<KKInstanceItem.Info>(KKMacro.CST_INSTANCE_SHOW_INFO, ShowLeaderAvatar);
		
		// Paired with ResetUICameraSize in OnDestroy.
		KKUIWindowMgr.SharedInstance().SetUICameraSize(8);
	}
	
	void OnDestroy ()
	{
		m_self = null;
		Messenger.RemoveListener<KKInstanceItem.Info>(KKMacro.CST_INSTANCE_SHOW_INFO, ShowLeaderAvatar);
		
		// Undoes the true broadcast sent in OnEnable.
		Messenger.Broadcast<bool>(KKMacro.CST_CITY_HIDE_CAMERA, false);
		m_needToRefresh = false;
		
		if (KKUIWindowMgr.SharedInstance() != null)
		{
			KKUIWindowMgr.SharedInstance().ResetUICameraSize();
		}
	}
	
	void OnEnable ()
	{
		Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		Messenger.AddListener<KKChapterChestItem, bool>(KKMacro.CST_SHOW_CHAPTER_CHEST_REWARDS, ShowChestRewardPanel);
		Messenger.AddListener<KKInstanceDataMgr.Difficulty>(KKMacro.CST_INSTANCE_DIFFICULTY_ON_CHANGE, ActiveMapList);
		
		// Refreshes only when flagged, using the data manager's cached list rather than waiting
		// for a reply.
		if (m_needToRefresh)
		{
			m_needToRefresh = false;
			ShowMapListStateInfos(KKInstanceDataMgr.SharedInstance().GetPbChapterList());
		}
		
		Messenger.Broadcast<bool>(KKMacro.CST_CITY_HIDE_CAMERA, true);
	}
	
	void OnDisable ()
	{
		Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
		Messenger.RemoveListener<KKChapterChestItem, bool>(KKMacro.CST_SHOW_CHAPTER_CHEST_REWARDS, ShowChestRewardPanel);
		Messenger.RemoveListener<KKInstanceDataMgr.Difficulty>(KKMacro.CST_INSTANCE_DIFFICULTY_ON_CHANGE, ActiveMapList);
	}
	
	void CloseWindow (GameObject go)
	{
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_WORLD_MAP);
	}
	
	void CloseInstanceDescPanel ()
	{
		m_instanceDescPanel.SetActive(false);
	}
	
	void ShowChestRewardPanel (KKChapterChestItem chestItem, bool canReceive)
	{
		m_chestRewardPanel.Show(chestItem, canReceive);
	}
	
	void ShowLeaderAvatar (KKInstanceItem.Info info)
	{
	}
	
	/// <summary>
	/// The break leaves only the item loop, so later difficulty lists are still searched and the
	/// last matching item keeps the marker.
	/// </summary>
	void ShowLeaderAvatarByLevelId (int levelId)
	{
		for (int i = 0; i < m_instanceMapListList.Count; i++)
		{
			for (int j = 0; j < m_instanceMapListList[i].m_instanceItemList.Count; j++)
			{
				if (levelId == m_instanceMapListList[i].m_instanceItemList[j].m_info.m_id)
				{
					SetLeaderAvatarTrans(m_instanceMapListList[i].m_instanceItemList[j].transform);
					m_normalStageEffParent.SetActive(true);
					// The arrow shows only while the item's reward object is inactive.
					if (!m_instanceMapListList[i].m_instanceItemList[j].m_rewardItem.active)
					{
						m_newStageArrow.SetActive(true);
					}
					else
					{
						m_newStageArrow.SetActive(false);
					}
					// A positive next-level id picks the normal effect; zero or less, meaning no
					// next level, picks the boss effect.
					if (m_instanceMapListList[i].m_instanceItemList[j].m_info.m_localLevelInfo.m_nextLevelId > 0)
					{
						m_normalStageEff.SetActive(true);
						m_bossStageEff.SetActive(false);
					}
					else
					{
						m_normalStageEff.SetActive(false);
						m_bossStageEff.SetActive(true);
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Syncs the index to the page UICenterOnChild centered, which must carry a KKInstanceMapPage.
	/// </summary>
	void MapPageDragFinished ()
	{
		KKInstanceMapPage instanceMapPage = m_centerOnChild.centeredObject.GetComponent<KKInstanceMapPage>();
		
		m_currPageIndex = instanceMapPage.m_pageIndex;
		UpdatePageBtn();
	}
	
	/// <summary>
	/// Hides next on the last page and prev on the first; with one page both are hidden.
	/// </summary>
	void UpdatePageBtn ()
	{
		if (m_currPageIndex == m_mapPageList.Count - 1)
		{
			m_nextPageBtn.SetActive(false);
		}
		else
		{
			m_nextPageBtn.SetActive(true);
		}
		
		if (m_currPageIndex == 0)
		{
			m_prevPageBtn.SetActive(false);
		}
		else
		{
			m_prevPageBtn.SetActive(true);
		}
	}
	
	/// <summary>
	/// Increments, then clamps: with 3 pages, index 2 becomes 3, fails the check, returns to 2 and
	/// nothing is centered.
	/// </summary>
	void GoNextPage (GameObject go)
	{
		m_currPageIndex += 1;
		if (m_currPageIndex < m_mapPageList.Count)
		{
			m_centerOnChild.CenterOn(m_mapPageList[m_currPageIndex].transform);
		}
		else
		{
			m_currPageIndex = m_mapPageList.Count - 1;
		}
		UpdatePageBtn();
	}
	
	void GoPrevPage (GameObject go)
	{
		m_currPageIndex -= 1;
		if (m_currPageIndex >= 0)
		{
			m_centerOnChild.CenterOn(m_mapPageList[m_currPageIndex].transform);
		}
		else
		{
			m_currPageIndex = 0;
		}
		UpdatePageBtn();
	}
	
	/// <summary>
	/// Finds the item whose level id matches the current battle's level and returns the next item
	/// in that list, or the first item of the next difficulty list if it was last; otherwise null.
	/// </summary>
	KKInstanceItem _GetNextStageItem ()
	{
		for (int i = 0; i < m_instanceMapListList.Count; i++)
		{
			for (int j = 0; j < m_instanceMapListList[i].m_instanceItemList.Count; j++)
			{
				if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_localLevelInfo.m_id == m_instanceMapListList[i].m_instanceItemList[j].m_info.m_localLevelInfo.m_id)
				{
					if (j < m_instanceMapListList[i].m_instanceItemList.Count - 1)
					{
						return m_instanceMapListList[i].m_instanceItemList[j + 1];
					}
					else
					{
						if (i < m_instanceMapListList.Count - 1)
						{
							return m_instanceMapListList[i + 1].m_instanceItemList[0];
						}
					}
					// Reached only for the last item of the last list, so the scan ends and null
					// is returned.
					break;
				}
			}
		}
		return null;
	}
	
	public static KKInstanceItem GetNextStageItem ()
	{
		if (m_self != null)
		{
			return m_self._GetNextStageItem();
		}
		return null;
	}
	
	/// <summary>
	/// If the window manager refuses the window, the new object is destroyed and null returned.
	/// </summary>
	public static GameObject Create ()
	{
		GameObject parentObj = (GameObject)GameObject.Instantiate(Resources.Load("UIWindows/WorldMapWindow"));
		if(!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_WORLD_MAP, parentObj))
		{
			GameObject.Destroy(parentObj);
			return null;
		}
		return parentObj;
	}
	
	/// <summary>
	/// Opens the window, then moves to the requested level, or to the newest level when it is
	/// locked.
	/// </summary>
	public static GameObject Create (int levelId)
	{
		int finalLevelId = levelId;
		GameObject obj = KKWorldMapWindow.Create();
		if (obj == null)
		{
			return null;
		}
		KKWorldMapWindow worldMapWindow = obj.GetComponent<KKWorldMapWindow>();
		// Set before later chapters replies so NetworkProc keeps this position.
		worldMapWindow.m_isOpenByShortcut = true;
		if (!KKInstanceDataMgr.SharedInstance().IsLevelUnlock(levelId))
		{
			finalLevelId = KKInstanceDataMgr.SharedInstance().GetCurrNewestLevelId();
		}
		worldMapWindow.GotoChapterPage(finalLevelId);
		worldMapWindow.ShowLeaderAvatarByLevelId(finalLevelId);
		// Sent after the page index is stored so listeners read the new value.
		Messenger.Broadcast(KKMacro.CST_UPDATE_MAP_PAGE_INDEX);
		
		return obj;
	}
	
	/// <summary>
	/// Matches the level's chapter info by reference against each page's chapter info and records
	/// the list index as difficulty and the page index; the break leaves only the page loop.
	/// </summary>
	public void GotoChapterPage (int levelId)
	{
		LocalDataProto.KKLocalChapterInfo chapInfo = KKInstanceDataMgr.SharedInstance().GetChapterInfoByLevelId(levelId);
		
		int difficultyInt = 0;
		int pageIndex = 0;
		
		KKInstanceMapList find = null;
		
		for (int i = 0; i < m_instanceMapListList.Count; i++)
		{
			for (int j = 0; j < m_instanceMapListList[i].m_mapPageList.Count; j++)
			{
				if (chapInfo == m_instanceMapListList[i].m_mapPageList[j].GetComponent<KKInstanceMapPage>().m_chapterInfo)
				{
					find = m_instanceMapListList[i];
					difficultyInt = i;
					pageIndex = j;
					break;
				}
			}
		}
		
		// With no match difficultyInt stays 0, so the easy list is activated.
		ActiveMapList((KKInstanceDataMgr.Difficulty)difficultyInt);
		find.m_currPageIndex = pageIndex;
	}
	
	void ShowRewardChest (protocol.GetChaptersSC chapterServerData)
	{
		for (int i = 0; i < m_instanceMapListList.Count; i++)
		{
			m_instanceMapListList[i].ShowRewardChest(chapterServerData);
		}
	}
	
	/// <summary>
	/// Activates only the list whose position equals the difficulty's integer value, matching the
	/// creation order in Awake.
	/// </summary>
	void ActiveMapList (KKInstanceDataMgr.Difficulty difficulty)
	{
		m_difficultyFoldBtn.Show(difficulty);
		for (int i = 0; i < m_instanceMapListList.Count; i++)
		{
			m_instanceMapListList[i].gameObject.SetActive((int)difficulty == i ? true : false);
		}
	}
	
	/// <summary>
	/// Maps popup text EASY, NORMAL and HARD to a list; any other value changes nothing.
	/// </summary>
	void DifficultyOnChange ()
	{
		if (m_popupFirstTime)
		{
			m_popupFirstTime = false;
			return;
		}
		if (UIPopupList.current.value.Equals("EASY"))
		{
			ActiveMapList(KKInstanceDataMgr.Difficulty.E_EASY);
		}
		else if (UIPopupList.current.value.Equals("NORMAL"))
		{
			ActiveMapList(KKInstanceDataMgr.Difficulty.E_NORMAL);
		}
		else if (UIPopupList.current.value.Equals("HARD"))
		{
			ActiveMapList(KKInstanceDataMgr.Difficulty.E_HARD);
		}
	}
	
	/// <summary>
	/// A null reply does nothing; otherwise chests, then each list's finished state before page
	/// visibility, then the marker.
	/// </summary>
	void ShowMapListStateInfos (protocol.GetChaptersSC instance)
	{
		if (instance != null)
		{
			ShowRewardChest(instance);
			for (int i = 0; i < m_instanceMapListList.Count; i++)
			{
				m_instanceMapListList[i].UpdateInstanceFinishedState();
				m_instanceMapListList[i].ShowOrHidePages(instance);
			}
			ShowLeaderAvatar(instance);
		}
	}
	
	void UpdateLeaderAvatar (bool isShow)
	{
		KKTeamsData.TeamInfo teamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
		long leaderId = 0;
		// Whatever hero the scan finds, the marker and effect parent are moved under the window's
		// own transform.
		Transform parent = transform;
		for (int i = 1; i < teamInfo.m_heroList.Count + 1; i++)
		{
			if (teamInfo.m_heroList[i] > 0)
			{
				leaderId  = teamInfo.m_heroList[i]; 
				break;
			}
		}
		
		SetLeaderAvatarTrans(parent);
	}
	
	/// <summary>
	/// Reparents arrow and effect parent to the given transform, 94 units above its origin.
	/// </summary>
	void SetLeaderAvatarTrans (Transform parent)
	{
		m_newStageArrow.transform.parent = parent;
		m_newStageArrow.transform.localPosition = new Vector3(0, 94, 0); 
		m_newStageArrow.transform.localScale = Vector2.one;
		
		m_normalStageEffParent.transform.parent = parent;
		m_normalStageEffParent.transform.localPosition = new Vector3(0, 94, 0); 
		m_normalStageEffParent.transform.localScale = Vector2.one;
	}
	
	/// <summary>
	/// Puts the marker on the first unpassed level; if all are passed, nothing moves.
	/// </summary>
	void ShowLeaderAvatar (protocol.GetChaptersSC instance)
	{
		if (instance != null)
		{
			for (int i = 0; i < instance.levels.Count; i++)
			{
				if (!instance.levels[i].passed)
				{
					ShowLeaderAvatarByLevelId(instance.levels[i].id);
					break;
				}
			}
		}
	}
	
	void NetworkProc (KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
	{
		switch (msgCntx.msgType)
		{
			
			case KKNetworkProtocol.ProtocolId.E_GET_CHAPTERS_1201:
				// A nonzero code shows the server's error text and leaves the map unchanged.
				if (msgCntx.code != 0)
				{
					protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
					KKPopupWindow.ShowPopupWindow(errMsg.msg);
				}
				else
				{
					protocol.GetChaptersSC getChapters = new protocol.GetChaptersSC();
					KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.GetChaptersSC>(getChapters, msgCntx.cmd);
					// Shortcut-opened windows keep the requested level instead of jumping to the
					// newest one.
					if (!m_isOpenByShortcut)
					{
						for (int i = 0; i < getChapters.levels.Count; i++)
						{
							if (!getChapters.levels[i].passed)
							{
								// Moves only when the newest level changed, such as after a stage
								// is cleared, so repeat replies do not reset the view.
								if (m_newestLevelId != getChapters.levels[i].id)
								{
									GotoChapterPage(getChapters.levels[i].id);
									m_newestLevelId = getChapters.levels[i].id;
									Messenger.Broadcast(KKMacro.CST_UPDATE_MAP_PAGE_INDEX);
								}
								break;
							}
						}
					}
					ShowMapListStateInfos(getChapters);
				}
				break;
			
			// On success the marker is moved again; an error code is ignored.
			case KKNetworkProtocol.ProtocolId.E_UPDATE_FORMATION_1502:
				if (msgCntx.code != 0)
				{
				}
				else
				{
					UpdateLeaderAvatar(true);
				}
				break;
			default:
				break;
		}
	}
}
