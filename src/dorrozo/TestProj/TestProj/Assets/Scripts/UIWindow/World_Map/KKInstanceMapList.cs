/*
 * Builds and pages through a horizontal strip of eight chapter map pages for one difficulty, each
 * filled with level items placed at coordinates from KKInstanceDataMgr. Show must run first to
 * create the pages and items. ShowOrHidePages then hides chapters after the latest one in the
 * server chapter list and sets how many pages can be reached. Paging goes through m_currPageIndex:
 * the arrow buttons and the Messenger event move it, UICenterOnChild callbacks write back the page
 * actually centered, and UpdatePageBtn hides the arrows at either end. ShowRewardChest and
 * UpdateInstanceFinishedState refresh the already created pages and items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KKInstanceMapList : MonoBehaviour
{
	public UIGrid m_mapPageUIGrid;
	public GameObject m_prevPageBtn;
	public GameObject m_nextPageBtn;
	public UIScrollView m_scrollView;
	public UICenterOnChild m_centerOnChild;
	
	[HideInInspector]
	public int m_currPageIndex = 0;
	[HideInInspector]
	public List<GameObject> m_mapPageList = new List<GameObject>();
	[HideInInspector]
	public List<KKInstanceItem> m_instanceItemList = new List<KKInstanceItem>();
	
	/// <summary>
	/// Kept from Show so ShowRewardChest can store it as the open difficulty later.
	/// </summary>
	KKInstanceDataMgr.Difficulty m_difficulty;
	/// <summary>
	/// Number of reachable pages; it stays 0 until ShowOrHidePages runs, so before that
	/// UpdatePageBtn never hides the next button.
	/// </summary>
	int m_activePageCount;
	
	void Awake ()
	{
		UIEventListener.Get(m_prevPageBtn).onClick = GoPrevPage;
		UIEventListener.Get(m_nextPageBtn).onClick = GoNextPage;
	}

	void OnEnable ()
	{
		KKWorldMapWindow worldMapWindow = transform.root.GetComponentInChildren<KKWorldMapWindow>();
		// Registered here and removed in OnDisable, so the page event is handled only while this
		// list is enabled.
		Messenger.AddListener(KKMacro.CST_UPDATE_MAP_PAGE_INDEX, DoGotoPage);
        if (gameObject.activeSelf)
        {
            DoGotoPage();
        }
	}
	
	void OnDisable ()
	{
		Messenger.RemoveListener(KKMacro.CST_UPDATE_MAP_PAGE_INDEX, DoGotoPage);
	}
	
	IEnumerator DelayToGoPage ()
	{
		yield return null;
		m_centerOnChild.onFinished = MapPageDragFinished;
		GotoPage(m_currPageIndex);
	}
	
	void DoGotoPage ()
	{
		// The center callback is hooked before moving, so later centering by the arrow buttons
		// reports back through PageOnCenter.
		m_centerOnChild.onCenter = PageOnCenter;
		GotoPage(m_currPageIndex);
	}
	
	public void Show (KKInstanceDataMgr.Difficulty difficulty)
	{
		LocalDataProto.KKLocalChapterInfo chapterInfo = null;
		List<LocalDataProto.KKLocalLevelInfo> levelInfoList = null;
		int levelId = 0;
		
		protocol.GetChaptersSC instance = KKInstanceDataMgr.SharedInstance().GetPbChapterList();
		
		m_difficulty = difficulty;
		// Chapter ids are a per-difficulty base plus the page index, e.g. normal difficulty page 3
		// reads chapter 110000104.
		for (int i = 0; i < 8; i++)
		{
			int id = 0;
			switch (difficulty)
			{
				case KKInstanceDataMgr.Difficulty.E_EASY:
					id = 110000001;
					break;
				case KKInstanceDataMgr.Difficulty.E_NORMAL:
					id = 110000101;
					break;
				case KKInstanceDataMgr.Difficulty.E_HARD:
					id = 110000201;
	 				break;
				default:
					Debug.LogError("Wrong difficulty.......");
					break;
			}
			chapterInfo = KKInstanceDataMgr.SharedInstance().GetChapterInfo(id + i);
			GameObject mapPage = (GameObject)GameObject.Instantiate(Resources.Load("Instance/InstanceMapPage"));
			mapPage.transform.parent = m_mapPageUIGrid.transform;
			mapPage.transform.localScale = Vector3.one;
			// Pages sit 1368 units apart; GotoPage uses the same step to scroll.
			mapPage.transform.localPosition = new Vector3(1368 * i, 0, 0);
			mapPage.gameObject.name = string.Format("InstanceMapPage_{0:D2}", i);
			KKInstanceMapPage instanceMapPage = mapPage.GetComponent<KKInstanceMapPage>();
			instanceMapPage.ShowMap(chapterInfo, i);
			Texture2D bgMap = Resources.Load(string.Format("Texture/Instance/{0}", chapterInfo.m_worldMap)) as Texture2D;
			if (bgMap == null)
			{
				// Falls back to a shared texture when the chapter's own map texture is not found.
				bgMap = Resources.Load("Texture/Instance/map_02") as Texture2D;
			}
			instanceMapPage.m_bgMapTexture.mainTexture = bgMap;
			
			levelInfoList = chapterInfo.m_levelInfoList;
			for (int j = 0; j < levelInfoList.Count; j++)
			{
				GameObject item = (GameObject)GameObject.Instantiate(Resources.Load("Instance/InstanceItem"));
				item.transform.parent = instanceMapPage.m_stageRoot.transform;
				item.transform.localScale = Vector3.one;
				item.transform.localPosition = (Vector3)KKInstanceDataMgr.SharedInstance().GetLevelPointCoor(i, j);
				KKInstanceItem instanceItem = item.GetComponent<KKInstanceItem>();
				instanceItem.m_nameLabel.text = string.Format("{0}-{1}", i + 1, j + 1);
				instanceItem.m_info.m_id = levelInfoList[j].m_id;
				instanceItem.m_info.m_localLevelInfo = levelInfoList[j];
				// levelId runs on across all pages, so items get one sequential index over the
				// whole difficulty, while the label restarts per chapter, e.g. chapter 2 level 3
				// shows "2-3".
				instanceItem.m_info.m_index = levelId++;
				instanceItem.m_info.m_mapIdNameList.Add(string.Format("{0}_01", chapterInfo.m_battleMap));
				item.gameObject.name = string.Format("instanceItem_{0:D2}", j);
				m_instanceItemList.Add(instanceItem);
			}
			m_mapPageList.Add(mapPage);
			
			instanceMapPage.m_itemGrid.repositionNow = true;
			
			// The page whose chapter id equals the last entry of the server chapter list becomes
			// the current page and marks this difficulty as open.
			if (instance != null && instance.chapters.Count > 0 && instance.chapters[instance.chapters.Count - 1].id == (id+i))
			{
				m_currPageIndex = i;
				KKInstanceDataMgr.SharedInstance().m_openDifficulty = difficulty;
			}
		}
		
		UpdatePageBtn();
	}
	
	/// <summary>
	/// Set as onFinished by DelayToGoPage; syncs the index to the page UICenterOnChild settled on
	/// and shows the effect of that page only.
	/// </summary>
	void MapPageDragFinished ()
	{
		KKInstanceMapPage instanceMapPage = m_centerOnChild.centeredObject.GetComponent<KKInstanceMapPage>();
		
		m_currPageIndex = instanceMapPage.m_pageIndex;
		UpdatePageBtn();
		for (int i = 0; i < m_mapPageList.Count; i++)
		{
			KKInstanceMapPage instancePage = m_mapPageList[i].GetComponent<KKInstanceMapPage>();
			if (m_currPageIndex == instancePage.m_pageIndex)
			{
				instancePage.ShowEffect(true);
			}
			else
			{
				instancePage.ShowEffect(false);
			}
		}
	}
	
	/// <summary>
	/// Same work as MapPageDragFinished, but driven by onCenter with the centered object passed in.
	/// </summary>
	void PageOnCenter (GameObject centerObj)
	{
		KKInstanceMapPage instanceMapPage = centerObj.GetComponent<KKInstanceMapPage>();
		
		m_currPageIndex = instanceMapPage.m_pageIndex;
		UpdatePageBtn();
		for (int i = 0; i < m_mapPageList.Count; i++)
		{
			KKInstanceMapPage instancePage = m_mapPageList[i].GetComponent<KKInstanceMapPage>();
			if (m_currPageIndex == instancePage.m_pageIndex)
			{
				instancePage.ShowEffect(true);
			}
			else
			{
				instancePage.ShowEffect(false);
			}
		}
	}
	
	void UpdatePageBtn ()
	{
		if (m_currPageIndex == m_activePageCount - 1)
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
	/// Jumps without animation: the panel moves left by the page offset while the clip region moves
	/// right by the same amount, e.g. page 2 gives clipOffset.x 2736 and position.x -2736.
	/// </summary>
	void GotoPage (int index)
	{
		m_currPageIndex = index;
		UIPanel panel = m_scrollView.transform.GetComponent<UIPanel>();
		panel.clipOffset = new Vector2(1368 * m_currPageIndex, panel.clipOffset.y);
		panel.transform.localPosition = new Vector3(-1368 * m_currPageIndex, panel.transform.localPosition.y, panel.transform.localPosition.z);
		UpdatePageBtn();
	}
	
	/// <summary>
	/// Animates via CenterOn, which fires onCenter; stepping past the last reachable page clamps
	/// the index back to m_activePageCount - 1.
	/// </summary>
	void GoNextPage (GameObject go)
	{
		m_currPageIndex += 1;
		if (m_currPageIndex < m_activePageCount)
		{
			m_centerOnChild.CenterOn(m_mapPageList[m_currPageIndex].transform);
		}
		else
		{
			m_currPageIndex = m_activePageCount - 1;
		}
		UpdatePageBtn();
	}
	
	/// <summary>
	/// Mirror of GoNextPage, clamped at page 0.
	/// </summary>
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
	/// Refreshes the chests of every page and picks the current page again with the same
	/// last-server-chapter match that Show uses.
	/// </summary>
	public void ShowRewardChest (protocol.GetChaptersSC chapterServerData)
	{
		protocol.GetChaptersSC instance = KKInstanceDataMgr.SharedInstance().GetPbChapterList();
		for (int i = 0; i < m_mapPageList.Count; i++)
		{
			KKInstanceMapPage instancePage = m_mapPageList[i].GetComponent<KKInstanceMapPage>();
			instancePage.ShowRewardChest(chapterServerData);
			if (instance != null && instance.chapters.Count > 0 && instance.chapters[instance.chapters.Count - 1].id == instancePage.m_chapterInfo.m_id)
			{
				m_currPageIndex = i;
				KKInstanceDataMgr.SharedInstance().m_openDifficulty = m_difficulty;
			}
		}
	}
	
	/// <summary>
	/// Pages up to and including the latest server chapter stay active and the rest are hidden,
	/// e.g. a match at page 2 keeps pages 0 to 2 and sets m_activePageCount to 3; with no match or
	/// no server list, all pages stay active.
	/// </summary>
	public void ShowOrHidePages (protocol.GetChaptersSC chapterServerData)
	{
		protocol.GetChaptersSC instance = KKInstanceDataMgr.SharedInstance().GetPbChapterList();
		m_activePageCount = m_mapPageList.Count;
		bool canClose = false;
		for (int i = 0; i < m_mapPageList.Count; i++)
		{
			KKInstanceMapPage instancePage = m_mapPageList[i].GetComponent<KKInstanceMapPage>();
			// The flag is set only after the matching page's own SetActive, so that page itself
			// stays visible.
			if (canClose)
			{
				m_mapPageList[i].SetActive(false);
			}
			else
			{
				m_mapPageList[i].SetActive(true);
			}
			if (instance != null && instance.chapters.Count > 0 && instance.chapters[instance.chapters.Count - 1].id == instancePage.m_chapterInfo.m_id)
			{	
				m_activePageCount = i + 1;
				canClose = true;
			}
		}
		// Asks the grid to lay its children out again after the visibility changes.
		m_mapPageUIGrid.repositionNow = true;
	}
	
	public void UpdateInstanceFinishedState ()
	{
		for (int i = 0; i < m_instanceItemList.Count; i++)
		{
			m_instanceItemList[i].UpdateFinishedState();
		}
	}
}
