/*
 * A card slot whose click hands its character data to the reset exchange panel as a selected card.
 */
using UnityEngine;

public class KKUIChooseCardSlot : KKUICharacterBaseSlot
{
	public KKResetExchangePanel m_resetExchangePanel;
    public override void Init()
    {
        base.Init();
    }

    public override void Deinit()
    {
        base.Deinit();
    }

    public override void ClickHandler()
    {
		m_resetExchangePanel.AddSelectCard(m_itemData.m_pbCharacter);
    }
}
