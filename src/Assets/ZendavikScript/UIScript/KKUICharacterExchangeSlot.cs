/*
 * A character slot whose click toggles it in or out of a selection: exchange mode routes it to the
 * exchange panel, and every other mode routes it to the cultivate panel.
 */
using UnityEngine;

public class KKUICharacterExchangeSlot : KKUICharacterBaseSlot
{
	public GameObject m_checkBg;
    public UITexture m_sexBg;
	public KKCharacterExchangePanel m_exchangePanel;
	public KKCharacterExchangeWindow m_exchangeWindow;		 
	public KKCharacterCultivatePanel m_cultivatePanel;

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
		if (m_exchangeWindow.m_exchangeType == KKCharacterExchangeWindow.ExchangeType.E_EXCHANGE) {
			// Exchange membership is matched by serial id, while the cultivate branch matches the
			// slot itself.
			if (! m_exchangePanel.IsAddSameSerdId (this.GetItemSerId ())) {
				m_exchangePanel.AddExchangePet (this);
			} else {
				m_exchangePanel.RemoveExchangePet(this);
			}
        }
		else {
			if (!m_cultivatePanel.IsExchangeSameSlot (this)) {
				m_cultivatePanel.AddExchangePet (this);
			} else {
				m_cultivatePanel.RemoveExchangePet (this);
			}
		}
    }
}
