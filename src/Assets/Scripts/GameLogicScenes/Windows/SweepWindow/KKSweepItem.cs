/*
 * Shows one sweep result row and plays its staged reveal. Start fills the gold, exp and
 * sweep-number labels and queues the reward slots, then gold, then exp. Once KKSweep starts
 * DelayEffect, it reveals one queued object every 0.1s with a scale tween. When the queue is
 * empty, the row may scroll the shared grid, asks KKSweep for the next row, and if it is the last
 * row, shows the closing buttons. Rows coordinate only through KKInstancePrepareWindow's lists and
 * the KKSweep instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LocalDataProto;

public class KKSweepItem : MonoBehaviour 
{
	public int m_goldNum;
	public int m_expNum;
	public int m_sweepNum;

	public UILabel m_goldLabel;
	public UILabel m_expLabel;
	public UILabel m_sweepNumLabel;

	public GameObject m_addGold;
	public GameObject m_addExp;
	public GameObject m_sweepRewardNode;
	public GameObject m_finishSweep;
	public GameObject m_nullItemSate;

	public List<GameObject> m_delayGameObjectList = new List<GameObject>();
	public List<GameObject> m_rewardItemList = new List<GameObject>();

	void Start()
	{
		m_goldLabel.text = "X " + m_goldNum;
		m_expLabel.text = "X " + m_expNum;
		m_sweepNumLabel.text = string.Format(Localization.Get("SWEEP_COUNT"),m_sweepNum);
		for(int i = 0;i < m_rewardItemList.Count;i++)
		{
			m_delayGameObjectList.Add(m_rewardItemList[i]);
		}
		// An empty reward list turns on the no-item placeholder; gold and exp are still queued
		// after it.
		if(m_rewardItemList.Count == 0)
		{
			m_nullItemSate.SetActive(true);
		}
		m_delayGameObjectList.Add(m_addGold);
		m_delayGameObjectList.Add(m_addExp);
	}
	
	IEnumerator DelayEffect()
	{
		while (true) 
		{
			// The first wait also means Start, which fills the queue, has run before the first
			// pop, even though the coroutine starts in the frame the row is activated.
			yield return new WaitForSeconds (0.1f);
			if(m_delayGameObjectList.Count > 0)
			{
				TweenScale ts = m_delayGameObjectList[0].AddComponent<TweenScale>();
				ts.from = new Vector3(1.5f,1.5f,1.5f);

				if(m_delayGameObjectList[0].GetComponent<KKUITrainingCharacterSlot>() != null)
				{
					ts.to = new Vector3(0.8f,0.8f,0f);
				}
				else
				{
					ts.to = Vector3.one;
				}
				ts.duration = 0.2f;
				ts.method = UITweener.Method.EaseInOut;
				m_delayGameObjectList[0].SetActive(true);
				m_delayGameObjectList.Remove(m_delayGameObjectList[0]);
			}
			if(m_delayGameObjectList.Count == 0)
			{
				// Only rows between the third and the second-to-last scroll the grid. With 10
				// rows, indices 2 to 8 move it up by 100, while 0, 1 and 9 do not.
				if(KKInstancePrepareWindow.GetInstance().m_sweepResultList_.Count > 0 &&
				   KKInstancePrepareWindow.GetInstance().m_sweepResultList_.IndexOf(gameObject) < KKInstancePrepareWindow.GetInstance().m_sweepResultList_.Count -1 &&
				   KKInstancePrepareWindow.GetInstance().m_sweepResultList_.IndexOf(gameObject) >1  )
				{
					Invoke("StartMoveResult",0.01f);
				}
				// The next row is requested before the checks below, which only concern whether
				// this row ends the run.
				KKSweep.GetInstance().NextSweepResult();
				StopCoroutine("DelayEffect");
				// A single-result sweep offers both confirm and sweep-again. The last row of a
				// multi-sweep shows only confirm and makes every row clickable.
				if( KKInstancePrepareWindow.GetInstance().m_sweepResultList_.Count == 1)
				{
					KKInstancePrepareWindow.GetInstance().m_sweepRewardList.Clear();
					KKSweep.GetInstance().m_confirmBtn.SetActive(true);
					KKSweep.GetInstance().m_sweepAgainBtn.SetActive(true);
					AddgradeLvPanel(KKInstancePrepareWindow.GetInstance().m_lastAccountLv);
				}
				else if(KKInstancePrepareWindow.GetInstance().m_sweepResultList_.Count > 0 &&
				        KKInstancePrepareWindow.GetInstance().m_sweepResultList_.IndexOf(gameObject) == KKInstancePrepareWindow.GetInstance().m_sweepResultList_.Count -1)
				{
					KKInstancePrepareWindow.GetInstance().m_sweepRewardList.Clear();
					KKSweep.GetInstance().m_confirmBtn.SetActive(true);
					AddgradeLvPanel(KKInstancePrepareWindow.GetInstance().m_lastAccountLv);
					for(int i = 0;i < KKInstancePrepareWindow.GetInstance().m_sweepResultList_.Count;i++)
					{
						KKInstancePrepareWindow.GetInstance().m_sweepResultList_[i].GetComponent<BoxCollider>().enabled = true;
					}
				}
				
				
			} 

		}
	}
	
	/// <summary>
	/// Shares m_lastAccountLv with KKSweep's copy of this check, so whichever runs first opens the
	/// upgrade window and the other then sees no rise.
	/// </summary>
	void AddgradeLvPanel(int lastLv)
	{
		int currLv = KKPlayer.sharedInstance().GetLv();
		if(currLv > lastLv)
		{
			KKUserAccountUpgradeWindow.Create();
			KKInstancePrepareWindow.GetInstance().m_lastAccountLv = currLv;
		}
	}
	
	void StartMoveResult()
	{
		KKMoveTowards.Create(KKSweep.GetInstance().m_sweepGrid,500,0,new Vector3(KKSweep.GetInstance().m_sweepGrid.transform.localPosition.x,KKSweep.GetInstance().m_sweepGrid.transform.localPosition.y + 100,0),null,true);
	}

	public void StopStartMoveResult()
	{
		// Called by KKSweep's teardown so that a scheduled grid move does not fire on a row being
		// destroyed.
		CancelInvoke ("StartMoveResult");
	}

	public void _DelayEffect()
	{
		StartCoroutine ("DelayEffect");
	}

	public void Stop_DelayEffect()
	{
		StopCoroutine ("DelayEffect");
	}
}
