/*
 * A slot for a character already placed in an exchange; clicking it removes the character, and the
 * window's current exchange type picks the panel.
 */
using UnityEngine;

public class KKUIExchangedSlot : KKUICharacterBaseSlot
{
	public KKCharacterExchangePanel m_exchangePanel;
	public KKCharacterExchangeWindow m_exchangeWindow;
	public KKCharacterCultivatePanel m_cultivatePanel;
	public UILabel m_nameLabel;
    public UITexture m_sexBg;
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
		// Any type other than exchange goes to the cultivate panel.
		if (m_exchangeWindow.m_exchangeType == KKCharacterExchangeWindow.ExchangeType.E_EXCHANGE) {
			m_exchangePanel.RemoveLeftExchangePet (this);
		}
		else {
			m_cultivatePanel.LeftRemoveExchangePet(this);
		}
    }
}
