/*
 * Lazily created singleton holding one flag. The account upgrade window sets it in Show and clears
 * it in HideWindow, and IsAccountUpgradeActive reads it.
 */
using UnityEngine;

public class KKAccountUpgradeData {
	public bool IsUpgradePanelActive = false;

    private static KKAccountUpgradeData m_self = null;
	public KKAccountUpgradeData() {
		this.IsUpgradePanelActive = false;
	}

	public static KKAccountUpgradeData GetInstance() {
		if(null == m_self) {
			m_self = new KKAccountUpgradeData();
		}
		
		return m_self;
	}
	
	public bool IsAccountUpgradeActive() {
		return this.IsUpgradePanelActive;
	}	
}
