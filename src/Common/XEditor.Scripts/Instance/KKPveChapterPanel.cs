/*
 * Fills a grid with one chapter item per area of the first world. Show loads the world list and
 * must run before SetPassToChapter, which reads entry 0 of that list. SetPassToChapter drops areas
 * with ui order 0 and destroys the old items. It then sorts the remaining areas and clones the
 * template under the grid, one clone per area.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalDataProto;

public class KKPveChapterPanel : MonoBehaviour 
{
	public GameObject m_world01Btn;
	
	public GameObject m_chapter_01Panel;
	public GameObject m_chapterItem;
	public UIGrid m_chapter_01Node;
	
	private List<KKLocalPMWorldInfo> m_worldList;
	
	private List<GameObject> m_chapterNodeList = new List<GameObject>();
	void Start()
	{
	}
	
	public void Show()
	{
		m_worldList = KKSceneDataMgr.SharedInstance().GetPmWorldList();
		m_world01Btn.GetComponentInChildren<UILabel>().text = m_worldList[0].m_worldName;
		SetPassToChapter();
	}
	
	public void SetPassToChapter()
	{
		List<KKLocalPMAreaInfo> areaInfoList = new List<KKLocalPMAreaInfo>();
		areaInfoList.Clear();
		
		// Areas whose m_uiOrder is 0 are left out.
		for (int i=0; i<KKSceneDataMgr.SharedInstance().GetPmAreaList(m_worldList[0].m_id).Count; i++)
		{
			if (KKSceneDataMgr.SharedInstance().GetPmAreaList(m_worldList[0].m_id)[i].m_uiOrder != 0)
			{
				areaInfoList.Add(KKSceneDataMgr.SharedInstance().GetPmAreaList(m_worldList[0].m_id)[i]);
			}
		}

		ClearChapterList();
		
		SortNpc(areaInfoList);
		for (int i=0; i< areaInfoList.Count; i++)
		{
			GameObject chapter_01 = GameObject.Instantiate(m_chapterItem) as GameObject;
			chapter_01.transform.parent = m_chapter_01Node.transform;
			chapter_01.transform.localPosition = Vector3.zero;
			chapter_01.transform.localScale = Vector3.one;
			chapter_01.SetActive(true);
			
			m_chapterNodeList.Add(chapter_01);
			
			KKPveChapterItem chapter_01Scrpt = chapter_01.GetComponent<KKPveChapterItem>();
			chapter_01Scrpt.Create(areaInfoList[i]);
		}
		m_chapter_01Node.repositionNow = true;
	}
	
	//清理
	private void ClearChapterList()
	{
		for (int i=0; i<m_chapterNodeList.Count; i++)
		{
			// DestroyImmediate removes the old items at once, so the grid reposition below lays
			// out only the new ones.
			GameObject.DestroyImmediate(m_chapterNodeList[i]);
		}
		m_chapterNodeList.Clear();
	}
	
	private void SortNpc(List<KKLocalPMAreaInfo> list)
	{
		// Sorts in ascending m_uiOrder, so orders 3, 1, 2 become 1, 2, 3. List.Sort is not stable,
		// so areas that share an order may come out in any sequence.
		System.Comparison<KKLocalPMAreaInfo> oo = (x, y) => 
		{ 
			if(x.m_uiOrder == y.m_uiOrder) 
			{ 
		        return 0; 
		    } 
			else if(x.m_uiOrder < y.m_uiOrder) 
			{ 
		        return -1; 
		  	} 
			else 
			{ 
		        return 1; 
		    } 
		};
		list.Sort(oo);
	}
}
