/*
 * Shows one chapter entry in the PvE chapter list and handles its two buttons. Create sets the
 * icon and name and stores the lock state from the instance data manager. Both click handlers
 * branch on that stored state. Unlocked chapters open the reward panel or the prepare window.
 * Locked chapters only show a popup.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalDataProto;

public class KKPveChapterItem : MonoBehaviour 
{
	public UISprite m_chapterPortrait;
	public UILabel m_chapterNameLabel;
	public GameObject m_chapterBoxBtn;
	public GameObject m_enterBtn;
	public KKLocalPMAreaInfo m_areaInfo;//章节信息
	public KKPveChapterPanel m_chapterPanel;
	public KKPveRewardPanel m_rewardPanel;
	public KKPvePrePareWindow m_pvePreWindow;
	
	public static KKPveChapterItem m_self;
	public GameObject m_redPoint;
	
	/// <summary>
	/// Assigned only in Create, so a click before Create sees the default value, E_LOCK.
	/// </summary>
	public LOCKTYPE m_lockType;
	
	public enum LOCKTYPE
	{
		E_LOCK,
		E_UNLOCK
	}
	
	void Start()
	{
		UIEventListener.Get(m_chapterBoxBtn).onClick = ChapterBoxListen;
		UIEventListener.Get(m_enterBtn).onClick = EnterChapterListen;
	}
	
	void OnDestroy()
	{
		m_self = null;
	}
	
	public void Create(KKLocalPMAreaInfo areaInfo)
	{
		m_areaInfo = areaInfo;
		m_chapterPortrait.spriteName = m_areaInfo.m_areaIcon;
		// An unlocked entry gets its red dot recomputed. A locked one greys the enter button,
		// treasure button and portrait, and leaves the red dot as it was.
		if(KKInstanceDataMgr.SharedInstance().IsChapterUnLock(m_areaInfo.m_id))
		{
			m_lockType = LOCKTYPE.E_UNLOCK;
			SetRedPointActive();
		}
		else
		{
			m_lockType = LOCKTYPE.E_LOCK;
			m_enterBtn.GetComponentInChildren<UISprite>().SetGray();
			m_chapterBoxBtn.GetComponentInChildren<UISprite>().SetGray();
			m_chapterPortrait.SetGray();
		}
		m_chapterNameLabel.text = areaInfo.m_areaName;
	}
	
	/// <summary>
	/// 章节宝藏按钮监听
	/// </summary>
	public void  ChapterBoxListen(GameObject go)
	{
		if(m_lockType == LOCKTYPE.E_UNLOCK)
		{
			m_self = this;
			KKLocalPMAreaRewardInfo areaRewardInfo = KKSceneDataMgr.SharedInstance().GetAreaRewardInfo(m_areaInfo.m_AreaRewardId);
			if(areaRewardInfo != null)
			{
				m_chapterPanel.gameObject.SetActive(false);
				m_rewardPanel.gameObject.SetActive(true);	
				m_rewardPanel.Show(m_areaInfo);
			}
			else
			{
				KKPopupWindow.ShowPopupWindow(Localization.Get("AREA_NO_REWARD"));	
			}
		}
		else
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("LOCK_CHAPTER"));	
		}
	}
	
	public void SetRedPointActive()
	{
		int starNum = KKInstanceDataMgr.SharedInstance().GetChapterStarNum(m_areaInfo.m_id);
		KKLocalPMAreaRewardInfo areaRewardInfo = KKSceneDataMgr.SharedInstance().GetAreaRewardInfo(m_areaInfo.m_AreaRewardId);
		if(areaRewardInfo != null)
		{
			// Checks tiers 0, 1 and 2 in order and needs at least three entries in the list. For
			// example, with 9 stars, tiers needing 6, 12 and 18, and tier 0 already received, no
			// tier passes and the dot goes off. Null reward info leaves the dot unchanged.
			if(starNum >= areaRewardInfo.m_resetItemList[0].m_needStars && !KKInstanceDataMgr.SharedInstance().IsRewardReceiveed(m_areaInfo.m_id,0))
			{
				m_redPoint.SetActive(true);
			}
			else if(starNum >= areaRewardInfo.m_resetItemList[1].m_needStars && !KKInstanceDataMgr.SharedInstance().IsRewardReceiveed(m_areaInfo.m_id,1))
			{
				m_redPoint.SetActive(true);
			}
			else if(starNum >= areaRewardInfo.m_resetItemList[2].m_needStars && !KKInstanceDataMgr.SharedInstance().IsRewardReceiveed(m_areaInfo.m_id,2))
			{
				m_redPoint.SetActive(true);
			}
			else
			{
				m_redPoint.SetActive(false);
			}
		}
	}
	
	/// <summary>
	///  进入章节按钮监听
	/// </summary>
	private void EnterChapterListen(GameObject go)
	{
		if(m_lockType == LOCKTYPE.E_UNLOCK)
		{
			// The prepare window is hidden even when the chapter has no NPCs and nothing opens in
			// its place.
			m_pvePreWindow.gameObject.SetActive(false);
			List<KKLocalNpc> npcLists = KKSceneDataMgr.SharedInstance().GetChapterNpcList(m_areaInfo.m_id);
			if(npcLists.Count > 0)
			{
				KKInstancePrepareWindow.Create(m_areaInfo);
			}
		}
		else
		{
			KKPopupWindow.ShowPopupWindow(Localization.Get("LOCK_CHAPTER"));
		}
	}
}
