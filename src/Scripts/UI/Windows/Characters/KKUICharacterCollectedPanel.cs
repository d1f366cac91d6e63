/*
 * Lists every owned character card as a slot in a grid, with striped background bars behind it and
 * an owned-versus-capacity count. Show creates the slots and bars, then sorts by quality. Each
 * sort renames the slots in their new order and asks the grid to reposition. A
 * CST_EATING_CHARACTER message removes the slot whose serial id matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKUICharacterCollectedPanel :MonoBehaviour
{
	public UIGrid m_gridScript;
	
	public GameObject m_slotBarSprite;
	public UIGrid m_slotBarsGrid;
	public GameObject m_sortMethodBtn;
	public Transform m_sortBtnListParent;
	
	public UILabel m_colledtedAmountLabel;
	public GameObject m_redPoint;
	
	[HideInInspector]
	public List<KKUICharacterBaseSlot> m_characterSlotList = new List<KKUICharacterBaseSlot>();
	
	private KKUICharacterSortBtnList m_sorBtnListCS;
	
	private void Awake()
	{
		Messenger.AddListener<long>(KKMacro.CST_EATING_CHARACTER,RemoveSlot);
		UIEventListener.Get(m_sortMethodBtn).onClick = SortBtnsOnFold;
		// The sort list gets one callback each for quality, level and star.
		m_sorBtnListCS = KKUICharacterSortBtnList.Create(m_sortBtnListParent,new Vector3(8,-12,0),SortByQuality,SortByLv,SortByStar);
	}
	private void OnDestroy()
	{
		Messenger.RemoveListener<long>(KKMacro.CST_EATING_CHARACTER,RemoveSlot);
	}
	
	private void SortBtnsOnFold(GameObject go)
	{
		m_sorBtnListCS.OnFoldEvent();
	}
	
	/// <summary>
	/// Only the first matching slot is removed. The grid repositions even when nothing matched.
	/// </summary>
	private void RemoveSlot(long serId)
	{
		for(int i=0;i<m_characterSlotList.Count;++i)
		{
			if(m_characterSlotList[i].GetItemSerId() == serId)
			{
				Destroy(m_characterSlotList[i].gameObject);
				m_characterSlotList.RemoveAt(i);
				break;
			}
		}
		m_gridScript.repositionNow = true;
	}
	
	public void Show()
	{
		List<protocol.Card> cardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList ();
		
		for(int i=0;i<cardList.Count;++i)
		{
			GameObject slot = (GameObject)Instantiate(Resources.Load("Characters/UICharacterCollectedSlot"));
			
			// Zero-padded names such as slot007 keep alphabetical order equal to numeric order up
			// to slot999.
			slot.name = string.Format("slot{0:d3}",i);
			
			slot.transform.parent = m_gridScript.transform;
			slot.transform.localScale = Vector3.one;
			slot.transform.localPosition = Vector3.zero;
			
			KKUICharacterCollectedSlot itemSlot = slot.GetComponent<KKUICharacterCollectedSlot>();
			itemSlot.Create(cardList[i],i);
			
			m_gridScript.AddChild(slot.transform);
			m_characterSlotList.Add(itemSlot);
		}
		
		m_gridScript.repositionNow = true;
		
		// Capacity is the building capacity plus the VIP extra space for the player's current VIP
		// level.
		m_colledtedAmountLabel.text = string.Format("{0}/{1}",cardList.Count,KKCityBuildingDataMgr.SharedInstance().GetCharacterCapacity() + KKVipLocalDataMgr.GetInstance().GetVipExtraCharacterSpace(KKPlayer.sharedInstance().GetVipLv()));
		
		// The bar count is the card count divided by 6, rounded up, with a minimum of 3. For
		// example, 20 cards give 3 plus 1 for the remainder, so 4 bars, and 0 cards give 3 bars.
		int barsNum = cardList.Count / 6;
		
		if(cardList.Count % 6 != 0)
		{
			barsNum++;
		}
		
		if(barsNum < 3)
		{
			barsNum = 3;
		}
		
		for(int i=0;i<barsNum;++i)
		{
			GameObject bar = GameObject.Instantiate(m_slotBarSprite) as GameObject;
			bar.transform.parent = m_slotBarsGrid.transform;
			bar.transform.localPosition = Vector3.zero;
			bar.transform.localScale = Vector3.one;
			
			bar.SetActive(true);
			
			bar.name = string.Format("bar{0:D3}",i);
			
			// Only even bars are set to white, and odd bars keep the prefab colour, which gives
			// alternating stripes.
			if(i%2 == 0)
			{
				UISprite spriteInfo = bar.GetComponent<UISprite>();
				
				spriteInfo.color = Color.white;
			}
			
		}
		
		// Sort after created
		SortByQuality();
		// Must do this code, otherwise mask Scroll bar will not work, and random error may exist
		m_slotBarsGrid.repositionNow = true;
	}
	
	private void SortByQuality ( )
	{
		KKCharacterDataMgr.SortSlotByQuality(m_characterSlotList);
		//change name ,for reset.
		for(int j=0;j<m_characterSlotList.Count;j++)
		{
			m_characterSlotList[j].gameObject.name = string.Format("slot{0:d3}",j);
		}
		
		m_gridScript.repositionNow = true;
	}
	private void SortByStar ( )
	{
		KKCharacterDataMgr.SortSlotByStarLv(m_characterSlotList);
		//change name ,for reset.
		for(int j=0;j<m_characterSlotList.Count;j++)
		{
			m_characterSlotList[j].gameObject.name = string.Format("slot{0:d3}",j);
		}

		m_gridScript.repositionNow = true;
	}
	
	private void SortByLv()
	{
		KKCharacterDataMgr.SortSlotByLv(m_characterSlotList);
		//change name ,for reset.
		for(int j=0;j<m_characterSlotList.Count;j++)
		{
			m_characterSlotList[j].gameObject.name = string.Format("slot{0:d3}",j);
		}
		m_gridScript.repositionNow = true;
	}
	
	/// <summary>
	/// Compares the popup's raw value with the three sort keys; any other value leaves the order
	/// unchanged.
	/// </summary>
	private void SortOnChange()
	{
		if(UIPopupList.current.value.Equals("SORT_QUALITY"))
		{
			SortByQuality();
		}
		else if(UIPopupList.current.value.Equals("SORT_STAR"))
		{
			SortByStar();
		}
		else if(UIPopupList.current.value.Equals("SORT_LV"))
		{
			SortByLv();
		}
	}
}
