/*
 * Builds a backpack window with one slot for each owned item that has local item info whose type
 * is not 1, all parented to one grid. Category tabs then filter that shared slot list by switching
 * slot GameObjects on or off. Start records the clip panel's starting offset and position, creates
 * the item slots and 16 empty placeholders, and shows the plans view. While the window is enabled,
 * Messenger events add slots for new items, drop slots whose amount reaches zero, and forward a
 * selected slot to the attribute panel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class KKBackpackWindow : KKUIWindow 
{
	/// <summary>
	/// Cached instance returned by GetInstance; Start sets it to this and OnDestroy clears it.
	/// </summary>
	private static KKBackpackWindow m_self;
	public GameObject 	m_closeBtn;
    public KKItemAttrShowPanel m_showAttrPanel;

    public GameObject m_showSellItemPanel;

	public UIGrid m_allItemsGrid;
	public UIGrid m_equipmentGrid;
	public UIGrid m_planGrid;					
    public UIGrid m_materialGrid;
	public UIGrid m_otherGrid;

	public UIToggle m_allItemToggle;
	public UIToggle m_equipmentToggle;
	public UIToggle m_planToggle;
	public UIToggle m_materialToggle;
	public UIToggle m_otherToggle;

	public UIGrid m_emptySlotGrid;
	
	public UIPanel m_clipPanel;
	
    
    /// <summary>
    /// Every item slot across all tabs; the Show methods only toggle active state and names and
    /// never create or destroy slots.
    /// </summary>
    public List<KKUIBackpackSlot> m_slotsList = new List<KKUIBackpackSlot>();

	/// <summary>
	/// Captured in Start together with m_clipPos and restored by DelayClipPanel, which scrolls the
	/// list back to where it started.
	/// </summary>
	private Vector2 m_clipOffset;
	private Vector3 m_clipPos;

	/// <summary>
	/// Running count of created item slots, used as the index for slots that UpdateAllItems adds
	/// later.
	/// </summary>
	private int m_slotCount = 0;
	/// <summary>
	/// Incremented for each visible sprite-ball slot on every ShowAllEquipments call and never
	/// reset here, so the auto-click on the first match only happens while it is still zero.
	/// </summary>
	private int m_count = 0;
    
	public static KKBackpackWindow GetInstance()
	{
		// Falls back to a scene search when Start has not yet run on the instance.
		if (m_self == null) {
			m_self = FindObjectOfType<KKBackpackWindow>();
		}
		return m_self;
	}

	void Start()
	{
		m_self = this;
		
		UIEventListener.Get (m_closeBtn).onClick = CloseWindow;

		EventDelegate.Add (m_allItemToggle.onChange, OnAllItemToggle);
		EventDelegate.Add (m_equipmentToggle.onChange, OnEquipmentToggle);
		EventDelegate.Add (m_planToggle.onChange, OnPlanToggle);
        EventDelegate.Add(m_materialToggle.onChange, OnMaterialToggle);
		EventDelegate.Add (m_otherToggle.onChange, OnOtherToggle);

		// Captured before any slots are created, so the restore point is the untouched layout.
		m_clipOffset = m_clipPanel.clipOffset;
		m_clipPos = m_clipPanel.transform.localPosition;
		CreateAllItems ();
		ShowAllPlans ();
    }

	void OnDestroy()
	{
		m_self = null;
	}

	void OnEnable()
	{
		// Subscribed only while enabled; OnDisable removes exactly these three listeners.
		Messenger.AddListener<long,int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT,UpdateSlotItemAmount);
        Messenger.AddListener<KKUIItemBaseSlot>(KKMacro.CST_BACKPACK_SHOW_ITEM, ShowItemAttr);
        Messenger.AddListener(KKMacro.CST_BACKPACK_ITEMS_UPDATE, UpdateAllItems);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<long,int>(KKMacro.CST_BACKPACK_UPDATE_SLOT_ITEM_AMOUNT,UpdateSlotItemAmount);
        Messenger.RemoveListener<KKUIItemBaseSlot>(KKMacro.CST_BACKPACK_SHOW_ITEM, ShowItemAttr);
        Messenger.RemoveListener(KKMacro.CST_BACKPACK_ITEMS_UPDATE, UpdateAllItems);
    }
    /// <summary>
    /// Picks the view from the toggles in the fixed order plan, material, equipment, other, and
    /// falls back to the all-items view.
    /// </summary>
    void ReshowSlots()
	{
		if( m_planToggle.value )
		{
			ShowAllPlans ();
		}
		else if (m_materialToggle.value)
		{
			ShowAllMaterials();
		}
		else if( m_equipmentToggle.value )
		{
			ShowAllEquipments ();
		}
		else if( m_otherToggle.value )
		{
			ShowAllOthers ();
		}
		else
		{
			ShowAllItem ();
		}
	}
	
	/// <summary>
	/// In a toggle group, onChange fires for both the toggle turning off and the one turning on;
	/// only the one whose value is now true rebuilds the view, and nothing happens while this
	/// component is disabled.
	/// </summary>
	void OnAllItemToggle()
	{
		bool activeState = UIToggle.current.value;
		if (enabled && activeState)
		{
			ShowAllItem();
		}
	}
	
	void OnEquipmentToggle()
	{
		bool activeState = UIToggle.current.value;
		if (enabled && activeState)
		{
			ShowAllEquipments();
		}
	}
	
	void OnPlanToggle()
	{
		bool activeState = UIToggle.current.value;
		if (enabled && activeState)
		{
			ShowAllPlans();
		}
	}
    void OnMaterialToggle()
    {
        bool activeState = UIToggle.current.value;
        if (enabled && activeState)
        {
            ShowAllMaterials();
        }
    }

	void OnOtherToggle()
	{
		bool activeState = UIToggle.current.value;
		if (enabled && activeState)
		{
			ShowAllOthers();
		}
	}
	/// <summary>
	/// Linear scan, so UpdateAllItems costs the item count times the slot count.
	/// </summary>
	bool IsExistInSlots(long serId)
	{
		for (int i=0; i<m_slotsList.Count;i++)
		{
			if(serId == m_slotsList[i].GetItemSerId ())
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Only adds slots for items not already in the list; it never removes slots, which
	/// UpdateSlotItemAmount handles.
	/// </summary>
	void UpdateAllItems()
	{
		List<protocol.ItemMsg> pbItemlist = KKItemDataMgr.SharedInstance().GetPbItemList();
		for (int i=0; i<pbItemlist.Count;i++)
		{
			if(!IsExistInSlots(pbItemlist[i].itemId))
			{
                LocalDataProto.KKLocalItemInfo info = KKItemDataMgr.SharedInstance().GetLocalItemInfo(pbItemlist[i].itemId);
                if (info != null && info.m_type != 1)
                {
                    KKUIBackpackSlot slot = KKUIBackpackSlot.Create(pbItemlist[i], m_slotCount, m_allItemsGrid.transform);
                    m_slotCount++;
                    m_slotsList.Add(slot);
                }
			}
		}
        ReshowSlots();
	}

	void CreateAllItems () 
    {
		List<protocol.ItemMsg> pbItemlist = KKItemDataMgr.SharedInstance().GetPbItemList();
		int allCount = 0;
		for (int i=0; i<pbItemlist.Count;i++)
		{
			LocalDataProto.KKLocalItemInfo itemInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo(pbItemlist[i].itemId);
			if( itemInfo != null  && itemInfo.m_type != 1)
			{
				// Uses the item list index, so items that were skipped leave gaps in the slot
				// indices.
				KKUIBackpackSlot slot = KKUIBackpackSlot.Create(pbItemlist[i], i, m_allItemsGrid.transform);
				allCount ++;
				m_slotCount ++;
				m_slotsList.Add(slot);
			}
		}

		// Sixteen placeholder slots go in their own grid with colliders disabled, so they show
		// empty cells but ignore clicks.
		for (int i=0; i<16;i++)
		{
			GameObject go = Instantiate(Resources.Load("Backpack/UIBackpackSlot")) as GameObject;
			go.name = string.Format("slot{0:d3}",i);
			go.transform.parent = m_emptySlotGrid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			KKUIBackpackSlot slotInfo = go.GetComponent<KKUIBackpackSlot>();
			slotInfo.CreateEmptySlot();
			KKUtils.SetBoxColliderUsable(go.transform,false);
		}

		m_allItemsGrid.repositionNow = true;
		m_emptySlotGrid.repositionNow = true;
    }

	/// <summary>
	/// Shows only study-box items and splits them into pieces, which are sorted by count, and all
	/// other items.
	/// </summary>
	void ShowAllItem()
	{
		List<KKUIBackpackSlot> m_pieceList = new List<KKUIBackpackSlot>();
		List<KKUIBackpackSlot> m_expendList = new List<KKUIBackpackSlot>();

		for (int i=0; i<m_slotsList.Count;i++)
        {
            if (KKItemDataMgr.SharedInstance().IsStudyBoxItem(m_slotsList[i].m_itemData.m_localItem.m_id))
            {

                m_slotsList[i].gameObject.SetActive(true);
                m_slotsList[i].UpdateAmountText();
                if (m_slotsList[i].m_itemData.m_localItem.m_isPiece)
                {
                    m_pieceList.Add(m_slotsList[i]);
                }
                else
                {
                    m_expendList.Add(m_slotsList[i]);
                }
            }
            else
            {
                m_slotsList[i].gameObject.SetActive(false);
            }
		}

		// Sorts by descending itemCount by swapping whenever position i holds less than j. For
		// example, counts 2,5,3 become 5,2,3 and then 5,3,2.
		for (int i=0; i<m_pieceList.Count-1; i++)
		{
			for(int j=i;j<m_pieceList.Count;j++)
			{
				if(m_pieceList[i].m_itemData.m_pbItem.itemCount < m_pieceList[j].m_itemData.m_pbItem.itemCount)
				{
					KKUIBackpackSlot tempSlot;
					tempSlot = m_pieceList[i];
					m_pieceList[i] = m_pieceList[j];
					m_pieceList[j] = tempSlot;
				}
			}
		}

		// Pieces get Slot000 onward, and the others continue the numbering. With 2 pieces and 3
		// others, the names are Slot000–Slot001 and then Slot002–Slot004.
		for (int i=0; i<m_pieceList.Count;i++)
		{
			m_pieceList[i].gameObject.name = string.Format("Slot{0:d3}",i);
		}
		for (int i=0; i<m_expendList.Count;i++)
		{
			m_expendList[i].gameObject.name = string.Format("Slot{0:d3}",(i + m_pieceList.Count));
		}
		DelayClipPanel ();
	}

	/// <summary>
	/// Shows sprite-ball slots and clicks the first one while m_count is still zero.
	/// </summary>
	void ShowAllEquipments()
	{
        for (int i = 0; i < m_slotsList.Count; i++)
        {
            if (KKItemDataMgr.SharedInstance().IsSpriteBall(m_slotsList[i].m_itemData.m_localItem.m_id))
            {
                if (m_count == 0)
                {
                    m_slotsList[i].ClickHandler();
                }
                m_slotsList[i].gameObject.SetActive(true);
                m_slotsList[i].UpdateAmountText();
                m_count++;
            }
            else
            {
                m_slotsList[i].gameObject.SetActive(false);
            }
		}
		DelayClipPanel ();
		// If no sprite ball has ever been counted, the first slot in the whole list is clicked,
		// even though it may be hidden.
		if (m_count == 0 && m_slotsList.Count > 0)
		{
            m_slotsList[0].ClickHandler();
		}
	}

	void ShowAllPlans()
	{
		for (int i=0; i<m_slotsList.Count;i++)
		{
			if( KKItemDataMgr.SharedInstance().IsExpendItem(m_slotsList[i].m_itemData.m_localItem.m_id))
			{
				m_slotsList[i].gameObject.SetActive(true);
				m_slotsList[i].UpdateAmountText();
			}
			else
			{
				m_slotsList[i].gameObject.SetActive(false);
			}
		}
		DelayClipPanel ();
	}


    void ShowAllMaterials()
    {
        for (int i = 0; i < m_slotsList.Count; i++)
        {
            LocalDataProto.KKLocalItemInfo info = m_slotsList[i].m_itemData.m_localItem;
            if (KKItemDataMgr.SharedInstance().IsMaterialType(info.m_id))
            {
                m_slotsList[i].gameObject.SetActive(true);
                m_slotsList[i].UpdateAmountText();
            }
            else
            {
                m_slotsList[i].gameObject.SetActive(false);
            }
        }
        DelayClipPanel();
    }

	void ShowAllOthers()
	{
		List<KKUIBackpackSlot> unUseList = new List<KKUIBackpackSlot>();
		List<KKUIBackpackSlot> useList = new List<KKUIBackpackSlot>();

		for (int i=0; i<m_slotsList.Count;i++)
		{
			LocalDataProto.KKLocalItemInfo info = m_slotsList[i].m_itemData.m_localItem;
            if (KKItemDataMgr.SharedInstance().IsOtherItem(info))
			{
				m_slotsList[i].gameObject.SetActive(true);
				m_slotsList[i].UpdateAmountText();

				// Types 7 and 1200 go first and are sorted by descending count; the other matching
				// slots keep their list order after them.
				if( m_slotsList[i].m_itemData.m_localItem.m_type == 7 || m_slotsList[i].m_itemData.m_localItem.m_type == 1200 )
				{
					unUseList.Add(m_slotsList[i]);
				}
				else
				{
					useList.Add(m_slotsList[i]);
				}
			}
			else
			{
				m_slotsList[i].gameObject.SetActive(false);
			}
		}
		
		for (int i=0; i<unUseList.Count-1; i++)
		{
			for(int j=i;j<unUseList.Count;j++)
			{
				if( unUseList[i].m_itemData.m_pbItem.itemCount < unUseList[j].m_itemData.m_pbItem.itemCount )
				{
					KKUIBackpackSlot tempSlot;
					tempSlot = unUseList[i];
					unUseList[i] = unUseList[j];
					unUseList[j] = tempSlot;
				}
			}
		}
		
		for (int i=0; i<unUseList.Count;i++)
		{
			unUseList[i].gameObject.name = string.Format("Slot{0:d3}",i);
		}
		for (int i=0; i<useList.Count;i++)
		{
			useList[i].gameObject.name = string.Format("Slot{0:d3}",( i + unUseList.Count));
		}
		DelayClipPanel ();
	}

	/// <summary>
	/// Removes any SpringPanel still animating the scroll so it cannot move the panel after the
	/// reset, then requests a grid reposition and restores the clip offset and position captured in
	/// Start.
	/// </summary>
	void DelayClipPanel()
	{
		if (m_clipPanel.GetComponent<SpringPanel>()!=null)
		{
			Destroy(m_clipPanel.GetComponent<SpringPanel>());
		}
		m_allItemsGrid.repositionNow = true;
		m_clipPanel.clipOffset = m_clipOffset;
		m_clipPanel.transform.localPosition = m_clipPos;
	}

	private void CloseWindow(GameObject go)
	{
		KKUIWindowMgr.CloseWindow (KKWindowID.E_WINDOW_ID_BACKPACK);
	}

	/// <summary>
	/// At zero, the first slot with a matching serial id is removed from the list, so later views
	/// skip it; its GameObject is not destroyed here.
	/// </summary>
	public void UpdateSlotItemAmount(long serId,int amount)
	{
		if (amount == 0)
		{
			for (int i=0; i<m_slotsList.Count;i++)
			{
				if(m_slotsList[i].GetItemSerId() == serId)
				{
					m_slotsList.RemoveAt(i);
					break;
				}
			}
		}
		// Invoke looks up the method by name, so renaming DelayNode makes this call silently do
		// nothing.
		Invoke("DelayNode",0.1f);
	}
    private void DelayNode()
    {
        m_allItemsGrid.repositionNow = true;
    }

    void ShowItemAttr(KKUIItemBaseSlot slot)
    {
        m_showAttrPanel.ShowItemAttr(slot);
    }

	/// <summary>
	/// Loads and instantiates the window prefab, then destroys the new instance if the window
	/// manager refuses to register it.
	/// </summary>
	public static void Create()
	{
		GameObject go  = Instantiate(Resources.Load("Windows/BackpackWindow")) as GameObject;
		if (!KKUIWindowMgr.CreateWindow (KKWindowID.E_WINDOW_ID_BACKPACK, go))
		{
			Destroy(go);
		}
	}
}
