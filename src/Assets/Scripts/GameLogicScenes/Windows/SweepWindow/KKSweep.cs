/*
 * Builds and plays the result window for a sweep response. Create instantiates the window and
 * chooses the single or multi-sweep layout. StartSweep builds one hidden KKSweepItem row per wipe
 * result, and StartResult reveals the first row. Each row, once its effects finish, calls
 * NextSweepResult, which schedules StartResult to reveal the next. The shared state lives in
 * KKInstancePrepareWindow: m_sweepResultList is the queue of rows not yet revealed,
 * m_sweepResultList_ holds every row, and m_sweepRewardList holds the reward slots. Tapping the
 * cover during a long multi-sweep skips ahead by rebuilding all rows fully shown. The confirm
 * button tears everything down and re-enables the prepare window's sweep buttons.
 */
using protocol;
using LocalDataProto;

using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class KKSweep : MonoBehaviour 
{
	public GameObject m_confirmBtn;
	public GameObject m_sweepGrid;
	public GameObject m_coverSprite;
	public GameObject m_sweepScrollView;

	/// <summary>
	/// Set in OnEnable as well as in Start. OnEnable runs during Instantiate, so Create can use
	/// GetInstance straight away, while the click bindings in Start only happen later.
	/// </summary>
	public static KKSweep m_self;
	public int m_dropCardId;
	public GameObject m_oneSweepState;
	public GameObject m_moreSweepState;
	public GameObject m_sweepAgainBtn;
	/// <summary>
	/// True means a cover tap closes the window; false means a multi-sweep is still animating.
	/// Create clears it for multi-sweeps, and DelayTenSweepPos sets it again.
	/// </summary>
	public bool stopAnimation = true;
	
	void Start()
	{
		m_self = this;

		UIEventListener.Get (m_confirmBtn).onClick = ConfirmListen;
		UIEventListener.Get(m_coverSprite).onClick = CoverListen;
		UIEventListener.Get(m_sweepAgainBtn).onClick = SweepAgainListen;
	}

	void OnEnable()
	{
		m_self = this;
	}

	void OnDestroy()
	{
		m_self = null;
	}

	public static KKSweep GetInstance()
	{
		return m_self;
	}


	void ClearSweepPrefreb()
	{
		// Each row's reveal coroutine and pending grid move are stopped first, because Destroy
		// only takes effect at the end of the frame and they could otherwise still fire.
		for(int i = 0;i < KKInstancePrepareWindow.GetInstance().m_sweepResultList_.Count;i++)
		{
			if(KKInstancePrepareWindow.GetInstance().m_sweepResultList_[i].GetComponent<KKSweepItem>() != null)
			{
				KKInstancePrepareWindow.GetInstance().m_sweepResultList_[i].GetComponent<KKSweepItem>().Stop_DelayEffect();
				KKInstancePrepareWindow.GetInstance().m_sweepResultList_[i].GetComponent<KKSweepItem>().StopStartMoveResult();
			}
			Destroy(KKInstancePrepareWindow.GetInstance().m_sweepResultList_[i]);
		}
		KKInstancePrepareWindow.GetInstance().m_sweepResultList_.Clear();
		
		// The rows queued here were also added to m_sweepResultList_, so this only empties the
		// queue of rows that were never revealed.
		for(int i = 0;i < KKInstancePrepareWindow.GetInstance().m_sweepResultList.Count;i++)
		{
			Destroy(KKInstancePrepareWindow.GetInstance().m_sweepResultList[i]);
		}
		KKInstancePrepareWindow.GetInstance().m_sweepResultList.Clear();
		
		for(int i = 0;i < KKInstancePrepareWindow.GetInstance().m_sweepRewardList.Count;i++)
		{
			Destroy(KKInstancePrepareWindow.GetInstance().m_sweepRewardList[i]);
		}
		KKInstancePrepareWindow.GetInstance().m_sweepRewardList.Clear();
		
		// Returns the grid to its starting offset, so a rebuild begins from the top.
		m_sweepGrid.transform.localPosition = new Vector3(0,40,0);
	}
	
	void ConfirmListen(GameObject go)
	{
		ClearSweepPrefreb();
		
		KKInstancePrepareWindow.GetInstance().m_sweepBtn.GetComponent<BoxCollider>().enabled = true;
		KKInstancePrepareWindow.GetInstance().m_sweepMoreBtn.GetComponent<BoxCollider>().enabled = true;
		// The prepare window's sweep buttons get their colliders back before this window is
		// destroyed.
		Destroy(gameObject);
	}
	
	void SweepAgainListen(GameObject go)
	{
		// Teardown happens first, so the new sweep starts with empty shared lists.
		ConfirmListen( null );
		KKInstancePrepareWindow.GetInstance().SweepbtnListen( null );
	}
	
	void CoverListen(GameObject go)
	{
		// A skip happens only when more than 5 rows exist and the animation is still running. For
		// example, a 10-row sweep mid-animation rebuilds everything, while a 3-row sweep
		// mid-animation ignores the tap. Once stopAnimation is true, a tap closes the window.
		if(KKInstancePrepareWindow.GetInstance().m_sweepResultList_.Count > 5 && stopAnimation == false)
		{
			ClearSweepPrefreb();
			StartCoroutine ("_DelaySweepGridPos");
		}
		else if(stopAnimation == true)
			ConfirmListen(null);
	}
	
	IEnumerator _DelaySweepGridPos()
	{
		while(true)
		{
			// The 0.1s wait lets the Destroy calls from ClearSweepPrefreb take effect, so the grid
			// is rebuilt without the old rows. The StopCoroutine call ends the loop after one
			// pass.
			yield return new WaitForSeconds( 0.1f );
			DelaySweepGridPos();
			StopCoroutine("_DelaySweepGridPos");
		}
	}
	
	void DelaySweepGridPos()
	{
		// Rebuilds from the stored response without calling StartResult, so the rows are then
		// shown all at once by switching on their gold, exp and reward slots and enabling their
		// colliders.
		StartSweep(KKInstancePrepareWindow.GetInstance().m_startWipe);
		for(int i = 0;i < KKInstancePrepareWindow.GetInstance().m_sweepResultList_.Count;i++)
		{
			KKInstancePrepareWindow.GetInstance().m_sweepResultList_[i].GetComponent<KKSweepItem>().m_addGold.SetActive(true);
			KKInstancePrepareWindow.GetInstance().m_sweepResultList_[i].GetComponent<KKSweepItem>().m_addExp.SetActive(true);
			for(int j = 0;j < KKInstancePrepareWindow.GetInstance().m_sweepResultList_[i].GetComponent<KKSweepItem>().m_rewardItemList.Count;j++)
			{
				KKInstancePrepareWindow.GetInstance().m_sweepResultList_[i].GetComponent<KKSweepItem>().m_rewardItemList[j].SetActive(true);
			}
			KKInstancePrepareWindow.GetInstance().m_sweepResultList_[i].GetComponent<BoxCollider>().enabled = true;
		}
		// Cancels any reveal still scheduled by a row that finished before the skip.
		CancelInvoke("StartResult");
		m_confirmBtn.SetActive(true);
		AddgradeLvPanel(KKInstancePrepareWindow.GetInstance().m_lastAccountLv);
		StartCoroutine("DelayTenSweepPos");
	}
	
	/// <summary>
	/// Opens the upgrade window only when the level has risen past the stored value, then saves the
	/// new level. For example, stored 20 and current 21 opens it once; a second check in
	/// KKSweepItem then sees 21 against 21 and does nothing.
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
	
	IEnumerator DelayTenSweepPos()
	{
		while(true)
		{
			// Runs once after 0.4s. It sets the final scroll and grid placement after the skip,
			// then marks the animation done so the next cover tap closes the window.
			yield return new WaitForSeconds(0.4f);
			m_sweepScrollView.transform.localPosition = new Vector3(0,35,0);
			m_sweepScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0,4);
			m_sweepGrid.transform.localPosition = new Vector3(0,804,0);
			m_sweepGrid.GetComponent<UIGrid>().repositionNow = true;
			stopAnimation = true;
			StopCoroutine("DelayTenSweepPos");
		}
	}
	
	public void StartSweep(StartWipeSC instance)
	{
		for(int i = 0;i < instance.wipeResults.Count;i++)
		{
			GameObject sweepResultPrefrep = (GameObject)(UnityEngine.Object.Instantiate(Resources.Load("Sweep/SweepItem")));
			m_sweepScrollView.transform.localPosition = new Vector3(0,35,0);
			sweepResultPrefrep.transform.parent = m_sweepGrid.transform;
			sweepResultPrefrep.transform.localPosition = Vector3.zero;
			sweepResultPrefrep.transform.localScale = Vector3.one;
			sweepResultPrefrep.SetActive(true);
			// Each row goes into both lists: the queue that StartResult consumes and the full list
			// that skip, teardown and KKSweepItem read.
			KKInstancePrepareWindow.GetInstance().m_sweepResultList.Add(sweepResultPrefrep);
			KKInstancePrepareWindow.GetInstance().m_sweepResultList_.Add(sweepResultPrefrep);
			m_sweepGrid.GetComponent<UIGrid>().repositionNow = true;
			
			KKSweepItem sweepItem = sweepResultPrefrep.GetComponent<KKSweepItem>();
			// The shown sweep number starts at 1, so result index 0 is labelled as sweep 1.
			sweepItem.m_sweepNum = i + 1;
			
			for(int j = 0;j < instance.wipeResults[i].reward.Count;j++)
			{
				if(instance.wipeResults[i].reward[j].itemId == 100000001)//rd_gold
				{
					// A later gold entry in the same result replaces an earlier one rather than
					// adding to it; exp behaves the same way.
					sweepItem.m_goldNum = instance.wipeResults[i].reward[j].itemCount;
				}//rd_exp
				else if(instance.wipeResults[i].reward[j].itemId == 100000004)
				{
					sweepItem.m_expNum = instance.wipeResults[i].reward[j].itemCount;
				}
				else if(KKItemDataMgr.SharedInstance().IsCard(instance.wipeResults[i].reward[j].itemId))
				{
					// Holds the pet id of the last card reward processed across all results.
					m_dropCardId = KKItemDataMgr.SharedInstance().GetCharacterPetId(instance.wipeResults[i].reward[j].itemId);
					InstantiatePetCard(sweepItem,instance.wipeResults[i].reward[j].itemId);
				}
				else
				{
					KKLocalItemInfo itemLocalInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo (instance.wipeResults[i].reward[j].itemId);
					
					GameObject mateGa = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("Buildings/Blacksmith/UIMateralForgingSlot"));

					// Slots are named by reward index, so index 7 becomes "slot007".
					mateGa.name = string.Format("slot{0:d3}", j);
					mateGa.transform.parent = sweepItem.m_sweepRewardNode.transform;
					mateGa.transform.localScale = Vector3.one;
					mateGa.transform.localPosition = Vector3.zero;
					// Slots start hidden and are revealed by the row's DelayEffect, or all at once
					// by DelaySweepGridPos.
					mateGa.SetActive(false);
					sweepItem.m_rewardItemList.Add(mateGa);
					KKInstancePrepareWindow.GetInstance().m_sweepRewardList.Add(mateGa);
					KKMateralForgingSlot mateScript = mateGa.GetComponent<KKMateralForgingSlot>();
					KKUIItemBaseItem itemData = new KKUIItemBaseItem ();
					itemData.m_id = instance.wipeResults[i].reward[j].itemId;
					ItemMsg packageItemInfo = new ItemMsg ();
					packageItemInfo.itemId = instance.wipeResults[i].reward[j].itemId;
					itemData.m_pbItem = packageItemInfo;
					itemData.m_localItem = itemLocalInfo;
					// The label shows the count as "x" plus the number, for example "x3",
					// formatted by the item's quality.
					mateGa.GetComponent<KKMateralForgingSlot>().m_MateralNameLabel.text = KKItemDataMgr.GetItemNameByQuality("x"+instance.wipeResults[i].reward[j].itemCount,itemLocalInfo.m_qulity);
					
					itemData.m_iconName = "test001";
					
					mateScript.m_itemData = itemData;
					mateScript.m_slotIndex = j;
					mateScript.m_eSlotType = KKUIItemBaseSlot.SlotType.E_TYPE_SHOW_ATTR;
					mateScript.CreateIconSet ();
					sweepItem.m_sweepRewardNode.GetComponent<UIGrid>().repositionNow = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Builds a card reward slot in the same way as a material slot, but the label shows the item's
	/// name instead of its count, and no slot index or name is set.
	/// </summary>
	void InstantiatePetCard(KKSweepItem cell,int cardId)
	{
		KKLocalItemInfo itemLocalInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo (cardId);
		GameObject mateGa = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("Buildings/Blacksmith/UIMateralForgingSlot"));
		mateGa.transform.parent = cell.m_sweepRewardNode.transform;
		mateGa.transform.localScale = Vector3.one;
		mateGa.transform.localPosition = Vector3.zero;
		mateGa.SetActive(false);
		cell.m_rewardItemList.Add(mateGa);
		KKInstancePrepareWindow.GetInstance().m_sweepRewardList.Add(mateGa);
		KKMateralForgingSlot mateScript = mateGa.GetComponent<KKMateralForgingSlot>();
		KKUIItemBaseItem itemData = new KKUIItemBaseItem ();
		itemData.m_id = cardId;
		ItemMsg packageItemInfo = new ItemMsg ();
		packageItemInfo.itemId = cardId;
		itemData.m_pbItem = packageItemInfo;
		itemData.m_localItem = itemLocalInfo;
		
		itemData.m_iconName = "test001";
		
		mateScript.m_itemData = itemData;
		mateScript.m_MateralNameLabel.text = KKItemDataMgr.GetItemNameByQuality(itemData.m_localItem.m_name,itemLocalInfo.m_qulity);
		mateScript.m_eSlotType = KKUIItemBaseSlot.SlotType.E_TYPE_SHOW_ATTR;
		mateScript.CreateIconSet ();
	}

	public void StartResult()
	{
		// Takes the head of the queue, shows it, starts its reveal effects and removes it. When
		// the queue is empty, it does nothing.
		if(KKInstancePrepareWindow.GetInstance().m_sweepResultList.Count > 0)
		{
			KKInstancePrepareWindow.GetInstance().m_sweepResultList[0].SetActive(true);
			KKInstancePrepareWindow.GetInstance().m_sweepResultList[0].GetComponent<KKSweepItem>()._DelayEffect();
			KKInstancePrepareWindow.GetInstance().m_sweepResultList.Remove(KKInstancePrepareWindow.GetInstance().m_sweepResultList[0]);
		}
	}

	public void NextSweepResult()
	{
		// The invoke is run on m_self, so DelaySweepGridPos can cancel it on the skip path with
		// CancelInvoke("StartResult").
		m_self.Invoke("StartResult", 0.1f);
	}
	public static void Create(StartWipeSC instance,GameObject parent)
	{
		GameObject sweep = (GameObject)(UnityEngine.Object.Instantiate(Resources.Load("Sweep/Sweep")));
		sweep.transform.parent = parent.transform;
		sweep.transform.localPosition = new Vector3(0,-42,0);
		sweep.transform.localScale = Vector3.one;
		sweep.SetActive(true);
		// With a single result, stopAnimation keeps its default of true, so a cover tap closes the
		// window at once.
		if(instance.wipeResults.Count == 1)
		{
			GetInstance().m_oneSweepState.SetActive(true);
			GetInstance().m_moreSweepState.SetActive(false);
			GetInstance().m_confirmBtn.transform.localPosition = new Vector3(-80,-6,0);
		}
		else
		{
			GetInstance().m_oneSweepState.SetActive(false);
			GetInstance().m_moreSweepState.SetActive(true);
			GetInstance().m_confirmBtn.transform.localPosition = new Vector3(0,-180,0);
			GetInstance().stopAnimation = false;
		}
		GetInstance().StartSweep(instance);
		GetInstance().StartResult();
		
	}
	


}
