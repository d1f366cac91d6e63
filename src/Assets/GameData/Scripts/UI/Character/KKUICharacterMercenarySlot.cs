/*
 * Slot typed as mercenary in Init; a click opens the character window unless the slot is empty.
 */
using LocalDataProto;
using UnityEngine;

public class KKUICharacterMercenarySlot : KKUICharacterBaseSlot
{
	public override void Init()
	{
		base.Init();
		m_eSlotType = SlotType.E_TYPE_MERCENARY;
	}

	public override void ClickHandler()
	{
		if (!IsEmpty())
		{
			KKCharacterWindow.Create(m_itemData);
		}
	}
}
