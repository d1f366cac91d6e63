/*
 * A collection slot that opens the character window from the heroes screen, or broadcasts the
 * character to equipment improvement from the smith screen. It listens for improve-level-up
 * messages to rebuild its icon and for red-point updates to toggle its dot. Listeners are added in
 * Init and removed in Deinit.
 */
using UnityEngine;

public class KKUICharacterCollectedSlot: KKUICharacterBaseSlot
{
	public GameObject m_redPoint;
	public UISprite m_indexSprite;
	
	public bool m_canShowRedPoint = true;
	
	public override void Init ()
	{
		base.Init ();
		SetLongPressable(false);
		Messenger.AddListener<long>( KKMacro.CST_CHARACTER_IMPROVE_LV_UP,EvolveSucc );
		Messenger.AddListener(KKMacro.CST_CHARACTER_UPDATE_RED_POINT, UpdateRedPoint);
	}
	
	public override void Deinit ()
	{
		base.Deinit ();
		Messenger.RemoveListener<long>( KKMacro.CST_CHARACTER_IMPROVE_LV_UP,EvolveSucc );
		Messenger.RemoveListener(KKMacro.CST_CHARACTER_UPDATE_RED_POINT, UpdateRedPoint);
	}
	
	public override void ClickHandler()
	{
		if(IsEmpty() == false)
		{
			if(KKUIWindowMgr.m_staCurrWindowId == KKWindowID.E_WINDOW_ID_HEROES)
			{
				// Passes every sibling slot so the opened window knows all the slots in the grid.
				KKUICharacterBaseSlot[] slots = transform.parent.GetComponentsInChildren<KKUICharacterBaseSlot>();
				
				KKCharacterWindow.Create(m_itemData,slots,true,true);
			}
			else if(KKUIWindowMgr.m_staCurrWindowId == KKWindowID.E_WINDOW_ID_SMITH)
			{
				Messenger.Broadcast<KKUICharacterBaseItem>(KKMacro.CST_ENTER_EQ_IMPROVE_BY_CHARACTER,m_itemData);
			}
		}
	}
	
	private void EvolveSucc(long serId)
	{
		// Only the slot whose serial id matches rebuilds its icon.
		if( this.GetItemSerId() == serId) 
		{
			CreateIconSet();	
		}
	}
	
	private void UpdateRedPoint()
	{
		// Empty slots, and slots with m_canShowRedPoint false, leave the dot as it was.
		if(IsEmpty() == false && m_canShowRedPoint)
		{
			if(KKCharacterDataMgr.SharedInstance().CheckIfCharacterNeedShowRedPonit(m_itemData.m_pbCharacter))
			{
				m_redPoint.SetActive(true);
			}
			else
			{
				m_redPoint.SetActive(false);
			}
		}
	}
	
	public void Create(protocol.Card card,int slotIndex)
	{
		base.Create(card);
		m_slotIndex = slotIndex;
		
		UpdateRedPoint();
	}
	
	public void SetPortrait(int index)
	{
		// For example, index 2 selects sprite "portrait_2".
		m_indexSprite.spriteName = "portrait_"+index;
	}
}
