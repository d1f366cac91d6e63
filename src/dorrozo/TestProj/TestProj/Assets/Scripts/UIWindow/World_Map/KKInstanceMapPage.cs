/*
 * Shows one chapter page: ShowMap fills the labels, stores the chapter and page index and adds an
 * optional per-chapter effect, and ShowRewardChest totals the stars earned from server level data
 * and creates or updates one chest per chapter reward. ShowMap has to run before ShowRewardChest,
 * which reads m_chapterInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKInstanceMapPage : MonoBehaviour
{
	public UIGrid m_itemGrid;
	public UILabel m_titleLabel;
	public UILabel m_chapterLabel;
	public GameObject m_stageRoot;
	public UIGrid m_rewardChestGrid;
	public UITexture m_bgMapTexture;
	public UILabel m_allRewardStarsLabel;
	
	[HideInInspector]
	public int m_pageIndex;
	[HideInInspector]
	public LocalDataProto.KKLocalChapterInfo m_chapterInfo;
	int m_rewardStars;
	List<KKChapterChestItem> m_chestItemList = new List<KKChapterChestItem>();
	
	GameObject m_mapEffGo = null;
	
	void Awake ()
	{
	}
	
	public void ShowMap (LocalDataProto.KKLocalChapterInfo chapterInfo, int index)
	{
		m_pageIndex = index;
		m_titleLabel.text = chapterInfo.m_name;
		m_chapterLabel.text = Localization.Get(string.Format("CHAPTER_INDEX_{0}", index + 1));
		m_chapterInfo = chapterInfo;
		// The effect name uses the one-based page number with two digits, e.g. index 0 loads
		// SH_Eff_Map_01; a chapter without one gets no effect and ShowEffect does nothing.
		UnityEngine.Object prefab = Resources.Load(string.Format("Effects/WorldMap/SH_Eff_Map_{0:D2}", index + 1));
		if (prefab != null)
		{
			m_mapEffGo = (GameObject)GameObject.Instantiate(prefab);
			m_mapEffGo.transform.parent = transform;
			m_mapEffGo.transform.localPosition = Vector3.zero;
			m_mapEffGo.transform.localScale = Vector3.one;
			m_mapEffGo.SetActive(true);
		}
	}
	
	public void ShowEffect (bool isShow)
	{
		if (m_mapEffGo == null)
		{
			return;	
		}
		// Hides the effect by pushing it to z 800 rather than deactivating it.
		if (isShow)
		{
			m_mapEffGo.transform.localPosition = Vector3.zero;
		}
		else
		{
			m_mapEffGo.transform.localPosition = new Vector3(0, 0, 800);	
		}
	}
	
	public void ShowRewardChest (protocol.GetChaptersSC chapterServerData)
	{
		m_rewardStars = 0;
		// For each local level, the stars of the first server level with the same id are added;
		// levels missing from the server data add nothing.
		for (int i = 0; i < m_chapterInfo.m_levelInfoList.Count; i++)
		{
			for (int j = 0; j < chapterServerData.levels.Count; j++)
			{
				if (m_chapterInfo.m_levelInfoList[i].m_id == chapterServerData.levels[j].id)
				{
					m_rewardStars += chapterServerData.levels[j].star;
					break;
				}
			}
		}
		
		// Chests are created only on the first call; later calls reuse them and pair them with
		// rewards by position in the list.
		if (m_chestItemList.Count == 0)
		{
			for (int i = 0; i < m_chapterInfo.m_rewardInfo.m_rewardList.Count; i++)
			{
				GameObject chestItem = (GameObject)GameObject.Instantiate(Resources.Load("Instance/ChapterChestItem"));
				chestItem.transform.parent = m_rewardChestGrid.transform;
				chestItem.transform.localPosition = Vector3.zero;
				chestItem.transform.localScale = Vector3.one;
				chestItem.gameObject.name = string.Format("ChapterChestItem_{0:D2}", i + 1);
				KKChapterChestItem chapserChest = chestItem.GetComponent<KKChapterChestItem>();
				KKChapterChestItem.State state = KKChapterChestItem.State.E_UNCATCH;
				chapserChest.Show(m_chapterInfo, m_rewardStars, m_chapterInfo.m_rewardInfo.m_rewardList[i], chapterServerData, i + 1);
				m_chestItemList.Add(chapserChest);
			}
			m_rewardChestGrid.repositionNow = true;
		}
		else
		{
			for (int i = 0; i < m_chestItemList.Count; i++)
			{
				m_chestItemList[i].Show(m_chapterInfo, m_rewardStars, m_chapterInfo.m_rewardInfo.m_rewardList[i], chapterServerData, i + 1);
			}
		}
		
		// Shows the summed stars, e.g. 12 stars gives "12/30".
		m_allRewardStarsLabel.text = string.Format("{0}/30", m_rewardStars);
	}
}
