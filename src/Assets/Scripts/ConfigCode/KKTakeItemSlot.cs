/*
 * Clicking the slot stores its item serial id in m_window.
 */
using UnityEngine;

public class KKTakeItemSlot : KKUIItemBaseSlot
{
    public KKChooseEquipmentWindow m_window;
	
	public override void ClickHandler()
	{
        m_window.m_itemId = GetItemSerId();
	}
}
