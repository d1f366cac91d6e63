/*
 * Clicking stores this card's id as the reset panel's support target.
 */
using UnityEngine;

public class KKUISuppCardSlot : KKUICharacterBaseSlot 
{
	public KKCharacterResetSpritePanel m_resetPanel;
    public override void ClickHandler()
    {
		m_resetPanel.m_suppTargetId = this.GetCardId ();
    }
}
